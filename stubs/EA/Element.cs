// Stand-in for the host modelling tool's COM interop (namespace EA).
// Element: a row of t_object, with its tagged values, attributes, connectors, child elements and diagrams.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EA
{
    public class Element : IStored
    {
        private readonly Repository repo;
        private int id;
        private string guid;
        private string stereotype;
        private string stereoList; // set through Stereotype/StereotypeEx, written by Update

        internal Element(Repository repo, DataRow r)
        {
            this.repo = repo;
            Load(r);
        }

        // A new element, written by Update.
        internal Element(Repository repo, string name, string type, int packageId, int parentId)
        {
            this.repo = repo;
            Name = name;
            PackageID = packageId;
            ParentID = parentId;
            Type = type ?? "";
            if (Type.Contains("::"))
            {
                // A stereotype from a profile: the element gets that stereotype on a plain metatype.
                stereoList = Type;
                Type = "Class";
            }
            Created = Modified = DateTime.Now;
            Status = "Proposed"; Complexity = "1"; Phase = "1.0"; Version = "1.0";
            Author = Environment.UserName;
        }

        private void Load(DataRow r)
        {
            id = Store.ToInt(r["Object_ID"]);
            guid = Store.Str(r["ea_guid"]);
            Type = Store.Str(r["Object_Type"]);
            Name = Store.Str(r["Name"]);
            Alias = Store.Str(r["Alias"]);
            Author = Store.Str(r["Author"]);
            Version = Store.Str(r["Version"]);
            Notes = Store.Str(r["Note"]);
            PackageID = Store.ToInt(r["Package_ID"]);
            stereotype = Store.Str(r["Stereotype"]);
            stereoList = null;
            Subtype = Store.ToInt(r["NType"]);
            Complexity = Store.Str(r["Complexity"]);
            Created = Store.ToDate(r["CreatedDate"]);
            Modified = Store.ToDate(r["ModifiedDate"]);
            Status = Store.Str(r["Status"]);
            Priority = Store.Str(r["Priority"]);
            Phase = Store.Str(r["Phase"]);
            ParentID = Store.ToInt(r["ParentID"]);
            Locked = Store.ToInt(r["Locked"]) != 0;
        }

        public int ElementID { get { return id; } }
        public string ElementGUID { get { return guid; } }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Author { get; set; }
        public string Version { get; set; }
        public string Notes { get; set; }
        public string Type { get; set; }
        public int Subtype { get; set; }
        public string Complexity { get; set; }
        public string Status { get; set; }
        public string Priority { get; set; }
        public string Phase { get; set; }
        public int PackageID { get; set; }
        public int ParentID { get; set; }
        public bool Locked { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }

        public string Stereotype
        {
            get { return stereoList != null ? FirstBare(stereoList) : stereotype; }
            set { stereoList = value ?? ""; }
        }

        public string StereotypeEx
        {
            get
            {
                return stereoList ?? repo.Db.StereotypeEx(guid, stereotype);
            }
            set { stereoList = value ?? ""; }
        }

        public string FQStereotype
        {
            get
            {
                if (stereoList != null) return stereoList.Split(',')[0].Trim();
                return repo.Db.FQStereotype(guid, stereotype);
            }
        }

        internal static string FirstBare(string list)
        {
            string first = (list ?? "").Split(',')[0].Trim();
            int sep = first.LastIndexOf("::", StringComparison.Ordinal);
            return sep >= 0 ? first.Substring(sep + 2) : first;
        }

        // Package path and name, e.g. "Model.Sub.Element".
        public string FQName
        {
            get
            {
                var parts = new List<string> { Name };
                for (int p = PackageID, guard = 0; p != 0 && guard < 100; guard++)
                {
                    var r = repo.Db.Row("SELECT Name, Parent_ID FROM t_package WHERE Package_ID=@p0", p);
                    if (r == null) break;
                    parts.Insert(0, Store.Str(r["Name"]));
                    p = Store.ToInt(r["Parent_ID"]);
                }
                return string.Join(".", parts);
            }
        }

        /// <summary>
        /// Always returns true, unlike the library, whose Update can return false to report a
        /// failure. Database errors are not caught here, so they surface as exceptions rather than
        /// as false.
        /// </summary>
        public bool Update()
        {
            var db = repo.Db;
            Modified = DateTime.Now;
            if (id == 0)
            {
                guid = Store.NewGuid();
                id = db.Insert("INSERT INTO t_object (Object_Type, Name, ea_guid, CreatedDate) VALUES (@p0, @p1, @p2, @p3)",
                    Type, Name, guid, Store.Date(Created));
            }
            if (stereoList != null)
            {
                stereotype = db.WriteStereos(guid, "element property", stereoList);
                stereoList = null;
            }
            db.Exec(@"UPDATE t_object SET Object_Type=@p1, Name=@p2, Alias=@p3, Author=@p4, Version=@p5, Note=@p6, Package_ID=@p7,
                Stereotype=@p8, NType=@p9, Complexity=@p10, CreatedDate=@p11, ModifiedDate=@p12, Status=@p13, Priority=@p14,
                Phase=@p15, ParentID=@p16, Locked=@p17 WHERE Object_ID=@p0",
                id, Type, Name, Alias, Author, Version, Notes, PackageID, stereotype, Subtype, Complexity,
                Store.Date(Created), Store.Date(Modified), Status, Priority, Phase, ParentID, Locked ? 1 : 0);
            return true;
        }

        // Reads the element's row again.
        public void Refresh()
        {
            var r = repo.Db.Row("SELECT * FROM t_object WHERE Object_ID=@p0", id);
            if (r != null) Load(r);
        }

        // Makes the element a composite element showing the given diagram ("" clears it).
        public bool SetCompositeDiagram(string GUID)
        {
            int diagramId = 0;
            if (!string.IsNullOrEmpty(GUID))
            {
                diagramId = Store.ToInt(repo.Db.Scalar("SELECT Diagram_ID FROM t_diagram WHERE ea_guid=@p0", GUID));
                if (diagramId == 0) return false;
            }
            Subtype = diagramId == 0 ? 0 : 8;
            repo.Db.Exec("UPDATE t_object SET PDATA1=@p1, NType=@p2 WHERE Object_ID=@p0",
                id, diagramId == 0 ? null : diagramId.ToString(), Subtype);
            return true;
        }

        public Collection Elements
        {
            get
            {
                return new Collection(
                    () => repo.Db.Ids("SELECT Object_ID FROM t_object WHERE ParentID=@p0 ORDER BY TPos, Object_ID", id).Select(i => (object)repo.GetElementByID(i)),
                    (name, type) => new Element(repo, name, type, PackageID, id));
            }
        }

        public Collection Diagrams
        {
            get
            {
                return new Collection(
                    () => repo.Db.Ids("SELECT Diagram_ID FROM t_diagram WHERE ParentID=@p0 ORDER BY Diagram_ID", id).Select(i => (object)repo.GetDiagramByID(i)),
                    (name, type) => new Diagram(repo, name, type, PackageID, id));
            }
        }

        public Collection Connectors
        {
            get
            {
                return new Collection(
                    () => repo.Db.Ids("SELECT Connector_ID FROM t_connector WHERE Start_Object_ID=@p0 OR End_Object_ID=@p0 ORDER BY Connector_ID", id).Select(i => (object)repo.GetConnectorByID(i)),
                    (name, type) => new Connector(repo, name, type, id));
            }
        }

        public Collection TaggedValues
        {
            get
            {
                return new Collection(
                    () => repo.Db.Query("SELECT * FROM t_objectproperties WHERE Object_ID=@p0 ORDER BY PropertyID", id).Rows.Cast<DataRow>().Select(r => (object)new TaggedValue(repo, r)),
                    (name, value) => new TaggedValue(repo, id, name, value));
            }
        }

        public Collection Attributes
        {
            get
            {
                return new Collection(
                    () => repo.Db.Query("SELECT * FROM t_attribute WHERE Object_ID=@p0 ORDER BY Pos, ID", id).Rows.Cast<DataRow>().Select(r => (object)new Attribute(repo, r)),
                    (name, type) => new Attribute(repo, id, name, type));
            }
        }

        // The element's custom properties, kept as "@PROP=@NAME=..@ENDNAME;..@VALU=..@ENDVALU;..@ENDPROP;" in t_xref.
        public Collection CustomProperties
        {
            get
            {
                return new Collection(() =>
                {
                    string desc = Store.Str(repo.Db.Scalar("SELECT Description FROM t_xref WHERE Client=@p0 AND Name='CustomProperties'", guid));
                    var l = new List<object>();
                    foreach (var block in desc.Split(new[] { "@PROP=" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string name = Between(block, "@NAME=", "@ENDNAME;");
                        if (name != null) l.Add(new CustomProperty(name, Between(block, "@VALU=", "@ENDVALU;") ?? ""));
                    }
                    return l;
                });
            }
        }

        private static string Between(string s, string a, string b)
        {
            int i = s.IndexOf(a, StringComparison.Ordinal);
            if (i < 0) return null;
            i += a.Length;
            int j = s.IndexOf(b, i, StringComparison.Ordinal);
            return j < 0 ? null : s.Substring(i, j - i);
        }

        void IStored.DeleteStored() { if (id != 0) repo.DeleteElement(id); }
        string IStored.StoredName { get { return Name; } }
    }
}
