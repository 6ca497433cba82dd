// Stand-in for the host modelling tool's COM interop (namespace EA).
// Diagram (t_diagram), DiagramObject (t_diagramobjects) and DiagramLink (t_diagramlinks).
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace EA
{
    public class Diagram : IStored
    {
        private readonly Repository repo;
        private int id;
        private string guid;
        private string stereotype;
        private string stereoList;

        internal Diagram(Repository repo, DataRow r)
        {
            this.repo = repo;
            id = Store.ToInt(r["Diagram_ID"]);
            guid = Store.Str(r["ea_guid"]);
            PackageID = Store.ToInt(r["Package_ID"]);
            ParentID = Store.ToInt(r["ParentID"]);
            Type = Store.Str(r["Diagram_Type"]);
            Name = Store.Str(r["Name"]);
            Version = Store.Str(r["Version"]);
            Author = Store.Str(r["Author"]);
            ShowDetails = Store.ToInt(r["ShowDetails"]);
            Notes = Store.Str(r["Notes"]);
            stereotype = Store.Str(r["Stereotype"]);
            Orientation = Store.Str(r["Orientation"]);
            Scale = Store.ToInt(r["Scale"]);
            ShowPackageContents = Store.ToInt(r["ShowPackageContents"]) != 0;
            ExtendedStyle = Store.Str(r["PDATA"]);
            IsLocked = Store.ToInt(r["Locked"]) != 0;
            Swimlanes = Store.Str(r["Swimlanes"]);
            StyleEx = Store.Str(r["StyleEx"]);
        }

        // A new diagram, written by Update. A type "Technology::Name" is a diagram type of a profile.
        internal Diagram(Repository repo, string name, string type, int packageId, int parentId)
        {
            this.repo = repo;
            Name = name;
            PackageID = packageId;
            ParentID = parentId;
            Type = type ?? "";
            Orientation = "P";
            Scale = 100;
            ShowPackageContents = true;
            Version = "1.0";
            Author = Environment.UserName;
            StyleEx = "";
            if (Type.Contains("::"))
            {
                MetaType = Type;
                Type = "Logical";
            }
        }

        public int DiagramID { get { return id; } }
        public string DiagramGUID { get { return guid; } }
        public int PackageID { get; set; }
        public int ParentID { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Author { get; set; }
        public int ShowDetails { get; set; }
        public string Notes { get; set; }
        public string Orientation { get; set; }
        public int Scale { get; set; }
        public bool ShowPackageContents { get; set; }
        public string ExtendedStyle { get; set; }
        public bool IsLocked { get; set; }
        public string Swimlanes { get; set; }
        public string StyleEx { get; set; }

        // The profile diagram type, kept in StyleEx as "MDGDgm=Technology::Name;".
        public string MetaType
        {
            get { return Store.GetKey(StyleEx, "MDGDgm") ?? Type; }
            set { StyleEx = Store.SetKey(StyleEx, "MDGDgm", string.IsNullOrEmpty(value) ? null : value); }
        }

        public string Stereotype
        {
            get { return stereoList != null ? Element.FirstBare(stereoList) : stereotype; }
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

        /// <summary>
        /// Always returns true and never records an error, unlike the library, whose Update can
        /// return false to report a failure.
        /// </summary>
        public bool Update()
        {
            var db = repo.Db;
            if (id == 0)
            {
                guid = Store.NewGuid();
                id = db.Insert("INSERT INTO t_diagram (Name, ea_guid) VALUES (@p0, @p1)", Name, guid);
            }
            if (stereoList != null)
            {
                stereotype = db.WriteStereos(guid, "diagram property", stereoList);
                stereoList = null;
            }
            db.Exec(@"UPDATE t_diagram SET Package_ID=@p1, ParentID=@p2, Diagram_Type=@p3, Name=@p4, Version=@p5, Author=@p6, ShowDetails=@p7,
                Notes=@p8, Stereotype=@p9, Orientation=@p10, Scale=@p11, ShowPackageContents=@p12, PDATA=@p13,
                Locked=@p14, Swimlanes=@p15, StyleEx=@p16 WHERE Diagram_ID=@p0",
                id, PackageID, ParentID, Type, Name, Version, Author, ShowDetails, Notes, stereotype, Orientation, Scale,
                ShowPackageContents ? 1 : 0, ExtendedStyle, IsLocked ? 1 : 0, Swimlanes, StyleEx);
            repo.SyncLinks(id);
            return true;
        }

        public Collection DiagramObjects
        {
            get
            {
                return new Collection(
                    () => repo.Db.Query("SELECT * FROM t_diagramobjects WHERE Diagram_ID=@p0 ORDER BY Instance_ID", id).Rows.Cast<DataRow>().Select(r => (object)new DiagramObject(repo, r)),
                    (position, type) => new DiagramObject(repo, id, position));
            }
        }

        public Collection DiagramLinks
        {
            get
            {
                return new Collection(
                    () => repo.Db.Query("SELECT * FROM t_diagramlinks WHERE DiagramID=@p0 ORDER BY Instance_ID", id).Rows.Cast<DataRow>().Select(r => (object)new DiagramLink(repo, r)),
                    (name, type) => new DiagramLink(repo, id));
            }
        }

        /// <summary>The diagram objects of the selected elements, when this diagram is the current one.</summary>
        public Collection SelectedObjects
        {
            get
            {
                var selected = repo.CurrentDiagramID == id ? repo.SelectedElementIDs().ToList() : new System.Collections.Generic.List<int>();
                return new Collection(() => repo.Db.Query("SELECT * FROM t_diagramobjects WHERE Diagram_ID=@p0 ORDER BY Instance_ID", id).Rows.Cast<DataRow>()
                    .Where(r => selected.Contains(Store.ToInt(r["Object_ID"]))).Select(r => (object)new DiagramObject(repo, r)));
            }
        }

        private Connector selectedConnector;
        public Connector SelectedConnector
        {
            get { return selectedConnector; }
            // Setting only stores the connector and prints it; nothing is selected on a diagram,
            // unlike the library, which selects the connector on the open diagram.
            set
            {
                selectedConnector = value;
                Console.WriteLine("[EA] SelectedConnector(" + DiagramID + ") = " + (value == null ? "none" : value.ConnectorID.ToString(CultureInfo.InvariantCulture)));
            }
        }

        // Selects the element on the open diagram; true when the element is shown on it.
        public bool FindElementInDiagram(int ElementID)
        {
            // Nothing is selected on a diagram here: the objects are only counted and the result
            // printed, unlike the library, which selects the element.
            bool found = Store.ToInt(repo.Db.Scalar("SELECT count(*) FROM t_diagramobjects WHERE Diagram_ID=@p0 AND Object_ID=@p1", id, ElementID)) > 0;
            Console.WriteLine("[EA] FindElementInDiagram(" + DiagramID + ", " + ElementID + ") -> " + found);
            return found;
        }

        public DiagramObject GetDiagramObjectByID(int nID, string DUID)
        {
            // DUID is ignored, unlike the library, which can find an object by it. This returns
            // the element's first object by Instance_ID, or null when the element is not on this
            // diagram.
            var r = repo.Db.Row("SELECT * FROM t_diagramobjects WHERE Diagram_ID=@p0 AND Object_ID=@p1 ORDER BY Instance_ID", id, nID);
            return r == null ? null : new DiagramObject(repo, r);
        }

        void IStored.DeleteStored() { if (id != 0) repo.DeleteDiagram(id); }
        string IStored.StoredName { get { return Name; } }
    }

    public class DiagramObject : IStored
    {
        private readonly Repository repo;
        private int instanceId;

        internal DiagramObject(Repository repo, DataRow r)
        {
            this.repo = repo;
            instanceId = Store.ToInt(r["Instance_ID"]);
            DiagramID = Store.ToInt(r["Diagram_ID"]);
            ElementID = Store.ToInt(r["Object_ID"]);
            top = Store.ToInt(r["RectTop"]);
            left = Store.ToInt(r["RectLeft"]);
            right = Store.ToInt(r["RectRight"]);
            bottom = Store.ToInt(r["RectBottom"]);
            Sequence = Store.ToInt(r["Sequence"]);
            Style = Store.Str(r["ObjectStyle"]);
        }

        // A new object from a position "l=10;r=110;t=-20;b=-80;" (y grows downwards as negative values).
        internal DiagramObject(Repository repo, int diagramId, string position)
        {
            this.repo = repo;
            DiagramID = diagramId;
            left = Store.ToInt(Store.GetKey(position, "l"));
            right = Store.ToInt(Store.GetKey(position, "r"));
            top = -Math.Abs(Store.ToInt(Store.GetKey(position, "t")));
            bottom = -Math.Abs(Store.ToInt(Store.GetKey(position, "b")));
            Style = "";
        }

        public int DiagramID { get; set; }
        public int ElementID { get; set; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int Sequence { get; set; }
        public string Style { get; set; }

        private int StyleInt(string key, int none)
        {
            string v = Store.GetKey(Style, key);
            return v == null ? none : Store.ToInt(v);
        }

        public int BackgroundColor
        {
            get { return StyleInt("BCol", -1); }
            set { Style = Store.SetKey(Style, "BCol", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public int FontColor
        {
            get { return StyleInt("BFol", -1); }
            set { Style = Store.SetKey(Style, "BFol", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public int BorderColor
        {
            get { return StyleInt("LCol", -1); }
            set { Style = Store.SetKey(Style, "LCol", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public int fontSize
        {
            get { return StyleInt("fontsz", 0); }
            set { Style = Store.SetKey(Style, "fontsz", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool Update()
        {
            var db = repo.Db;
            if (instanceId == 0)
                instanceId = db.Insert("INSERT INTO t_diagramobjects (Diagram_ID, Object_ID) VALUES (@p0, @p1)", DiagramID, ElementID);
            db.Exec(@"UPDATE t_diagramobjects SET Diagram_ID=@p1, Object_ID=@p2, RectTop=@p3, RectLeft=@p4, RectRight=@p5, RectBottom=@p6,
                Sequence=@p7, ObjectStyle=@p8 WHERE Instance_ID=@p0",
                instanceId, DiagramID, ElementID, top, left, right, bottom, Sequence, Style);
            repo.SyncLinks(DiagramID);
            return true;
        }

        void IStored.DeleteStored()
        {
            if (instanceId == 0) return;
            repo.Db.Exec("DELETE FROM t_diagramobjects WHERE Instance_ID=@p0", instanceId);
            repo.SyncLinks(DiagramID);
        }

        string IStored.StoredName { get { return null; } }
    }

    public class DiagramLink : IStored
    {
        private readonly Repository repo;
        private int instanceId;
        private readonly int diagramId;
        private readonly string geometry, style;

        internal DiagramLink(Repository repo, DataRow r)
        {
            this.repo = repo;
            instanceId = Store.ToInt(r["Instance_ID"]);
            diagramId = Store.ToInt(r["DiagramID"]);
            ConnectorID = Store.ToInt(r["ConnectorID"]);
            IsHidden = Store.ToInt(r["Hidden"]) != 0;
            geometry = Store.Str(r["Geometry"]);
            style = Store.Str(r["Style"]);
        }

        internal DiagramLink(Repository repo, int diagramId)
        {
            this.repo = repo;
            this.diagramId = diagramId;
        }

        public int ConnectorID { get; set; }
        public bool IsHidden { get; set; }

        public bool Update()
        {
            var db = repo.Db;
            if (instanceId == 0)
                instanceId = db.Insert("INSERT INTO t_diagramlinks (DiagramID, ConnectorID) VALUES (@p0, @p1)", diagramId, ConnectorID);
            db.Exec("UPDATE t_diagramlinks SET ConnectorID=@p1, Hidden=@p2, Geometry=@p3, Style=@p4 WHERE Instance_ID=@p0",
                instanceId, ConnectorID, IsHidden ? 1 : 0, geometry, style);
            return true;
        }

        void IStored.DeleteStored() { if (instanceId != 0) repo.Db.Exec("DELETE FROM t_diagramlinks WHERE Instance_ID=@p0", instanceId); }
        string IStored.StoredName { get { return null; } }
    }
}
