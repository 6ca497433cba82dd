/*
 * Implements a Windows Forms dialog that generates tabular reports from model elements, either
 * from predefined templates or from a custom list of properties. OpenForSelection records the
 * element the user picked, opens at most one instance of the form, and calls InitializeForm to
 * fill the template lists from that element. Generation runs on a worker task. Three
 * System.Progress objects, created on the UI thread, route its log lines, percentage and item
 * index back to the form's controls. The static Hierarchy.ProgressTracker.CancelRequested flag is
 * shared with that work and is reset each time the running state changes. A report edited in the
 * output folder can later be imported back as a single property, when a pending import exists and
 * the user is licensed for it.
 */
using System;
using System.Collections.Generic;
using EA;
using System.Windows.Forms;
using System.Drawing;
using System.Threading.Tasks;

namespace Norvimex.TabularReports
{
    public class TabularReportGenerationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static so that InitializeForm can be rerun after Save As Template with the same element
        /// and category; OpenForSelection sets both fields before any form is built.
        /// </summary>
        static internal Element SelectedElement;
        static internal Norvimex.TabularReports.Export.PrototypeKind SelectedCategory;

        /// <summary>
        /// Binds the template hierarchy to the two predefined-report list boxes. It stays null
        /// until PopulateElementPrototypesAndTabularReportTemplatesListBoxes succeeds, which is why
        /// lbxElementPrototypes_SelectedIndexChanged checks it before use.
        /// </summary>
        global::Utilities.TwoLevelListBinder hlpDisplay;
        /// <summary>
        /// Moves items between lbxAvailableProperties and lbxCustomReportProperties. It is replaced
        /// on every ResetCustomReportProperties, so it is null until the first element type change,
        /// and the add, remove and move handlers test for that.
        /// </summary>
        global::Utilities.WindowListSelector List_Of_String_Of_WebTablesParser;

        /// <summary>
        /// Clears the run log, the detailed-action label and the index label, so that a new
        /// generation or template save starts from empty output.
        /// </summary>
        void ClearResultAndErrorBoxes()
        {
            txtActionDescriptionsLog.Text = "";

            lbDetailedActionDescription.Text = "";
            lbLocalPosition.Text = "";
        }

        /// <summary>
        /// Sorts progress messages by prefix. A message starting with "- " is a transient detail:
        /// "- Row 5" shows as "Row 5" in the detail label and replaces the previous detail. Any
        /// other message is appended as a new log line and clears the detail label.
        /// </summary>
        void AppendActionDescriptionToTextBox(string sValue)
        {
            if (sValue.StartsWith("- "))
            {
                lbDetailedActionDescription.Text = sValue.Substring(2);
            }
            else
            {
                txtActionDescriptionsLog.AppendText(sValue + System.Environment.NewLine);
                lbDetailedActionDescription.Text = "";
            }
        }

        /// <summary>
        /// Must run before SetBackgroundWorkerRunning(true). That call resets CancelRequested, so a
        /// cancellation would no longer be visible afterwards.
        /// </summary>
        void BackgroundWorker_RunWorkerCompleted_LogInterruption()
        {
            if (Hierarchy.ProgressTracker.CancelRequested)
            {
                AppendActionDescriptionToTextBox("*** INTERRUPTED ***");
            }
        }

        /// <summary>
        /// A negative index blanks the label: -1 shows " " and 7 shows "7". The single space
        /// matches the label's designer text.
        /// </summary>
        void SetDetailedProgressIndex(int iValue)
        {
            lbLocalPosition.Text = (iValue < 0) ? " " : Convert.ToString(iValue);
        }

        Action<int> MyIntAction;
        System.Progress<int> progressBarPercentage;

        Action<string> MyStringAction;
        System.Progress<string> progressActionDescription;

        Action<int> MyDetailedProgressIndexAction;
        System.Progress<int> progressDetailedIndex;

        /// <summary>
        /// Must be called on the UI thread. Each Progress&lt;T&gt; captures the current
        /// SynchronizationContext when it is constructed, so reports made from the Task.Run worker
        /// are posted back to the form's thread. btGenerate_Click rebuilds all three objects for
        /// every run.
        /// </summary>
        void SetupProgressReportingObjects()
        {
            MyIntAction = (Int32 value) => { _SetPercentage(value); };
            progressBarPercentage = new System.Progress<int>(MyIntAction);

            MyStringAction = (String value) => { _ReportActionDescription(value); };
            progressActionDescription = new System.Progress<string>(MyStringAction);

            MyDetailedProgressIndexAction = (Int32 value) => { _SetDetailedProgressIndex(value); };
            progressDetailedIndex = new System.Progress<int>(MyDetailedProgressIndexAction);
        }

        /// <summary>
        /// Returns true only when a new form was created, populated and shown. It returns false
        /// when a form named "TabularReportGenerationForm" (the Name set in InitializeComponent) is
        /// already open, and also when initialization fails; in that case the new form is never
        /// shown. The model is loaded lazily before the selection is stored.
        /// </summary>
        static internal bool OpenForSelection(Element anElementSelectedByUser, Norvimex.TabularReports.Export.PrototypeKind aCategoryOfSelectedElement)
        {
            if (QuickLinksExport.Current2.NorvimexModel == null)
            {
                QuickLinksExport.Current2.NorvimexModel = QuickLinksExport.Current2.Getcosep_NorvimexModel();
            }

            SelectedElement = anElementSelectedByUser;
            SelectedCategory = aCategoryOfSelectedElement;

            if (Application.OpenForms["TabularReportGenerationForm"] == null)
            {
                var newForm = new TabularReportGenerationForm();
                if (InitializeForm(newForm, anElementSelectedByUser, aCategoryOfSelectedElement))
                {
                    newForm.Show();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shared by OpenForSelection and by btSaveAsTemplate_Click, which reruns it on the
        /// existing form so that a newly saved template appears in the lists. It stops early if the
        /// templates cannot be loaded. When more than one element or package is selected in the
        /// repository, it pre-checks "Report selected elements/packages".
        /// </summary>
        static internal bool InitializeForm(TabularReportGenerationForm newForm, Element anElementSelectedByUser, Norvimex.TabularReports.Export.PrototypeKind aCategoryOfSelectedElement)
        {
            if (!newForm.PopulateElementPrototypesAndTabularReportTemplatesListBoxes(anElementSelectedByUser, aCategoryOfSelectedElement))
            {
                return false;
            }

            //Make it easy to default for multiple reports from the selected element
            List<EA.Element> selectedElementsAndPackages = EaIntegration.SelectionHelper.CollectElements(null, false);
            if (selectedElementsAndPackages != null && selectedElementsAndPackages.Count > 1)
            {
                newForm.cbReportSelectedElementsOrPackages.Checked = true;
            }

            newForm.PopulateElementPrototypeList();
            newForm.UpdateButtonStates();
            newForm.UpdateImportState();

            return true;
        }

        string sSelectedKeyTemplateStereotype_Equivalent = "";
        string sSelectedValueTemplateName_Equivalent = "";

        //Background task
        bool btDone = true;

        /// <summary>
        /// Only builds the controls. The caller must still run InitializeForm before the lists and
        /// buttons hold meaningful state.
        /// </summary>
        public TabularReportGenerationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameter means "idle". Passing false marks a run in progress: btDone blocks
        /// re-entry into btGenerate_Click, and Generate and the output-folder controls are
        /// disabled. Passing true restores them. Both calls clear the shared CancelRequested flag,
        /// so each run starts uncancelled.
        /// </summary>
        void SetBackgroundWorkerRunning(bool bEnabled)
        {
            btDone = bEnabled;
            Hierarchy.ProgressTracker.CancelRequested = false;

            btGenerate.Enabled = bEnabled;

            tbOutputFolder.Enabled = bEnabled;
            btSelectFolder.Enabled = bEnabled;
        }

        //Populate: lbxElementPrototypes, lbxTabularReportTemplates
        bool PopulateElementPrototypesAndTabularReportTemplatesListBoxes(Element anElementSelectedByUser, Norvimex.TabularReports.Export.PrototypeKind aCategoryOfSelectedElement)
        {
            // Failure here aborts form initialization, so OpenForSelection never shows a form
            // without templates.
            Norvimex.TabularReports.Template.AllTabularReportTemplates allTabularReportTemplates = Norvimex.TabularReports.Template.AllTabularReportTemplates.NewInstance();
            if (!allTabularReportTemplates.Load(true))
            {
                global::Utilities.MessageHelper.ShowError("Could not load tabular report templates", false);

                return false;
            }

            Hierarchy.ElementRepository hierarchicalOptionsData =  allTabularReportTemplates.AsStringHierarchy();

            hlpDisplay = new global::Utilities.TwoLevelListBinder(hierarchicalOptionsData, lbxElementPrototypes, lbxTabularReportTemplates);

            string sInitialSel_Key = null;
            string sInitialSel_Value = null;

            // Chooses the initial selection from the static SelectedCategory rather than the
            // parameter; callers set the two to the same value. An element prototype selects its
            // own stereotype. A template selects its parent's stereotype plus the template's own
            // name. A user element selects the prototype registered for its stereotype. Undefined
            // selects nothing, and any other kind fails initialization.
            switch (SelectedCategory)
            {
                case Norvimex.TabularReports.Export.PrototypeKind.ElementPrototype:
                    sInitialSel_Key = Norvimex.Utilities.StereotypeNames.GetDisplayName(anElementSelectedByUser.Stereotype);

                    hlpDisplay.OnLevel1Selected(sInitialSel_Key);
                    hlpDisplay.RefreshLevel2(sInitialSel_Key, null);

                    break;

                case Norvimex.TabularReports.Export.PrototypeKind.TabularReportTemplate:
                    // A failed parent lookup is swallowed and leaves parentElement null. The form
                    // still opens, only without an initial selection.
                    Element parentElement = null;

                    try
                    {
                        parentElement = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(anElementSelectedByUser.ParentID);
                    }
                    catch
                    {
                    }

                    if (parentElement != null)
                    {
                        sInitialSel_Key = Norvimex.Utilities.StereotypeNames.GetDisplayName(parentElement.Stereotype);
                        sInitialSel_Value = anElementSelectedByUser.Name;

                        hlpDisplay.OnLevel1Selected(sInitialSel_Key);
                        hlpDisplay.RefreshLevel2(sInitialSel_Key, sInitialSel_Value);
                    }

                    break;

                case Norvimex.TabularReports.Export.PrototypeKind.UserElementThatHasTabularReportElementPrototypeWithStereotype:

                    Norvimex.TabularReports.Template.ElementPrototypeForReportTemplates elementPrototypeForReportTemplates = allTabularReportTemplates.ElementPrototypeWithStereotype(anElementSelectedByUser.Stereotype);
                    // No prototype registered for the element's stereotype is treated like
                    // Undefined: nothing is preselected.
                    if (elementPrototypeForReportTemplates == null)
                    {
                        hlpDisplay.OnLevel1Selected(null);
                    }
                    else
                    {
                        hlpDisplay.OnLevel1Selected(elementPrototypeForReportTemplates.FriendlyStereotypeName);
                    }

                    break;

                case Norvimex.TabularReports.Export.PrototypeKind.Undefined:
                    hlpDisplay.OnLevel1Selected(null);

                    break;

                default:
                    return false;
            }

            return true;
        }

        //Populate: tbOutputFolder
        internal void UpdateButtonStates()
        {
            // An empty output folder falls back to the directory shared through
            // Configuration.OutputPaths, which tbOutputFolder_Leave and btClose_Click write back.
            if (string.IsNullOrEmpty(tbOutputFolder.Text))
            {
                tbOutputFolder.Text = Configuration.OutputPaths.RegistryOutputDir;
            }

            // Predefined mode needs both a prototype and a template selected before Generate is
            // enabled, and it never allows saving a template. Custom mode needs a stereotype label
            // and at least one report property, and it allows saving only for a concrete element
            // type, not "Any".
            if (rbPredefinedReports.Checked)
            {
                string predefinedReport_SelectedStereotype = lbxElementPrototypes.Text;
                string predefinedReport_SelectedTemplate = lbxTabularReportTemplates.Text;

                btGenerate.Enabled = (!string.IsNullOrEmpty(predefinedReport_SelectedStereotype) && !string.IsNullOrEmpty(predefinedReport_SelectedTemplate));

                btSaveAsTemplate.Enabled = false;
            }
            else
            {
                btGenerate.Enabled = (!string.IsNullOrEmpty(lblElementStereotype_Name.Text) && lbxCustomReportProperties.Items.Count > 0);

                btSaveAsTemplate.Enabled = (btGenerate.Enabled && (lbxElementTypes.Text != "Any"));

                UpdateImportState();
            }

            UpdateNorvimexCheckBoxes();
        }

        /// <summary>
        /// The import button can be visible yet disabled. It is visible whenever the current custom
        /// properties qualify for import (see GetPropertyToImport), but enabled only when the
        /// report service holds a pending import for a concrete type. It also requires the user to
        /// be licensed and the element type list not to be on "Any".
        /// </summary>
        internal bool UpdateImportState()
        {
            bool bCanImport = CanImportTabularReport();

            Norvimex.Utilities.ModelingItemType2 cyStereotypeEquivalentToStoreByContext;
            string logicalPropertyName;
            string importFilePath;
            bool bHasPendingImport = Norvimex.TabularReports.Export.TabularReportService.TryGetPendingImport(out cyStereotypeEquivalentToStoreByContext, out logicalPropertyName, out importFilePath);

            // A pending import with no type is treated like type "Any", so it can never be
            // imported from here.
            bool bIsAnyType = (cyStereotypeEquivalentToStoreByContext == null || cyStereotypeEquivalentToStoreByContext.FriendlyName == "Any");
            bool bHasTabularReport = (bHasPendingImport && !bIsAnyType) && bCanImport && lbxElementTypes.Text != "Any";

            if (bHasTabularReport)
            {
                tbPropertyToBeImported.Text = cyStereotypeEquivalentToStoreByContext.FriendlyName + ": " + logicalPropertyName;
                tbPropertyToBeImported.Visible = true;
                btImportGeneratedReport.Visible = true;
            }
            else
            {
                tbPropertyToBeImported.Text = "";
                tbPropertyToBeImported.Visible = false;
                btImportGeneratedReport.Visible = bCanImport && HasPropertyToImport();
            }

            btImportGeneratedReport.Enabled = bHasTabularReport;

            return bHasTabularReport;
        }

        /// <summary>
        /// Import requires a license manager instance that allows profiles and the
        /// ImportTabularReport feature permission. A missing instance yields false.
        /// </summary>
        bool CanImportTabularReport()
        {
            NorvimexFeatures.EaLicenseManager ob = (NorvimexFeatures.EaLicenseManager)NorvimexFeatures.LicenseManagerBase.Instance;

            return ob == null ? false : ob.CanUseProfiles() && Security.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ImportTabularReport);
        }

        bool HasPropertyToImport()
        {
            return GetPropertyToImport() != null;
        }

        /// <summary>
        /// A custom report qualifies for import only with exactly three properties, two of them
        /// "Guid" and "Name". The result is the first listed property that is neither among the
        /// properties needed for import nor an extra property. With "Guid", "Name" and "Cost", the
        /// result is "Cost" when "Cost" falls in neither group. Any other layout yields null.
        /// </summary>
        string GetPropertyToImport()
        {
            string storagePropertyName = null;

            if (lbxCustomReportProperties.Items.Count == 3 &&
                lbxCustomReportProperties.Items.Contains("Guid") &&
                lbxCustomReportProperties.Items.Contains("Name"))
            {
                List<string> lsSupportedReportProperties = Norvimex.TabularReports.Template.TabularReportTemplateAbstract.GetListOfReportPropertiesNeededForImport();

                foreach (string prop2Test in lbxCustomReportProperties.Items)
                {
                    if (!lsSupportedReportProperties.Contains(prop2Test) && !App.DiagramMaintenance.ExtraProperties.PropertyNameRules.IsExtraProperty(prop2Test))
                    {
                        storagePropertyName = prop2Test;

                        break;
                    }
                }
            }

            return storagePropertyName;
        }

        //Populate: lbxElementTypes
        internal void PopulateElementPrototypeList()
        {
            //Clear it first
            lbxElementTypes.Items.Clear();

            List<string> validKeys = Norvimex.Utilities.FilterApplier.GetStereotypes(Norvimex.Utilities.FilterApplier.StereotypeSet.NorvimexLanguageStereotypes, false);

            lbxElementTypes.Items.Add("Any");

            foreach (var aValidKey in validKeys)
            {
                string stereotype = Norvimex.Utilities.StereotypeNames.GetDisplayName(aValidKey);
                lbxElementTypes.Items.Add(stereotype);
            }
        }

        /// <summary>
        /// Rebuilds the whole custom-report side from the chosen element type. The display name is
        /// stored and translated to a stereotype name for the label. The available and chosen
        /// property lists are then rebuilt, which discards properties the user had already picked.
        /// The report name is overwritten only for a newly selected type: a display name "Process"
        /// gives "Custom Process Report". The property-filter checkboxes pass false so a typed name
        /// survives.
        /// </summary>
        internal void OnElementTypeChanged(bool bNewStereotypeSelected = false)
        {
            btAdd.Enabled = !string.IsNullOrEmpty(lbxElementTypes.Text);

            if (!string.IsNullOrEmpty(lbxElementTypes.Text))
            {
                sSelectedKeyTemplateStereotype_Equivalent = lbxElementTypes.Text;

                sSelectedValueTemplateName_Equivalent = Norvimex.Utilities.StereotypeNames.GetStereotypeName(sSelectedKeyTemplateStereotype_Equivalent);

                lblElementStereotype_Name.Text = sSelectedValueTemplateName_Equivalent;

                if (bNewStereotypeSelected)
                {
                    tbReportName.Text = "Custom " + sSelectedKeyTemplateStereotype_Equivalent + " Report";
                }
            }

            PopulateAvailableProperties();
            ResetCustomReportProperties();
            UpdateButtonStates();
        }

        /// <summary>
        /// With "Any" as the custom element type, reporting is forced onto the selected elements or
        /// packages and the checkbox is locked. Predefined mode and concrete types leave it
        /// user-editable.
        /// </summary>
        internal void UpdateNorvimexCheckBoxes()
        {
            if (rbPredefinedReports.Checked)
            {
                cbReportSelectedElementsOrPackages.Enabled = true;

                return;
            }

            if (lbxElementTypes.Text == "Any")
            {
                cbReportSelectedElementsOrPackages.Enabled = false;
                cbReportSelectedElementsOrPackages.Checked = true;

                return;
            }

            cbReportSelectedElementsOrPackages.Enabled = true;
        }

        //Populate: lbxAvailableProperties
        void PopulateAvailableProperties()
        {
            lbxAvailableProperties.Items.Clear();

            if (string.IsNullOrEmpty(sSelectedValueTemplateName_Equivalent))
            {
                return;
            }

            List<string> lColStr = Norvimex.Utilities.PropertyCatalog.GetPropertyNames(sSelectedValueTemplateName_Equivalent, cbxNorvimexLanguageProperties.Checked, cbxCustomProperties.Checked, cbxOtherProperties.Checked, null);

            foreach (var propName in App.DiagramMaintenance.ElementProperties.GetPropertyNames(sSelectedValueTemplateName_Equivalent, true))
            {
                lbxAvailableProperties.Items.Add(propName);
            }

            foreach (var colStr1 in lColStr)
            {
                lbxAvailableProperties.Items.Add(colStr1);
            }

            lbxAvailableProperties.Items.AddRange(App.DiagramMaintenance.ExtraProperties.PropertyNameRules.GetExtraPropertyNames());
        }

        //Fill: lbxCustomReportProperties
        void ResetCustomReportProperties()
        {
            lbxCustomReportProperties.Items.Clear();

            List_Of_String_Of_WebTablesParser = new global::Utilities.WindowListSelector(lbxAvailableProperties, lbxCustomReportProperties);

            List<string> lPropertiesNeeded = Norvimex.TabularReports.Template.TabularReportTemplateAbstract.GetListOfReportPropertiesNeededForImport();

            foreach (string pName in lPropertiesNeeded)
            {
                lbxCustomReportProperties.Items.Add(pName);
            }

        }

        /// <summary>
        /// The checked radio button decides which group box is enabled. btGenerate_Click later
        /// branches on gbPredefinedReports.Enabled, not on the radio button itself.
        /// </summary>
        private void rbPredefinedReports_CheckedChanged(object sender, EventArgs e)
        {
            //We assume Radio buttons gets you to a valid state
            if (rbPredefinedReports.Checked)
            {
                gbPredefinedReports.Enabled = true;
                rbCustomReport.Checked = false;
                gbCustomrReport.Enabled = false;
            }

            UpdateButtonStates();
        }

        private void rbCustomReport_CheckedChanged(object sender, EventArgs e)
        {
            //We assume Radio buttons gets you to a valid state
            if (rbCustomReport.Checked)
            {
                gbCustomrReport.Enabled = true;
                rbPredefinedReports.Checked = false;
                gbPredefinedReports.Enabled = false;
            }

            UpdateButtonStates();
        }

        /// <summary>
        /// The template list is refreshed only when exactly one prototype is selected. Zero or
        /// multiple selections clear it and return before UpdateButtonStates runs.
        /// </summary>
        private void lbxElementPrototypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            int numberOfItems2 = (lbxElementPrototypes.SelectedItems.Count);

            if (numberOfItems2 != 1)
            {
                lbxTabularReportTemplates.Items.Clear();

                return;
            }

            string s = lbxElementPrototypes.GetItemText(lbxElementPrototypes.SelectedItem);

            if (hlpDisplay != null)
            {
                hlpDisplay.RefreshLevel2(s, null);
            }

            UpdateButtonStates();
        }

        #region Custom report            

        private void lbxTabularReportTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonStates();
        }

        /// <summary>
        /// The checkboxes are updated first, so "Any" forces and locks "Report selected
        /// elements/packages" before the property lists are rebuilt.
        /// </summary>
        private void lbxElementTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateNorvimexCheckBoxes();

            OnElementTypeChanged(true);
        }

        /// <summary>
        /// Changing a property filter rebuilds both property lists without renaming the report.
        /// </summary>
        private void cbxNorvimexLanguageProperties_CheckedChanged(object sender, EventArgs e)
        {
            OnElementTypeChanged(false);
        }

        private void cbxCustomProperties_CheckedChanged(object sender, EventArgs e)
        {
            OnElementTypeChanged(false);
        }

        private void cbxOtherProperties_CheckedChanged(object sender, EventArgs e)
        {
            OnElementTypeChanged(false);
        }

        /// <summary>
        /// The double-click handler below does the same thing, and both refresh buttons because the
        /// property count drives Generate and Save As Template.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            if (List_Of_String_Of_WebTablesParser != null)
            {
                List_Of_String_Of_WebTablesParser.AddSelectedInputItems();

                UpdateButtonStates();
            }

        }

        private void lbxAvailableProperties_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (List_Of_String_Of_WebTablesParser != null)
            {
                List_Of_String_Of_WebTablesParser.AddSelectedInputItems();

                UpdateButtonStates();
            }
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            if (List_Of_String_Of_WebTablesParser != null)
            {
                List_Of_String_Of_WebTablesParser.RemoveSelectedItems();

                UpdateButtonStates();
            }
        }

        private void btUp_Click(object sender, EventArgs e)
        {
            if (List_Of_String_Of_WebTablesParser != null) List_Of_String_Of_WebTablesParser.MoveSelectedUp();
        }
        private void btDown_Click(object sender, EventArgs e)
        {
            if (List_Of_String_Of_WebTablesParser != null) List_Of_String_Of_WebTablesParser.MoveSelectedDown();
        }
        #endregion
        #region Locate selected custom report template        

        /// <summary>
        /// Stored on leaving the box so other dialogs reading the same shared directory see the
        /// edit.
        /// </summary>
        private void tbOutputFolder_Leave(object sender, EventArgs e)
        {
            //It belongs to Shared variables
            Configuration.OutputPaths.RegistryOutputDir = tbOutputFolder.Text; //Shared by ALL popups using it
        }

        /// <summary>
        /// Matches the selected prototype by friendly stereotype name, then the template by element
        /// name, both ignoring case. It reveals only the first match in the project view and does
        /// nothing when either list has no selection.
        /// </summary>
        private void btLocateTemplate_Click(object sender, EventArgs e)
        {
            string sSelectedStereotype_Equivalent = lbxElementPrototypes.Text;
            string sSelectedValueTemplateName_Equivalent = lbxTabularReportTemplates.Text;

            if (!string.IsNullOrEmpty(sSelectedStereotype_Equivalent) && !string.IsNullOrEmpty(sSelectedValueTemplateName_Equivalent))
            {
                foreach (var item in Norvimex.TabularReports.Template.AllTabularReportTemplates.Instance)
                {
                    Norvimex.TabularReports.Template.ElementPrototypeForReportTemplates sizeRefElementPrototype = item.Value;
                    if (string.Equals(sizeRefElementPrototype.FriendlyStereotypeName, sSelectedStereotype_Equivalent, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var item2 in sizeRefElementPrototype)
                        {
                            Norvimex.TabularReports.Template.TabularReportTemplate tabularReportTemplate = item2;

                            if (string.Equals(tabularReportTemplate.elementAsTabularReportTemplate.Name, sSelectedValueTemplateName_Equivalent, StringComparison.OrdinalIgnoreCase))
                            {
                                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.ShowInProjectView(tabularReportTemplate.elementAsTabularReportTemplate);

                                return;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// A cancelled or empty folder choice keeps the current path.
        /// </summary>
        private void btSelectFolder_Click(object sender, EventArgs e)
        {
            string selectedDirectory = global::Utilities.ConfirmationDialog.SelectFolder(tbOutputFolder.Text);

            if (!string.IsNullOrEmpty(selectedDirectory))
            {
                tbOutputFolder.Text = selectedDirectory;
            }
        }

        private void btOpenOutputFolder_Click(object sender, EventArgs e)
        {
            _ = this.OpenOutputFolder();
        }

        /// <summary>
        /// Returns true only when the folder exists and was handed to the opener; a missing folder
        /// returns false without any message.
        /// </summary>
        internal bool OpenOutputFolder()
        {
            bool bHasArbitraryReport = false;

            if (System.IO.Directory.Exists(tbOutputFolder.Text))
            {
                global::Utilities.FileOpener.OpenFolder(tbOutputFolder.Text);

                return true;
            }

            return bHasArbitraryReport;
        }

        /// <summary>
        /// Only acts in custom mode with a report name, a stereotype and at least one property.
        /// Exceptions from creating the element are swallowed, so a failure shows no message and
        /// leaves the log cleared. After a successful save, the log shows the created name, and the
        /// form is reinitialized so the new template is listed under predefined reports.
        /// </summary>
        private void btSaveAsTemplate_Click(object sender, EventArgs e)
        {
            if (gbCustomrReport.Enabled)
            {
                List<string> lsProperties = List_Of_String_Of_WebTablesParser.GetAllItems(lbxCustomReportProperties);

                if (!string.IsNullOrEmpty(tbReportName.Text) && !string.IsNullOrEmpty(lblElementStereotype_Name.Text) && lsProperties.Count > 0)
                {
                    btCancel.Enabled = true;

                    try
                    {
                        ClearResultAndErrorBoxes();

                        string templateElementCreated;
                        Diagram photographDiagram;
                        Element tabularReportTemplateElement = Norvimex.TabularReports.Template.AllTabularReportTemplates.Instance.CreatePersistentTabularReportTemplateElement(tbReportName.Text, lblElementStereotype_Name.Text, lsProperties, out templateElementCreated, out photographDiagram);
                        if (tabularReportTemplateElement != null)
                        {
                            if (photographDiagram != null)
                            {
                                App.DiagramMaintenance.DiagramElementLoader.OpenDiagram(photographDiagram);
                            }

                            txtActionDescriptionsLog.Text = "Created Tabular Report Template Name: '" + templateElementCreated + "'" + System.Environment.NewLine + System.Environment.NewLine + "Remove the '--' prefix if you don't want the Norvimex PowerShell to ignore this template.";
                        }

                        InitializeForm(this, SelectedElement, SelectedCategory);

                    }
                    catch
                    {
                    }

                    BackgroundWorker_RunWorkerCompleted_LogInterruption();

                    btCancel.Enabled = false;
                }

            }
        }

        /// <summary>
        /// async void on the UI thread. While a run is awaited, btDone is false, so a second click
        /// returns at once. The output format is Default unless Excel or CSV is checked. Exceptions
        /// from the worker are swallowed, and the UI is always returned to idle at the end.
        /// </summary>
        private async void btGenerate_Click(object sender, EventArgs e)
        {
            if (btDone)
            {
                SetBackgroundWorkerRunning(false);

                ClearResultAndErrorBoxes();

                SetupProgressReportingObjects();

                Norvimex.TabularReports.Export.ReportFormat tabularReportOutputFormat = Norvimex.TabularReports.Export.ReportFormat.Default;
                if (rbExcel.Checked)
                {
                    tabularReportOutputFormat = Norvimex.TabularReports.Export.ReportFormat.Excel;
                }
                else if (rbCSV.Checked)
                {
                    tabularReportOutputFormat = Norvimex.TabularReports.Export.ReportFormat.CSV;
                }

                // Selected values are read on the UI thread before branching, so the worker
                // receives plain lists rather than list boxes.
                System.Collections.Generic.List<string> lselectedElementPrototypes = this.hlpDisplay.GetSelectedValues(lbxElementPrototypes);
                System.Collections.Generic.List<string> lselectedTabularReportTemplates = this.hlpDisplay.GetSelectedValues(lbxTabularReportTemplates);

                //For predefined reports we need something selected to know what to generate (if both are empty we don't generate anything)
                if (gbPredefinedReports.Enabled)
                {
                    if (lselectedElementPrototypes.Count > 0 || lselectedTabularReportTemplates.Count > 0)
                    {
                        btCancel.Enabled = true;

                        try
                        {
                            // The three Progress objects were built in
                            // SetupProgressReportingObjects on this thread, so the worker's
                            // reports are marshalled back to the form's controls.
                            await Task.Run(() => Norvimex.TabularReports.Export.TabularReportService.GenerateReportsForPrototypes(cbReportSelectedElementsOrPackages.Checked, tbOutputFolder.Text, tabularReportOutputFormat, cbViewDocumentsOnCompletion.Checked, lselectedElementPrototypes, lselectedTabularReportTemplates, progressActionDescription, progressBarPercentage, progressDetailedIndex));
                        }
                        catch
                        {
                        }

                        BackgroundWorker_RunWorkerCompleted_LogInterruption();

                        btCancel.Enabled = false;
                    }
                }
                else
                {
                    //For custom reports we require a name, element and at least one property requested
                    List<string> lsProperties = List_Of_String_Of_WebTablesParser.GetAllItems(lbxCustomReportProperties);
                    if (!string.IsNullOrEmpty(tbReportName.Text) && !string.IsNullOrEmpty(lblElementStereotype_Name.Text) && lsProperties.Count > 0)
                    {
                        btCancel.Enabled = true;

                        try
                        {
                            // The element type is rebuilt from the stereotype label text. The
                            // qualifying import property, or null, is passed so the service can
                            // record a pending import for a later import.
                            await Task.Run(() => Norvimex.TabularReports.Export.TabularReportService.GenerateCustomReport(tbReportName.Text, cbReportSelectedElementsOrPackages.Checked, tbOutputFolder.Text, tabularReportOutputFormat, cbViewDocumentsOnCompletion.Checked, new Norvimex.Utilities.ModelingItemType2(lblElementStereotype_Name.Text, false), lsProperties, GetPropertyToImport(), progressActionDescription, progressBarPercentage, progressDetailedIndex));

                            // Runs only after a successful custom run, so a freshly recorded
                            // pending import shows up at once.
                            UpdateImportState();
                        }
                        catch
                        {
                        }

                        BackgroundWorker_RunWorkerCompleted_LogInterruption();

                        btCancel.Enabled = false;
                    }
                }
                SetBackgroundWorkerRunning(true);
            }
        }

        /// <summary>
        /// Queries the pending import again instead of trusting the button state. It opens the
        /// generated file for the user to inspect before asking for confirmation, and imports into
        /// elements with the recorded stereotype only after the user answers yes.
        /// </summary>
        private void btImportGeneratedReport_Click(object sender, EventArgs e)
        {
            Norvimex.Utilities.ModelingItemType2 cyStereotypeEquivalentToStoreByContext;
            string logicalPropertyName;
            string importFilePath;
            bool bHasPendingImport = Norvimex.TabularReports.Export.TabularReportService.TryGetPendingImport(out cyStereotypeEquivalentToStoreByContext, out logicalPropertyName, out importFilePath);

            bool bContinue = (bHasPendingImport && CanImportTabularReport());
            if (!bContinue) return;

            EaIntegration.EventLogger settingsForImports = new EaIntegration.EventLogger(EaIntegration.EventLogger.LogWriteMode.DIRECT_TO_FILE);

            global::Utilities.FileOpener.OpenFile(importFilePath);

            bool bConfirmed = global::Utilities.ConfirmationDialog.AskYesNo("Are you sure you want to import from file \r\n'" + importFilePath + "'\r\nthe propery '" + logicalPropertyName + "' for elements of type '" + cyStereotypeEquivalentToStoreByContext.FriendlyName + "'?", "Import Property: " + logicalPropertyName);

            if (bConfirmed)
            {
                FieldMapping.TabularReportImporter.RunImport(importFilePath, null, cyStereotypeEquivalentToStoreByContext.ItemStereotype, false, null, false, settingsForImports);
            }
        }

        /// <summary>
        /// Only raises the shared request; the worker decides when to stop.
        /// BackgroundWorker_RunWorkerCompleted_LogInterruption later reads CancelRequested to log
        /// the interruption.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            Hierarchy.ProgressTracker.RequestCancel();
        }

        /// <summary>
        /// Opens the most recent file in the output folder with extension "xlsx" or "csv"; a folder
        /// with no such file does nothing.
        /// </summary>
        private void btViewLastReport_Click(object sender, EventArgs e)
        {
            System.IO.FileInfo fileInfo = global::Utilities.FileChecker.FindLatestFileWithExtension(tbOutputFolder.Text, new System.Collections.Generic.List<string>(){"xlsx", "csv"});
            if (fileInfo != null && fileInfo.Exists)
            {
                global::Utilities.FileOpener.OpenFile(fileInfo.FullName);
            }
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopics.GuidanceTopicMap.HelpLauncher.ShowTopic(GuidanceTopics.GuidanceTopicMap.GenerateTabularReportsTopic);
        }

        /// <summary>
        /// Saves the output folder before closing, because Leave may not fire when the form closes
        /// from the button.
        /// </summary>
        private void btClose_Click(object sender, EventArgs e)
        {
            //It belongs to Shared variables
            Configuration.OutputPaths.RegistryOutputDir = tbOutputFolder.Text; //Shared by ALL popups using it

            Close();
        }

        private void toolTip_Popup(object sender, PopupEventArgs e)
        {

        }

        /// <summary>
        /// ProgressBar.Value throws when the value lies outside Minimum..Maximum, which are 0 and
        /// 100 here, so reported percentages must stay within that range.
        /// </summary>
        private void _SetPercentage(int value)
        {
            progressBarPercentageProcessed.Value = value;
        }

        /// <summary>
        /// Called through progressActionDescription, so it runs on the UI thread even when the
        /// report comes from the worker.
        /// </summary>
        private void _ReportActionDescription(string value)
        {
            AppendActionDescriptionToTextBox(value);
        }

        private void _SetDetailedProgressIndex(int value)
        {
            SetDetailedProgressIndex(value);
        }

        /// <summary>
        /// Disposes the designer container, which owns the tooltip created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Owns components such as the tooltip; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btGenerate;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ProgressBar progressBarPercentageProcessed;
        private System.Windows.Forms.TextBox txtActionDescriptionsLog;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Label lbDetailedActionDescription;
        private System.Windows.Forms.Label lbLocalPosition;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btSelectFolder;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbOutputFolder;
        private System.Windows.Forms.CheckBox cbViewDocumentsOnCompletion;
        private System.Windows.Forms.CheckBox cbReportSelectedElementsOrPackages;
        private System.Windows.Forms.Button btOpenOutputFolder;
        private System.Windows.Forms.Button btViewLastReport;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbDefault;
        private System.Windows.Forms.RadioButton rbCSV;
        private System.Windows.Forms.RadioButton rbExcel;
        private System.Windows.Forms.GroupBox gbCustomrReport;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btRemove;
        private System.Windows.Forms.Button btAdd;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btDown;
        private System.Windows.Forms.Button btUp;
        private System.Windows.Forms.TextBox tbReportName;
        private System.Windows.Forms.Label lbReportName;
        private System.Windows.Forms.ListBox lbxCustomReportProperties;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox gbProperties;
        private System.Windows.Forms.CheckBox cbxOtherProperties;
        private System.Windows.Forms.CheckBox cbxCustomProperties;
        private System.Windows.Forms.CheckBox cbxNorvimexLanguageProperties;
        private System.Windows.Forms.Label lblElementStereotype_Name;
        private System.Windows.Forms.ListBox lbxAvailableProperties;
        private System.Windows.Forms.ListBox lbxElementTypes;
        private System.Windows.Forms.ListBox lbxTabularReportTemplates;
        private System.Windows.Forms.ListBox lbxElementPrototypes;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btLocateTemplate;
        private System.Windows.Forms.GroupBox gbPredefinedReports;
        private System.Windows.Forms.Button btImportGeneratedReport;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbPredefinedReports;
        private System.Windows.Forms.RadioButton rbCustomReport;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox tbPropertyToBeImported;
        private System.Windows.Forms.Button btSaveAsTemplate;
        private System.Windows.Forms.GroupBox groupBox3;

        /// <summary>
        /// Builds the layout. The form's Name is the key OpenForSelection looks up to prevent a
        /// second instance. The form starts with Predefined Reports and Default format checked, the
        /// custom group disabled, all three property filters on, and Cancel and Import disabled.
        /// Only the tooltip's Popup, the buttons, the list boxes, the checkboxes, the radio buttons
        /// and the folder box's Leave event are wired to handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabularReportGenerationForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbCSV = new System.Windows.Forms.RadioButton();
            this.rbExcel = new System.Windows.Forms.RadioButton();
            this.rbDefault = new System.Windows.Forms.RadioButton();
            this.cbReportSelectedElementsOrPackages = new System.Windows.Forms.CheckBox();
            this.btSaveAsTemplate = new System.Windows.Forms.Button();
            this.btImportGeneratedReport = new System.Windows.Forms.Button();
            this.btGenerate = new System.Windows.Forms.Button();
            this.btOpenOutputFolder = new System.Windows.Forms.Button();
            this.btViewLastReport = new System.Windows.Forms.Button();
            this.cbViewDocumentsOnCompletion = new System.Windows.Forms.CheckBox();
            this.btSelectFolder = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tbOutputFolder = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btCancel = new System.Windows.Forms.Button();
            this.progressBarPercentageProcessed = new System.Windows.Forms.ProgressBar();
            this.lbLocalPosition = new System.Windows.Forms.Label();
            this.lbDetailedActionDescription = new System.Windows.Forms.Label();
            this.txtActionDescriptionsLog = new System.Windows.Forms.TextBox();
            this.btHelp = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.gbCustomrReport = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btRemove = new System.Windows.Forms.Button();
            this.btAdd = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btDown = new System.Windows.Forms.Button();
            this.btUp = new System.Windows.Forms.Button();
            this.tbReportName = new System.Windows.Forms.TextBox();
            this.lbReportName = new System.Windows.Forms.Label();
            this.lbxCustomReportProperties = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.gbProperties = new System.Windows.Forms.GroupBox();
            this.cbxOtherProperties = new System.Windows.Forms.CheckBox();
            this.cbxCustomProperties = new System.Windows.Forms.CheckBox();
            this.cbxNorvimexLanguageProperties = new System.Windows.Forms.CheckBox();
            this.lblElementStereotype_Name = new System.Windows.Forms.Label();
            this.lbxAvailableProperties = new System.Windows.Forms.ListBox();
            this.lbxElementTypes = new System.Windows.Forms.ListBox();
            this.rbCustomReport = new System.Windows.Forms.RadioButton();
            this.lbxTabularReportTemplates = new System.Windows.Forms.ListBox();
            this.lbxElementPrototypes = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btLocateTemplate = new System.Windows.Forms.Button();
            this.gbPredefinedReports = new System.Windows.Forms.GroupBox();
            this.rbPredefinedReports = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbPropertyToBeImported = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.gbCustomrReport.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbProperties.SuspendLayout();
            this.gbPredefinedReports.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip_Popup);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FloralWhite;
            this.groupBox1.Controls.Add(this.rbCSV);
            this.groupBox1.Controls.Add(this.rbExcel);
            this.groupBox1.Controls.Add(this.rbDefault);
            this.groupBox1.Location = new System.Drawing.Point(24, 124);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(284, 74);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Output Format";
            toolTip.SetToolTip(this.groupBox1, "Default is Excel Format");
            // 
            // rbCSV
            // 
            this.rbCSV.AutoSize = true;
            this.rbCSV.Location = new System.Drawing.Point(204, 33);
            this.rbCSV.Name = "rbCSV";
            this.rbCSV.Size = new System.Drawing.Size(67, 24);
            this.rbCSV.TabIndex = 2;
            this.rbCSV.Text = "CSV";
            this.rbCSV.UseVisualStyleBackColor = true;
            // 
            // rbExcel
            // 
            this.rbExcel.AutoSize = true;
            this.rbExcel.Location = new System.Drawing.Point(115, 33);
            this.rbExcel.Name = "rbExcel";
            this.rbExcel.Size = new System.Drawing.Size(72, 24);
            this.rbExcel.TabIndex = 1;
            this.rbExcel.Text = "Excel";
            this.rbExcel.UseVisualStyleBackColor = true;
            // 
            // rbDefault
            // 
            this.rbDefault.AutoSize = true;
            this.rbDefault.Checked = true;
            this.rbDefault.Location = new System.Drawing.Point(12, 33);
            this.rbDefault.Name = "rbDefault";
            this.rbDefault.Size = new System.Drawing.Size(86, 24);
            this.rbDefault.TabIndex = 0;
            this.rbDefault.TabStop = true;
            this.rbDefault.Text = "Default";
            toolTip.SetToolTip(this.rbDefault, "Excel is the default format.");
            this.rbDefault.UseVisualStyleBackColor = true;
            // 
            // cbReportSelectedElementsOrPackages
            // 
            this.cbReportSelectedElementsOrPackages.AutoSize = true;
            this.cbReportSelectedElementsOrPackages.Location = new System.Drawing.Point(23, 30);
            this.cbReportSelectedElementsOrPackages.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbReportSelectedElementsOrPackages.Name = "cbReportSelectedElementsOrPackages";
            this.cbReportSelectedElementsOrPackages.Size = new System.Drawing.Size(290, 24);
            this.cbReportSelectedElementsOrPackages.TabIndex = 18;
            this.cbReportSelectedElementsOrPackages.Text = "Report selected elements/packages";
            toolTip.SetToolTip(this.cbReportSelectedElementsOrPackages, "When unchecked, only elements stored in catalogs will be reported");
            this.cbReportSelectedElementsOrPackages.UseVisualStyleBackColor = true;
            // 
            // btSaveAsTemplate
            // 
            this.btSaveAsTemplate.Location = new System.Drawing.Point(250, 28);
            this.btSaveAsTemplate.Name = "btSaveAsTemplate";
            this.btSaveAsTemplate.Size = new System.Drawing.Size(152, 34);
            this.btSaveAsTemplate.TabIndex = 8;
            this.btSaveAsTemplate.Text = "Save As Template";
            toolTip.SetToolTip(this.btSaveAsTemplate, "Saved the custom report as a template. It will appear among the list of predefined report templates that you can further configure.");
            this.btSaveAsTemplate.UseVisualStyleBackColor = true;
            this.btSaveAsTemplate.Click += new System.EventHandler(this.btSaveAsTemplate_Click);
            // 
            // btImportGeneratedReport
            // 
            this.btImportGeneratedReport.Enabled = false;
            this.btImportGeneratedReport.Location = new System.Drawing.Point(1689, 86);
            this.btImportGeneratedReport.Name = "btImportGeneratedReport";
            this.btImportGeneratedReport.Size = new System.Drawing.Size(174, 59);
            this.btImportGeneratedReport.TabIndex = 24;
            this.btImportGeneratedReport.Text = "Import Property From Generated Report";
            toolTip.SetToolTip(this.btImportGeneratedReport, "Import the single property (besides GUID and Name) that was edited in the last generated report.");
            this.btImportGeneratedReport.UseVisualStyleBackColor = true;
            this.btImportGeneratedReport.Click += new System.EventHandler(this.btImportGeneratedReport_Click);
            // 
            // btGenerate
            // 
            this.btGenerate.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btGenerate.Location = new System.Drawing.Point(22, 10);
            this.btGenerate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btGenerate.Name = "btGenerate";
            this.btGenerate.Size = new System.Drawing.Size(170, 59);
            this.btGenerate.TabIndex = 7;
            this.btGenerate.Text = "Generate Report(s)";
            this.btGenerate.UseVisualStyleBackColor = false;
            this.btGenerate.Click += new System.EventHandler(this.btGenerate_Click);
            // 
            // btOpenOutputFolder
            // 
            this.btOpenOutputFolder.Location = new System.Drawing.Point(611, 208);
            this.btOpenOutputFolder.Name = "btOpenOutputFolder";
            this.btOpenOutputFolder.Size = new System.Drawing.Size(56, 45);
            this.btOpenOutputFolder.TabIndex = 20;
            this.btOpenOutputFolder.Text = "Open";
            this.btOpenOutputFolder.UseVisualStyleBackColor = true;
            this.btOpenOutputFolder.Click += new System.EventHandler(this.btOpenOutputFolder_Click);
            // 
            // btViewLastReport
            // 
            this.btViewLastReport.Location = new System.Drawing.Point(1689, 19);
            this.btViewLastReport.Name = "btViewLastReport";
            this.btViewLastReport.Size = new System.Drawing.Size(174, 56);
            this.btViewLastReport.TabIndex = 19;
            this.btViewLastReport.Text = "View Last Report";
            this.btViewLastReport.UseVisualStyleBackColor = true;
            this.btViewLastReport.Click += new System.EventHandler(this.btViewLastReport_Click);
            // 
            // cbViewDocumentsOnCompletion
            // 
            this.cbViewDocumentsOnCompletion.AutoSize = true;
            this.cbViewDocumentsOnCompletion.Location = new System.Drawing.Point(358, 30);
            this.cbViewDocumentsOnCompletion.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbViewDocumentsOnCompletion.Name = "cbViewDocumentsOnCompletion";
            this.cbViewDocumentsOnCompletion.Size = new System.Drawing.Size(265, 24);
            this.cbViewDocumentsOnCompletion.TabIndex = 17;
            this.cbViewDocumentsOnCompletion.Text = "View document(s) on completion";
            this.cbViewDocumentsOnCompletion.UseVisualStyleBackColor = true;
            // 
            // btSelectFolder
            // 
            this.btSelectFolder.Location = new System.Drawing.Point(538, 208);
            this.btSelectFolder.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btSelectFolder.Name = "btSelectFolder";
            this.btSelectFolder.Size = new System.Drawing.Size(66, 45);
            this.btSelectFolder.TabIndex = 16;
            this.btSelectFolder.Text = "Select";
            this.btSelectFolder.UseVisualStyleBackColor = true;
            this.btSelectFolder.Click += new System.EventHandler(this.btSelectFolder_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 223);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 20);
            this.label2.TabIndex = 15;
            this.label2.Text = "Output folder:";
            // 
            // tbOutputFolder
            // 
            this.tbOutputFolder.Location = new System.Drawing.Point(132, 220);
            this.tbOutputFolder.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbOutputFolder.Name = "tbOutputFolder";
            this.tbOutputFolder.Size = new System.Drawing.Size(387, 26);
            this.tbOutputFolder.TabIndex = 14;
            this.tbOutputFolder.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbOutputFolder.Leave += new System.EventHandler(this.tbOutputFolder_Leave);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FloralWhite;
            this.panel3.Controls.Add(this.btCancel);
            this.panel3.Controls.Add(this.progressBarPercentageProcessed);
            this.panel3.Controls.Add(this.btGenerate);
            this.panel3.Location = new System.Drawing.Point(689, 19);
            this.panel3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(974, 83);
            this.panel3.TabIndex = 9;
            // 
            // btCancel
            // 
            this.btCancel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btCancel.Enabled = false;
            this.btCancel.Location = new System.Drawing.Point(862, 17);
            this.btCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(83, 48);
            this.btCancel.TabIndex = 14;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = false;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // progressBarPercentageProcessed
            // 
            this.progressBarPercentageProcessed.Location = new System.Drawing.Point(210, 27);
            this.progressBarPercentageProcessed.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.progressBarPercentageProcessed.Name = "progressBarPercentageProcessed";
            this.progressBarPercentageProcessed.Size = new System.Drawing.Size(630, 28);
            this.progressBarPercentageProcessed.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarPercentageProcessed.TabIndex = 0;
            // 
            // lbLocalPosition
            // 
            this.lbLocalPosition.AutoSize = true;
            this.lbLocalPosition.Location = new System.Drawing.Point(901, 130);
            this.lbLocalPosition.MinimumSize = new System.Drawing.Size(50, 0);
            this.lbLocalPosition.Name = "lbLocalPosition";
            this.lbLocalPosition.Size = new System.Drawing.Size(50, 20);
            this.lbLocalPosition.TabIndex = 8;
            this.lbLocalPosition.Text = " ";
            // 
            // lbDetailedActionDescription
            // 
            this.lbDetailedActionDescription.AutoSize = true;
            this.lbDetailedActionDescription.Location = new System.Drawing.Point(23, 112);
            this.lbDetailedActionDescription.MinimumSize = new System.Drawing.Size(800, 0);
            this.lbDetailedActionDescription.Name = "lbDetailedActionDescription";
            this.lbDetailedActionDescription.Size = new System.Drawing.Size(800, 20);
            this.lbDetailedActionDescription.TabIndex = 7;
            this.lbDetailedActionDescription.Text = " ";
            // 
            // txtActionDescriptionsLog
            // 
            this.txtActionDescriptionsLog.BackColor = System.Drawing.Color.FloralWhite;
            this.txtActionDescriptionsLog.Location = new System.Drawing.Point(27, 24);
            this.txtActionDescriptionsLog.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtActionDescriptionsLog.Multiline = true;
            this.txtActionDescriptionsLog.Name = "txtActionDescriptionsLog";
            this.txtActionDescriptionsLog.ReadOnly = true;
            this.txtActionDescriptionsLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtActionDescriptionsLog.Size = new System.Drawing.Size(922, 79);
            this.txtActionDescriptionsLog.TabIndex = 5;
            this.txtActionDescriptionsLog.TabStop = false;
            // 
            // btHelp
            // 
            this.btHelp.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btHelp.Location = new System.Drawing.Point(1689, 203);
            this.btHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 50);
            this.btHelp.TabIndex = 10;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = false;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btClose
            // 
            this.btClose.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(1788, 203);
            this.btClose.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(75, 50);
            this.btClose.TabIndex = 11;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = false;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // gbCustomrReport
            // 
            this.gbCustomrReport.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gbCustomrReport.Controls.Add(this.label4);
            this.gbCustomrReport.Controls.Add(this.btRemove);
            this.gbCustomrReport.Controls.Add(this.btAdd);
            this.gbCustomrReport.Controls.Add(this.groupBox2);
            this.gbCustomrReport.Controls.Add(this.gbProperties);
            this.gbCustomrReport.Controls.Add(this.lbxElementTypes);
            this.gbCustomrReport.Enabled = false;
            this.gbCustomrReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbCustomrReport.Location = new System.Drawing.Point(709, 51);
            this.gbCustomrReport.Name = "gbCustomrReport";
            this.gbCustomrReport.Size = new System.Drawing.Size(1194, 697);
            this.gbCustomrReport.TabIndex = 22;
            this.gbCustomrReport.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(19, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(193, 20);
            this.label4.TabIndex = 75;
            this.label4.Text = "Select an element type";
            // 
            // btRemove
            // 
            this.btRemove.Font = new System.Drawing.Font("Bauhaus 93", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btRemove.Location = new System.Drawing.Point(715, 427);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(45, 36);
            this.btRemove.TabIndex = 72;
            this.btRemove.Text = "<--";
            this.btRemove.UseVisualStyleBackColor = true;
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // btAdd
            // 
            this.btAdd.Font = new System.Drawing.Font("Bauhaus 93", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAdd.Location = new System.Drawing.Point(715, 370);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(45, 36);
            this.btAdd.TabIndex = 71;
            this.btAdd.Text = "-->";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.AntiqueWhite;
            this.groupBox2.Controls.Add(this.btSaveAsTemplate);
            this.groupBox2.Controls.Add(this.btDown);
            this.groupBox2.Controls.Add(this.btUp);
            this.groupBox2.Controls.Add(this.tbReportName);
            this.groupBox2.Controls.Add(this.lbReportName);
            this.groupBox2.Controls.Add(this.lbxCustomReportProperties);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Location = new System.Drawing.Point(764, 32);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(410, 644);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Custom Report";
            // 
            // btDown
            // 
            this.btDown.ForeColor = System.Drawing.Color.White;
            this.btDown.Image = ((System.Drawing.Image)(resources.GetObject("btDown.Image")));
            this.btDown.Location = new System.Drawing.Point(368, 391);
            this.btDown.Name = "btDown";
            this.btDown.Size = new System.Drawing.Size(34, 58);
            this.btDown.TabIndex = 7;
            this.btDown.UseVisualStyleBackColor = true;
            this.btDown.Click += new System.EventHandler(this.btDown_Click);
            // 
            // btUp
            // 
            this.btUp.ForeColor = System.Drawing.Color.White;
            this.btUp.Image = ((System.Drawing.Image)(resources.GetObject("btUp.Image")));
            this.btUp.Location = new System.Drawing.Point(368, 318);
            this.btUp.Name = "btUp";
            this.btUp.Size = new System.Drawing.Size(34, 58);
            this.btUp.TabIndex = 6;
            this.btUp.UseVisualStyleBackColor = true;
            this.btUp.Click += new System.EventHandler(this.btUp_Click);
            // 
            // tbReportName
            // 
            this.tbReportName.Location = new System.Drawing.Point(23, 62);
            this.tbReportName.Name = "tbReportName";
            this.tbReportName.Size = new System.Drawing.Size(379, 26);
            this.tbReportName.TabIndex = 3;
            this.tbReportName.Text = "Custom Report";
            // 
            // lbReportName
            // 
            this.lbReportName.AutoSize = true;
            this.lbReportName.Location = new System.Drawing.Point(19, 40);
            this.lbReportName.Name = "lbReportName";
            this.lbReportName.Size = new System.Drawing.Size(104, 20);
            this.lbReportName.TabIndex = 2;
            this.lbReportName.Text = "Report Name";
            // 
            // lbxCustomReportProperties
            // 
            this.lbxCustomReportProperties.FormattingEnabled = true;
            this.lbxCustomReportProperties.ItemHeight = 20;
            this.lbxCustomReportProperties.Location = new System.Drawing.Point(23, 130);
            this.lbxCustomReportProperties.Name = "lbxCustomReportProperties";
            this.lbxCustomReportProperties.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbxCustomReportProperties.Size = new System.Drawing.Size(340, 504);
            this.lbxCustomReportProperties.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(19, 107);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(134, 20);
            this.label5.TabIndex = 1;
            this.label5.Text = "Report Properties";
            // 
            // gbProperties
            // 
            this.gbProperties.BackColor = System.Drawing.Color.AntiqueWhite;
            this.gbProperties.Controls.Add(this.cbxOtherProperties);
            this.gbProperties.Controls.Add(this.cbxCustomProperties);
            this.gbProperties.Controls.Add(this.cbxNorvimexLanguageProperties);
            this.gbProperties.Controls.Add(this.lblElementStereotype_Name);
            this.gbProperties.Controls.Add(this.lbxAvailableProperties);
            this.gbProperties.Location = new System.Drawing.Point(324, 32);
            this.gbProperties.Name = "gbProperties";
            this.gbProperties.Size = new System.Drawing.Size(387, 644);
            this.gbProperties.TabIndex = 61;
            this.gbProperties.TabStop = false;
            this.gbProperties.Text = "Properties @";
            // 
            // cbxOtherProperties
            // 
            this.cbxOtherProperties.AutoSize = true;
            this.cbxOtherProperties.Checked = true;
            this.cbxOtherProperties.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxOtherProperties.Location = new System.Drawing.Point(22, 94);
            this.cbxOtherProperties.Name = "cbxOtherProperties";
            this.cbxOtherProperties.Size = new System.Drawing.Size(340, 24);
            this.cbxOtherProperties.TabIndex = 45;
            this.cbxOtherProperties.Text = "Other (imported, calculated, uncategorized)";
            this.cbxOtherProperties.UseVisualStyleBackColor = true;
            this.cbxOtherProperties.CheckedChanged += new System.EventHandler(this.cbxOtherProperties_CheckedChanged);
            // 
            // cbxCustomProperties
            // 
            this.cbxCustomProperties.AutoSize = true;
            this.cbxCustomProperties.Checked = true;
            this.cbxCustomProperties.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxCustomProperties.Location = new System.Drawing.Point(22, 64);
            this.cbxCustomProperties.Name = "cbxCustomProperties";
            this.cbxCustomProperties.Size = new System.Drawing.Size(317, 24);
            this.cbxCustomProperties.TabIndex = 44;
            this.cbxCustomProperties.Text = "Custom propeties (in template package)";
            this.cbxCustomProperties.UseVisualStyleBackColor = true;
            this.cbxCustomProperties.CheckedChanged += new System.EventHandler(this.cbxCustomProperties_CheckedChanged);
            // 
            // cbxNorvimexLanguageProperties
            // 
            this.cbxNorvimexLanguageProperties.AutoSize = true;
            this.cbxNorvimexLanguageProperties.Checked = true;
            this.cbxNorvimexLanguageProperties.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxNorvimexLanguageProperties.Location = new System.Drawing.Point(22, 34);
            this.cbxNorvimexLanguageProperties.Name = "cbxNorvimexLanguageProperties";
            this.cbxNorvimexLanguageProperties.Size = new System.Drawing.Size(230, 24);
            this.cbxNorvimexLanguageProperties.TabIndex = 43;
            this.cbxNorvimexLanguageProperties.Text = "Norvimex language properties";
            this.cbxNorvimexLanguageProperties.UseVisualStyleBackColor = true;
            this.cbxNorvimexLanguageProperties.CheckedChanged += new System.EventHandler(this.cbxNorvimexLanguageProperties_CheckedChanged);
            // 
            // lblElementStereotype_Name
            // 
            this.lblElementStereotype_Name.AutoSize = true;
            this.lblElementStereotype_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblElementStereotype_Name.Location = new System.Drawing.Point(107, 3);
            this.lblElementStereotype_Name.Name = "lblElementStereotype_Name";
            this.lblElementStereotype_Name.Size = new System.Drawing.Size(16, 15);
            this.lblElementStereotype_Name.TabIndex = 41;
            this.lblElementStereotype_Name.Text = "...";
            // 
            // lbxAvailableProperties
            // 
            this.lbxAvailableProperties.FormattingEnabled = true;
            this.lbxAvailableProperties.ItemHeight = 20;
            this.lbxAvailableProperties.Location = new System.Drawing.Point(22, 130);
            this.lbxAvailableProperties.Name = "lbxAvailableProperties";
            this.lbxAvailableProperties.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbxAvailableProperties.Size = new System.Drawing.Size(340, 504);
            this.lbxAvailableProperties.TabIndex = 35;
            this.lbxAvailableProperties.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbxAvailableProperties_MouseDoubleClick);
            // 
            // lbxElementTypes
            // 
            this.lbxElementTypes.FormattingEnabled = true;
            this.lbxElementTypes.ItemHeight = 20;
            this.lbxElementTypes.Location = new System.Drawing.Point(22, 32);
            this.lbxElementTypes.Name = "lbxElementTypes";
            this.lbxElementTypes.Size = new System.Drawing.Size(278, 644);
            this.lbxElementTypes.TabIndex = 36;
            this.lbxElementTypes.SelectedIndexChanged += new System.EventHandler(this.lbxElementTypes_SelectedIndexChanged);
            // 
            // rbCustomReport
            // 
            this.rbCustomReport.AutoSize = true;
            this.rbCustomReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbCustomReport.Location = new System.Drawing.Point(709, 12);
            this.rbCustomReport.Name = "rbCustomReport";
            this.rbCustomReport.Size = new System.Drawing.Size(212, 33);
            this.rbCustomReport.TabIndex = 27;
            this.rbCustomReport.TabStop = true;
            this.rbCustomReport.Text = "Custom Report";
            this.rbCustomReport.UseVisualStyleBackColor = true;
            this.rbCustomReport.CheckedChanged += new System.EventHandler(this.rbCustomReport_CheckedChanged);
            // 
            // lbxTabularReportTemplates
            // 
            this.lbxTabularReportTemplates.FormattingEnabled = true;
            this.lbxTabularReportTemplates.HorizontalScrollbar = true;
            this.lbxTabularReportTemplates.ItemHeight = 20;
            this.lbxTabularReportTemplates.Location = new System.Drawing.Point(21, 432);
            this.lbxTabularReportTemplates.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lbxTabularReportTemplates.Name = "lbxTabularReportTemplates";
            this.lbxTabularReportTemplates.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbxTabularReportTemplates.Size = new System.Drawing.Size(623, 244);
            this.lbxTabularReportTemplates.TabIndex = 1;
            this.lbxTabularReportTemplates.SelectedIndexChanged += new System.EventHandler(this.lbxTabularReportTemplates_SelectedIndexChanged);
            // 
            // lbxElementPrototypes
            // 
            this.lbxElementPrototypes.FormattingEnabled = true;
            this.lbxElementPrototypes.HorizontalScrollbar = true;
            this.lbxElementPrototypes.ItemHeight = 20;
            this.lbxElementPrototypes.Location = new System.Drawing.Point(21, 31);
            this.lbxElementPrototypes.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lbxElementPrototypes.Name = "lbxElementPrototypes";
            this.lbxElementPrototypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbxElementPrototypes.Size = new System.Drawing.Size(623, 344);
            this.lbxElementPrototypes.TabIndex = 0;
            this.lbxElementPrototypes.SelectedIndexChanged += new System.EventHandler(this.lbxElementPrototypes_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(17, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(340, 20);
            this.label3.TabIndex = 12;
            this.label3.Text = "Types of element having report templates";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(17, 410);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(217, 20);
            this.label1.TabIndex = 13;
            this.label1.Text = "Tabular Report Templates";
            // 
            // btLocateTemplate
            // 
            this.btLocateTemplate.Location = new System.Drawing.Point(484, 395);
            this.btLocateTemplate.Name = "btLocateTemplate";
            this.btLocateTemplate.Size = new System.Drawing.Size(160, 38);
            this.btLocateTemplate.TabIndex = 22;
            this.btLocateTemplate.Text = "Locate Template";
            this.btLocateTemplate.UseVisualStyleBackColor = true;
            this.btLocateTemplate.Click += new System.EventHandler(this.btLocateTemplate_Click);
            // 
            // gbPredefinedReports
            // 
            this.gbPredefinedReports.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gbPredefinedReports.Controls.Add(this.lbxElementPrototypes);
            this.gbPredefinedReports.Controls.Add(this.btLocateTemplate);
            this.gbPredefinedReports.Controls.Add(this.lbxTabularReportTemplates);
            this.gbPredefinedReports.Controls.Add(this.label3);
            this.gbPredefinedReports.Controls.Add(this.label1);
            this.gbPredefinedReports.Location = new System.Drawing.Point(20, 51);
            this.gbPredefinedReports.Name = "gbPredefinedReports";
            this.gbPredefinedReports.Size = new System.Drawing.Size(667, 697);
            this.gbPredefinedReports.TabIndex = 23;
            this.gbPredefinedReports.TabStop = false;
            // 
            // rbPredefinedReports
            // 
            this.rbPredefinedReports.AutoSize = true;
            this.rbPredefinedReports.Checked = true;
            this.rbPredefinedReports.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbPredefinedReports.Location = new System.Drawing.Point(20, 12);
            this.rbPredefinedReports.Name = "rbPredefinedReports";
            this.rbPredefinedReports.Size = new System.Drawing.Size(266, 33);
            this.rbPredefinedReports.TabIndex = 26;
            this.rbPredefinedReports.TabStop = true;
            this.rbPredefinedReports.Text = "Predefined Reports";
            this.rbPredefinedReports.UseVisualStyleBackColor = true;
            this.rbPredefinedReports.CheckedChanged += new System.EventHandler(this.rbPredefinedReports_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FloralWhite;
            this.panel1.Controls.Add(this.cbViewDocumentsOnCompletion);
            this.panel1.Controls.Add(this.cbReportSelectedElementsOrPackages);
            this.panel1.Location = new System.Drawing.Point(21, 19);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(646, 82);
            this.panel1.TabIndex = 25;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(180, 192, 180);
            this.panel2.Controls.Add(this.tbPropertyToBeImported);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Controls.Add(this.tbOutputFolder);
            this.panel2.Controls.Add(this.btImportGeneratedReport);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.btOpenOutputFolder);
            this.panel2.Controls.Add(this.btSelectFolder);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.btHelp);
            this.panel2.Controls.Add(this.btViewLastReport);
            this.panel2.Controls.Add(this.btClose);
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Location = new System.Drawing.Point(20, 754);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1883, 271);
            this.panel2.TabIndex = 28;
            // 
            // tbPropertyToBeImported
            // 
            this.tbPropertyToBeImported.BackColor = System.Drawing.Color.FromArgb(180, 210, 180);
            this.tbPropertyToBeImported.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbPropertyToBeImported.Location = new System.Drawing.Point(1662, 145);
            this.tbPropertyToBeImported.Multiline = true;
            this.tbPropertyToBeImported.Name = "tbPropertyToBeImported";
            this.tbPropertyToBeImported.ReadOnly = true;
            this.tbPropertyToBeImported.Size = new System.Drawing.Size(221, 43);
            this.tbPropertyToBeImported.TabIndex = 26;
            this.tbPropertyToBeImported.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.FloralWhite;
            this.groupBox3.Controls.Add(this.txtActionDescriptionsLog);
            this.groupBox3.Controls.Add(this.lbDetailedActionDescription);
            this.groupBox3.Controls.Add(this.lbLocalPosition);
            this.groupBox3.Location = new System.Drawing.Point(689, 114);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(974, 139);
            this.groupBox3.TabIndex = 28;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Progress";
            // 
            // TabularReportGenerationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1922, 1043);
            this.Controls.Add(this.rbCustomReport);
            this.Controls.Add(this.rbPredefinedReports);
            this.Controls.Add(this.gbPredefinedReports);
            this.Controls.Add(this.gbCustomrReport);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "TabularReportGenerationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tabular Report Generation";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.gbCustomrReport.ResumeLayout(false);
            this.gbCustomrReport.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbProperties.ResumeLayout(false);
            this.gbProperties.PerformLayout();
            this.gbPredefinedReports.ResumeLayout(false);
            this.gbPredefinedReports.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
