// Stand-in for the host modelling tool's COM interop (namespace EA).
// Store: the SQLite connection behind a Repository, and the small helpers the object classes share.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;

namespace EA
{
    internal sealed class Store : IDisposable
    {
        internal readonly SQLiteConnection Conn;

        internal Store(string path)
        {
            bool isNew = !File.Exists(path) || new FileInfo(path).Length == 0;
            Conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path }.ConnectionString);
            Conn.Open();
            RegisterFunctions();
            if (isNew || Scalar("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='t_object'").ToString() == "0")
            {
                using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("EA.Schema.sql"))
                using (var r = new StreamReader(s))
                    Exec(r.ReadToEnd());
            }
        }

        // SQL functions the project's queries call that SQLite does not have.
        private void RegisterFunctions()
        {
            Bind("lcase", 1, a => a[0] == null || a[0] is DBNull ? null : Convert.ToString(a[0], CultureInfo.InvariantCulture).ToLowerInvariant());
            Bind("ucase", 1, a => a[0] == null || a[0] is DBNull ? null : Convert.ToString(a[0], CultureInfo.InvariantCulture).ToUpperInvariant());
        }

        // Select items in SQL Server's form "alias = IsNull(a, b)", which the host runs on such a
        // repository, read by SQLite as "ifnull(a, b) AS alias".
        internal static string FromTSql(string sql)
        {
            var item = new System.Text.RegularExpressions.Regex(@"(?<=(,|\bselect)\s*)(\w+)\s*=\s*IsNull\s*\(", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            for (var m = item.Match(sql); m.Success; m = item.Match(sql))
            {
                int i = m.Index + m.Length, depth = 1;
                for (bool quoted = false; i < sql.Length && depth > 0; i++)
                    if (sql[i] == '\'') quoted = !quoted;
                    else if (!quoted) depth += sql[i] == '(' ? 1 : sql[i] == ')' ? -1 : 0;
                sql = sql.Substring(0, m.Index) + "ifnull(" + sql.Substring(m.Index + m.Length, i - m.Index - m.Length) + " AS " + m.Groups[2].Value + sql.Substring(i);
            }
            return sql;
        }

        private void Bind(string name, int argc, Func<object[], object> f)
        {
            var attr = new SQLiteFunctionAttribute(name, argc, FunctionType.Scalar);
            Conn.BindFunction(attr, new Fn(f));
        }

        private sealed class Fn : SQLiteFunction
        {
            private readonly Func<object[], object> f;
            internal Fn(Func<object[], object> f) { this.f = f; }
            public override object Invoke(object[] args) { return f(args); }
        }

        private SQLiteCommand Cmd(string sql, object[] args)
        {
            var c = new SQLiteCommand(sql, Conn);
            for (int i = 0; i < args.Length; i++)
                c.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return c;
        }

        internal DataTable Query(string sql, params object[] args)
        {
            using (var c = Cmd(sql, args))
            using (var r = c.ExecuteReader())
            {
                var t = new DataTable();
                for (int i = 0; i < r.FieldCount; i++)
                {
                    string n = r.GetName(i), u = n;
                    for (int k = 2; t.Columns.Contains(u); k++) u = n + "_" + k;
                    t.Columns.Add(u, typeof(object));
                }
                while (r.Read())
                {
                    var vals = new object[r.FieldCount];
                    for (int i = 0; i < r.FieldCount; i++) vals[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                    t.Rows.Add(vals);
                }
                return t;
            }
        }

        internal DataRow Row(string sql, params object[] args)
        {
            var t = Query(sql, args);
            return t.Rows.Count > 0 ? t.Rows[0] : null;
        }

        internal List<int> Ids(string sql, params object[] args)
        {
            var l = new List<int>();
            foreach (DataRow r in Query(sql, args).Rows) l.Add(ToInt(r[0]));
            return l;
        }

        internal object Scalar(string sql, params object[] args)
        {
            using (var c = Cmd(sql, args)) return c.ExecuteScalar();
        }

        internal int Exec(string sql, params object[] args)
        {
            using (var c = Cmd(sql, args)) return c.ExecuteNonQuery();
        }

        internal int Insert(string sql, params object[] args)
        {
            Exec(sql, args);
            return Convert.ToInt32(Scalar("SELECT last_insert_rowid()"));
        }

        public void Dispose() { Conn.Dispose(); }

        // ---- value helpers ----
        internal static string NewGuid() { return "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}"; }
        internal static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        internal static string Date(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        internal static string Str(object o)
        {
            if (o == null || o is DBNull) return "";
            if (o is byte[] b) return Convert.ToBase64String(b);
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        internal static int ToInt(object o)
        {
            if (o == null || o is DBNull) return 0;
            if (o is string s) { int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v); return v; }
            return Convert.ToInt32(o, CultureInfo.InvariantCulture);
        }

        internal static DateTime ToDate(object o)
        {
            if (o == null || o is DBNull) return DateTime.MinValue;
            if (o is DateTime d) return d;
            DateTime.TryParse(Str(o), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime v);
            return v;
        }

        // "key=value;key=value;" strings (ObjectStyle, StyleEx, positions).
        internal static string GetKey(string s, string key)
        {
            foreach (var part in (s ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    return part.Substring(eq + 1);
            }
            return null;
        }

        internal static string SetKey(string s, string key, string value)
        {
            var parts = new List<string>();
            bool done = false;
            foreach (var part in (s ?? "").Split(';'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    if (value != null) parts.Add(key + "=" + value);
                    done = true;
                }
                else parts.Add(part);
            }
            if (!done && value != null) parts.Add(key + "=" + value);
            return parts.Count == 0 ? "" : string.Join(";", parts) + ";";
        }

        // The "Stereotypes" cross reference of an item: "@STEREO;Name=X;FQName=P::X;@ENDSTEREO;".
        internal string StereoXref(string guid)
        {
            return Str(Scalar("SELECT Description FROM t_xref WHERE Client=@p0 AND Name='Stereotypes'", guid));
        }

        // The stereotype list (fully qualified names kept in t_xref) of an item, or the plain stereotype.
        internal string StereotypeEx(string guid, string stereotype)
        {
            var l = ParseStereos(guid == null ? "" : StereoXref(guid));
            return l.Count > 0 ? string.Join(",", l.Select(s => s[0])) : stereotype;
        }

        internal string FQStereotype(string guid, string stereotype)
        {
            var l = ParseStereos(guid == null ? "" : StereoXref(guid));
            return l.Count > 0 ? l[0][1] : stereotype;
        }

        internal static List<string[]> ParseStereos(string desc)
        {
            var l = new List<string[]>();
            foreach (var block in (desc ?? "").Split(new[] { "@STEREO;" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = GetKey(block, "Name");
                if (name == null) continue;
                l.Add(new[] { name, GetKey(block, "FQName") ?? name });
            }
            return l;
        }

        // Writes the stereotype list (names, each bare or "Profile::Name") of an item; returns the first bare name.
        internal string WriteStereos(string guid, string kind, string list)
        {
            Exec("DELETE FROM t_xref WHERE Client=@p0 AND Name='Stereotypes'", guid);
            string first = "", desc = "";
            bool qualified = false;
            foreach (var raw in (list ?? "").Split(','))
            {
                string fq = raw.Trim();
                if (fq.Length == 0) continue;
                int sep = fq.LastIndexOf("::", StringComparison.Ordinal);
                string bare = sep >= 0 ? fq.Substring(sep + 2) : fq;
                if (sep >= 0) qualified = true;
                if (first.Length == 0) first = bare;
                desc += "@STEREO;Name=" + bare + ";FQName=" + fq + ";@ENDSTEREO;";
            }
            if (qualified || list != null && list.Contains(","))
                Exec("INSERT INTO t_xref (XrefID, Name, Type, Visibility, Partition, Description, Client, Supplier) VALUES (@p0,'Stereotypes',@p1,'Public','0',@p2,@p3,'<none>')",
                    NewGuid(), kind, desc, guid);
            return first;
        }
    }
}
