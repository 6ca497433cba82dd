// Stand-in for the host modelling tool's COM interop (namespace EA).
// Connector: a row of t_connector; its alias sits in StyleEx ("alias=...;"), its conveyed items in t_xref.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EA
{
    public class Connector : IStored
    {
        private readonly Repository repo;
        private int id;
        private string guid;
        private string stereotype;
        private string stereoList;
        private string styleEx;
        /// <summary>
        /// In EA, Direction and Notes are public properties of Connector; here they are internal
        /// fields, so code outside this assembly cannot read or set them.
        /// </summary>
        internal string Direction, Notes;

        internal Connector(Repository repo, DataRow r)
        {
            this.repo = repo;
            id = Store.ToInt(r["Connector_ID"]);
            guid = Store.Str(r["ea_guid"]);
            Name = Store.Str(r["Name"]);
            Type = Store.Str(r["Connector_Type"]);
            ClientID = Store.ToInt(r["Start_Object_ID"]);
            SupplierID = Store.ToInt(r["End_Object_ID"]);
            stereotype = Store.Str(r["Stereotype"]);
            styleEx = Store.Str(r["StyleEx"]);
            Direction = Store.Str(r["Direction"]);
            Notes = Store.Str(r["Notes"]);
            ClientEnd = new ConnectorEnd { Role = Store.Str(r["SourceRole"]) };
            SupplierEnd = new ConnectorEnd { Role = Store.Str(r["DestRole"]) };
        }

        // A new connector from the given element, written by Update once SupplierID is set.
        // A type "Technology::Name" is a connector stereotype of a profile.
        internal Connector(Repository repo, string name, string type, int clientId)
        {
            this.repo = repo;
            Name = name;
            Type = type ?? "";
            if (Type.Contains("::")) { stereoList = Type; Type = "Association"; }
            ClientID = clientId;
            Direction = "Source -> Destination";
            styleEx = "";
            ClientEnd = new ConnectorEnd { Role = "" };
            SupplierEnd = new ConnectorEnd { Role = "" };
        }

        public int ConnectorID { get { return id; } }
        public string Name { get; set; }
        public string Type { get; set; }
        public int ClientID { get; set; }
        public int SupplierID { get; set; }
        public ConnectorEnd ClientEnd { get; private set; }
        public ConnectorEnd SupplierEnd { get; private set; }

        public string Alias
        {
            get { return Store.GetKey(styleEx, "alias") ?? ""; }
            set { styleEx = Store.SetKey(styleEx, "alias", string.IsNullOrEmpty(value) ? null : value); }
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

        public string FQStereotype
        {
            get
            {
                if (stereoList != null) return stereoList.Split(',')[0].Trim();
                return repo.Db.FQStereotype(guid, stereotype);
            }
        }

        public bool Update()
        {
            var db = repo.Db;
            if (id == 0)
            {
                if (db.Row("SELECT Object_ID FROM t_object WHERE Object_ID=@p0", SupplierID) == null)
                    throw new InvalidOperationException("Connector.Update: SupplierID " + SupplierID + " is not an element");
                guid = Store.NewGuid();
                id = db.Insert("INSERT INTO t_connector (Name, ea_guid) VALUES (@p0, @p1)", Name, guid);
            }
            if (stereoList != null)
            {
                stereotype = db.WriteStereos(guid, "connector property", stereoList);
                stereoList = null;
            }
            db.Exec(@"UPDATE t_connector SET Name=@p1, Direction=@p2, Notes=@p3, Connector_Type=@p4, SourceRole=@p5, DestRole=@p6,
                Start_Object_ID=@p7, End_Object_ID=@p8, Stereotype=@p9, StyleEx=@p10 WHERE Connector_ID=@p0",
                id, Name, Direction, Notes, Type, ClientEnd.Role, SupplierEnd.Role, ClientID, SupplierID, stereotype, styleEx);
            foreach (int d in db.Ids("SELECT DISTINCT Diagram_ID FROM t_diagramobjects WHERE Object_ID=@p0 OR Object_ID=@p1 UNION SELECT DiagramID FROM t_diagramlinks WHERE ConnectorID=@p2", ClientID, SupplierID, id))
                repo.SyncLinks(d);
            return true;
        }

        // Items conveyed by the connector: element GUIDs in the t_xref row (Behavior 'conveyed') of the connector.
        public Collection ConveyedItems
        {
            get
            {
                return new Collection(
                    () => Conveyed().Select(g => (object)repo.GetElementByGuid(g)).Where(e => e != null),
                    (elementGuid, unused) =>
                    {
                        var l = Conveyed();
                        if (!l.Contains(elementGuid)) l.Add(elementGuid);
                        WriteConveyed(l);
                        return repo.GetElementByGuid(elementGuid);
                    },
                    o =>
                    {
                        var l = Conveyed();
                        l.Remove(((Element)o).ElementGUID);
                        WriteConveyed(l);
                    });
            }
        }

        private List<string> Conveyed()
        {
            string d = Store.Str(repo.Db.Scalar("SELECT Description FROM t_xref WHERE Client=@p0 AND Behavior='conveyed'", guid));
            return d.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        private void WriteConveyed(List<string> guids)
        {
            if (id == 0) throw new InvalidOperationException("Connector.ConveyedItems: call Update first");
            repo.Db.Exec("DELETE FROM t_xref WHERE Client=@p0 AND Behavior='conveyed'", guid);
            if (guids.Count > 0)
                repo.Db.Exec("INSERT INTO t_xref (XrefID, Name, Type, Visibility, Behavior, Partition, Description, Client, Supplier) VALUES (@p0,'MOFProps','connector property','Public','conveyed','0',@p1,@p2,'<none>')",
                    Store.NewGuid(), string.Join(",", guids), guid);
        }

        void IStored.DeleteStored() { if (id != 0) repo.DeleteConnector(id); }
        string IStored.StoredName { get { return Name; } }
    }

    /// <summary>
    /// EA's ConnectorEnd has many more properties, such as Cardinality and Navigable; this stub
    /// keeps only Role.
    /// </summary>
    public class ConnectorEnd
    {
        internal ConnectorEnd() { }
        public string Role { get; set; }
    }
}
