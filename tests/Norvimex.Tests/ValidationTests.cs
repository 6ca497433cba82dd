using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Norvimex.Tests
{
    public class ValidationTests
    {
        // The language configuration with the metamodel kept in the repository and connector validation on; its
        // elements package holds App «LABN_Application» --«LABN_Aggregation»--> Proc «LABN_Node».
        private static void UseMetamodel(TestModel model)
        {
            Ui.StartAsAddIn();
            EA.Element config = model.AddElement("(((ModelingLanguageConfiguration)))", "Class", "");
            foreach (string[] setting in new[] { new[] { "LoadMdgFrom", "AddIn" }, new[] { "LoadMetamodelFromRepository", "true" }, new[] { "LastGeneratedMetamodelCache_UTC", "" }, new[] { "ConnectorValidationEnabled", "true" } })
            {
                EA.Attribute attribute = config.Attributes.AddNew(setting[0], "");
                attribute.Default = setting[1];
                attribute.Update();
            }
            // Settings must load before MetamodelElementsPackage is read below.
            Assert.True(Norvimex.Utilities.PackageLocator.StartupService.TryLoadSettings(out bool _, out bool _));
            EA.Package elements = ConnectorCatalog.LanguageConfiguration.Instance.MetamodelElementsPackage;
            model.Connect(model.AddElement("App", "Class", "LABN_Application", elements), model.AddElement("Proc", "Node", "LABN_Node", elements), "Aggregation", "LABN_Aggregation");
        }

        /// <summary>
        /// Reads private controls by reflection. A renamed field makes GetField return null, so the
        /// test fails here.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        // What the host's output tab shows while act runs (the stand-in prints each line).
        private static string Output(Action act)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { act(); }
            finally { Console.SetOut(console); }
            // Only the "Invalid Connection(s)" lines are kept, trimmed and joined with "\n", the
            // same shape Reported builds. An empty string therefore means nothing was reported.
            return string.Join("\n", output.ToString().Split('\n').Where(l => l.Contains("WriteOutput(Invalid Connection(s))")).Select(l => l.Trim()));
        }

        private static Form OpenForm(Func<bool> open)
        {
            Assert.True(open());
            // This is null when no form named "ValidationForm" is open, and later field reads then
            // fail.
            return Application.OpenForms["ValidationForm"];
        }

        private static string Validate(Form form) => Output(() => Field<Button>(form, "btValidate").PerformClick());

        // The output tab lines of an invalid connector: tied to the connector when a diagram shows it (or may unhide
        // it), else two lines tied to its end elements (negative ids).
        private static string Reported(EA.Element from, EA.Connector c, EA.Element to, bool onDiagram) =>
            onDiagram ? Line(from.Name + " (" + from.Stereotype + ") => ** " + c.Stereotype + " ** => " + to.Name + " (" + to.Stereotype + ")", c.ConnectorID)
                : Line(from.Name + " (" + from.Stereotype + ") => ** " + c.Stereotype + " **", -from.ElementID) + "\n" + Line("           => " + to.Name + " (" + to.Stereotype + ")", -to.ElementID);

        private static string Line(string text, int id) => "[EA] WriteOutput(Invalid Connection(s)): " + text + " [" + id + "]";

        /// <summary>
        /// A connector reached from both of its ends is reported twice, so duplicate lines are
        /// collapsed before comparing.
        /// </summary>
        private static string Distinct(string output) => string.Join("\n", output.Split('\n').Distinct());

        [Fact]
        public void ValidatingAPackageReportsExactlyTheDisallowedConnection()
        {
            using (var model = new TestModel())
            {
                UseMetamodel(model);
                EA.Element app = model.AddElement("Billing", "Class", "LABN_Application");
                EA.Element proc = model.AddElement("Invoicing", "Node", "LABN_Node");
                model.Connect(app, proc, "Aggregation", "LABN_Aggregation");
                EA.Connector wrong = model.Connect(proc, app, "Aggregation", "LABN_Aggregation");
                model.Repository.SelectedItem = model.Package;
                Form form = OpenForm(() => Validation.ValidationForm.TryOpen(null, model.Package));
                try
                {
                    Assert.False(Validation.ValidationForm.TryOpen(null, model.Package)); // one window only
                    // reported from each of its two ends
                    Assert.Equal(Reported(proc, wrong, app, false), Distinct(Validate(form)));
                    Assert.Equal("2", Field<Label>(form, "lbNbValidatedItems").Text);
                }
                finally { form.Close(); form.Dispose(); }
            }
        }

        [Fact]
        public void ReportLinesAreTiedToTheConnectorWhenADiagramShowsItOrMayUnhideIt()
        {
            using (var model = new TestModel())
            {
                UseMetamodel(model);
                EA.Element app = model.AddElement("Billing", "Class", "LABN_Application");
                EA.Element proc = model.AddElement("Invoicing", "Node", "LABN_Node");
                EA.Connector wrong = model.Connect(proc, app, "Aggregation", "LABN_Aggregation");
                EA.Diagram diagram = model.Package.Diagrams.AddNew("View", "Logical");
                diagram.Update();
                foreach (EA.Element e in new[] { app, proc })
                {
                    EA.DiagramObject o = diagram.DiagramObjects.AddNew("", "");
                    o.ElementID = e.ElementID;
                    o.Update();
                }
                // Every diagram link is hidden, so the first validation shows that a hidden
                // connector is still tied to the connector id while the unhide option is on.
                model.Repository.Execute("update t_diagramlinks set Hidden = 1");
                model.Repository.SelectedItem = proc; // the selected element, as "Feature Testing" passes it
                // RunValidation returns nothing, so the lambda reports success itself and the form
                // is found by name afterwards.
                Form form = OpenForm(() => { Integration.ValidationBridge.RunValidation(proc, null); return true; });
                try
                {
                    Assert.Equal(Reported(proc, wrong, app, true), Validate(form));
                    // With unhiding off, the hidden connector no longer counts as shown, so it
                    // falls back to the two element-tied lines.
                    Field<CheckBox>(form, "cbUnhideInvalidConnectorWhenErrorlClicked").Checked = false;
                    Assert.Equal(Reported(proc, wrong, app, false), Validate(form));
                    // Validating alone must leave the link hidden; the unhide option only changes
                    // how report lines are tied.
                    Assert.Contains("<Hidden>1</Hidden>", model.Query("select Hidden from t_diagramlinks"));
                }
                finally { form.Close(); form.Dispose(); }
            }
        }

        [Fact]
        public void GeneratedConnectorsAreNeverCheckedTracesAndSubPackagesAsChosen()
        {
            using (var model = new TestModel())
            {
                UseMetamodel(model);
                EA.Element app = model.AddElement("Billing", "Class", "LABN_Application");
                EA.Element proc = model.AddElement("Invoicing", "Node", "LABN_Node");
                EA.Connector generated = model.Connect(proc, app, "Aggregation", "LABN_Aggregation");
                // The "°" alias marks the connector as generated. It must never be reported, even
                // though its direction is disallowed.
                generated.Alias = "°";
                generated.Update();
                EA.Connector trace = model.Connect(app, proc, "Association", "LABN_TemporaryTrace");
                EA.Package sub = model.Package.Packages.AddNew("Sub", "");
                sub.Update();
                EA.Element subApp = model.AddElement("Ledger", "Class", "LABN_Application", sub), subProc = model.AddElement("Posting", "Node", "LABN_Node", sub);
                EA.Connector subWrong = model.Connect(subProc, subApp, "Aggregation", "LABN_Aggregation");
                model.Repository.SelectedItem = model.Package;
                Form form = OpenForm(() => Validation.ValidationForm.TryOpen(null, model.Package));
                try
                {
                    Assert.Equal(Reported(subProc, subWrong, subApp, false), Distinct(Validate(form)));
                    Field<CheckBox>(form, "ckbIncludeChildPackages").Checked = false;
                    // Without child packages, the top package holds only the generated connector
                    // and the ignored trace, so nothing is reported.
                    Assert.Equal("", Validate(form));
                    Field<CheckBox>(form, "cbIgnoreTemporaryTraceConnections").Checked = false;
                    // The trace's stereotype is not an allowed connection in the metamodel, so it
                    // is reported once traces are checked.
                    Assert.Equal(Reported(app, trace, proc, false), Distinct(Validate(form)));
                }
                finally { form.Close(); form.Dispose(); }
            }
        }
    }
}
