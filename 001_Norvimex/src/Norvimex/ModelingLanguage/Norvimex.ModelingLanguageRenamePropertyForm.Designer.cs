namespace Norvimex.ModelingLanguage
{
    partial class RenamePropertyForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbCurrentPropertyName;
        private System.Windows.Forms.TextBox txbNewPropertyName;
        private System.Windows.Forms.Button btnRename;
        private System.Windows.Forms.Button btnCancel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenamePropertyForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lbCurrentPropertyName = new System.Windows.Forms.Label();
            this.txbNewPropertyName = new System.Windows.Forms.TextBox();
            this.btnRename = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(175, 20);
            this.label1.TabIndex = 10;
            this.label1.Text = "Current Property Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(153, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "New Property Name:";
            // 
            // lbCurrentPropertyName
            // 
            this.lbCurrentPropertyName.AutoSize = true;
            this.lbCurrentPropertyName.Location = new System.Drawing.Point(219, 27);
            this.lbCurrentPropertyName.Name = "lbCurrentPropertyName";
            this.lbCurrentPropertyName.Size = new System.Drawing.Size(21, 20);
            this.lbCurrentPropertyName.TabIndex = 11;
            this.lbCurrentPropertyName.Text = "...";
            // 
            // txbNewPropertyName
            // 
            this.txbNewPropertyName.Location = new System.Drawing.Point(223, 69);
            this.txbNewPropertyName.Name = "txbNewPropertyName";
            this.txbNewPropertyName.Size = new System.Drawing.Size(388, 26);
            this.txbNewPropertyName.TabIndex = 0;
            this.txbNewPropertyName.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBox1_PreviewKeyDown);
            // 
            // btnRename
            // 
            this.btnRename.Location = new System.Drawing.Point(499, 129);
            this.btnRename.Name = "btnRename";
            this.btnRename.Size = new System.Drawing.Size(112, 49);
            this.btnRename.TabIndex = 1;
            this.btnRename.Text = "Rename";
            this.btnRename.UseVisualStyleBackColor = true;
            this.btnRename.Click += new System.EventHandler(this.BtnRename_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(27, 129);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(112, 49);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // RenamePropertyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(637, 204);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRename);
            this.Controls.Add(this.txbNewPropertyName);
            this.Controls.Add(this.lbCurrentPropertyName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RenamePropertyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rename Property";
            this.Load += new System.EventHandler(this.RenamePropertyForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
