/*
 * A window that moves the elements of one chosen stereotype from a source package to a target
 * package in the EA model. ShowRelocationForm opens it only when no form named
 * "ElementRelocationForm" is open, and InitializeForm fills the stereotype list and presets the
 * source package and stereotype from an optional element or package. The selection lives in three
 * fields: source package, target package and internal stereotype name. The handlers that change
 * these fields end by recomputing which buttons are enabled, either directly or through
 * PositionPackageInUI. The move itself is delegated to ElementQueries.RelocateElements, after
 * which both package views are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EA;
using System.IO;
using System.IO.Compression;

using App.DiagramMaintenance;
using EaIntegration;
using GuidanceTopics;
using Hierarchy;
using Utilities;
using Norvimex.Utilities;

namespace Norvimex.ModelManagement
{
    public class ElementRelocationForm : Form
    {

        #region Public Interface

        // Singleton but has parameterized show function
        internal static bool ShowRelocationForm(EA.Element anElement, EA.Package aPackage)
        {
            // Application.OpenForms is looked up by Name, which InitializeComponent sets to
            // "ElementRelocationForm", so a call while the window is already open shows nothing
            // and returns false.
            if (Application.OpenForms["ElementRelocationForm"] == null)
            {
                ElementRelocationForm newForm = new ElementRelocationForm();
                if (InitializeForm(newForm, anElement, aPackage))
                {
                    newForm.Show();
                    return true;
                }
            }

            return false;

        }

        #endregion

        #region Private Variables
        EA.Package _SourcePackage = null;
        EA.Package _TargetPackage = null;
        
        /// <summary>
        /// Holds the internal stereotype name, not the friendly name shown in the combo box; null
        /// keeps Relocate disabled.
        /// </summary>
        String _sSearchForElementStereotype = null;

        #endregion

        #region Constructor and SetPackageType
        public ElementRelocationForm()
        {
            InitializeComponent();
 
        }

        /// <summary>
        /// When only an element is given, its owning package (found from PackageID) becomes the
        /// source. When both arguments are null, no source or stereotype is preset. This method
        /// always returns true.
        /// </summary>
        internal static bool InitializeForm(ElementRelocationForm newForm, EA.Element anElement, EA.Package aPackage)
        {
            if (anElement != null && aPackage == null)
                aPackage = new App.DiagramMaintenance.PackageLocator(anElement.PackageID).Package;

            newForm._SourcePackage = aPackage;
            newForm._sSearchForElementStereotype = (anElement == null) ? null : anElement.Stereotype;

            // List every element stereotype except the tabular and calculation ones
            foreach (KeyValuePair<string, string> kvp in ConnectorTypeMap.StereotypeHelper)
            {
                string key = kvp.Key;
                // Empty keys and stereotypes matching the tabular and calculation set are skipped;
                // the list shows friendly names, which cmbElementStereotype_SelectedIndexChanged
                // maps back to internal names.
                if (!String.IsNullOrEmpty(key) && !StereotypeMatcher.Matches(key, LanguageConstants.TabularAndCalculationStereotypes))
                {
                    string sElementStereotypeDisplayName = StereotypeNames.GetFriendlyStereotypeName(key);
                    newForm.cmbElementStereotype.Items.Add(sElementStereotypeDisplayName);
                }
            }

            // Just make sure it's not null!
            if (anElement != null && !String.IsNullOrEmpty(anElement.Stereotype))
            {
                // This runs only after the list is filled, because SetElementStereotype finds the
                // entry by its displayed text.
                SetElementStereotype(newForm, anElement.Stereotype);
            }

            if (newForm._SourcePackage != null)
                newForm.PositionPackageInUI(newForm._SourcePackage, newForm.tbSourcePackagePath, newForm.tbSourcePackageFriendlyStereotype, true);

            return true;
        }

        private static void SetElementStereotype(ElementRelocationForm form, string sElmStereotypeName)
        {
            string sFriendlyName = StereotypeNames.GetFriendlyStereotypeName(sElmStereotypeName);
            // FindStringExact returns -1 when no item matches, which clears the selection. A
            // changed index raises SelectedIndexChanged, which stores the internal name back into
            // _sSearchForElementStereotype.
            form.cmbElementStereotype.SelectedIndex = form.cmbElementStereotype.FindStringExact(sFriendlyName);
            form.UpdateButtonStates();
        }



        internal void UpdateButtonStates()
        {
            this.lb_ElementStereotype_Name.Text = "";
            // Relocate needs both packages, a chosen stereotype, and a source that is not the same
            // package object as the target (compared by reference).
            this.btRelocate.Enabled = (_SourcePackage != null && this._TargetPackage != null && _SourcePackage != _TargetPackage && _sSearchForElementStereotype != null);
            // Swap needs only both packages; equal packages may still be swapped.
            this.btSwap.Enabled = (_SourcePackage != null && this._TargetPackage != null);

        }

        /// <summary>
        /// Just forwards to UpdateButtonStates.
        /// </summary>
        internal void RefreshButtonStates()
        {
            UpdateButtonStates();
        }

        #endregion

        #region UI Events
        private void cmbElementStereotype_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection the Text is empty, so the previously stored stereotype is kept.
            if (!String.IsNullOrEmpty(cmbElementStereotype.Text))
            {
                string sFriendlyStereotypeName = cmbElementStereotype.Text;
                _sSearchForElementStereotype = StereotypeNames.GetInternalStereotypeName(sFriendlyStereotypeName);

                lb_ElementStereotype_Name.Text = _sSearchForElementStereotype;
            }
            UpdateButtonStates();
        }

        private void btUseTypeOfSelectedElement_Click(object sender, EventArgs e)
        {
            // Nothing changes when no element is selected.
            EA.Element anElement = SelectionHelper.SelectedElement;
            if (anElement != null)
            {
                App.DiagramMaintenance.PackageLocator sp = new App.DiagramMaintenance.PackageLocator(anElement.PackageID);
                _SourcePackage = sp.Package;

                SetElementStereotype(this, anElement.Stereotype);

                // Passes false because SetElementStereotype has already refreshed the buttons
                // after _SourcePackage was assigned.
                PositionPackageInUI(_SourcePackage, tbSourcePackagePath, tbSourcePackageFriendlyStereotype, false);
            }
        }

        private void btUseSelectedSourcePackage_Click(object sender, EventArgs e)
        {
            EA.Package selectedPackage = SelectionHelper.SelectedPackage;
            if (selectedPackage == null) {
                // Without a selected package the previous source stays in place.
                return;
            }
            _SourcePackage = selectedPackage;

            PositionPackageInUI(_SourcePackage, tbSourcePackagePath, tbSourcePackageFriendlyStereotype);
        }


        private void btUseSelectedTargetPackage_Click(object sender, EventArgs e)
        {
            EA.Package selectedPackage = SelectionHelper.SelectedPackage;
            if (selectedPackage == null)
            {
                return;
            }
            // The target is never preset by InitializeForm, so this handler and Swap are the only
            // ways to set it.
            _TargetPackage = selectedPackage;
            PositionPackageInUI(_TargetPackage, tbTargetPackagePath, tbTargetPackageFriendlyStereotype);
        }


        private void btSwap_Click(object sender, EventArgs e)
        {
            if (_SourcePackage != null && _TargetPackage != null)
            {
                EA.Package TempPackage = _SourcePackage;
                
                _SourcePackage = _TargetPackage;
                _TargetPackage = TempPackage;
                
                // Only the second call refreshes the buttons, once both text boxes show the
                // swapped packages.
                PositionPackageInUI(_SourcePackage, tbSourcePackagePath, tbSourcePackageFriendlyStereotype, false);
                PositionPackageInUI(_TargetPackage, tbTargetPackagePath, tbTargetPackageFriendlyStereotype, true);
            }
        }


        private void PositionPackageInUI(EA.Package package, TextBox tbPackagePath, TextBox tbFriendlyStereotypeName, bool bRefreshUI = true)
        {
            if (package == null)
                return;

            tbPackagePath.Text = App.DiagramMaintenance.PackageLocator.GetQualifiedName(package, App.DiagramMaintenance.PackageLocator.PathFormat.DotSeparated, 10);
            // A package without an element shows an empty type box.
            tbFriendlyStereotypeName.Text = package.Element == null ? "" : StereotypeNames.GetFriendlyPackageStereotype(package.Element.Stereotype);

            if (bRefreshUI)
                RefreshButtonStates();
        }


        private void btRelocate_Click(object sender, EventArgs e)
        {
            // Repeats the enabling rule of btRelocate, but also rejects an empty stereotype name,
            // not just null.
            if (_SourcePackage != null && _TargetPackage != null && _SourcePackage != _TargetPackage && !String.IsNullOrEmpty(_sSearchForElementStereotype))
            {
                // LockCommand(true) and LockCommand(false) bracket the relocation and both view
                // refreshes.
                MessageHelper.LockCommand(true);
                
                // The two check boxes choose whether sub-packages and sub-elements of the source
                // are searched; both start checked.
                ElementQueries.RelocateElements(_SourcePackage, _TargetPackage, _sSearchForElementStereotype, ckbIncludeChildPackages.Checked, ckbIncludeChildElements.Checked, 0);

                UpdateButtonStates();

                // Refresh
                RepositoryHolder.Connection.ElementRepository.RefreshModelView(_SourcePackage.PackageID);
                RepositoryHolder.Connection.ElementRepository.RefreshModelView(_TargetPackage.PackageID);
                
                MessageHelper.LockCommand(false);
            }
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            // Passes the relocation topic to the help launcher's IsTopicAvailable.
            GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.RelocateElementsTopic);
        }


        private void btClose_Click(object sender, EventArgs e)
        {
            // btClose also carries DialogResult.Cancel, but because the window is shown modeless,
            // this Close call is what dismisses it.
            this.Close();
        }
        #endregion

        #region Developer Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementRelocationForm));
            this.btUseSelectedSourcePackage = new System.Windows.Forms.Button();
            this.SourcePackage = new System.Windows.Forms.GroupBox();
            this.ckbIncludeChildElements = new System.Windows.Forms.CheckBox();
            this.ckbIncludeChildPackages = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbSourcePackageFriendlyStereotype = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbSourcePackagePath = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lb_ElementStereotype_Name = new System.Windows.Forms.Label();
            this.cmbElementStereotype = new System.Windows.Forms.ComboBox();
            this.lbFriendlyConnectorStereotype = new System.Windows.Forms.Label();
            this.btRelocate = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbTargetPackageFriendlyStereotype = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbTargetPackagePath = new System.Windows.Forms.TextBox();
            this.btUseSelectedTargetPackage = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btSwap = new System.Windows.Forms.Button();
            this.btUseTypeOfSelectedElement = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SourcePackage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btUseSelectedSourcePackage
            // 
            this.btUseSelectedSourcePackage.Location = new System.Drawing.Point(31, 37);
            this.btUseSelectedSourcePackage.Name = "btUseSelectedSourcePackage";
            this.btUseSelectedSourcePackage.Size = new System.Drawing.Size(189, 50);
            this.btUseSelectedSourcePackage.TabIndex = 10;
            this.btUseSelectedSourcePackage.Text = "Use Selected Package";
            this.btUseSelectedSourcePackage.UseVisualStyleBackColor = true;
            this.btUseSelectedSourcePackage.Click += new System.EventHandler(this.btUseSelectedSourcePackage_Click);
            // 
            // SourcePackage
            // 
            this.SourcePackage.BackColor = System.Drawing.Color.FloralWhite;
            this.SourcePackage.Controls.Add(this.ckbIncludeChildElements);
            this.SourcePackage.Controls.Add(this.ckbIncludeChildPackages);
            this.SourcePackage.Controls.Add(this.label2);
            this.SourcePackage.Controls.Add(this.tbSourcePackageFriendlyStereotype);
            this.SourcePackage.Controls.Add(this.label1);
            this.SourcePackage.Controls.Add(this.tbSourcePackagePath);
            this.SourcePackage.Controls.Add(this.btUseSelectedSourcePackage);
            this.SourcePackage.Location = new System.Drawing.Point(23, 24);
            this.SourcePackage.Name = "SourcePackage";
            this.SourcePackage.Size = new System.Drawing.Size(475, 314);
            this.SourcePackage.TabIndex = 1;
            this.SourcePackage.TabStop = false;
            this.SourcePackage.Text = "Source Package";
            // 
            // ckbIncludeChildElements
            // 
            this.ckbIncludeChildElements.AutoSize = true;
            this.ckbIncludeChildElements.Checked = true;
            this.ckbIncludeChildElements.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbIncludeChildElements.Location = new System.Drawing.Point(242, 74);
            this.ckbIncludeChildElements.Name = "ckbIncludeChildElements";
            this.ckbIncludeChildElements.Size = new System.Drawing.Size(220, 24);
            this.ckbIncludeChildElements.TabIndex = 14;
            this.ckbIncludeChildElements.Text = "Search Element Hierarchy";
            this.toolTip1.SetToolTip(this.ckbIncludeChildElements, "Elements that you wish to move may be located in sub-elements");
            this.ckbIncludeChildElements.UseVisualStyleBackColor = true;
            // 
            // ckbIncludeChildPackages
            // 
            this.ckbIncludeChildPackages.AutoSize = true;
            this.ckbIncludeChildPackages.Checked = true;
            this.ckbIncludeChildPackages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbIncludeChildPackages.Location = new System.Drawing.Point(242, 37);
            this.ckbIncludeChildPackages.Name = "ckbIncludeChildPackages";
            this.ckbIncludeChildPackages.Size = new System.Drawing.Size(223, 24);
            this.ckbIncludeChildPackages.TabIndex = 12;
            this.ckbIncludeChildPackages.Text = "Search Package Hierarchy";
            this.toolTip1.SetToolTip(this.ckbIncludeChildPackages, "Elements that you wish to move may be located in sub-packages");
            this.ckbIncludeChildPackages.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 105);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(109, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Package Type";
            // 
            // tbSourcePackageFriendlyStereotype
            // 
            this.tbSourcePackageFriendlyStereotype.BackColor = System.Drawing.Color.FloralWhite;
            this.tbSourcePackageFriendlyStereotype.Enabled = false;
            this.tbSourcePackageFriendlyStereotype.Location = new System.Drawing.Point(35, 128);
            this.tbSourcePackageFriendlyStereotype.Name = "tbSourcePackageFriendlyStereotype";
            this.tbSourcePackageFriendlyStereotype.Size = new System.Drawing.Size(417, 26);
            this.tbSourcePackageFriendlyStereotype.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(31, 176);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Path";
            // 
            // tbSourcePackagePath
            // 
            this.tbSourcePackagePath.BackColor = System.Drawing.Color.FloralWhite;
            this.tbSourcePackagePath.Location = new System.Drawing.Point(31, 199);
            this.tbSourcePackagePath.Multiline = true;
            this.tbSourcePackagePath.Name = "tbSourcePackagePath";
            this.tbSourcePackagePath.ReadOnly = true;
            this.tbSourcePackagePath.Size = new System.Drawing.Size(417, 97);
            this.tbSourcePackagePath.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox1.Controls.Add(this.lb_ElementStereotype_Name);
            this.groupBox1.Controls.Add(this.cmbElementStereotype);
            this.groupBox1.Controls.Add(this.lbFriendlyConnectorStereotype);
            this.groupBox1.Controls.Add(this.btRelocate);
            this.groupBox1.Location = new System.Drawing.Point(504, 24);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(422, 314);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Element Type:";
            // 
            // lb_ElementStereotype_Name
            // 
            this.lb_ElementStereotype_Name.AutoSize = true;
            this.lb_ElementStereotype_Name.Location = new System.Drawing.Point(121, 0);
            this.lb_ElementStereotype_Name.Name = "lb_ElementStereotype_Name";
            this.lb_ElementStereotype_Name.Size = new System.Drawing.Size(83, 20);
            this.lb_ElementStereotype_Name.TabIndex = 32;
            this.lb_ElementStereotype_Name.Text = "Undefined";
            // 
            // cmbElementStereotype
            // 
            this.cmbElementStereotype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbElementStereotype.FormattingEnabled = true;
            this.cmbElementStereotype.Location = new System.Drawing.Point(22, 128);
            this.cmbElementStereotype.Name = "cmbElementType";
            this.cmbElementStereotype.Size = new System.Drawing.Size(380, 28);
            this.cmbElementStereotype.TabIndex = 40;
            this.cmbElementStereotype.SelectedIndexChanged += new System.EventHandler(this.cmbElementStereotype_SelectedIndexChanged);
            // 
            // lbFriendlyConnectorStereotype
            // 
            this.lbFriendlyConnectorStereotype.AutoSize = true;
            this.lbFriendlyConnectorStereotype.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbFriendlyConnectorStereotype.Location = new System.Drawing.Point(131, 0);
            this.lbFriendlyConnectorStereotype.Name = "lbFriendlyConnectorStereotype";
            this.lbFriendlyConnectorStereotype.Size = new System.Drawing.Size(12, 17);
            this.lbFriendlyConnectorStereotype.TabIndex = 28;
            this.lbFriendlyConnectorStereotype.Text = " ";
            // 
            // btRelocate
            // 
            this.btRelocate.Enabled = false;
            this.btRelocate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btRelocate.Location = new System.Drawing.Point(22, 199);
            this.btRelocate.Name = "btRelocate";
            this.btRelocate.Size = new System.Drawing.Size(380, 97);
            this.btRelocate.TabIndex = 50;
            this.btRelocate.Text = ">> Relocate Elements of Selected Type >>";
            this.btRelocate.UseVisualStyleBackColor = true;
            this.btRelocate.Click += new System.EventHandler(this.btRelocate_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.FloralWhite;
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.tbTargetPackageFriendlyStereotype);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.tbTargetPackagePath);
            this.groupBox2.Controls.Add(this.btUseSelectedTargetPackage);
            this.groupBox2.Location = new System.Drawing.Point(932, 24);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(475, 314);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Target Package";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(27, 106);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(109, 20);
            this.label5.TabIndex = 3;
            this.label5.Text = "Package Type";
            // 
            // tbTargetPackageFriendlyStereotype
            // 
            this.tbTargetPackageFriendlyStereotype.BackColor = System.Drawing.Color.FloralWhite;
            this.tbTargetPackageFriendlyStereotype.Enabled = false;
            this.tbTargetPackageFriendlyStereotype.Location = new System.Drawing.Point(31, 128);
            this.tbTargetPackageFriendlyStereotype.Name = "tbTargetPackageFriendlyStereotype";
            this.tbTargetPackageFriendlyStereotype.Size = new System.Drawing.Size(417, 26);
            this.tbTargetPackageFriendlyStereotype.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(27, 176);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(42, 20);
            this.label6.TabIndex = 1;
            this.label6.Text = "Path";
            // 
            // tbTargetPackagePath
            // 
            this.tbTargetPackagePath.BackColor = System.Drawing.Color.FloralWhite;
            this.tbTargetPackagePath.Location = new System.Drawing.Point(31, 199);
            this.tbTargetPackagePath.Multiline = true;
            this.tbTargetPackagePath.Name = "tbTargetPackagePath";
            this.tbTargetPackagePath.ReadOnly = true;
            this.tbTargetPackagePath.Size = new System.Drawing.Size(417, 97);
            this.tbTargetPackagePath.TabIndex = 0;
            // 
            // btUseSelectedTargetPackage
            // 
            this.btUseSelectedTargetPackage.Location = new System.Drawing.Point(31, 37);
            this.btUseSelectedTargetPackage.Name = "btUseSelectedTargetPackage";
            this.btUseSelectedTargetPackage.Size = new System.Drawing.Size(417, 50);
            this.btUseSelectedTargetPackage.TabIndex = 30;
            this.btUseSelectedTargetPackage.Text = "Use Selected Package";
            this.btUseSelectedTargetPackage.UseVisualStyleBackColor = true;
            this.btUseSelectedTargetPackage.Click += new System.EventHandler(this.btUseSelectedTargetPackage_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(569, 438);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(0, 32);
            this.label7.TabIndex = 5;
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(1309, 358);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(98, 50);
            this.btClose.TabIndex = 100;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(1178, 358);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(99, 50);
            this.btHelp.TabIndex = 90;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btSwap
            // 
            this.btSwap.Enabled = false;
            this.btSwap.Location = new System.Drawing.Point(22, 358);
            this.btSwap.Name = "btSwap";
            this.btSwap.Size = new System.Drawing.Size(283, 50);
            this.btSwap.TabIndex = 60;
            this.btSwap.Text = "Swap Source And Target Package";
            this.btSwap.UseVisualStyleBackColor = true;
            this.btSwap.Click += new System.EventHandler(this.btSwap_Click);
            // 
            // btUseTypeOfSelectedElement
            // 
            this.btUseTypeOfSelectedElement.Location = new System.Drawing.Point(526, 61);
            this.btUseTypeOfSelectedElement.Name = "btUseTypeOfSelectedElement";
            this.btUseTypeOfSelectedElement.Size = new System.Drawing.Size(380, 72);
            this.btUseTypeOfSelectedElement.TabIndex = 20;
            this.btUseTypeOfSelectedElement.Text = "Use the Selected Element as Element Type and its Parent Package as Source Package";
            this.toolTip1.SetToolTip(this.btUseTypeOfSelectedElement, "Use the type of the selected element as the type of the elements to be relocated" +
        ", and use the parent package of the selected element as the source package");
            this.btUseTypeOfSelectedElement.UseVisualStyleBackColor = true;
            this.btUseTypeOfSelectedElement.Click += new System.EventHandler(this.btUseTypeOfSelectedElement_Click);
            // 
            // ElementRelocationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1430, 427);
            this.Controls.Add(this.btUseTypeOfSelectedElement);
            this.Controls.Add(this.btSwap);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.SourcePackage);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ElementRelocationForm";
            this.Text = "Relocate Elements";
            this.TopMost = true;
            this.SourcePackage.ResumeLayout(false);
            this.SourcePackage.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        #region Windows Control Variables
        /// <summary>
        /// The designer's container that owns toolTip1 and is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;		// Required designer variable.

        private System.Windows.Forms.Button btUseSelectedSourcePackage;
        private System.Windows.Forms.GroupBox SourcePackage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbSourcePackageFriendlyStereotype;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbSourcePackagePath;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbTargetPackageFriendlyStereotype;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbTargetPackagePath;
        private System.Windows.Forms.Button btUseSelectedTargetPackage;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Label lb_ElementStereotype_Name;
        private System.Windows.Forms.Button btSwap;
        private System.Windows.Forms.ComboBox cmbElementStereotype;
        private System.Windows.Forms.Label lbFriendlyConnectorStereotype;
        private System.Windows.Forms.Button btRelocate;
        private System.Windows.Forms.CheckBox ckbIncludeChildPackages;
        private System.Windows.Forms.CheckBox ckbIncludeChildElements;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btUseTypeOfSelectedElement;
        #endregion


    }
 

}
