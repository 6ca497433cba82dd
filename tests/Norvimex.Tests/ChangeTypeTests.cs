/*
 * Drives the element, connector and diagram change-type dialogs as a user would. Each test builds
 * a model, selects one item, and opens the matching form with OpenDialogForSelection. It then sets
 * the form's private controls and invokes its handlers by name through Ui, and reads the outcome
 * back with SQL on t_object, t_connector or t_diagram. Ui.StartAsAddIn runs before each dialog
 * opens, and a Dialogs instance stays alive so that any message box is answered rather than
 * blocking. Dispose closes every form still open, so the next test does not meet a form left
 * behind by this one.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Norvimex.ModelingLanguage.ChangeType;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// Change Type, from behind the licence check: TypeChanging.ChangeTypeCommand.OpenDialogForSelection() opens the screen of the
    /// item in context, whose own change methods then retype the items.
    /// </summary>
    public class ChangeTypeTests : IDisposable
    {
        public void Dispose()
        {
            // ToList copies the open forms first because disposing a form removes it from
            // Application.OpenForms, which would otherwise change under the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        }

        [Fact]
        public void ElementScreenChangesTheSelectedElementToANorvimexType()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                Ui.StartAsAddIn();
                EA.Element a = model.AddElement("A", "Class", "LABN_Application");
                // B has the same stereotype but is not selected. The final query shows it
                // untouched, which proves that only the selection is retyped.
                model.AddElement("B", "Class", "LABN_Application");
                model.Repository.SelectedItem = a;
                Assert.True(TypeChanging.ChangeTypeCommand.OpenDialogForSelection());
                var form = (ChangeElementTypeForm)Application.OpenForms["ChangeElementTypeForm"];
                // The current-type box shows the friendly name, so LABN_Application reads as
                // "Application".
                Assert.Equal("Application", Ui.Get<ComboBox>(form, "cmbCurrentFriendlyItemType").Text);
                Ui.Get<ComboBox>(form, "cmbNewFriendlyItemType").Text = "Node";
                // Node needs no licence, so the licence notice stays hidden even though no
                // certificate is loaded.
                Assert.False(Ui.Get<Label>(form, "lbNeedLicenceToChangeToThisType").Visible);
                // With confirmation off, OnChangeType opens no Yes/No box before changing the
                // type.
                Ui.Get<CheckBox>(form, "cbAskConfirmation").Checked = false;
                // The handler is called directly with a null sender, so it must work from the
                // form's own controls.
                Ui.Call(form, "OnChangeType", null, EventArgs.Empty);
                // Both columns are rewritten: A goes from Class/LABN_Application to
                // Node/LABN_Node, while B keeps Class/LABN_Application.
                Assert.Equal(new[] { "A:Node:LABN_Node", "B:Class:LABN_Application" }, Ui.Column(model, "select Name || ':' || Object_Type || ':' || Stereotype from t_object where Name in ('A', 'B') order by Name"));

                // Another scope clears the full hierarchy and stays chosen.
                Ui.Get<CheckBox>(form, "cbFullHierarchy").Checked = true;
                Ui.Get<RadioButton>(form, "rbScope_ActiveDiagram").Checked = true;
                // The scope handler is called with null arguments, so it reads the radio buttons
                // itself rather than the sender.
                Ui.Call(form, "OnScopeClicked", null, null);
                Assert.False(Ui.Get<CheckBox>(form, "cbFullHierarchy").Checked);
                Assert.True(Ui.Get<RadioButton>(form, "rbScope_ActiveDiagram").Checked);
            }
        }

        [Fact]
        public void ANonNorvimexTargetNeedsALicenceWhileANorvimexTargetIsAlwaysAllowed()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                Ui.StartAsAddIn();
                // Only A carries a LABN_ stereotype; X ("Custom") and Y ("Other") do not.
                EA.Element x = model.AddElement("X", "Class", "Custom"), y = model.AddElement("Y", "Class", "Other"), a = model.AddElement("A", "Class", "LABN_Application");
                model.Repository.SelectedItem = x;
                Assert.True(TypeChanging.ChangeTypeCommand.OpenDialogForSelection());
                var form = (ChangeElementTypeForm)Application.OpenForms["ChangeElementTypeForm"];
                // Renders the licence notice's visibility and the change button's state as one
                // string, e.g. "True False" means notice shown and button disabled.
                Func<string> state = () => Ui.Get<Label>(form, "lbNeedLicenceToChangeToThisType").Visible + " " + Ui.Get<Button>(form, "btChangeType").Enabled;
                model.Repository.SelectedItem = y;
                // Taking Y's type makes "Other" the new type, and changing to it needs a licence
                // that this unlicensed start lacks.
                Ui.Call(form, "OnTransferCurrentSelectionTypeAsNewElementType", null, EventArgs.Empty);
                Assert.Equal("True False", state());
                // Even when the handler is invoked past the disabled button, X keeps its "Custom"
                // stereotype.
                Ui.Call(form, "OnChangeType", null, EventArgs.Empty);
                Assert.Equal("Custom", Ui.Column(model, "select Stereotype from t_object where Name = 'X'").Single());
                Ui.Get<ComboBox>(form, "cmbNewFriendlyItemType").Text = "Node";
                // Choosing Node instead hides the notice and enables the button.
                Assert.Equal("False True", state());
                model.Repository.SelectedItem = a;
                Ui.Call(form, "OnTransferCurrentSelectionTypeAsCurrentElementType", null, EventArgs.Empty);
                model.Repository.SelectedItem = y;
                Ui.Call(form, "OnTransferCurrentSelectionTypeAsNewElementType", null, EventArgs.Empty);
                // With A's language type as current and Y's type as new, the notice is hidden yet
                // the button stays disabled.
                Assert.Equal("False False", state());
            }
        }

        [Fact]
        public void ConnectorScreenChangesTheSelectedConnectorToANorvimexType()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                Ui.StartAsAddIn();
                EA.Element a = model.AddElement("A", "Class", "LABN_Application"), p = model.AddElement("P", "Node", "LABN_Node");
                EA.Connector flow = model.Connect(a, p, "Aggregation", "LABN_Aggregation");
                // A second aggregation runs the other way, P to A, and must stay unchanged.
                model.Connect(p, a, "Aggregation", "LABN_Aggregation");
                // The selection is the connector fetched back from the repository by ID, not the
                // object Connect returned.
                model.Repository.SelectedItem = model.Repository.GetConnectorByID(flow.ConnectorID);
                Assert.True(TypeChanging.ChangeTypeCommand.OpenDialogForSelection());
                var form = (ChangeConnectorTypeForm)Application.OpenForms["ChangeConnectorTypeForm"];
                Assert.Equal("Aggregation", Ui.Get<ComboBox>(form, "cmbCurrentFriendlyConnectorType").Text);
                Ui.Get<ComboBox>(form, "cmbNewFriendlyConnectorType").Text = "Realization";
                Ui.Get<CheckBox>(form, "cbAskConfirmation").Checked = false;
                // On this form the change is run by btChangeType_Click rather than by a method
                // named OnChangeType.
                Ui.Call(form, "btChangeType_Click", null, EventArgs.Empty);
                // Rows are keyed source-target, so "A-P" is the selected connector, now
                // Realization/LABN_Realization, and "P-A" keeps Aggregation.
                Assert.Equal(new[] { "A-P:Realization:LABN_Realization", "P-A:Aggregation:LABN_Aggregation" }, Ui.Column(model,
                    "select s.Name || '-' || t.Name || ':' || c.Connector_Type || ':' || c.Stereotype from t_connector c join t_object s on s.Object_ID = c.Start_Object_ID join t_object t on t.Object_ID = c.End_Object_ID order by s.Name"));
            }
        }

        [Fact]
        public void DiagramScreenChangesTheSelectedDiagramToTheTypeOfAnother()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                Ui.StartAsAddIn();
                // A diagram of the configuration (framework) package, left alone while its box is unticked.
                EA.Package framework = EventTests.StereotypedPackage(model, "Framework", "LNCONT_Framework");
                EA.Diagram frame = framework.Diagrams.AddNew("Frame", "Logical");
                // The MetaType set here appears in StyleEx as "MDGDgm=" + MetaType + ";", which is
                // what the final query compares.
                frame.MetaType = "Norvimex::Landscape";
                frame.Update();
                // The two diagrams differ in both Diagram_Type and MetaType, so the result shows
                // whether both are copied.
                EA.Diagram landscape = model.Package.Diagrams.AddNew("Landscape", "Logical"), map = model.Package.Diagrams.AddNew("Map", "Activity");
                landscape.MetaType = "Norvimex::Landscape";
                landscape.Update();
                map.MetaType = "Norvimex::ProcessMap";
                map.Update();
                model.Repository.SelectedItem = model.Repository.GetDiagramByID(landscape.DiagramID);
                Assert.True(TypeChanging.ChangeTypeCommand.OpenDialogForSelection());
                var form = (ChangeDiagramTypeForm)Application.OpenForms["ChangeDiagramTypeForm"];
                model.Repository.SelectedItem = model.Repository.GetDiagramByID(map.DiagramID);
                // The dialog was opened on Landscape; this takes Map's type as the new type, which
                // is why Map is selected just before.
                Ui.Call(form, "btUseSelectedAsNewDiagramType_Click", null, EventArgs.Empty);
                // The selection is moved back to Landscape before the change is run.
                model.Repository.SelectedItem = model.Repository.GetDiagramByID(landscape.DiagramID);
                Ui.Get<CheckBox>(form, "cbAskConfirmation").Checked = false;
                Ui.Get<RadioButton>(form, "rbScope_Repository").Checked = true;
                Ui.Call(form, "btChangeType_Click", null, EventArgs.Empty);
                // Landscape takes Map's Activity type and StyleEx. Frame has Landscape's type and
                // the scope is the whole repository, yet it stays Logical because it sits in the
                // framework package.
                Assert.Equal(new[] { "Frame:Logical:MDGDgm=Norvimex::Landscape;", "Landscape:Activity:MDGDgm=Norvimex::ProcessMap;", "Map:Activity:MDGDgm=Norvimex::ProcessMap;" },
                    Ui.Column(model, "select Name || ':' || Diagram_Type || ':' || StyleEx from t_diagram order by Name"));
            }
        }
    }
}
