/*
 * Lets the user pick a source and a target element from the current selection, choose which of the
 * source's property names to copy, and then either transfer those values to the target or merge
 * the source into the target. The source is held inside an ElementChangeService, which also
 * supplies property values for the hover tooltip; the target is a plain Element field. Showing an
 * element on screen goes through UpdateSwapButton, which rebuilds both list boxes from the
 * source's stereotype, rebinds the WindowListSelector that moves names between them, and
 * recomputes the button states. Commit and merge both stop when the target is locked, and both
 * refresh open diagrams afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.DiagramMaintenance;
using EA;
using EaIntegration;
using ElementMerge;
using GuidanceTopics;
using Norvimex.Utilities;
using NorvimexFeatures;
using Utilities;

namespace Norvimex.ModelManagement {
    /// <summary>
    /// Dialog for copying the values of properties from one element to another and, optionally, the merge of the two elements.
    /// </summary>
    public class TransferElementPropertyValuesForm : Form {

        // Consts
        // -------------------------------------------------------------------------------------------------------------
        #region Consts

        private const string SelectElementsMessage = "Please select the source and target elements.";

        #endregion

        // -------------------------------------------------------------------------------------------------------------
        #region Attributes

        private ElementChangeService sourceElementChangeService;
        /// <summary>
        /// Stored directly rather than wrapped in a change service, because values are only written
        /// to it and never read for display.
        /// </summary>
        private Element targetElement;
        /// <summary>
        /// Null until the first rebuild of the transfer list, so every handler that uses it checks
        /// for null first; it is replaced on each rebuild and bound to the two list boxes.
        /// </summary>
        private WindowListSelector
            listSelector;

        #endregion

        // -------------------------------------------------------------------------------------------------------------
        #region Properties

        private Element SourceElement {
            // Returns null until a source has been assigned, which the Can* properties and
            // UpdateSwapButton rely on.
            get {
                if (sourceElementChangeService != null) return sourceElementChangeService.Element;
                return null;
            }
            // Each assignment creates a new service, even when the same element is assigned again.
            set => sourceElementChangeService = new ElementChangeService(value);
        }

        #endregion

        // Event handling
        // -------------------------------------------------------------------------------------------------------------
        #region EventHandling

        internal static bool ShowTransferForm() {
            // Looks up an open form by the Name given in InitializeComponent, so at most one
            // dialog is open; if one exists, false is returned and the existing dialog is left as
            // it is.
            if (Application.OpenForms["TransferElementPropertyValuesForm"] == null) {
                var newForm = new TransferElementPropertyValuesForm();
                // InitializeForm returns true on every path, so a new form is always shown here.
                if (!InitializeForm(newForm)) return false;
                newForm.Show();
                return true;
            }
            return false;
        }

        #endregion

        // Constructor and house keeping
        // -------------------------------------------------------------------------------------------------------------
        #region Constructor and house keeping

        public TransferElementPropertyValuesForm() {
            InitializeComponent();
            Norvimex.Utilities.PackageLocator.StartupService.EnsureStarted();
        }

        internal static bool InitializeForm(TransferElementPropertyValuesForm newForm) {

            // Seeds only the source from the current selection; the target stays empty, so
            // transfer and merge stay disabled until the user picks one.
            newForm.SourceElement = SelectionHelper.SelectedElement;
            if (newForm.SourceElement != null)
                newForm.DisplayElement(newForm.SourceElement, newForm.tbSourceElementName, newForm.tbSourceElementFriendlyStereotype, newForm.tbSourceElementAuthor);
            return true;
        }

        #endregion

        // -------------------------------------------------------------------------------------------------------------
        #region Misc events

        internal void UpdateSwapButton() {

            // The refresh is skipped without a source because rebuilding the lists reads the
            // source's stereotype.
            btSwap.Enabled = (SourceElement != null) && (targetElement != null) && (SourceElement != targetElement);
            if (SourceElement != null) RefreshElementView(true);
        }

        #endregion

        // -------------------------------------------------------------------------------------------------------------
        #region Business logic

        internal bool CanAddSelectedProperties {
            get {
                bool listBoxHasSelection = lbxAvailableProperties.SelectedIndices.Count > 0;
                // Example: with the same element chosen on both sides, the ElementIDs match and
                // adding is refused even when names are highlighted.
                return (SourceElement != null) && (targetElement != null) && (SourceElement.ElementID != targetElement.ElementID) && listBoxHasSelection;
            }
        }

        /// <summary>
        /// Commit requires two distinct elements and at least one entry in the transfer list; it
        /// does not depend on what is highlighted on the source side.
        /// </summary>
        internal bool CanCommitTransfer => (SourceElement != null) && (targetElement != null) && (SourceElement.ElementID != targetElement.ElementID) && (lbxPropertiesForValueTransfer.Items.Count > 0);

        /// <summary>
        /// Checks the identity rules first, so ElementQueries.CanMerge is only called with two
        /// distinct elements.
        /// </summary>
        internal bool CanMergeElements => (SourceElement != null) && (targetElement != null) && (SourceElement.ElementID != targetElement.ElementID) && ElementQueries.CanMerge(SourceElement, targetElement, false);

        #endregion

        // -------------------------------------------------------------------------------------------------------------
        #region UI Helpers

        internal void UpdateButtonStates() {
            // Up and Down are not touched here and stay enabled, because they act only through
            // listSelector.
            btAdd.Enabled = CanAddSelectedProperties;
            btCommitTransfer.Enabled = CanCommitTransfer;
            btMerge.Enabled = CanMergeElements;
        }

        /// <summary>
        /// Order matters: the available list is built first, then the transfer list is emptied and
        /// the selector rebound, and only then are button states computed from both lists.
        /// </summary>
        internal void RefreshElementView(bool bNewStereotypeSelected = false) {

            // (1) Update the listbox of source type's attributes and operations / properties
            UpdateAvailableProperties();

            // (2) Update the target attriuutes and operations listbox
            UpdatePropertiesForTransfer();

            // (3) Update the UI
            UpdateButtonStates();
        }

        // (1) Update the listbox of source type's attributes and operations / properties
        private void UpdateAvailableProperties() {

            // Clearing first stops repeated refreshes from piling up duplicate entries.
            lbxAvailableProperties.Items.Clear();
            List<string> sourceElementPropertyList = PropertyCatalog.GetStereotypePropertyNames(SourceElement.Stereotype, true, true, true, null);
            // A null catalog result leaves the list empty: the attribute names below are not added
            // either, and no default selection is made.
            if (sourceElementPropertyList == null) return;

            // Add attributes
            foreach (string attr in ElementProperties.GetPropertyNames(SourceElement.Stereotype, false))
                lbxAvailableProperties.Items.Add(attr);

            // Catalog names follow the attribute names, so attributes appear first; a name present
            // in both sources is listed twice.
            foreach (string element in sourceElementPropertyList)
                lbxAvailableProperties.Items.Add(element);
            SelectDefaultProperties();
        }

        // (2) Update the target attributes and operations listbox
        private void UpdatePropertiesForTransfer() {
            lbxPropertiesForValueTransfer.Items.Clear();
            // Any pending transfer entries are dropped whenever the source view is rebuilt,
            // including after picking a new target or swapping.
            listSelector = new WindowListSelector(lbxAvailableProperties, lbxPropertiesForValueTransfer);
        }

        #region Helper methods

        /// <summary>
        /// Highlights every available item whose text matches a cached name, ignoring case; for
        /// example, the item "Author" matches the cached "author". Each selection raises
        /// SelectedIndexChanged, which updates the buttons.
        /// </summary>
        private void SelectDefaultProperties() {
            var propertyValuesToSelect = GetPropertiesToSelect(SourceElement);
            for (int i = 0; i < lbxAvailableProperties.Items.Count; i++) {
                var currentAttribute = lbxAvailableProperties.Items[i].ToString();
                foreach (var selectedAttribute in propertyValuesToSelect) {
                    if (string.Equals(currentAttribute, selectedAttribute, StringComparison.OrdinalIgnoreCase))
                        lbxAvailableProperties.SetSelected(i, true);
                }
            }
        }

        private List<string> GetPropertiesToSelect(Element element) => PropertyRenamer.PropertySourceCache.GetSourcesForAuthor(element);

        #endregion

        #region Component event handlers

        private void lbxAvailableProperties_MouseMove(object sender, MouseEventArgs e) {

            // IndexFromPoint returns ListBox.NoMatches (-1) below the last item, which the range
            // check sends to the hide branch.
            int index = lbxAvailableProperties.IndexFromPoint(e.Location);

            if (index >= 0 && index < lbxAvailableProperties.Items.Count) {
                // The value is read through the source's change service; null and empty both show
                // the placeholder text.
                var attrValue = sourceElementChangeService.GetPropertyValue(lbxAvailableProperties.Items[index].ToString());
                if (string.IsNullOrEmpty(attrValue))
                    attrValue = "- NO VALUE -";

                // Places the tip 10 px right of and 20 px below the pointer; a pointer at (50, 40)
                // shows it at (60, 60).
                const int offset = 10;
                int verticalOffset = 2 * offset;
                var point = new Point(e.X + offset, e.Y + verticalOffset);

                toolTip.Show(attrValue, lbxAvailableProperties, point);
            } else
                toolTip.Hide(lbxAvailableProperties);
        }

        private void lbxAvailableProperties_MouseLeave(object sender, EventArgs e) {
            toolTip.Hide(lbxAvailableProperties);
        }

        private void lbxAvailableProperties_SelectedIndexChanged(object sender, EventArgs e) {
            UpdateButtonStates();
        }

        // Quick attribute transfer
        private void lbxAvailableProperties_MouseDoubleClick(object sender, MouseEventArgs e) {
            // Uses the same guard as the Add button, so a double-click copies the highlighted
            // names only for two distinct elements.
            if (listSelector != null && CanAddSelectedProperties) {
                listSelector.AddSelectedInputItems();
                UpdateButtonStates();
            }
        }

        // Quick attribute transfer
        private void btAdd_Click(object sender, EventArgs e) {
            if (listSelector != null && CanAddSelectedProperties) {
                listSelector.AddSelectedInputItems();
                UpdateButtonStates();
            }
        }

        private void btRemove_Click(object sender, EventArgs e) {
            // Removing needs no element check, because it only takes names out of the transfer
            // list.
            if (listSelector != null) {
                listSelector.RemoveSelectedItems();
                UpdateButtonStates();
            }
        }

        /// <summary>
        /// Reordering matters because commit passes the names in list order; the count is
        /// unchanged, so button states are not recomputed.
        /// </summary>
        private void btUp_Click(object sender, EventArgs e) {
            listSelector?.MoveSelectedUp();
        }

        private void btDown_Click(object sender, EventArgs e) {
            listSelector?.MoveSelectedDown();
        }

        private void btUseSelectedSourceElement_Click(object sender, System.EventArgs e) {

            // An empty selection keeps the previous source.
            var selectedElement = SelectionHelper.SelectedElement;
            if (selectedElement == null) return;
            // The new source gets a fresh change service, and the display refresh rebuilds both
            // lists from its stereotype.
            SourceElement = selectedElement;
            DisplayElement(SourceElement, tbSourceElementName, tbSourceElementFriendlyStereotype, tbSourceElementAuthor);
        }

        private void btUseSelectedTargetElement_Click(object sender, EventArgs e) {

            var selectedElement = SelectionHelper.SelectedElement;
            if (selectedElement == null) return;
            // Displaying the target also rebuilds the lists from the source, so names already
            // queued for transfer are cleared.
            targetElement = selectedElement;
            DisplayElement(targetElement, tbTargetElementName, tbTargetElementFriendlyStereotype, tbTargetElementAuthor);
        }

        private void btSwap_Click(object sender, System.EventArgs e) {

            // Swapping with either side empty would leave one side null, so it does nothing.
            if (targetElement == null || SourceElement == null) return;

            var swap = SourceElement;
            SourceElement = targetElement;
            targetElement = swap;

            // The refresh is skipped here so that it runs once, after both sides show their new
            // elements.
            DisplayElement(SourceElement, tbSourceElementName, tbSourceElementFriendlyStereotype, tbSourceElementAuthor, false);
            DisplayElement(targetElement, tbTargetElementName, tbTargetElementFriendlyStereotype, tbTargetElementAuthor);
        }

        #endregion

        // Other methods
        // -------------------------------------------------------------------------------------------------------------
        #region Other methods

        private void DisplayElement(Element element, TextBox tbElementName, TextBox tbFriendlyStereotypeName, TextBox tbElementAuthor, bool bRefreshUI = true) {

            // A null element leaves the text boxes and the buttons unchanged.
            if (element == null) return;

            tbElementName.Text = element.Name;
            tbFriendlyStereotypeName.Text = StereotypeNames.GetFriendlyName(element.Stereotype);
            tbElementAuthor.Text = element.Author;
            if (bRefreshUI) UpdateSwapButton();
        }

        #endregion

        // -------------------------------------------------------------------------------------------------------------
        #region Move values, merge etc

        private bool IsTargetLocked() {
            // Callers reach this only with a target set: merge checks it, and commit needs
            // transfer entries, which can only be added once both elements are set.
            if (targetElement.Locked) {
                MessageHelper.ShowError("Target element is locked", false);
                return true;
            }
            return false;
        }

        private void btCommitTransfer_Click(object sender, EventArgs e) {

            // The button is already disabled for an empty list; this guard also covers calls made
            // while it is enabled.
            if (lbxPropertiesForValueTransfer.Items.Count <= 0) return;
            if (IsTargetLocked()) return;

            var attributesAndOperations = new List<string>();
            // The list is built in the transfer list's top-to-bottom order, which the Up and Down
            // buttons control.
            foreach (string item in lbxPropertiesForValueTransfer.Items)
                attributesAndOperations.Add(item.ToString());

            // Diagrams are refreshed only after a reported success; any exception from the refresh
            // is swallowed, so the transfer result stands.
            if (ElementChangeService.TransferPropertyValues(SourceElement, targetElement, attributesAndOperations)) {
                try {
                    RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
                } catch {
                }
            }
        }

        private void btMerge_Click(object sender, EventArgs e) {
            if (SourceElement == null || targetElement == null) return;
            if (IsTargetLocked()) return;

            // A missing licence manager, or a target stereotype it marks as restricted, blocks the
            // merge with an info message.
            var licence = (EaLicenseManager)LicenseManagerBase.Instance;
            if (licence == null || licence.IsRestrictedStereotype(targetElement.Stereotype)) {
                MessageHelper.ShowInfo("You need a license to merge elements that are not of Norvimex type", true, false);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            // On success the merge button is disabled so the same pair cannot be merged again
            // without new button states.
            if (ElementMergeSet.TryMerge(SourceElement, targetElement)) {
                btMerge.Enabled = false;
                RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
            }
            // Runs whatever the merge result was, so diagrams and the diagram element loader
            // reflect any partial change.
            RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
            DiagramElementLoader.Reload();
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region Help

        private void btHelp_Click(object sender, EventArgs e) {
            // Passes this dialog's guidance topic to the help launcher.
            GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.TransferElementPropertyValuesTopic);
        }

        #endregion

        #region Close Form

        private void btClose_Click(object sender, EventArgs e) {
            Close();
        }

        #endregion

        #endregion

        // -------------------------------------------------------------------------------------------------------------
        #region Controls

        private IContainer components;
        private Button btUseSelectedSourceElement;
        private GroupBox gbSourceElement;
        private Label label2;
        private TextBox tbSourceElementFriendlyStereotype;
        private Label label1;
        private TextBox tbSourceElementName;
        private GroupBox groupBox2;
        private Label label5;
        private TextBox tbTargetElementFriendlyStereotype;
        private Label label6;
        private TextBox tbTargetElementName;
        private Button btUseSelectedTargetElement;
        private Label label7;
        private Button btClose;
        private Button btHelp;
        private Button btSwap;
        private Label label3;
        private TextBox tbSourceElementAuthor;
        private Label label4;
        private TextBox tbTargetElementAuthor;
        /// <summary>
        /// Holds the source's candidate names; it allows extended multi-select, so several names
        /// can be moved at once.
        /// </summary>
        private ListBox lbxAvailableProperties;
        /// <summary>
        /// Holds the names whose values will be copied, in the order that commit uses.
        /// </summary>
        private ListBox lbxPropertiesForValueTransfer;
        private Button btRemove;
        private Button btAdd;
        private Label label8;
        private Label label9;
        private Button btCommitTransfer;
        private Button btMerge;
        private Button btDown;
        private Button btUp;
        /// <summary>
        /// Created with the components container, so it is disposed along with it.
        /// </summary>
        private ToolTip toolTip;

        protected override void Dispose(bool disposing) {
            // Disposing the container also disposes the tooltip it owns.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the layout: the name, type and author boxes are disabled and serve as displays
        /// only, and Commit, Swap and Merge start disabled until the update methods enable them.
        /// The form Name set here is what ShowTransferForm looks up, and TopMost keeps the dialog
        /// above other windows.
        /// </summary>
        private void InitializeComponent() {

            components = new System.ComponentModel.Container();
            ComponentResourceManager resourceManager = new ComponentResourceManager(typeof(TransferElementPropertyValuesForm));
            btUseSelectedSourceElement = new Button();
            gbSourceElement = new GroupBox();
            label8 = new Label();
            lbxAvailableProperties = new ListBox();
            label3 = new Label();
            tbSourceElementAuthor = new TextBox();
            label2 = new Label();
            tbSourceElementFriendlyStereotype = new TextBox();
            label1 = new Label();
            tbSourceElementName = new TextBox();
            groupBox2 = new GroupBox();
            btDown = new System.Windows.Forms.Button();
            btCommitTransfer = new Button();
            label9 = new Label();
            lbxPropertiesForValueTransfer = new ListBox();
            label4 = new Label();
            tbTargetElementAuthor = new TextBox();
            label5 = new Label();
            tbTargetElementFriendlyStereotype = new TextBox();
            label6 = new Label();
            tbTargetElementName = new TextBox();
            btUseSelectedTargetElement = new Button();
            label7 = new Label();
            btClose = new Button();
            btHelp = new Button();
            btSwap = new Button();
            btRemove = new Button();
            btAdd = new Button();
            btMerge = new Button();
            btUp = new System.Windows.Forms.Button();
            toolTip = new ToolTip(components);
            gbSourceElement.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // btUseSelectedSourceElement
            // 
            btUseSelectedSourceElement.Location = new Point(29, 37);
            btUseSelectedSourceElement.Name = "btUseSelectedSourceElement";
            btUseSelectedSourceElement.Size = new Size(417, 50);
            btUseSelectedSourceElement.TabIndex = 10;
            btUseSelectedSourceElement.Text = "Use Selected Element";
            btUseSelectedSourceElement.UseVisualStyleBackColor = true;
            btUseSelectedSourceElement.Click += btUseSelectedSourceElement_Click;
            // 
            // SourceElement
            // 
            gbSourceElement.BackColor = Color.FloralWhite;
            gbSourceElement.Controls.Add(label8);
            gbSourceElement.Controls.Add(lbxAvailableProperties);
            gbSourceElement.Controls.Add(label3);
            gbSourceElement.Controls.Add(tbSourceElementAuthor);
            gbSourceElement.Controls.Add(label2);
            gbSourceElement.Controls.Add(tbSourceElementFriendlyStereotype);
            gbSourceElement.Controls.Add(label1);
            gbSourceElement.Controls.Add(tbSourceElementName);
            gbSourceElement.Controls.Add(btUseSelectedSourceElement);
            gbSourceElement.Location = new Point(16, 17);
            gbSourceElement.Name = "SourceElement";
            gbSourceElement.Size = new Size(475, 866);
            gbSourceElement.TabIndex = 1;
            gbSourceElement.TabStop = false;
            gbSourceElement.Text = "Source Element";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(29, 313);
            label8.Name = "label8";
            label8.Size = new Size(81, 20);
            label8.TabIndex = 37;
            label8.Text = "Properties";
            // 
            // lbxAvailableProperties
            // 
            lbxAvailableProperties.FormattingEnabled = true;
            lbxAvailableProperties.ItemHeight = 20;
            lbxAvailableProperties.Location = new Point(29, 338);
            lbxAvailableProperties.Name = "lbxAvailableProperties";
            lbxAvailableProperties.SelectionMode = SelectionMode.MultiExtended;
            lbxAvailableProperties.Size = new Size(417, 504);
            lbxAvailableProperties.TabIndex = 36;
            lbxAvailableProperties.SelectedIndexChanged += lbxAvailableProperties_SelectedIndexChanged;
            lbxAvailableProperties.MouseDoubleClick += lbxAvailableProperties_MouseDoubleClick;
            lbxAvailableProperties.MouseLeave += lbxAvailableProperties_MouseLeave;
            lbxAvailableProperties.MouseMove += lbxAvailableProperties_MouseMove;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(29, 240);
            label3.Name = "label3";
            label3.Size = new Size(57, 20);
            label3.TabIndex = 12;
            label3.Text = "Author";
            // 
            // tbSourceElementAuthor
            // 
            tbSourceElementAuthor.BackColor = Color.FloralWhite;
            tbSourceElementAuthor.Enabled = false;
            tbSourceElementAuthor.Location = new Point(29, 263);
            tbSourceElementAuthor.Name = "tbSourceElementAuthor";
            tbSourceElementAuthor.Size = new Size(417, 26);
            tbSourceElementAuthor.TabIndex = 11;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(29, 170);
            label2.Name = "label2";
            label2.Size = new Size(43, 20);
            label2.TabIndex = 3;
            label2.Text = "Type";
            // 
            // tbSourceElementFriendlyStereotype
            // 
            tbSourceElementFriendlyStereotype.BackColor = Color.FloralWhite;
            tbSourceElementFriendlyStereotype.Enabled = false;
            tbSourceElementFriendlyStereotype.Location = new Point(29, 193);
            tbSourceElementFriendlyStereotype.Name = "tbSourceElementFriendlyStereotype";
            tbSourceElementFriendlyStereotype.Size = new Size(417, 26);
            tbSourceElementFriendlyStereotype.TabIndex = 2;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(29, 105);
            label1.Name = "label1";
            label1.Size = new Size(51, 20);
            label1.TabIndex = 1;
            label1.Text = "Name";
            // 
            // tbSourceElementName
            // 
            tbSourceElementName.BackColor = Color.FloralWhite;
            tbSourceElementName.Enabled = false;
            tbSourceElementName.Location = new Point(29, 128);
            tbSourceElementName.Name = "tbSourceElementName";
            tbSourceElementName.Size = new Size(417, 26);
            tbSourceElementName.TabIndex = 0;
            // 
            // groupBox2
            // 
            groupBox2.BackColor = Color.FloralWhite;
            groupBox2.Controls.Add(btDown);
            groupBox2.Controls.Add(btCommitTransfer);
            groupBox2.Controls.Add(label9);
            groupBox2.Controls.Add(lbxPropertiesForValueTransfer);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(tbTargetElementAuthor);
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(tbTargetElementFriendlyStereotype);
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(tbTargetElementName);
            groupBox2.Controls.Add(btUseSelectedTargetElement);
            groupBox2.Location = new Point(592, 17);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(506, 866);
            groupBox2.TabIndex = 4;
            groupBox2.TabStop = false;
            groupBox2.Text = "Target Element";
            // 
            // btDown
            // 
            btDown.ForeColor = Color.White;
            btDown.Image = (Image)resourceManager.GetObject("btDown.Image");
            btDown.Location = new Point(458, 557);
            btDown.Name = "btDown";
            btDown.Size = new Size(34, 58);
            btDown.TabIndex = 77;
            btDown.UseVisualStyleBackColor = true;
            btDown.Click += btDown_Click;
            // 
            // btCommitTransfer
            // 
            btCommitTransfer.Enabled = false;
            btCommitTransfer.Location = new Point(30, 801);
            btCommitTransfer.Name = "btCommitTransfer";
            btCommitTransfer.Size = new Size(417, 41);
            btCommitTransfer.TabIndex = 63;
            btCommitTransfer.Text = "Commit Transfer";
            btCommitTransfer.UseVisualStyleBackColor = true;
            btCommitTransfer.Click += btCommitTransfer_Click;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(30, 313);
            label9.Name = "label9";
            label9.Size = new Size(212, 20);
            label9.TabIndex = 62;
            label9.Text = "Properties for Value Transfer";
            // 
            // lbxPropertiesForValueTransfer
            // 
            lbxPropertiesForValueTransfer.FormattingEnabled = true;
            lbxPropertiesForValueTransfer.ItemHeight = 20;
            lbxPropertiesForValueTransfer.Location = new Point(30, 338);
            lbxPropertiesForValueTransfer.Name = "lbxPropertiesForValueTransfer";
            lbxPropertiesForValueTransfer.SelectionMode = SelectionMode.MultiExtended;
            lbxPropertiesForValueTransfer.Size = new Size(417, 444);
            lbxPropertiesForValueTransfer.TabIndex = 61;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(29, 240);
            label4.Name = "label4";
            label4.Size = new Size(57, 20);
            label4.TabIndex = 32;
            label4.Text = "Author";
            // 
            // tbTargetElementAuthor
            // 
            tbTargetElementAuthor.BackColor = Color.FloralWhite;
            tbTargetElementAuthor.Enabled = false;
            tbTargetElementAuthor.Location = new Point(30, 263);
            tbTargetElementAuthor.Name = "tbTargetElementAuthor";
            tbTargetElementAuthor.Size = new Size(417, 26);
            tbTargetElementAuthor.TabIndex = 31;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(29, 170);
            label5.Name = "label5";
            label5.Size = new Size(43, 20);
            label5.TabIndex = 3;
            label5.Text = "Type";
            // 
            // tbTargetElementFriendlyStereotype
            // 
            tbTargetElementFriendlyStereotype.BackColor = Color.FloralWhite;
            tbTargetElementFriendlyStereotype.Enabled = false;
            tbTargetElementFriendlyStereotype.Location = new Point(30, 193);
            tbTargetElementFriendlyStereotype.Name = "tbTargetElementFriendlyStereotype";
            tbTargetElementFriendlyStereotype.Size = new Size(417, 26);
            tbTargetElementFriendlyStereotype.TabIndex = 2;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(29, 105);
            label6.Name = "label6";
            label6.Size = new Size(51, 20);
            label6.TabIndex = 1;
            label6.Text = "Name";
            // 
            // tbTargetElementName
            // 
            tbTargetElementName.BackColor = Color.FloralWhite;
            tbTargetElementName.Enabled = false;
            tbTargetElementName.Location = new Point(30, 128);
            tbTargetElementName.Name = "tbTargetElementName";
            tbTargetElementName.Size = new Size(417, 26);
            tbTargetElementName.TabIndex = 0;
            // 
            // btUseSelectedTargetElement
            // 
            btUseSelectedTargetElement.Location = new Point(30, 37);
            btUseSelectedTargetElement.Name = "btUseSelectedTargetElement";
            btUseSelectedTargetElement.Size = new Size(417, 50);
            btUseSelectedTargetElement.TabIndex = 30;
            btUseSelectedTargetElement.Text = "Use Selected Element";
            btUseSelectedTargetElement.UseVisualStyleBackColor = true;
            btUseSelectedTargetElement.Click += btUseSelectedTargetElement_Click;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label7.Location = new Point(562, 431);
            label7.Name = "label7";
            label7.Size = new Size(0, 32);
            label7.TabIndex = 5;
            // 
            // btClose
            // 
            btClose.DialogResult = DialogResult.Cancel;
            btClose.Location = new Point(1114, 833);
            btClose.Name = "btClose";
            btClose.Size = new Size(134, 50);
            btClose.TabIndex = 60;
            btClose.Text = "Close";
            btClose.UseVisualStyleBackColor = true;
            btClose.Click += btClose_Click;
            // 
            // btHelp
            // 
            btHelp.Location = new Point(1113, 767);
            btHelp.Name = "btHelp";
            btHelp.Size = new Size(135, 50);
            btHelp.TabIndex = 50;
            btHelp.Text = "Help";
            btHelp.UseVisualStyleBackColor = true;
            btHelp.Click += btHelp_Click;
            // 
            // btSwap
            // 
            btSwap.Enabled = false;
            btSwap.Location = new Point(505, 54);
            btSwap.Name = "btSwap";
            btSwap.Size = new Size(73, 50);
            btSwap.TabIndex = 45;
            btSwap.Text = "Swap";
            btSwap.UseVisualStyleBackColor = true;
            btSwap.Click += btSwap_Click;
            // 
            // btRemove
            // 
            btRemove.Font = new Font("Bauhaus 93", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btRemove.Location = new Point(505, 574);
            btRemove.Name = "btRemove";
            btRemove.Size = new Size(73, 45);
            btRemove.TabIndex = 74;
            btRemove.Text = "<--";
            btRemove.UseVisualStyleBackColor = true;
            btRemove.Click += btRemove_Click;
            // 
            // btAdd
            // 
            btAdd.Font = new Font("Bauhaus 93", 8F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btAdd.Location = new Point(505, 517);
            btAdd.Name = "btAdd";
            btAdd.Size = new Size(73, 45);
            btAdd.TabIndex = 73;
            btAdd.Text = "-->";
            btAdd.UseVisualStyleBackColor = true;
            btAdd.Click += btAdd_Click;
            // 
            // btMerge
            // 
            btMerge.Enabled = false;
            btMerge.Location = new Point(1114, 17);
            btMerge.Name = "btMerge";
            btMerge.Size = new Size(134, 125);
            btMerge.TabIndex = 75;
            btMerge.Text = "Merge Source Element into Target Element";
            btMerge.UseVisualStyleBackColor = true;
            btMerge.Click += btMerge_Click;
            // 
            // btUp
            // 
            btUp.ForeColor = Color.White;
            btUp.Image = (Image)resourceManager.GetObject("btUp.Image");
            btUp.Location = new Point(1050, 504);
            btUp.Name = "btUp";
            btUp.Size = new Size(34, 58);
            btUp.TabIndex = 76;
            btUp.UseVisualStyleBackColor = true;
            btUp.Click += btUp_Click;
            // 
            // TransferElementPropertyValuesForm
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1263, 897);
            Controls.Add(btUp);
            Controls.Add(btMerge);
            Controls.Add(btRemove);
            Controls.Add(btSwap);
            Controls.Add(btAdd);
            Controls.Add(btClose);
            Controls.Add(btHelp);
            Controls.Add(label7);
            Controls.Add(groupBox2);
            Controls.Add(gbSourceElement);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resourceManager.GetObject("$this.Icon");
            Name = "TransferElementPropertyValuesForm";
            Text = "Transfer Element Property Values";
            TopMost = true;
            gbSourceElement.ResumeLayout(false);
            gbSourceElement.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #endregion
    }
}
