// Stand-in for the host modelling tool's COM interop (namespace EA).
// Package: a row of t_package; a package below a root model also has its element row in t_object
// (Object_Type 'Package', PDATA1 = the package ID, same ea_guid).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace EA
{
    public class Package : IStored
    {
        private readonly Repository repo;
        private int id;
        private string guid;

        internal Package(Repository repo, DataRow r)
        {
            this.repo = repo;
            id = Store.ToInt(r["Package_ID"]);
            guid = Store.Str(r["ea_guid"]);
            Name = Store.Str(r["Name"]);
            ParentID = Store.ToInt(r["Parent_ID"]);
            Notes = Store.Str(r["Notes"]);
        }

        // A new package, written by Update.
        internal Package(Repository repo, string name, int parentId)
        {
            this.repo = repo;
            Name = name;
            ParentID = parentId;
        }

        public int PackageID { get { return id; } }
        public string PackageGUID { get { return guid; } }
        public string Name { get; set; }
        public int ParentID { get; set; }
        internal string Notes { get; set; }

        // The GUID a new package is written with (an XMI import keeping the file's GUIDs); a new one when null.
        internal string ImportGuid { set { if (id == 0) guid = value; } }

        private string IdText { get { return id.ToString(CultureInfo.InvariantCulture); } }

        /// <summary>The package's element (null for a root model, which has none).</summary>
        public Element Element
        {
            get
            {
                if (id == 0) return null;
                var r = repo.Db.Row("SELECT * FROM t_object WHERE Object_Type='Package' AND PDATA1=@p0", IdText);
                return r == null ? null : new Element(repo, r);
            }
        }

        /// <summary>
        /// Update always returns true in this stub, and a failing statement throws; the host's
        /// Update instead returns false and leaves the message for GetLastError.
        /// </summary>
        public bool Update()
        {
            var db = repo.Db;
            string now = Store.Now();
            if (id == 0)
            {
                if (string.IsNullOrEmpty(guid)) guid = Store.NewGuid();
                id = db.Insert("INSERT INTO t_package (Name, Parent_ID, Notes, ea_guid) VALUES (@p0,@p1,@p2,@p3)",
                    Name, ParentID, Notes, guid);
            }
            else
            {
                db.Exec("UPDATE t_package SET Name=@p1, Parent_ID=@p2, Notes=@p3 WHERE Package_ID=@p0", id, Name, ParentID, Notes);
            }
            if (ParentID != 0)
            {
                int n = db.Exec("UPDATE t_object SET Name=@p1, Package_ID=@p2, ModifiedDate=@p3 WHERE Object_Type='Package' AND PDATA1=@p0", IdText, Name, ParentID, now);
                if (n == 0)
                    db.Exec(@"INSERT INTO t_object (Object_Type, Name, Package_ID, PDATA1, ea_guid, CreatedDate, ModifiedDate, Author, Version, Status, Complexity, Phase)
                        VALUES ('Package', @p0, @p1, @p2, @p3, @p4, @p4, @p5, '1.0', 'Proposed', '1', '1.0')", Name, ParentID, IdText, guid, now, Environment.UserName);
            }
            else
            {
                db.Exec("DELETE FROM t_object WHERE Object_Type='Package' AND PDATA1=@p0", IdText);
            }
            return true;
        }

        public Collection Packages
        {
            get
            {
                return new Collection(
                    () => repo.Db.Ids("SELECT Package_ID FROM t_package WHERE Parent_ID=@p0 ORDER BY TPos, Package_ID", id).Select(i => (object)repo.GetPackageByID(i)),
                    (name, type) => new Package(repo, name, id));
            }
        }

        public Collection Elements
        {
            get
            {
                return new Collection(
                    () => repo.Db.Ids("SELECT Object_ID FROM t_object WHERE Package_ID=@p0 AND (ParentID=0 OR ParentID IS NULL) AND Object_Type<>'Package' ORDER BY TPos, Object_ID", id).Select(i => (object)repo.GetElementByID(i)),
                    (name, type) => new Element(repo, name, type, id, 0));
            }
        }

        public Collection Diagrams
        {
            get
            {
                return new Collection(
                    () => repo.Db.Ids("SELECT Diagram_ID FROM t_diagram WHERE Package_ID=@p0 AND (ParentID=0 OR ParentID IS NULL) ORDER BY Diagram_ID", id).Select(i => (object)repo.GetDiagramByID(i)),
                    (name, type) => new Diagram(repo, name, type, id, 0));
            }
        }

        /// <summary>The connectors of the package's element.</summary>
        public Collection Connectors
        {
            get
            {
                var e = Element;
                return e == null ? Collection.Of(new object[0]) : e.Connectors;
            }
        }

        // A copy of the package with all it holds, beside the original (same parent).
        public Package Clone()
        {
            var map = new Dictionary<int, int>();
            var diagrams = new List<int[]>();
            var copy = ClonePackage(id, ParentID, Name, map, diagrams);
            var db = repo.Db;
            foreach (var d in diagrams)
            {
                foreach (DataRow r in db.Query("SELECT * FROM t_diagramobjects WHERE Diagram_ID=@p0", d[0]).Rows)
                {
                    int oid = Store.ToInt(r["Object_ID"]);
                    db.Exec("INSERT INTO t_diagramobjects (Diagram_ID, Object_ID, RectTop, RectLeft, RectRight, RectBottom, Sequence, ObjectStyle) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)",
                        d[1], map.TryGetValue(oid, out int n) ? n : oid, r["RectTop"], r["RectLeft"], r["RectRight"], r["RectBottom"], r["Sequence"], r["ObjectStyle"]);
                }
            }
            foreach (DataRow r in db.Query("SELECT * FROM t_connector").Rows)
            {
                int s = Store.ToInt(r["Start_Object_ID"]), e = Store.ToInt(r["End_Object_ID"]);
                if (!map.ContainsKey(s) || !map.ContainsKey(e)) continue;
                db.Exec(@"INSERT INTO t_connector (Name, Direction, Notes, Connector_Type, SourceRole, DestRole, Start_Object_ID, End_Object_ID, Stereotype, StyleEx, ea_guid)
                    VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10)",
                    r["Name"], r["Direction"], r["Notes"], r["Connector_Type"], r["SourceRole"], r["DestRole"], map[s], map[e], r["Stereotype"], r["StyleEx"], Store.NewGuid());
            }
            foreach (var d in diagrams) repo.SyncLinks(d[1]);
            return copy;
        }

        private Package ClonePackage(int srcId, int parentId, string name, Dictionary<int, int> map, List<int[]> diagrams)
        {
            var db = repo.Db;
            var src = repo.GetPackageByID(srcId);
            var p = new Package(repo, name, parentId) { Notes = src.Notes };
            p.Update();
            var srcElement = src.Element;
            var newElement = p.Element;
            if (srcElement != null && newElement != null)
            {
                map[srcElement.ElementID] = newElement.ElementID;
                db.Exec("UPDATE t_object SET Stereotype=@p1, Note=@p2 WHERE Object_ID=@p0", newElement.ElementID, srcElement.Stereotype, srcElement.Notes);
                CopyDetails(srcElement.ElementID, newElement.ElementID, srcElement.ElementGUID, newElement.ElementGUID);
            }
            foreach (int e in db.Ids("SELECT Object_ID FROM t_object WHERE Package_ID=@p0 AND (ParentID=0 OR ParentID IS NULL) AND Object_Type<>'Package'", srcId))
                CloneElement(e, p.PackageID, 0, map, diagrams);
            foreach (int d in db.Ids("SELECT Diagram_ID FROM t_diagram WHERE Package_ID=@p0 AND (ParentID=0 OR ParentID IS NULL)", srcId))
                diagrams.Add(new[] { d, CloneDiagramRow(d, p.PackageID, 0) });
            foreach (int sub in db.Ids("SELECT Package_ID FROM t_package WHERE Parent_ID=@p0", srcId))
                ClonePackage(sub, p.PackageID, repo.GetPackageByID(sub).Name, map, diagrams);
            return p;
        }

        private void CloneElement(int srcId, int packageId, int parentId, Dictionary<int, int> map, List<int[]> diagrams)
        {
            var db = repo.Db;
            string guid = Store.NewGuid();
            string srcGuid = Store.Str(db.Scalar("SELECT ea_guid FROM t_object WHERE Object_ID=@p0", srcId));
            int n = db.Insert(@"INSERT INTO t_object (Object_Type, Name, Alias, Author, Version, Note, Package_ID, Stereotype, NType, Complexity, CreatedDate, ModifiedDate,
                Status, Priority, Phase, PDATA1, ea_guid, ParentID, TPos, Locked)
                SELECT Object_Type, Name, Alias, Author, Version, Note, @p1, Stereotype, NType, Complexity, CreatedDate, ModifiedDate,
                Status, Priority, Phase, PDATA1, @p2, @p3, TPos, Locked FROM t_object WHERE Object_ID=@p0", srcId, packageId, guid, parentId);
            map[srcId] = n;
            CopyDetails(srcId, n, srcGuid, guid);
            foreach (int c in db.Ids("SELECT Object_ID FROM t_object WHERE ParentID=@p0", srcId)) CloneElement(c, packageId, n, map, diagrams);
            foreach (int d in db.Ids("SELECT Diagram_ID FROM t_diagram WHERE ParentID=@p0", srcId)) diagrams.Add(new[] { d, CloneDiagramRow(d, packageId, n) });
        }

        private void CopyDetails(int srcId, int newId, string srcGuid, string newGuid)
        {
            var db = repo.Db;
            foreach (DataRow r in db.Query("SELECT * FROM t_objectproperties WHERE Object_ID=@p0", srcId).Rows)
                db.Exec("INSERT INTO t_objectproperties (Object_ID, Property, Value, Notes, ea_guid) VALUES (@p0,@p1,@p2,@p3,@p4)", newId, r["Property"], r["Value"], r["Notes"], Store.NewGuid());
            foreach (DataRow r in db.Query("SELECT * FROM t_attribute WHERE Object_ID=@p0", srcId).Rows)
                db.Exec("INSERT INTO t_attribute (Object_ID, Name, Type, Notes, \"Default\", Pos, ea_guid) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6)",
                    newId, r["Name"], r["Type"], r["Notes"], r["Default"], r["Pos"], Store.NewGuid());
            CopyXrefs(srcGuid, newGuid);
        }

        private void CopyXrefs(string srcGuid, string newGuid)
        {
            repo.Db.Exec(@"INSERT INTO t_xref (XrefID, Name, Type, Visibility, Namespace, Requirement, ""Constraint"", Behavior, Partition, Description, Client, Supplier, Link)
                SELECT '{' || upper(hex(randomblob(4))) || '-' || upper(hex(randomblob(2))) || '-' || upper(hex(randomblob(2))) || '-' || upper(hex(randomblob(2))) || '-' || upper(hex(randomblob(6))) || '}',
                Name, Type, Visibility, Namespace, Requirement, ""Constraint"", Behavior, Partition, Description, @p1, Supplier, Link FROM t_xref WHERE Client=@p0", srcGuid, newGuid);
        }

        private int CloneDiagramRow(int srcId, int packageId, int parentId)
        {
            var db = repo.Db;
            string guid = Store.NewGuid();
            string srcGuid = Store.Str(db.Scalar("SELECT ea_guid FROM t_diagram WHERE Diagram_ID=@p0", srcId));
            int n = db.Insert(@"INSERT INTO t_diagram (Package_ID, ParentID, Diagram_Type, Name, Version, Author, ShowDetails, Notes, Stereotype, Orientation, Scale,
                ShowPackageContents, PDATA, Locked, ea_guid, Swimlanes, StyleEx)
                SELECT @p1, @p2, Diagram_Type, Name, Version, Author, ShowDetails, Notes, Stereotype, Orientation, Scale,
                ShowPackageContents, PDATA, Locked, @p3, Swimlanes, StyleEx FROM t_diagram WHERE Diagram_ID=@p0", srcId, packageId, parentId, guid);
            CopyXrefs(srcGuid, guid);
            return n;
        }

        void IStored.DeleteStored() { if (id != 0) repo.DeletePackage(id); }
        string IStored.StoredName { get { return Name; } }
    }
}
