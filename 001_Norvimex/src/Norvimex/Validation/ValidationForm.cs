/*
 * Shows a window that runs connector validation on EA elements: either the elements selected in
 * the model, or the elements of the selected package, optionally including nested elements and
 * sub-packages, and optionally limited to one element stereotype. TryOpen creates the form.
 * Populate fills the stereotype list, and UpdateUI reads the current package selection and derives
 * the filter from it. Validate and Preview share one entry method: it puts the form into a running
 * state and walks the chosen scope recursively. For each matching element it writes
 * ConnectorValidationRule errors to EA's system output and updates the counters and scope list.
 * The walk calls Application.DoEvents, so a second click on the relabelled button can set the
 * cancel flag that every loop checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EA;
using ConnectorValidation;
using Norvimex.Utilities;
using App.DiagramMaintenance;
using PackageLocator = App.DiagramMaintenance.PackageLocator;
using Utilities;
using GuidanceTopics;
using EaIntegration;
using Hierarchy;

namespace Norvimex.Validation
{
    public class ValidationForm : Form
    {
        /// <summary>
        /// Package whose elements are validated in package mode; UpdateUI reloads it from the
        /// current selection, and UpdateControlStates sets it to null in selected-elements mode.
        /// </summary>
        EA.Package validatedPackage = null;
        /// <summary>
        /// The stereotype filter. It is compared by exact string equality with each element's raw
        /// Stereotype; null or empty instead admits any element that has a connector stereotype.
        /// </summary>
        string friendlySelectedElementStereotype = null;

        /// <summary>
        /// Counters shown in the Checked and Errors labels; ResetStatistics zeroes them at the
        /// start of each run.
        /// </summary>
        private int nbOfValidatedItems;
        private int nbOfItemsWithErrors;
        /// <summary>
        /// Volatile because it is set from a click handler that runs nested inside
        /// Application.DoEvents while a run is in progress, and every loop re-reads it.
        /// </summary>
        private volatile bool _cancelValidation;
        /// <summary>
        /// True between the start of a run and its finally block; it makes the Validate button act
        /// as Cancel and locks the option controls.
        /// </summary>
        private bool _isValidationRunning;

        /// <summary>
        /// A single rule instance, reused for every element of every run.
        /// </summary>
        private ConnectorValidationRule connectorValidationRule = new ConnectorValidationRule();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton rbSelectedElements;
        private System.Windows.Forms.GroupBox gbdElementsOrPackage;
        private System.Windows.Forms.RadioButton rbElementsInSelectedPackage;
        private System.Windows.Forms.GroupBox gbParentPackage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbPackageFriendlyStereotype;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbPackagePath;
        private System.Windows.Forms.CheckBox ckbIncludeChildPackages;
        private System.Windows.Forms.CheckBox ckbIncludeChildElements;
        private System.Windows.Forms.GroupBox gbElementType;
        private System.Windows.Forms.ComboBox cmbElementType;
        private System.Windows.Forms.Label lb_ElementStereotype_Name;
        private System.Windows.Forms.Label lbFriendlyElementStereotype;
        private System.Windows.Forms.Button btUseTypeOfSelectedElement;
        private System.Windows.Forms.Button btValidate;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.CheckBox cbIgnoreTemporaryTraceConnections;
        private System.Windows.Forms.Label lbNbValidatedItems;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lbErrorsEncountered;
        private System.Windows.Forms.Button btPreview;
        private System.Windows.Forms.ListBox lbElementsInScope;
        private System.Windows.Forms.GroupBox gbActions;
        private System.Windows.Forms.CheckBox cbUnhideInvalidConnectorWhenErrorlClicked;

        public ValidationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false without creating anything when a form named "ValidationForm" is already
        /// open; InitializeComponent gives this form that Name, so only one instance is shown at a
        /// time.
        /// </summary>
        static internal bool TryOpen(EA.Element anElement, EA.Package aPackage)
        {
            if (System.Windows.Forms.Application.OpenForms["ValidationForm"] == null)
            {
                ValidationForm newForm = new ValidationForm();
                bool formCanBePopulated = Populate(newForm, anElement, aPackage);
                if (!formCanBePopulated)
                    return false;
                newForm.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// When only an element is given, its package is located from the element's PackageID. The
        /// combo box lists the friendly name of each StereotypeHelper key, skipping empty keys and
        /// those reported hidden for the tabular and calculation stereotypes.
        /// </summary>
        static internal bool Populate(ValidationForm newForm, Element anElement, Package aPackage)
        {
            if ((anElement != null) && (aPackage == null))
                aPackage = new PackageLocator(anElement.PackageID).Package;

            newForm.validatedPackage = aPackage;
            newForm.friendlySelectedElementStereotype = (anElement == null) ?
                                                                            null : anElement.Stereotype;
            foreach (KeyValuePair<string, string> anItem in ConnectorTypeMap.StereotypeHelper)
            {
                string friendlyCstName = anItem.Key;
                if (string.IsNullOrEmpty(friendlyCstName))
                    continue;
                if(StereotypeMatcher.IsThisElementStereotypeHidden(friendlyCstName, LanguageConstants.TabularAndCalculationStereotypes))
                    continue;
                string stereotypeName = StereotypeNames.GetFriendlyStereotype(friendlyCstName);
                newForm.cmbElementType.Items.Add(stereotypeName);
            }
            if ((anElement != null) && !string.IsNullOrEmpty(anElement.Stereotype))
                newForm.SelectedElementStereotypeChanged(anElement.Stereotype);
            // UpdateUI runs last, so it replaces validatedPackage with the currently selected
            // package and re-derives the filter from that package's stereotype.
            newForm.UpdateUI(true);
            newForm.ResetStatistics();

            return true;

        }

        /// <summary>
        /// Switches the form to package mode whenever a package is selected and shows its
        /// dot-separated path and friendly stereotype; with no selection both text boxes are
        /// emptied. Pass false to skip the enable/disable pass.
        /// </summary>
        private EA.Package UpdateUI(bool bRefreshUI = true)
        {
            validatedPackage = SelectionHelper.GetSelectedPackage;
            if (validatedPackage != null)
            {
                rbSelectedElements.Checked = false;
                rbElementsInSelectedPackage.Checked = true;
                tbPackagePath.Text = PackageLocator.GetPackagePath(validatedPackage,
                                                                   PackageLocator.PathFormat.DotSeparated,
                                                                   10);
                tbPackageFriendlyStereotype.Text = (validatedPackage.Element == null) ? ""
                                                    : StereotypeNames.GetFriendlyPackageStereotype(validatedPackage.Element.Stereotype);
            }
            else
            {
                tbPackagePath.Text = "";
                tbPackageFriendlyStereotype.Text = "";
            }
            UpdateElementTypeFilter();
            if (bRefreshUI)
                UpdateControlStates();
            return validatedPackage;
        }

        /// <summary>
        /// Uses the selected package's stripped stereotype as the element filter. A missing
        /// package, element or stereotype, or an empty result after stripping, clears the filter.
        /// </summary>
        private void UpdateElementTypeFilter()
        {
            if ((validatedPackage != null) && (validatedPackage.Element != null)
                && !string.IsNullOrEmpty(validatedPackage.Element.Stereotype))
            {
                string strippedStereotype = StereotypeNameFormatter.StripStereotype(validatedPackage.Element.Stereotype);
                if (!string.IsNullOrEmpty(strippedStereotype))
                {
                    SelectedElementStereotypeChanged(strippedStereotype);
                    return;
                }
            }
            SelectedElementStereotypeChanged(null);
        }

        /// <summary>
        /// A null name clears the filter. Otherwise the friendly name is looked up exactly in the
        /// list; when it is not listed the index becomes -1 and the selection and filter are cleared.
        /// </summary>
        private void SelectedElementStereotypeChanged(string sElmStereotypeName)
        {
            if (sElmStereotypeName == null)
            {
                this.friendlySelectedElementStereotype = null;
                this.lb_ElementStereotype_Name.Text = "Undefined";
                this.cmbElementType.SelectedIndex = -1;
                UpdateControlStates();
                return;
            }
            string stereotypeName = StereotypeNames.GetFriendlyStereotype(sElmStereotypeName);
            // Assigning SelectedIndex raises SelectedIndexChanged when the index changes, and that
            // handler stores the stripped stereotype as the filter; FindStringExact returns -1
            // when the name is not listed.
            this.cmbElementType.SelectedIndex = this.cmbElementType.FindStringExact(stereotypeName);
            if (this.cmbElementType.SelectedIndex == -1)
            {
                this.friendlySelectedElementStereotype = null;
                this.lb_ElementStereotype_Name.Text = "Undefined";
            }
            UpdateControlStates();
        }

        /// <summary>
        /// While running, every input is disabled except btValidate, which then serves as Cancel.
        /// Otherwise selected-elements mode greys and empties the package fields and drops
        /// validatedPackage, so the package must be reloaded through UpdateUI before package mode
        /// can run.
        /// </summary>
        internal void UpdateControlStates()
        {
            if (_isValidationRunning)
            {
                gbdElementsOrPackage.Enabled = false;
                this.tbPackagePath.Enabled = false;
                this.tbPackageFriendlyStereotype.Enabled = false;
                this.ckbIncludeChildPackages.Enabled = false;
                this.ckbIncludeChildElements.Enabled = false;
                this.cbIgnoreTemporaryTraceConnections.Enabled = false;
                this.cmbElementType.Enabled = false;
                this.btUseTypeOfSelectedElement.Enabled = false;
                this.btClose.Enabled = false;

                this.btValidate.Enabled = true;
                return;
            }
            this.tbPackagePath.Enabled = true;
            this.tbPackageFriendlyStereotype.Enabled = true;
            this.ckbIncludeChildPackages.Enabled = true;
            this.ckbIncludeChildElements.Enabled = true;
            this.cbIgnoreTemporaryTraceConnections.Enabled = true;
            this.cmbElementType.Enabled = true;
            this.btUseTypeOfSelectedElement.Enabled = true;
            this.gbdElementsOrPackage.Enabled = true;
            this.btClose.Enabled = true;

            if (rbSelectedElements.Checked)
            {
                tbPackagePath.Enabled = false;
                tbPackageFriendlyStereotype.Enabled = false;
                tbPackagePath.BackColor = System.Drawing.SystemColors.ControlLight;
                tbPackagePath.Text = "";
                tbPackageFriendlyStereotype.Text = "";
                this.validatedPackage = null;
            }
            else
            {
                tbPackagePath.Enabled = true;
                tbPackageFriendlyStereotype.Enabled = true;
                tbPackagePath.BackColor = Color.FloralWhite;
            }
        }

        /// <summary>
        /// Also clears the invalid-connection output through ConnectorValidationItem, so errors
        /// from an earlier run do not stay next to the new ones.
        /// </summary>
        private void ResetStatistics()
        {
            ConnectorValidationItem.ClearInvalidConnectionOutput();
            lbElementsInScope.Items.Clear();
            lbNbValidatedItems.Text = "";
            lbErrorsEncountered.Text = "";
            this.nbOfValidatedItems = 0;
            this.nbOfItemsWithErrors = 0;
        }

        /// <summary>
        /// Stores the stripped stereotype as the filter so it can be compared with raw element
        /// stereotypes. A cleared selection leaves the filter as it is; SelectedElementStereotypeChanged
        /// clears it when the selected element's type is not listed.
        /// </summary>
        private void cmbElementType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.cmbElementType.Text))
            {
                string stereotypeToSelect = this.cmbElementType.Text;
                this.friendlySelectedElementStereotype = StereotypeNames.GetStripedStereotype(stereotypeToSelect);
                this.lb_ElementStereotype_Name.Text = this.friendlySelectedElementStereotype;
            }
            UpdateControlStates();
        }

        private void rbSelectedElements_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void rbElementsInSelectedPackage_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Clicking the package option re-reads the package selection, because selected-elements
        /// mode set validatedPackage to null.
        /// </summary>
        private void rbElementsInSelectedPackage_Click(object sender, System.EventArgs e)
        {
            UpdateUI(true);
        }

        /// <summary>
        /// Does nothing when no element is selected; an element whose stereotype is not in the list
        /// clears the filter.
        /// </summary>
        private void btUseTypeOfSelectedElement_Click(object sender, System.EventArgs e)
        {
            Element selectedElement = SelectionHelper.SelectedElement;
            if (selectedElement != null)
                SelectedElementStereotypeChanged(selectedElement.Stereotype);
        }

        private void btPreview_Click(object sender, System.EventArgs e)
        {
            ProcessValidationOfSelectedElements(true);
        }

        private void btValidate_Click(object sender, System.EventArgs e)
        {
            ProcessValidationOfSelectedElements(false);
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.ModelValidationTopic);
        }

        private void btClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A call made while a run is active comes from a click handled inside DoEvents, from
        /// Validate (now labelled Cancel) or Preview. It only raises the cancel flag and disables
        /// the button, and the outer run stops at its next check.
        /// </summary>
        private void ProcessValidationOfSelectedElements(bool bPreview)
        {
            if (this._isValidationRunning)
            {
                this._cancelValidation = true;
                this.btValidate.Enabled = false;
                return;
            }

            this.ResetStatistics();
            // ResetStatistics left the error label empty; it shows 0 so a run with no errors still
            // displays a count.
            lbErrorsEncountered.Text = "0";
            MessageHelper.SetWaitCursor(true);
            _cancelValidation = false;
            _isValidationRunning = true;
            string originalBtValidateText = btValidate.Text;
            btValidate.Text = "Cancel";
            btValidate.Enabled = true;
            btClose.Enabled = false;
            UpdateControlStates();

            // Every return inside this block still passes through finally, which restores the
            // button text, control states and cursor, reports a cancellation, and sizes the list's
            // horizontal scroll.
            try
            {
                if (rbSelectedElements.Checked)
                {
                    ProcessValidationOfSelectedElements(bPreview, friendlySelectedElementStereotype);
                    return;
                }
                if (SelectionHelper.GetSelectedPackage != null)
                {
                    Package currentPackage = validatedPackage;
                    if (SelectionHelper.GetSelectedPackage == null)
                    {
                        UpdateUI();
                        MessageHelper.ShowError("No packages selected. Please select at least one package.", false);
                        return;
                    }

                    // Additional validation: Check if the package is still valid
                    if (currentPackage == null || currentPackage.PackageID != SelectionHelper.GetSelectedPackage.PackageID)
                    {
                        UpdateUI();
                        MessageHelper.ShowError("Package selection changed", false);
                        return;
                    }

                    ProcessValidationOfSelectedElements(bPreview, validatedPackage,
                    friendlySelectedElementStereotype, this.ckbIncludeChildPackages.Checked, this.ckbIncludeChildElements.Checked);
                    return;
                }
                MessageHelper.ShowError("No package selected", false);
            }
            finally
            {
                bool wasCancelled = _cancelValidation;
                _cancelValidation = false;
                _isValidationRunning = false;
                btValidate.Text = originalBtValidateText;
                btClose.Enabled = true;
                UpdateControlStates();
                MessageHelper.SetWaitCursor(false);
                if (wasCancelled)
                {
                    MessageHelper.ShowInfo("Validation cancelled by user.", true, false);
                }
                SetHorizontalExtent();
            }
        }

        /// <summary>
        /// Validates each selected element and then its nested elements. ValidateSubElement reads
        /// the child-elements check box itself, so nesting depends on that box here as well.
        /// </summary>
        private void ProcessValidationOfSelectedElements(bool bPreview, string sElementStereotypeFilter)
        {
            List<Element> selectedObjectElements = SelectionHelper.GetSelectedElements();
            if (selectedObjectElements.Count == 0)
            {
                MessageHelper.ShowError("No elements selected. Please select at least one element.", false);
                return;
            }
            foreach (Element anElement in selectedObjectElements)
            {
                if (_cancelValidation)
                    return;

                Application.DoEvents();
                ValidateElementTypeValidatedElement(bPreview, anElement, sElementStereotypeFilter);
                ValidateSubElement(bPreview, anElement, sElementStereotypeFilter);
                if (_cancelValidation) return;
            }
        }

        /// <summary>
        /// Depth-first: the package's own elements come first, each followed by its nested elements
        /// when requested, then each child package recursively with the same options. Each level
        /// returns as soon as the cancel flag is seen.
        /// </summary>
        private void ProcessValidationOfSelectedElements(bool bPreview, EA.Package aPackage,
                                            string sElementStereotypeFilter, bool bIncludeSubPackage, bool bIncludeChildElements)
        {
            // Validating EA elements that are assigned to the selected Package
            foreach (Element anElement in aPackage.Elements)
            {
                if (_cancelValidation)
                    return;

                Application.DoEvents();
                ValidateElementTypeValidatedElement(bPreview, anElement, sElementStereotypeFilter);
                if (_cancelValidation) return;

                if (bIncludeChildElements)
                {
                    ValidateSubElement(bPreview, anElement, sElementStereotypeFilter);
                    if (_cancelValidation) return;
                }
            }
            if(!bIncludeSubPackage)
                return;

            // Validating elements that are assigned to sub packages
            foreach (EA.Package aChildPackage in aPackage.Packages)
            {
                if (_cancelValidation)
                    return;

                Application.DoEvents();
                ProcessValidationOfSelectedElements(bPreview, aChildPackage, sElementStereotypeFilter, 
                                                bIncludeSubPackage, bIncludeChildElements);
                if (_cancelValidation)
                    return;
            }
        }

        /// <summary>
        /// Recurses through nested elements in pre-order: a child is checked before its own
        /// children. It returns immediately when the child-elements check box is cleared.
        /// </summary>
        private void ValidateSubElement(bool bPreview, Element anElement, string sElementStereotypeFilter)
        {
            if (!this.ckbIncludeChildElements.Checked)
                return;
            // Validating child elements
            foreach (Element anSubElement in anElement.Elements)
            {
                if (_cancelValidation)
                    return;
                Application.DoEvents();
                ValidateElementTypeValidatedElement(bPreview, anSubElement, sElementStereotypeFilter);
                if (_cancelValidation) return;

                ValidateSubElement(bPreview, anSubElement, sElementStereotypeFilter);
                if (_cancelValidation)
                    return;
            }
        }

        /// <summary>
        /// An element is in scope when the filter is empty and it carries a connector stereotype,
        /// or when its stereotype equals the filter exactly. Out-of-scope elements are neither
        /// counted nor listed. Preview only counts and lists; Validate also writes each returned
        /// item to the system output tab. For example, an element with 3 returned items adds 3 to
        /// Errors and 1 to Checked.
        /// </summary>
        private void ValidateElementTypeValidatedElement(bool bPreview, Element element, string sElementStereotypeFilter)
        {
            if (_cancelValidation)
                return;
            Application.DoEvents();
            if( (string.IsNullOrEmpty(sElementStereotypeFilter) && StereotypeNames.IsStereotypedWithConnectorStereotype(element.Stereotype))
                  || (element.Stereotype == sElementStereotypeFilter ))
            {
                if (!bPreview)
                {
                    ValidationItemList cvr = connectorValidationRule.ValidateElement(element, this.cbIgnoreTemporaryTraceConnections.Checked);
                    if (cvr != null && cvr.Count > 0)
                    {
                        foreach (ValidationItemBase aErrorItem in cvr)
                        {
                            // A cancel stops writing the remaining items, but the element is still
                            // counted and listed below.
                            if (_cancelValidation)
                                break;
                            aErrorItem.ToErrorTextWithUrls(ReportOutputTarget.EASystemOutputTab, this.cbUnhideInvalidConnectorWhenErrorlClicked.Checked);
                            IncrementErrorsEncountered();
                            Application.DoEvents();
                        }
                    }

                }
                IncrementValidated();
                InsertCheckedItem(element);
            }
        }

        /// <summary>
        /// Lists the element as "Name (friendly stereotype)", or as "Name (UML: Type)" when it has
        /// no stereotype.
        /// </summary>
        private void InsertCheckedItem(Element element)
        {
            string itemText = element.Name;
            if (!string.IsNullOrEmpty(element.Stereotype))
                {
                    itemText += $" ({StereotypeNames.GetFriendlyStereotype(element.Stereotype)})";
                }
                else
                {
                    itemText += $" (UML: {element.Type})";
                }
            this.lbElementsInScope.Items.Add(itemText);
            
        }

        /// <summary>
        /// Runs after the list is filled. It measures the widest item in the list's font and adds
        /// the vertical scroll bar width, for example 300 + 4 + 17 = 321 pixels, then shows the
        /// horizontal scroll bar only when that width exceeds the list's client width.
        /// </summary>
        private void SetHorizontalExtent()
        {
            if (lbElementsInScope == null)
                return;

            int maxWidth = 0;
            for (int i = 0; i < lbElementsInScope.Items.Count; i++)
            {
                string item = lbElementsInScope.GetItemText(lbElementsInScope.Items[i]);
                if (!string.IsNullOrEmpty(item))
                {
                    Size sz = TextRenderer.MeasureText(item, lbElementsInScope.Font);
                    if (sz.Width > maxWidth)
                        maxWidth = sz.Width;
                }
            }

            int scrollBarWidth = 4 + SystemInformation.VerticalScrollBarWidth; // a bit of padding beyond text
            maxWidth += scrollBarWidth;

            lbElementsInScope.HorizontalExtent = maxWidth;
            lbElementsInScope.HorizontalScrollbar = (maxWidth > lbElementsInScope.ClientSize.Width);
        }

        /// <summary>
        /// Refresh repaints the label at once, so the count advances visibly during a long run on
        /// the UI thread.
        /// </summary>
        private void IncrementValidated()
        {
            nbOfValidatedItems++;
            lbNbValidatedItems.Text = nbOfValidatedItems.ToString();
            lbNbValidatedItems.Refresh();
        }

        private void IncrementErrorsEncountered()
        {
            nbOfItemsWithErrors++;
            lbErrorsEncountered.Text = nbOfItemsWithErrors.ToString();
            lbErrorsEncountered.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The form's Name must stay "ValidationForm" for the single-instance
        /// check in TryOpen. Selected-elements mode and the three option check boxes start checked,
        /// and btClose is the CancelButton, so Escape closes the form unless a run has disabled
        /// that button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidationForm));
            this.gbParentPackage = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbPackageFriendlyStereotype = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ckbIncludeChildPackages = new System.Windows.Forms.CheckBox();
            this.tbPackagePath = new System.Windows.Forms.TextBox();
            this.ckbIncludeChildElements = new System.Windows.Forms.CheckBox();
            this.gbElementType = new System.Windows.Forms.GroupBox();
            this.lb_ElementStereotype_Name = new System.Windows.Forms.Label();
            this.cmbElementType = new System.Windows.Forms.ComboBox();
            this.btUseTypeOfSelectedElement = new System.Windows.Forms.Button();
            this.lbFriendlyElementStereotype = new System.Windows.Forms.Label();
            this.btValidate = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.rbElementsInSelectedPackage = new System.Windows.Forms.RadioButton();
            this.rbSelectedElements = new System.Windows.Forms.RadioButton();
            this.cbIgnoreTemporaryTraceConnections = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btPreview = new System.Windows.Forms.Button();
            this.lbElementsInScope = new System.Windows.Forms.ListBox();
            this.gbdElementsOrPackage = new System.Windows.Forms.GroupBox();
            this.lbNbValidatedItems = new System.Windows.Forms.Label();
            this.lbErrorsEncountered = new System.Windows.Forms.Label();
            this.gbActions = new System.Windows.Forms.GroupBox();
            this.cbUnhideInvalidConnectorWhenErrorlClicked = new System.Windows.Forms.CheckBox();
            this.gbParentPackage.SuspendLayout();
            this.gbElementType.SuspendLayout();
            this.gbdElementsOrPackage.SuspendLayout();
            this.gbActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbParentPackage
            // 
            this.gbParentPackage.BackColor = System.Drawing.Color.FloralWhite;
            this.gbParentPackage.Controls.Add(this.label2);
            this.gbParentPackage.Controls.Add(this.tbPackageFriendlyStereotype);
            this.gbParentPackage.Controls.Add(this.label1);
            this.gbParentPackage.Controls.Add(this.ckbIncludeChildPackages);
            this.gbParentPackage.Controls.Add(this.tbPackagePath);
            this.gbParentPackage.Location = new System.Drawing.Point(18, 120);
            this.gbParentPackage.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbParentPackage.Name = "gbParentPackage";
            this.gbParentPackage.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbParentPackage.Size = new System.Drawing.Size(475, 212);
            this.gbParentPackage.TabIndex = 1;
            this.gbParentPackage.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 168);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Package Type:";
            // 
            // tbPackageFriendlyStereotype
            // 
            this.tbPackageFriendlyStereotype.BackColor = System.Drawing.Color.FloralWhite;
            this.tbPackageFriendlyStereotype.Enabled = false;
            this.tbPackageFriendlyStereotype.Location = new System.Drawing.Point(149, 165);
            this.tbPackageFriendlyStereotype.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbPackageFriendlyStereotype.Name = "tbPackageFriendlyStereotype";
            this.tbPackageFriendlyStereotype.Size = new System.Drawing.Size(305, 26);
            this.tbPackageFriendlyStereotype.TabIndex = 2;
            this.toolTip.SetToolTip(this.tbPackageFriendlyStereotype, "The type, if any, of the selected package");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Package Path";
            // 
            // ckbIncludeChildPackages
            // 
            this.ckbIncludeChildPackages.AutoSize = true;
            this.ckbIncludeChildPackages.Checked = true;
            this.ckbIncludeChildPackages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbIncludeChildPackages.Location = new System.Drawing.Point(257, 23);
            this.ckbIncludeChildPackages.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ckbIncludeChildPackages.Name = "ckbIncludeChildPackages";
            this.ckbIncludeChildPackages.Size = new System.Drawing.Size(197, 24);
            this.ckbIncludeChildPackages.TabIndex = 40;
            this.ckbIncludeChildPackages.Text = "Full Package Hierarchy";
            this.toolTip.SetToolTip(this.ckbIncludeChildPackages, "Include elements found in sub-packages");
            this.ckbIncludeChildPackages.UseVisualStyleBackColor = true;
            // 
            // tbPackagePath
            // 
            this.tbPackagePath.BackColor = System.Drawing.Color.FloralWhite;
            this.tbPackagePath.Location = new System.Drawing.Point(24, 51);
            this.tbPackagePath.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbPackagePath.Multiline = true;
            this.tbPackagePath.Name = "tbPackagePath";
            this.tbPackagePath.ReadOnly = true;
            this.tbPackagePath.Size = new System.Drawing.Size(430, 96);
            this.tbPackagePath.TabIndex = 0;
            this.toolTip.SetToolTip(this.tbPackagePath, "The full path of the package selected for validation");
            // 
            // ckbIncludeChildElements
            // 
            this.ckbIncludeChildElements.AutoSize = true;
            this.ckbIncludeChildElements.Checked = true;
            this.ckbIncludeChildElements.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbIncludeChildElements.Location = new System.Drawing.Point(31, 379);
            this.ckbIncludeChildElements.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ckbIncludeChildElements.Name = "ckbIncludeChildElements";
            this.ckbIncludeChildElements.Size = new System.Drawing.Size(194, 24);
            this.ckbIncludeChildElements.TabIndex = 60;
            this.ckbIncludeChildElements.Text = "Full Element Hierarchy";
            this.toolTip.SetToolTip(this.ckbIncludeChildElements, "Elements that you wish to validate may be located in sub-elements");
            this.ckbIncludeChildElements.UseVisualStyleBackColor = true;
            // 
            // gbElementType
            // 
            this.gbElementType.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.gbElementType.Controls.Add(this.lb_ElementStereotype_Name);
            this.gbElementType.Controls.Add(this.cmbElementType);
            this.gbElementType.Controls.Add(this.btUseTypeOfSelectedElement);
            this.gbElementType.Controls.Add(this.lbFriendlyElementStereotype);
            this.gbElementType.Location = new System.Drawing.Point(13, 424);
            this.gbElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbElementType.Name = "gbElementType";
            this.gbElementType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbElementType.Size = new System.Drawing.Size(513, 83);
            this.gbElementType.TabIndex = 4;
            this.gbElementType.TabStop = false;
            this.gbElementType.Text = "Element Type (filter):";
            // 
            // lb_ElementStereotype_Name
            // 
            this.lb_ElementStereotype_Name.AutoSize = true;
            this.lb_ElementStereotype_Name.Location = new System.Drawing.Point(159, -4);
            this.lb_ElementStereotype_Name.Name = "lb_ElementStereotype_Name";
            this.lb_ElementStereotype_Name.Size = new System.Drawing.Size(83, 20);
            this.lb_ElementStereotype_Name.TabIndex = 32;
            this.lb_ElementStereotype_Name.Text = "Undefined";
            // 
            // cmbElementType
            // 
            this.cmbElementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbElementType.FormattingEnabled = true;
            this.cmbElementType.Location = new System.Drawing.Point(22, 26);
            this.cmbElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbElementType.Name = "cmbElementType";
            this.cmbElementType.Size = new System.Drawing.Size(302, 28);
            this.cmbElementType.TabIndex = 80;
            this.toolTip.SetToolTip(this.cmbElementType, "Only the element of that type will be validated");
            this.cmbElementType.SelectedIndexChanged += new System.EventHandler(this.cmbElementType_SelectedIndexChanged);
            // 
            // btUseTypeOfSelectedElement
            // 
            this.btUseTypeOfSelectedElement.Location = new System.Drawing.Point(349, 11);
            this.btUseTypeOfSelectedElement.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUseTypeOfSelectedElement.Name = "btUseTypeOfSelectedElement";
            this.btUseTypeOfSelectedElement.Size = new System.Drawing.Size(144, 57);
            this.btUseTypeOfSelectedElement.TabIndex = 50;
            this.btUseTypeOfSelectedElement.Text = "Use Type of Selected Element";
            this.toolTip.SetToolTip(this.btUseTypeOfSelectedElement, "Use the type of the selected element for filtering the type of elements to be validatated");
            this.btUseTypeOfSelectedElement.UseVisualStyleBackColor = true;
            this.btUseTypeOfSelectedElement.Click += new System.EventHandler(this.btUseTypeOfSelectedElement_Click);
            // 
            // lbFriendlyElementStereotype
            // 
            this.lbFriendlyElementStereotype.AutoSize = true;
            this.lbFriendlyElementStereotype.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbFriendlyElementStereotype.Location = new System.Drawing.Point(164, -2);
            this.lbFriendlyElementStereotype.Name = "lbFriendlyElementStereotype";
            this.lbFriendlyElementStereotype.Size = new System.Drawing.Size(12, 17);
            this.lbFriendlyElementStereotype.TabIndex = 28;
            this.lbFriendlyElementStereotype.Text = " ";
            // 
            // btValidate
            // 
            this.btValidate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btValidate.Location = new System.Drawing.Point(17, 91);
            this.btValidate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btValidate.Name = "btValidate";
            this.btValidate.Size = new System.Drawing.Size(97, 54);
            this.btValidate.TabIndex = 110;
            this.btValidate.Text = "Validate";
            this.toolTip.SetToolTip(this.btValidate, "Validate the connections of the selected elements ");
            this.btValidate.UseVisualStyleBackColor = true;
            this.btValidate.Click += new System.EventHandler(this.btValidate_Click);
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(411, 179);
            this.btClose.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(82, 50);
            this.btClose.TabIndex = 130;
            this.btClose.Text = "Close";
            this.toolTip.SetToolTip(this.btClose, "Close this form");
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(319, 179);
            this.btHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(80, 50);
            this.btHelp.TabIndex = 120;
            this.btHelp.Text = "Help";
            this.toolTip.SetToolTip(this.btHelp, "Get documentation about the validation process");
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // rbElementsInSelectedPackage
            // 
            this.rbElementsInSelectedPackage.AutoSize = true;
            this.rbElementsInSelectedPackage.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbElementsInSelectedPackage.Location = new System.Drawing.Point(18, 83);
            this.rbElementsInSelectedPackage.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbElementsInSelectedPackage.Name = "rbElementsInSelectedPackage";
            this.rbElementsInSelectedPackage.Size = new System.Drawing.Size(394, 33);
            this.rbElementsInSelectedPackage.TabIndex = 20;
            this.rbElementsInSelectedPackage.TabStop = true;
            this.rbElementsInSelectedPackage.Text = "Elements in Selected Package";
            this.toolTip.SetToolTip(this.rbElementsInSelectedPackage, "The elements in the selected package that is also visible in the Package Path");
            this.rbElementsInSelectedPackage.UseVisualStyleBackColor = true;
            this.rbElementsInSelectedPackage.CheckedChanged += new System.EventHandler(this.rbElementsInSelectedPackage_CheckedChanged);
            this.rbElementsInSelectedPackage.Click += new System.EventHandler(this.rbElementsInSelectedPackage_Click);
            // 
            // rbSelectedElements
            // 
            this.rbSelectedElements.AutoSize = true;
            this.rbSelectedElements.Checked = true;
            this.rbSelectedElements.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbSelectedElements.Location = new System.Drawing.Point(22, 32);
            this.rbSelectedElements.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbSelectedElements.Name = "rbSelectedElements";
            this.rbSelectedElements.Size = new System.Drawing.Size(258, 33);
            this.rbSelectedElements.TabIndex = 10;
            this.rbSelectedElements.TabStop = true;
            this.rbSelectedElements.Text = "Selected Elements";
            this.toolTip.SetToolTip(this.rbSelectedElements, "The elements selected in the Project Browser or in the current diagram");
            this.rbSelectedElements.UseVisualStyleBackColor = true;
            this.rbSelectedElements.CheckedChanged += new System.EventHandler(this.rbSelectedElements_CheckedChanged);
            // 
            // cbIgnoreTemporaryTraceConnections
            // 
            this.cbIgnoreTemporaryTraceConnections.AutoSize = true;
            this.cbIgnoreTemporaryTraceConnections.Checked = true;
            this.cbIgnoreTemporaryTraceConnections.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIgnoreTemporaryTraceConnections.Location = new System.Drawing.Point(231, 379);
            this.cbIgnoreTemporaryTraceConnections.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbIgnoreTemporaryTraceConnections.Name = "cbIgnoreTemporaryTraceConnections";
            this.cbIgnoreTemporaryTraceConnections.Size = new System.Drawing.Size(297, 24);
            this.cbIgnoreTemporaryTraceConnections.TabIndex = 70;
            this.cbIgnoreTemporaryTraceConnections.Text = "Ignore Temporary Trace Connections";
            this.toolTip.SetToolTip(this.cbIgnoreTemporaryTraceConnections, "Temporay Trace connections can be ignored during the validation process");
            this.cbIgnoreTemporaryTraceConnections.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(38, 206);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 20);
            this.label3.TabIndex = 108;
            this.label3.Text = "Checked:";
            this.toolTip.SetToolTip(this.label3, "The number of elements checked");
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(163, 206);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 20);
            this.label4.TabIndex = 109;
            this.label4.Text = "Errors:";
            this.toolTip.SetToolTip(this.label4, "The number of elements having at least one one invalid connection. Clickable errors are listed in the system output tab.");
            // 
            // btPreview
            // 
            this.btPreview.Location = new System.Drawing.Point(16, 21);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(98, 55);
            this.btPreview.TabIndex = 100;
            this.btPreview.Text = "Preview Selection";
            this.toolTip.SetToolTip(this.btPreview, "Preview the list of elements that will be validated");
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // lbElementsInScope
            // 
            this.lbElementsInScope.BackColor = System.Drawing.SystemColors.ControlLight;
            this.lbElementsInScope.CausesValidation = false;
            this.lbElementsInScope.FormattingEnabled = true;
            this.lbElementsInScope.HorizontalExtent = 200;
            this.lbElementsInScope.HorizontalScrollbar = true;
            this.lbElementsInScope.ItemHeight = 20;
            this.lbElementsInScope.Location = new System.Drawing.Point(129, 21);
            this.lbElementsInScope.Name = "lbElementsInScope";
            this.lbElementsInScope.Size = new System.Drawing.Size(364, 124);
            this.lbElementsInScope.TabIndex = 112;
            this.lbElementsInScope.TabStop = false;
            this.toolTip.SetToolTip(this.lbElementsInScope, "The list of (to-be-) validate elements");
            // 
            // gbdElementsOrPackage
            // 
            this.gbdElementsOrPackage.BackColor = System.Drawing.SystemColors.ControlLight;
            this.gbdElementsOrPackage.Controls.Add(this.rbSelectedElements);
            this.gbdElementsOrPackage.Controls.Add(this.gbParentPackage);
            this.gbdElementsOrPackage.Controls.Add(this.rbElementsInSelectedPackage);
            this.gbdElementsOrPackage.Location = new System.Drawing.Point(13, 12);
            this.gbdElementsOrPackage.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbdElementsOrPackage.Name = "gbdElementsOrPackage";
            this.gbdElementsOrPackage.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gbdElementsOrPackage.Size = new System.Drawing.Size(513, 350);
            this.gbdElementsOrPackage.TabIndex = 104;
            this.gbdElementsOrPackage.TabStop = false;
            this.gbdElementsOrPackage.Text = "Elements To Be Validated";
            // 
            // lbNbValidatedItems
            // 
            this.lbNbValidatedItems.AutoSize = true;
            this.lbNbValidatedItems.Location = new System.Drawing.Point(111, 177);
            this.lbNbValidatedItems.Name = "lbNbValidatedItems";
            this.lbNbValidatedItems.Size = new System.Drawing.Size(13, 20);
            this.lbNbValidatedItems.TabIndex = 107;
            this.lbNbValidatedItems.Text = ".";
            // 
            // lbErrorsEncountered
            // 
            this.lbErrorsEncountered.AutoSize = true;
            this.lbErrorsEncountered.Location = new System.Drawing.Point(216, 177);
            this.lbErrorsEncountered.Name = "lbErrorsEncountered";
            this.lbErrorsEncountered.Size = new System.Drawing.Size(13, 20);
            this.lbErrorsEncountered.TabIndex = 110;
            this.lbErrorsEncountered.Text = ".";
            // 
            // gbActions
            // 
            this.gbActions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(192)))), ((int)(((byte)(180)))));
            this.gbActions.Controls.Add(this.cbUnhideInvalidConnectorWhenErrorlClicked);
            this.gbActions.Controls.Add(this.btPreview);
            this.gbActions.Controls.Add(this.lbElementsInScope);
            this.gbActions.Controls.Add(this.btValidate);
            this.gbActions.Controls.Add(this.lbNbValidatedItems);
            this.gbActions.Controls.Add(this.label3);
            this.gbActions.Controls.Add(this.lbErrorsEncountered);
            this.gbActions.Controls.Add(this.btClose);
            this.gbActions.Controls.Add(this.btHelp);
            this.gbActions.Controls.Add(this.label4);
            this.gbActions.Location = new System.Drawing.Point(13, 524);
            this.gbActions.Name = "gbActions";
            this.gbActions.Size = new System.Drawing.Size(513, 242);
            this.gbActions.TabIndex = 0;
            this.gbActions.TabStop = false;
            // 
            // cbUnhideInvalidConnectorWhenErrorlClicked
            // 
            this.cbUnhideInvalidConnectorWhenErrorlClicked.AutoSize = true;
            this.cbUnhideInvalidConnectorWhenErrorlClicked.Checked = true;
            this.cbUnhideInvalidConnectorWhenErrorlClicked.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUnhideInvalidConnectorWhenErrorlClicked.Location = new System.Drawing.Point(16, 169);
            this.cbUnhideInvalidConnectorWhenErrorlClicked.Name = "cbUnhideInvalidConnectorWhenErrorlClicked";
            this.cbUnhideInvalidConnectorWhenErrorlClicked.Size = new System.Drawing.Size(292, 24);
            this.cbUnhideInvalidConnectorWhenErrorlClicked.TabIndex = 131;
            this.cbUnhideInvalidConnectorWhenErrorlClicked.Text = "Unhide connector when error clicked";
            this.toolTip.SetToolTip(this.cbUnhideInvalidConnectorWhenErrorlClicked, "When an error is clicked in the output window, unhide the invalid connector if it is hidden in diagrams");
            this.cbUnhideInvalidConnectorWhenErrorlClicked.UseVisualStyleBackColor = true;
            // 
            // ValidationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(538, 778);
            this.Controls.Add(this.gbActions);
            this.Controls.Add(this.ckbIncludeChildElements);
            this.Controls.Add(this.gbElementType);
            this.Controls.Add(this.cbIgnoreTemporaryTraceConnections);
            this.Controls.Add(this.gbdElementsOrPackage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.Name = "ValidationForm";
            this.Text = " ";
            this.TopMost = true;
            this.gbParentPackage.ResumeLayout(false);
            this.gbParentPackage.PerformLayout();
            this.gbElementType.ResumeLayout(false);
            this.gbElementType.PerformLayout();
            this.gbdElementsOrPackage.ResumeLayout(false);
            this.gbdElementsOrPackage.PerformLayout();
            this.gbActions.ResumeLayout(false);
            this.gbActions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
