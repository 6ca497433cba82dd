/*
 * Exercises the add-in's host-event handlers by calling PritaNia's EA_* methods directly, with
 * event properties built the way the host sends them. Each test builds a model through TestModel,
 * fires one or more events, and then checks what the handler did. Depending on the test, it checks
 * its return value, the rows now in the model, the text written to the console, the message boxes
 * shown, or the calls made on a registered observer. The connector-rule tests first load a one-row
 * metamodel into the shared MetamodelManager. StereotypedPackage is internal because
 * ChangeTypeTests also uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Norvimex.Tests
{
    // The host's events, raised through PritaNia's EA_* methods with the event properties the host
    // passes (every value as text), on a model the test makes; unlicensed (Lite, no licence file).
    public class EventTests
    {
        /// <summary>
        /// Takes the arguments two at a time as name then value, so
        /// ("Type","Class","Stereotype","") gives two properties. An odd count drops the last
        /// string because Length / 2 rounds down.
        /// </summary>
        private static EA.EventProperties Properties(params string[] nameValues) =>
            new EA.EventProperties(Enumerable.Range(0, nameValues.Length / 2).Select(i => new EA.EventProperty(nameValues[2 * i], nameValues[2 * i + 1])).ToArray());

        /// <summary>
        /// IDs go in as text, like every host value. Client is the source and supplier the target:
        /// swapping them in the metamodel test turns "Source: (unnamed) Target: App" around.
        /// </summary>
        private static EA.EventProperties NewConnector(string type, string stereotype, EA.Element client, EA.Element supplier) =>
            Properties("Type", type, "Stereotype", stereotype, "ClientID", client.ElementID.ToString(), "SupplierID", supplier.ElementID.ToString());

        /// <summary>
        /// One "type,stereotype,startID,endID" entry per connector, joined with ';'. With no ORDER
        /// BY, it suits only tables with a single connector.
        /// </summary>
        private static string Connectors(TestModel model) =>
            string.Join(";", Ui.Column(model, "select Connector_Type || ',' || Stereotype || ',' || Start_Object_ID || ',' || End_Object_ID from t_connector"));

        // The model's metamodel: an application may aggregate a node.
        private static void LoadMetamodel() => Assert.True(ConnectorCatalog.MetamodelManager.GetInstance().LoadFromFile(
            "Source,SourceST,Target,TargetST,Diagram,NewType,NewST,LinkType,LinkST,Direction,Caption,Builtin\r\n" +
            "Class,LABN_Application,Class,LABN_Node,,,,Aggregation,LABN_Aggregation,to,,", true));

        internal static EA.Package StereotypedPackage(TestModel model, string name, string stereotype, EA.Package parent = null)
        {
            // Without a parent the package goes under model.Root. Update comes before the
            // stereotype so that package.Element is read from a saved package.
            EA.Package package = (parent ?? model.Root).Packages.AddNew(name, "");
            package.Update();
            // A null stereotype leaves the package element as created; the template test relies on
            // this for its unstereotyped template package.
            if (stereotype != null) { EA.Element element = package.Element; element.Stereotype = stereotype; element.Update(); }
            return package;
        }

        /// <summary>
        /// StyleEx is stored exactly as given. Each shown element gets a diagram object with an
        /// empty name and type that points at its ElementID.
        /// </summary>
        private static EA.Diagram AddDiagram(EA.Package package, string name, string styleEx, params EA.Element[] shown)
        {
            EA.Diagram diagram = package.Diagrams.AddNew(name, "Logical");
            diagram.StyleEx = styleEx;
            diagram.Update();
            foreach (EA.Element e in shown) { EA.DiagramObject o = diagram.DiagramObjects.AddNew("", ""); o.ElementID = e.ElementID; o.Update(); }
            return diagram;
        }

        /// <summary>
        /// Redirects the process-wide Console.Out into a StringWriter while act runs and restores
        /// it in finally, even if act throws. It returns the captured text and passes act's value
        /// out through result.
        /// </summary>
        private static string Printed(Func<object> act, out object result)
        {
            TextWriter console = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetOut(output);
            try { result = act(); }
            finally { System.Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>
        /// Records each notification as a line of text, so a test can compare both which items were
        /// reported and in what order.
        /// </summary>
        private sealed class Observer : Norvimex.EventProcessor.IEAObserver
        {
            internal readonly List<string> Seen = new List<string>();
            public void UpdateElementDetails(EA.Element element) => Seen.Add("element " + element.Name);
            public void UpdatePackageDetails(EA.Package package) => Seen.Add("package " + package.Name);
            public void UpdateConnectorDetails(EA.Connector connector) => Seen.Add("connector " + connector.ConnectorID);
        }

        [Fact]
        public void SelectingAnItemAttachesTheModelAndTellsTheObserversWhatIsSelected()
        {
            using (var model = new TestModel())
            {
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                EA.Connector link = model.Connect(app, model.AddElement("Node", "Class", "LABN_Node"), "Association", "");
                string linkGuid = Ui.Column(model, "select ea_guid from t_connector where Connector_ID = " + link.ConnectorID)[0];
                // Invalidate clears the held repository, so the check after the first event proves
                // that the event itself attached model.Repository.
                App.DiagramMaintenance.RepositoryHolder.Invalidate();
                var observer = new Observer();
                // The hub is a shared instance, so the observer is removed in finally to keep
                // later tests from feeding it.
                EaIntegration.ElementObserverHub.Instance.AddObserver(observer);
                try
                {
                    var addin = new PritaNia.PritaNia();
                    addin.EA_OnContextItemChanged(model.Repository, app.ElementGUID, EA.ObjectType.otElement);
                    Assert.Same(model.Repository, App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository);
                    addin.EA_OnContextItemChanged(model.Repository, model.Package.PackageGUID, EA.ObjectType.otPackage);
                    addin.EA_OnContextItemChanged(model.Repository, linkGuid, EA.ObjectType.otConnector);
                    // A diagram with an empty GUID is passed too, and Seen still holds three
                    // entries, so it notifies no observer.
                    addin.EA_OnContextItemChanged(model.Repository, "", EA.ObjectType.otDiagram);
                    Assert.Equal(new[] { "element App", "package Package", "connector " + link.ConnectorID }, observer.Seen);
                }
                finally { EaIntegration.ElementObserverHub.Instance.RemoveObserver(observer); }
            }
        }

        [Fact]
        public void ModifyingAnElementWritesItsDateTaggedValuesAsYearMonthDay()
        {
            using (var model = new TestModel())
            {
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                model.SetTag(app, "StartDate", "5 March 2024");
                model.SetTag(app, "EndDate", "soon");
                model.SetTag(app, "Owner", "5 March 2024");
                // The event carries only the element's GUID; the handler reads and rewrites the
                // tags from the model.
                new PritaNia.PritaNia().EA_OnNotifyContextItemModified(model.Repository, app.ElementGUID, EA.ObjectType.otElement);
                // Only tags named like dates change, and only when their value reads as a date.
                Assert.Equal(new[] { "StartDate=2024-03-05", "EndDate=soon", "Owner=5 March 2024" },
                    Ui.Column(model, "select Property || '=' || Value from t_objectproperties order by PropertyID"));
            }
        }

        [Fact]
        public void ATraceBetweenInternalElementsIsReplacedByATemporaryTraceAndRefused()
        {
            using (var model = new TestModel())
            {
                LoadMetamodel();
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                EA.Element node = model.AddElement("Node", "Class", "LABN_Node");
                EA.Element plain = model.AddElement("Plain", "Class", "");
                var addin = new PritaNia.PritaNia();
                // Returning false refuses the host's trace dependency. In its place the handler
                // adds an Association «LABN_TemporaryTrace» with the same start and end.
                Assert.False(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Dependency", "trace", app, node)));
                Assert.Equal("Association,LABN_TemporaryTrace," + app.ElementID + "," + node.ElementID, Connectors(model));
                // The temporary trace itself passes although the metamodel does not list it; a trace to an element
                // outside the language is left to the metamodel, which allows it.
                Assert.True(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Association", "LABN_TemporaryTrace", app, node)));
                Assert.True(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Dependency", "trace", app, plain)));
                // Only the temporary trace exists, so the two pre-new calls that returned true
                // added no connector of their own.
                Assert.Single(Ui.Column(model, "select Connector_ID from t_connector"));
            }
        }

        [Fact]
        public void ANewConnectorTheMetamodelDoesNotAllowIsRefusedWithItsMessage()
        {
            using (var model = new TestModel())
            using (var boxes = new MessageBoxes())
            {
                LoadMetamodel();
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                // The target is left unnamed to show how the refusal message names it:
                // "(unnamed)".
                EA.Element node = model.AddElement("", "Class", "LABN_Node");
                var addin = new PritaNia.PritaNia();
                // App to Node matches the metamodel row, so it is allowed.
                Assert.True(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Aggregation", "LABN_Aggregation", app, node)));
                // Boxes whose text starts with "Changing Norvimex internal elements" are not
                // counted; any other box at this point fails the check.
                Assert.Empty(boxes.Texts.Where(t => t != null && !t.StartsWith("Changing Norvimex internal elements")));
                // Node to App reverses the only allowed direction and is refused. The message
                // gives the type, then the source and target names on lines separated by CRLF.
                Assert.False(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Aggregation", "LABN_Aggregation", node, app)));
                Assert.Equal(new[] { "The metamodel has no connection of type 'Aggregation'\r\nSource: (unnamed)\r\nTarget: App" }, boxes.Texts.Where(t => t != null && !t.StartsWith("Changing Norvimex internal elements")));
                // After a connector is made the host asks whether it may change it: the add-in answers no.
                EA.Connector made = model.Connect(app, node, "Aggregation", "LABN_Aggregation");
                Assert.False(addin.EA_OnPostNewConnector(model.Repository, Properties("ConnectorID", made.ConnectorID.ToString())));
            }
        }

        [Fact]
        public void AConnectorInTheMetamodelPackageIsRefusedWhenItExistsOrThePackageIsLocked()
        {
            using (var model = new TestModel())
            using (var boxes = new MessageBoxes())
            {
                // Both elements are placed in a package whose element is stereotyped
                // «LNCONT_MetamodelElements».
                EA.Package metamodel = StereotypedPackage(model, "Elements", "LNCONT_MetamodelElements");
                EA.Element app = model.AddElement("App", "Class", "LABN_Application", metamodel);
                EA.Element node = model.AddElement("Node", "Class", "LABN_Node", metamodel);
                var addin = new PritaNia.PritaNia();
                // The first LABN_Serves association between these two elements is accepted.
                Assert.True(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Association", "LABN_Serves", app, node)));
                model.Connect(app, node, "Association", "LABN_Serves");
                // Once an identical connector (same type, stereotype and ends) exists, the same
                // request is refused.
                Assert.False(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Association", "LABN_Serves", app, node)));
                EA.Element packageElement = metamodel.Element;
                packageElement.Locked = true;
                packageElement.Update();
                // With the package element locked, even a new kind of connector, a Dependency
                // «LABN_Flow», is refused.
                Assert.False(addin.EA_OnPreNewConnector(model.Repository, NewConnector("Dependency", "LABN_Flow", app, node)));
                // Null texts are filtered out, so the two refusals are the only texts that remain,
                // in the order they were raised.
                Assert.Equal(new[] { "Cannot add this metamodel connection because it already exists", "Cannot add this metamodel connection because the metamodel package is locked" }, boxes.Texts.Where(t => t != null));
            }
        }

        [Fact]
        public void ANewInternalElementIsRefusedWithoutFeatureAccessAndANewElementIsNotValidatedWithoutLicence()
        {
            using (var model = new TestModel())
            {
                // The add-in is started without a certificate, so feature access is absent;
                // finally calls Cleanup on the licence manager this start set up.
                Ui.StartAsAddIn();
                try
                {
                    var addin = new PritaNia.PritaNia();
                    // An element with no stereotype is allowed.
                    Assert.True(addin.EA_OnPreNewElement(model.Repository, Properties("Type", "Class", "Stereotype", "")));
                    // A LABN_ stereotype is refused without feature access, and the call returns
                    // without waiting for the box to be closed.
                    Assert.False(addin.EA_OnPreNewElement(model.Repository, Properties("Type", "Class", "Stereotype", "LABN_Application")));
                    // The refusal is told without waiting for the user (a box shown from another thread).
                    Form box = null;
                    // Polls up to 100 times at 50 ms, about five seconds, for a form titled
                    // "Error" whose private msgbox_text is the expected message.
                    for (int i = 0; i < 100 && box == null; i++)
                    {
                        Thread.Sleep(50);
                        box = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Text == "Error" && Ui.Get<string>(f, "msgbox_text") == Messages.ReportMessages.InternalElementNotLicensed);
                    }
                    Assert.NotNull(box);
                    Assert.Equal(Messages.ReportMessages.InternalElementNotLicensed, Ui.Get<string>(box, "msgbox_text"));
                    // The box runs on another thread, so Close is posted to that thread with
                    // BeginInvoke rather than called from here.
                    box.BeginInvoke((Action)box.Close);
                    // Waits up to another five seconds for the box to leave Application.OpenForms
                    // before the test goes on.
                    for (int i = 0; i < 100 && Application.OpenForms.Cast<Form>().ToList().Contains(box); i++) Thread.Sleep(50);
                    EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                    // Post-new-element returns false for an element of the language's stereotype
                    // added while unlicensed.
                    Assert.False(addin.EA_OnPostNewElement(model.Repository, Properties("ElementID", app.ElementID.ToString(), "Stereotype", app.Stereotype)));
                }
                finally { NorvimexFeatures.LicenseManagerBase.Instance.Cleanup(); } // started here, dropped here
            }
        }

        [Fact]
        public void ANewDiagramWithAPrefilledTemplateGetsACopyOfTheTemplatePackageWhichIsOpened()
        {
            using (var model = new TestModel())
            {
                // The template package "Process Map Template" itself has no stereotype; its
                // parent, "Templates", carries «LNCONT_TemplatePackagesForPrefilledDiagramTypes».
                EA.Package template = StereotypedPackage(model, "Process Map Template", null, StereotypedPackage(model, "Templates", "LNCONT_TemplatePackagesForPrefilledDiagramTypes"));
                // The template diagram shares the new diagram's StyleEx, and it shows one element,
                // Start, which is what the copy must bring along.
                AddDiagram(template, "Process map", "MDGDgm=Norvimex::ProcessMap;", model.AddElement("Start", "Activity", "LABN_Process", template));
                EA.Diagram diagram = AddDiagram(model.Package, "New map", "MDGDgm=Norvimex::ProcessMap;");
                var addin = new PritaNia.PritaNia();
                Assert.True(addin.EA_OnPreNewDiagram(model.Repository, Properties("DiagramID", diagram.DiagramID.ToString())));
                // Post-new-diagram returns false here, yet it copies the template package under
                // the new diagram's package.
                Assert.False(addin.EA_OnPostNewDiagram(model.Repository, Properties("DiagramID", diagram.DiagramID.ToString())));
                // Single finds exactly one copied package, named like the template and placed in
                // model.Package.
                string copy = Ui.Column(model, "select Package_ID from t_package where Name = 'Process Map Template' and Parent_ID = " + model.Package.PackageID).Single();
                string cloned = Ui.Column(model, "select Diagram_ID from t_diagram where Package_ID = " + copy).Single();
                Assert.Equal(new[] { "Start" }, Ui.Column(model, "select o.Name from t_diagramobjects d join t_object o on o.Object_ID = d.Object_ID where d.Diagram_ID = " + cloned));
                // The cloned diagram, not the new one, becomes the current diagram.
                Assert.Equal(cloned, model.Repository.CurrentDiagramID.ToString());
                // The user's diagram keeps its name: the template path does not rename it.
                Assert.Equal("New map", model.Repository.GetDiagramByID(diagram.DiagramID).Name);
            }
        }

        [Fact]
        public void ANewNorvimexDiagramWithoutTemplateIsRenamedToTheNameWithItsPrefix()
        {
            using (var model = new TestModel())
            {
                // The MetaType here, "Norvimex::Process Map", contains a space, and no template
                // package exists for it.
                EA.Diagram map = AddDiagram(model.Package, "Sales", "MDGDgm=Norvimex::Process Map;");
                EA.Diagram plain = AddDiagram(model.Package, "Sales", "");
                var addin = new PritaNia.PritaNia();
                Assert.True(addin.EA_OnPostNewDiagram(model.Repository, Properties("DiagramID", map.DiagramID.ToString())));
                // A diagram with an empty StyleEx is left as it is and the call returns false.
                Assert.False(addin.EA_OnPostNewDiagram(model.Repository, Properties("DiagramID", plain.DiagramID.ToString())));
                // A second post on the renamed diagram returns false and adds no second prefix, so
                // its name stays "PRM Sales".
                Assert.False(addin.EA_OnPostNewDiagram(model.Repository, Properties("DiagramID", map.DiagramID.ToString())));
                Assert.Equal(new[] { "PRM Sales", "Sales" }, Ui.Column(model, "select Name from t_diagram order by Diagram_ID"));
            }
        }

        [Fact]
        public void DoubleClickingAnInvalidConnectionShowsItsConnectorOnADiagramOrItsElementInTheBrowser()
        {
            using (var model = new TestModel())
            {
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                EA.Element node = model.AddElement("Node", "Class", "LABN_Node");
                EA.Connector shown = model.Connect(app, node, "Association", "");
                EA.Connector notShown = model.Connect(node, model.AddElement("Other", "Class", ""), "Association", "");
                // Only App and Node appear on the diagram, so `shown` has both ends there, while
                // `notShown` reaches "Other", which is on no diagram.
                EA.Diagram diagram = AddDiagram(model.Package, "Map", "", app, node);
                var addin = new PritaNia.PritaNia();
                // The tab name must match exactly; the same connector ID on a tab named "Other" is
                // not handled.
                const string tab = "Invalid Connection(s)";
                object handled;
                // A positive ID is a connector. The handler opens a diagram holding both its ends
                // and selects it there, which the test repository prints as "[EA]
                // SelectedConnector(diagramID) = connectorID".
                Assert.Contains("[EA] SelectedConnector(" + diagram.DiagramID + ") = " + shown.ConnectorID,
                    Printed(() => addin.EA_OnOutputItemDoubleClicked(model.Repository, tab, "", shown.ConnectorID), out handled));
                Assert.True((bool)handled);
                Assert.Equal(diagram.DiagramID, model.Repository.CurrentDiagramID);
                // A negative ID names an element: -node.ElementID makes the handler show element
                // node.ElementID in the browser, and that print is its only output.
                Assert.Equal("[EA] ShowInProjectView(Element " + node.ElementID + " Node)" + System.Environment.NewLine,
                    Printed(() => addin.EA_OnOutputItemDoubleClicked(model.Repository, tab, "", -node.ElementID), out handled));
                Assert.True((bool)handled);
                // A connector whose ends are on no diagram is not handled.
                Assert.False(addin.EA_OnOutputItemDoubleClicked(model.Repository, tab, "", notShown.ConnectorID));
                // ID 0 is neither a connector nor an element, so it is not handled.
                Assert.False(addin.EA_OnOutputItemDoubleClicked(model.Repository, tab, "", 0));
                Assert.False(addin.EA_OnOutputItemDoubleClicked(model.Repository, "Other", "", shown.ConnectorID));
                // A single click on the same item is not handled; only double-clicks act.
                Assert.False(addin.EA_OnOutputItemClicked(model.Repository, tab, "", shown.ConnectorID));
            }
        }
    }
}
