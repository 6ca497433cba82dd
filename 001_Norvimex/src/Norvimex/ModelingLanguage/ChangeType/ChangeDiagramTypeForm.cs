/*
 * Runs a window for retyping diagrams. The user picks a current type, a new type and an optional
 * parent element type, either from combo boxes or from the item selected in EA. The user also
 * picks a scope: the selected diagram, the selected package or the whole repository.
 * PreviewOrChangeDiagrams collects the matching diagram IDs through GetDiagramsInScope.
 * CollectDiagramsToBeChanged then applies the configuration, parent-type and lock filters to them.
 * Finally each diagram is either opened for preview or passed to the type changer. The three type
 * fields are shared state. Every change to them flows through ShowDetailedTypeName into
 * RefreshDisplay, UpdateControls and CheckLicense, which decide which buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Norvimex.ModelingLanguage.ChangeType
{
    public class ChangeDiagramTypeForm : Form
    {
        private enum DiagramEndSide : int
        {
            Source,
            Target
        }

        internal static bool ShowSingleInstance()
        {
            // OpenForms is looked up by the form's Name, which InitializeComponent sets to
            // "ChangeDiagramTypeForm". While one such form is open, a second call shows nothing
            // and returns false. True means a new form was populated and shown.
            if (Application.OpenForms["ChangeDiagramTypeForm"] == null)
            {
                ChangeDiagramTypeForm newForm = new ChangeDiagramTypeForm();
                if (PopulateForm(newForm) == false)
                {
                    return false;
                }

                newForm.Show();
                return true;
            }

            return false;
        }

        public ChangeDiagramTypeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The shared license manager is cast to the EA-specific subclass, so an instance of any
        /// other LicenseManagerBase subclass makes this cast throw InvalidCastException.
        /// </summary>
        NorvimexFeatures.EaLicenseManager LicenseManagerInstance => (NorvimexFeatures.EaLicenseManager)NorvimexFeatures.LicenseManagerBase.Instance;

        /// <summary>
        /// Shown at population and again whenever UpdateControls leaves the Change Type button
        /// disabled; it is cleared once the button is enabled.
        /// </summary>
        private const string SelectionPrompt = "Please select the current type, the new type, and the set of diagrams to be changed.";

        /// <summary>
        /// currentType restricts which diagrams the package and repository scopes return. newType
        /// is what they are changed to. A null parentElementType means no parent filter is applied
        /// in CollectDiagramsToBeChanged.
        /// </summary>
        private Norvimex.Utilities.DiagramItemType currentType = null; // Current type
        private Norvimex.Utilities.DiagramItemType newType = null; // New type
        private Norvimex.Utilities.ModelingItemType2 parentElementType = null; // Source element type

        private void ChangeDiagramTypeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// These flags are raised while code sets a combo index itself. The matching
        /// SelectedValueChanged handler then returns early, instead of rebuilding the type from the
        /// friendly name and replacing the one taken from a diagram.
        /// </summary>
        private bool updatingCurrentCombo = false;
        private bool updatingNewCombo = false;

        /// <summary>
        /// Fills the lists first, so that the later SetStereotypeComboBoxIndex calls have items to
        /// point at. It then seeds the current type and the parent element type from the diagram
        /// selected in EA. Last, it applies admin rights and the license state.
        /// </summary>
        internal static bool PopulateForm(ChangeDiagramTypeForm newForm)
        {
            newForm.FillDiagramTypeCombo(newForm.cmbCurrentFriendlyDiagramType);
            newForm.FillDiagramTypeCombo(newForm.cmbNewFriendlyDiagramType);
            newForm.FillElementTypeCombo(newForm.cmbFriendlyParentElementType, DiagramEndSide.Source);
            newForm.lbPrompt.Text = SelectionPrompt;

            // Initialize source diagram type from selected diagram
            EA.Diagram selectedDiagram = EaIntegration.SelectionHelper.SelectedDiagram;
            newForm.currentType = Norvimex.Utilities.DiagramItemType.FromDiagram(selectedDiagram);
            if (newForm.currentType != null)
            {
                newForm.ShowDetailedTypeName(newForm.currentType, newForm.tbCurrentDetailedTypeName);

                // Initialize parent element type from the diagram's parent element
                if (selectedDiagram.ParentID > 0)
                {
                    EA.Element parentElement = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(selectedDiagram.ParentID);
                    if (parentElement != null)
                    {
                        newForm.parentElementType = new Norvimex.Utilities.ModelingItemType2(parentElement);
                    }
                }
            }

            // Runs even when no parent type was found, so the box is cleared rather than keeping
            // any earlier text.
            newForm.ShowDetailedTypeName(newForm.parentElementType, newForm.tbDetailedParentElementTypeName);

            newForm.updatingCurrentCombo = true;
            newForm.currentType.SetStereotypeComboBoxIndex(newForm.cmbCurrentFriendlyDiagramType, -1);
            if (newForm.parentElementType != null)
            {
                newForm.parentElementType.SetStereotypeComboBoxIndex(newForm.cmbFriendlyParentElementType, 0);
            }
            newForm.updatingCurrentCombo = false;

            // Only administrators get the repository-wide scope and the option to include
            // configuration diagrams; both are disabled by the designer defaults.
            newForm.EnableAdministratorOptions(Security.PermissionChecker.IsAdministrator());
            newForm.CheckLicense();
            return true;
        }

        private void EnableAdministratorOptions(bool bEnable)
        {
            lbTitleForAdministratorsOnly.Enabled = bEnable;
            rbScope_Repository.Enabled = bEnable;
            cbIncudeConfigurationItems.Enabled = bEnable;
        }

        /// <summary>
        /// Adds one friendly name for each stereotype key in the diagram type map, in the map's
        /// enumeration order. Empty keys and keys matching the tabular or calculation stereotypes
        /// are skipped. A null map leaves the combo empty.
        /// </summary>
        private void FillDiagramTypeCombo(ComboBox ModelingItemTypeCombo)
        {
            Norvimex.Utilities.DiagramTypeMap enumerator = Norvimex.Utilities.DiagramTypeMap.Current;
            if (enumerator == null) { return; }

            foreach (KeyValuePair<string, string> ModelingItemStereotypeQualifiedNamePair in enumerator)
            {
                string diagramTypeQualifiedStereotype = ModelingItemStereotypeQualifiedNamePair.Key;
                if (string.IsNullOrEmpty(diagramTypeQualifiedStereotype))
                {
                    continue;
                }

                if (Hierarchy.StereotypeMatcher.MatchesAny(diagramTypeQualifiedStereotype, Norvimex.Utilities.LanguageConstants.TabularAndCalculationStereotypes))
                {
                    continue;
                }

                string friendlyDiagramTypeName = Norvimex.Utilities.DiagramItemType.GetFriendlyName(diagramTypeQualifiedStereotype);
                ModelingItemTypeCombo.Items.Add(friendlyDiagramTypeName);
            }
        }

        /// <summary>
        /// Puts "Any" first, then one entry for each usable connector-map key, with the same skip
        /// rules as FillDiagramTypeCombo. Keys that reach the Substring call must be at least five
        /// characters long, because Substring(5) throws on shorter strings.
        /// </summary>
        private void FillElementTypeCombo(ComboBox ModelingItemTypeCombo, DiagramEndSide DiagramEndSide)
        {
            Norvimex.Utilities.ConnectorTypeMap enumerator = Norvimex.Utilities.ConnectorTypeMap.StereotypeHelper;
            ModelingItemTypeCombo.Items.Add("Any");

            foreach (KeyValuePair<string, string> ModelingItemStereotypeQualifiedNamePair in enumerator)
            {
                string diagramTypeQualifiedStereotype = ModelingItemStereotypeQualifiedNamePair.Key;
                if (string.IsNullOrEmpty(diagramTypeQualifiedStereotype))
                {
                    continue;
                }

                if (Hierarchy.StereotypeMatcher.MatchesAny(diagramTypeQualifiedStereotype, Norvimex.Utilities.LanguageConstants.TabularAndCalculationStereotypes))
                {
                    continue;
                }

                string friendlyItemTypeWithoutTrigram = Hierarchy.StereotypeMatcher.ToFriendlyName(diagramTypeQualifiedStereotype.Substring(5));

                ModelingItemTypeCombo.Items.Add(friendlyItemTypeWithoutTrigram);
            }
        }

        /// <summary>
        /// Recomputes the state of the scope and action controls. Repository scope forces
        /// confirmation on and locks the checkbox.
        /// </summary>
        private void UpdateControls()
        {
            lbStatus.Text = "";
            bool licenseAProblem = false;
            if (rbScope_Repository.Checked) { cbAskConfirmation.Checked = true; }
            cbAskConfirmation.Enabled = !rbScope_Repository.Checked;
            // All conditions must hold. For example, with both types set and both boxes showing
            // the same detailed name, Equals returns true and the button stays disabled, because
            // nothing would change.
            btChangeType.Enabled = currentType != null && newType != null && licenseAProblem == false && tbNewDetailedTypeName.Text.Equals(tbCurrentDetailedTypeName.Text) == false;
            if (btChangeType.Enabled)
            {
                lbPrompt.Text = "";
            }
            else
            {
                lbPrompt.Text = SelectionPrompt;
            }
            // Runs last because it can only turn the Change Type button off. That lets license
            // rules override the enabling decided above.
            CheckLicense();
        }

        public void UpdateElementDetails(EA.Element element)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => UpdateElementDetails(element)));
                return;
            }
        }

        public void UpdatePackageDetails(EA.Package package)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => UpdatePackageDetails(package)));
                return;
            }
        }

        public void UpdateDiagramDetails(EA.Diagram Diagram)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => UpdateDiagramDetails(Diagram)));
                return;
            }
        }

        /// <summary>
        /// An empty combo text keeps the previous currentType. Clearing the box and then calling
        /// ShowDetailedTypeName rewrites it, and also refreshes the buttons when a type exists.
        /// </summary>
        private void cmbCurrentFriendlyDiagramType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (updatingCurrentCombo) { return; }
            if (!string.IsNullOrEmpty(cmbCurrentFriendlyDiagramType.Text))
            {
                currentType = Norvimex.Utilities.DiagramItemType.FromFriendlyName(cmbCurrentFriendlyDiagramType.Text, true);
            }
            if (currentType != null)
            {
                tbCurrentDetailedTypeName.Text = "";
            }
            ShowDetailedTypeName(currentType, tbCurrentDetailedTypeName);
        }

        /// <summary>
        /// Mirrors the current-type handler for newType, with its own guard flag.
        /// </summary>
        private void cmbNewFriendlyDiagramType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (updatingNewCombo) { return; }
            if (!string.IsNullOrEmpty(cmbNewFriendlyDiagramType.Text))
            {
                newType = Norvimex.Utilities.DiagramItemType.FromFriendlyName(cmbNewFriendlyDiagramType.Text, true);
            }
            if (newType != null)
            {
                tbNewDetailedTypeName.Text = "";
            }
            ShowDetailedTypeName(newType, tbNewDetailedTypeName);
        }

        /// <summary>
        /// An empty combo text keeps the previous parentElementType. A resolved type is written to
        /// the box and triggers a refresh.
        /// </summary>
        private void cmbFriendlyParentElementType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(cmbFriendlyParentElementType.Text))
            {
                parentElementType = Norvimex.Utilities.ModelingItemType2.FromFriendlyName(cmbFriendlyParentElementType.Text, true);
            }
            if (parentElementType != null)
            {
                tbDetailedParentElementTypeName.Text = "";
            }
            ShowDetailedTypeName(parentElementType, tbDetailedParentElementTypeName);
        }

        /// <summary>
        /// Swap is offered only when both sides hold a type. UpdateControls then re-derives the
        /// remaining enable states.
        /// </summary>
        internal void RefreshDisplay()
        {
            btSwapCurrentForNewDiagramType.Enabled = (currentType != null && newType != null);
            UpdateControls();
        }

        private void rbScope_MouseClick(object sender, MouseEventArgs e)
        {
            UpdateControls();
        }

        private void rbScope_SelectedPackages_MouseClick(object sender, MouseEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Takes the type from the EA selection. With nothing selected, the current type and its
        /// controls stay as they were.
        /// </summary>
        private void btUseSelectedAsCurrentDiagramType_Click(object sender, EventArgs e)
        {
            EA.Diagram selectedDiagram = EaIntegration.SelectionHelper.SelectedDiagram;
            
            // Any diagram selected ?
            if (selectedDiagram == null) { return; }

            currentType = Norvimex.Utilities.DiagramItemType.FromDiagram(selectedDiagram);

            ShowDetailedTypeName(currentType, tbCurrentDetailedTypeName);

            // The guard keeps the combo's change event from overwriting the diagram-derived type
            // with one rebuilt from the friendly name.
            updatingCurrentCombo = true;
            currentType.SetStereotypeComboBoxIndex(cmbCurrentFriendlyDiagramType, -1);
            updatingCurrentCombo = false;
        }

        /// <summary>
        /// Same as the current-type button, but it fills newType under updatingNewCombo.
        /// </summary>
        private void btUseSelectedAsNewDiagramType_Click(object sender, EventArgs e)
        {
            EA.Diagram selectedDiagram = EaIntegration.SelectionHelper.SelectedDiagram;
            
            // Any diagram selected ?
            if (selectedDiagram == null) { return; }

            newType = Norvimex.Utilities.DiagramItemType.FromDiagram(selectedDiagram);

            ShowDetailedTypeName(newType, tbNewDetailedTypeName);

            updatingNewCombo = true;
            newType.SetStereotypeComboBoxIndex(cmbNewFriendlyDiagramType, -1);
            updatingNewCombo = false;
        }

        /// <summary>
        /// Exchanges the two types, then updates both text boxes and both combos.
        /// </summary>
        private void btSwapCurrentForNewDiagramType_Click(object sender, EventArgs e)
        {
            // Ignore if any type is missing or not from a valid stereotype
            if (currentType == null || newType == null) { return; }

            Norvimex.Utilities.DiagramItemType originalType;
            originalType = currentType;
            currentType = newType;
            newType = originalType;

            // The refresh is deferred to the next call. That way UpdateControls compares the two
            // boxes only after both show the swapped names, and not in a half-swapped state where
            // both hold the same text.
            ShowDetailedTypeName(currentType, tbCurrentDetailedTypeName, false);
            ShowDetailedTypeName(newType, tbNewDetailedTypeName);
            // Both flags stay raised until both combos are set, so neither change event fires a
            // rebuild.
            updatingCurrentCombo = true;
            updatingNewCombo = true;
            currentType.SetStereotypeComboBoxIndex(cmbCurrentFriendlyDiagramType, -1);
            newType.SetStereotypeComboBoxIndex(cmbNewFriendlyDiagramType, -1);
            updatingCurrentCombo = false;
            updatingNewCombo = false;
        }

        /// <summary>
        /// Takes the parent filter type from the element selected in EA; with no selection the
        /// filter is left unchanged.
        /// </summary>
        private void btUseSelectedAsParentElementType_Click(object sender, EventArgs e)
        {
            EA.Element selectedElement = EaIntegration.SelectionHelper.SelectedElement;
            
            // Any element selected ?
            if (selectedElement == null) { return; }

            parentElementType = Norvimex.Utilities.ModelingItemType2.FromElement(selectedElement);

            ShowDetailedTypeName(parentElementType, tbDetailedParentElementTypeName);

            parentElementType.SetStereotypeComboBoxIndex(cmbFriendlyParentElementType, 0);
        }

        /// <summary>
        /// Writes the combined type and stereotype text into the given box. A null type only clears
        /// the box and returns before RefreshDisplay, so button states stay as last computed. Pass
        /// bRefreshUI false to batch several updates before one refresh.
        /// </summary>
        private void ShowDetailedTypeName(
            ModelingItemType modelingItemType,
            System.Windows.Forms.TextBox tbDetailedTypeName,
            bool bRefreshUI = true)
        {
            if (modelingItemType == null)
            {
                tbDetailedTypeName.Text = "";
                return;
            }

            tbDetailedTypeName.Text = modelingItemType.TypeAndFQStereotypeAsCombinedString;

            if(bRefreshUI == true) { RefreshDisplay(); }
        }
        
        /// <summary>
        /// Toggling the hierarchy option only makes sense for a package, so it switches the scope
        /// to the selected package before re-evaluating the controls.
        /// </summary>
        private void cbFullHierarchy_CheckedChanged(object sender, EventArgs e)
        {
            rbScope_SelectedPackages.Checked = true;
            UpdateControls();
        }

        private void btPreview_Click(object sender, EventArgs e)
        {
            PreviewOrChangeDiagrams(TypeChanging.TypeChangeMode.Preview);
        }

        private void btChangeType_Click(object sender, EventArgs e)
        {
            PreviewOrChangeDiagrams(TypeChanging.TypeChangeMode.ChangeType);
        }

        /// <summary>
        /// Shared by Preview and Change Type. It builds the exclusion set, collects the diagrams,
        /// confirms when needed, then either changes each diagram's type or opens it. Preview may
        /// run without a new type.
        /// </summary>
        private void PreviewOrChangeDiagrams(TypeChanging.TypeChangeMode previewOrChangeType)
        {
            if (newType == null && previewOrChangeType == TypeChanging.TypeChangeMode.ChangeType) { return; }
  
            // 1 - Check Diagrams to exclude
            HashSet<int> hsConfigurationDiagrams = new HashSet<int>();
            if (cbIncudeConfigurationItems.Checked)
            {
                if (global::Utilities.ConfirmationDialog.Confirm("Are you sure you want to change the type of CONFIGURATION DIAGRAMS in your selection (if any) ?", "Change type of selected diagrams") == false) { return; }
            }
            else
            {
                global::Utilities.MessageHelper.SetWaitCursor(true);

                bool bIncompatibleConfigPackages;
                // The wait cursor is restored before the incompatibility check, so the early
                // return does not leave it busy.
                hsConfigurationDiagrams = Norvimex.Utilities.ConfigurationItems.GetConfigurationDiagramIds(out bIncompatibleConfigPackages);

                global::Utilities.MessageHelper.SetWaitCursor(false);

                if (bIncompatibleConfigPackages == true)
                {
                    return;
                }
            }

            // 2 - Collect Diagrams to be changed
            global::Utilities.MessageHelper.SetWaitCursor(true);
            List<EA.Diagram> listOfEADiagramsToBeChanged = CollectDiagramsToBeChanged(hsConfigurationDiagrams, parentElementType, previewOrChangeType);
            global::Utilities.MessageHelper.SetWaitCursor(false);

            // Null means CollectDiagramsToBeChanged already reported an error; an empty list only
            // means nothing matched.
            if (listOfEADiagramsToBeChanged == null) { return; }
            if (listOfEADiagramsToBeChanged.Count <= 0) { ShowNoDiagramMessage(); return; }

            // 3 - Confirm changes
            if (previewOrChangeType == TypeChanging.TypeChangeMode.ChangeType)
            {
                if (cbAskConfirmation.Checked)
                {
                    // Builds a prompt such as "Change type of 3 selected diagrams in scope",
                    // followed by the two detailed type names on separate lines.
                    if (global::Utilities.ConfirmationDialog.Confirm("Change type of " + listOfEADiagramsToBeChanged.Count.ToString() + " selected diagrams in scope" + "\r\n  from " + tbCurrentDetailedTypeName.Text + "\r\n  to " + tbNewDetailedTypeName.Text + " ?", "Change type of selected diagrams") == false) { return; }
                }
            }

            // 4 - Change Diagrams
            HashSet<int> hsPackageWithChanagedDiagrams = new HashSet<int>();
            lbStatus.Text = previewOrChangeType == TypeChanging.TypeChangeMode.ChangeType ? "Changing type of selected diagrams..." : "Opening selected diagrams";
            global::Utilities.MessageHelper.SetWaitCursor(true);

            // Diagrams are processed in the order collected.
            foreach (EA.Diagram eaDiagramToBeChanged in listOfEADiagramsToBeChanged)
            {
                if (previewOrChangeType == TypeChanging.TypeChangeMode.ChangeType)
                {
                    if (App.DiagramMaintenance.DiagramTypeChanger.ChangeDiagramType(eaDiagramToBeChanged, newType))
                    {
                        hsPackageWithChanagedDiagrams.Add(eaDiagramToBeChanged.PackageID);
                    }
                    else
                    {
                        global::Utilities.MessageHelper.ShowError("Could not change type of diagram '" + eaDiagramToBeChanged.Name + "'", false);
                        // Stops at the first failure. Diagrams changed before it keep their new
                        // type, and later ones are not attempted.
                        break;
                    }
                }
                else
                {
                    App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.OpenDiagram(eaDiagramToBeChanged.DiagramID);
                }
            }

            global::Utilities.MessageHelper.SetWaitCursor(false);

            if (previewOrChangeType == TypeChanging.TypeChangeMode.ChangeType)
            {
                // The model view is refreshed only after real changes. Preview instead reports how
                // many diagrams were opened.
                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.RefreshModelView(0);
            }
            else // PreviewChanges
            {
                global::Utilities.MessageHelper.ShowInfoDialog(this, listOfEADiagramsToBeChanged.Count.ToString() + " diagram(s) selected and open for preview.", true);
            }

            // Re-evaluates the buttons after the run, since the underlying selection may now
            // differ.
            UpdateControls();
        }

        /// <summary>
        /// Builds the stereotype list as CSV text and writes it to a file whose name ends in
        /// "_Diagram_Types.csv". An empty or null result writes nothing.
        /// </summary>
        private void btListOfDiagramStereotypes_Click(object sender, EventArgs e)
        {
            string docPathWrite = Norvimex.Startup.StereotypeCatalog.BuildStereotypeCsv();

            if (!string.IsNullOrEmpty(docPathWrite))
            {
                Configuration.OutputPaths.WriteOutputFile("NORVIMEX_" + ModelingItemType.ModelingCategory.Diagram.ToString() + "_Types.csv", docPathWrite, false, true);
            }
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopics.GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopics.GuidanceTopicMap.ChangeDiagramTypeTopic);
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns false after an info message when the count is zero, and false when the user
        /// declines. Otherwise it returns true. The prompt appears only while Ask confirmation is
        /// checked.
        /// </summary>
        private bool ConfirmChange(int nbDiagramsToBeChanged)
        {
            if (nbDiagramsToBeChanged == 0)
            {
                global::Utilities.MessageHelper.ShowInfo("Your current selection does not return any Diagram." + "\r\n" + "There is no Diagram to be changed.", true, false);
                return false;
            }
            else if (cbAskConfirmation.Checked)
            {
                if (global::Utilities.ConfirmationDialog.Confirm("Change the type of " + nbDiagramsToBeChanged.ToString() + " Diagrams" + "\r\n" + "  from " + tbCurrentDetailedTypeName.Text + "\r\n" + "  to " + tbNewDetailedTypeName.Text + " ?", "Change type of Diagrams elements") == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the out list with configuration package IDs to skip. The list stays empty when
        /// configuration items are included. Returns false when the user declines, or when the
        /// framework package is not unique, after showing an error.
        /// </summary>
        private bool GetConfigurationPackagesToExclude(out List<int> liConfigPackages)
        {
            liConfigPackages = new List<int>();

            // 1 - Check Elements to exclude
            if (cbIncudeConfigurationItems.Checked)
            {
                if (global::Utilities.ConfirmationDialog.Confirm("Are you sure you want to change the Diagram type of CONFIGURATION ELEMENTS in your selection (if any) ?", "Change type of selected Diagrams") == false)
                {
                    return false;
                }
            }
            else // Configuration items to be excluded, retrieve packages that need to be excluded.
            {
                bool bIncompatibleConfigPackages;
                liConfigPackages = Norvimex.Utilities.ConfigurationItems.GetConfigurationPackageIds(out bIncompatibleConfigPackages);
                if (bIncompatibleConfigPackages == true)
                {
                    global::Utilities.MessageHelper.ShowError("Framework package is not unique." + "\r\n" + "Error collecting configuration items", false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Asks the license manager whether changing currentType to newType is allowed. The red
        /// license label appears only when the change is refused and the returned policy is
        /// LicenseRequired.
        /// </summary>
        private void CheckLicense()
        {
            bool bSuccessfulChange = false;

            NorvimexFeatures.FeatureAccessPolicy outAlwaysEnabled;
            bSuccessfulChange = LicenseManagerInstance.CanChangeModelingItemType(currentType, newType, out outAlwaysEnabled);
            lbNeedLicenceToChangeToThisType.Visible = !bSuccessfulChange && outAlwaysEnabled == NorvimexFeatures.FeatureAccessPolicy.LicenseRequired;

            if (bSuccessfulChange == false) { btChangeType.Enabled = false; }
        }

        /// <summary>
        /// Returns null to cancel, after reporting either a failed lock query or a locked diagram.
        /// Each ID in scope is looked up as a diagram, then must pass three filters: the
        /// configuration exclusion, the parent type, and the lock check.
        /// </summary>
        private List<EA.Diagram> CollectDiagramsToBeChanged(HashSet<int> hsParentConfigPackagestoBeExcluded, Norvimex.Utilities.ModelingItemType2 parentModelingElementType, TypeChanging.TypeChangeMode previewOrChangeType)
        {
            HashSet<int> hsPackagesLocked = App.DiagramMaintenance.DiagramQueries.GetLockedDiagramIdSet();
            if (hsPackagesLocked == null)
            {
                global::Utilities.MessageHelper.ShowError("Could not return list of locked diagrams." + "\r\n" + "Operation Cancelled.", false);
                return null;
            }

            List<int> packagesInScope = GetDiagramsInScope(previewOrChangeType);

            EA.Repository eaRepositoryLocal = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            List<EA.Diagram> listOfEADiagramsToBeChanged = new List<EA.Diagram>();
            // No current type yields a null scope, which becomes an empty list and so the
            // no-diagram message.
            if (packagesInScope == null) { return listOfEADiagramsToBeChanged; }
            foreach (int packageID in packagesInScope)
            {
                EA.Diagram eaPackage = eaRepositoryLocal.GetDiagramByID(packageID);
                if (eaPackage != null)
                {
                    // The exclusion set holds the diagram IDs from GetConfigurationDiagramIds.
                    if (hsParentConfigPackagestoBeExcluded == null || hsParentConfigPackagestoBeExcluded.Contains(eaPackage.DiagramID) == false)
                    {
                        if (parentModelingElementType == null || parentModelingElementType.MatchesElementId(eaPackage.ParentID))
                        {
                            // The lock check runs only after both filters pass, so a locked
                            // diagram that is excluded does not cancel the run. One included
                            // locked diagram is shown in the project view and aborts the whole
                            // collection.
                            if (hsPackagesLocked.Contains(packageID) == true)
                            {
                                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.ShowInProjectView(eaPackage);
                                global::Utilities.MessageHelper.ShowError("Some diagram(s) in the current selection are locked and cannot be changed." + "\r\n" + "Operation Cancelled.", false);
                                return null;
                            }
                            listOfEADiagramsToBeChanged.Add(eaPackage);
                        }
                    }
                }
            }
            return listOfEADiagramsToBeChanged;
        }

        /// <summary>
        /// Returns diagram IDs for the checked scope radio button. A null current type gives null.
        /// A missing selection, or no radio checked, gives an empty list.
        /// </summary>
        private List<int> GetDiagramsInScope(
            TypeChanging.TypeChangeMode previewOrChangeType)
        {
            // Ignore if no current MIType (meaning not from a valid stereotype)
            if (currentType == null) { return null; }

            // Find Diagrams in scope (depending on user's choice)
            List<int> packagesInScope = new List<int>();
            {
                // This scope adds the selected diagram's ID directly, without passing currentType
                // to a query. The package and repository scopes do pass it.
                if (rbScope_SelectedDiagrams.Checked) // Selected Diagram
                {
                    if (EaIntegration.SelectionHelper.SelectedDiagram != null)
                    {
                        packagesInScope.Add(EaIntegration.SelectionHelper.SelectedDiagram.DiagramID);
                        // The list holds exactly this one ID here, so the info message shows
                        // whenever the mode is ChangeType.
                        if (packagesInScope.Count == 1 && previewOrChangeType == TypeChanging.TypeChangeMode.ChangeType) // 1st one
                        {
                            global::Utilities.MessageHelper.ShowInfo("Selected diagram: " + EaIntegration.SelectionHelper.SelectedDiagram.Name, true, false);
                        }
                    }
                }
                else if (rbScope_SelectedPackages.Checked) // Package
                {
                    if (EaIntegration.SelectionHelper.SelectedPackage == null) { return new List<int>(); }
                    // cbFullHierarchy decides whether diagrams in nested packages are included
                    // along with the selected package's own.
                    packagesInScope = App.DiagramMaintenance.DiagramQueries.GetDiagramIdsInPackage(currentType, EaIntegration.SelectionHelper.SelectedPackage.PackageID, cbFullHierarchy.Checked);
                }
                else if (rbScope_Repository.Checked) // Repository
                {
                    packagesInScope = App.DiagramMaintenance.DiagramQueries.GetDiagramIdsByItemType(currentType);
                }
            }

            return packagesInScope;
        }

        private void ShowNoDiagramMessage()
        {
            global::Utilities.MessageHelper.ShowInfo("Your current selection does not return any diagram." + "\r\n" + "There is no diagram to be changed.", true, false);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btUseSelectedAsCurrentDiagramType;
        private System.Windows.Forms.GroupBox gbCurrentItemType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbCurrentDetailedTypeName;
        private System.Windows.Forms.Button btChangeType;
        private System.Windows.Forms.GroupBox gbNewItemType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbNewDetailedTypeName;
        private System.Windows.Forms.Button btUseSelectedAsNewDiagramType;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btSwapCurrentForNewDiagramType;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rbScope_SelectedDiagrams;
        private System.Windows.Forms.RadioButton rbScope_Repository;
        private System.Windows.Forms.ComboBox cmbCurrentFriendlyDiagramType;
        private System.Windows.Forms.ComboBox cmbNewFriendlyDiagramType;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbPrompt;
        private System.Windows.Forms.CheckBox cbFullHierarchy;
        private System.Windows.Forms.CheckBox cbAskConfirmation;
        private System.Windows.Forms.Label lbTitleForAdministratorsOnly;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.CheckBox cbIncudeConfigurationItems;
        private System.Windows.Forms.Panel pnIncudeConfigurationItems;
        private System.Windows.Forms.Label lbNeedLicenceToChangeToThisType;
        private System.Windows.Forms.GroupBox gbConstraints;
        private System.Windows.Forms.GroupBox gbSourceElementType;
        private System.Windows.Forms.ComboBox cmbFriendlyParentElementType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbDetailedParentElementTypeName;
        private System.Windows.Forms.Button btUseSelectedAsParentElementType;
        private System.Windows.Forms.RadioButton rbScope_SelectedPackages;
        private System.Windows.Forms.Button btListOfDiagramStereotypes;
        private System.Windows.Forms.Button btPreview;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip2;

        /// <summary>
        /// Disposes the designer container, which owns both tooltips, then lets the base Form
        /// release its handle and child controls.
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
        /// Builds and lays out every control and wires the event handlers. The defaults are the
        /// selected-diagram scope, confirmation on, the repository scope and Swap disabled, and a
        /// fixed-size dialog that stays on top.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeDiagramTypeForm));
            this.btUseSelectedAsCurrentDiagramType = new System.Windows.Forms.Button();
            this.gbCurrentItemType = new System.Windows.Forms.GroupBox();
            this.cmbCurrentFriendlyDiagramType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbCurrentDetailedTypeName = new System.Windows.Forms.TextBox();
            this.btChangeType = new System.Windows.Forms.Button();
            this.gbNewItemType = new System.Windows.Forms.GroupBox();
            this.lbNeedLicenceToChangeToThisType = new System.Windows.Forms.Label();
            this.cmbNewFriendlyDiagramType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbNewDetailedTypeName = new System.Windows.Forms.TextBox();
            this.btUseSelectedAsNewDiagramType = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btSwapCurrentForNewDiagramType = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btPreview = new System.Windows.Forms.Button();
            this.rbScope_SelectedPackages = new System.Windows.Forms.RadioButton();
            this.pnIncudeConfigurationItems = new System.Windows.Forms.Panel();
            this.cbIncudeConfigurationItems = new System.Windows.Forms.CheckBox();
            this.lbStatus = new System.Windows.Forms.Label();
            this.cbAskConfirmation = new System.Windows.Forms.CheckBox();
            this.lbTitleForAdministratorsOnly = new System.Windows.Forms.Label();
            this.rbScope_Repository = new System.Windows.Forms.RadioButton();
            this.cbFullHierarchy = new System.Windows.Forms.CheckBox();
            this.rbScope_SelectedDiagrams = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbConstraints = new System.Windows.Forms.GroupBox();
            this.gbSourceElementType = new System.Windows.Forms.GroupBox();
            this.cmbFriendlyParentElementType = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbDetailedParentElementTypeName = new System.Windows.Forms.TextBox();
            this.btUseSelectedAsParentElementType = new System.Windows.Forms.Button();
            this.lbPrompt = new System.Windows.Forms.Label();
            this.btListOfDiagramStereotypes = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.gbCurrentItemType.SuspendLayout();
            this.gbNewItemType.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.pnIncudeConfigurationItems.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbConstraints.SuspendLayout();
            this.gbSourceElementType.SuspendLayout();
            this.SuspendLayout();
            // 
            // btUseSelectedAsCurrentDiagramType
            // 
            this.btUseSelectedAsCurrentDiagramType.Location = new System.Drawing.Point(16, 162);
            this.btUseSelectedAsCurrentDiagramType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseSelectedAsCurrentDiagramType.Name = "btUseSelectedAsCurrentDiagramType";
            this.btUseSelectedAsCurrentDiagramType.Size = new System.Drawing.Size(525, 50);
            this.btUseSelectedAsCurrentDiagramType.TabIndex = 10;
            this.btUseSelectedAsCurrentDiagramType.Text = "Use Type of Selected Diagram";
            this.btUseSelectedAsCurrentDiagramType.UseVisualStyleBackColor = true;
            this.btUseSelectedAsCurrentDiagramType.Click += new System.EventHandler(this.btUseSelectedAsCurrentDiagramType_Click);
            // 
            // gbCurrentItemType
            // 
            this.gbCurrentItemType.BackColor = System.Drawing.Color.AntiqueWhite;
            this.gbCurrentItemType.Controls.Add(this.cmbCurrentFriendlyDiagramType);
            this.gbCurrentItemType.Controls.Add(this.label2);
            this.gbCurrentItemType.Controls.Add(this.tbCurrentDetailedTypeName);
            this.gbCurrentItemType.Controls.Add(this.btUseSelectedAsCurrentDiagramType);
            this.gbCurrentItemType.Location = new System.Drawing.Point(18, 18);
            this.gbCurrentItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbCurrentItemType.Name = "gbCurrentItemType";
            this.gbCurrentItemType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbCurrentItemType.Size = new System.Drawing.Size(560, 232);
            this.gbCurrentItemType.TabIndex = 1;
            this.gbCurrentItemType.TabStop = false;
            this.gbCurrentItemType.Text = "Current Diagram Type";
            this.toolTip1.SetToolTip(this.gbCurrentItemType, "Only diagrams of this type will be assigned a new type");
            // 
            // cmbCurrentFriendlyDiagramType
            // 
            this.cmbCurrentFriendlyDiagramType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCurrentFriendlyDiagramType.FormattingEnabled = true;
            this.cmbCurrentFriendlyDiagramType.Location = new System.Drawing.Point(16, 36);
            this.cmbCurrentFriendlyDiagramType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbCurrentFriendlyDiagramType.Name = "cmbCurrentFriendlyDiagramType";
            this.cmbCurrentFriendlyDiagramType.Size = new System.Drawing.Size(525, 28);
            this.cmbCurrentFriendlyDiagramType.TabIndex = 31;
            this.cmbCurrentFriendlyDiagramType.SelectedValueChanged += new System.EventHandler(this.cmbCurrentFriendlyDiagramType_SelectedValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 84);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(163, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Current Detailed Type";
            // 
            // tbCurrentDetailedTypeName
            // 
            this.tbCurrentDetailedTypeName.BackColor = System.Drawing.Color.FloralWhite;
            this.tbCurrentDetailedTypeName.Enabled = false;
            this.tbCurrentDetailedTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbCurrentDetailedTypeName.ForeColor = System.Drawing.Color.Black;
            this.tbCurrentDetailedTypeName.Location = new System.Drawing.Point(16, 108);
            this.tbCurrentDetailedTypeName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbCurrentDetailedTypeName.Name = "tbCurrentDetailedTypeName";
            this.tbCurrentDetailedTypeName.Size = new System.Drawing.Size(525, 23);
            this.tbCurrentDetailedTypeName.TabIndex = 2;
            // 
            // btChangeType
            // 
            this.btChangeType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btChangeType.Location = new System.Drawing.Point(388, 255);
            this.btChangeType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btChangeType.Name = "btChangeType";
            this.btChangeType.Size = new System.Drawing.Size(153, 44);
            this.btChangeType.TabIndex = 24;
            this.btChangeType.Text = "Change Type";
            this.toolTip1.SetToolTip(this.btChangeType, "Update diagrams according to your search criteria and constraints");
            this.btChangeType.UseVisualStyleBackColor = true;
            this.btChangeType.Click += new System.EventHandler(this.btChangeType_Click);
            // 
            // gbNewItemType
            // 
            this.gbNewItemType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(192)))), ((int)(((byte)(180)))));
            this.gbNewItemType.Controls.Add(this.lbNeedLicenceToChangeToThisType);
            this.gbNewItemType.Controls.Add(this.cmbNewFriendlyDiagramType);
            this.gbNewItemType.Controls.Add(this.label5);
            this.gbNewItemType.Controls.Add(this.tbNewDetailedTypeName);
            this.gbNewItemType.Controls.Add(this.btUseSelectedAsNewDiagramType);
            this.gbNewItemType.Location = new System.Drawing.Point(646, 18);
            this.gbNewItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbNewItemType.Name = "gbNewItemType";
            this.gbNewItemType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbNewItemType.Size = new System.Drawing.Size(560, 232);
            this.gbNewItemType.TabIndex = 4;
            this.gbNewItemType.TabStop = false;
            this.gbNewItemType.Text = "New Diagram Type";
            this.toolTip1.SetToolTip(this.gbNewItemType, "Selected diagrams will be assigned this new type");
            // 
            // lbNeedLicenceToChangeToThisType
            // 
            this.lbNeedLicenceToChangeToThisType.AutoSize = true;
            this.lbNeedLicenceToChangeToThisType.ForeColor = System.Drawing.Color.Red;
            this.lbNeedLicenceToChangeToThisType.Location = new System.Drawing.Point(23, 133);
            this.lbNeedLicenceToChangeToThisType.Name = "lbNeedLicenceToChangeToThisType";
            this.lbNeedLicenceToChangeToThisType.Size = new System.Drawing.Size(365, 20);
            this.lbNeedLicenceToChangeToThisType.TabIndex = 89;
            this.lbNeedLicenceToChangeToThisType.Text = "A license is required to perform this type of change";
            // 
            // cmbNewFriendlyDiagramType
            // 
            this.cmbNewFriendlyDiagramType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNewFriendlyDiagramType.FormattingEnabled = true;
            this.cmbNewFriendlyDiagramType.Location = new System.Drawing.Point(16, 36);
            this.cmbNewFriendlyDiagramType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbNewFriendlyDiagramType.Name = "cmbNewFriendlyDiagramType";
            this.cmbNewFriendlyDiagramType.Size = new System.Drawing.Size(525, 28);
            this.cmbNewFriendlyDiagramType.TabIndex = 32;
            this.cmbNewFriendlyDiagramType.SelectedValueChanged += new System.EventHandler(this.cmbNewFriendlyDiagramType_SelectedValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(141, 20);
            this.label5.TabIndex = 3;
            this.label5.Text = "New Detailed Type";
            // 
            // tbNewDetailedTypeName
            // 
            this.tbNewDetailedTypeName.BackColor = System.Drawing.Color.Honeydew;
            this.tbNewDetailedTypeName.Enabled = false;
            this.tbNewDetailedTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbNewDetailedTypeName.ForeColor = System.Drawing.Color.Black;
            this.tbNewDetailedTypeName.Location = new System.Drawing.Point(16, 108);
            this.tbNewDetailedTypeName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbNewDetailedTypeName.Name = "tbNewDetailedTypeName";
            this.tbNewDetailedTypeName.Size = new System.Drawing.Size(525, 23);
            this.tbNewDetailedTypeName.TabIndex = 2;
            // 
            // btUseSelectedAsNewDiagramType
            // 
            this.btUseSelectedAsNewDiagramType.Location = new System.Drawing.Point(16, 162);
            this.btUseSelectedAsNewDiagramType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseSelectedAsNewDiagramType.Name = "btUseSelectedAsNewDiagramType";
            this.btUseSelectedAsNewDiagramType.Size = new System.Drawing.Size(525, 50);
            this.btUseSelectedAsNewDiagramType.TabIndex = 30;
            this.btUseSelectedAsNewDiagramType.Text = "Use Type of Selected Diagram";
            this.btUseSelectedAsNewDiagramType.UseVisualStyleBackColor = true;
            this.btUseSelectedAsNewDiagramType.Click += new System.EventHandler(this.btUseSelectedAsNewDiagramType_Click);
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(1256, 562);
            this.btClose.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(98, 50);
            this.btClose.TabIndex = 60;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(1256, 491);
            this.btHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(98, 50);
            this.btHelp.TabIndex = 50;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btSwapCurrentForNewDiagramType
            // 
            this.btSwapCurrentForNewDiagramType.Enabled = false;
            this.btSwapCurrentForNewDiagramType.Location = new System.Drawing.Point(580, 18);
            this.btSwapCurrentForNewDiagramType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSwapCurrentForNewDiagramType.Name = "btSwapCurrentForNewDiagramType";
            this.btSwapCurrentForNewDiagramType.Size = new System.Drawing.Size(64, 32);
            this.btSwapCurrentForNewDiagramType.TabIndex = 45;
            this.btSwapCurrentForNewDiagramType.Text = "Swap";
            this.btSwapCurrentForNewDiagramType.UseVisualStyleBackColor = true;
            this.btSwapCurrentForNewDiagramType.Click += new System.EventHandler(this.btSwapCurrentForNewDiagramType_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.AntiqueWhite;
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.btPreview);
            this.groupBox3.Controls.Add(this.rbScope_SelectedPackages);
            this.groupBox3.Controls.Add(this.pnIncudeConfigurationItems);
            this.groupBox3.Controls.Add(this.lbStatus);
            this.groupBox3.Controls.Add(this.cbAskConfirmation);
            this.groupBox3.Controls.Add(this.lbTitleForAdministratorsOnly);
            this.groupBox3.Controls.Add(this.rbScope_Repository);
            this.groupBox3.Controls.Add(this.cbFullHierarchy);
            this.groupBox3.Controls.Add(this.rbScope_SelectedDiagrams);
            this.groupBox3.Controls.Add(this.btChangeType);
            this.groupBox3.Location = new System.Drawing.Point(646, 268);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox3.Size = new System.Drawing.Size(560, 313);
            this.groupBox3.TabIndex = 22;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Scope: Where to search for Diagrams with type matching Current Type?";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(177, 82);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 20);
            this.label1.TabIndex = 35;
            this.label1.Text = "=====>";
            // 
            // btPreview
            // 
            this.btPreview.Location = new System.Drawing.Point(269, 225);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(98, 74);
            this.btPreview.TabIndex = 34;
            this.btPreview.Text = "Preview Changes";
            this.toolTip1.SetToolTip(this.btPreview, "Click to check locks and see a preview of the changes");
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // rbScope_SelectedPackages
            // 
            this.rbScope_SelectedPackages.AutoSize = true;
            this.rbScope_SelectedPackages.Location = new System.Drawing.Point(16, 80);
            this.rbScope_SelectedPackages.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbScope_SelectedPackages.Name = "rbScope_SelectedPackages";
            this.rbScope_SelectedPackages.Size = new System.Drawing.Size(162, 24);
            this.rbScope_SelectedPackages.TabIndex = 33;
            this.rbScope_SelectedPackages.Text = "Selected package";
            this.toolTip1.SetToolTip(this.rbScope_SelectedPackages, "Update diagrams in the currently selected package, if one is selected");
            this.rbScope_SelectedPackages.UseVisualStyleBackColor = true;
            // 
            // pnIncudeConfigurationItems
            // 
            this.pnIncudeConfigurationItems.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnIncudeConfigurationItems.Controls.Add(this.cbIncudeConfigurationItems);
            this.pnIncudeConfigurationItems.Location = new System.Drawing.Point(231, 148);
            this.pnIncudeConfigurationItems.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnIncudeConfigurationItems.Name = "pnIncudeConfigurationItems";
            this.pnIncudeConfigurationItems.Size = new System.Drawing.Size(285, 45);
            this.pnIncudeConfigurationItems.TabIndex = 32;
            // 
            // cbIncudeConfigurationItems
            // 
            this.cbIncudeConfigurationItems.AutoSize = true;
            this.cbIncudeConfigurationItems.ForeColor = System.Drawing.Color.DarkRed;
            this.cbIncudeConfigurationItems.Location = new System.Drawing.Point(15, 13);
            this.cbIncudeConfigurationItems.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbIncudeConfigurationItems.Name = "cbIncudeConfigurationItems";
            this.cbIncudeConfigurationItems.Size = new System.Drawing.Size(258, 24);
            this.cbIncudeConfigurationItems.TabIndex = 31;
            this.cbIncudeConfigurationItems.Text = "Include Configuration Diagrams";
            this.toolTip1.SetToolTip(this.cbIncudeConfigurationItems, "Include diagrams from the configuration package in your search");
            this.cbIncudeConfigurationItems.UseVisualStyleBackColor = true;
            // 
            // lbStatus
            // 
            this.lbStatus.AutoSize = true;
            this.lbStatus.Location = new System.Drawing.Point(16, 279);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(18, 20);
            this.lbStatus.TabIndex = 30;
            this.lbStatus.Text = " -";
            // 
            // cbAskConfirmation
            // 
            this.cbAskConfirmation.AutoSize = true;
            this.cbAskConfirmation.Checked = true;
            this.cbAskConfirmation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAskConfirmation.Location = new System.Drawing.Point(388, 225);
            this.cbAskConfirmation.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbAskConfirmation.Name = "cbAskConfirmation";
            this.cbAskConfirmation.Size = new System.Drawing.Size(153, 24);
            this.cbAskConfirmation.TabIndex = 29;
            this.cbAskConfirmation.Text = "Ask confirmation";
            this.cbAskConfirmation.UseVisualStyleBackColor = true;
            // 
            // lbTitleForAdministratorsOnly
            // 
            this.lbTitleForAdministratorsOnly.AutoSize = true;
            this.lbTitleForAdministratorsOnly.Enabled = false;
            this.lbTitleForAdministratorsOnly.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTitleForAdministratorsOnly.ForeColor = System.Drawing.Color.DarkRed;
            this.lbTitleForAdministratorsOnly.Location = new System.Drawing.Point(8, 125);
            this.lbTitleForAdministratorsOnly.Name = "lbTitleForAdministratorsOnly";
            this.lbTitleForAdministratorsOnly.Size = new System.Drawing.Size(194, 20);
            this.lbTitleForAdministratorsOnly.TabIndex = 28;
            this.lbTitleForAdministratorsOnly.Text = "For Administrators only";
            // 
            // rbScope_Repository
            // 
            this.rbScope_Repository.AutoSize = true;
            this.rbScope_Repository.Enabled = false;
            this.rbScope_Repository.ForeColor = System.Drawing.Color.DarkRed;
            this.rbScope_Repository.Location = new System.Drawing.Point(16, 160);
            this.rbScope_Repository.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbScope_Repository.Name = "rbScope_Repository";
            this.rbScope_Repository.Size = new System.Drawing.Size(209, 24);
            this.rbScope_Repository.TabIndex = 0;
            this.rbScope_Repository.Text = "All diagrams in repository";
            this.toolTip1.SetToolTip(this.rbScope_Repository, "Update all diagrams in the repository adhering to the given selection criteria");
            this.rbScope_Repository.UseVisualStyleBackColor = true;
            this.rbScope_Repository.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rbScope_MouseClick);
            // 
            // cbFullHierarchy
            // 
            this.cbFullHierarchy.AutoSize = true;
            this.cbFullHierarchy.Location = new System.Drawing.Point(246, 82);
            this.cbFullHierarchy.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbFullHierarchy.Name = "cbFullHierarchy";
            this.cbFullHierarchy.Size = new System.Drawing.Size(197, 24);
            this.cbFullHierarchy.TabIndex = 26;
            this.cbFullHierarchy.Text = "Full Package Hierarchy";
            this.cbFullHierarchy.UseVisualStyleBackColor = true;
            this.cbFullHierarchy.CheckedChanged += new System.EventHandler(this.cbFullHierarchy_CheckedChanged);
            // 
            // rbScope_SelectedDiagrams
            // 
            this.rbScope_SelectedDiagrams.AutoSize = true;
            this.rbScope_SelectedDiagrams.Checked = true;
            this.rbScope_SelectedDiagrams.Location = new System.Drawing.Point(16, 41);
            this.rbScope_SelectedDiagrams.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbScope_SelectedDiagrams.Name = "rbScope_SelectedDiagrams";
            this.rbScope_SelectedDiagrams.Size = new System.Drawing.Size(158, 24);
            this.rbScope_SelectedDiagrams.TabIndex = 2;
            this.rbScope_SelectedDiagrams.TabStop = true;
            this.rbScope_SelectedDiagrams.Text = "Selected diagram";
            this.toolTip1.SetToolTip(this.rbScope_SelectedDiagrams, "Update only the diagram that is currently selected, if one is selected");
            this.rbScope_SelectedDiagrams.UseVisualStyleBackColor = true;
            this.rbScope_SelectedDiagrams.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rbScope_MouseClick);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this.gbConstraints);
            this.panel1.Controls.Add(this.lbPrompt);
            this.panel1.Controls.Add(this.gbNewItemType);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.btSwapCurrentForNewDiagramType);
            this.panel1.Controls.Add(this.gbCurrentItemType);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1225, 600);
            this.panel1.TabIndex = 62;
            // 
            // gbConstraints
            // 
            this.gbConstraints.BackColor = System.Drawing.Color.Gainsboro;
            this.gbConstraints.Controls.Add(this.gbSourceElementType);
            this.gbConstraints.Location = new System.Drawing.Point(18, 332);
            this.gbConstraints.Name = "gbConstraints";
            this.gbConstraints.Size = new System.Drawing.Size(560, 249);
            this.gbConstraints.TabIndex = 89;
            this.gbConstraints.TabStop = false;
            this.gbConstraints.Text = "Additional Diagram Selection Constraints";
            this.toolTip2.SetToolTip(this.gbConstraints, "Limit the search for diagrams to those that have a specific type of parent element");
            // 
            // gbSourceElementType
            // 
            this.gbSourceElementType.BackColor = System.Drawing.Color.DimGray;
            this.gbSourceElementType.Controls.Add(this.cmbFriendlyParentElementType);
            this.gbSourceElementType.Controls.Add(this.label6);
            this.gbSourceElementType.Controls.Add(this.tbDetailedParentElementTypeName);
            this.gbSourceElementType.Controls.Add(this.btUseSelectedAsParentElementType);
            this.gbSourceElementType.ForeColor = System.Drawing.Color.White;
            this.gbSourceElementType.Location = new System.Drawing.Point(18, 36);
            this.gbSourceElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbSourceElementType.Name = "gbSourceElementType";
            this.gbSourceElementType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbSourceElementType.Size = new System.Drawing.Size(522, 190);
            this.gbSourceElementType.TabIndex = 46;
            this.gbSourceElementType.TabStop = false;
            this.gbSourceElementType.Text = "Parent Element Type";
            // 
            // cmbFriendlyParentElementType
            // 
            this.cmbFriendlyParentElementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFriendlyParentElementType.FormattingEnabled = true;
            this.cmbFriendlyParentElementType.Location = new System.Drawing.Point(16, 28);
            this.cmbFriendlyParentElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbFriendlyParentElementType.Name = "cmbFriendlyParentElementType";
            this.cmbFriendlyParentElementType.Size = new System.Drawing.Size(483, 28);
            this.cmbFriendlyParentElementType.TabIndex = 31;
            this.cmbFriendlyParentElementType.SelectedValueChanged += new System.EventHandler(this.cmbFriendlyParentElementType_SelectedValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(16, 70);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(220, 20);
            this.label6.TabIndex = 3;
            this.label6.Text = "Detailed Parent Element Type";
            // 
            // tbDetailedParentElementTypeName
            // 
            this.tbDetailedParentElementTypeName.BackColor = System.Drawing.SystemColors.Window;
            this.tbDetailedParentElementTypeName.Enabled = false;
            this.tbDetailedParentElementTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbDetailedParentElementTypeName.ForeColor = System.Drawing.Color.Black;
            this.tbDetailedParentElementTypeName.Location = new System.Drawing.Point(16, 94);
            this.tbDetailedParentElementTypeName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbDetailedParentElementTypeName.Name = "tbDetailedParentElementTypeName";
            this.tbDetailedParentElementTypeName.Size = new System.Drawing.Size(483, 23);
            this.tbDetailedParentElementTypeName.TabIndex = 2;
            // 
            // btUseSelectedAsParentElementType
            // 
            this.btUseSelectedAsParentElementType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btUseSelectedAsParentElementType.Location = new System.Drawing.Point(16, 135);
            this.btUseSelectedAsParentElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseSelectedAsParentElementType.Name = "btUseSelectedAsParentElementType";
            this.btUseSelectedAsParentElementType.Size = new System.Drawing.Size(483, 37);
            this.btUseSelectedAsParentElementType.TabIndex = 10;
            this.btUseSelectedAsParentElementType.Text = "Use Type of Selected Element";
            this.btUseSelectedAsParentElementType.UseVisualStyleBackColor = true;
            this.btUseSelectedAsParentElementType.Click += new System.EventHandler(this.btUseSelectedAsParentElementType_Click);
            // 
            // lbPrompt
            // 
            this.lbPrompt.AutoSize = true;
            this.lbPrompt.Location = new System.Drawing.Point(14, 282);
            this.lbPrompt.MinimumSize = new System.Drawing.Size(477, 20);
            this.lbPrompt.Name = "lbPrompt";
            this.lbPrompt.Size = new System.Drawing.Size(477, 20);
            this.lbPrompt.TabIndex = 88;
            this.lbPrompt.Text = "-";
            this.lbPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btListOfDiagramStereotypes
            // 
            this.btListOfDiagramStereotypes.Location = new System.Drawing.Point(1256, 12);
            this.btListOfDiagramStereotypes.Name = "btListOfDiagramStereotypes";
            this.btListOfDiagramStereotypes.Size = new System.Drawing.Size(98, 110);
            this.btListOfDiagramStereotypes.TabIndex = 63;
            this.btListOfDiagramStereotypes.Text = "Generate List Of Diagram Types";
            this.toolTip1.SetToolTip(this.btListOfDiagramStereotypes, "Show available diagram types for the current modeling language");
            this.btListOfDiagramStereotypes.UseVisualStyleBackColor = true;
            this.btListOfDiagramStereotypes.Click += new System.EventHandler(this.btListOfDiagramStereotypes_Click);
            // 
            // ChangeDiagramTypeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1369, 625);
            this.Controls.Add(this.btListOfDiagramStereotypes);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btHelp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "ChangeDiagramTypeForm";
            this.Text = "Change Diagram Type";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChangeDiagramTypeForm_FormClosing);
            this.gbCurrentItemType.ResumeLayout(false);
            this.gbCurrentItemType.PerformLayout();
            this.gbNewItemType.ResumeLayout(false);
            this.gbNewItemType.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.pnIncudeConfigurationItems.ResumeLayout(false);
            this.pnIncudeConfigurationItems.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.gbConstraints.ResumeLayout(false);
            this.gbSourceElementType.ResumeLayout(false);
            this.gbSourceElementType.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
