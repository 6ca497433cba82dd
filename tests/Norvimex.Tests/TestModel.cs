using System;
using System.IO;

// The add-in keeps its repository in static holders (as in the host, one per process): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Norvimex.Tests
{
    /// <summary>
    /// A new model file of the host stand-in, attached to the add-in as the host's EA_Connect would
    /// attach it; deleted on Dispose.
    /// </summary>
    internal sealed class TestModel : IDisposable
    {
        internal readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "norvimex-test-" + Guid.NewGuid().ToString("N") + ".qea");
        // The host hands the add-in one repository object for its whole run and opens each model file in it;
        // classes that keep it in a static field rely on that.
        private static readonly EA.Repository HostRepository = new EA.Repository();
        internal readonly EA.Repository Repository = HostRepository;
        internal readonly EA.Package Root;
        internal readonly EA.Package Package;

        internal TestModel()
        {
            Repository.SelectedItem = null;
            Repository.SelectedItems.Clear();
            Repository.CurrentDiagramID = 0;
            Repository.EAEdition = EA.EAEditionTypes.piLite;
            Repository.OpenFile(Path);
            Root = Repository.Models.AddNew("Model", "");
            Root.Update();
            Package = Root.Packages.AddNew("Package", "");
            Package.Update();
            App.DiagramMaintenance.RepositoryHolder.Attach(Repository);
        }

        internal EA.Element AddElement(string name, string type, string stereotype, EA.Package package = null)
        {
            EA.Element element = (package ?? Package).Elements.AddNew(name, type);
            element.Stereotype = stereotype;
            element.Update();
            return element;
        }

        internal EA.Connector Connect(EA.Element client, EA.Element supplier, string type, string stereotype)
        {
            EA.Connector connector = client.Connectors.AddNew("", type);
            connector.SupplierID = supplier.ElementID;
            connector.Stereotype = stereotype;
            connector.Update();
            return connector;
        }

        internal void SetTag(EA.Element element, string name, string value)
        {
            EA.TaggedValue tag = element.TaggedValues.AddNew(name, value);
            tag.Update();
        }

        internal string Query(string sql) => Repository.SQLQuery(sql);

        public void Dispose()
        {
            App.DiagramMaintenance.RepositoryHolder.Invalidate();
            // Nothing cached from this model (configuration, registries) outlives it.
            Norvimex.Settings.SingletonRegistry.CleanupSingletons();
            Configuration.SingletonRegistry.CleanupAll();
            Norvimex.Startup.MdgProfileDocument.Instance = null;
            Repository.CloseFile();
            try { File.Delete(Path); } catch (IOException) { }
        }
    }
}
