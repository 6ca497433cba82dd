namespace Norvimex.AI
{
    partial class NaturalLanguageQueryForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NaturalLanguageQueryForm));
            this.btSubmit = new System.Windows.Forms.Button();
            this.tbUserInput = new System.Windows.Forms.TextBox();
            this.btClose = new System.Windows.Forms.Button();
            this.tbInputStringForAIRequest = new System.Windows.Forms.TextBox();
            this.cbQueryConnections = new System.Windows.Forms.CheckBox();
            this.cbQueryAllProperties = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btSubmit
            // 
            this.btSubmit.Location = new System.Drawing.Point(895, 118);
            this.btSubmit.Name = "btSubmit";
            this.btSubmit.Size = new System.Drawing.Size(323, 50);
            this.btSubmit.TabIndex = 10;
            this.btSubmit.Text = "Create Request and Save to Clipboard";
            this.btSubmit.UseVisualStyleBackColor = true;
            this.btSubmit.Click += new System.EventHandler(this.btSubmit_Click);
            // 
            // tbUserInput
            // 
            this.tbUserInput.Location = new System.Drawing.Point(27, 22);
            this.tbUserInput.Multiline = true;
            this.tbUserInput.Name = "tbUserInput";
            this.tbUserInput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbUserInput.Size = new System.Drawing.Size(1324, 71);
            this.tbUserInput.TabIndex = 1;
            this.tbUserInput.Text = "How many lines do we have in the application calalog?";
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(1253, 118);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(98, 50);
            this.btClose.TabIndex = 61;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // tbInputStringForAIRequest
            // 
            this.tbInputStringForAIRequest.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tbInputStringForAIRequest.Location = new System.Drawing.Point(38, 196);
            this.tbInputStringForAIRequest.Multiline = true;
            this.tbInputStringForAIRequest.Name = "tbInputStringForAIRequest";
            this.tbInputStringForAIRequest.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbInputStringForAIRequest.Size = new System.Drawing.Size(1313, 683);
            this.tbInputStringForAIRequest.TabIndex = 62;
            // 
            // cbQueryConnections
            // 
            this.cbQueryConnections.AutoSize = true;
            this.cbQueryConnections.Location = new System.Drawing.Point(27, 132);
            this.cbQueryConnections.Name = "cbQueryConnections";
            this.cbQueryConnections.Size = new System.Drawing.Size(170, 24);
            this.cbQueryConnections.TabIndex = 63;
            this.cbQueryConnections.Text = "Query Connections";
            this.cbQueryConnections.UseVisualStyleBackColor = true;
            // 
            // cbQueryAllProperties
            // 
            this.cbQueryAllProperties.AutoSize = true;
            this.cbQueryAllProperties.Location = new System.Drawing.Point(283, 132);
            this.cbQueryAllProperties.Name = "cbQueryAllProperties";
            this.cbQueryAllProperties.Size = new System.Drawing.Size(174, 24);
            this.cbQueryAllProperties.TabIndex = 64;
            this.cbQueryAllProperties.Text = "Query All Properties";
            this.cbQueryAllProperties.UseVisualStyleBackColor = true;
            // 
            // NaturalLanguageQueryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1376, 908);
            this.Controls.Add(this.cbQueryAllProperties);
            this.Controls.Add(this.cbQueryConnections);
            this.Controls.Add(this.tbInputStringForAIRequest);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.tbUserInput);
            this.Controls.Add(this.btSubmit);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "NaturalLanguageQueryForm";
            this.Text = "Natural Language Query";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btSubmit;
        private System.Windows.Forms.TextBox tbUserInput;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.TextBox tbInputStringForAIRequest;
        private System.Windows.Forms.CheckBox cbQueryConnections;
        private System.Windows.Forms.CheckBox cbQueryAllProperties;
    }
}
