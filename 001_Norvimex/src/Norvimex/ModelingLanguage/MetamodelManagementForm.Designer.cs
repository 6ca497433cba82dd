namespace Norvimex.ModelingLanguage
{
    partial class MetamodelManagementForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetamodelManagementForm));
            this.grbActiveMetamodel = new System.Windows.Forms.GroupBox();
            this.btSaveActiveMetamodelAsFile = new System.Windows.Forms.Button();
            this.btSaveStandardMetamodelAsFile = new System.Windows.Forms.Button();
            this.rbCustomMetamodel = new System.Windows.Forms.RadioButton();
            this.rbStandardMetamodel = new System.Windows.Forms.RadioButton();
            this.btCommitLastMetamodelChanges = new System.Windows.Forms.Button();
            this.rbUserDefinedMetamodel = new System.Windows.Forms.RadioButton();
            this.rbCustomizedStandardMetamodel = new System.Windows.Forms.RadioButton();
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.lbLoadMdgFromValue = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grbCustomMetamodels = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btGenerateCustomizationDocDiagram = new System.Windows.Forms.Button();
            this.lbUserDefinedMetamodelElementsPackage = new System.Windows.Forms.Label();
            this.lbCustomizedStandardMetamodelElementsPackage = new System.Windows.Forms.Label();
            this.pnlBuildNo = new System.Windows.Forms.Panel();
            this.txbNewStandardMetamodelVersion = new System.Windows.Forms.TextBox();
            this.btUpgradeOptions = new System.Windows.Forms.Button();
            this.txbInstalledStandardMetamodelVersion = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btEditUserDefinedMetamodel = new System.Windows.Forms.Button();
            this.btEditStandardMetamodel = new System.Windows.Forms.Button();
            this.pnlUserDefinedMetamodel = new System.Windows.Forms.Panel();
            this.pnlActiveMetamodel = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btSaveCustomMetamodelAsFile = new System.Windows.Forms.Button();
            this.grbActiveMetamodel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.grbCustomMetamodels.SuspendLayout();
            this.pnlBuildNo.SuspendLayout();
            this.SuspendLayout();
            // 
            // grbActiveMetamodel
            // 
            this.grbActiveMetamodel.BackColor = System.Drawing.Color.White;
            this.grbActiveMetamodel.Controls.Add(this.btSaveCustomMetamodelAsFile);
            this.grbActiveMetamodel.Controls.Add(this.btSaveActiveMetamodelAsFile);
            this.grbActiveMetamodel.Controls.Add(this.btSaveStandardMetamodelAsFile);
            this.grbActiveMetamodel.Controls.Add(this.rbCustomMetamodel);
            this.grbActiveMetamodel.Controls.Add(this.rbStandardMetamodel);
            this.grbActiveMetamodel.Controls.Add(this.btCommitLastMetamodelChanges);
            this.grbActiveMetamodel.Location = new System.Drawing.Point(41, 69);
            this.grbActiveMetamodel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.grbActiveMetamodel.Name = "grbActiveMetamodel";
            this.grbActiveMetamodel.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.grbActiveMetamodel.Size = new System.Drawing.Size(776, 164);
            this.grbActiveMetamodel.TabIndex = 3;
            this.grbActiveMetamodel.TabStop = false;
            this.grbActiveMetamodel.Text = "Active Metamodel";
            // 
            // btSaveActiveMetamodelAsFile
            // 
            this.btSaveActiveMetamodelAsFile.Location = new System.Drawing.Point(622, 0);
            this.btSaveActiveMetamodelAsFile.Name = "btSaveActiveMetamodelAsFile";
            this.btSaveActiveMetamodelAsFile.Size = new System.Drawing.Size(117, 28);
            this.btSaveActiveMetamodelAsFile.TabIndex = 31;
            this.btSaveActiveMetamodelAsFile.Text = "Save As File";
            this.toolTip1.SetToolTip(this.btSaveActiveMetamodelAsFile, "Save the active metamodel as a sorted CSV file.");
            this.btSaveActiveMetamodelAsFile.UseVisualStyleBackColor = true;
            this.btSaveActiveMetamodelAsFile.Click += new System.EventHandler(this.btSaveActiveMetamodelAsFile_Click);
            // 
            // btSaveStandardMetamodelAsFile
            // 
            this.btSaveStandardMetamodelAsFile.Location = new System.Drawing.Point(622, 47);
            this.btSaveStandardMetamodelAsFile.Name = "btSaveStandardMetamodelAsFile";
            this.btSaveStandardMetamodelAsFile.Size = new System.Drawing.Size(117, 28);
            this.btSaveStandardMetamodelAsFile.TabIndex = 31;
            this.btSaveStandardMetamodelAsFile.Text = "Save As File";
            this.btSaveStandardMetamodelAsFile.UseVisualStyleBackColor = true;
            this.btSaveStandardMetamodelAsFile.Click += new System.EventHandler(this.btSaveStandardMetamodelAsFile_Click);
            // 
            // rbCustomMetamodel
            // 
            this.rbCustomMetamodel.AutoSize = true;
            this.rbCustomMetamodel.Location = new System.Drawing.Point(53, 107);
            this.rbCustomMetamodel.Name = "rbCustomMetamodel";
            this.rbCustomMetamodel.Size = new System.Drawing.Size(172, 24);
            this.rbCustomMetamodel.TabIndex = 20;
            this.rbCustomMetamodel.TabStop = true;
            this.rbCustomMetamodel.Text = "Custom Metamodel";
            this.toolTip1.SetToolTip(this.rbCustomMetamodel, "Use either a customization of the standard metamodel, or a user-defined metamodel that you are creating from scratch");
            this.rbCustomMetamodel.UseVisualStyleBackColor = true;
            this.rbCustomMetamodel.CheckedChanged += new System.EventHandler(this.rbCustomMetamodel_CheckedChanged);
            // 
            // rbStandardMetamodel
            // 
            this.rbStandardMetamodel.AutoSize = true;
            this.rbStandardMetamodel.Location = new System.Drawing.Point(52, 49);
            this.rbStandardMetamodel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbStandardMetamodel.Name = "rbStandardMetamodel";
            this.rbStandardMetamodel.Size = new System.Drawing.Size(524, 24);
            this.rbStandardMetamodel.TabIndex = 10;
            this.rbStandardMetamodel.TabStop = true;
            this.rbStandardMetamodel.Text = "Standard Metamodel Stored In the Norvimex Software (not customized)";
            this.rbStandardMetamodel.UseVisualStyleBackColor = true;
            this.rbStandardMetamodel.CheckedChanged += new System.EventHandler(this.rbStandardMetamodel_CheckedChanged);
            // 
            // btCommitLastMetamodelChanges
            // 
            this.btCommitLastMetamodelChanges.Location = new System.Drawing.Point(250, 95);
            this.btCommitLastMetamodelChanges.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btCommitLastMetamodelChanges.Name = "btCommitLastMetamodelChanges";
            this.btCommitLastMetamodelChanges.Size = new System.Drawing.Size(198, 48);
            this.btCommitLastMetamodelChanges.TabIndex = 30;
            this.btCommitLastMetamodelChanges.Text = "Commit Last Changes";
            this.toolTip1.SetToolTip(this.btCommitLastMetamodelChanges, "Commit changes and activate the updated metamodel for all repository users.");
            this.btCommitLastMetamodelChanges.UseVisualStyleBackColor = true;
            this.btCommitLastMetamodelChanges.Click += new System.EventHandler(this.btCommitLastMetamodelChanges_Click);
            // 
            // rbUserDefinedMetamodel
            // 
            this.rbUserDefinedMetamodel.AutoSize = true;
            this.rbUserDefinedMetamodel.Location = new System.Drawing.Point(32, 295);
            this.rbUserDefinedMetamodel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbUserDefinedMetamodel.Name = "rbUserDefinedMetamodel";
            this.rbUserDefinedMetamodel.Size = new System.Drawing.Size(212, 24);
            this.rbUserDefinedMetamodel.TabIndex = 80;
            this.rbUserDefinedMetamodel.TabStop = true;
            this.rbUserDefinedMetamodel.Text = "User-Defined Metamodel";
            this.toolTip1.SetToolTip(this.rbUserDefinedMetamodel, "Use a metamodel created from scratch.");
            this.rbUserDefinedMetamodel.UseVisualStyleBackColor = true;
            this.rbUserDefinedMetamodel.CheckedChanged += new System.EventHandler(this.rbUserDefinedMetamodel_CheckedChanged);
            // 
            // rbCustomizedStandardMetamodel
            // 
            this.rbCustomizedStandardMetamodel.AutoSize = true;
            this.rbCustomizedStandardMetamodel.BackColor = System.Drawing.Color.FloralWhite;
            this.rbCustomizedStandardMetamodel.Location = new System.Drawing.Point(32, 66);
            this.rbCustomizedStandardMetamodel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbCustomizedStandardMetamodel.Name = "rbCustomizedStandardMetamodel";
            this.rbCustomizedStandardMetamodel.Size = new System.Drawing.Size(271, 24);
            this.rbCustomizedStandardMetamodel.TabIndex = 40;
            this.rbCustomizedStandardMetamodel.Text = "Customized Standard Metamodel";
            this.toolTip1.SetToolTip(this.rbCustomizedStandardMetamodel, "Use a customized version of the standard metamodel stored in the repository.");
            this.rbCustomizedStandardMetamodel.UseVisualStyleBackColor = false;
            this.rbCustomizedStandardMetamodel.CheckedChanged += new System.EventHandler(this.rbCustomizedStandardMetamodel_CheckedChanged);
            // 
            // btClose
            // 
            this.btClose.Location = new System.Drawing.Point(769, 701);
            this.btClose.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(75, 50);
            this.btClose.TabIndex = 110;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(674, 701);
            this.btHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 50);
            this.btHelp.TabIndex = 100;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.SystemColors.Desktop;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(267, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(131, 20);
            this.label3.TabIndex = 9;
            this.label3.Text = "Load MDG from: ";
            // 
            // lbLoadMdgFromValue
            // 
            this.lbLoadMdgFromValue.AutoSize = true;
            this.lbLoadMdgFromValue.BackColor = System.Drawing.SystemColors.Desktop;
            this.lbLoadMdgFromValue.ForeColor = System.Drawing.Color.White;
            this.lbLoadMdgFromValue.Location = new System.Drawing.Point(400, 13);
            this.lbLoadMdgFromValue.Name = "lbLoadMdgFromValue";
            this.lbLoadMdgFromValue.Size = new System.Drawing.Size(52, 20);
            this.lbLoadMdgFromValue.TabIndex = 10;
            this.lbLoadMdgFromValue.Text = "AddIn";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Desktop;
            this.panel1.Controls.Add(this.lbLoadMdgFromValue);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Location = new System.Drawing.Point(20, 13);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(824, 41);
            this.panel1.TabIndex = 11;
            // 
            // grbCustomMetamodels
            // 
            this.grbCustomMetamodels.BackColor = System.Drawing.Color.FloralWhite;
            this.grbCustomMetamodels.Controls.Add(this.label6);
            this.grbCustomMetamodels.Controls.Add(this.label5);
            this.grbCustomMetamodels.Controls.Add(this.btGenerateCustomizationDocDiagram);
            this.grbCustomMetamodels.Controls.Add(this.rbCustomizedStandardMetamodel);
            this.grbCustomMetamodels.Controls.Add(this.lbUserDefinedMetamodelElementsPackage);
            this.grbCustomMetamodels.Controls.Add(this.lbCustomizedStandardMetamodelElementsPackage);
            this.grbCustomMetamodels.Controls.Add(this.rbUserDefinedMetamodel);
            this.grbCustomMetamodels.Controls.Add(this.pnlBuildNo);
            this.grbCustomMetamodels.Controls.Add(this.btEditUserDefinedMetamodel);
            this.grbCustomMetamodels.Controls.Add(this.btEditStandardMetamodel);
            this.grbCustomMetamodels.Controls.Add(this.pnlUserDefinedMetamodel);
            this.grbCustomMetamodels.Location = new System.Drawing.Point(20, 280);
            this.grbCustomMetamodels.Name = "grbCustomMetamodels";
            this.grbCustomMetamodels.Size = new System.Drawing.Size(824, 401);
            this.grbCustomMetamodels.TabIndex = 15;
            this.grbCustomMetamodels.TabStop = false;
            this.grbCustomMetamodels.Text = "Custom Metamodels In Repository";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Purple;
            this.label6.Location = new System.Drawing.Point(39, 352);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(21, 20);
            this.label6.TabIndex = 17;
            this.label6.Text = "...";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Purple;
            this.label5.Location = new System.Drawing.Point(39, 195);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(21, 20);
            this.label5.TabIndex = 16;
            this.label5.Text = "...";
            // 
            // btGenerateCustomizationDocDiagram
            // 
            this.btGenerateCustomizationDocDiagram.Location = new System.Drawing.Point(65, 115);
            this.btGenerateCustomizationDocDiagram.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btGenerateCustomizationDocDiagram.Name = "btGenerateCustomizationDocDiagram";
            this.btGenerateCustomizationDocDiagram.Size = new System.Drawing.Size(396, 50);
            this.btGenerateCustomizationDocDiagram.TabIndex = 60;
            this.btGenerateCustomizationDocDiagram.Text = "Generate Customization Documentation Diagram";
            this.toolTip1.SetToolTip(this.btGenerateCustomizationDocDiagram, "Create a diagram that compares the active custom model with the standard model, highlighting the connectors that where added.");
            this.btGenerateCustomizationDocDiagram.UseVisualStyleBackColor = true;
            this.btGenerateCustomizationDocDiagram.Click += new System.EventHandler(this.btGenerateCustomizationDocDiagram_Click);
            // 
            // lbUserDefinedMetamodelElementsPackage
            // 
            this.lbUserDefinedMetamodelElementsPackage.AutoSize = true;
            this.lbUserDefinedMetamodelElementsPackage.ForeColor = System.Drawing.Color.Purple;
            this.lbUserDefinedMetamodelElementsPackage.Location = new System.Drawing.Point(61, 352);
            this.lbUserDefinedMetamodelElementsPackage.MaximumSize = new System.Drawing.Size(740, 0);
            this.lbUserDefinedMetamodelElementsPackage.MinimumSize = new System.Drawing.Size(740, 0);
            this.lbUserDefinedMetamodelElementsPackage.Name = "lbUserDefinedMetamodelElementsPackage";
            this.lbUserDefinedMetamodelElementsPackage.Size = new System.Drawing.Size(740, 20);
            this.lbUserDefinedMetamodelElementsPackage.TabIndex = 15;
            this.lbUserDefinedMetamodelElementsPackage.Text = "metamodel package";
            this.lbUserDefinedMetamodelElementsPackage.UseMnemonic = false;
            // 
            // lbCustomizedStandardMetamodelElementsPackage
            // 
            this.lbCustomizedStandardMetamodelElementsPackage.AutoSize = true;
            this.lbCustomizedStandardMetamodelElementsPackage.ForeColor = System.Drawing.Color.Purple;
            this.lbCustomizedStandardMetamodelElementsPackage.Location = new System.Drawing.Point(61, 195);
            this.lbCustomizedStandardMetamodelElementsPackage.MaximumSize = new System.Drawing.Size(740, 0);
            this.lbCustomizedStandardMetamodelElementsPackage.MinimumSize = new System.Drawing.Size(740, 0);
            this.lbCustomizedStandardMetamodelElementsPackage.Name = "lbCustomizedStandardMetamodelElementsPackage";
            this.lbCustomizedStandardMetamodelElementsPackage.Size = new System.Drawing.Size(740, 20);
            this.lbCustomizedStandardMetamodelElementsPackage.TabIndex = 13;
            this.lbCustomizedStandardMetamodelElementsPackage.Text = "metamodel package";
            this.lbCustomizedStandardMetamodelElementsPackage.UseMnemonic = false;
            // 
            // pnlBuildNo
            // 
            this.pnlBuildNo.BackColor = System.Drawing.Color.AntiqueWhite;
            this.pnlBuildNo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBuildNo.Controls.Add(this.txbNewStandardMetamodelVersion);
            this.pnlBuildNo.Controls.Add(this.btUpgradeOptions);
            this.pnlBuildNo.Controls.Add(this.txbInstalledStandardMetamodelVersion);
            this.pnlBuildNo.Controls.Add(this.label2);
            this.pnlBuildNo.Controls.Add(this.label4);
            this.pnlBuildNo.Location = new System.Drawing.Point(536, 24);
            this.pnlBuildNo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pnlBuildNo.Name = "pnlBuildNo";
            this.pnlBuildNo.Size = new System.Drawing.Size(261, 141);
            this.pnlBuildNo.TabIndex = 10;
            // 
            // txbNewStandardMetamodelVersion
            // 
            this.txbNewStandardMetamodelVersion.Enabled = false;
            this.txbNewStandardMetamodelVersion.ForeColor = System.Drawing.Color.Black;
            this.txbNewStandardMetamodelVersion.Location = new System.Drawing.Point(152, 49);
            this.txbNewStandardMetamodelVersion.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txbNewStandardMetamodelVersion.Name = "txbNewStandardMetamodelVersion";
            this.txbNewStandardMetamodelVersion.ReadOnly = true;
            this.txbNewStandardMetamodelVersion.Size = new System.Drawing.Size(82, 26);
            this.txbNewStandardMetamodelVersion.TabIndex = 12;
            this.txbNewStandardMetamodelVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btUpgradeOptions
            // 
            this.btUpgradeOptions.Location = new System.Drawing.Point(49, 90);
            this.btUpgradeOptions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btUpgradeOptions.Name = "btUpgradeOptions";
            this.btUpgradeOptions.Size = new System.Drawing.Size(155, 34);
            this.btUpgradeOptions.TabIndex = 70;
            this.btUpgradeOptions.Text = "Upgrade Options";
            this.toolTip1.SetToolTip(this.btUpgradeOptions, "Replace the repository's standard metamodel with the updated version from the software.");
            this.btUpgradeOptions.UseVisualStyleBackColor = true;
            this.btUpgradeOptions.Click += new System.EventHandler(this.btUpgradeOptions_Click);
            // 
            // txbInstalledStandardMetamodelVersion
            // 
            this.txbInstalledStandardMetamodelVersion.Enabled = false;
            this.txbInstalledStandardMetamodelVersion.ForeColor = System.Drawing.Color.Black;
            this.txbInstalledStandardMetamodelVersion.Location = new System.Drawing.Point(152, 13);
            this.txbInstalledStandardMetamodelVersion.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txbInstalledStandardMetamodelVersion.Name = "txbInstalledStandardMetamodelVersion";
            this.txbInstalledStandardMetamodelVersion.ReadOnly = true;
            this.txbInstalledStandardMetamodelVersion.Size = new System.Drawing.Size(82, 26);
            this.txbInstalledStandardMetamodelVersion.TabIndex = 9;
            this.txbInstalledStandardMetamodelVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.AntiqueWhite;
            this.label2.Location = new System.Drawing.Point(10, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(133, 20);
            this.label2.TabIndex = 8;
            this.label2.Text = "Build No In Repo:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.AntiqueWhite;
            this.label4.Location = new System.Drawing.Point(10, 52);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(107, 20);
            this.label4.TabIndex = 11;
            this.label4.Text = "New Build No:";
            // 
            // btEditUserDefinedMetamodel
            // 
            this.btEditUserDefinedMetamodel.Location = new System.Drawing.Point(395, 282);
            this.btEditUserDefinedMetamodel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btEditUserDefinedMetamodel.Name = "btEditUserDefinedMetamodel";
            this.btEditUserDefinedMetamodel.Size = new System.Drawing.Size(66, 50);
            this.btEditUserDefinedMetamodel.TabIndex = 90;
            this.btEditUserDefinedMetamodel.Text = "Edit";
            this.btEditUserDefinedMetamodel.UseVisualStyleBackColor = true;
            this.btEditUserDefinedMetamodel.Click += new System.EventHandler(this.btEditUserDefinedMetamodel_Click);
            // 
            // btEditStandardMetamodel
            // 
            this.btEditStandardMetamodel.Location = new System.Drawing.Point(395, 53);
            this.btEditStandardMetamodel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btEditStandardMetamodel.Name = "btEditStandardMetamodel";
            this.btEditStandardMetamodel.Size = new System.Drawing.Size(66, 50);
            this.btEditStandardMetamodel.TabIndex = 50;
            this.btEditStandardMetamodel.Text = "Edit";
            this.btEditStandardMetamodel.UseVisualStyleBackColor = true;
            this.btEditStandardMetamodel.Click += new System.EventHandler(this.btEditStandardMetamodel_Click);
            // 
            // pnlUserDefinedMetamodel
            // 
            this.pnlUserDefinedMetamodel.BackColor = System.Drawing.SystemColors.Control;
            this.pnlUserDefinedMetamodel.Location = new System.Drawing.Point(23, 254);
            this.pnlUserDefinedMetamodel.Name = "pnlUserDefinedMetamodel";
            this.pnlUserDefinedMetamodel.Size = new System.Drawing.Size(774, 10);
            this.pnlUserDefinedMetamodel.TabIndex = 14;
            // 
            // pnlActiveMetamodel
            // 
            this.pnlActiveMetamodel.BackColor = System.Drawing.SystemColors.Desktop;
            this.pnlActiveMetamodel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlActiveMetamodel.ForeColor = System.Drawing.Color.Black;
            this.pnlActiveMetamodel.Location = new System.Drawing.Point(20, 49);
            this.pnlActiveMetamodel.Name = "pnlActiveMetamodel";
            this.pnlActiveMetamodel.Size = new System.Drawing.Size(824, 206);
            this.pnlActiveMetamodel.TabIndex = 16;
            // 
            // btSaveCustomMetamodelAsFile
            // 
            this.btSaveCustomMetamodelAsFile.Location = new System.Drawing.Point(622, 107);
            this.btSaveCustomMetamodelAsFile.Name = "btSaveCustomMetamodelAsFile";
            this.btSaveCustomMetamodelAsFile.Size = new System.Drawing.Size(117, 28);
            this.btSaveCustomMetamodelAsFile.TabIndex = 32;
            this.btSaveCustomMetamodelAsFile.Text = "Save As File";
            this.toolTip1.SetToolTip(this.btSaveCustomMetamodelAsFile, "Save the active metamodel as a sorted CSV file.");
            this.btSaveCustomMetamodelAsFile.UseVisualStyleBackColor = true;
            this.btSaveCustomMetamodelAsFile.Click += new System.EventHandler(this.btSaveCustomMetamodelAsFile_Click);
            // 
            // MetamodelManagementForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(866, 767);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.grbActiveMetamodel);
            this.Controls.Add(this.pnlActiveMetamodel);
            this.Controls.Add(this.grbCustomMetamodels);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "MetamodelManagementForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Instant Metamodel Manager";
            this.grbActiveMetamodel.ResumeLayout(false);
            this.grbActiveMetamodel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.grbCustomMetamodels.ResumeLayout(false);
            this.grbCustomMetamodels.PerformLayout();
            this.pnlBuildNo.ResumeLayout(false);
            this.pnlBuildNo.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox grbActiveMetamodel;
        private System.Windows.Forms.RadioButton rbUserDefinedMetamodel;
        private System.Windows.Forms.RadioButton rbCustomizedStandardMetamodel;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.RadioButton rbStandardMetamodel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbLoadMdgFromValue;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbCustomMetamodel;
        private System.Windows.Forms.Button btCommitLastMetamodelChanges;
        private System.Windows.Forms.GroupBox grbCustomMetamodels;
        private System.Windows.Forms.Panel pnlUserDefinedMetamodel;
        private System.Windows.Forms.Button btEditUserDefinedMetamodel;
        private System.Windows.Forms.Label lbUserDefinedMetamodelElementsPackage;
        private System.Windows.Forms.Panel pnlActiveMetamodel;
        private System.Windows.Forms.Button btGenerateCustomizationDocDiagram;
        private System.Windows.Forms.Label lbCustomizedStandardMetamodelElementsPackage;
        private System.Windows.Forms.Panel pnlBuildNo;
        private System.Windows.Forms.TextBox txbNewStandardMetamodelVersion;
        private System.Windows.Forms.Button btUpgradeOptions;
        private System.Windows.Forms.TextBox txbInstalledStandardMetamodelVersion;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btEditStandardMetamodel;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btSaveActiveMetamodelAsFile;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btSaveStandardMetamodelAsFile;
        private System.Windows.Forms.Button btSaveCustomMetamodelAsFile;
    }
}
