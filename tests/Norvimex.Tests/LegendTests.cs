using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// Tests of the add-legends form. Libraries are found by stereotype or GUID, their legends are
    /// listed, and the picked ones are placed on the open diagram.
    /// </summary>
    public class LegendTests
    {
        /// <summary>
        /// A library package carrying this GUID is found even without its stereotype.
        /// </summary>
        private const string SimpleLibraryGuid = "{70A79176-F067-4849-9CB3-1EEE5AAC9B2E}";

        // A legend library package holding the named legends (Text elements of subtype 76).
        private static EA.Package AddLibrary(TestModel model, string stereotype, params string[] legends)
        {
            EA.Package package = model.Root.Packages.AddNew("Library", "");
            package.Update();
            EA.Element packageElement = package.Element;
            packageElement.Stereotype = stereotype;
            packageElement.Update();
            foreach (string name in legends)
            {
                EA.Element legend = model.AddElement(name, "Text", "", package);
                legend.Subtype = 76;
                legend.Update();
            }
            return package;
        }

        private static EA.Diagram OpenDiagram(TestModel model)
        {
            EA.Diagram diagram = model.Package.Diagrams.AddNew("View", "Logical");
            diagram.Update();
            // Setting CurrentDiagramID makes this diagram the open one the form adds to.
            model.Repository.CurrentDiagramID = diagram.DiagramID;
            return diagram;
        }

        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        // Opens the form as the menu click does, runs the test on it and closes it.
        private static void WithForm(System.Action<Legend.AddLegendsForm> test)
        {
            Assert.True(Legend.AddLegendsForm.ShowForm());
            // The form is single-instance and is found by its name.
            var form = (Legend.AddLegendsForm)Application.OpenForms["AddLegendsForm"];
            try { test(form); }
            finally { form.Close(); form.Dispose(); }
        }

        // The "Add Selected Legends" button.
        private static void ClickAdd(Legend.AddLegendsForm form) => Field<Button>(form, "btnAddLegends").PerformClick();

        private static string Placed(TestModel model, EA.Diagram diagram) =>
            model.Query("select o.Name, d.RectLeft from t_diagramobjects d join t_object o on o.Object_ID = d.Object_ID where d.Diagram_ID = " + diagram.DiagramID + " order by d.RectLeft");

        [Fact]
        public void ShowFormListsTheLegendsAndAddsThePickedOnesToTheCurrentDiagram()
        {
            using (var model = new TestModel())
            {
                AddLibrary(model, "LNCONT_SimpleLegends", "Status", "Cost");
                AddLibrary(model, "LNCONT_AutoLegends", "Lifecycle");
                EA.Diagram diagram = OpenDiagram(model);
                WithForm(form =>
                {
                    Assert.False(Legend.AddLegendsForm.ShowForm()); // one instance only
                    ListBox simple = Field<ListBox>(form, "lbxSimpleLegends"), auto = Field<ListBox>(form, "lbxAutoLegends");
                    // Listed by name, not in the order added.
                    Assert.Equal(new object[] { "Cost", "Status" }, simple.Items.Cast<object>());
                    Assert.True(simple.Enabled && auto.Enabled);
                    simple.SelectedItem = "Status";
                    auto.SelectedItem = "Lifecycle";
                    ClickAdd(form);
                    ClickAdd(form); // legends already shown are not added again
                    // one object each, the second moved 30 further
                    Assert.Equal(2, Regex.Matches(Placed(model, diagram), "<Row>").Count);
                    Assert.Contains("<Name>Status</Name><RectLeft>10</RectLeft></Row><Row><Name>Lifecycle</Name><RectLeft>40</RectLeft>", Placed(model, diagram));
                });
            }
        }

        [Fact]
        public void LibraryWithoutStereotypeIsFoundByItsGuidAndStampedUnlessLocked()
        {
            foreach (bool locked in new[] { false, true })
            {
                using (var model = new TestModel())
                {
                    EA.Package library = AddLibrary(model, "", "Status", "status");
                    // Both the package row and its element row get the GUID. Locked is set on the
                    // element, and the element decides whether the stereotype may be written.
                    model.Repository.Execute("update t_package set ea_guid = '" + SimpleLibraryGuid + "' where Package_ID = " + library.PackageID + "; update t_object set ea_guid = '" + SimpleLibraryGuid + "', Locked = " + (locked ? 1 : 0) + " where Object_ID = " + library.Element.ElementID);
                    OpenDiagram(model);
                    WithForm(form =>
                    {
                        // names that differ only in case are listed once; no auto library: its list stays disabled
                        Assert.Equal(new object[] { "Status" }, Field<ListBox>(form, "lbxSimpleLegends").Items.Cast<object>());
                        Assert.False(Field<ListBox>(form, "lbxAutoLegends").Enabled);
                    });
                    // The simple-library stereotype is written only when the element is not
                    // locked.
                    Assert.Equal(!locked, model.Query("select Stereotype from t_object where Object_Type = 'Package' and ea_guid = '" + SimpleLibraryGuid + "'").Contains("LNCONT_SimpleLegends"));
                }
            }
        }

        [Fact]
        public void NothingIsAddedWithoutAnOpenDiagram()
        {
            using (var model = new TestModel())
            {
                AddLibrary(model, "LNCONT_SimpleLegends", "Status");
                EA.Diagram diagram = OpenDiagram(model);
                // The diagram exists, but none is open.
                model.Repository.CurrentDiagramID = 0;
                WithForm(form =>
                {
                    Field<ListBox>(form, "lbxSimpleLegends").SelectedItem = "Status";
                    ClickAdd(form);
                });
                // No diagram object exists on any diagram.
                Assert.DoesNotContain("<Row>", model.Query("select * from t_diagramobjects"));
            }
        }
    }
}
