/*
 * Designer half of the duplicate tags dialog: a read-only multiline box with both scrollbars and a
 * large MaxLength for long query output, and a Close button wired to btnClose_Click.
 */
namespace Norvimex.ModelingLanguage {
  partial class ViewDuplicateTagsForm {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewDuplicateTagsForm));
      this.txtDuplicateTags = new System.Windows.Forms.TextBox();
      this.btnClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // txtDuplicateTags
      // 
      this.txtDuplicateTags.HideSelection = false;
      this.txtDuplicateTags.Location = new System.Drawing.Point(32, 27);
      this.txtDuplicateTags.MaxLength = 50000000;
      this.txtDuplicateTags.Multiline = true;
      this.txtDuplicateTags.Name = "txtDuplicateTags";
      this.txtDuplicateTags.ReadOnly = true;
      this.txtDuplicateTags.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.txtDuplicateTags.Size = new System.Drawing.Size(998, 782);
      this.txtDuplicateTags.TabIndex = 1;
      // 
      // btnClose
      // 
      this.btnClose.Location = new System.Drawing.Point(939, 842);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(91, 54);
      this.btnClose.TabIndex = 0;
      this.btnClose.Text = "Close";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // ViewDuplicateTagsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1061, 917);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.txtDuplicateTags);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ViewDuplicateTagsForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "View Duplicate Tags";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// Filled once by the constructor, after InitializeComponent has created it.
    /// </summary>
    private System.Windows.Forms.TextBox txtDuplicateTags;
    private System.Windows.Forms.Button btnClose;
  }
}
