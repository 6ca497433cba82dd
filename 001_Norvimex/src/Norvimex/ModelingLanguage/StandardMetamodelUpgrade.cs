/*
 * Runs a standard metamodel upgrade from a modal dialog, and shows a second dialog that lists
 * duplicate tag rows found by an SQL query. Each TryShow method opens its form only when no form
 * with the class name is in Application.OpenForms, then blocks on ShowDialog. Clicking Upgrade
 * asks for confirmation, locks the options, then calls UpgradeStandardMetamodel. That method runs
 * load, cache, baseline, import, restore, diagram and MDG-save steps on the shared
 * MetamodelManager instance, logging each step and stopping at the first failure. Afterwards the
 * calling management form is refreshed and repository write access is switched off.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Norvimex.Utilities;
using Utilities;
using App.DiagramMaintenance;
using GuidanceTopics;
using PackageLocator = Norvimex.Utilities.PackageLocator;

namespace Norvimex.ModelingLanguage
{
  public partial class StandardMetamodelUpgradeForm : System.Windows.Forms.Form
  {
    #region SINGLETON

    /// <summary>
    /// Holds the most recently created dialog; each successful TryShowUpgradeForm call replaces it
    /// with a new instance.
    /// </summary>
    private static StandardMetamodelUpgradeForm _formInstance;
    private bool _refreshingDialogFields = false;
    /// <summary>
    /// Assigned before Initialize and ShowDialog, and refreshed after every upgrade run, so it must
    /// be set before the Upgrade button can be clicked.
    /// </summary>
    private MetamodelManagementForm _callingMetamodelManagementForm;

    internal static bool TryShowUpgradeForm(MetamodelManagementForm callingMetamodelManagementForm)
    {
      // The OpenForms indexer matches on the form's Name, which the designer sets to the class
      // name. If a dialog is already open, nothing is shown and false is returned.
      if (System.Windows.Forms.Application.OpenForms[typeof(StandardMetamodelUpgradeForm).Name] == null)
      {
        _formInstance = new StandardMetamodelUpgradeForm();
        _formInstance._callingMetamodelManagementForm = callingMetamodelManagementForm;
        _formInstance.Initialize();
        // ShowDialog blocks, so true is returned only after the user has closed the dialog.
        _formInstance.ShowDialog();

        return true;
      }
      else
      {
        return false;
      }
    }

    #endregion

    // *******************************************************************************************

    #region MEMBER DATA

    // *******************************************************************************************

    private bool _firstUsage = true;

    // *******************************************************************************************

    public StandardMetamodelUpgradeForm()
    {
      InitializeComponent();
    }

    #endregion

    // *******************************************************************************************

    #region EVENT HANDLERS
    // *******************************************************************************************

    private void btSelectAll_Click(object sender, EventArgs e)
    {
      this.SetCheckBoxes(true);
    }

    private void btClearAll_Click(object sender, EventArgs e)
    {
      this.SetCheckBoxes(false);
    }
    /// <summary>
    /// Touches only the three optional steps; the import checkbox is created checked and disabled
    /// because the import step always runs.
    /// </summary>
    private void SetCheckBoxes(bool bChecked)
    {
      cbCreateBaseline.Checked = bChecked;
      cbKeepAddedCustomConnections.Checked = bChecked;
      cbGenerateStandardMetamodelCustomizationsDiagram.Checked = bChecked;
    }

    private void SetDialogFieldsComplete(bool refreshing = true)
    {
      _refreshingDialogFields = refreshing;
    }
    // *******************************************************************************************

    private void Initialize()
    {
      if (_firstUsage)
      {
      }

    }

    // *******************************************************************************************

    private void btUpgradeStandardMetamodel_Click(object sender, EventArgs e)
    {
      // Cancelling returns before any control or repository state changes.
      if (ConfirmationDialog.ConfirmRequestOKCancel("The standard metamodel upgrade might take a few seconds or minutes depending on your connection to the repository.\r\n\r\nStart the standard metamodel upgrade now ?", "Standard Metamodel Upgrate Confirmation") == false)
      {
        return;
      }

      // Only Close is re-enabled afterwards, so the Upgrade button and the options stay locked and
      // a dialog instance runs the upgrade at most once.
      btUpgradeStandardMetamodel.Enabled = false;
      gbUpgradeOptions.Enabled = false;
      btClose.Enabled = false;

      System.Drawing.Font newFont = new System.Drawing.Font("Microsoft Sans Serif", 10f, FontStyle.Bold);
      lbUpgradeStatus.Font = newFont;

      txtActionDescriptionsLog.BorderStyle = BorderStyle.FixedSingle;
      newFont = new System.Drawing.Font("Microsoft Sans Serif", 8f, FontStyle.Bold);
      txtActionDescriptionsLog.Font = newFont;


      // A failing step leaves its log text without DONE, so appending ERROR here marks exactly
      // which step stopped the run.
      if (this.UpgradeStandardMetamodel(cbCreateBaseline.Checked, cbKeepAddedCustomConnections.Checked, cbGenerateStandardMetamodelCustomizationsDiagram.Checked) == false)
      {
        txtActionDescriptionsLog.AppendText("ERROR\r\n");
      }

      btClose.Enabled = true;

      // Reached after both success and failure, so the caller's view is refreshed and write access
      // is turned off either way.
      _callingMetamodelManagementForm.RefreshView();
      MessageHelper.SetRepositoryWriteAccessEnabled(false);
    }

    // *******************************************************************************************

    internal bool UpgradeStandardMetamodel(bool bCreateBaselineBeforeUpdate, bool bRestoreCustomMetamodelConnections, bool bCreateMetamodelCustomizationDiagram)
    {
      // Write access stays on through all steps below; it is turned off only by the click handler
      // after this method returns.
      MessageHelper.SetRepositoryWriteAccessEnabled(true);

      MetamodelManager standardMetamodelManager = MetamodelManager.Instance;
      // When an import is already marked as ongoing, the load, cache and baseline steps are
      // skipped, and the baseline option is ignored, so the run resumes at the import step.
      if (MetamodelManager.Instance.IsImportOngoing())
      {
        txtActionDescriptionsLog.AppendText("Previous metamodel upgrade was interrupted during import of the new version\r\nWe will now resume the import...\r\n");
      }
      else
      {
        txtActionDescriptionsLog.AppendText("Loading metamodel elements and connectors... ");
        // Each step reports failure by returning false; the method then returns immediately, so
        // the later steps are not attempted.
        if (standardMetamodelManager.LoadConnections() == false)
        {
          return false;
        }

        txtActionDescriptionsLog.AppendText("DONE\r\n");
        txtActionDescriptionsLog.AppendText("Saving your added custom metamodel connections to cache... ");
        // The connections must be cached before the import, because the restore step reads them
        // back with LoadCustomConnections after the new version is in place.
        if (standardMetamodelManager.SaveCustomConnections() == false)
        {
          return false;
        }
        txtActionDescriptionsLog.AppendText("DONE\r\n");

        if (bCreateBaselineBeforeUpdate)
        {
          txtActionDescriptionsLog.AppendText("Creating a baseline for the current standard metamodel package... ");
          if (standardMetamodelManager.CreateBaseline2() == false)
          {
            return false;
          }
          // A green background marks each step that completed on the form itself.
          this.cbCreateBaseline.BackColor = Color.GreenYellow;
          txtActionDescriptionsLog.AppendText("DONE\r\n");
        }
      }

      MessageHelper.SetRepositoryWriteAccessEnabled(true);

      txtActionDescriptionsLog.AppendText("Importing the new version of the standard metamodel... ");
      if (standardMetamodelManager.UpgradeStandardMetamodel() == false)
      {
        return false;
      }
      // The import runs whatever the options say, which is why its checkbox is the one that cannot
      // be changed.
      this.cbImportNewVersionOfStandardMetamodel.BackColor = Color.GreenYellow;
      txtActionDescriptionsLog.AppendText("DONE\r\n");

      if (bRestoreCustomMetamodelConnections)
      {
        txtActionDescriptionsLog.AppendText("Restoring your added custom metamodel connections from cache... ");
        if (standardMetamodelManager.LoadCustomConnections() == false)
        {
          return false;
        }

        // Restored connections that fail validation end the run here, before the diagram or MDG
        // steps.
        if (standardMetamodelManager.ValidateCustomConnections() == false)
        {
          return false;
        }

        this.cbKeepAddedCustomConnections.BackColor = Color.GreenYellow;
        txtActionDescriptionsLog.AppendText("DONE\r\n");
      }

      if (bCreateMetamodelCustomizationDiagram)
      {
        txtActionDescriptionsLog.AppendText("Creating a diagram showing your custom metamodel connections... ");
        // This step signals failure with null rather than false.
        if (standardMetamodelManager.CreateConnectionsDiagram(" AFTER UPGRADE:", true) == null)
        {
          return false;
        }
        this.cbGenerateStandardMetamodelCustomizationsDiagram.BackColor = Color.GreenYellow;
        txtActionDescriptionsLog.AppendText("DONE\r\n");
      }

      // The location decides both whether the MDG is rewritten and which closing message appears.
      // Files: the workbench and restart instructions. AddIn: a restart message only if the
      // metamodel was loaded into the add-in and the run type is AUTOMATIC. Repository: the MDG is
      // saved, then a restart message.
      EnumLoadMdgFrom locationOfStandardMetamodel = PackageLocator.StartupService.Location_Of_Standard_Metamodel;
      if (locationOfStandardMetamodel == EnumLoadMdgFrom.Repository)
      {
        txtActionDescriptionsLog.AppendText("Updating the MDG stored in the repository... ");
        // DONE is appended as soon as this call returns.
        IAddinServices.Instance().MdgCreateAndSaveToRepository(false);

        txtActionDescriptionsLog.AppendText("DONE\r\n");

      }

      txtActionDescriptionsLog.AppendText("\r\nREQUESTED UPGRADE ACTIONS COMPLETED\r\n");
      if (locationOfStandardMetamodel == EnumLoadMdgFrom.Files)
      {
        txtActionDescriptionsLog.AppendText("\r\nTo activate the changes:\r\n\r\n1. Use the Customization Workbench to generate the connectors definitions into Production\r\n\r\n2. Close and restart the present Enterprise Architect application");
      }
      else if (locationOfStandardMetamodel == EnumLoadMdgFrom.AddIn && IAddinServices.Instance().MetamodelWasLoadedIntoAddIn && MetamodelManager.Instance.PackageCustomization == MetamodelManager.FileUpgradeRunType.AUTOMATIC)
      {
        txtActionDescriptionsLog.AppendText("\r\nPlease close and restart the application to activate the changes");
      }
      else if (locationOfStandardMetamodel == EnumLoadMdgFrom.Repository)
      {
        txtActionDescriptionsLog.AppendText("\r\nPlease close and restart the application to activate the changes");
      }

      // Reached only when every requested step succeeded.
      return true;
    }

    private void btHelp_Click(object sender, EventArgs e)
    {
      GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.InstantMetamodelManagerTopic);
    }

    // *******************************************************************************************

    private void btClose_Click(object sender, EventArgs e)
    {
      Close();
    }
    #endregion
  }

  public partial class ViewDuplicateTagsForm : System.Windows.Forms.Form
  {
    #region SINGLETON

    private static ViewDuplicateTagsForm _formInstance;

    /// <summary>
    /// The query runs in the constructor, so the list is fixed when the form is created and is not
    /// refreshed while it is open.
    /// </summary>
    public ViewDuplicateTagsForm()
    {
      InitializeComponent();

      MessageHelper.SetRepositoryWriteAccessEnabled(true);
      // The self-join pairs rows of one object that share a property name, keeping pairs where
      // prop1 has the higher id. A tag present three times (ids 1, 2, 3) therefore gives three
      // rows: 2>1, 3>1 and 3>2. The #WC# and #+# tokens are rewritten by the NoteQueryParser
      // helpers before the query runs, and each row holds stereotype, name and property joined by
      // commas.
      List<string> list = NoteQueryParser.GetFieldlistOfDataViaSql(NoteQueryParser.ReplacePlusTokens(NoteQueryParser.ReplaceWildcards("select o.Stereotype #+#',' #+# o.Name #+# ',' #+# prop1.Property as RRRESULTTT from t_object o, t_objectproperties prop1, t_objectproperties prop2 where prop1.object_id=prop2.object_id and prop1.property=prop2.property and prop1.propertyID > prop2.propertyID and o.Object_ID = prop1.Object_ID and o.stereotype like 'LABN_#WC#' ORDER by o.Stereotype, o.Name, o.object_ID, prop1.Property, prop1.PropertyID")));
      string allDuplicateTagsFound = "";
      foreach (string myString in list)
      {
        // One row per line; an empty result leaves the text box empty.
        allDuplicateTagsFound += myString + "\r\n";
      }

      this.txtDuplicateTags.Text = allDuplicateTagsFound;
      MessageHelper.SetRepositoryWriteAccessEnabled(false);

    }

    /// <summary>
    /// Same single-instance rule as TryShowUpgradeForm: returns false without showing anything if
    /// this form is already open.
    /// </summary>
    internal static bool TryShowDuplicateTagsForm()
    {
      if (System.Windows.Forms.Application.OpenForms[typeof(ViewDuplicateTagsForm).Name] == null)
      {
        _formInstance = new ViewDuplicateTagsForm();
        _formInstance.ShowDialog();
        return true;
      }
      else
      {
        return false;
      }
    }
    #endregion

    #region VIEW DUPLICATE TAGS HANDLERS
    // *******************************************************************************************

    private void btnClose_Click(object sender, EventArgs e)
    {
      Close();
    }
    #endregion
  }
}
