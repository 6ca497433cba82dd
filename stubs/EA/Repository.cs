// Stand-in for the host modelling tool's COM interop (namespace EA).
// Repository: a model file (SQLite) opened with OpenFile, its lookups, SQL access, selection and screen actions.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace EA
{
    public class Repository
    {
        private Store store;

        internal Store Db
        {
            get { if (store == null) throw new InvalidOperationException("No model file is open"); return store; }
        }

        // ---- What the host program (or a test) selected: read by the selection members. ----
        /// <summary>The item selected in the model tree (Element, Package, Diagram or Connector), or null.</summary>
        public object SelectedItem { get; set; }
        /// <summary>Items selected together (tree or diagram); when empty, SelectedItem alone is the selection.</summary>
        public List<object> SelectedItems { get; } = new List<object>();
        /// <summary>ID of the diagram open and current on screen; 0 for none.</summary>
        public int CurrentDiagramID { get; set; }

        // ---- Licence: an unpaid installation unless a test sets another edition. ----
        public EAEditionTypes EAEdition { get; set; } = EAEditionTypes.piLite;
        /// <summary>
        /// Always false in this stub, whereas the host reports whether user security is enabled on
        /// the open model.
        /// </summary>
        public bool IsSecurityEnabled { get { return false; } }

        /// <summary>
        /// BatchAppend and EnableUIUpdates only hold the value set here; nothing in this stub reads
        /// them, whereas in the host they change how updates and the user interface behave.
        /// </summary>
        public bool BatchAppend { get; set; }
        public bool EnableUIUpdates { get; set; } = true;

        // ---- File ----
        /// <summary>The model file opened last; null while none is open.</summary>
        public string ConnectionString { get; private set; }

        public bool OpenFile(string FilePath)
        {
            CloseFile();
            try
            {
                store = new Store(FilePath);
                ConnectionString = FilePath;
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("[EA] OpenFile(" + FilePath + ") failed: " + e.Message);
                store = null;
                return false;
            }
        }

        /// <summary>
        /// Username and Password are ignored in this stub; the host uses them to log in to a model
        /// with security enabled.
        /// </summary>
        public bool OpenFile2(string FilePath, string Username, string Password)
        {
            return OpenFile(FilePath);
        }

        public void CloseFile()
        {
            if (store != null) { store.Dispose(); store = null; }
            ConnectionString = null;
        }

        public void Exit()
        {
            CloseFile();
            Console.WriteLine("[EA] Exit()");
        }

        /// <summary>
        /// Only prints a line in this stub; the host really loads and unloads its add-ins here.
        /// </summary>
        public void LoadAddins() { Console.WriteLine("[EA] LoadAddins()"); }
        public void CloseAddins() { Console.WriteLine("[EA] CloseAddins()"); }

        public string RepositoryType() { return "SL3"; }

        public string GetCurrentLoginUser(bool GetGuid = false)
        {
            // Security is not enabled in this repository, so there is no login user.
            return "";
        }

        public Project GetProjectInterface() { return new Project(this); }

        // ---- SQL ----
        public string SQLQuery(string SQL)
        {
            DataTable t;
            try { t = Db.Query(Store.FromTSql(SQL)); }
            catch (Exception e)
            {
                Console.WriteLine("[EA] SQLQuery error: " + e.Message);
                return "";
            }
            var sb = new StringBuilder("<?xml version=\"1.0\"?>\r\n<EADATA version=\"1.0\" exporter=\"Stand-in\"><Dataset_0><Data>");
            // As the host's database drivers do, a column keeps the spelling of the query's select
            // list ("select description ..." gives <description>); SQLite gives the declared one.
            string list = Regex.Match(SQL, @"^\s*select\s+(.*?)\s+from\s", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
            Func<string, string> asWritten = n =>
            {
                var found = Regex.Matches(list, @"(?<!\w)" + Regex.Escape(n) + @"(?!\w)", RegexOptions.IgnoreCase).Cast<Match>().Select(m => m.Value).ToList();
                return found.Count == 0 || found.Contains(n) ? n : found[0];
            };
            var names = t.Columns.Cast<DataColumn>().Select(c => XmlConvert.EncodeLocalName(c.ColumnName.Length == 0 ? "Column" : asWritten(c.ColumnName))).ToArray();
            foreach (DataRow r in t.Rows)
            {
                sb.Append("<Row>");
                for (int i = 0; i < names.Length; i++)
                {
                    object v = r[i];
                    if (v == null || v is DBNull) { sb.Append('<').Append(names[i]).Append("/>"); continue; }
                    sb.Append('<').Append(names[i]).Append('>')
                      .Append(System.Security.SecurityElement.Escape(Store.Str(v)))
                      .Append("</").Append(names[i]).Append('>');
                }
                sb.Append("</Row>");
            }
            sb.Append("</Data></Dataset_0></EADATA>");
            return sb.ToString();
        }

        public void Execute(string SQL)
        {
            try { Db.Exec(SQL); }
            catch (Exception e)
            {
                Console.WriteLine("[EA] Execute error: " + e.Message);
                throw;
            }
        }

        /// <summary>Options 0: ID is a comma separated list of element IDs; otherwise ID is a query whose Object_ID (or first) column gives the elements.</summary>
        public Collection GetElementSet(string IDList, int Options)
        {
            var ids = new List<int>();
            if (Options == 0)
            {
                foreach (var s in (IDList ?? "").Split(','))
                    if (int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int id)) ids.Add(id);
            }
            else
            {
                try
                {
                    var t = Db.Query(IDList);
                    int col = 0;
                    for (int i = 0; i < t.Columns.Count; i++)
                        if (t.Columns[i].ColumnName.Equals("Object_ID", StringComparison.OrdinalIgnoreCase)) { col = i; break; }
                    if (t.Columns.Count > 0)
                        foreach (DataRow r in t.Rows) ids.Add(Store.ToInt(r[col]));
                }
                catch (Exception e)
                {
                    Console.WriteLine("[EA] GetElementSet error: " + e.Message);
                }
            }
            return new Collection(() => ids.Select(i => (object)GetElementByID(i)).Where(o => o != null).ToList());
        }

        // ---- Lookups ----
        public Element GetElementByID(int ElementID)
        {
            var r = Db.Row("SELECT * FROM t_object WHERE Object_ID=@p0", ElementID);
            return r == null ? null : new Element(this, r);
        }

        public Element GetElementByGuid(string Guid)
        {
            var r = Db.Row("SELECT * FROM t_object WHERE ea_guid=@p0", Guid);
            return r == null ? null : new Element(this, r);
        }

        public Package GetPackageByID(int PackageID)
        {
            var r = Db.Row("SELECT * FROM t_package WHERE Package_ID=@p0", PackageID);
            return r == null ? null : new Package(this, r);
        }

        public Package GetPackageByGuid(string Guid)
        {
            var r = Db.Row("SELECT * FROM t_package WHERE ea_guid=@p0", Guid);
            return r == null ? null : new Package(this, r);
        }

        public Diagram GetDiagramByID(int DiagramID)
        {
            var r = Db.Row("SELECT * FROM t_diagram WHERE Diagram_ID=@p0", DiagramID);
            return r == null ? null : new Diagram(this, r);
        }

        public dynamic GetDiagramByGuid(string Guid)
        {
            var r = Db.Row("SELECT * FROM t_diagram WHERE ea_guid=@p0", Guid);
            return r == null ? null : new Diagram(this, r);
        }

        public Connector GetConnectorByID(int ConnectorID)
        {
            var r = Db.Row("SELECT * FROM t_connector WHERE Connector_ID=@p0", ConnectorID);
            return r == null ? null : new Connector(this, r);
        }

        public Connector GetConnectorByGuid(string Guid)
        {
            var r = Db.Row("SELECT * FROM t_connector WHERE ea_guid=@p0", Guid);
            return r == null ? null : new Connector(this, r);
        }

        public Attribute GetAttributeByID(int AttributeID)
        {
            var r = Db.Row("SELECT * FROM t_attribute WHERE ID=@p0", AttributeID);
            return r == null ? null : new Attribute(this, r);
        }

        // ---- Collections of the repository ----
        public Collection Models
        {
            get
            {
                return new Collection(
                    () => Db.Ids("SELECT Package_ID FROM t_package WHERE Parent_ID=0 OR Parent_ID IS NULL ORDER BY TPos, Package_ID").Select(i => (object)GetPackageByID(i)),
                    (name, type) => new Package(this, name, 0));
            }
        }

        public Collection Stereotypes
        {
            get
            {
                return new Collection(
                    () => Db.Query("SELECT rowid AS Row_ID, * FROM t_stereotypes ORDER BY Stereotype").Rows.Cast<DataRow>().Select(r => (object)new Stereotype(this, r)));
            }
        }

        public Collection PropertyTypes
        {
            get
            {
                return new Collection(
                    () => Db.Query("SELECT rowid AS Row_ID, * FROM t_propertytypes ORDER BY Property").Rows.Cast<DataRow>().Select(r => (object)new PropertyType(this, r)));
            }
        }

        // ---- Selection (what EaHost or a test selected) ----
        private List<object> Selection()
        {
            if (SelectedItems.Count > 0) return SelectedItems;
            return SelectedItem == null ? new List<object>() : new List<object> { SelectedItem };
        }

        internal static ObjectType TypeOf(object o)
        {
            if (o is Element) return ObjectType.otElement;
            if (o is Package) return ObjectType.otPackage;
            if (o is Diagram) return ObjectType.otDiagram;
            if (o is Connector) return ObjectType.otConnector;
            return ObjectType.otNone;
        }

        public ObjectType GetTreeSelectedItem(out object Item)
        {
            Item = SelectedItem;
            return TypeOf(SelectedItem);
        }

        public dynamic GetContextObject() { return SelectedItem; }

        public Diagram GetCurrentDiagram()
        {
            return CurrentDiagramID == 0 ? null : GetDiagramByID(CurrentDiagramID);
        }

        public EASelection CurrentSelection
        {
            get { return new EASelection(Collection.Of(Selection().Select(o => (object)new EAContext(o)))); }
        }

        internal IEnumerable<int> SelectedElementIDs()
        {
            return Selection().OfType<Element>().Select(e => e.ElementID);
        }

        // ---- Screen actions: one line each on standard output ----
        private static void Say(string s) { Console.WriteLine("[EA] " + s); }

        public void WriteOutput(string Name, string String, int ID) { Say("WriteOutput(" + Name + "): " + String + (ID != 0 ? " [" + ID + "]" : "")); }
        public void CreateOutputTab(string Name) { Say("CreateOutputTab(" + Name + ")"); }
        public void EnsureOutputVisible(string Name) { Say("EnsureOutputVisible(" + Name + ")"); }
        public void ClearOutput(string Name) { Say("ClearOutput(" + Name + ")"); }
        public void ShowInProjectView(object Item) { Say("ShowInProjectView(" + Describe(Item) + ")"); }
        public void OpenDiagram(int DiagramID) { CurrentDiagramID = DiagramID; Say("OpenDiagram(" + DiagramID + ")"); }
        public void ActivateDiagram(int DiagramID) { CurrentDiagramID = DiagramID; Say("ActivateDiagram(" + DiagramID + ")"); }
        public void SaveDiagram(int DiagramID) { Say("SaveDiagram(" + DiagramID + ")"); }
        public void ReloadDiagram(int DiagramID) { Say("ReloadDiagram(" + DiagramID + ")"); }
        public void SaveAllDiagrams() { Say("SaveAllDiagrams()"); }
        public void RefreshOpenDiagrams(bool FullReload) { Say("RefreshOpenDiagrams(" + FullReload + ")"); }
        public void RefreshModelView(int PackageID) { Say("RefreshModelView(" + PackageID + ")"); }
        public void ReloadPackage(int PackageID) { Say("ReloadPackage(" + PackageID + ")"); }

        private static string Describe(object o)
        {
            switch (o)
            {
                case Element e: return "Element " + e.ElementID + " " + e.Name;
                case Package p: return "Package " + p.PackageID + " " + p.Name;
                case Diagram d: return "Diagram " + d.DiagramID + " " + d.Name;
                case Connector c: return "Connector " + c.ConnectorID;
                default: return o == null ? "null" : o.ToString();
            }
        }

        // ---- Technologies ----
        /// <summary>Profile synchronisation: the stand-in holds no profile tag definitions, so it checks the stereotype is known.</summary>
        public bool SynchProfile(string Profile, string Stereotype)
        {
            bool known = Store.ToInt(Db.Scalar("SELECT count(*) FROM t_stereotypes WHERE Stereotype=@p0", Stereotype)) > 0
                || Store.ToInt(Db.Scalar("SELECT count(*) FROM t_object WHERE Stereotype=@p0", Stereotype)) > 0;
            Say("SynchProfile(" + Profile + ", " + Stereotype + ") -> " + known);
            return known;
        }

        /// <summary>Generating a technology file is a feature of the host program that the stand-in does not have.</summary>
        public bool GenerateMDGTechnology(string MTSFilePath)
        {
            Say("GenerateMDGTechnology(" + MTSFilePath + "): not available in the stand-in");
            return false;
        }

        // ---- Deletion cascades, shared by the object classes ----
        internal void DeleteElement(int id)
        {
            var r = Db.Row("SELECT ea_guid, Object_Type, PDATA1 FROM t_object WHERE Object_ID=@p0", id);
            if (r == null) return;
            if (Store.Str(r["Object_Type"]) == "Package" && Store.ToInt(r["PDATA1"]) != 0)
            {
                DeletePackage(Store.ToInt(r["PDATA1"]));
                return;
            }
            foreach (int child in Db.Ids("SELECT Object_ID FROM t_object WHERE ParentID=@p0", id)) DeleteElement(child);
            foreach (int d in Db.Ids("SELECT Diagram_ID FROM t_diagram WHERE ParentID=@p0", id)) DeleteDiagram(d);
            foreach (int c in Db.Ids("SELECT Connector_ID FROM t_connector WHERE Start_Object_ID=@p0 OR End_Object_ID=@p0", id)) DeleteConnector(c);
            Db.Exec("DELETE FROM t_objectproperties WHERE Object_ID=@p0", id);
            Db.Exec("DELETE FROM t_attribute WHERE Object_ID=@p0", id);
            Db.Exec("DELETE FROM t_diagramobjects WHERE Object_ID=@p0", id);
            Db.Exec("DELETE FROM t_xref WHERE Client=@p0", Store.Str(r["ea_guid"]));
            Db.Exec("DELETE FROM t_object WHERE Object_ID=@p0", id);
        }

        internal void DeletePackage(int id)
        {
            foreach (int p in Db.Ids("SELECT Package_ID FROM t_package WHERE Parent_ID=@p0", id)) DeletePackage(p);
            foreach (int e in Db.Ids("SELECT Object_ID FROM t_object WHERE Package_ID=@p0 AND NOT (Object_Type='Package' AND PDATA1=@p1)", id, id.ToString(CultureInfo.InvariantCulture)))
                DeleteElement(e);
            foreach (int d in Db.Ids("SELECT Diagram_ID FROM t_diagram WHERE Package_ID=@p0", id)) DeleteDiagram(d);
            string guid = Store.Str(Db.Scalar("SELECT ea_guid FROM t_package WHERE Package_ID=@p0", id));
            foreach (int e in Db.Ids("SELECT Object_ID FROM t_object WHERE Object_Type='Package' AND PDATA1=@p0", id.ToString(CultureInfo.InvariantCulture)))
            {
                foreach (int c in Db.Ids("SELECT Connector_ID FROM t_connector WHERE Start_Object_ID=@p0 OR End_Object_ID=@p0", e)) DeleteConnector(c);
                Db.Exec("DELETE FROM t_objectproperties WHERE Object_ID=@p0", e);
                Db.Exec("DELETE FROM t_diagramobjects WHERE Object_ID=@p0", e);
                Db.Exec("DELETE FROM t_object WHERE Object_ID=@p0", e);
            }
            Db.Exec("DELETE FROM t_xref WHERE Client=@p0", guid);
            Db.Exec("DELETE FROM t_package WHERE Package_ID=@p0", id);
        }

        internal void DeleteDiagram(int id)
        {
            Db.Exec("DELETE FROM t_diagramobjects WHERE Diagram_ID=@p0", id);
            Db.Exec("DELETE FROM t_diagramlinks WHERE DiagramID=@p0", id);
            Db.Exec("DELETE FROM t_xref WHERE Client=(SELECT ea_guid FROM t_diagram WHERE Diagram_ID=@p0)", id);
            Db.Exec("DELETE FROM t_diagram WHERE Diagram_ID=@p0", id);
        }

        internal void DeleteConnector(int id)
        {
            Db.Exec("DELETE FROM t_diagramlinks WHERE ConnectorID=@p0", id);
            Db.Exec("DELETE FROM t_xref WHERE Client=(SELECT ea_guid FROM t_connector WHERE Connector_ID=@p0)", id);
            Db.Exec("DELETE FROM t_connector WHERE Connector_ID=@p0", id);
        }

        // A connector whose two ends are shown on a diagram is drawn there: one t_diagramlinks row per such pair.
        internal void SyncLinks(int diagramId)
        {
            Db.Exec(@"INSERT INTO t_diagramlinks (DiagramID, ConnectorID, Hidden)
                SELECT @p0, c.Connector_ID, 0 FROM t_connector c
                WHERE c.Start_Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=@p0)
                  AND c.End_Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=@p0)
                  AND c.Connector_ID NOT IN (SELECT ConnectorID FROM t_diagramlinks WHERE DiagramID=@p0)", diagramId);
            Db.Exec(@"DELETE FROM t_diagramlinks WHERE DiagramID=@p0 AND ConnectorID NOT IN (
                SELECT c.Connector_ID FROM t_connector c
                WHERE c.Start_Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=@p0)
                  AND c.End_Object_ID IN (SELECT Object_ID FROM t_diagramobjects WHERE Diagram_ID=@p0))", diagramId);
        }
    }
}
