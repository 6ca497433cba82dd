// Stand-in for the host modelling tool's COM interop (namespace EA).
// The host program side: App, Project, the selection (EASelection, EAContext), event properties and enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace EA
{
    public enum ObjectType
    {
        otNone = 0,
        otElement,
        otPackage,
        otDiagram,
        otConnector,
        otText
    }

    public enum ConstLayoutStyles
    {
        lsCrossReduceAggressive = 1
    }

    /// <summary>The running host program.</summary>
    public class App
    {
        public Repository Repository { get; set; } = new Repository();
        public bool Visible { get; set; } = true;
    }

    /// <summary>Project-wide operations of a repository.</summary>
    public class Project
    {
        private readonly Repository repo;
        internal Project(Repository repo) { this.repo = repo; }

        /// <summary>Imports the XMI 1.1 (a file path or the XMI text itself) into the package (see Xmi); "" when done.</summary>
        public string ImportPackageXMI(string PackageGUID, string Filename, int ImportDiagrams, int StripGUID)
        {
            string error = Xmi.Import(repo, PackageGUID, Filename, StripGUID == 0);
            Console.WriteLine("[EA] ImportPackageXMI(" + PackageGUID + ")" + (error.Length == 0 ? "" : ": " + error));
            return error;
        }

        public bool ReloadProject()
        {
            Console.WriteLine("[EA] ReloadProject()");
            return true;
        }

        /// <summary>Stores a baseline of the package (its rows as XML) in t_document.</summary>
        public bool CreateBaseline(string PackageGUID, string Version, string Notes)
        {
            var p = repo.GetPackageByGuid(PackageGUID);
            if (p == null) return false;
            string xml = repo.SQLQuery("SELECT Object_ID, Name, Object_Type, Stereotype, ea_guid FROM t_object WHERE Package_ID=" + p.PackageID);
            repo.Db.Exec("INSERT INTO t_document (DocID, DocName, ElementID, ElementType, DocType, BinContent, IsActive, Sequence) VALUES (@p0,@p1,@p2,'Baseline','Baseline',@p3,1,0)",
                Store.NewGuid(), Version + (string.IsNullOrEmpty(Notes) ? "" : " - " + Notes), PackageGUID, Encoding.UTF8.GetBytes(xml));
            Console.WriteLine("[EA] CreateBaseline(" + p.Name + ", " + Version + ")");
            return true;
        }

        /// <summary>Lays the diagram's objects out on a grid, keeping their sizes.</summary>
        public bool LayoutDiagramEx(string DiagramGUID, int LayoutStyle, int Iterations, int LayerSpacing, int ColumnSpacing, bool SaveToDiagram)
        {
            Diagram d = repo.GetDiagramByGuid(DiagramGUID);
            if (d == null) return false;
            var objects = d.DiagramObjects.Cast<DiagramObject>().ToList();
            int perRow = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(objects.Count)));
            int x = ColumnSpacing, y = -LayerSpacing, rowHeight = 0, i = 0;
            foreach (var o in objects)
            {
                int w = Math.Max(o.right - o.left, 90), h = Math.Max(o.top - o.bottom, 60);
                o.left = x; o.right = x + w; o.top = y; o.bottom = y - h;
                if (SaveToDiagram) o.Update();
                x += w + ColumnSpacing;
                rowHeight = Math.Max(rowHeight, h);
                if (++i % perRow == 0) { x = ColumnSpacing; y -= rowHeight + LayerSpacing; rowHeight = 0; }
            }
            Console.WriteLine("[EA] LayoutDiagramEx(" + d.Name + ")");
            return true;
        }
    }

    public class EASelection
    {
        internal EASelection(Collection list) { List = list; }
        public Collection List { get; private set; }
    }

    /// <summary>One selected item. For a package, ElementID is the package ID.</summary>
    public class EAContext
    {
        internal EAContext(object item)
        {
            ContextType = Repository.TypeOf(item);
            switch (item)
            {
                case Element e: ElementID = e.ElementID; ElementGUID = e.ElementGUID; Name = e.Name; break;
                case Package p: ElementID = p.PackageID; ElementGUID = p.PackageGUID; Name = p.Name; break;
                case Diagram d: ElementID = d.DiagramID; ElementGUID = d.DiagramGUID; Name = d.Name; break;
                case Connector c: ElementID = c.ConnectorID; ElementGUID = ""; Name = c.Name; break;
            }
        }

        public ObjectType ContextType { get; private set; }
        public int ElementID { get; private set; }
        public string ElementGUID { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>The properties the host passes with an event (built by the host program).</summary>
    public class EventProperties : IEnumerable
    {
        private readonly List<EventProperty> items = new List<EventProperty>();

        public EventProperties(params EventProperty[] properties) { items.AddRange(properties); }

        /// <summary>A property by name or by index; null when there is none.</summary>
        public EventProperty Get(object Index)
        {
            if (Index is string s) return items.FirstOrDefault(p => p.Name == s);
            int i = Convert.ToInt32(Index);
            return i >= 0 && i < items.Count ? items[i] : null;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class EventProperty
    {
        public EventProperty(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public dynamic Value { get; private set; }
    }
}
