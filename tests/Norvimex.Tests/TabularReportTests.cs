using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// These tests drive the report and import forms through their private fields and handlers,
    /// found by name via reflection; each test builds its own model with ReportModel.
    /// </summary>
    public class TabularReportTests
    {
        /// <summary>
        /// The model the report job reads: the language configuration element, the templates package
        /// with an application prototype, its template "Applications" (properties Guid, Name, Cost;
        /// connections to nodes, whose columns are the nodes on the layout diagram), two
        /// applications with their Cost in the application catalog package and one node hosting
        /// the first; the language profile holds the stereotypes the jobs create.
        /// </summary>
        private static TestModel ReportModel(out EA.Element app1, out EA.Element app2)
        {
            // The jobs run without the add-in's start, so the certificate is loaded here before
            // any job reads it.
            StartLicenceManager();
            var m = new TestModel();
            // Without this element and the templates package, generation is refused (see
            // GenerateRefusesAModelWithoutTemplates).
            m.AddElement("(((ModelingLanguageConfiguration)))", "Class", "");
            EA.Package templates = m.Root.Packages.AddNew("Tabular Report Templates", "");
            templates.Update();
            // The stereotype on a package's own element marks its role: the templates package
            // here, the application catalog for the test package below.
            Stereotype(templates, "LNCONT_TabularReportTemplates");
            Stereotype(m.Package, "LNCAT_Application");
            EA.Element proto = m.AddElement("Application Report Templates", "Class", "LABN_Application", templates);
            EA.Element template = Child(proto, "Applications", "LABN_TabularReportTemplate");
            EA.Element props = Child(template, "Application", "LABN_TabularPropertiesTemplate");
            foreach (string p in new[] { "Guid", "Name", "Cost" }) props.Attributes.AddNew(p, "").Update();
            EA.Element connections = Child(template, "Hosted on", "LABN_TabularConnectionsTemplate");
            EA.Element leaf = Child(connections, "Node", "LABN_Node");
            m.Connect(props, leaf, "Association", "");
            EA.Element server = m.AddElement("Server1", "Class", "LABN_Node");
            // The connection columns are the nodes on the Layout diagram, so Server1 is the only
            // column, under the header "Hosted on Node:".
            Show(connections, "Header", leaf);
            Show(connections, "Layout", server);
            app1 = m.AddElement("App1", "Class", "LABN_Application");
            app2 = m.AddElement("App2", "Class", "LABN_Application");
            m.SetTag(app1, "Cost", "100");
            m.SetTag(app2, "Cost", "250");
            // Only App1 is hosted, so its Server1 cell holds "X" and App2's stays empty.
            m.Connect(app1, server, "Association", "");
            return m;
        }

        /// <summary>
        /// The licence manager as the add-in's start (EaMenuHandler.StartAddIn) loads it: no licence
        /// file here, so the Lite certificate.
        /// </summary>
        private static void StartLicenceManager()
        {
            NorvimexFeatures.EaLicenseManager.Default.LoadCertificate(new NorvimexFeatures.ProductInfo(
                new NorvimexFeatures.SoftwareComponent(NorvimexFeatures.SoftwareComponent.ComponentKind.pctEaAddIn),
                new NorvimexFeatures.ProductEdition(NorvimexFeatures.ProductEdition.EditionLevel.edServer), new NorvimexFeatures.AppVersion()));
        }

        private static void Stereotype(EA.Package package, string stereotype)
        {
            EA.Element e = package.Element;
            e.Stereotype = stereotype;
            e.Update();
        }

        private static EA.Element Template(TestModel m) => m.Repository.GetElementSet("select * from t_object where Name = 'Applications'", 2).GetAt(0);

        private static EA.Element Child(EA.Element parent, string name, string stereotype)
        {
            EA.Element e = parent.Elements.AddNew(name, "Class");
            e.Stereotype = stereotype;
            e.Update();
            return e;
        }

        private static void Show(EA.Element owner, string name, EA.Element e)
        {
            EA.Diagram d = owner.Diagrams.AddNew(name, "Logical");
            d.Update();
            EA.DiagramObject o = d.DiagramObjects.AddNew("l=0;r=100;t=0;b=50;", "");
            o.ElementID = e.ElementID;
            o.Update();
        }

        // ---- Generate Tabular Report ----

        [Fact]
        public void GenerateReportForSelectedElementWritesOneRowPerElement()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out EA.Element app2))
            {
                m.Repository.SelectedItem = app1;
                Assert.True(Norvimex.TabularReports.Export.TabularReportService.GenerateReportForSelectedElement());
                string file = Generate("rbDefault", true);
                Assert.Equal("Applications.xlsx", Path.GetFileName(file));
                // The first column is empty in data rows and holds the type label in the header
                // row, so the data cells start at column 2.
                Assert.Equal(new[] {
                    "Application:|Guid|Name|Cost|Hosted on Node:|Server1",
                    "|" + app1.ElementGUID + "|App1|100||X",
                    "|" + app2.ElementGUID + "|App2|250||" }, ReadXlsx(file));
            }
        }

        [Fact]
        public void FormOpensWithGenerateDisabledWhenNothingIsSelected()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out _, out _))
            {
                Assert.True(Norvimex.TabularReports.Export.TabularReportService.GenerateReportForSelectedElement());
                Form form = Application.OpenForms["TabularReportGenerationForm"];
                // The form is closed in finally; otherwise later lookups by form name would find
                // it.
                try { Assert.False(Field<Button>(form, "btGenerate").Enabled); } finally { form.Close(); }
            }
        }

        [Fact]
        public void CustomReportWritesCsvAndKeepsItsImportPending()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out EA.Element app2))
            {
                OpenCustomReport(m, app1, "Cost");
                Form form = Application.OpenForms["TabularReportGenerationForm"];
                // The form is kept open because its import button is checked afterwards.
                string file = Generate("rbCSV", false);
                try
                {
                    Assert.Equal(new[] { "Overview:,Guid,Name,Cost", "," + app1.ElementGUID + ",App1,100", "," + app2.ElementGUID + ",App2,250" },
                        File.ReadAllLines(file));
                    // After a custom report, the stereotype, property and file are kept as a
                    // pending import.
                    Assert.True(Norvimex.TabularReports.Export.TabularReportService.TryGetPendingImport(out var type, out string property, out string path));
                    Assert.Equal(new[] { "LABN_Application", "Cost", file }, new[] { type.ItemStereotype, property, path });
                    // Unlicensed (Lite): the import of the generated report is not offered.
                    Assert.False(Field<Button>(form, "btImportGeneratedReport").Enabled);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void SaveAsTemplateCreatesTheTemplateElementsAndDiagram()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out _))
            {
                Form form = OpenCustomReport(m, app1, "Cost");
                try { Click(form, "btSaveAsTemplate_Click"); } finally { form.Close(); }
                string template = m.Query("select o.Object_ID, o.ParentID from t_object o, t_object p where o.ParentID = p.Object_ID and p.Name = 'Application Report Templates' and o.Name = '--Custom Application Report' and o.Stereotype = 'LABN_TabularReportTemplate'");
                int id = int.Parse(Between(template, "<Object_ID>", "<"));
                // The rows are joined so that the three attribute names, ordered Cost, Guid, Name,
                // compare as one string.
                Assert.Contains("<Name>Cost</Name><Name>Guid</Name><Name>Name</Name>", m.Query("select a.Name from t_attribute a, t_object o where a.Object_ID = o.Object_ID and o.ParentID = " + id + " and o.Stereotype = 'LABN_TabularPropertiesTemplate' order by a.Name").Replace("</Row><Row>", ""));
                Assert.Contains("<Name>--Custom Application Report</Name>", m.Query("select Name from t_diagram where ParentID = " + id));
            }
        }

        [Fact]
        public void ReportScopeFollowsTheTemplateQueryOrTheSelection()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out EA.Element app2))
            {
                // The template's notes select the elements in scope.
                EA.Element template = Template(m);
                // The template's notes hold SQL, so only App2 is in scope even though App1 is
                // selected; Skip(1) drops the header row.
                template.Notes = "SELECT * FROM t_object WHERE Name = 'App2'";
                template.Update();
                m.Repository.SelectedItem = app1;
                Assert.True(Norvimex.TabularReports.Export.TabularReportService.GenerateReportForSelectedElement());
                Assert.Equal(new[] { "|" + app2.ElementGUID + "|App2|250||" }, ReadXlsx(Generate("rbExcel", true)).Skip(1));

                // "Report selected elements or packages": only the selection, whatever the query.
                Assert.True(Norvimex.TabularReports.Export.TabularReportService.GenerateReportForSelectedElement());
                // A new form was opened by the call above, because Generate closed the previous
                // one.
                Field<CheckBox>(Application.OpenForms["TabularReportGenerationForm"], "cbReportSelectedElementsOrPackages").Checked = true;
                Assert.Equal(new[] { "|" + app1.ElementGUID + "|App1|100||X" }, ReadXlsx(Generate("rbExcel", true)).Skip(1));
            }
        }

        [Fact]
        public void GenerateRefusesAModelWithoutTemplates()
        {
            using (var boxes = new MessageBoxes())
            using (var m = new TestModel())
            {
                StartLicenceManager();
                m.Repository.SelectedItem = m.AddElement("App1", "Class", "LABN_Application");
                Assert.False(Norvimex.TabularReports.Export.TabularReportService.GenerateReportForSelectedElement());
                Assert.Null(Application.OpenForms["TabularReportGenerationForm"]);
                // The message text is collected by the MessageBoxes timer, which closes the box.
                Assert.StartsWith("Could not load tabular report templates configuration", boxes.Texts.Last());
            }
        }

        // ---- Import Tabular Report ----

        [Fact]
        public void ImportCsvUpdatesFoundElementsAndCreatesTheNewOne()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out EA.Element app2))
            {
                // The third row has no Guid, so with create on it adds App3; with updateName on,
                // App2 is renamed.
                string log = Import(m, Csv("Overview:,Guid,Name,Cost", "," + app1.ElementGUID + ",App1,150", "," + app2.ElementGUID + ",App2 renamed,250", ",,App3,300"), true, true);
                Assert.Equal("App1=150|App2 renamed=250|App3=300", Costs(m));
                Assert.Contains("Updated element 'App1' " + app1.ElementGUID, log);
                Assert.Contains("Updated element 'App2 renamed' " + app2.ElementGUID, log);
                // The new element's GUID follows in braces.
                Assert.Matches("Added element 'App3' \\{", log);
                Assert.Contains("Elements created: 1\r\nElements updated: 2", log);
            }
        }

        [Fact]
        public void EditedXlsxReportOfTheGenerateJobIsImportedBack()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out EA.Element app2))
            {
                OpenCustomReport(m, app1, "Cost");
                string file = Generate("rbExcel", true);
                using (var wb = new XLWorkbook(file))
                {
                    var ws = wb.Worksheet(1);
                    // Row 1 is the header and column 1 is the label column, so (2,4) is App1's
                    // Cost and row 4 is a new row below App2.
                    ws.Cell(2, 4).Value = 175;
                    ws.Cell(4, 3).Value = "App3 \"new\"";
                    ws.Cell(4, 4).Value = 80;
                    wb.Save();
                }
                string log = Import(m, file, true, false);
                Assert.Equal("App1=175|App2=250|App3 \"new\"=80", Costs(m));
                Assert.Contains("Updated element 'App1' " + app1.ElementGUID + "\r\nUpdated element 'App2' " + app2.ElementGUID + "\r\nAdded element 'App3 \"new\"' {", log);
            }
        }

        [Fact]
        public void ImportByNameKeyMapsColumnsAndSkipsUnknownRowsWhenCreateIsOff()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out _))
            {
                // The mapping CSV maps external column names to internal property names.
                string mapping = Csv("External,Internal", "Budget,Cost");
                // The UNIQUE_KEY_ prefix makes Name the key column.
                string log = Import(m, Csv("UNIQUE_KEY_Name,Budget,Owner", "App1,120,Finance", "App3,300,IT"), false, false, mapping);
                // "Budget" lands in Cost, the unknown column "Owner" becomes a tagged value, App3 is not created.
                Assert.Equal("App1=120|App2=250", Costs(m));
                Assert.Contains("<Value>Finance</Value>", m.Query("select Value from t_objectproperties where Property = 'Owner' and Object_ID = " + app1.ElementID));
                Assert.Contains("WARNING: No element found for Name='App3'", log);
                Assert.Contains("Lines ignored due to key not found: 1", log);
            }
        }

        [Fact]
        public void ImportStopsAtAMissingKeyALockedElementOrADuplicateKey()
        {
            using (new MessageBoxes())
            using (var m = ReportModel(out EA.Element app1, out EA.Element app2))
            {
                // Neither a Guid column nor a marked key column is present, so the import stops.
                Assert.Contains("ERROR: No unique key was defined", Import(m, Csv("Name,Cost", "App1,1"), true, false));

                app1.Locked = true;
                app1.Update();
                // The import halts at the locked App1, so App2's Cost stays 250 (checked at the
                // end).
                string log = Import(m, Csv("Guid,Cost", app1.ElementGUID + ",1", app2.ElementGUID + ",2"), false, false);
                Assert.Contains("ERROR: Cannot update LOCKED element 'App1'\r\nERROR: Import has been halted", log);

                // This creates a second element named App2 without a Cost, so the Name key is no
                // longer unique.
                m.AddElement("App2", "Class", "LABN_Application");
                // The "Continue?" box is closed by MessageBoxes, and closing it counts as No.
                log = Import(m, Csv("#Name,Cost", "App2,3"), false, false); // "Continue?" answered No
                Assert.Contains("ERROR: Duplicate Name: 'App2' found in repository.", log);
                Assert.Equal("App1=100|App2=250|App2=", Costs(m));
            }
        }

        /// <summary>
        /// Clicks Generate on the open report form with the given format button checked and the
        /// output in a new folder, and waits for the report; returns the file written.
        /// </summary>
        private static string Generate(string formatButton, bool close)
        {
            Form form = Application.OpenForms["TabularReportGenerationForm"];
            try
            {
                // A new folder per call lets Directory.GetFiles(...).Single() see only this
                // report.
                string folder = Path.Combine(Path.GetTempPath(), "norvimex-report-" + System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                Field<TextBox>(form, "tbOutputFolder").Text = folder;
                Field<RadioButton>(form, formatButton).Checked = true;
                Click(form, "btGenerate_Click");
                var until = System.DateTime.Now.AddSeconds(60);
                // DoEvents pumps the form's messages so the job can finish and set btDone; the
                // wait is capped at 60 s.
                while (!Field<bool>(form, "btDone") && System.DateTime.Now < until) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
                return Directory.GetFiles(folder).Single();
            }
            finally { if (close) form.Close(); }
        }

        /// <summary>
        /// Opens the report form for the element and makes a custom report of its stereotype with
        /// Guid, Name and the given property.
        /// </summary>
        private static Form OpenCustomReport(TestModel m, EA.Element element, string property)
        {
            m.Repository.SelectedItem = element;
            Assert.True(Norvimex.TabularReports.Export.TabularReportService.GenerateReportForSelectedElement());
            Form form = Application.OpenForms["TabularReportGenerationForm"];
            Field<RadioButton>(form, "rbCustomReport").Checked = true;
            Field<ListBox>(form, "lbxElementTypes").SelectedItem = "Application";
            Field<ListBox>(form, "lbxAvailableProperties").SelectedItem = property;
            Click(form, "btAdd_Click");
            return form;
        }

        /// <summary>
        /// Imports the file into applications through the import dialog opened on the test
        /// package; returns the log the import wrote.
        /// </summary>
        private static string Import(TestModel m, string file, bool create, bool updateName, string mapping = "")
        {
            Assert.True(Norvimex.TabularReports.Import.ImportDialog.OpenImportDialog("LABN_Application", m.Package));
            Form form = Application.OpenForms["ImportDialog"];
            try
            {
                Field<TextBox>(form, "input_file_textbox").Text = file;
                Field<TextBox>(form, "mapping_file_textbox").Text = mapping;
                Field<CheckBox>(form, "cbEnableCreate").Checked = create;
                Field<CheckBox>(form, "cbUpdateName").Checked = updateName;
                Assert.True(Field<Button>(form, "btImport").Enabled);
                Click(form, "btImport_Click");
                return File.ReadAllText(Field<EaIntegration.EventLogger>(form, "eventLoggingSession").logFilePath);
            }
            finally { form.Close(); }
        }

        private static string Csv(params string[] lines)
        {
            string file = Path.Combine(Path.GetTempPath(), "norvimex-import-" + System.Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(file, lines);
            return file;
        }

        private static string[] ReadXlsx(string file)
        {
            using (var wb = new XLWorkbook(file))
                return wb.Worksheet(1).RangeUsed().Rows().Select(r => string.Join("|", r.Cells().Select(c => c.GetString()))).ToArray();
        }

        /// <summary>
        /// "Name=Cost" of the applications outside the templates package, by name.
        /// </summary>
        private static string Costs(TestModel m)
        {
            // The left join keeps elements without a Cost tag, with an empty value. The Package_ID
            // filter excludes the prototype in the templates package, and ordering by Object_ID
            // keeps duplicate names in a stable order.
            var xml = System.Xml.Linq.XDocument.Parse(m.Query("select o.Name, t.Value from t_object o left join t_objectproperties t on t.Object_ID = o.Object_ID and t.Property = 'Cost' where o.Stereotype = 'LABN_Application' and o.Package_ID = " + m.Package.PackageID + " order by o.Name, o.Object_ID"));
            // Value is absent where the tag is missing, hence the "?.".
            return string.Join("|", xml.Descendants("Row").Select(r => r.Element("Name").Value + "=" + r.Element("Value")?.Value));
        }

        private static string Between(string s, string a, string b)
        {
            int i = s.IndexOf(a) + a.Length;
            return s.Substring(i, s.IndexOf(b, i) - i);
        }

        /// <summary>
        /// Throws NullReferenceException when the type has no private instance field of that name.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// Handlers get a null sender and EventArgs.Empty, so they must not use the sender.
        /// </summary>
        private static void Click(object o, string handler) => o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, System.EventArgs.Empty });
    }

    /// <summary>
    /// Closes the message boxes a job shows (their modal loop runs the timer) and keeps their texts.
    /// </summary>
    internal sealed class MessageBoxes : System.IDisposable
    {
        /// <summary>
        /// This is a Windows Forms timer, so it ticks on the UI thread, whose messages the modal
        /// box's own loop keeps pumping while the box is shown.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };
        internal readonly List<string> Texts = new List<string>();

        internal MessageBoxes()
        {
            timer.Tick += (s, e) =>
            {
                // Boxes are found by type name. The list is copied because closing them changes
                // OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    // The private msgbox_text field is read where the type has it; otherwise the
                    // caption is used.
                    var text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    Texts.Add(text == null ? f.Text : (string)text.GetValue(f));
                    f.Close();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Once disposed, boxes shown later stay open.
        /// </summary>
        public void Dispose() { timer.Dispose(); }
    }
}
