using System;
using System.IO;

namespace Norvimex.Tests
{
    /// <summary>
    /// A new model file of the host stand-in, attached to the add-in as the host's EA_Connect would
    /// attach it; deleted on Dispose.
    /// </summary>
    internal sealed class TestModel : IDisposable
    {
        internal readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "norvimex-test-" + Guid.NewGuid().ToString("N") + ".qea");
        internal readonly EA.Repository Repository = new EA.Repository();
        internal readonly EA.Package Root;
        internal readonly EA.Package Package;

        internal TestModel()
        {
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
            Repository.CloseFile();
            try { File.Delete(Path); } catch (IOException) { }
        }
    }
}
