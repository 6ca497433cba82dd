using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Norvimex.Tests
{
    // Connect, Relocate, Transfer Property Values and Merge Elements.
    public class ModelManagementTests
    {
        // The metamodel as the add-in loads it from quick links: an application may aggregate a node.
        private static void LoadMetamodel() => Assert.True(ConnectorCatalog.MetamodelManager.GetInstance().LoadFromFile(
            "Source,SourceST,Target,TargetST,Diagram,NewType,NewST,LinkType,LinkST,Direction,Caption,Builtin\r\n" +
            "Class,LABN_Application,Class,LABN_Node,,,,Aggregation,LABN_Aggregation,to,,", true));

        /// <summary>
        /// One "type,stereotype,start,end" entry per connector, joined by ";", for example
        /// "Aggregation,LABN_Aggregation,5,6". With no connector the result is an empty string, and
        /// the refusal and disconnect checks compare against exactly that.
        /// </summary>
        private static string Connectors(TestModel model) =>
            string.Join(";", Ui.Column(model, "select Connector_Type || ',' || Stereotype || ',' || Start_Object_ID || ',' || End_Object_ID from t_connector"));

        // Opens the form with the source selected in the tree, then picks the target the same way.
        private static Form OpenConnectionForm(TestModel model, EA.Element source, EA.Element target)
        {
            // The source must be selected before the form opens, because the form takes its source
            // from the current selection. The target is selected afterwards and then adopted
            // through its button.
            model.Repository.SelectedItem = source;
            Assert.True(Norvimex.ModelManagement.ConnectionForm.OpenIfNotOpen());
            Form form = Application.OpenForms["ConnectionForm"];
            model.Repository.SelectedItem = target;
            Ui.Get<Button>(form, "btUseSelectedTargetElement").PerformClick();
            return form;
        }

        [Fact]
        public void ConnectFormConnectsTwoElementsWithTheAllowedConnector()
        {
            using (var model = new TestModel())
            {
                LoadMetamodel();
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                EA.Element node = model.AddElement("Node", "Class", "LABN_Node");
                Form form = OpenConnectionForm(model, app, node);
                try
                {
                    Ui.Get<ListBox>(form, "lbxConnectorType").SelectedIndex = 0;
                    Ui.Get<Button>(form, "btConnectDisconnect").PerformClick();
                    // The connector runs from the application to the node, the direction of the
                    // single metamodel row.
                    Assert.Equal("Aggregation,LABN_Aggregation," + app.ElementID + "," + node.ElementID, Connectors(model));
                    // Once the connector is made, the status reports it as existing.
                    Assert.Equal("Existing connection", Ui.Get<Label>(form, "lbStatus").Text);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void ConnectFormRefusesWhatTheMetamodelDoesNotAllow()
        {
            using (var model = new TestModel())
            {
                LoadMetamodel();
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                EA.Element node = model.AddElement("Node", "Class", "LABN_Node");
                EA.Element component = model.AddElement("Part", "Component", "LABN_Application");
                Form form = OpenConnectionForm(model, app, node);
                try
                {
                    // Reversed: no connector type at all.
                    Ui.Get<Button>(form, "btSwap").PerformClick();
                    // After the swap the node is the source. The metamodel has no
                    // node-to-application row, so no type is listed and the button stays disabled.
                    Assert.Equal(0, Ui.Get<ListBox>(form, "lbxConnectorType").Items.Count);
                    Assert.Equal("These elements cannot be connected. No connection found in the metamodel.", Ui.Get<Label>(form, "lbStatus").Text);
                    Assert.False(Ui.Get<Button>(form, "btConnectDisconnect").Enabled);
                    // Same stereotypes, but a source of another element type: offered, yet not valid, so not made.
                    model.Repository.SelectedItem = component;
                    Ui.Get<Button>(form, "btUseSelectedSourceElement").PerformClick();
                    model.Repository.SelectedItem = node;
                    Ui.Get<Button>(form, "btUseSelectedTargetElement").PerformClick();
                    Ui.Get<ListBox>(form, "lbxConnectorType").SelectedIndex = 0;
                    Ui.Get<Button>(form, "btConnectDisconnect").PerformClick();
                    // Still no connector: the metamodel row requires a Class source, and the
                    // Component only shares the stereotype.
                    Assert.Equal("", Connectors(model));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void ConnectFormDisconnectsAnExistingConnectorOnlyOnceConfirmed()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                LoadMetamodel();
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                EA.Element node = model.AddElement("Node", "Class", "LABN_Node");
                // The connector is made beforehand, so selecting its type turns the button into
                // DISCONNECT.
                model.Connect(app, node, "Aggregation", "LABN_Aggregation");
                Form form = OpenConnectionForm(model, app, node);
                try
                {
                    Ui.Get<ListBox>(form, "lbxConnectorType").SelectedIndex = 0;
                    Button button = Ui.Get<Button>(form, "btConnectDisconnect");
                    Assert.Equal("DISCONNECT", button.Text);
                    // Answering No must leave the connector in place. Only the Yes that follows
                    // removes it and turns the button back to Connect.
                    dialogs.Answer = DialogResult.No;
                    button.PerformClick();
                    Assert.NotEqual("", Connectors(model));
                    dialogs.Answer = DialogResult.Yes;
                    button.PerformClick();
                    Assert.Equal("", Connectors(model));
                    Assert.Equal("Such connection does not exist yet. You could add it.", Ui.Get<Label>(form, "lbStatus").Text);
                    Assert.Equal("Connect", button.Text);
                }
                finally { form.Close(); }
            }
        }

        /// <summary>
        /// Package IDs in argument order, joined by ",". Single throws if an element matches no
        /// row.
        /// </summary>
        private static string PackageOf(TestModel model, params EA.Element[] elements) =>
            string.Join(",", elements.Select(e => Ui.Column(model, "select Package_ID from t_object where Object_ID = " + e.ElementID).Single()));

        // Functional areas in a package, in a child package and nested under an element; an application beside them.
        private sealed class RelocationModel : IDisposable
        {
            internal readonly TestModel Model = new TestModel();
            internal readonly EA.Package Child, Target;
            internal readonly EA.Element Top, Nested, InChild, Other;

            /// <summary>
            /// Top, Nested and Other sit in Model.Package, with Nested owned by Top. InChild sits
            /// in Child below it. Target lies under Root, outside the source hierarchy.
            /// </summary>
            internal RelocationModel()
            {
                Child = Model.Package.Packages.AddNew("Child", "");
                Child.Update();
                Target = Model.Root.Packages.AddNew("Target", "");
                Target.Update();
                Top = Model.AddElement("Top", "Class", "LABN_FunctionalArea");
                Nested = Top.Elements.AddNew("Nested", "Class");
                Nested.Stereotype = "LABN_FunctionalArea";
                Nested.Update();
                InChild = Model.AddElement("InChild", "Class", "LABN_FunctionalArea", Child);
                Other = Model.AddElement("Other", "Class", "LABN_Application");
            }

            internal Form Open(EA.Element element, EA.Package package)
            {
                // When an element is given, the type is taken from it ("Functional Area" for Top),
                // and the package may be null.
                Assert.True(Norvimex.ModelManagement.ElementRelocationForm.ShowRelocationForm(element, package));
                Form form = Application.OpenForms["ElementRelocationForm"];
                // The target package is picked after opening, through the tree selection.
                Model.Repository.SelectedItem = Target;
                Ui.Get<Button>(form, "btUseSelectedTargetPackage").PerformClick();
                return form;
            }

            public void Dispose() { Model.Dispose(); }
        }

        [Fact]
        public void RelocateMovesTheElementsOfTheSelectedElementsTypeIntoTheTargetPackage()
        {
            using (var m = new RelocationModel())
            {
                Form form = m.Open(m.Top, null);
                try
                {
                    Assert.Equal("Functional Area", Ui.Get<ComboBox>(form, "cmbElementStereotype").Text);
                    Ui.Get<Button>(form, "btRelocate").PerformClick();
                    int target = m.Target.PackageID;
                    // Top, Nested and InChild all end in Target, including the nested one and the
                    // one in Child. Other keeps its package because its type differs.
                    Assert.Equal(target + "," + target + "," + target + "," + m.Model.Package.PackageID, PackageOf(m.Model, m.Top, m.Nested, m.InChild, m.Other));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void RelocateNeedsATypeAndKeepsToTheChosenHierarchy()
        {
            using (var m = new RelocationModel())
            {
                Form form = m.Open(null, m.Model.Package);
                try
                {
                    Button relocate = Ui.Get<Button>(form, "btRelocate");
                    // Opened without an element, no type is set, so relocation stays disabled
                    // until one is chosen.
                    Assert.False(relocate.Enabled);
                    Ui.Get<ComboBox>(form, "cmbElementStereotype").SelectedItem = "Functional Area";
                    Assert.True(relocate.Enabled);
                    // With both boxes cleared, only Top moves. Nested stays in the source package
                    // and InChild stays in Child.
                    Ui.Get<CheckBox>(form, "ckbIncludeChildPackages").Checked = false;
                    Ui.Get<CheckBox>(form, "ckbIncludeChildElements").Checked = false;
                    relocate.PerformClick();
                    int source = m.Model.Package.PackageID;
                    Assert.Equal(m.Target.PackageID + "," + source + "," + m.Child.PackageID + "," + source, PackageOf(m.Model, m.Top, m.Nested, m.InChild, m.Other));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void RelocateTakesSourceAndTypeFromTheSelectedElementAndSwapsPackages()
        {
            using (var m = new RelocationModel())
            {
                Form form = m.Open(null, m.Model.Package);
                try
                {
                    // InChild's type, and with it InChild's package as source, is taken. Top, in
                    // the other package, stays put and only InChild moves.
                    m.Model.Repository.SelectedItem = m.InChild;
                    Ui.Get<Button>(form, "btUseTypeOfSelectedElement").PerformClick();
                    Ui.Get<Button>(form, "btRelocate").PerformClick();
                    Assert.Equal(m.Model.Package.PackageID + "," + m.Target.PackageID, PackageOf(m.Model, m.Top, m.InChild));
                    // Swap exchanges the source and target packages, so the second run brings
                    // InChild back to Child.
                    Ui.Get<Button>(form, "btSwap").PerformClick();
                    Ui.Get<Button>(form, "btRelocate").PerformClick();
                    Assert.Equal(m.Child.PackageID.ToString(), PackageOf(m.Model, m.InChild));
                }
                finally { form.Close(); }
            }
        }

        /// <summary>
        /// "Property=Value" pairs sorted by property and joined by ","; empty when the element has
        /// no tagged value.
        /// </summary>
        private static string Tags(TestModel model, EA.Element element) =>
            string.Join(",", Ui.Column(model, "select Property || '=' || Value from t_objectproperties where Object_ID = " + element.ElementID + " order by Property"));

        // Opens the transfer form with the source selected in the tree, then picks the target the same way.
        private static Form OpenTransferForm(TestModel model, EA.Element source, EA.Element target)
        {
            model.Repository.SelectedItem = source;
            Assert.True(Norvimex.ModelManagement.TransferElementPropertyValuesForm.ShowTransferForm());
            Form form = Application.OpenForms["TransferElementPropertyValuesForm"];
            model.Repository.SelectedItem = target;
            Ui.Get<Button>(form, "btUseSelectedTargetElement").PerformClick();
            return form;
        }

        [Fact]
        public void TransferCopiesTheChosenTaggedValuesToTheTarget()
        {
            using (var model = new TestModel())
            {
                EA.Element source = model.AddElement("Source", "Class", "LABN_FunctionalArea");
                EA.Element target = model.AddElement("Target", "Class", "LABN_FunctionalArea");
                model.SetTag(source, "Owner", "Finance");
                model.SetTag(source, "Region", "North");
                model.SetTag(source, "Cost", "12");
                // The target's existing empty Owner gets overwritten rather than duplicated: the
                // result holds a single Owner entry.
                model.SetTag(target, "Owner", "");
                Form form = OpenTransferForm(model, source, target);
                try
                {
                    ListBox available = Ui.Get<ListBox>(form, "lbxAvailableProperties");
                    available.ClearSelected();
                    available.SelectedItems.Add("Owner");
                    available.SelectedItems.Add("Region");
                    Ui.Get<Button>(form, "btAdd").PerformClick();
                    available.ClearSelected(); // Commit needs entries to transfer, not a highlight
                    Assert.True(Ui.Get<Button>(form, "btCommitTransfer").Enabled);
                    Ui.Get<Button>(form, "btCommitTransfer").PerformClick();
                    // Cost was not chosen, so it does not appear on the target.
                    Assert.Equal("Owner=Finance,Region=North", Tags(model, target));
                }
                finally { form.Close(); }
            }
        }

        // The licence certificate as the add-in's start loads it (no licence file here: the Lite edition).
        private static void LoadCertificate() => NorvimexFeatures.EaLicenseManager.Default.LoadCertificate(new NorvimexFeatures.ProductInfo(
            new NorvimexFeatures.SoftwareComponent(NorvimexFeatures.SoftwareComponent.ComponentKind.pctEaAddIn),
            new NorvimexFeatures.ProductEdition(NorvimexFeatures.ProductEdition.EditionLevel.edServer), new NorvimexFeatures.AppVersion()));

        /// <summary>
        /// Column values joined by ","; empty when the query returns no row.
        /// </summary>
        private static string Ids(TestModel model, string sql) => string.Join(",", Ui.Column(model, sql));

        [Fact]
        public void MergeFormMergesTheSelectedElementsIntoTheChosenOne()
        {
            using (var model = new TestModel())
            {
                LoadCertificate();
                EA.Element keep = model.AddElement("Keep", "Class", "LABN_FunctionalArea");
                EA.Element a = model.AddElement("A", "Class", "LABN_FunctionalArea");
                EA.Element b = model.AddElement("B", "Class", "LABN_FunctionalArea");
                EA.Element other = model.AddElement("Other", "Class", "LABN_Application");
                model.Connect(a, other, "Association", "LABN_Flow").ConveyedItems.AddNew(b.ElementGUID, ""); // then conveys Keep
                model.Connect(other, b, "Association", "LABN_Flow");
                model.Connect(keep, other, "Aggregation", "");
                model.Connect(b, other, "Aggregation", ""); // the same as Keep's once merged: dropped
                EA.Element child = a.Elements.AddNew("Child", "Class");
                child.Update();
                // The selection is set before the form opens, because the form prepares it on
                // opening.
                model.Repository.SelectedItems.AddRange(new object[] { keep, a, b });
                Assert.True(Norvimex.ModelManagement.MergeElementsForm.ShowMergeForm());
                Form form = Application.OpenForms["MergeElementsForm"];
                try
                {
                    ListBox list = Ui.Get<ListBox>(form, "lbxPreparedElements");
                    // The list is ordered by name, not by selection order.
                    Assert.Equal(new[] { "A", "B", "Keep" }, list.Items.Cast<string>());
                    list.SelectedItem = "Keep";
                    Ui.Get<Button>(form, "btnMerge").PerformClick();
                    Assert.Equal(new[] { "Keep" }, list.Items.Cast<string>());
                    Assert.Equal("", Ids(model, "select Object_ID from t_object where Name in ('A', 'B')"));
                    // Rows come in connector ID order. A→Other becomes Keep→Other and Other→B
                    // becomes Other→Keep. Keep's own aggregation stays, and B's aggregation, now a
                    // duplicate of it, is dropped: three rows, not four.
                    Assert.Equal(keep.ElementID + "," + other.ElementID + ";" + other.ElementID + "," + keep.ElementID + ";" + keep.ElementID + "," + other.ElementID,
                        string.Join(";", Ui.Column(model, "select Start_Object_ID || ',' || End_Object_ID from t_connector order by Connector_ID")));
                    // A's child is re-parented to Keep.
                    Assert.Equal(keep.ElementID.ToString(), Ids(model, "select ParentID from t_object where Name = 'Child'"));
                    // The conveyed item that named B now names Keep.
                    Assert.Equal(new[] { keep.ElementGUID }, Ui.Column(model, "select Description from t_xref where Behavior = 'conveyed'"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void MergeFormRefusesSelectionsThatCannotBeMerged()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_FunctionalArea");
                EA.Element b = model.AddElement("B", "Class", "LABN_FunctionalArea");
                // This element has the same name as a, which triggers the different-names rule.
                EA.Element twin = model.AddElement("A", "Class", "LABN_FunctionalArea");
                EA.Element app = model.AddElement("App", "Class", "LABN_Application");
                EA.Element locked = model.AddElement("Locked", "Class", "LABN_FunctionalArea");
                locked.Locked = true;
                locked.Update();
                Assert.True(Norvimex.ModelManagement.MergeElementsForm.ShowMergeForm());
                Form form = Application.OpenForms["MergeElementsForm"];
                try
                {
                    // Each selection is prepared on its own. The last dialog text must be its
                    // refusal, and nothing may be prepared.
                    var refusals = new (object[] selection, string message)[]
                    {
                        (new object[] { a, app }, "Elements must be of the same type"),
                        (new object[] { a, twin }, "Elements must have different names"),
                        (new object[] { a, locked }, "Locked element 'Locked' cannot be merged"),
                        (new object[] { a, model.Package }, "Selected items must be elements"),
                        (new object[] { a }, "You need to select at least 2 elements"),
                    };
                    foreach (var refusal in refusals)
                    {
                        // The selection is cleared first so that no element of the previous case
                        // stays selected.
                        model.Repository.SelectedItems.Clear();
                        model.Repository.SelectedItems.AddRange(refusal.selection);
                        Ui.Get<Button>(form, "btnPrepare").PerformClick();
                        Assert.Equal(refusal.message, dialogs.Texts.Last());
                        Assert.Equal(0, Ui.Get<ListBox>(form, "lbxPreparedElements").Items.Count);
                    }
                    // With nothing prepared, merging stays disabled.
                    Assert.False(Ui.Get<Button>(form, "btnMerge").Enabled);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void MergeFormNeedsATargetAndALicenceForOtherThanNorvimexTypes()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                LoadCertificate();
                EA.Element a = model.AddElement("A", "Class", "Custom");
                EA.Element b = model.AddElement("B", "Class", "Custom");
                model.Repository.SelectedItems.AddRange(new object[] { a, b });
                Assert.True(Norvimex.ModelManagement.MergeElementsForm.ShowMergeForm());
                Form form = Application.OpenForms["MergeElementsForm"];
                try
                {
                    // No element is chosen in the list yet, so the merge asks for one.
                    Ui.Get<Button>(form, "btnMerge").PerformClick();
                    Assert.Equal("Please select the single element that we will merge into", dialogs.Texts.Last());
                    Ui.Get<ListBox>(form, "lbxPreparedElements").SelectedItem = "A";
                    Ui.Get<Button>(form, "btnMerge").PerformClick();
                    Assert.Equal("You need a license to merge elements that are not of Norvimex type", dialogs.Texts.Last());
                    // Custom is not a Norvimex stereotype and no licence is loaded, so both
                    // elements remain.
                    Assert.Equal(a.ElementID + "," + b.ElementID, Ids(model, "select Object_ID from t_object where Name in ('A', 'B') order by Object_ID"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TransferFormNeedsTwoElementsAndAnUnlockedTarget()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Element source = model.AddElement("Source", "Class", "LABN_FunctionalArea");
                EA.Element other = model.AddElement("Other", "Class", "LABN_Application");
                model.SetTag(source, "Owner", "Finance");
                // With the same element as source and target, adding values and merging are both
                // disabled.
                Form form = OpenTransferForm(model, source, source);
                try
                {
                    ListBox available = Ui.Get<ListBox>(form, "lbxAvailableProperties");
                    available.SelectedItems.Add("Owner");
                    Assert.False(Ui.Get<Button>(form, "btAdd").Enabled);
                    Assert.False(Ui.Get<Button>(form, "btMerge").Enabled);
                    // Another element of another type: values may go over, a merge is not offered.
                    other.Locked = true;
                    other.Update();
                    model.Repository.SelectedItem = other;
                    Ui.Get<Button>(form, "btUseSelectedTargetElement").PerformClick();
                    available.SelectedItems.Add("Owner");
                    Assert.False(Ui.Get<Button>(form, "btMerge").Enabled);
                    Ui.Get<Button>(form, "btAdd").PerformClick();
                    Ui.Get<Button>(form, "btCommitTransfer").PerformClick();
                    // The commit is refused for the locked target, and no tagged value reaches it.
                    Assert.Equal("Target element is locked", dialogs.Texts.Last());
                    Assert.Equal("", Tags(model, other));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void TransferFormMergesSourceIntoTargetOnlyForNorvimexTypesWhileUnlicensed()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                LoadCertificate();
                EA.Element custom1 = model.AddElement("C1", "Class", "Custom");
                EA.Element custom2 = model.AddElement("C2", "Class", "Custom");
                Form form = OpenTransferForm(model, custom1, custom2);
                try
                {
                    Ui.Get<Button>(form, "btMerge").PerformClick();
                    Assert.Equal("You need a license to merge elements that are not of Norvimex type", dialogs.Texts.Last());
                    // Without a licence the Custom pair is not merged, so both rows remain.
                    Assert.Equal(2, Ui.Column(model, "select Object_ID from t_object where Stereotype = 'Custom'").Length);
                }
                finally { form.Close(); }
                EA.Element source = model.AddElement("Source", "Class", "LABN_FunctionalArea");
                EA.Element target = model.AddElement("Target", "Class", "LABN_FunctionalArea");
                // This connector into Source shows where relations end up after the merge.
                model.Connect(custom1, source, "Association", "");
                // The form is opened the wrong way round on purpose. Swap then makes Source the
                // source, so it merges into Target.
                form = OpenTransferForm(model, target, source);
                try
                {
                    Ui.Get<Button>(form, "btSwap").PerformClick();
                    Ui.Get<Button>(form, "btMerge").PerformClick();
                    Assert.Equal("", Ids(model, "select Object_ID from t_object where Name = 'Source'"));
                    // The only connector now ends at Target.
                    Assert.Equal(target.ElementID.ToString(), Ids(model, "select End_Object_ID from t_connector"));
                }
                finally { form.Close(); }
            }
        }
    }
}
