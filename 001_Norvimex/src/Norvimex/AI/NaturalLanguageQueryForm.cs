/*
 * Window where the user types a question and chooses whether to include connections and all
 * properties; the built AI prompt is then shown and copied to the clipboard.
 */
using AiQueryPrompts;
using System;
using System.Windows.Forms;

namespace Norvimex.AI
{
    public partial class NaturalLanguageQueryForm : Form
    {
        //-----------------------------------------
        public NaturalLanguageQueryForm()
        {
            InitializeComponent();
        }

        //-------------------------------------------
        internal static bool ShowNewInstance()
        {
            // Looks up open forms by the Name the designer sets, so only one window opened this
            // way is shown at a time; a second request returns false.
            if (Application.OpenForms["NaturalLanguageQueryForm"] == null)
            {
                NaturalLanguageQueryForm form = new NaturalLanguageQueryForm();
                form.Show();
                return true;
            }
            return false;
        }

        //--------------------------------------------
        private void btSubmit_Click(object sender, EventArgs e)
        {
            NaturalLanguagePromptBuilder prompt = new NaturalLanguagePromptBuilder();
            string sPrompt = prompt.BuildPrompt(tbUserInput.Text, cbQueryConnections.Checked, cbQueryAllProperties.Checked);
            tbInputStringForAIRequest.Text = sPrompt;
            // The prompt is rebuilt on each click and replaces the earlier text and clipboard
            // content.
            Clipboard.SetText(sPrompt);
        }

        //------------------------------------------------
        private void btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
