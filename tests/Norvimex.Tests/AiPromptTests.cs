/*
 * Checks the natural language query feature on a shared model holding two catalogs, a tagged
 * element and a stereotyped connector. One test drives the form through its named controls and
 * reads the prompt from the clipboard. The other calls the prompt builder directly with different
 * questions and flags. Both expect each catalog as a quoted CSV block after a "<label> CATALOG:"
 * heading, with a readable label such as "Functional Area".
 */
using System.Windows.Forms;
using Xunit;

namespace Norvimex.Tests
{
    // Natural Language Query: the prompt built from the question and the model's catalogs.
    public class AiPromptTests
    {
        // Two functional areas (one with an Owner) and a connector in a functional area catalog, an application in an application catalog.
        private static TestModel CatalogModel()
        {
            var model = new TestModel();
            EA.Package applications = model.Root.Packages.AddNew("Applications", "");
            applications.Update();
            foreach (EA.Package package in new[] { model.Package, applications })
            {
                EA.Element catalog = package.Element;
                // The package elements get the catalog stereotypes, so model.Package becomes the
                // functional area catalog and the new package the application catalog. Billing and
                // Invoicing are expected under the first, Ledger under the second.
                catalog.Stereotype = package == applications ? "LNCAT_Application" : "LNCAT_FunctionalArea";
                catalog.Update();
            }
            EA.Element billing = model.AddElement("Billing", "Class", "LABN_FunctionalArea");
            EA.Element invoicing = model.AddElement("Invoicing", "Class", "LABN_FunctionalArea");
            model.AddElement("Ledger", "Class", "LABN_Application", applications);
            // Only Billing gets an Owner, so Invoicing is expected to show "?" in that column.
            model.SetTag(billing, "Owner", "Finance");
            model.Connect(billing, invoicing, "Association", "LABN_Aggregation");
            return model;
        }

        [Fact]
        public void SubmitPutsPromptWithQuestionAndModelItemsOnClipboard()
        {
            using (CatalogModel())
            {
                // The first call opens the form; the second, made while it is still open, must
                // return false and open no other form.
                Assert.True(Norvimex.AI.NaturalLanguageQueryForm.ShowNewInstance());
                Form form = Application.OpenForms["NaturalLanguageQueryForm"];
                try
                {
                    Assert.False(Norvimex.AI.NaturalLanguageQueryForm.ShowNewInstance());
                    form.Controls["tbUserInput"].Text = "Which functional areas have an owner?";
                    ((CheckBox)form.Controls["cbQueryConnections"]).Checked = true;
                    ((Button)form.Controls["btSubmit"]).PerformClick();
                    // The prompt must be both on the clipboard and in the text box, so both
                    // outputs of the submit are checked against each other.
                    string prompt = Clipboard.GetText();
                    Assert.Equal(prompt, form.Controls["tbInputStringForAIRequest"].Text);
                    Assert.Contains("Which functional areas have an owner?", prompt);
                    Assert.Contains("Functional Area CATALOG:\r\n\"Name,Owner\r\nBilling,Finance\r\nInvoicing,?\r\n\"", prompt);
                    // The LABN_Aggregation stereotype is expected as the word between the two
                    // ends, each end with its element type; checking cbQueryConnections asks for
                    // this list.
                    Assert.Contains("CONNECTOR LIST:\r\n\"Billing of type 'Functional Area' Aggregation Invoicing of type 'Functional Area'\r\n\"", prompt);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void CatalogsFollowTheQuestionAndTheOptions()
        {
            using (CatalogModel())
            {
                // Only the catalog named in the question; properties not named are left out unless all are asked for.
                string prompt = new AiQueryPrompts.NaturalLanguagePromptBuilder().BuildPrompt("List the applications", false, false);
                // With both flags false, only the Name column is kept and no connector list is
                // written.
                Assert.Contains("Application CATALOG:\r\n\"Name\r\nLedger\r\n\"", prompt);
                Assert.DoesNotContain("Functional Area CATALOG", prompt);
                Assert.DoesNotContain("CONNECTOR LIST", prompt);
                prompt = new AiQueryPrompts.NaturalLanguagePromptBuilder().BuildPrompt("Name every functional area", false, true);
                // With the third flag true, the Owner column is back even though the question does
                // not name it.
                Assert.Contains("\"Name,Owner\r\nBilling,Finance", prompt);
                // Asked again without all properties: the Owner column goes again.
                prompt = new AiQueryPrompts.NaturalLanguagePromptBuilder().BuildPrompt("Name every functional area", false, false);
                Assert.Contains("Functional Area CATALOG:\r\n\"Name\r\nBilling\r\nInvoicing\r\n\"", prompt);
            }
        }
    }
}
