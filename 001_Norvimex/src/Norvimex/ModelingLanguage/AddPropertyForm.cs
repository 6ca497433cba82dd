/*
 * A modal dialog that adds one named property to the element type identified by a stereotype.
 * ShowForStereotype clears a static success flag, opens the dialog only when no instance is
 * already open, and returns the flag once the modal loop ends. The constructor shows the
 * stereotype's friendly name and fills the combo box from ElementKindQuery. Enter or the Add
 * button runs SaveCustomProperty, which sets the flag only when filter application and property
 * addition both succeed, then closes the form.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Norvimex.Utilities;
using Norvimex.ModelingLanguage;
using App.DiagramMaintenance;
using Utilities;

namespace Norvimex.ModelingLanguage
{
    /// ========================================
    /// = Purpose
    /// =-------
    /// = 
    /// = This form allows the user to add a property to a Norvimex modeling element type
    /// =
    /// ========================================
    ///   
    public class AddPropertyForm : Form
    {
        /// <summary>
        /// Holds the most recently created dialog; callers read the result from _okToContinue, not
        /// from this instance.
        /// </summary>
        private static AddPropertyForm _TheAddPropertyForm;
        private string _sElementStereotype;
        //-------------------------------------------------
        private static bool _okToContinue;

        // ===============================
        // = Designer code
        //********************
        private System.ComponentModel.IContainer components;
        private Button btnCancel;
        private Button btnAddCustomProperty;
        private Label label2;
        private Label lbFriendlyElementType;
        private Label label1;
        private ComboBox cxbNewPropertyName;

        internal static bool ShowForStereotype(string someStereotype)
        {
            // Resetting first means that closing with Cancel, Esc or the window box reports false.
            _okToContinue = false;

            // OpenForms is looked up by form Name, which InitializeComponent sets to
            // "AddPropertyForm", so a second request while one dialog is open returns false
            // without showing anything.
            if (Application.OpenForms[typeof(AddPropertyForm).Name] == null)
            {
                _TheAddPropertyForm = new AddPropertyForm(someStereotype);
                // ShowDialog blocks until Close runs, so the flag read on the next line already
                // reflects the save attempt.
                _TheAddPropertyForm.ShowDialog();
                return _okToContinue;
            }
            else
            {
                return false;
            }
        }
        // ====================================
        // = 
        // =*************************
        public AddPropertyForm(string someStereotype)
        {
            InitializeComponent();
            _sElementStereotype = someStereotype;
            lbFriendlyElementType.Text = StereotypeNames.FriendlyStereotypeName(_sElementStereotype);

            LoadComboBoxes();
        }
        private void LoadComboBoxes()
        {
            // Load fills the query before it is enumerated; only the keys go into the combo box,
            // which is Sorted, so the list order comes from sorting, not from the query.
            ModelAccess.ElementKindQuery.Load();
            foreach (KeyValuePair<string, DiagramConversion.PropertyTypeInfo> kvp in ModelAccess.ElementKindQuery)
            {
                cxbNewPropertyName.Items.Add(kvp.Key);
            }
        }

        private void SaveCustomProperty()
        {
            // Reads Text, not the selected item, so a typed name that is not in the list is still
            // accepted.
            string sUnFriendlyPropName = cxbNewPropertyName.Text;

            if (string.IsNullOrEmpty(sUnFriendlyPropName))   // = Do nothing
            {
                return;
            }
            // Returns without closing, so the dialog stays open when IsVerb reports true for the
            // entered name.
            if (PropertyCatalog.IsVerb(sUnFriendlyPropName, true)) return;

            MessageHelper.SetBusyState(true);

            // The && short-circuits: AddProperty runs only if ApplyForStereotype returned true,
            // and the flag is set only when both succeed.
            if (FilterApplier.ApplyForStereotype(_sElementStereotype) && PropertyCatalog.AddProperty(_sElementStereotype, sUnFriendlyPropName))
            {
                _okToContinue = true;
            }

            MessageHelper.SetBusyState(false);

            // Reached on both success and failure, so any save attempt that gets past the early
            // returns ends the dialog.
            Close();
        }

        // ========================================================================
        // = 
        // =*************************
        private void HandleKeyPress(object sender, PreviewKeyDownEventArgs e)
        {
            // Return takes the same save path as the Add button.
            if (e.KeyCode == Keys.Return)
            {
                SaveCustomProperty();
            }
        }

        private void HandleButtonClickToAdd(object sender, System.EventArgs e)
        {
            SaveCustomProperty();
        }
        private void HandleButtonClickToCancel(object sender, System.EventArgs e)
        {
            // The Cancel button is also the form's CancelButton with DialogResult.Cancel, so Esc
            // closes the form without saving.
            Close();
        }

        // ========================================================================
        // = 
        // =***********************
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPropertyForm));
            btnCancel = new System.Windows.Forms.Button();
            btnAddCustomProperty = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            lbFriendlyElementType = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            cxbNewPropertyName = new System.Windows.Forms.ComboBox();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(29, 133);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(112, 49);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(HandleButtonClickToCancel);
            // 
            // btnAddCustomProperty
            // 
            btnAddCustomProperty.Location = new System.Drawing.Point(365, 133);
            btnAddCustomProperty.Name = "btnAddCustomProperty";
            btnAddCustomProperty.Size = new System.Drawing.Size(248, 49);
            btnAddCustomProperty.TabIndex = 1;
            btnAddCustomProperty.Text = "Add New Custom Property";
            btnAddCustomProperty.UseVisualStyleBackColor = true;
            btnAddCustomProperty.Click += new System.EventHandler(HandleButtonClickToAdd);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(25, 84);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(153, 20);
            label2.TabIndex = 6;
            label2.Text = "New Property Name:";
            // 
            // lbFriendlyElementType
            // 
            lbFriendlyElementType.AutoSize = true;
            lbFriendlyElementType.Location = new System.Drawing.Point(221, 31);
            lbFriendlyElementType.Name = "lbFriendlyElementType";
            lbFriendlyElementType.Size = new System.Drawing.Size(21, 20);
            lbFriendlyElementType.TabIndex = 11;
            lbFriendlyElementType.Text = "...";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(25, 31);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(110, 20);
            label1.TabIndex = 10;
            label1.Text = "Element Type:";
            // 
            // cxbNewPropertyName
            // 
            cxbNewPropertyName.FormattingEnabled = true;
            cxbNewPropertyName.Location = new System.Drawing.Point(225, 81);
            cxbNewPropertyName.Name = "cxbNewPropertyName";
            cxbNewPropertyName.Size = new System.Drawing.Size(388, 28);
            cxbNewPropertyName.Sorted = true;
            cxbNewPropertyName.TabIndex = 0;
            // 
            // AddPropertyForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(643, 211);
            Controls.Add(cxbNewPropertyName);
            Controls.Add(lbFriendlyElementType);
            Controls.Add(label1);
            Controls.Add(btnCancel);
            Controls.Add(btnAddCustomProperty);
            Controls.Add(label2);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "AddPropertyForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Add Custom Property";
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
