/*
 * Runs a dialog that changes the type of connectors in the modeling repository. The user picks a
 * current connector type, a new type, optional source and target element types and a scope, then
 * previews or applies the change. Four fields hold the chosen types; combo handlers, "use
 * selected" buttons and swap buttons write them. ShowDetailedModelingTypeName echoes each type
 * into a read-only box and, by default, calls RefreshControls and UpdateUI to recompute which
 * buttons are enabled. ShowIfNotOpen builds the form, InitializeForm fills the combos and seeds
 * the types from the current selection, and only then is the form shown. DoChangeType gathers
 * connector IDs for the scope, runs one change per ID, then refreshes diagrams and menus.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using App.DiagramMaintenance;
using Configuration;
using EaIntegration;
using GuidanceTopics;
using Hierarchy;
using Norvimex.Utilities;
using NorvimexFeatures;
using Security;
using TypeChanging;
using Utilities;

namespace Norvimex.ModelingLanguage.ChangeType
{
    /// <summary>
    /// Implements EventProcessor.IEAObserver so the hub registered in the constructor can call the
    /// three Update...Details methods.
    /// </summary>
    public class ChangeConnectorTypeForm : Form, EventProcessor.IEAObserver
    {
        /// <summary>
        /// Prompt written to lbPrompt at start and whenever UpdateUI finds the change button
        /// disabled; UpdateUI blanks it once the button is enabled.
        /// </summary>
        private const string msgSelectTheAppropriate = "Please select the current type, the new type, and the set of connectors to be changed.";

        /// <summary>
        /// Chosen current and new connector types, null until picked. Both must be non-null for the
        /// swap and change buttons to be enabled. DoChangeType passes the current type to every
        /// query as the match filter and the new type to each DoOneChange.
        /// </summary>
        private ConnectorCatalog.ConnectorModelingItemType typeForCurrentConnectorType, typeForNewConnectorType;
        /// <summary>
        /// Optional element types for the connector's source and target ends. They are passed to
        /// the diagram and repository queries, and GetElementsFromCurrentSelection uses them to
        /// collect selected elements. The Clear button resets both to null.
        /// </summary>
        private ModelingItemType2 typeForCurrentSourceElementType, typeForCurrentTargetElementType;


        /// <summary>
        /// Casts the shared LicenseManagerBase singleton on each access; the cast throws
        /// InvalidCastException if the instance is not an EaLicenseManager.
        /// </summary>
        private EaLicenseManager myChangeConnectorTypeEditionLimiter
        {
            get
            {
                return (EaLicenseManager)LicenseManagerBase.Instance;
            }
        }

        /// <summary>
        /// Keeps to one open instance: Application.OpenForms is indexed by the form's Name, which
        /// InitializeComponent sets to "ChangeConnectorTypeForm". Returns true only when a new form
        /// was initialized and shown. Returns false when one is already open or initialization
        /// reports failure.
        /// </summary>
        internal static bool ShowIfNotOpen()
        {
            if (Application.OpenForms["ChangeConnectorTypeForm"] == null)
            {
                ChangeConnectorTypeForm newForm = new ChangeConnectorTypeForm();

                if (!InitializeForm(newForm))
                {
                    return false;
                }

                // Show is modeless, so this returns while the dialog stays open; the open form is
                // what makes later calls return false.
                newForm.Show();

                return true;
            }

            return false;
        }


        public ChangeConnectorTypeForm()
        {
            InitializeComponent();

            // Paired with RemoveObserver in FormClosing; without that, the hub would keep a
            // reference to the closed form.
            ElementObserverHub.Instance.AddObserver(this);
        }

        /// <summary>
        /// Runs on every close, including the Close button, so the hub drops this form before it
        /// goes away.
        /// </summary>
        private void ChangeConnectorTypeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ElementObserverHub.Instance.RemoveObserver(this);
        }



        /// <summary>
        /// Prepares a freshly built form before it is shown. It fills the two connector combos from
        /// the connector dictionary and the two element combos from the element map, each element
        /// combo starting with "Any". It then seeds the current connector type and both end types
        /// from the connector selected in the repository. Each non-null
        /// ShowDetailedModelingTypeName call here refreshes the UI, so button states are already
        /// computed when the form appears.
        /// </summary>
        internal static bool InitializeForm(ChangeConnectorTypeForm newForm)
        {
            newForm.FillFriendlyConnectorTypeListForComboBox(newForm.cmbCurrentFriendlyConnectorType);
            newForm.FillFriendlyConnectorTypeListForComboBox(newForm.cmbNewFriendlyConnectorType);

            newForm.FillFriendlyElementTypeListForComboBox(newForm.cmbFriendlySourceElementType, ConnectorEndSide.Source);
            newForm.FillFriendlyElementTypeListForComboBox(newForm.cmbFriendlyTargetElementType, ConnectorEndSide.Target);

            newForm.lbPrompt.Text = msgSelectTheAppropriate;

            //Select selected connector as "Current" connector type
            EA.Connector localConnector = SelectionHelper.GetConnectorEndpoints(out EA.Element sourceElement, out EA.Element targetElement);
            // When this yields null, the end types are not taken from the endpoints and stay null,
            // so the two calls below clear their text boxes.
            newForm.typeForCurrentConnectorType = ConnectorCatalog.ConnectorModelingItemType.FromConnector(localConnector);
            if (newForm.typeForCurrentConnectorType != null)
            {
                newForm.ShowDetailedModelingTypeName(newForm.typeForCurrentConnectorType, newForm.tbCurrentDetailedTypeName);

                newForm.typeForCurrentSourceElementType = new ModelingItemType2(sourceElement);
                newForm.typeForCurrentTargetElementType = new ModelingItemType2(targetElement);


            }
            newForm.ShowDetailedModelingTypeName(newForm.typeForCurrentSourceElementType, newForm.tbDetailedSourceElementTypeName);
            newForm.ShowDetailedModelingTypeName(newForm.typeForCurrentTargetElementType, newForm.tbDetailedTargetElementTypeName);

            if (newForm.typeForCurrentConnectorType != null)
            {
                // Connector combos are positioned with -1 and element combos with 0; the element
                // combos differ in having "Any" as item 0.
                newForm.typeForCurrentConnectorType.SetStereotypeComboBoxIndex(newForm.cmbCurrentFriendlyConnectorType, -1);
            }
            if (newForm.typeForCurrentSourceElementType != null)
            {
                newForm.typeForCurrentSourceElementType.SetStereotypeComboBoxIndex(newForm.cmbFriendlySourceElementType, 0);
            }
            if (newForm.typeForCurrentTargetElementType != null)
            {
                newForm.typeForCurrentTargetElementType.SetStereotypeComboBoxIndex(newForm.cmbFriendlyTargetElementType, 0);
            }

            // Only administrators get the repository-wide scope and the option to include
            // configuration connectors; for everyone else EnableUseConfigelementToggle(false)
            // disables them.
            newForm.EnableUseConfigelementToggle(PermissionChecker.IsAdministrator());

            // ShowDetailedModelingTypeName refreshes nothing when given null. So with no selected
            // connector, this is the only license check that runs on btChangeType before the form
            // opens.
            newForm.UpdateChangeTypeStatusForDetailsInputs();

            return true;
        }

        /// <summary>
        /// One switch for the admin-only controls; the label is greyed together with the controls
        /// it titles.
        /// </summary>
        private void EnableUseConfigelementToggle(bool bEnable)
        {
            lbTitleForAdministratorsOnly.Enabled = bEnable;
            
            rbScope_Repository.Enabled = bEnable;
            cbIncudeConfigurationItems.Enabled = bEnable;
        }

        /// <summary>
        /// Adds one display name per dictionary key. It skips empty keys and keys that
        /// StereotypeMatcher.EndsWithIgnoreCase matches against
        /// LanguageConstants.TabularAndCalculationStereotypes. Names keep dictionary order and are
        /// not de-duplicated, so two keys with the same text after the prefix appear twice.
        /// </summary>
        private void FillFriendlyConnectorTypeListForComboBox(ComboBox ModelingItemTypeCombo)
        {
            //Create friendly connector types objects from the modeling language, and populate
            //the related combo box
            foreach (KeyValuePair<string, string> keyValPairForItem in ConnectorTypeResolver.typesDictionary)
            {
                string requirementKey = keyValPairForItem.Key;
                if ((!(string.IsNullOrEmpty(requirementKey))) && (!StereotypeMatcher.EndsWithIgnoreCase(requirementKey, LanguageConstants.TabularAndCalculationStereotypes)))
                {
                    //Strip the prefix at the beginning
                    string friendlyConnectorType = StereotypeMatcher.InsertSpaceBeforeUpperCase(requirementKey.Substring(5));
                    ModelingItemTypeCombo.Items.Add(friendlyConnectorType);
                }
            }

        }

        /// <summary>
        /// Same filtering as the connector version, but over ConnectorTypeMap.StereotypeHelper and
        /// with "Any" added first so index 0 is "Any". The swap and clear handlers rely on that
        /// when they set SelectedIndex to 0.
        /// </summary>
        private void FillFriendlyElementTypeListForComboBox(ComboBox ModelingItemTypeCombo, ConnectorEndSide connectorEndSide)
        {
            ConnectorTypeMap requirementsDictionary;

            //Create friendly types objects from the modeling language, and populate
            //the related combo box

            requirementsDictionary = ConnectorTypeMap.StereotypeHelper;

            ModelingItemTypeCombo.Items.Add((string)"Any");

            foreach (KeyValuePair<string, string> keyValPairForItem in requirementsDictionary)
            {
                string requirementKey = keyValPairForItem.Key;
                if ((!(string.IsNullOrEmpty(requirementKey))) && (!StereotypeMatcher.EndsWithIgnoreCase(requirementKey, LanguageConstants.TabularAndCalculationStereotypes)))
                {
                    //Strip the prefix at the beginning
                    string friendlyConnectorType = StereotypeMatcher.InsertSpaceBeforeUpperCase(requirementKey.Substring(5));
                    ModelingItemTypeCombo.Items.Add(friendlyConnectorType);
                }
            }
        }




        /// <summary>
        /// Recomputes visibility and enablement from the scope radios, the reverse checkbox and the
        /// two connector types, then lets the license check have the last word on btChangeType.
        /// Clearing lbStatus here also wipes the status DoChangeType writes, since DoChangeType
        /// ends by calling this method.
        /// </summary>
        private void UpdateUI()
        {
            lbStatus.Text = "";

            bool bDone = false;


            // The configuration-connector option is hidden for the active-diagram scope, because
            // DoChangeType handles that scope without IdentifyConfigPackages.
            pnIncudeConfigurationItems.Visible = !(rbScope_ActiveDiagram.Checked);

            

            // Repository scope forces confirmation on and locks the checkbox, so a repository-wide
            // change asks for confirmation once UpdateUI has run with that scope.
            if (rbScope_Repository.Checked == true)
            {
                cbAskConfirmation.Checked = true;
            }
            cbAskConfirmation.Enabled = !(rbScope_Repository.Checked);



            

            // Enabled when both connector types are set and either the detailed names differ or
            // the direction is reversed. Example: if current and new both show the same detailed
            // type, this is false unless Reverse is checked, in which case it is true. A null type
            // on either side gives false.
            btChangeType.Enabled = ((typeForCurrentConnectorType != null) && (typeForNewConnectorType != null) && (!bDone)
                                    && ((tbCurrentDetailedTypeName.Text.Equals(tbNewDetailedTypeName.Text) == false)
                                        || (cbReverseDirection.Checked == true))
                                     );

            if (btChangeType.Enabled == true)
            {
                lbPrompt.Text = "";
            }
            else
            {
                lbPrompt.Text = msgSelectTheAppropriate;
            }

            // Called last so a license refusal can only switch off a button the rule above turned
            // on.
            UpdateChangeTypeStatusForDetailsInputs();

        }


        /// <summary>
        /// Observer callbacks can arrive off the UI thread; Invoke re-runs the call on the form's
        /// thread and blocks until it returns.
        /// </summary>
        public void UpdateElementDetails(EA.Element element)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateElementDetails(element)));
                return;
            }
        }

        public void UpdatePackageDetails(EA.Package package)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdatePackageDetails(package)));
                return;
            }
        }

        public void UpdateConnectorDetails(EA.Connector connector)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateConnectorDetails(connector)));
                return;
            }
        }

        /// <summary>
        /// Rebuilds the current connector type from the combo text each time the selection changes;
        /// an empty text leaves the previous type in place. ShowDetailedModelingTypeName then
        /// rewrites or clears the text box and refreshes the buttons.
        /// </summary>
        private void cmbModelingType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (! string.IsNullOrEmpty(cmbCurrentFriendlyConnectorType.Text))
            {
                typeForCurrentConnectorType = ConnectorCatalog.ConnectorModelingItemType.CreateFromString(cmbCurrentFriendlyConnectorType.Text, true);
            }

            if (typeForCurrentConnectorType!=null)
                    tbCurrentDetailedTypeName.Text = "";
            ShowDetailedModelingTypeName(typeForCurrentConnectorType, tbCurrentDetailedTypeName);
        }

        /// <summary>
        /// Mirror of the current-type handler for the new connector type. The two must stay
        /// symmetric, because UpdateUI compares their detailed text boxes.
        /// </summary>
        private void cmbNewModelingType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(cmbNewFriendlyConnectorType.Text))
            {
                typeForNewConnectorType = ConnectorCatalog.ConnectorModelingItemType.CreateFromString(cmbNewFriendlyConnectorType.Text, true);
            }

            if (typeForNewConnectorType != null)
                tbNewDetailedTypeName.Text = "";
            ShowDetailedModelingTypeName(typeForNewConnectorType, tbNewDetailedTypeName);
        }

        /// <summary>
        /// Element-type combos are parsed by ModelingItemType2 instead, and the "Any" entry at
        /// index 0 is parsed like any other text.
        /// </summary>
        private void cmbModelingSourceElementType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(cmbFriendlySourceElementType.Text))
            {
                typeForCurrentSourceElementType = ModelingItemType2.GetFullyDefinedModelingTypeFromModelingTypeAndStereotypeString(cmbFriendlySourceElementType.Text, true);
            }

            if (typeForCurrentSourceElementType != null)
                tbDetailedSourceElementTypeName.Text = "";
            ShowDetailedModelingTypeName(typeForCurrentSourceElementType, tbDetailedSourceElementTypeName);
        }

        /// <summary>
        /// Target-end counterpart of the source-element combo handler.
        /// </summary>
        private void cmbModelingTargetElementType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(cmbFriendlyTargetElementType.Text))
            {
                typeForCurrentTargetElementType = ModelingItemType2.GetFullyDefinedModelingTypeFromModelingTypeAndStereotypeString(cmbFriendlyTargetElementType.Text, true);
            }

            if (typeForCurrentTargetElementType != null)
                tbDetailedTargetElementTypeName.Text = "";
            ShowDetailedModelingTypeName(typeForCurrentTargetElementType, tbDetailedTargetElementTypeName);
        }

        /// <summary>
        /// The connector swap needs both types. The element swap is enabled whenever this runs,
        /// since its handler copes with null on either side.
        /// </summary>
        internal void RefreshControls()
        {
            btSwapCurrentForNewConnectorType.Enabled = ((typeForCurrentConnectorType != null) && (typeForNewConnectorType != null));
            btSwapSourceForTargetElementType.Enabled = true;

            UpdateUI();
        }

        private void rbScope_MouseClick(object sender, MouseEventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Wired to the reverse-direction checkbox, whose state feeds the enable rule in UpdateUI.
        /// </summary>
        private void rbScope_MouseClick2(object sender, MouseEventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Takes the current connector type from the connector selected in the repository; with no
        /// selection the form is left unchanged.
        /// </summary>
        private void btUseLocalConnectorAsCurrentType_Click(object sender, EventArgs e)
        {
            EA.Connector localConnector = SelectionHelper.SelectedConnector;
            if (localConnector == null)
            {
                return;
            }

            //Get type of connector in friendly format, for instance  "Analysis Link"
            //or "Service" 
            typeForCurrentConnectorType = ConnectorCatalog.ConnectorModelingItemType.FromConnector(localConnector);
            ShowDetailedModelingTypeName(typeForCurrentConnectorType, tbCurrentDetailedTypeName);

            typeForCurrentConnectorType.SetStereotypeComboBoxIndex(cmbCurrentFriendlyConnectorType, -1);
        }

        /// <summary>
        /// Same as the current-type button, but fills the new-type field, text box and combo.
        /// </summary>
        private void btUseLocalConnectorAsNewType_Click(object sender, EventArgs e)
        {
            EA.Connector localConnector = SelectionHelper.SelectedConnector;
            if (localConnector == null)
            {
                return;
            }

            //Get type of connector in friendly format, for instance  "Analysis Link"
            //or "Service" 
            typeForNewConnectorType = ConnectorCatalog.ConnectorModelingItemType.FromConnector(localConnector);
            ShowDetailedModelingTypeName(typeForNewConnectorType, tbNewDetailedTypeName);

            typeForNewConnectorType.SetStereotypeComboBoxIndex(cmbNewFriendlyConnectorType, -1);
        }

        /// <summary>
        /// Exchanges the current and new connector types; it does nothing unless both are set,
        /// matching RefreshControls, which enables the button only then.
        /// </summary>
        private void btSwapCurrentForNewConnectorType_Click(object sender, EventArgs e)
        {
            if ((typeForCurrentConnectorType == null) || (typeForNewConnectorType == null))
            {
                return;
            }

            ConnectorCatalog.ConnectorModelingItemType swapModelingItemType = typeForCurrentConnectorType;
            typeForCurrentConnectorType = typeForNewConnectorType;
            typeForNewConnectorType = swapModelingItemType;

            // The first call skips the refresh, so UpdateUI runs once, after both boxes hold
            // swapped text. Refreshing in between would compare a swapped box against a stale one.
            ShowDetailedModelingTypeName(typeForCurrentConnectorType, tbCurrentDetailedTypeName, false);
            ShowDetailedModelingTypeName(typeForNewConnectorType, tbNewDetailedTypeName);

            typeForCurrentConnectorType.SetStereotypeComboBoxIndex(cmbCurrentFriendlyConnectorType, -1);
            typeForNewConnectorType.SetStereotypeComboBoxIndex(cmbNewFriendlyConnectorType, -1);
        }

        /// <summary>
        /// Takes the source-end type from the selected element rather than from a connector; with
        /// no selected element nothing changes.
        /// </summary>
        private void btUseLocalConnectorAsCurrentSourceElementType_Click(object sender, EventArgs e)
        {
            EA.Element localElement = SelectionHelper.SelectedElement;
            if (localElement == null)
            {
                return;
            }

            //Get type of element in friendly format
            typeForCurrentSourceElementType = ModelingItemType2.CreateFromElement(localElement);

            ShowDetailedModelingTypeName(typeForCurrentSourceElementType, tbDetailedSourceElementTypeName);

            typeForCurrentSourceElementType.SetStereotypeComboBoxIndex(cmbFriendlySourceElementType, 0);
        }

        /// <summary>
        /// Target-end counterpart of the source-element button.
        /// </summary>
        private void btUseLocalConnectorAsCurrentTargetType_Click(object sender, EventArgs e)
        {
            EA.Element localElement = SelectionHelper.SelectedElement;
            if (localElement == null)
            {
                return;
            }

            //Get type of element in friendly format
            typeForCurrentTargetElementType = ModelingItemType2.CreateFromElement(localElement);

            ShowDetailedModelingTypeName(typeForCurrentTargetElementType, tbDetailedTargetElementTypeName);

            typeForCurrentTargetElementType.SetStereotypeComboBoxIndex(cmbFriendlyTargetElementType, 0);
        }

        /// <summary>
        /// Exchanges the source and target types, either of which may be null. A null side has no
        /// type to place in its combo, so that combo goes to index 0, the "Any" entry.
        /// </summary>
        private void btSwapSourceForTargetElementType_Click(object sender, EventArgs e)
        {
            ModelingItemType2 swapModelingTypeAndStereotypeItem = typeForCurrentSourceElementType;
            typeForCurrentSourceElementType = typeForCurrentTargetElementType;
            typeForCurrentTargetElementType = swapModelingTypeAndStereotypeItem;

            ShowDetailedModelingTypeName(typeForCurrentSourceElementType, tbDetailedSourceElementTypeName, false);
            ShowDetailedModelingTypeName(typeForCurrentTargetElementType, tbDetailedTargetElementTypeName);

            if (typeForCurrentSourceElementType != null)
            {
                typeForCurrentSourceElementType.SetStereotypeComboBoxIndex(cmbFriendlySourceElementType, 0);
            }
            else
            {
                // Setting SelectedIndex raises SelectedValueChanged when the index changes, so the
                // source handler reparses "Any" and the field takes whatever that yields.
                cmbFriendlySourceElementType.SelectedIndex = 0;
            }

            if (typeForCurrentTargetElementType != null)
            {
                typeForCurrentTargetElementType.SetStereotypeComboBoxIndex(cmbFriendlyTargetElementType, 0);
                return;
            }
            cmbFriendlyTargetElementType.SelectedIndex = 0;
        }

        /// <summary>
        /// Drops both end types and shows "Any" in both combos. Because changing SelectedIndex
        /// raises SelectedValueChanged, the element handlers may then reassign the fields from the
        /// "Any" text.
        /// </summary>
        private void btClearSourceAndTargetElementConstraint_Click(object sender, EventArgs e)
        {
            typeForCurrentSourceElementType = null;
            typeForCurrentTargetElementType = null;

            ShowDetailedModelingTypeName(typeForCurrentSourceElementType, tbDetailedSourceElementTypeName);
            ShowDetailedModelingTypeName(typeForCurrentTargetElementType, tbDetailedTargetElementTypeName);

            cmbFriendlySourceElementType.SelectedIndex = 0;
            cmbFriendlyTargetElementType.SelectedIndex = 0;

        }

        /// <summary>
        /// Shows the type's combined type-and-stereotype string, or clears the box for null. Only
        /// the non-null path refreshes, so clearing a type does not by itself recompute the
        /// buttons.
        /// </summary>
        private void ShowDetailedModelingTypeName (ModelingItemType modelingItemType, TextBox tbDetailedTypeName, bool bRefreshUI = true)
        {
            if (modelingItemType == null)
            {
                tbDetailedTypeName.Text = "";
                return;
            }

            tbDetailedTypeName.Text = (string)modelingItemType.TypeAndFQStereotypeAsCombinedString;

            if (bRefreshUI)
            {
                RefreshControls();
            }
        }

        private void rbScope_SelectedConnectorOrElements_CheckedChanged(object sender, EventArgs e)
        {
            rbScope_SelectedConnectorOrElements.Checked = true;

            UpdateUI();
        }

        /// <summary>
        /// Toggling Full Package Hierarchy selects the selection scope, because only that scope
        /// reads the checkbox in DoChangeType.
        /// </summary>
        private void cbFullPackage_CheckedChanged(object sender, EventArgs e)
        {
            rbScope_SelectedConnectorOrElements.Checked = true;

            UpdateUI();
        }

        /// <summary>
        /// Preview collects connectors and runs the per-connector pass as Change Type does, but
        /// with ChangeTypeStrategy.Preview. It skips confirmation and writes a CSV of the matched
        /// connectors.
        /// </summary>
        private void btPreview_Click(object sender, EventArgs e)
        {
            DoChangeType(TypeChangeMode.Preview);
        }

        private void btChangeType_Click(object sender, EventArgs e)
        {
            DoChangeType(TypeChangeMode.ChangeType);
        }

        /// <summary>
        /// Collects connector IDs for the chosen scope and stops if there are none or the user
        /// declines. It then calls ConnectorCreator.DoOneChange on each ID. A preview may run with
        /// no new type; an actual change returns at once without one.
        /// </summary>
        private void DoChangeType(TypeChangeMode previewOrChangeType)
        {
            if ((typeForNewConnectorType == null) && (previewOrChangeType == TypeChangeMode.ChangeType))
            {
                return;
            }

            HashSet<int> hashSetOfTargetElements = new HashSet<int>(); 
            List<int> listOfConfigurationPackages = new List<int>();
            List<int> liConnectorsIdToChange = new List<int>();

            // Active diagram: visible connectors on the current diagram, filtered by the current
            // connector type and both end types.
            if (rbScope_ActiveDiagram.Checked == true)
            {
                EA.Diagram activeDiagram = RepositoryHolder.Connection.ElementRepository.GetCurrentDiagram();                

                if (activeDiagram == null)
                {
                    MessageHelper.ShowInfo("The scope was set to the active diagram, but no diagram has been selected.\r\nThere is no connector to be changed.", true, false);
                    return;
                }

                MessageHelper.SetWaitCursor(true);
                liConnectorsIdToChange = DiagramElementLoader.GetConnectorsFromActiveDiagram(activeDiagram, VisibilityFilter.Visible, typeForCurrentConnectorType, typeForCurrentSourceElementType, typeForCurrentTargetElementType);
                MessageHelper.SetWaitCursor(false);

                if (!(VerifyConnectorsCountToProceedWithUpdate(liConnectorsIdToChange.Count, previewOrChangeType)))
                {
                    return;
                }
            }
            else
            {
                if (rbScope_SelectedConnectorOrElements.Checked == true)
                {
                    MessageHelper.SetWaitCursor(true);

                    // With a connector selected, only that connector is used, and the type and end
                    // filters are not applied here; the confirmation text says so. It is added
                    // only when both endpoint elements were found.
                    EA.Connector localConnector = SelectionHelper.GetConnectorEndpoints(out EA.Element sourceElement, out EA.Element targetElement);

                    MessageHelper.SetWaitCursor(false);

                    if (localConnector != null)
                    {
                        int cId = localConnector.ConnectorID;

                        if ((sourceElement != null) && (targetElement != null))
                        {
                            liConnectorsIdToChange.Add(localConnector.ConnectorID);
                        }
                    }
                    else
                    {
                        // No connector selected: search connectors around the selected elements or
                        // packages. Declining the configuration prompt or a non-unique framework
                        // package ends the run here.
                        if (!IdentifyConfigPackages(out listOfConfigurationPackages))
                        {
                            return;
                        }

                        hashSetOfTargetElements = GetElementsFromCurrentSelection(cbFullHierarchy.Checked);

                        //Set of selected (source or target) elements
                        if ((hashSetOfTargetElements == null) || (hashSetOfTargetElements.Count == 0))
                        {
                            ShowNoConnectorMsg();
                            return;
                        }

                        // The set holds element IDs from both end-type collections; the query
                        // matches connectors against it, the three types and the configuration
                        // package list.
                        liConnectorsIdToChange = ConnectorQueries.GetListOfConnectorsMatchingSetOfGUIDs(typeForCurrentConnectorType, typeForCurrentSourceElementType , typeForCurrentTargetElementType, hashSetOfTargetElements, listOfConfigurationPackages);
                    }


                }
                else if (rbScope_Repository.Checked == true)
                {
                    // Repository scope passes the element set still empty, unlike the selection
                    // scope, which filled it from the selection.
                    MessageHelper.SetWaitCursor(true);
                    if (!(IdentifyConfigPackages(out listOfConfigurationPackages)))
                    {
                        MessageHelper.SetWaitCursor(false);
                        return;
                    }
                    liConnectorsIdToChange = ConnectorQueries.GetListOfConnectorsMatchingSetOfGUIDs(typeForCurrentConnectorType, typeForCurrentSourceElementType, typeForCurrentTargetElementType, hashSetOfTargetElements, listOfConfigurationPackages);
                    MessageHelper.SetWaitCursor(false);
                }

                // Shared by the selection and repository branches; the active-diagram branch made
                // the same check above.
                if (!(VerifyConnectorsCountToProceedWithUpdate(liConnectorsIdToChange.Count, previewOrChangeType)))
                {
                    return;
                }
            }

            if (liConnectorsIdToChange != null)
            {
                if (TypeChangeMode.ChangeType == (previewOrChangeType))
                {
                    lbStatus.Text = "Changing type of selected connectors...";
                }
                else
                {
                    lbStatus.Text = "Creating list of selected connectors...";
                }

                MessageHelper.SetWaitCursor(true);

                // Stops at the first connector DoOneChange rejects. IDs already processed keep
                // their result, and the diagram and menu refresh below is skipped.
                foreach (int connectorId in liConnectorsIdToChange)
                {
                    ChangeTypeStrategy changeTypeStrategy = (previewOrChangeType == TypeChangeMode.Preview) ? ChangeTypeStrategy.Preview : ChangeTypeStrategy.Update;

                    if (!(ConnectorCreator.DoOneChange(connectorId, typeForNewConnectorType, cbReverseDirection.Checked, changeTypeStrategy)))
                    {
                        MessageHelper.SetWaitCursor(false);
                        return;
                    }
                }

                // Only a preview writes a file, and an empty preview message writes nothing.
                if (TypeChangeMode.Preview == (previewOrChangeType))
                {

                    string msgPreview = ConnectorQueries.CreatePreviewMessage(liConnectorsIdToChange);

                    if (!(string.IsNullOrEmpty(msgPreview)))
                    {
                        OutputPaths.WriteOutputFile("Preview_Connectors_Source_And_Target_Names.csv", msgPreview, false, true);
                    }

                }


                MessageHelper.SetWaitCursor(false);
            }

            // Refreshes open diagrams and plugin menus after every run that gets this far.
            // UpdateUI then clears the status label set above.
            RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);

            DiagramElementLoader.RefreshPluginMenus();

            UpdateUI();

        }


        /// <summary>
        /// Returns false for zero connectors after telling the user. For an actual change with Ask
        /// confirmation checked, it shows, for 3 connectors, "Change the type of 3 connector(s)"
        /// followed by the two detailed type names on their own lines, and returns the user's
        /// answer. Previews never ask.
        /// </summary>
        private bool VerifyConnectorsCountToProceedWithUpdate(int nbConnectorsToBeChanged, TypeChangeMode previewOrChangeType)
        {
            if (nbConnectorsToBeChanged == 0)
            {
                ShowNoConnectorMsg();
                return false;
            }

            // Read from the live selection rather than the scope, so the note is added whenever a
            // connector is selected, under any scope.
            bool bConnectorSelectionConstraintsMustBeIgnored = (SelectionHelper.SelectedConnector != null);

            if ((cbAskConfirmation.Checked == true) && (TypeChangeMode.ChangeType == (previewOrChangeType)))
            {
                //Change from xxx to yyy ?
                string confirmationMsg = "Change the type of " + nbConnectorsToBeChanged.ToString() + " connector(s)" + "\r\n"
                                        + "  from " + tbCurrentDetailedTypeName.Text + "\r\n"
                                        + "  to " + tbNewDetailedTypeName.Text + " ?";
                if (bConnectorSelectionConstraintsMustBeIgnored)
                {
                    //When a single selected connector is used, "selection constraints" are ignored.
                    confirmationMsg += "\r\n\r\n" + "NB: Connector selection constraints are ignored when a single connector is selected.";                        
                }
                return ConfirmationDialog.Confirm(confirmationMsg, "Change connector type");
            }

            return true;
        }

        /// <summary>
        /// Fills configPackages only when configuration connectors are excluded. When they are
        /// included, it asks for confirmation and returns an empty list. A false return tells the
        /// caller to stop.
        /// </summary>
        private bool IdentifyConfigPackages(out List<int> configPackages)
        {
            bool nonUniquePackageFound;

            configPackages = new List<int>();

            if (cbIncudeConfigurationItems.Checked == true)
            {
                if (!ConfirmationDialog.Confirm("Are you sure you want to change the connector type of CONFIGURATION ELEMENTS in your selection (if any) ?"
                                       , "Change type of selected connectors"))
                {
                    return false;
                }
            }
            else if (cbIncudeConfigurationItems.Checked == false)
            {
                // Reports an error and refuses to continue when GetConfigurationPackageIds flags a
                // non-unique package.
                configPackages = ConfigurationItems.GetConfigurationPackageIds(out nonUniquePackageFound);
                if (nonUniquePackageFound)
                {
                    MessageHelper.ShowError("Framework package is not unique.\r\nError collecting configuration items", false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// See if we should allow clicking the "Change Type" button under license constraints
        /// </summary>
        private void UpdateChangeTypeStatusForDetailsInputs()
        {

            bool bEnableChangeTypeButtonBasedOnLicense = false;

            FeatureAccessPolicy editionLimitCheckResult;
            // CanChangeModelingItemType receives both connector types, either of which may be
            // null, and reports the reason through a FeatureAccessPolicy value.
            bEnableChangeTypeButtonBasedOnLicense = myChangeConnectorTypeEditionLimiter.CanChangeModelingItemType(typeForCurrentConnectorType, typeForNewConnectorType, out editionLimitCheckResult);

            // The warning label shows only for a refusal whose reason is LicenseRequired; other
            // refusals disable the button without it.
            lbNeedLicenceToChangeToThisType.Visible = !(bEnableChangeTypeButtonBasedOnLicense) && (editionLimitCheckResult == FeatureAccessPolicy.LicenseRequired);

            // Never enables the button; it can only turn off what UpdateUI turned on.
            if (!(bEnableChangeTypeButtonBasedOnLicense))
            {
                btChangeType.Enabled = false;
            }

        }



        /// <summary>
        /// Unions the element collections for the source and target types. Example: source elements
        /// with IDs 4 and 7 and target elements 7 and 9 give {4, 7, 9}. A null collection adds
        /// nothing; if both are null the set is empty and DoChangeType reports no connector.
        /// </summary>
        private HashSet<int> GetElementsFromCurrentSelection(bool bFullPackageHierarchy)
        {
            HashSet<int> targetElementGUIDs = new HashSet<int>();

            EA.Collection sourceElements = GetOneListOfElementsIfNeeded(bFullPackageHierarchy, typeForCurrentSourceElementType);
            EA.Collection targetElements = GetOneListOfElementsIfNeeded(bFullPackageHierarchy, typeForCurrentTargetElementType);

            //A HashSet keeps the list of element IDs unique
            if (sourceElements != null)
            {
                foreach (EA.Element thisElement in sourceElements)
                {
                    targetElementGUIDs.Add(thisElement.ElementID);
                }
            }
            if (targetElements != null)
            {
                foreach (EA.Element thisElement in targetElements)
                {
                    targetElementGUIDs.Add(thisElement.ElementID);
                }
            }

            return targetElementGUIDs;
        }


        /// <summary>
        /// Returns null when no current connector type is chosen or the selection scope is not
        /// checked. Otherwise it asks SelectionHelper for the selected elements of elementType,
        /// going through the package hierarchy when requested.
        /// </summary>
        private EA.Collection GetOneListOfElementsIfNeeded(bool bFullPackageHierarchy, ModelingItemType elementType)
        {
            if (typeForCurrentConnectorType == null)
            {
                return null;
            }

            EA.Collection listOfElements = null;

            if (rbScope_SelectedConnectorOrElements.Checked == true)
            {
                listOfElements = SelectionHelper.GetElementCollection(elementType, bFullPackageHierarchy);
            }

            return listOfElements;
        }

        /// <summary>
        /// Shared by the zero-count check and the empty-selection path in DoChangeType.
        /// </summary>
        private void ShowNoConnectorMsg()
        {
            MessageHelper.ShowInfo("Your current selection does not return any connector.\r\nThere is no connector to be changed.", true, false);
        }

        /// <summary>
        /// Writes the connector stereotype list to a CSV whose name embeds the enum name Connector;
        /// an empty list writes nothing.
        /// </summary>
        private void btnUtilityMenuListOfConnectorStereotypes_Click(object sender, EventArgs e)
        {
            string connectorListContent = ConnectorTypeResolver.GenerateListOfConnectorStereotypes();
            if (!(string.IsNullOrEmpty(connectorListContent)))
            {
                OutputPaths.WriteOutputFile("NORVIMEX_" + ModelingItemType.ModelingCategory.Connector.ToString() + "_Types.csv", connectorListContent, false, true);
            }

        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.ChangeElementTypeTopic);
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Disposes the designer's component container, which holds the two tooltips, before the
        /// base form releases its controls.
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
        /// Designer layout. Beyond placement, it wires the handlers: combos raise
        /// SelectedValueChanged, the scope radios and reverse checkbox refresh on MouseClick, and
        /// Full Package Hierarchy refreshes on CheckedChanged. The combos are DropDownList, so
        /// their Text is always one of the filled items or empty. The form's Name must stay the
        /// string ShowIfNotOpen looks up. Both swap buttons start disabled until RefreshControls
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeConnectorTypeForm));
            this.btUseSelectedAsCurrentConnectorType = new System.Windows.Forms.Button();
            this.gbCurrentItemType = new System.Windows.Forms.GroupBox();
            this.cmbCurrentFriendlyConnectorType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbCurrentDetailedTypeName = new System.Windows.Forms.TextBox();
            this.btChangeType = new System.Windows.Forms.Button();
            this.gbNewItemType = new System.Windows.Forms.GroupBox();
            this.lbNeedLicenceToChangeToThisType = new System.Windows.Forms.Label();
            this.cmbNewFriendlyConnectorType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbNewDetailedTypeName = new System.Windows.Forms.TextBox();
            this.btUseSelectedAsNewConnectorType = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btSwapCurrentForNewConnectorType = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btPreview = new System.Windows.Forms.Button();
            this.cbReverseDirection = new System.Windows.Forms.CheckBox();
            this.pnIncudeConfigurationItems = new System.Windows.Forms.Panel();
            this.cbIncudeConfigurationItems = new System.Windows.Forms.CheckBox();
            this.lbStatus = new System.Windows.Forms.Label();
            this.cbAskConfirmation = new System.Windows.Forms.CheckBox();
            this.lbTitleForAdministratorsOnly = new System.Windows.Forms.Label();
            this.rbScope_Repository = new System.Windows.Forms.RadioButton();
            this.cbFullHierarchy = new System.Windows.Forms.CheckBox();
            this.rbScope_SelectedConnectorOrElements = new System.Windows.Forms.RadioButton();
            this.rbScope_ActiveDiagram = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbConstraints = new System.Windows.Forms.GroupBox();
            this.btClearSourceAndTargetElementConstraint = new System.Windows.Forms.Button();
            this.btSwapSourceForTargetElementType = new System.Windows.Forms.Button();
            this.gbTargetElementType = new System.Windows.Forms.GroupBox();
            this.cmbFriendlyTargetElementType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbDetailedTargetElementTypeName = new System.Windows.Forms.TextBox();
            this.btUseSelectedAsTargetElementType = new System.Windows.Forms.Button();
            this.gbSourceElementType = new System.Windows.Forms.GroupBox();
            this.cmbFriendlySourceElementType = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbDetailedSourceElementTypeName = new System.Windows.Forms.TextBox();
            this.btUseSelectedAsSourceElementType = new System.Windows.Forms.Button();
            this.lbPrompt = new System.Windows.Forms.Label();
            this.btListOfConnectorStereotypes = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.gbCurrentItemType.SuspendLayout();
            this.gbNewItemType.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.pnIncudeConfigurationItems.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbConstraints.SuspendLayout();
            this.gbTargetElementType.SuspendLayout();
            this.gbSourceElementType.SuspendLayout();
            this.SuspendLayout();
            // 
            // btUseSelectedAsCurrentConnectorType
            // 
            this.btUseSelectedAsCurrentConnectorType.Location = new System.Drawing.Point(16, 162);
            this.btUseSelectedAsCurrentConnectorType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseSelectedAsCurrentConnectorType.Name = "btUseSelectedAsCurrentConnectorType";
            this.btUseSelectedAsCurrentConnectorType.Size = new System.Drawing.Size(417, 50);
            this.btUseSelectedAsCurrentConnectorType.TabIndex = 20;
            this.btUseSelectedAsCurrentConnectorType.Text = "Use Type of Selected Connector";
            this.btUseSelectedAsCurrentConnectorType.UseVisualStyleBackColor = true;
            this.btUseSelectedAsCurrentConnectorType.Click += new System.EventHandler(this.btUseLocalConnectorAsCurrentType_Click);
            // 
            // gbCurrentItemType
            // 
            this.gbCurrentItemType.BackColor = System.Drawing.Color.AntiqueWhite;
            this.gbCurrentItemType.Controls.Add(this.cmbCurrentFriendlyConnectorType);
            this.gbCurrentItemType.Controls.Add(this.label2);
            this.gbCurrentItemType.Controls.Add(this.tbCurrentDetailedTypeName);
            this.gbCurrentItemType.Controls.Add(this.btUseSelectedAsCurrentConnectorType);
            this.gbCurrentItemType.Location = new System.Drawing.Point(18, 18);
            this.gbCurrentItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbCurrentItemType.Name = "gbCurrentItemType";
            this.gbCurrentItemType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbCurrentItemType.Size = new System.Drawing.Size(450, 232);
            this.gbCurrentItemType.TabIndex = 1;
            this.gbCurrentItemType.TabStop = false;
            this.gbCurrentItemType.Text = "Current Connector Type";
            this.toolTip1.SetToolTip(this.gbCurrentItemType, "Only connectors of this type will be assigned a new type");
            // 
            // cmbCurrentFriendlyConnectorType
            // 
            this.cmbCurrentFriendlyConnectorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCurrentFriendlyConnectorType.FormattingEnabled = true;
            this.cmbCurrentFriendlyConnectorType.Location = new System.Drawing.Point(16, 36);
            this.cmbCurrentFriendlyConnectorType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbCurrentFriendlyConnectorType.Name = "cmbCurrentFriendlyConnectorType";
            this.cmbCurrentFriendlyConnectorType.Size = new System.Drawing.Size(417, 28);
            this.cmbCurrentFriendlyConnectorType.TabIndex = 10;
            this.cmbCurrentFriendlyConnectorType.SelectedValueChanged += new System.EventHandler(this.cmbModelingType_SelectedValueChanged);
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
            this.tbCurrentDetailedTypeName.Size = new System.Drawing.Size(417, 23);
            this.tbCurrentDetailedTypeName.TabIndex = 2;
            // 
            // btChangeType
            // 
            this.btChangeType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btChangeType.Location = new System.Drawing.Point(812, 204);
            this.btChangeType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btChangeType.Name = "btChangeType";
            this.btChangeType.Size = new System.Drawing.Size(153, 44);
            this.btChangeType.TabIndex = 190;
            this.btChangeType.Text = "Change Type";
            this.toolTip1.SetToolTip(this.btChangeType, "Update connectors according to your search criteria and constraints");
            this.btChangeType.UseVisualStyleBackColor = true;
            this.btChangeType.Click += new System.EventHandler(this.btChangeType_Click);
            // 
            // gbNewItemType
            // 
            this.gbNewItemType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(192)))), ((int)(((byte)(180)))));
            this.gbNewItemType.Controls.Add(this.lbNeedLicenceToChangeToThisType);
            this.gbNewItemType.Controls.Add(this.cmbNewFriendlyConnectorType);
            this.gbNewItemType.Controls.Add(this.label5);
            this.gbNewItemType.Controls.Add(this.tbNewDetailedTypeName);
            this.gbNewItemType.Controls.Add(this.btUseSelectedAsNewConnectorType);
            this.gbNewItemType.Location = new System.Drawing.Point(550, 18);
            this.gbNewItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbNewItemType.Name = "gbNewItemType";
            this.gbNewItemType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbNewItemType.Size = new System.Drawing.Size(450, 232);
            this.gbNewItemType.TabIndex = 4;
            this.gbNewItemType.TabStop = false;
            this.gbNewItemType.Text = "New Connector Type";
            this.toolTip1.SetToolTip(this.gbNewItemType, "Selected connectors will be assigned this new type");
            // 
            // lbNeedLicenceToChangeToThisType
            // 
            this.lbNeedLicenceToChangeToThisType.AutoSize = true;
            this.lbNeedLicenceToChangeToThisType.ForeColor = System.Drawing.Color.Red;
            this.lbNeedLicenceToChangeToThisType.Location = new System.Drawing.Point(22, 132);
            this.lbNeedLicenceToChangeToThisType.Name = "lbNeedLicenceToChangeToThisType";
            this.lbNeedLicenceToChangeToThisType.Size = new System.Drawing.Size(365, 20);
            this.lbNeedLicenceToChangeToThisType.TabIndex = 89;
            this.lbNeedLicenceToChangeToThisType.Text = "A license is required to perform this type of change";
            // 
            // cmbNewFriendlyConnectorType
            // 
            this.cmbNewFriendlyConnectorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNewFriendlyConnectorType.FormattingEnabled = true;
            this.cmbNewFriendlyConnectorType.Location = new System.Drawing.Point(16, 36);
            this.cmbNewFriendlyConnectorType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbNewFriendlyConnectorType.Name = "cmbNewFriendlyConnectorType";
            this.cmbNewFriendlyConnectorType.Size = new System.Drawing.Size(417, 28);
            this.cmbNewFriendlyConnectorType.TabIndex = 40;
            this.cmbNewFriendlyConnectorType.SelectedValueChanged += new System.EventHandler(this.cmbNewModelingType_SelectedValueChanged);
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
            this.tbNewDetailedTypeName.Size = new System.Drawing.Size(417, 23);
            this.tbNewDetailedTypeName.TabIndex = 2;
            // 
            // btUseSelectedAsNewConnectorType
            // 
            this.btUseSelectedAsNewConnectorType.Location = new System.Drawing.Point(16, 162);
            this.btUseSelectedAsNewConnectorType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseSelectedAsNewConnectorType.Name = "btUseSelectedAsNewConnectorType";
            this.btUseSelectedAsNewConnectorType.Size = new System.Drawing.Size(417, 50);
            this.btUseSelectedAsNewConnectorType.TabIndex = 50;
            this.btUseSelectedAsNewConnectorType.Text = "Use Type of Selected Connector";
            this.btUseSelectedAsNewConnectorType.UseVisualStyleBackColor = true;
            this.btUseSelectedAsNewConnectorType.Click += new System.EventHandler(this.btUseLocalConnectorAsNewType_Click);
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(1046, 799);
            this.btClose.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(98, 50);
            this.btClose.TabIndex = 220;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(1046, 728);
            this.btHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(98, 50);
            this.btHelp.TabIndex = 210;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btSwapCurrentForNewConnectorType
            // 
            this.btSwapCurrentForNewConnectorType.Enabled = false;
            this.btSwapCurrentForNewConnectorType.Location = new System.Drawing.Point(479, 18);
            this.btSwapCurrentForNewConnectorType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSwapCurrentForNewConnectorType.Name = "btSwapCurrentForNewConnectorType";
            this.btSwapCurrentForNewConnectorType.Size = new System.Drawing.Size(64, 32);
            this.btSwapCurrentForNewConnectorType.TabIndex = 30;
            this.btSwapCurrentForNewConnectorType.Text = "Swap";
            this.btSwapCurrentForNewConnectorType.UseVisualStyleBackColor = true;
            this.btSwapCurrentForNewConnectorType.Click += new System.EventHandler(this.btSwapCurrentForNewConnectorType_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.AntiqueWhite;
            this.groupBox3.Controls.Add(this.btPreview);
            this.groupBox3.Controls.Add(this.cbReverseDirection);
            this.groupBox3.Controls.Add(this.pnIncudeConfigurationItems);
            this.groupBox3.Controls.Add(this.lbStatus);
            this.groupBox3.Controls.Add(this.cbAskConfirmation);
            this.groupBox3.Controls.Add(this.lbTitleForAdministratorsOnly);
            this.groupBox3.Controls.Add(this.rbScope_Repository);
            this.groupBox3.Controls.Add(this.cbFullHierarchy);
            this.groupBox3.Controls.Add(this.rbScope_SelectedConnectorOrElements);
            this.groupBox3.Controls.Add(this.btChangeType);
            this.groupBox3.Controls.Add(this.rbScope_ActiveDiagram);
            this.groupBox3.Location = new System.Drawing.Point(18, 566);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox3.Size = new System.Drawing.Size(982, 260);
            this.groupBox3.TabIndex = 22;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Scope: Where to search for connectors with type matching Current Type?";
            // 
            // btPreview
            // 
            this.btPreview.Location = new System.Drawing.Point(688, 172);
            this.btPreview.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(107, 76);
            this.btPreview.TabIndex = 180;
            this.btPreview.Text = "Preview Changes";
            this.toolTip1.SetToolTip(this.btPreview, "Click to check locks and see a preview of the changes");
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // cbReverseDirection
            // 
            this.cbReverseDirection.AutoSize = true;
            this.cbReverseDirection.Location = new System.Drawing.Point(718, 41);
            this.cbReverseDirection.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbReverseDirection.Name = "cbReverseDirection";
            this.cbReverseDirection.Size = new System.Drawing.Size(247, 24);
            this.cbReverseDirection.TabIndex = 160;
            this.cbReverseDirection.Text = "Reverse Connectors Direction";
            this.toolTip1.SetToolTip(this.cbReverseDirection, "Reverse the connector direction while setting the connector type");
            this.cbReverseDirection.UseVisualStyleBackColor = true;
            this.cbReverseDirection.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rbScope_MouseClick2);
            // 
            // pnIncudeConfigurationItems
            // 
            this.pnIncudeConfigurationItems.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnIncudeConfigurationItems.Controls.Add(this.cbIncudeConfigurationItems);
            this.pnIncudeConfigurationItems.Location = new System.Drawing.Point(277, 204);
            this.pnIncudeConfigurationItems.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnIncudeConfigurationItems.Name = "pnIncudeConfigurationItems";
            this.pnIncudeConfigurationItems.Size = new System.Drawing.Size(298, 44);
            this.pnIncudeConfigurationItems.TabIndex = 32;
            // 
            // cbIncudeConfigurationItems
            // 
            this.cbIncudeConfigurationItems.AutoSize = true;
            this.cbIncudeConfigurationItems.ForeColor = System.Drawing.Color.DarkRed;
            this.cbIncudeConfigurationItems.Location = new System.Drawing.Point(14, 10);
            this.cbIncudeConfigurationItems.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbIncudeConfigurationItems.Name = "cbIncudeConfigurationItems";
            this.cbIncudeConfigurationItems.Size = new System.Drawing.Size(272, 24);
            this.cbIncudeConfigurationItems.TabIndex = 150;
            this.cbIncudeConfigurationItems.Text = "Include Configuration Connectors";
            this.toolTip1.SetToolTip(this.cbIncudeConfigurationItems, "Include connected elements from the configuration package in your search");
            this.cbIncudeConfigurationItems.UseVisualStyleBackColor = true;
            // 
            // lbStatus
            // 
            this.lbStatus.AutoSize = true;
            this.lbStatus.Location = new System.Drawing.Point(684, 98);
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
            this.cbAskConfirmation.Location = new System.Drawing.Point(812, 172);
            this.cbAskConfirmation.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbAskConfirmation.Name = "cbAskConfirmation";
            this.cbAskConfirmation.Size = new System.Drawing.Size(153, 24);
            this.cbAskConfirmation.TabIndex = 170;
            this.cbAskConfirmation.Text = "Ask confirmation";
            this.cbAskConfirmation.UseVisualStyleBackColor = true;
            // 
            // lbTitleForAdministratorsOnly
            // 
            this.lbTitleForAdministratorsOnly.AutoSize = true;
            this.lbTitleForAdministratorsOnly.Enabled = false;
            this.lbTitleForAdministratorsOnly.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTitleForAdministratorsOnly.ForeColor = System.Drawing.Color.DarkRed;
            this.lbTitleForAdministratorsOnly.Location = new System.Drawing.Point(16, 176);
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
            this.rbScope_Repository.Location = new System.Drawing.Point(20, 212);
            this.rbScope_Repository.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbScope_Repository.Name = "rbScope_Repository";
            this.rbScope_Repository.Size = new System.Drawing.Size(223, 24);
            this.rbScope_Repository.TabIndex = 140;
            this.rbScope_Repository.Text = "All connectors in repository";
            this.toolTip1.SetToolTip(this.rbScope_Repository, "Update all connectors in the repository adhering to the given selection criteria");
            this.rbScope_Repository.UseVisualStyleBackColor = true;
            this.rbScope_Repository.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rbScope_MouseClick);
            // 
            // cbFullHierarchy
            // 
            this.cbFullHierarchy.AutoSize = true;
            this.cbFullHierarchy.Location = new System.Drawing.Point(52, 78);
            this.cbFullHierarchy.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbFullHierarchy.Name = "cbFullHierarchy";
            this.cbFullHierarchy.Size = new System.Drawing.Size(197, 24);
            this.cbFullHierarchy.TabIndex = 125;
            this.cbFullHierarchy.Text = "Full Package Hierarchy";
            this.cbFullHierarchy.UseVisualStyleBackColor = true;
            this.cbFullHierarchy.CheckedChanged += new System.EventHandler(this.cbFullPackage_CheckedChanged);
            // 
            // rbScope_SelectedConnectorOrElements
            // 
            this.rbScope_SelectedConnectorOrElements.AutoSize = true;
            this.rbScope_SelectedConnectorOrElements.Checked = true;
            this.rbScope_SelectedConnectorOrElements.Location = new System.Drawing.Point(20, 40);
            this.rbScope_SelectedConnectorOrElements.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbScope_SelectedConnectorOrElements.Name = "rbScope_SelectedConnectorOrElements";
            this.rbScope_SelectedConnectorOrElements.Size = new System.Drawing.Size(599, 24);
            this.rbScope_SelectedConnectorOrElements.TabIndex = 120;
            this.rbScope_SelectedConnectorOrElements.TabStop = true;
            this.rbScope_SelectedConnectorOrElements.Text = "Selected connector, connected elements, or packages with connected elements";
            this.toolTip1.SetToolTip(this.rbScope_SelectedConnectorOrElements, "Update only the selected connector, or the selected connected elements, or the elements in the selected packages, if some are selected");
            this.rbScope_SelectedConnectorOrElements.UseVisualStyleBackColor = true;
            this.rbScope_SelectedConnectorOrElements.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rbScope_MouseClick);
            // 
            // rbScope_ActiveDiagram
            // 
            this.rbScope_ActiveDiagram.AutoSize = true;
            this.rbScope_ActiveDiagram.Location = new System.Drawing.Point(20, 120);
            this.rbScope_ActiveDiagram.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbScope_ActiveDiagram.Name = "rbScope_ActiveDiagram";
            this.rbScope_ActiveDiagram.Size = new System.Drawing.Size(244, 24);
            this.rbScope_ActiveDiagram.TabIndex = 130;
            this.rbScope_ActiveDiagram.Text = "Connectors on active diagram";
            this.toolTip1.SetToolTip(this.rbScope_ActiveDiagram, "Update the connectors exclusively in the active diagram, if any");
            this.rbScope_ActiveDiagram.UseVisualStyleBackColor = true;
            this.rbScope_ActiveDiagram.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rbScope_MouseClick);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this.gbConstraints);
            this.panel1.Controls.Add(this.lbPrompt);
            this.panel1.Controls.Add(this.gbNewItemType);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.btSwapCurrentForNewConnectorType);
            this.panel1.Controls.Add(this.gbCurrentItemType);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1018, 838);
            this.panel1.TabIndex = 62;
            // 
            // gbConstraints
            // 
            this.gbConstraints.BackColor = System.Drawing.Color.Gainsboro;
            this.gbConstraints.Controls.Add(this.btClearSourceAndTargetElementConstraint);
            this.gbConstraints.Controls.Add(this.btSwapSourceForTargetElementType);
            this.gbConstraints.Controls.Add(this.gbTargetElementType);
            this.gbConstraints.Controls.Add(this.gbSourceElementType);
            this.gbConstraints.Location = new System.Drawing.Point(18, 268);
            this.gbConstraints.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbConstraints.Name = "gbConstraints";
            this.gbConstraints.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbConstraints.Size = new System.Drawing.Size(982, 244);
            this.gbConstraints.TabIndex = 89;
            this.gbConstraints.TabStop = false;
            this.gbConstraints.Text = "Additional Connector Selection Constraints";
            this.toolTip2.SetToolTip(this.gbConstraints, "Limit the search for connectors to those that connect a specific source element type to a specific target element type");
            // 
            // btClearSourceAndTargetElementConstraint
            // 
            this.btClearSourceAndTargetElementConstraint.Location = new System.Drawing.Point(461, 0);
            this.btClearSourceAndTargetElementConstraint.Name = "btClearSourceAndTargetElementConstraint";
            this.btClearSourceAndTargetElementConstraint.Size = new System.Drawing.Size(64, 32);
            this.btClearSourceAndTargetElementConstraint.TabIndex = 80;
            this.btClearSourceAndTargetElementConstraint.Text = "Clear";
            this.btClearSourceAndTargetElementConstraint.UseVisualStyleBackColor = true;
            this.btClearSourceAndTargetElementConstraint.Click += new System.EventHandler(this.btClearSourceAndTargetElementConstraint_Click);
            // 
            // btSwapSourceForTargetElementType
            // 
            this.btSwapSourceForTargetElementType.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btSwapSourceForTargetElementType.Enabled = false;
            this.btSwapSourceForTargetElementType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btSwapSourceForTargetElementType.Location = new System.Drawing.Point(461, 32);
            this.btSwapSourceForTargetElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSwapSourceForTargetElementType.Name = "btSwapSourceForTargetElementType";
            this.btSwapSourceForTargetElementType.Size = new System.Drawing.Size(64, 32);
            this.btSwapSourceForTargetElementType.TabIndex = 90;
            this.btSwapSourceForTargetElementType.Text = "Swap";
            this.btSwapSourceForTargetElementType.UseVisualStyleBackColor = false;
            this.btSwapSourceForTargetElementType.Click += new System.EventHandler(this.btSwapSourceForTargetElementType_Click);
            // 
            // gbTargetElementType
            // 
            this.gbTargetElementType.BackColor = System.Drawing.Color.DimGray;
            this.gbTargetElementType.Controls.Add(this.cmbFriendlyTargetElementType);
            this.gbTargetElementType.Controls.Add(this.label4);
            this.gbTargetElementType.Controls.Add(this.tbDetailedTargetElementTypeName);
            this.gbTargetElementType.Controls.Add(this.btUseSelectedAsTargetElementType);
            this.gbTargetElementType.ForeColor = System.Drawing.Color.White;
            this.gbTargetElementType.Location = new System.Drawing.Point(532, 36);
            this.gbTargetElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbTargetElementType.Name = "gbTargetElementType";
            this.gbTargetElementType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbTargetElementType.Size = new System.Drawing.Size(432, 190);
            this.gbTargetElementType.TabIndex = 47;
            this.gbTargetElementType.TabStop = false;
            this.gbTargetElementType.Text = "Target Element Type";
            // 
            // cmbFriendlyTargetElementType
            // 
            this.cmbFriendlyTargetElementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFriendlyTargetElementType.FormattingEnabled = true;
            this.cmbFriendlyTargetElementType.Location = new System.Drawing.Point(16, 28);
            this.cmbFriendlyTargetElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbFriendlyTargetElementType.Name = "cmbFriendlyTargetElementType";
            this.cmbFriendlyTargetElementType.Size = new System.Drawing.Size(401, 28);
            this.cmbFriendlyTargetElementType.TabIndex = 100;
            this.cmbFriendlyTargetElementType.SelectedValueChanged += new System.EventHandler(this.cmbModelingTargetElementType_SelectedValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(16, 70);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(219, 20);
            this.label4.TabIndex = 3;
            this.label4.Text = "Detailed Target Element Type";
            // 
            // tbDetailedTargetElementTypeName
            // 
            this.tbDetailedTargetElementTypeName.BackColor = System.Drawing.SystemColors.Window;
            this.tbDetailedTargetElementTypeName.Enabled = false;
            this.tbDetailedTargetElementTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbDetailedTargetElementTypeName.ForeColor = System.Drawing.Color.Black;
            this.tbDetailedTargetElementTypeName.Location = new System.Drawing.Point(16, 94);
            this.tbDetailedTargetElementTypeName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbDetailedTargetElementTypeName.Name = "tbDetailedTargetElementTypeName";
            this.tbDetailedTargetElementTypeName.Size = new System.Drawing.Size(401, 23);
            this.tbDetailedTargetElementTypeName.TabIndex = 2;
            // 
            // btUseSelectedAsTargetElementType
            // 
            this.btUseSelectedAsTargetElementType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btUseSelectedAsTargetElementType.Location = new System.Drawing.Point(16, 135);
            this.btUseSelectedAsTargetElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseSelectedAsTargetElementType.Name = "btUseSelectedAsTargetElementType";
            this.btUseSelectedAsTargetElementType.Size = new System.Drawing.Size(401, 38);
            this.btUseSelectedAsTargetElementType.TabIndex = 110;
            this.btUseSelectedAsTargetElementType.Text = "Use Type of Selected Element";
            this.btUseSelectedAsTargetElementType.UseVisualStyleBackColor = true;
            this.btUseSelectedAsTargetElementType.Click += new System.EventHandler(this.btUseLocalConnectorAsCurrentTargetType_Click);
            // 
            // gbSourceElementType
            // 
            this.gbSourceElementType.BackColor = System.Drawing.Color.DimGray;
            this.gbSourceElementType.Controls.Add(this.cmbFriendlySourceElementType);
            this.gbSourceElementType.Controls.Add(this.label6);
            this.gbSourceElementType.Controls.Add(this.tbDetailedSourceElementTypeName);
            this.gbSourceElementType.Controls.Add(this.btUseSelectedAsSourceElementType);
            this.gbSourceElementType.ForeColor = System.Drawing.Color.White;
            this.gbSourceElementType.Location = new System.Drawing.Point(18, 36);
            this.gbSourceElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbSourceElementType.Name = "gbSourceElementType";
            this.gbSourceElementType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbSourceElementType.Size = new System.Drawing.Size(432, 190);
            this.gbSourceElementType.TabIndex = 46;
            this.gbSourceElementType.TabStop = false;
            this.gbSourceElementType.Text = "Source Element Type";
            // 
            // cmbFriendlySourceElementType
            // 
            this.cmbFriendlySourceElementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFriendlySourceElementType.FormattingEnabled = true;
            this.cmbFriendlySourceElementType.Location = new System.Drawing.Point(16, 28);
            this.cmbFriendlySourceElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbFriendlySourceElementType.Name = "cmbFriendlySourceElementType";
            this.cmbFriendlySourceElementType.Size = new System.Drawing.Size(401, 28);
            this.cmbFriendlySourceElementType.TabIndex = 60;
            this.cmbFriendlySourceElementType.SelectedValueChanged += new System.EventHandler(this.cmbModelingSourceElementType_SelectedValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(16, 70);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(224, 20);
            this.label6.TabIndex = 3;
            this.label6.Text = "Detailed Source Element Type";
            // 
            // tbDetailedSourceElementTypeName
            // 
            this.tbDetailedSourceElementTypeName.BackColor = System.Drawing.SystemColors.Window;
            this.tbDetailedSourceElementTypeName.Enabled = false;
            this.tbDetailedSourceElementTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbDetailedSourceElementTypeName.ForeColor = System.Drawing.Color.Black;
            this.tbDetailedSourceElementTypeName.Location = new System.Drawing.Point(16, 94);
            this.tbDetailedSourceElementTypeName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbDetailedSourceElementTypeName.Name = "tbDetailedSourceElementTypeName";
            this.tbDetailedSourceElementTypeName.Size = new System.Drawing.Size(401, 23);
            this.tbDetailedSourceElementTypeName.TabIndex = 2;
            // 
            // btUseSelectedAsSourceElementType
            // 
            this.btUseSelectedAsSourceElementType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btUseSelectedAsSourceElementType.Location = new System.Drawing.Point(16, 135);
            this.btUseSelectedAsSourceElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseSelectedAsSourceElementType.Name = "btUseSelectedAsSourceElementType";
            this.btUseSelectedAsSourceElementType.Size = new System.Drawing.Size(401, 38);
            this.btUseSelectedAsSourceElementType.TabIndex = 70;
            this.btUseSelectedAsSourceElementType.Text = "Use Type of Selected Element";
            this.btUseSelectedAsSourceElementType.UseVisualStyleBackColor = true;
            this.btUseSelectedAsSourceElementType.Click += new System.EventHandler(this.btUseLocalConnectorAsCurrentSourceElementType_Click);
            // 
            // lbPrompt
            // 
            this.lbPrompt.AutoSize = true;
            this.lbPrompt.Location = new System.Drawing.Point(164, 528);
            this.lbPrompt.MinimumSize = new System.Drawing.Size(477, 20);
            this.lbPrompt.Name = "lbPrompt";
            this.lbPrompt.Size = new System.Drawing.Size(477, 20);
            this.lbPrompt.TabIndex = 88;
            this.lbPrompt.Text = "-";
            this.lbPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btListOfConnectorStereotypes
            // 
            this.btListOfConnectorStereotypes.Location = new System.Drawing.Point(1046, 12);
            this.btListOfConnectorStereotypes.Name = "btListOfConnectorStereotypes";
            this.btListOfConnectorStereotypes.Size = new System.Drawing.Size(98, 110);
            this.btListOfConnectorStereotypes.TabIndex = 200;
            this.btListOfConnectorStereotypes.Text = "Generate List Of Connector Types";
            this.toolTip1.SetToolTip(this.btListOfConnectorStereotypes, "Show available connector types for the current modeling language");
            this.btListOfConnectorStereotypes.UseVisualStyleBackColor = true;
            this.btListOfConnectorStereotypes.Click += new System.EventHandler(this.btnUtilityMenuListOfConnectorStereotypes_Click);
            // 
            // ChangeConnectorTypeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1156, 859);
            this.Controls.Add(this.btListOfConnectorStereotypes);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btHelp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "ChangeConnectorTypeForm";
            this.Text = "Change Connector Type";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChangeConnectorTypeForm_FormClosing);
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
            this.gbTargetElementType.ResumeLayout(false);
            this.gbTargetElementType.PerformLayout();
            this.gbSourceElementType.ResumeLayout(false);
            this.gbSourceElementType.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Container created first in InitializeComponent and disposed in Dispose; both tooltips
        /// are created with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btUseSelectedAsCurrentConnectorType;
        private System.Windows.Forms.GroupBox gbCurrentItemType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbCurrentDetailedTypeName;
        private System.Windows.Forms.Button btChangeType;
        private System.Windows.Forms.GroupBox gbNewItemType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbNewDetailedTypeName;
        private System.Windows.Forms.Button btUseSelectedAsNewConnectorType;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btSwapCurrentForNewConnectorType;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rbScope_SelectedConnectorOrElements;
        private System.Windows.Forms.RadioButton rbScope_ActiveDiagram;
        private System.Windows.Forms.RadioButton rbScope_Repository;
        private System.Windows.Forms.ComboBox cmbCurrentFriendlyConnectorType;
        private System.Windows.Forms.ComboBox cmbNewFriendlyConnectorType;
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
        private System.Windows.Forms.GroupBox gbTargetElementType;
        private System.Windows.Forms.ComboBox cmbFriendlyTargetElementType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbDetailedTargetElementTypeName;
        private System.Windows.Forms.Button btUseSelectedAsTargetElementType;
        private System.Windows.Forms.Button btSwapSourceForTargetElementType;
        private System.Windows.Forms.GroupBox gbSourceElementType;
        private System.Windows.Forms.ComboBox cmbFriendlySourceElementType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbDetailedSourceElementTypeName;
        private System.Windows.Forms.Button btUseSelectedAsSourceElementType;
        private System.Windows.Forms.CheckBox cbReverseDirection;
        private System.Windows.Forms.Button btPreview;
        private System.Windows.Forms.Button btListOfConnectorStereotypes;
        private System.Windows.Forms.Button btClearSourceAndTargetElementConstraint;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip2;

        private enum ConnectorEndSide
        {
            Source,
            Target
        }

    }
}
