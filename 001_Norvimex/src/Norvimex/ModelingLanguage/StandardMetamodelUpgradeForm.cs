/*
 * Designer half of the upgrade dialog: it builds the options group with four checkboxes and the
 * Select All and Clear All buttons, the Upgrade, Help and Close buttons, the status label and the
 * read-only log box, and wires each button's Click to its handler in the other half.
 */
namespace Norvimex.ModelingLanguage {
  partial class StandardMetamodelUpgradeForm {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      // components is disposed only on an explicit Dispose, not during finalization.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardMetamodelUpgradeForm));
      this.gbUpgradeOptions = new System.Windows.Forms.GroupBox();
      this.cbImportNewVersionOfStandardMetamodel = new System.Windows.Forms.CheckBox();
      this.btnClearAll = new System.Windows.Forms.Button();
      this.cbGenerateStandardMetamodelCustomizationsDiagram = new System.Windows.Forms.CheckBox();
      this.btnSelectAll = new System.Windows.Forms.Button();
      this.cbKeepAddedCustomConnections = new System.Windows.Forms.CheckBox();
      this.cbCreateBaseline = new System.Windows.Forms.CheckBox();
      this.btUpgradeStandardMetamodel = new System.Windows.Forms.Button();
      this.btHelp = new System.Windows.Forms.Button();
      this.btClose = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.txtActionDescriptionsLog = new System.Windows.Forms.TextBox();
      this.lbUpgradeStatus = new System.Windows.Forms.Label();
      this.gbUpgradeOptions.SuspendLayout();
      this.SuspendLayout();
      // 
      // gbUpgradeOptions
      // 
      this.gbUpgradeOptions.BackColor = System.Drawing.Color.Gainsboro;
      this.gbUpgradeOptions.Controls.Add(this.cbImportNewVersionOfStandardMetamodel);
      this.gbUpgradeOptions.Controls.Add(this.btnClearAll);
      this.gbUpgradeOptions.Controls.Add(this.cbGenerateStandardMetamodelCustomizationsDiagram);
      this.gbUpgradeOptions.Controls.Add(this.btnSelectAll);
      this.gbUpgradeOptions.Controls.Add(this.cbKeepAddedCustomConnections);
      this.gbUpgradeOptions.Controls.Add(this.cbCreateBaseline);
      this.gbUpgradeOptions.Location = new System.Drawing.Point(26, 112);
      this.gbUpgradeOptions.Name = "gbUpgradeOptions";
      this.gbUpgradeOptions.Size = new System.Drawing.Size(641, 242);
      this.gbUpgradeOptions.TabIndex = 8;
      this.gbUpgradeOptions.TabStop = false;
      this.gbUpgradeOptions.Text = "Upgrade Options";
      // 
      // cbImportNewVersionOfStandardMetamodel
      // 
      this.cbImportNewVersionOfStandardMetamodel.AutoSize = true;
      this.cbImportNewVersionOfStandardMetamodel.Checked = true;
      this.cbImportNewVersionOfStandardMetamodel.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbImportNewVersionOfStandardMetamodel.Enabled = false;
      this.cbImportNewVersionOfStandardMetamodel.Location = new System.Drawing.Point(21, 97);
      this.cbImportNewVersionOfStandardMetamodel.Name = "cbImportNewVersionOfStandardMetamodel";
      this.cbImportNewVersionOfStandardMetamodel.Size = new System.Drawing.Size(390, 24);
      this.cbImportNewVersionOfStandardMetamodel.TabIndex = 10;
      this.cbImportNewVersionOfStandardMetamodel.Text = "Import the new version of the standard metamodel";
      this.cbImportNewVersionOfStandardMetamodel.UseVisualStyleBackColor = true;
      // 
      // btnClearAll
      // 
      this.btnClearAll.Location = new System.Drawing.Point(519, 28);
      this.btnClearAll.Name = "btnClearAll";
      this.btnClearAll.Size = new System.Drawing.Size(99, 37);
      this.btnClearAll.TabIndex = 30;
      this.btnClearAll.Text = "Clear All";
      this.btnClearAll.UseVisualStyleBackColor = true;
      this.btnClearAll.Click += new System.EventHandler(this.btClearAll_Click);
      // 
      // cbGenerateStandardMetamodelCustomizationsDiagram
      // 
      this.cbGenerateStandardMetamodelCustomizationsDiagram.AutoSize = true;
      this.cbGenerateStandardMetamodelCustomizationsDiagram.Checked = true;
      this.cbGenerateStandardMetamodelCustomizationsDiagram.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbGenerateStandardMetamodelCustomizationsDiagram.Location = new System.Drawing.Point(21, 197);
      this.cbGenerateStandardMetamodelCustomizationsDiagram.Name = "cbGenerateStandardMetamodelCustomizationsDiagram";
      this.cbGenerateStandardMetamodelCustomizationsDiagram.Size = new System.Drawing.Size(567, 24);
      this.cbGenerateStandardMetamodelCustomizationsDiagram.TabIndex = 20;
      this.cbGenerateStandardMetamodelCustomizationsDiagram.Text = "Generate a diagram documenting your standard metamodel customizations";
      this.cbGenerateStandardMetamodelCustomizationsDiagram.UseVisualStyleBackColor = true;
      // 
      // btnSelectAll
      // 
      this.btnSelectAll.Location = new System.Drawing.Point(406, 28);
      this.btnSelectAll.Name = "btnSelectAll";
      this.btnSelectAll.Size = new System.Drawing.Size(99, 37);
      this.btnSelectAll.TabIndex = 25;
      this.btnSelectAll.Text = "Select All";
      this.btnSelectAll.UseVisualStyleBackColor = true;
      this.btnSelectAll.Click += new System.EventHandler(this.btSelectAll_Click);
      // 
      // cbKeepAddedCustomConnections
      // 
      this.cbKeepAddedCustomConnections.AutoSize = true;
      this.cbKeepAddedCustomConnections.Checked = true;
      this.cbKeepAddedCustomConnections.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbKeepAddedCustomConnections.Location = new System.Drawing.Point(21, 147);
      this.cbKeepAddedCustomConnections.Name = "cbKeepAddedCustomConnections";
      this.cbKeepAddedCustomConnections.Size = new System.Drawing.Size(386, 24);
      this.cbKeepAddedCustomConnections.TabIndex = 15;
      this.cbKeepAddedCustomConnections.Text = "Restore your standard metamodel customizations";
      this.cbKeepAddedCustomConnections.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.cbKeepAddedCustomConnections.UseVisualStyleBackColor = true;
      // 
      // cbCreateBaseline
      // 
      this.cbCreateBaseline.AutoSize = true;
      this.cbCreateBaseline.Checked = true;
      this.cbCreateBaseline.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbCreateBaseline.Location = new System.Drawing.Point(21, 47);
      this.cbCreateBaseline.Name = "cbCreateBaseline";
      this.cbCreateBaseline.Size = new System.Drawing.Size(299, 24);
      this.cbCreateBaseline.TabIndex = 5;
      this.cbCreateBaseline.Text = "Create a baseline before the upgrade";
      this.cbCreateBaseline.UseVisualStyleBackColor = true;
      // 
      // btUpgradeStandardMetamodel
      // 
      this.btUpgradeStandardMetamodel.Location = new System.Drawing.Point(26, 378);
      this.btUpgradeStandardMetamodel.Name = "btUpgradeStandardMetamodel";
      this.btUpgradeStandardMetamodel.Size = new System.Drawing.Size(117, 50);
      this.btUpgradeStandardMetamodel.TabIndex = 35;
      this.btUpgradeStandardMetamodel.Text = "Upgrade";
      this.btUpgradeStandardMetamodel.UseVisualStyleBackColor = true;
      this.btUpgradeStandardMetamodel.Click += new System.EventHandler(this.btUpgradeStandardMetamodel_Click);
      // 
      // btHelp
      // 
      this.btHelp.Location = new System.Drawing.Point(452, 378);
      this.btHelp.Name = "btHelp";
      this.btHelp.Size = new System.Drawing.Size(95, 50);
      this.btHelp.TabIndex = 40;
      this.btHelp.Text = "Help";
      this.btHelp.UseVisualStyleBackColor = true;
      this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
      // 
      // btClose
      // 
      this.btClose.Location = new System.Drawing.Point(570, 378);
      this.btClose.Name = "btClose";
      this.btClose.Size = new System.Drawing.Size(95, 48);
      this.btClose.TabIndex = 45;
      this.btClose.Text = "Close";
      this.btClose.UseVisualStyleBackColor = true;
      this.btClose.Click += new System.EventHandler(this.btClose_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(90, 24);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(515, 26);
      this.label1.TabIndex = 8;
      this.label1.Text = "Use this form for upgrading the standard metamodel";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label2.Location = new System.Drawing.Point(33, 62);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(628, 26);
      this.label2.TabIndex = 11;
      this.label2.Text = "stored in the repository to the version stored in the Norvimex AddIn";
      // 
      // txtActionDescriptionsLog
      // 
      this.txtActionDescriptionsLog.BackColor = System.Drawing.Color.FloralWhite;
      this.txtActionDescriptionsLog.Enabled = false;
      this.txtActionDescriptionsLog.Location = new System.Drawing.Point(26, 498);
      this.txtActionDescriptionsLog.Multiline = true;
      this.txtActionDescriptionsLog.Name = "txtActionDescriptionsLog";
      this.txtActionDescriptionsLog.ReadOnly = true;
      this.txtActionDescriptionsLog.Size = new System.Drawing.Size(641, 323);
      this.txtActionDescriptionsLog.TabIndex = 12;
      this.txtActionDescriptionsLog.TabStop = false;
      // 
      // lbUpgradeStatus
      // 
      this.lbUpgradeStatus.AutoSize = true;
      this.lbUpgradeStatus.Location = new System.Drawing.Point(34, 467);
      this.lbUpgradeStatus.Name = "lbUpgradeStatus";
      this.lbUpgradeStatus.Size = new System.Drawing.Size(122, 20);
      this.lbUpgradeStatus.TabIndex = 13;
      this.lbUpgradeStatus.Text = "Upgrade Status";
      // 
      // StandardMetamodelUpgradeForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(694, 849);
      this.Controls.Add(this.lbUpgradeStatus);
      this.Controls.Add(this.txtActionDescriptionsLog);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btHelp);
      this.Controls.Add(this.btClose);
      this.Controls.Add(this.gbUpgradeOptions);
      this.Controls.Add(this.btUpgradeStandardMetamodel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "StandardMetamodelUpgradeForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Upgrade the Standard Metamodel";
      this.gbUpgradeOptions.ResumeLayout(false);
      this.gbUpgradeOptions.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.GroupBox gbUpgradeOptions;
    private System.Windows.Forms.CheckBox cbKeepAddedCustomConnections;
    private System.Windows.Forms.CheckBox cbCreateBaseline;
    private System.Windows.Forms.CheckBox cbGenerateStandardMetamodelCustomizationsDiagram;
    private System.Windows.Forms.Button btUpgradeStandardMetamodel;
    private System.Windows.Forms.Button btHelp;
    private System.Windows.Forms.Button btClose;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button btnClearAll;
    private System.Windows.Forms.Button btnSelectAll;
    private System.Windows.Forms.TextBox txtActionDescriptionsLog;
    private System.Windows.Forms.Label lbUpgradeStatus;
    /// <summary>
    /// Created checked and disabled; the code gives it a colour after the import but never reads
    /// its state.
    /// </summary>
    private System.Windows.Forms.CheckBox cbImportNewVersionOfStandardMetamodel;
  }
}
