// EaHost: a stand-in for the host modelling tool's side of the add-in. It opens (or creates) a model file
// through the interop stand-in (stubs/EA), creates the add-in class PritaNia.PritaNia and calls its EA_*
// methods in the order the host does, then performs the actions named on its command line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EaHost
{
    internal static class Program
    {
        private const string Usage =
@"Usage: EaHost MODEL [--select KIND:NAME]... [--diagram NAME] [--forms-timeout SECONDS] ACTION...
  MODEL           the model file (created when it does not exist)
  --select        selects a model item: element:NAME, package:NAME, diagram:NAME or connector:NAME
  --diagram       opens the diagram NAME as the current diagram
  --forms-timeout closes the add-in's forms after SECONDS (default: they stay until closed)
Each form the add-in opens is printed as ""form: TITLE | TEXTS..."".
Actions:
  menu                          prints the Norvimex menu with each item's state
  click CAPTION                 clicks a Norvimex menu item
  selected                      EA_OnContextItemChanged with the selected item
  modified                      EA_OnNotifyContextItemModified with the selected item
  pre-new-connector, post-new-connector, pre-new-element, post-new-element,
  pre-new-diagram, post-new-diagram
                                the matching EA_On... callback for the selected item
  output-dblclick TAB ID        EA_OnOutputItemDoubleClicked on a line of an output tab";

        /// <summary>
        /// The menu is only ever requested for the tree view location here, while the host also
        /// asks the add-in with the main menu and diagram locations.
        /// </summary>
        private const string MenuLocation = "TreeView";

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0 || args[0] == "/?" || args[0] == "--help") { Console.WriteLine(Usage); return args.Length == 0 ? 1 : 0; }

            var repo = new EA.Repository();
            if (!repo.OpenFile(args[0])) return 2;
            int timeout = 0;
            var actions = new List<string>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--select") Select(repo, args[++i]);
                else if (args[i] == "--diagram") repo.CurrentDiagramID = ((EA.Diagram)Find(repo, "diagram", args[++i])).DiagramID;
                else if (args[i] == "--forms-timeout") timeout = int.Parse(args[++i]);
                else actions.Add(args[i]);
            }

            var addin = new PritaNia.PritaNia();
            addin.EA_Connect(repo);
            addin.EA_OnInitializeTechnologies(repo);
            addin.EA_FileOpen(repo);
            RunForms(timeout);

            for (int i = 0; i < actions.Count; i++)
            {
                string action = actions[i];
                Timer modal = Watch(timeout, f => f.Modal); // message boxes the action shows modally
                switch (action)
                {
                    case "menu": PrintMenu(addin, repo); break;
                    case "click": addin.EA_MenuClick(repo, MenuLocation, "-Norvimex", actions[++i]); break;
                    case "output-dblclick":
                        string tab = actions[++i];
                        // The line text is always passed empty here, while the host passes the
                        // text of the double-clicked output line.
                        Console.WriteLine(action + ": " + addin.EA_OnOutputItemDoubleClicked(repo, tab, "", long.Parse(actions[++i])));
                        break;
                    default: Console.WriteLine(action + ": " + RaiseEvent(addin, repo, action)); break;
                }
                modal.Dispose();
                RunForms(timeout);
            }

            addin.EA_FileClose(repo);
            addin.EA_Disconnect();
            repo.CloseFile();
            return 0;
        }

        private static void PrintMenu(PritaNia.PritaNia addin, EA.Repository repo)
        {
            object header = addin.EA_GetMenuItems(repo, MenuLocation, "");
            Console.WriteLine(header);
            object items = addin.EA_GetMenuItems(repo, MenuLocation, header as string);
            foreach (string item in items as string[] ?? new[] { items as string })
            {
                bool enabled = true, isChecked = false;
                if (item != "-") addin.EA_GetMenuState(repo, MenuLocation, header as string, item, ref enabled, ref isChecked);
                Console.WriteLine("  " + item + (item == "-" ? "" : enabled ? "" : "  (disabled)") + (isChecked ? "  (checked)" : ""));
            }
        }

        private static object RaiseEvent(PritaNia.PritaNia addin, EA.Repository repo, string action)
        {
            object item = repo.SelectedItem;
            EA.ObjectType ot = repo.GetTreeSelectedItem(out item);
            string guid = Guid(repo, item);
            switch (action)
            {
                case "selected": addin.EA_OnContextItemChanged(repo, guid, ot); return "done";
                case "modified": addin.EA_OnNotifyContextItemModified(repo, guid, ot); return "done";
                case "pre-new-connector": return addin.EA_OnPreNewConnector(repo, Properties(item));
                case "post-new-connector": return addin.EA_OnPostNewConnector(repo, Properties(item));
                case "pre-new-element": return addin.EA_OnPreNewElement(repo, Properties(item));
                case "post-new-element": return addin.EA_OnPostNewElement(repo, Properties(item));
                case "pre-new-diagram": return addin.EA_OnPreNewDiagram(repo, Properties(item));
                case "post-new-diagram": return addin.EA_OnPostNewDiagram(repo, Properties(item));
                default: throw new ArgumentException("unknown action " + action + "\n" + Usage);
            }
        }

        /// <summary>The event properties the host hands on for a new connector, element or diagram (each value as text).</summary>
        private static EA.EventProperties Properties(object item)
        {
            // DiagramID is always 0 here, while the host passes the diagram the new item is being
            // placed on.
            if (item is EA.Connector c)
                return new EA.EventProperties(Text("ConnectorID", c.ConnectorID), Text("Type", c.Type),
                    Text("Subtype", ""), Text("Stereotype", c.Stereotype),
                    Text("ClientID", c.ClientID), Text("SupplierID", c.SupplierID),
                    Text("DiagramID", 0));
            if (item is EA.Element e)
                return new EA.EventProperties(Text("ElementID", e.ElementID), Text("Type", e.Type),
                    Text("Stereotype", e.Stereotype), Text("ParentID", e.ParentID),
                    Text("DiagramID", 0));
            if (item is EA.Diagram d)
                return new EA.EventProperties(Text("DiagramID", d.DiagramID));
            throw new ArgumentException("select a connector, element or diagram first (--select)");
        }

        private static EA.EventProperty Text(string name, object value) { return new EA.EventProperty(name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)); }

        private static string Guid(EA.Repository repo, object item)
        {
            if (item is EA.Element e) return e.ElementGUID;
            if (item is EA.Package p) return p.PackageGUID;
            if (item is EA.Diagram d) return d.DiagramGUID;
            if (item is EA.Connector c)
                return System.Xml.Linq.XDocument.Parse(repo.SQLQuery("select ea_guid from t_connector where Connector_ID = " + c.ConnectorID))
                    .Descendants("ea_guid").Select(x => x.Value).FirstOrDefault();
            return "";
        }

        private static void Select(EA.Repository repo, string spec)
        {
            int colon = spec.IndexOf(':');
            if (colon < 0) throw new ArgumentException("--select takes KIND:NAME");
            repo.SelectedItem = Find(repo, spec.Substring(0, colon), spec.Substring(colon + 1));
        }

        private static object Find(EA.Repository repo, string kind, string name)
        {
            string table, idColumn, nameColumn = "Name";
            switch (kind)
            {
                case "element": table = "t_object"; idColumn = "Object_ID"; break;
                case "package": table = "t_package"; idColumn = "Package_ID"; break;
                case "diagram": table = "t_diagram"; idColumn = "Diagram_ID"; break;
                case "connector": table = "t_connector"; idColumn = "Connector_ID"; break;
                default: throw new ArgumentException("unknown kind " + kind);
            }
            string xml = repo.SQLQuery("select " + idColumn + " from " + table + " where " + nameColumn + " = '" + name.Replace("'", "''") + "'");
            var id = System.Xml.Linq.XDocument.Parse(xml).Descendants(idColumn).Select(x => int.Parse(x.Value)).FirstOrDefault();
            if (id == 0) throw new ArgumentException("no " + kind + " named " + name);
            switch (kind)
            {
                case "element": return repo.GetElementByID(id);
                case "package": return repo.GetPackageByID(id);
                case "diagram": return repo.GetDiagramByID(id);
                default: return repo.GetConnectorByID(id);
            }
        }

        private static readonly HashSet<Form> Printed = new HashSet<Form>();

        /// <summary>
        /// Runs the Windows Forms loop while a form of the add-in is open (message boxes it shows from another
        /// thread included, after waiting half a second for them), printing each form once.
        /// </summary>
        private static void RunForms(int timeoutSeconds)
        {
            for (int i = 0; i < 10 && Application.OpenForms.Count == 0; i++) { System.Threading.Thread.Sleep(50); Application.DoEvents(); }
            if (Application.OpenForms.Count == 0) return;
            Timer timer = Watch(timeoutSeconds, f => true);
            timer.Tick += (s, e) => { if (Application.OpenForms.Count == 0) { timer.Stop(); Application.ExitThread(); } };
            Application.Run();
        }

        /// <summary>A timer that prints each open form taken by the filter once (a message box with its text) and closes it after the timeout.</summary>
        private static Timer Watch(int timeoutSeconds, Func<Form, bool> filter)
        {
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(filter).ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    if (Printed.Add(f))
                        Console.WriteLine("form: " + string.Join(" | ", new[] { f.Text, text == null ? "" : (string)text.GetValue(f) }.Concat(f.Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text)).Where(t => t != "")));
                    if (timeoutSeconds > 0 && DateTime.Now > end) f.BeginInvoke((Action)f.Close);
                }
            };
            timer.Start();
            return timer;
        }
    }
}
