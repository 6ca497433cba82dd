// Stand-in for the host modelling tool's COM interop (namespace EA).
// Small model items: TaggedValue (t_objectproperties), Attribute (t_attribute), CustomProperty,
// Stereotype (t_stereotypes) and PropertyType (t_propertytypes).
using System;
using System.Data;

namespace EA
{
    public class TaggedValue : IStored
    {
        private readonly Repository repo;
        private int id;
        private readonly int elementId;
        private string guid;

        internal TaggedValue(Repository repo, DataRow r)
        {
            this.repo = repo;
            id = Store.ToInt(r["PropertyID"]);
            elementId = Store.ToInt(r["Object_ID"]);
            guid = Store.Str(r["ea_guid"]);
            Name = Store.Str(r["Property"]);
            Value = Store.Str(r["Value"]);
            Notes = Store.Str(r["Notes"]);
        }

        internal TaggedValue(Repository repo, int elementId, string name, string value)
        {
            this.repo = repo;
            this.elementId = elementId;
            Name = name;
            Value = value ?? "";
            Notes = "";
        }

        public string Name { get; set; }
        public string Value { get; set; }
        public string Notes { get; set; }

        /// <summary>
        /// Always returns true, unlike the library, whose Update can return false to report a
        /// failure.
        /// </summary>
        public bool Update()
        {
            var db = repo.Db;
            if (id == 0)
            {
                guid = Store.NewGuid();
                id = db.Insert("INSERT INTO t_objectproperties (Object_ID, ea_guid) VALUES (@p0, @p1)", elementId, guid);
            }
            db.Exec("UPDATE t_objectproperties SET Property=@p1, Value=@p2, Notes=@p3 WHERE PropertyID=@p0", id, Name, Value, Notes);
            return true;
        }

        void IStored.DeleteStored() { if (id != 0) repo.Db.Exec("DELETE FROM t_objectproperties WHERE PropertyID=@p0", id); }
        string IStored.StoredName { get { return Name; } }
    }

    public class Attribute : IStored
    {
        private readonly Repository repo;
        private int id;
        private readonly int elementId;
        private string guid, type;
        private int pos;
        private string lastError = "";

        internal Attribute(Repository repo, DataRow r)
        {
            this.repo = repo;
            id = Store.ToInt(r["ID"]);
            elementId = Store.ToInt(r["Object_ID"]);
            guid = Store.Str(r["ea_guid"]);
            Name = Store.Str(r["Name"]);
            Notes = Store.Str(r["Notes"]);
            Default = Store.Str(r["Default"]);
            type = Store.Str(r["Type"]);
            pos = Store.ToInt(r["Pos"]);
        }

        internal Attribute(Repository repo, int elementId, string name, string type)
        {
            this.repo = repo;
            this.elementId = elementId;
            Name = name;
            this.type = type ?? "";
            Notes = "";
            Default = "";
        }

        public int AttributeID { get { return id; } }
        public string Name { get; set; }
        public string Notes { get; set; }
        public string Default { get; set; }

        public string GetLastError() { return lastError; }

        public bool Update()
        {
            try
            {
                var db = repo.Db;
                if (string.IsNullOrEmpty(Name)) { lastError = "The attribute has no name"; return false; }
                if (id == 0)
                {
                    guid = Store.NewGuid();
                    pos = Store.ToInt(db.Scalar("SELECT count(*) FROM t_attribute WHERE Object_ID=@p0", elementId));
                    id = db.Insert("INSERT INTO t_attribute (Object_ID, ea_guid, Pos) VALUES (@p0, @p1, @p2)", elementId, guid, pos);
                }
                db.Exec("UPDATE t_attribute SET Name=@p1, Type=@p2, Notes=@p3, \"Default\"=@p4 WHERE ID=@p0", id, Name, type, Notes, Default);
                lastError = "";
                return true;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                return false;
            }
        }

        void IStored.DeleteStored() { if (id != 0) repo.Db.Exec("DELETE FROM t_attribute WHERE ID=@p0", id); }
        string IStored.StoredName { get { return Name; } }
    }

    public class CustomProperty : IStored
    {
        internal CustomProperty(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        public string Value { get; set; }
        void IStored.DeleteStored() { }
        string IStored.StoredName { get { return Name; } }
    }

    public class Stereotype : IStored
    {
        private readonly Repository repo;
        private readonly long rowId;

        internal Stereotype(Repository repo, DataRow r)
        {
            this.repo = repo;
            rowId = Convert.ToInt64(r["Row_ID"]);
            Name = Store.Str(r["Stereotype"]);
        }

        public string Name { get; private set; }

        void IStored.DeleteStored() { if (rowId != 0) repo.Db.Exec("DELETE FROM t_stereotypes WHERE rowid=@p0", rowId); }
        string IStored.StoredName { get { return Name; } }
    }

    public class PropertyType : IStored
    {
        private readonly Repository repo;
        private readonly long rowId;

        internal PropertyType(Repository repo, DataRow r)
        {
            this.repo = repo;
            rowId = Convert.ToInt64(r["Row_ID"]);
            Tag = Store.Str(r["Property"]);
            Detail = Store.Str(r["Notes"]);
        }

        public string Tag { get; private set; }
        public string Detail { get; private set; }

        void IStored.DeleteStored() { if (rowId != 0) repo.Db.Exec("DELETE FROM t_propertytypes WHERE rowid=@p0", rowId); }
        string IStored.StoredName { get { return Tag; } }
    }
}
