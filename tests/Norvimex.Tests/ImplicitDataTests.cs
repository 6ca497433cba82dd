using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// Tests of implicit data. Each test builds a model, runs generation through the form or
    /// directly, and reads connectors and tags back with SQL. An alias marks a connector as
    /// generated; one without an alias was drawn by hand and must survive.
    /// </summary>
    public class ImplicitDataTests
    {
        // The add-in as started by the host; the configuration elements that hold the options; in a «LNCAT_» package
        // the two ends of one due aggregation (Area «LABN_FunctionalArea» nested in Domain «LABN_FunctionalDomain»).
        private sealed class Model : IDisposable
        {
            internal readonly TestModel M = new TestModel();
            internal readonly EA.Element Options, RiskOptions, Domain, Area;

            /// <summary>
            /// With withOptions false, Options and RiskOptions stay null; only the test that
            /// expects the options to be created uses that.
            /// </summary>
            internal Model(bool withOptions = true)
            {
                Ui.StartAsAddIn();
                EA.Element packageElement = M.Package.Element;
                packageElement.Stereotype = "LNCAT_Functions";
                packageElement.Update();
                if (withOptions)
                {
                    Options = M.AddElement("Implicit Connector Generation Options", "Class", "LNCF_ImplicitConnectorGenerationOptions");
                    RiskOptions = M.AddElement("Implicit Risk Information Generation Options", "Class", "LNCF_ImplicitRiskInformationGenerationOptions");
                }
                Domain = M.AddElement("Domain", "Class", "LABN_FunctionalDomain");
                Area = Child("Area", "LABN_FunctionalArea", Domain);
            }

            internal EA.Element Child(string name, string stereotype, EA.Element parent)
            {
                EA.Element child = M.AddElement(name, "Class", stereotype);
                // ParentID nests the child, and this nesting is the child-parent pair that
                // generation aggregates.
                child.ParentID = parent.ElementID;
                child.Update();
                return child;
            }

            /// <summary>
            /// A connector as generation leaves it. Its alias marks it as generated; Connectors()
            /// reads it back from StyleEx, e.g. "alias=°;".
            /// </summary>
            internal EA.Connector Generated(EA.Element from, EA.Element to, string alias)
            {
                EA.Connector c = M.Connect(from, to, "Aggregation", "LABN_Aggregation");
                c.Alias = alias;
                c.Update();
                return c;
            }

            // Start,End,Alias of each connector
            internal string Connectors() => string.Join(" ", Regex.Matches(M.Query("select Start_Object_ID || ',' || End_Object_ID || ',' || coalesce(StyleEx, '') as R from t_connector order by Connector_ID"), "<R>(.*?)</R>").Cast<Match>().Select(m => m.Groups[1].Value));

            /// <summary>
            /// The expected Connectors() entry. From 12 to 7 with alias "°" gives "12,7,alias=°;";
            /// a null alias gives "12,7,", as coalesce turns a missing StyleEx into "".
            /// </summary>
            internal string Ends(EA.Element from, EA.Element to, string alias) => from.ElementID + "," + to.ElementID + "," + (alias == null ? "" : "alias=" + alias + ";");

            public void Dispose() => M.Dispose();
        }

        /// <summary>
        /// Reads a private instance field by name; a renamed field makes GetField return null and
        /// this call throw NullReferenceException.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        // Opens the modal "Implicit Data" window as the menu does and drives it from a timer of its modal
        // loop: act once, then close it as soon as closing is allowed (not while it works); message boxes get answer.
        private static void WithImplicitDataForm(Action<Form> act, DialogResult answer = DialogResult.Yes)
        {
            bool acted = false;
            // A Windows Forms timer ticks on the UI thread's message loop, so it keeps firing
            // inside the modal loop of ShowSingleInstance.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // A copy, since closing a form changes Application.OpenForms while it is being
                    // enumerated.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (f.GetType().Name.Contains("MessageBox")) f.DialogResult = answer;
                        else if (f.Name == "FrameImplicitData" && acted) f.Close();
                        else if (f.Name == "FrameImplicitData") { acted = true; f.BeginInvoke(act, f); } // not inside the tick: its boxes need ticks
                    }
                };
                timer.Start();
                // Blocks until the timer has closed the form.
                Assert.True(ImplicitData.FrameImplicitData.ShowSingleInstance());
            }
            // Fails when the timer never saw the form.
            Assert.True(acted);
        }

        /// <summary>
        /// Generation without the form, as the update button runs it; it must report success.
        /// </summary>
        private static void Generate() =>
            Assert.True(new ImplicitConnectionGeneration.ImplicitConnectorGenerator().Generate(new Progress<string>(), new Progress<int>(), new Progress<int>(), true, true));

        [Fact]
        public void UpdateGeneratesTheDueAggregationAndSavesTheOptions()
        {
            using (var model = new Model())
            {
                EA.Element node = model.M.AddElement("Node", "Class", "LABN_Node");
                model.Child("App", "LABN_Application", node); // not a child-parent pair of the mappings
                WithImplicitDataForm(form =>
                {
                    Field<CheckBox>(form, "m_checkBoxAggrOfChildrenByParents").Checked = true;
                    Field<Button>(form, "BtnUpdateImplData").PerformClick();
                });
                // The Node-App pair gets nothing, so the Area-Domain aggregation is the only
                // connector.
                Assert.Equal(model.Ends(model.Area, model.Domain, "°"), model.Connectors());
                Assert.Contains("<Property>Aggr_Children_By_Parents</Property><Value>Y</Value>", model.M.Query("select Property, Value from t_objectproperties where Object_ID = " + model.Options.ElementID));
            }
        }

        [Fact]
        public void GenerationReplacesOutdatedAggregationsAndKeepsExistingOnes()
        {
            using (var model = new Model())
            {
                model.M.SetTag(model.Options, "Aggr_Children_By_Parents", "Y");
                EA.Element domain2 = model.M.AddElement("Domain 2", "Class", "LABN_FunctionalDomain");
                EA.Element area2 = model.Child("Area 2", "LABN_FunctionalArea", domain2);
                model.M.Connect(area2, domain2, "Aggregation", "LABN_Aggregation"); // drawn by hand: no second one
                model.Generated(model.Area, domain2, "°"); // Area's parent is Domain now
                Generate();
                // The outdated generated connector is gone, and the hand-drawn one is kept without
                // a generated twin. Rows come in Connector_ID order, so the new one is last.
                Assert.Equal(model.Ends(area2, domain2, null) + " " + model.Ends(model.Area, model.Domain, "°"), model.Connectors());
            }
        }

        [Fact]
        public void EntitiesAreAggregatedByTheirExchangersAndTheParentsOfThoseUntilTheExchangeEnds()
        {
            using (var model = new Model())
            {
                model.M.SetTag(model.Options, "Aggr_Entities_By_Exchangers", "Y");
                model.M.SetTag(model.Options, "Aggr_Entities_By_Parents", "Y");
                EA.Element entity = model.M.AddElement("Customer", "Class", "LABN_Entity");
                EA.Element suite = model.M.AddElement("Suite", "Class", "LABN_Application");
                EA.Element app = model.Child("Billing", "LABN_Application", suite);
                EA.Connector access = model.M.Connect(app, entity, "Dependency", "LABN_Access");
                // The alias grows by one dot per step up: the exchanger gets "°.", its parent
                // "°..". The access itself stays as drawn, without an alias.
                string expected = model.Ends(app, entity, null) + " " + model.Ends(entity, app, "°.") + " " + model.Ends(entity, suite, "°..");
                Generate();
                Assert.Equal(expected, model.Connectors());
                // The second run must leave the connectors exactly as the first did.
                Generate(); // nothing more is due
                Assert.Equal(expected, model.Connectors());
                // Deleted by SQL, so the next run finds the exchange gone and removes both
                // aggregations derived from it.
                model.M.Repository.Execute("delete from t_connector where Connector_ID = " + access.ConnectorID);
                Generate();
                Assert.Equal("", model.Connectors());
            }
        }

        [Fact]
        public void DeleteAllRemovesOnlyGeneratedConnectorsOnceConfirmed()
        {
            // No must leave all three connectors. Yes removes both aliased ones, "°" and "°i", and
            // keeps the drawn one.
            foreach (DialogResult answer in new[] { DialogResult.No, DialogResult.Yes })
            {
                using (var model = new Model())
                {
                    model.Generated(model.Area, model.Domain, "°");
                    model.Generated(model.Domain, model.Area, "°i");
                    model.M.Connect(model.Domain, model.Area, "Aggregation", "LABN_Aggregation");
                    string before = model.Connectors();
                    WithImplicitDataForm(form => Field<Button>(form, "m_buttonDeleteAll").PerformClick(), answer);
                    Assert.Equal(answer == DialogResult.No ? before : model.Ends(model.Domain, model.Area, null), model.Connectors());
                }
            }
        }

        [Fact]
        public void MissingOptionsAreCreatedOnTheirConfigurationPathAndUsed()
        {
            using (var model = new Model(withOptions: false))
            {
                WithImplicitDataForm(form =>
                {
                    Field<CheckBox>(form, "m_checkBoxAggrOfChildrenByParents").Checked = true;
                    Field<Button>(form, "BtnUpdateImplData").PerformClick();
                });
                Assert.Equal(model.Ends(model.Area, model.Domain, "°"), model.Connectors());
                // The options element created by the update sits in a package carrying the
                // configuration stereotype.
                EA.Element options = model.M.Repository.GetElementSet("select Object_ID from t_object where Stereotype = 'LNCF_ImplicitConnectorGenerationOptions'", 2).GetAt(0);
                Assert.Equal("LNCONT_ImplicitConnectorGeneration", model.M.Repository.GetPackageByID(options.PackageID).Element.Stereotype);
            }
        }

        [Fact]
        public void EntitiesTakeTheSecurityRequirementsOfTheirInformationDomains()
        {
            using (var model = new Model())
            {
                model.M.SetTag(model.RiskOptions, "Entities_ISR", "Y");
                EA.Element domain = model.M.AddElement("Customers", "Class", "LABN_InformationDomain");
                model.M.SetTag(domain, "ISR Confidentiality", "3");
                EA.Element entity = model.M.AddElement("Customer", "Class", "LABN_Entity");
                model.M.Connect(entity, domain, "Aggregation", "LABN_Aggregation");
                model.M.SetTag(entity, "Implicit ISR Integrity", "1"); // no longer derived
                Generate();
                // The greedy pattern spans all rows, so equality also proves that the Integrity
                // tag was removed and no other tag was added.
                Assert.Equal("<Row><Property>Implicit ISR Confidentiality</Property><Value>3</Value></Row>",
                    Regex.Match(model.M.Query("select Property, Value from t_objectproperties where Object_ID = " + entity.ElementID), "<Row>.*</Row>").Value);
            }
        }

        [Fact]
        public void ShowHideFlipsOnlyGeneratedConnectorsOfTheOpenDiagram()
        {
            using (var model = new Model())
            {
                EA.Connector generated = model.Generated(model.Area, model.Domain, "°");
                EA.Connector drawn = model.M.Connect(model.Domain, model.Area, "Aggregation", "LABN_Aggregation");
                EA.Diagram diagram = model.M.Package.Diagrams.AddNew("View", "Logical");
                diagram.Update();
                foreach (EA.Element e in new[] { model.Domain, model.Area })
                {
                    EA.DiagramObject o = diagram.DiagramObjects.AddNew("", "");
                    o.ElementID = e.ElementID;
                    o.Update();
                }
                string hidden = "select ConnectorID, Hidden from t_diagramlinks order by ConnectorID";
                Func<int, int, string> links = (g, d) => "<Row><ConnectorID>" + generated.ConnectorID + "</ConnectorID><Hidden>" + g + "</Hidden></Row><Row><ConnectorID>" + drawn.ConnectorID + "</ConnectorID><Hidden>" + d + "</Hidden></Row>";

                Assert.True(ImplicitData.FrameShowHideImplicitConnectors.TryShowForm());
                var form = Application.OpenForms["FrameShowHideImplicitConnectors"];
                try
                {
                    // Single instance: a second call while the form is open returns false.
                    Assert.False(ImplicitData.FrameShowHideImplicitConnectors.TryShowForm());
                    Field<Button>(form, "btnHide").PerformClick(); // no diagram open: nothing changes
                    Assert.Contains(links(0, 0), model.M.Query(hidden));
                    // Setting CurrentDiagramID makes this diagram count as the open one.
                    model.M.Repository.CurrentDiagramID = diagram.DiagramID;
                    Field<Button>(form, "btnHide").PerformClick();
                    // Only the generated connector's link is hidden; the drawn one keeps Hidden 0.
                    Assert.Contains(links(1, 0), model.M.Query(hidden));
                    Field<Button>(form, "btnShow").PerformClick();
                    Assert.Contains(links(0, 0), model.M.Query(hidden));
                }
                finally { form.Close(); form.Dispose(); }
            }
        }
    }
}
