/*
 * Shows a non-modal dialog that lists stereotyped element types, shows the tagged values
 * (properties) defined for the chosen type, and lets the user add, rename or delete those
 * properties across repository elements. The static entry point caches the model, reloads the
 * template package manager and creates a new dialog only when none is open, then fills the
 * element-type list according to the radio-button choice. Picking a type or toggling a property
 * filter goes through UpdateSelectedType into SelectedElementPropertiesChanged, which rebuilds the
 * property list. A second panel finds element types whose elements lack properties and
 * synchronizes them. Steps that change the repository run between
 * SetRepositoryListenerActive(true) and SetRepositoryListenerActive(false).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.DiagramMaintenance;
using GuidanceTopics;
using Norvimex.Utilities;
using QuickLinksExport;
using Utilities;

namespace Norvimex.ModelingLanguage
{
    /// <summary>
    /// This class implements an enhanced metadata management form.
    /// 
    /// Each Stereotype may be defined to have it's own set of tagged values.  
    /// Norvimex stereotypes and their associated Tagged Values are defined in this manner.  
    /// Any selected element with a particlar Stereotype has all associated Tagged Values 
    /// available as a set of Instant Attributes.
    /// The Instant Attributes are defined by Tagged Values which exist for a Stereotype.
    /// The properties for user defined Stereotypes may be similarly defined using the Norvimex constructs.
    /// </summary>
    public class MetadataManagementForm : Form
    {
        /// <summary>
        /// Returns true when a new dialog was created and shown, and false when one is already
        /// among the application's open forms. The lookup is by class name, which matches because
        /// InitializeComponent sets Name to that same string. The element's stereotype, if any,
        /// becomes the initial selection.
        /// </summary>
        internal static bool ShowForm(EA.Element element)
        {
            // globally cache the metadata in a single NorvimexModel for efficient enhanced operations
            if (Current2.NorvimexModel == null)
            {
                // The model is fetched only on first use; later calls reuse the value cached in
                // Current2.
                Current2.NorvimexModel = Current2.Getcosep_NorvimexModel();
            }

            // Resets the template package manager before the constructor calls Load, so each new
            // dialog starts from a freshly loaded registry.
            DiagramConversion.TemplatePackageManager.Reload(false);

            if (Application.OpenForms[typeof(MetadataManagementForm).Name] == null)
            {
                // The instance is kept in the static field because the list-refresh methods add
                // items through that field rather than through this.
                mi_theMetadataManagementForm = new MetadataManagementForm(element);
                // This runs after construction so the default radio choice fills the list the
                // first time. InitializeComponent checks rbAllElementTypes, which selects the
                // Norvimex language set.
                mi_theMetadataManagementForm.RefreshGuiForStereotypes();
                mi_theMetadataManagementForm.Show();
                return true;
            }
            else
            {
                return false;  // form already displayed
            }
        }

        /// <summary>
        /// Holds the list-box text as displayed. m_sSelectedStereotype holds the name rebuilt by
        /// ConnectTheLastWordWithTheRest, which the catalog calls use.
        /// </summary>
        string m_sPreviouslySelectedStereotype = "";  // string stereotype name selected in the GUI
        /// <summary>
        /// Empty until the initial element or a list selection supplies a name. While it is empty,
        /// New, Rename and Delete return early and the property list stays empty.
        /// </summary>
        string m_sSelectedStereotype = "";  // string stereotype name selected in the GUI

        private EA.Element m_selectedElement;
        /// <summary>
        /// The single shared dialog; only ShowForm assigns it.
        /// </summary>
        private static MetadataManagementForm mi_theMetadataManagementForm;

        /// <summary>
        /// DoTVsUpdateForTheseStereotypes returns at once when this is false. It starts true, and
        /// DisableSearch(true) sets it true again at the end of each sync.
        /// </summary>
        private bool m_bSearching = true;

        /// <summary>
        /// These are filled by the out-of-sync refreshes with the names as returned by the query.
        /// The ALL sync passes them on unchanged, and their counts decide whether both sync buttons
        /// are enabled.
        /// </summary>
        private List<string> m_lsNorvimexElementTypesOutOfSync = new List<string>();
        private List<string> m_lsCustomizedElementTypesOutOfSync = new List<string>();

        private IContainer components;
        private GroupBox gbInput;
        private Button btHelp;
        private Button btClose;
        private ListBox lbxElementTypes;
        private GroupBox gbProperties;
        private Button btDelete;
        private ListBox lbxProperties;
        private Button btRename;
        private Button btNew;
        private Label lblElementStereotype_Name;
        private CheckBox cbxOtherProperties;
        private CheckBox cbxCustomProperties;
        private CheckBox cbxNorvimexLanguageProperties;
        private Button btSyncTVsForSELECTEDElementTypes;
        private GroupBox grbElementTypes;
        private RadioButton rbCustomizedElementTypesOnly;
        private RadioButton rbAllElementTypes;
        private GroupBox groupBox1;
        private Label label2;
        private ListBox lbxCustomizedStereotypesOutOfSync;
        private Label label1;
        private ListBox lbxNorvimexLanguageStereotypesOutOfSync;
        private Button btSyncTVsForALLElementTypes;
        private Button btFindElementTypesOutOfSync;
        private GroupBox groupBox2;
        private Button btRefresh;
        private Button btDeleteDuplicateProperties;


        /// <summary>
        /// Loads the template package manager, which ShowForm resets just beforehand. A null
        /// element leaves the selected stereotype empty.
        /// </summary>
        public MetadataManagementForm(EA.Element someInitialElementSelection)
        {
            InitializeComponent();

            DiagramConversion.TemplatePackageManager.Load(false);

            m_selectedElement = someInitialElementSelection;

            if (m_selectedElement != null)
            { m_sSelectedStereotype = m_selectedElement.Stereotype; }
        }


        /// <summary>
        /// Copies its argument straight into m_bSearching, so passing true allows syncing.
        /// </summary>
        private void DisableSearch(bool bEnabled)
        {
            m_bSearching = bEnabled;
        }


        /// <summary>
        /// Returns false without touching the list when the template package manager's Load returns
        /// null; otherwise it rebuilds the property list and returns true.
        /// DoTVsUpdateForTheseStereotypes uses the result to decide whether customized types are
        /// processed.
        /// </summary>
        private bool UpdateProperties()
        {
            if (DiagramConversion.TemplatePackageManager.Load(false) == null)
            { return false; }

            SelectedElementPropertiesChanged();

            return true;
        }


        private void RefreshProperties(object sender, EventArgs e)
        {
            UpdateProperties();
        }


        /// <summary>
        /// Refresh the Language Stereotypes List Box for the selected Stereotypes
        /// </summary>
        private void RefreshGuiForStereotypes()
        {
            // Both radio buttons' CheckedChanged handlers call this, so one switch can run it
            // twice; clearing first keeps the list from doubling.
            lbxElementTypes.Items.Clear();  // clear the listbox and NOT my backing ArrayList

            FilterApplier.StereotypeSet nStereotypesCriteria;
            // The checked radio button picks the set: all language stereotypes or those in the
            // template package. With neither checked, the list stays empty.
            if (rbAllElementTypes.Checked)
            { nStereotypesCriteria = FilterApplier.StereotypeSet.NorvimexLanguageStereotypes; }
            else if (rbCustomizedElementTypesOnly.Checked)
            { nStereotypesCriteria = FilterApplier.StereotypeSet.TemplatePackage; }
            else
            { return; }   // reply on an explicit user selection

            List<string> lsElementTypesFailed = FilterApplier.GetStereotypesFromModel(nStereotypesCriteria, false);
            foreach (string sElementType in lsElementTypesFailed)
            {
                // The list shows the EvertythingAfterDot form; UpdateSelectedType turns it back
                // into the lookup name with ConnectTheLastWordWithTheRest.
                string sUserFriendlyElementType = StereotypeNames.EvertythingAfterDot(sElementType);
                MetadataManagementForm.mi_theMetadataManagementForm.lbxElementTypes.Items.Add(sUserFriendlyElementType);
            }

        }

        internal void UpdateSelectedType()
        {
            // New is enabled only while the element-type list has a text selection.
            if (string.IsNullOrEmpty(lbxElementTypes.Text))
            {
                btNew.Enabled = false;
            }
            else
            {
                btNew.Enabled = true;
            }


            // The stereotype changes only on a non-empty selection, so clearing the selection
            // keeps the previous stereotype and its properties listed.
            if (!string.IsNullOrEmpty(lbxElementTypes.Text))
            {
                m_sPreviouslySelectedStereotype = lbxElementTypes.Text;
                m_sSelectedStereotype = StereotypeNames.ConnectTheLastWordWithTheRest(m_sPreviouslySelectedStereotype);
                lblElementStereotype_Name.Text = m_sSelectedStereotype;
            }

           // This runs even without a new selection, so the filter checkboxes that route here also
           // refresh the property list.
           SelectedElementPropertiesChanged();
        }


        private void SelectedElementPropertiesChanged()
        {
            // Clearing first means an empty stereotype or a null lookup leaves an empty list
            // rather than stale entries.
            lbxProperties.Items.Clear();

            if (string.IsNullOrEmpty(m_sSelectedStereotype))
            { return; }

            // get the set of Norvimex Languate Instant Attributes for the selected Stereotype
            List<string> lsStereotypeTaggedValues = PropertyCatalog.LookupTaggedValuesForStereotype(m_sSelectedStereotype, cbxNorvimexLanguageProperties.Checked, cbxCustomProperties.Checked, cbxOtherProperties.Checked, null);
            if (lsStereotypeTaggedValues == null)
            { return; }

            foreach (string sTVname in lsStereotypeTaggedValues)
            {
                lbxProperties.Items.Add(sTVname);
            }

        }

        /// <summary>
        /// Replaces the backing list with a fresh query result and lists its display names. The ALL
        /// sync later passes this backing list directly.
        /// </summary>
        private void RefreshLanguageElementTypesOutOfSync()
        {
            lbxNorvimexLanguageStereotypesOutOfSync.Items.Clear();  // clear the listbox and NOT my backing ArrayList

            FilterApplier.StereotypeSet nStereotypesCriteria = FilterApplier.StereotypeSet.NorvimexLanguageStereotypesOutOfSync;
            m_lsNorvimexElementTypesOutOfSync = FilterApplier.GetStereotypesFromModel(nStereotypesCriteria, false);

            foreach (string sElementType in m_lsNorvimexElementTypesOutOfSync)
            {
                string sUserFriendlyStereotype = StereotypeNames.EvertythingAfterDot(sElementType);
                MetadataManagementForm.mi_theMetadataManagementForm.lbxNorvimexLanguageStereotypesOutOfSync.Items.Add(sUserFriendlyStereotype);
            }
        }


        private void RefreshCustomizedElementTypesOutOfSync()
        {
            lbxCustomizedStereotypesOutOfSync.Items.Clear();  // clear the listbox and NOT my backing ArrayList

            FilterApplier.StereotypeSet nStereotypesCriteria = FilterApplier.StereotypeSet.CustomizedStereotypesOutOfSync;
            m_lsCustomizedElementTypesOutOfSync = FilterApplier.GetStereotypesFromModel(nStereotypesCriteria, false);

            foreach (string sElementType in m_lsCustomizedElementTypesOutOfSync)
            {
                string sUserFriendlyStereotype = StereotypeNames.EvertythingAfterDot(sElementType);
                MetadataManagementForm.mi_theMetadataManagementForm.lbxCustomizedStereotypesOutOfSync.Items.Add(sUserFriendlyStereotype);
            }
        }

        /// <summary>
        /// Both sync buttons share one state: enabled when either out-of-sync list is non-empty.
        /// For example, 0 language types and 2 customized types enable both.
        /// </summary>
        private void EnableLanguageElementTypesUpdate()
        {
            bool bEnabled = m_lsNorvimexElementTypesOutOfSync.Count > 0 || m_lsCustomizedElementTypesOutOfSync.Count > 0;
            btSyncTVsForALLElementTypes.Enabled = bEnabled;
            btSyncTVsForSELECTEDElementTypes.Enabled = bEnabled;
        }



        // handler to refresh all stereotypes if turn on the all Norvimex element types - otherwise don't need to change
        private void rbAllElementTypes_CheckedChanged(object sender, EventArgs e)
        {
            RefreshGuiForStereotypes();
        }

        private void rbCustomElementTypes_CheckedChanged(object sender, EventArgs e)
        {
            RefreshGuiForStereotypes();
        }




        /// <summary>
        /// The checkbox handlers pass null arguments to the list handler, which only calls
        /// UpdateSelectedType, so any filter change rebuilds the property list.
        /// </summary>
        private void cbPackageStereotype_Checked(object sender, EventArgs e)
        {
            lbxElementTypes_SelectedIndexChanged(null, null);
        }


        private void RefreshProperyFilter(object sender, EventArgs e)
        {
            lbxElementTypes_SelectedIndexChanged(null, null);
        }

        private void lbxElementTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelectedType();
        }

        private void CheckBoxNorvimexProperties_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSelectedType();
        }

        private void lbxProperties_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void btNew_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_sSelectedStereotype))
            { return; }

            // The listener is switched on only for the refresh that follows a change reported by
            // the add dialog.
            if (AddPropertyForm.ShowForStereotype(m_sSelectedStereotype))
            {
                MessageHelper.SetRepositoryListenerActive(true);
                UpdateProperties();
                MessageHelper.SetRepositoryListenerActive(false);
            }
        }



        private void btnRenameProperty_Click(object sender, EventArgs e)
        {
            // On Access databases, rename is refused with an info message before anything else is
            // checked.
            if (PropertiesDatabaseIsMicrosoftAccess())
            { return; }

            // The selected property must exist and must not be defined by the Norvimex language
            // stereotype.
            if (EditAPropertyOkay(m_sSelectedStereotype, lbxProperties.Text))  // existing tagged value
            {
                if (RenamePropertyForm.ShowRenameDialog(m_sSelectedStereotype, lbxProperties.Text))
                {
                    MessageHelper.SetRepositoryListenerActive(true);
                    UpdateProperties();
                    MessageHelper.SetRepositoryListenerActive(false);
                }
            }

        }


        private void btnDeleteProperty_Click(object sender, EventArgs e)
        {
            if (PropertiesDatabaseIsMicrosoftAccess())
            { return; }

            if (EditAPropertyOkay(m_sSelectedStereotype, lbxProperties.Text))  // existing tagged value
            {
                // The prompt shows the display form of the stereotype; declining leaves the
                // repository unchanged.
                if (!ConfirmationDialog.Confirm("Are you sure you want to delete the property '" + lbxProperties.Text + "' from all '" + StereotypeNames.EvertythingAfterDot(m_sSelectedStereotype) + "' elements in the repository?", "Delete property from elements in the Repository"))
                { return; }

                MessageHelper.SetRepositoryListenerActive(true);
                // The list is refreshed only when the delete reports success; the listener is
                // switched off either way.
                if (PropertyCatalog.DeletePropertyFromAllElementsWithThisStereotype(m_sSelectedStereotype, lbxProperties.Text))
                    UpdateProperties();
                MessageHelper.SetRepositoryListenerActive(false);
            }
        }




        private bool PropertiesDatabaseIsMicrosoftAccess()
        {
            if (RepositoryHolder.Connection.IsMicrosoftAccessDatabase())
            {
                MessageHelper.ShowInfo("This feature is not available with Access databases", true, false);
                return true;
            }
                
            return false;
        }


        private bool EditAPropertyOkay(string someStereotype, string sExistingProperty)
        {
            // Returns false silently when no property or stereotype is selected. Both checks here
            // use the field m_sSelectedStereotype; someStereotype appears only in the error text.
            if (string.IsNullOrEmpty(sExistingProperty) || string.IsNullOrEmpty(m_sSelectedStereotype))
            {
                return false;
            }

            // A property defined by the language (MDG) stereotype is refused with an error,
            // because it has to be changed in the MDG first.
            if (PropertyCatalog.GetTaggedValuesIncludedInNorvimexMdg(m_sSelectedStereotype, FilterApplier.StereotypeSet.NorvimexLanguageStereotypes).Contains(sExistingProperty))
            {
                MessageHelper.ShowError("'" + sExistingProperty + "' is a property of the Norvimex language (MDG) stereotype'" + someStereotype + "'.\r\nPlease rename or delete this tagged value in the Norvimex MDG before renaming or deleting in the model repository.", false);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Both queries run with the listener on. Button state is recomputed afterwards from the
        /// two new backing lists.
        /// </summary>
        private void btCheckForTVsInModel_Click(object sender, EventArgs e)
        {
            MessageHelper.SetRepositoryListenerActive(true);
            RefreshLanguageElementTypesOutOfSync();  // lengthy operation
            RefreshCustomizedElementTypesOutOfSync();  // lengthy operation
            MessageHelper.SetRepositoryListenerActive(false);

            EnableLanguageElementTypesUpdate();
        }



        private void UpdateTVsForAllLanguageStereotypeElements(object sender, EventArgs e)
        {
            // An undo point is set before either sync path changes the repository.
            DiagramElementLoader.SetUndoPoint();
            DoTVsUpdateForTheseStereotypes(m_lsNorvimexElementTypesOutOfSync, m_lsCustomizedElementTypesOutOfSync);
        }


        private void btSyncTVsForSELECTEDElementTypes_Click(object sender, EventArgs e)
        {
            DiagramElementLoader.SetUndoPoint();
            System.Windows.Forms.ListBox.SelectedObjectCollection selectedItemsNorvimexLanguage = lbxNorvimexLanguageStereotypesOutOfSync.SelectedItems;
            System.Windows.Forms.ListBox.SelectedObjectCollection selectedItemsCustomized = lbxCustomizedStereotypesOutOfSync.SelectedItems;

            // The two multi-select lists together need at least one selected item.
            if (selectedItemsNorvimexLanguage.Count + selectedItemsCustomized.Count < 1)
            {
                MessageHelper.ShowError("Please select some element types to be synchronized", false);
                return;
            }

            List<string> sNorvimexElementTypesToAddTVsTo = new List<string>();
            List<string> sCustomizedElementTypesToAddTVsTo = new List<string>();

            if (lbxNorvimexLanguageStereotypesOutOfSync.SelectedItems.Count > 0)
            {
                foreach (object item in selectedItemsNorvimexLanguage)
                {
                    // Display names are turned back into full names the same way
                    // UpdateSelectedType does it.
                    sNorvimexElementTypesToAddTVsTo.Add(StereotypeNames.ConnectTheLastWordWithTheRest(item.ToString()));
                }
            }

            if (lbxCustomizedStereotypesOutOfSync.SelectedItems.Count > 0)
            {
                foreach (object item in selectedItemsCustomized)
                {
                    sCustomizedElementTypesToAddTVsTo.Add(StereotypeNames.ConnectTheLastWordWithTheRest(item.ToString()));
                }
            }

            DoTVsUpdateForTheseStereotypes(sNorvimexElementTypesToAddTVsTo, sCustomizedElementTypesToAddTVsTo);
        }


        /// <summary>
        /// Language types are processed first, each with the second argument true, and each success
        /// is recorded. A customized type already recorded is then called with false, so a type in
        /// both lists is fully processed only once. Each loop stops at the first false return. The
        /// block runs exactly once.
        /// </summary>
        private void DoTVsUpdateForTheseStereotypes(List<string> lsNorvimexLanguageElementTypes, List<string> lsCustomizedElementTypes)
        {
            if (!m_bSearching)
            { return; }

            MessageHelper.SetRepositoryListenerActive(true);

            // When the template package manager does not load, customized types are neither
            // processed nor re-queried.
            bool bPackageIsAvailable = UpdateProperties();

            List<string> lsTVsUpdatedForElementType = new List<string>();

            // update the out of sync stereotypes
            do
            {
                foreach (string sNorvimexElementTypeToAdd in lsNorvimexLanguageElementTypes)
                {
                    if (!FilterApplier.GetNorvimexModel_AddMissingTVsToSelectedStereotypesOfTheseElements(sNorvimexElementTypeToAdd, true, false, false, false, null))
                    { break; }

                    lsTVsUpdatedForElementType.Add(sNorvimexElementTypeToAdd);  // cache the work avoids a second lengthy operation
                }

                if (bPackageIsAvailable)
                {
                    foreach (string sElementType in lsCustomizedElementTypes)
                    {
                        bool bDone = lsTVsUpdatedForElementType.Contains(sElementType);

                        if (!FilterApplier.GetNorvimexModel_AddMissingTVsToSelectedStereotypesOfTheseElements(sElementType, !bDone, false, false, true, null))
                        { break; }
                    }
                }
            } while (false);

            // The out-of-sync lists are re-queried so the panel shows what remains. Without a
            // package, the customized list and its backing list keep their previous contents.
            RefreshLanguageElementTypesOutOfSync();  // lengthy operation
            if (bPackageIsAvailable)
            {
                RefreshCustomizedElementTypesOutOfSync();  // lengthy operation
            }
            MessageHelper.SetRepositoryListenerActive(false);
            EnableLanguageElementTypesUpdate();
            // Sets m_bSearching back to true so later sync clicks are not skipped.
            DisableSearch(true);  // if came from updating out of sync tvs restore the search ability
        }



        private void btDeleteDuplicateTags_Click(object sender, EventArgs e)
        {
            DeleteDuplicateTagsForm.ShowForm();
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopicMap.TopicGuids.IsTopicAvailable(GuidanceTopicMap.InstantMetadataManagerTopic);
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers. Notable defaults: rbAllElementTypes and
        /// cbxCustomProperties start checked, New and both sync buttons start disabled, the two
        /// out-of-sync lists allow extended multi-selection, and Close is the cancel button. The
        /// form's Name is set here to the string that ShowForm looks up.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MetadataManagementForm));
            this.gbInput = new GroupBox();
            this.grbElementTypes = new GroupBox();
            this.rbCustomizedElementTypesOnly = new RadioButton();
            this.rbAllElementTypes = new RadioButton();
            this.gbProperties = new GroupBox();
            this.btRefresh = new Button();
            this.cbxOtherProperties = new CheckBox();
            this.cbxCustomProperties = new CheckBox();
            this.cbxNorvimexLanguageProperties = new CheckBox();
            this.lblElementStereotype_Name = new Label();
            this.btDelete = new Button();
            this.lbxProperties = new ListBox();
            this.btRename = new Button();
            this.btNew = new Button();
            this.lbxElementTypes = new ListBox();
            this.btSyncTVsForSELECTEDElementTypes = new Button();
            this.btHelp = new Button();
            this.btClose = new Button();
            this.groupBox1 = new GroupBox();
            this.btSyncTVsForALLElementTypes = new Button();
            this.btFindElementTypesOutOfSync = new Button();
            this.groupBox2 = new GroupBox();
            this.lbxNorvimexLanguageStereotypesOutOfSync = new ListBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.lbxCustomizedStereotypesOutOfSync = new ListBox();
            this.btDeleteDuplicateProperties = new Button();
            this.gbInput.SuspendLayout();
            this.grbElementTypes.SuspendLayout();
            this.gbProperties.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbInput
            // 
            this.gbInput.BackColor = Color.FloralWhite;
            this.gbInput.Controls.Add(this.grbElementTypes);
            this.gbInput.Controls.Add(this.gbProperties);
            this.gbInput.Controls.Add(this.lbxElementTypes);
            this.gbInput.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.gbInput.Location = new Point(22, 23);
            this.gbInput.Name = "gbInput";
            this.gbInput.Size = new Size(728, 926);
            this.gbInput.TabIndex = 10;
            this.gbInput.TabStop = false;
            this.gbInput.Text = "Element Types and Properties";
            // 
            // grbElementTypes
            // 
            this.grbElementTypes.Controls.Add(this.rbCustomizedElementTypesOnly);
            this.grbElementTypes.Controls.Add(this.rbAllElementTypes);
            this.grbElementTypes.Location = new Point(22, 36);
            this.grbElementTypes.Name = "grbElementTypes";
            this.grbElementTypes.Size = new Size(278, 95);
            this.grbElementTypes.TabIndex = 70;
            this.grbElementTypes.TabStop = false;
            this.grbElementTypes.Text = "Element Types";
            // 
            // rbCustomizedElementTypesOnly
            // 
            this.rbCustomizedElementTypesOnly.AutoSize = true;
            this.rbCustomizedElementTypesOnly.Location = new Point(16, 61);
            this.rbCustomizedElementTypesOnly.Name = "rbCustomizedElementTypesOnly";
            this.rbCustomizedElementTypesOnly.Size = new Size(227, 24);
            this.rbCustomizedElementTypesOnly.TabIndex = 2;
            this.rbCustomizedElementTypesOnly.Text = "Customized Element Types";
            this.rbCustomizedElementTypesOnly.UseVisualStyleBackColor = true;
            this.rbCustomizedElementTypesOnly.CheckedChanged += new EventHandler(this.rbCustomElementTypes_CheckedChanged);
            // 
            // rbAllElementTypes
            // 
            this.rbAllElementTypes.AutoSize = true;
            this.rbAllElementTypes.Checked = true;
            this.rbAllElementTypes.Location = new Point(16, 32);
            this.rbAllElementTypes.Name = "rbAllElementTypes";
            this.rbAllElementTypes.Size = new Size(214, 24);
            this.rbAllElementTypes.TabIndex = 0;
            this.rbAllElementTypes.TabStop = true;
            this.rbAllElementTypes.Text = "All Norvimex Element Types";
            this.rbAllElementTypes.UseVisualStyleBackColor = true;
            this.rbAllElementTypes.CheckedChanged += new EventHandler(this.rbAllElementTypes_CheckedChanged);
            // 
            // gbProperties
            // 
            this.gbProperties.BackColor = Color.AntiqueWhite;
            this.gbProperties.Controls.Add(this.btRefresh);
            this.gbProperties.Controls.Add(this.cbxOtherProperties);
            this.gbProperties.Controls.Add(this.cbxCustomProperties);
            this.gbProperties.Controls.Add(this.cbxNorvimexLanguageProperties);
            this.gbProperties.Controls.Add(this.lblElementStereotype_Name);
            this.gbProperties.Controls.Add(this.btDelete);
            this.gbProperties.Controls.Add(this.lbxProperties);
            this.gbProperties.Controls.Add(this.btRename);
            this.gbProperties.Controls.Add(this.btNew);
            this.gbProperties.Location = new Point(321, 36);
            this.gbProperties.Name = "gbProperties";
            this.gbProperties.Size = new Size(387, 870);
            this.gbProperties.TabIndex = 61;
            this.gbProperties.TabStop = false;
            this.gbProperties.Text = "Properties @";
            // 
            // btRefresh
            // 
            this.btRefresh.Location = new Point(22, 812);
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.Size = new Size(88, 42);
            this.btRefresh.TabIndex = 46;
            this.btRefresh.Text = "Refresh";
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new EventHandler(this.RefreshProperties);
            // 
            // cbxOtherProperties
            // 
            this.cbxOtherProperties.AutoSize = true;
            this.cbxOtherProperties.Location = new Point(22, 92);
            this.cbxOtherProperties.Name = "cbxOtherProperties";
            this.cbxOtherProperties.Size = new Size(340, 24);
            this.cbxOtherProperties.TabIndex = 45;
            this.cbxOtherProperties.Text = "Other (imported, calculated, uncategorized)";
            this.cbxOtherProperties.UseVisualStyleBackColor = true;
            this.cbxOtherProperties.CheckedChanged += new EventHandler(this.RefreshProperyFilter);
            // 
            // cbxCustomProperties
            // 
            this.cbxCustomProperties.AutoSize = true;
            this.cbxCustomProperties.Checked = true;
            this.cbxCustomProperties.CheckState = CheckState.Checked;
            this.cbxCustomProperties.Location = new Point(22, 62);
            this.cbxCustomProperties.Name = "cbxCustomProperties";
            this.cbxCustomProperties.Size = new Size(322, 24);
            this.cbxCustomProperties.TabIndex = 44;
            this.cbxCustomProperties.Text = "Custom properties (in template package)";
            this.cbxCustomProperties.UseVisualStyleBackColor = true;
            this.cbxCustomProperties.CheckedChanged += new EventHandler(this.cbPackageStereotype_Checked);
            // 
            // cbxNorvimexLanguageProperties
            // 
            this.cbxNorvimexLanguageProperties.AutoSize = true;
            this.cbxNorvimexLanguageProperties.Location = new Point(22, 32);
            this.cbxNorvimexLanguageProperties.Name = "cbxNorvimexLanguageProperties";
            this.cbxNorvimexLanguageProperties.Size = new Size(230, 24);
            this.cbxNorvimexLanguageProperties.TabIndex = 43;
            this.cbxNorvimexLanguageProperties.Text = "Norvimex language properties";
            this.cbxNorvimexLanguageProperties.UseVisualStyleBackColor = true;
            this.cbxNorvimexLanguageProperties.CheckedChanged += new EventHandler(this.CheckBoxNorvimexProperties_CheckedChanged);
            // 
            // lblElementStereotype_Name
            // 
            this.lblElementStereotype_Name.AutoSize = true;
            this.lblElementStereotype_Name.Font = new Font("Microsoft Sans Serif", 6F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblElementStereotype_Name.Location = new Point(107, 0);
            this.lblElementStereotype_Name.Name = "lblElementStereotype_Name";
            this.lblElementStereotype_Name.Size = new Size(16, 15);
            this.lblElementStereotype_Name.TabIndex = 41;
            this.lblElementStereotype_Name.Text = "...";
            // 
            // btDelete
            // 
            this.btDelete.Location = new Point(288, 812);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new Size(74, 42);
            this.btDelete.TabIndex = 38;
            this.btDelete.Text = "Delete";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new EventHandler(this.btnDeleteProperty_Click);
            // 
            // lbxProperties
            // 
            this.lbxProperties.FormattingEnabled = true;
            this.lbxProperties.ItemHeight = 20;
            this.lbxProperties.Location = new Point(22, 129);
            this.lbxProperties.Name = "lbxProperties";
            this.lbxProperties.Size = new Size(340, 664);
            this.lbxProperties.TabIndex = 35;
            this.lbxProperties.SelectedIndexChanged += new EventHandler(this.lbxProperties_SelectedIndexChanged);
            // 
            // btRename
            // 
            this.btRename.Location = new Point(190, 812);
            this.btRename.Name = "btRename";
            this.btRename.Size = new Size(87, 42);
            this.btRename.TabIndex = 37;
            this.btRename.Text = "Rename";
            this.btRename.UseVisualStyleBackColor = true;
            this.btRename.Click += new EventHandler(this.btnRenameProperty_Click);
            // 
            // btNew
            // 
            this.btNew.Enabled = false;
            this.btNew.Location = new Point(125, 812);
            this.btNew.Name = "btNew";
            this.btNew.Size = new Size(55, 42);
            this.btNew.TabIndex = 36;
            this.btNew.Text = "New";
            this.btNew.UseVisualStyleBackColor = true;
            this.btNew.Click += new EventHandler(this.btNew_Click);
            // 
            // lbxElementTypes
            // 
            this.lbxElementTypes.FormattingEnabled = true;
            this.lbxElementTypes.ItemHeight = 20;
            this.lbxElementTypes.Location = new Point(22, 142);
            this.lbxElementTypes.Name = "lbxElementTypes";
            this.lbxElementTypes.Size = new Size(278, 764);
            this.lbxElementTypes.TabIndex = 36;
            this.lbxElementTypes.SelectedIndexChanged += new EventHandler(this.lbxElementTypes_SelectedIndexChanged);
            // 
            // btSyncTVsForSELECTEDElementTypes
            // 
            this.btSyncTVsForSELECTEDElementTypes.Enabled = false;
            this.btSyncTVsForSELECTEDElementTypes.Location = new Point(373, 380);
            this.btSyncTVsForSELECTEDElementTypes.Name = "btSyncTVsForSELECTEDElementTypes";
            this.btSyncTVsForSELECTEDElementTypes.Size = new Size(180, 108);
            this.btSyncTVsForSELECTEDElementTypes.TabIndex = 69;
            this.btSyncTVsForSELECTEDElementTypes.Text = "Synchronize properties and constraints for SELECTED element types";
            this.btSyncTVsForSELECTEDElementTypes.UseVisualStyleBackColor = true;
            this.btSyncTVsForSELECTEDElementTypes.Click += new EventHandler(this.btSyncTVsForSELECTEDElementTypes_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new Point(1374, 828);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new Size(99, 50);
            this.btHelp.TabIndex = 80;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new EventHandler(this.btHelp_Click);
            // 
            // btClose
            // 
            this.btClose.DialogResult = DialogResult.Cancel;
            this.btClose.Location = new Point(1375, 899);
            this.btClose.Name = "btClose";
            this.btClose.Size = new Size(98, 50);
            this.btClose.TabIndex = 70;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new EventHandler(this.btClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.FloralWhite;
            this.groupBox1.Controls.Add(this.btSyncTVsForALLElementTypes);
            this.groupBox1.Controls.Add(this.btFindElementTypesOutOfSync);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.btSyncTVsForSELECTEDElementTypes);
            this.groupBox1.Location = new Point(772, 23);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(579, 926);
            this.groupBox1.TabIndex = 81;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Types of Repository Elements with Missing Properties";
            // 
            // btSyncTVsForALLElementTypes
            // 
            this.btSyncTVsForALLElementTypes.Enabled = false;
            this.btSyncTVsForALLElementTypes.Location = new Point(374, 504);
            this.btSyncTVsForALLElementTypes.Name = "btSyncTVsForALLElementTypes";
            this.btSyncTVsForALLElementTypes.Size = new Size(180, 107);
            this.btSyncTVsForALLElementTypes.TabIndex = 71;
            this.btSyncTVsForALLElementTypes.Text = "Synchronize properties and constraints for ALL element types";
            this.btSyncTVsForALLElementTypes.UseVisualStyleBackColor = true;
            this.btSyncTVsForALLElementTypes.Click += new EventHandler(this.UpdateTVsForAllLanguageStereotypeElements);
            // 
            // btFindElementTypesOutOfSync
            // 
            this.btFindElementTypesOutOfSync.Location = new Point(373, 36);
            this.btFindElementTypesOutOfSync.Name = "btFindElementTypesOutOfSync";
            this.btFindElementTypesOutOfSync.Size = new Size(180, 95);
            this.btFindElementTypesOutOfSync.TabIndex = 70;
            this.btFindElementTypesOutOfSync.Text = "Find Element Types Out Of Sync (missing properties)";
            this.btFindElementTypesOutOfSync.UseVisualStyleBackColor = true;
            this.btFindElementTypesOutOfSync.Click += new EventHandler(this.btCheckForTVsInModel_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = Color.MistyRose;
            this.groupBox2.Controls.Add(this.lbxNorvimexLanguageStereotypesOutOfSync);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.lbxCustomizedStereotypesOutOfSync);
            this.groupBox2.Location = new Point(24, 39);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(324, 867);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            // 
            // lbxNorvimexLanguageStereotypesOutOfSync
            // 
            this.lbxNorvimexLanguageStereotypesOutOfSync.FormattingEnabled = true;
            this.lbxNorvimexLanguageStereotypesOutOfSync.ItemHeight = 20;
            this.lbxNorvimexLanguageStereotypesOutOfSync.Location = new Point(35, 51);
            this.lbxNorvimexLanguageStereotypesOutOfSync.Name = "lbxNorvimexLanguageStereotypesOutOfSync";
            this.lbxNorvimexLanguageStereotypesOutOfSync.SelectionMode = SelectionMode.MultiExtended;
            this.lbxNorvimexLanguageStereotypesOutOfSync.Size = new Size(250, 384);
            this.lbxNorvimexLanguageStereotypesOutOfSync.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(19, 455);
            this.label2.Name = "label2";
            this.label2.Size = new Size(227, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Custom properties not found in";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(19, 24);
            this.label1.Name = "label1";
            this.label1.Size = new Size(292, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Norvimex language properties not found in";
            // 
            // lbxCustomizedStereotypesOutOfSync
            // 
            this.lbxCustomizedStereotypesOutOfSync.FormattingEnabled = true;
            this.lbxCustomizedStereotypesOutOfSync.ItemHeight = 20;
            this.lbxCustomizedStereotypesOutOfSync.Location = new Point(35, 482);
            this.lbxCustomizedStereotypesOutOfSync.Name = "lbxCustomizedStereotypesOutOfSync";
            this.lbxCustomizedStereotypesOutOfSync.SelectionMode = SelectionMode.MultiExtended;
            this.lbxCustomizedStereotypesOutOfSync.Size = new Size(250, 364);
            this.lbxCustomizedStereotypesOutOfSync.TabIndex = 2;
            // 
            // btDeleteDuplicateProperties
            // 
            this.btDeleteDuplicateProperties.Location = new Point(1373, 59);
            this.btDeleteDuplicateProperties.Name = "btDeleteDuplicateProperties";
            this.btDeleteDuplicateProperties.Size = new Size(99, 93);
            this.btDeleteDuplicateProperties.TabIndex = 72;
            this.btDeleteDuplicateProperties.Text = "Delete Duplicate Properties";
            this.btDeleteDuplicateProperties.UseVisualStyleBackColor = true;
            this.btDeleteDuplicateProperties.Click += new EventHandler(this.btDeleteDuplicateTags_Click);
            // 
            // MetadataManagementForm
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.CancelButton = this.btClose;
            this.ClientSize = new Size(1493, 967);
            this.Controls.Add(this.btDeleteDuplicateProperties);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.gbInput);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MetadataManagementForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Instant Metadata Manager";
            this.gbInput.ResumeLayout(false);
            this.grbElementTypes.ResumeLayout(false);
            this.grbElementTypes.PerformLayout();
            this.gbProperties.ResumeLayout(false);
            this.gbProperties.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
