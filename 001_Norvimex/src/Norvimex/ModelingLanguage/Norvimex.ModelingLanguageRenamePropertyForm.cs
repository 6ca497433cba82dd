/*
 * Shows a modal dialog that renames a stereotype's property through the property catalog and
 * reports whether a rename happened. ShowRenameDialog opens the form, and the constructor prefills
 * both the label and the text box with the old name. Pressing Enter in the text box or clicking
 * Rename runs ValidateOperation, which renames, updates references and closes the form. A static
 * flag carries the outcome back to the caller once ShowDialog returns.
 */
using Norvimex;
using Norvimex.ModelingLanguage;
using System;
using System.Windows.Forms;


namespace Norvimex.ModelingLanguage
{
    public partial class RenamePropertyForm : Form
    {
        private static RenamePropertyForm oInstance;
        private string sCurrentProperty;
        private string sCurrentStereotype;
        /// <summary>
        /// Static so that the static ShowRenameDialog can read it after the form has closed; it is
        /// reset to false at the start of every call.
        /// </summary>
        private static Boolean bRenameExecuted;

        internal static Boolean ShowRenameDialog(string someStereotype, string sExistingPropertyName)
        {
            bRenameExecuted = false;
            // When a form of this type is already open, nothing is shown and false is returned.
            if (Application.OpenForms[typeof(RenamePropertyForm).Name] == null)
            {
                oInstance = new RenamePropertyForm(someStereotype, sExistingPropertyName);
                
                // Modal dialog centered on its parent window.
                oInstance.ShowDialog();
                return bRenameExecuted;
            }

            return false;
        }

        public RenamePropertyForm(string someStereotype, string sExistingPropName )
        {
            this.InitializeComponent();
            this.sCurrentStereotype = someStereotype;
            this.sCurrentProperty   = sExistingPropName;
            this.lbCurrentPropertyName.Text = this.sCurrentProperty;
            this.txbNewPropertyName.Text    = this.sCurrentProperty;
        }

        private void ValidateOperation()
        {
            string sNewPropertyName = this.txbNewPropertyName.Text;
            // An empty name or an unchanged name returns without closing, so the dialog stays open
            // and nothing is changed.
            if (String.IsNullOrEmpty(sNewPropertyName) || sNewPropertyName == this.sCurrentProperty) return;

            // A name that already exists also returns without closing, which lets the user type
            // another name.
            if (Norvimex.Utilities.PropertyCatalog.PropertyExists(sNewPropertyName, true))
            {
                return;
            }

            // The dialog-active flag is set before the rename and cleared afterwards, whether the
            // rename succeeded or not.
            global::Utilities.MessageHelper.SetDialogActive(true);
            if (Norvimex.Utilities.PropertyCatalog.RenameProperty(sCurrentStereotype, sCurrentProperty, sNewPropertyName))
            {
                bRenameExecuted = true;
                // References follow only a rename that took place.
                Norvimex.Utilities.PropertyCatalog.UpdatePropertyReferences(this.sCurrentProperty, sNewPropertyName);
            }
            global::Utilities.MessageHelper.SetDialogActive(false);

            this.Close();
        }

        private void TextBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return) ValidateOperation();
        }

        private void BtnRename_Click(object sender, EventArgs e)
        {
            ValidateOperation();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void RenamePropertyForm_Load(object sender, EventArgs e)
        {
        }

    }


}
