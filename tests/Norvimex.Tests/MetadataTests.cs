/*
 * Drives the metadata management form, which adds, renames, deletes, deduplicates and synchronises
 * a custom property across the elements of a stereotype. Open starts the add-in without a licence
 * and opens the form on one element, switching it to all element types and other properties. Each
 * test registers with Dialogs what a sub-form should do before invoking the button that opens it
 * modally. Dialogs' timer runs inside that modal loop, fills the sub-form and answers message
 * boxes with Answer. Results are read from t_objectproperties through Ui.Column, and Ui reaches
 * private fields and handlers by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Norvimex.ModelingLanguage;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// Instant Metadata Manager, from behind the licence check: MetadataManagementForm.ShowForm and its buttons.
    /// </summary>
    public class MetadataTests
    {
        [Fact]
        public void NewAddsThePropertyToEveryElementOfTheStereotype()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_Application");
                model.AddElement("B", "Class", "LABN_Application");
                model.AddElement("N", "Class", "LABN_Node");
                var form = Open(a);
                try
                {
                    // Registered before btNew_Click, because that button opens the add-property
                    // form modally and only returns once the action has clicked Add.
                    dialogs.On<AddPropertyForm>(f => { Ui.Get<ComboBox>(f, "cxbNewPropertyName").Text = "Owner"; Ui.Call(f, "HandleButtonClickToAdd", null, EventArgs.Empty); });
                    Ui.Call(form, "btNew_Click", null, EventArgs.Empty);
                    // Owner reaches A and B, and also a new element named "Application" that holds
                    // the stereotype's custom properties; N, a LABN_Node, is not touched.
                    Assert.Equal(new[] { "A", "Application", "B" }, Ui.Column(model, "select o.Name from t_object o join t_objectproperties p on p.Object_ID = o.Object_ID where p.Property = 'Owner' order by o.Name"));
                    Ui.Get<CheckBox>(form, "cbxOtherProperties").Checked = false;
                    // With other properties hidden, the list holds only the custom property just
                    // added.
                    Assert.Equal(new[] { "Owner" }, Ui.Get<ListBox>(form, "lbxProperties").Items.Cast<string>());
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void RenameRenamesThePropertyOnEveryElementOfTheStereotype()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                // A, B and N all carry Owner; X below carries it too, under a stereotype without
                // the LABN_ prefix.
                EA.Element a = Tagged(model, "Owner")[0];
                EA.Element x = model.AddElement("X", "Class", "Custom");
                model.SetTag(x, "Owner", "");
                // The rule's notes, "=Owner*2", reference the property by name, so a rename must
                // rewrite them.
                EA.Attribute rule = CalculationTests.AddRule(model, "Rule", "Total", "=Owner*2").Attributes.GetAt(0);
                // Registered once and used by both iterations; each rename dialog sets the new
                // name and clicks Rename.
                dialogs.On<RenamePropertyForm>(f => { Ui.Get<TextBox>(f, "txbNewPropertyName").Text = "Responsible"; Ui.Call(f, "BtnRename_Click", null, EventArgs.Empty); });
                // A stereotype without the Norvimex prefix is not renamed, and so neither is the rule that reads it.
                foreach (EA.Element element in new[] { x, a })
                {
                    var form = Open(element);
                    try
                    {
                        Ui.Get<ListBox>(form, "lbxProperties").SelectedItem = "Owner";
                        Ui.Call(form, "btnRenameProperty_Click", null, EventArgs.Empty);
                    }
                    finally { form.Close(); }
                    // After X's pass the rule still reads "=Owner*2"; after A's pass it reads
                    // "=Responsible*2".
                    Assert.Equal(element == x ? "=Owner*2" : "=Responsible*2", model.Repository.GetAttributeByID(rule.AttributeID).Notes);
                }
                // Only the LABN_Application elements A and B are renamed; N (another stereotype)
                // and X keep Owner.
                Assert.Equal(new[] { "A:Responsible", "B:Responsible", "N:Owner", "X:Owner" }, Tags(model));
            }
        }

        [Fact]
        public void DeleteRemovesThePropertyFromEveryElementOfTheStereotypeOnceConfirmed()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Element[] elements = Tagged(model, "Cost");
                var form = Open(elements[0]);
                try
                {
                    dialogs.On<AddPropertyForm>(f => { Ui.Get<ComboBox>(f, "cxbNewPropertyName").Text = "Owner"; Ui.Call(f, "HandleButtonClickToAdd", null, EventArgs.Empty); });
                    Ui.Call(form, "btNew_Click", null, EventArgs.Empty);
                    // N gets Owner by hand, outside the stereotype of the element the form was
                    // opened on.
                    model.SetTag(elements[2], "Owner", "");
                    Ui.Get<ListBox>(form, "lbxProperties").SelectedItem = "Owner";
                    // Answering No to the confirmation leaves every row in place, as the next
                    // check shows.
                    dialogs.Answer = DialogResult.No;
                    Ui.Call(form, "btnDeleteProperty_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { "A:Cost", "A:Owner", "Application:Owner", "B:Cost", "B:Owner", "N:Cost", "N:Owner" }, Tags(model));
                    dialogs.Answer = DialogResult.Yes;
                    Ui.Call(form, "btnDeleteProperty_Click", null, EventArgs.Empty);
                    // Yes removes Owner from A, B and the template element, but N keeps the copy
                    // added by hand.
                    Assert.Equal(new[] { "A:Cost", "B:Cost", "N:Cost", "N:Owner" }, Tags(model));
                    Assert.Contains(dialogs.Texts, t => t.StartsWith("The template element Application hasn't any custom property left."));
                    // Its last custom property gone, the template element "Application" is
                    // deleted, and the user is told so.
                    Assert.Empty(Ui.Column(model, "select Name from t_object where Name = 'Application'"));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void RenameAndDeleteRefuseThePropertiesOfTheNorvimexMdg()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                // Registers a profile in which LABN_Application defines the tag LABN_Lifecycle, so
                // that tag counts as a language property.
                Ui.LoadMdg();
                var form = Open(Tagged(model, "LABN_Lifecycle")[0]);
                try
                {
                    // Language properties are hidden until this box is ticked, and the property
                    // has to be listed before it can be selected.
                    Ui.Get<CheckBox>(form, "cbxNorvimexLanguageProperties").Checked = true;
                    Ui.Get<ListBox>(form, "lbxProperties").SelectedItem = "LABN_Lifecycle";
                    Ui.Call(form, "btnRenameProperty_Click", null, EventArgs.Empty);
                    Ui.Call(form, "btnDeleteProperty_Click", null, EventArgs.Empty);
                    // Rename and delete each show the refusal once, so the message appears twice.
                    Assert.Equal(2, dialogs.Texts.Count(t => t.Contains("is a property of the Norvimex language (MDG)")));
                    Assert.Equal(new[] { "A:LABN_Lifecycle", "B:LABN_Lifecycle", "N:LABN_Lifecycle" }, Tags(model));
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void SyncAddsTheMissingCustomPropertiesToTheElementsOutOfSync()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Element a = model.AddElement("A", "Class", "LABN_Application");
                var form = Open(a);
                try
                {
                    dialogs.On<AddPropertyForm>(f => { Ui.Get<ComboBox>(f, "cxbNewPropertyName").Text = "Owner"; Ui.Call(f, "HandleButtonClickToAdd", null, EventArgs.Empty); });
                    Ui.Call(form, "btNew_Click", null, EventArgs.Empty);
                    model.AddElement("C", "Class", "LABN_Application");
                    // C was added after Owner, so the check lists the stereotype "Application" as
                    // out of sync.
                    Ui.Call(form, "btCheckForTVsInModel_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { "Application" }, Ui.Get<ListBox>(form, "lbxCustomizedStereotypesOutOfSync").Items.Cast<string>());
                    // Called with no arguments; with Owner now on C, the out-of-sync list is
                    // empty.
                    Ui.Call(form, "UpdateTVsForAllLanguageStereotypeElements", null, EventArgs.Empty);
                    Assert.Equal(new[] { "A", "Application", "C" }, Ui.Column(model, "select o.Name from t_object o join t_objectproperties p on p.Object_ID = o.Object_ID where p.Property = 'Owner' order by o.Name"));
                    Assert.Empty(Ui.Get<ListBox>(form, "lbxCustomizedStereotypesOutOfSync").Items);
                }
                finally { form.Close(); }
            }
        }

        [Fact]
        public void DeleteDuplicatePropertiesListsThemAndKeepsOneOfEach()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Element a = Tagged(model, "Owner")[0];
                model.SetTag(a, "Owner", "again");
                // SetTag adds a row each time, so A ends with three Owner rows and Z below with
                // two.
                model.SetTag(a, "Owner", "and again");
                EA.Element z = model.AddElement("Z", "Class", "Custom");
                model.SetTag(z, "Owner", "");
                model.SetTag(z, "Owner", "");
                var form = Open(a);
                try
                {
                    string listed = null;
                    // Reads the listed duplicates and closes the view form, so the confirmation
                    // box that follows can be answered.
                    dialogs.On<ViewDuplicateTagsForm>(f => { listed = Ui.Get<TextBox>(f, "txtDuplicateTags").Text; f.Close(); });
                    Ui.Call(form, "btDeleteDuplicateTags_Click", null, EventArgs.Empty);
                    Assert.Equal(3, listed.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length);
                    Assert.Contains("Delete the 3 duplicate properties listed?", dialogs.Texts);
                    // A keeps one Owner, and Z, whose stereotype lacks the LABN_ prefix, still has
                    // both of its rows.
                    Assert.Equal(new[] { "A:Owner", "B:Owner", "N:Owner", "Z:Owner", "Z:Owner" }, Tags(model));
                }
                finally { form.Close(); }
            }
        }

        /// <summary>A and B «LABN_Application», N «LABN_Node», each with the property.</summary>
        private static EA.Element[] Tagged(TestModel model, string property)
        {
            // Returned in the order A, B, N, so tests use [0] for A.
            var elements = new[] { model.AddElement("A", "Class", "LABN_Application"), model.AddElement("B", "Class", "LABN_Application"), model.AddElement("N", "Class", "LABN_Node") };
            foreach (var e in elements) model.SetTag(e, property, "");
            return elements;
        }

        /// <summary>
        /// Ordered by element name, then property, so duplicate rows of one element sit side by
        /// side and the arrays compare in a fixed order.
        /// </summary>
        private static string[] Tags(TestModel model) =>
            Ui.Column(model, "select o.Name || ':' || p.Property from t_object o join t_objectproperties p on p.Object_ID = o.Object_ID order by o.Name, p.Property");

        private static MetadataManagementForm Open(EA.Element element)
        {
            Ui.StartAsAddIn();
            // ShowForm returns true while the form stays open, so the form is then found in
            // Application.OpenForms by its name.
            Assert.True(MetadataManagementForm.ShowForm(element));
            var form = (MetadataManagementForm)Application.OpenForms["MetadataManagementForm"];
            // All element types and other properties are switched on so that every test starts
            // from the same view.
            Ui.Get<RadioButton>(form, "rbAllElementTypes").Checked = true;
            Ui.Get<CheckBox>(form, "cbxOtherProperties").Checked = true;
            return form;
        }
    }

    /// <summary>Reaches a form's own controls and handlers.</summary>
    internal static class Ui
    {
        /// <summary>
        /// Lets Get and Call reach private and static members as well as public ones.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// GetField looks only at fields declared on the runtime type, so a private field of a base
        /// class is not found. A wrong name gives null and throws NullReferenceException.
        /// </summary>
        internal static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, Any).GetValue(o);
        /// <summary>
        /// Arguments are passed straight to the handler, so (form, "X", null, EventArgs.Empty)
        /// calls X(null, EventArgs.Empty). An overloaded name makes GetMethod throw
        /// AmbiguousMatchException.
        /// </summary>
        internal static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, Any).Invoke(o, args);

        /// <summary>The first column of the rows an SQL query gives.</summary>
        internal static string[] Column(TestModel model, string sql) =>
            System.Xml.Linq.XDocument.Parse(model.Query(sql)).Descendants("Row").Select(r => r.Elements().First().Value).ToArray();

        // The product's profile is hidden in the first commit: the test sets one where the code reads a stereotype's tagged-value definitions («LABN_Application» with LABN_Lifecycle).
        internal static void LoadMdg() => Norvimex.Startup.MdgProfileDocument.Instance = new Norvimex.Startup.MdgProfileDocument(
            "<MDG.Technology version=\"1.0\"><Documentation id=\"NORVIMEX\" name=\"Norvimex\"/><UMLProfiles><UMLProfile><Documentation name=\"LABN\"/><Content><Stereotypes>" +
            "<Stereotype name=\"LABN_Application\" baseClass=\"Class\"><TaggedValues><Tag name=\"LABN_Lifecycle\"/></TaggedValues></Stereotype>" +
            "</Stereotypes></Content></UMLProfile></UMLProfiles></MDG.Technology>");

        /// <summary>The running component and its certificate (none here: Lite), as EaMenuHandler.StartAddIn sets them.</summary>
        internal static void StartAsAddIn()
        {
            // Loads a certificate for the add-in component at server edition with a default
            // AppVersion.
            NorvimexFeatures.EaLicenseManager.Default.LoadCertificate(new NorvimexFeatures.ProductInfo(new NorvimexFeatures.SoftwareComponent(NorvimexFeatures.SoftwareComponent.ComponentKind.pctEaAddIn),
                new NorvimexFeatures.ProductEdition(NorvimexFeatures.ProductEdition.EditionLevel.edServer), new NorvimexFeatures.AppVersion()));
            // The component object is not kept; only what its constructor does takes effect.
            new Norvimex.Menu.ProductComponent(new Norvimex.Menu.ComponentType(Norvimex.Menu.ComponentType.ComponentKind.pctEaAddIn),
                new Norvimex.Menu.ProductEdition(Norvimex.Menu.ProductEdition.EditionLevel.edServer), new Norvimex.Menu.ProductVersion());
        }
    }

    /// <summary>
    /// Answers the modal dialogs a job opens (their modal loop runs this timer): a form type registered with On gets its
    /// action, a message box is answered Answer (Yes, or OK where it has no Yes) and its text kept.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// This is a Windows Forms timer, so each tick runs on the UI thread, including while a
        /// modal ShowDialog pumps messages.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };
        /// <summary>
        /// Keyed by the exact runtime type, so a subclass of a registered form gets no action.
        /// </summary>
        private readonly Dictionary<Type, Action<Form>> actions = new Dictionary<Type, Action<Form>>();
        /// <summary>
        /// Holds every form already handled, or open when this instance was made, so each dialog is
        /// acted on at most once.
        /// </summary>
        private readonly HashSet<Form> seen = new HashSet<Form>();
        internal readonly List<string> Texts = new List<string>();
        internal DialogResult Answer = DialogResult.Yes;

        internal Dialogs()
        {
            // Forms open before construction, such as the main dialog under test, are never
            // touched.
            foreach (Form f in Application.OpenForms) seen.Add(f);
            timer.Tick += (s, e) =>
            {
                // seen.Add returns false for forms already handled, and ToList copies the list
                // because actions and answers close forms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
                {
                    // Posted, so that the dialogs the action opens find this timer free again.
                    if (actions.TryGetValue(f.GetType(), out var action)) { f.BeginInvoke((Action)(() => action(f))); continue; }
                    // Modal forms with neither a registered action nor "MessageBox" in their type
                    // name are left open.
                    if (!f.GetType().Name.Contains("MessageBox")) continue;
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    // Uses the box's private message text where that field exists, otherwise its
                    // caption.
                    Texts.Add(text == null ? f.Text : (string)text.GetValue(f));
                    var buttons = f.GetType().GetField("msgbox_buttons", BindingFlags.Instance | BindingFlags.NonPublic);
                    // An OK or OK/Cancel box has no Yes button.
                    bool okOnly = buttons != null && ((MessageBoxButtons)buttons.GetValue(f) == MessageBoxButtons.OK || (MessageBoxButtons)buttons.GetValue(f) == MessageBoxButtons.OKCancel);
                    // Yes then becomes OK, so such a box is still accepted; No stays No. Setting
                    // DialogResult closes the modal box.
                    f.DialogResult = okOnly && Answer == DialogResult.Yes ? DialogResult.OK : Answer;
                }
            };
            timer.Start();
        }

        /// <summary>
        /// A later registration for the same form type replaces the earlier one.
        /// </summary>
        internal void On<T>(Action<T> action) where T : Form => actions[typeof(T)] = f => action((T)f);

        /// <summary>
        /// Only the timer is released; forms already handled and the collected Texts are left as
        /// they are.
        /// </summary>
        public void Dispose() { timer.Dispose(); }
    }
}
