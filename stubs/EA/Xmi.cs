// Stand-in for the host modelling tool's COM interop (namespace EA).
// XMI 1.1 import for Project.ImportPackageXMI: the element kinds of the XMI texts the add-in hands over
// (UML:Package and UML:Class, each with its UML:Stereotype names), written through the stand-in's own
// collections (AddNew + Update). Other kinds are left out.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace EA
{
    internal static class Xmi
    {
        /// <summary>
        /// Imports the contents of each UML:Model of the XMI (a file path or the XMI text itself) into the package
        /// with the given GUID. With keepGuids, a package whose xmi.id ("EAPK_" and the GUID) is in the model
        /// already is that package: it takes the XMI's name and stereotype and its contents are replaced.
        /// Returns "" when done, otherwise what went wrong.
        /// </summary>
        internal static string Import(Repository repo, string packageGuid, string xmi, bool keepGuids)
        {
            var target = repo.GetPackageByGuid(packageGuid);
            if (target == null) return "There is no package with GUID " + packageGuid;
            XDocument doc;
            try { doc = File.Exists(xmi) ? XDocument.Load(xmi) : XDocument.Parse(xmi ?? ""); }
            catch (Exception e) { return "The XMI cannot be read: " + e.Message; }
            XNamespace uml = doc.Root.GetNamespaceOfPrefix("UML") ?? XNamespace.None;
            foreach (var model in doc.Root.Elements("XMI.content").Elements(uml + "Model"))
                ImportContents(repo, target, model, uml, keepGuids);
            return "";
        }

        private static void ImportContents(Repository repo, Package parent, XElement owner, XNamespace uml, bool keepGuids)
        {
            foreach (var x in owner.Elements(uml + "Namespace.ownedElement").Elements())
            {
                string name = (string)x.Attribute("name") ?? "";
                if (x.Name == uml + "Package")
                {
                    string guid = keepGuids ? GuidOf((string)x.Attribute("xmi.id")) : null;
                    Package p = guid == null ? null : repo.GetPackageByGuid(guid);
                    if (p != null)
                    {
                        foreach (var c in new[] { p.Packages, p.Elements, p.Diagrams })
                            for (short i = (short)(c.Count - 1); i >= 0; i--) c.Delete(i);
                        p.Name = name;
                    }
                    else
                    {
                        p = parent.Packages.AddNew(name, "");
                        p.ImportGuid = guid;
                    }
                    p.Update();
                    var element = p.Element;
                    if (element != null)
                    {
                        element.Stereotype = StereotypesOf(x, uml);
                        element.Update();
                    }
                    ImportContents(repo, p, x, uml, keepGuids);
                }
                else if (x.Name == uml + "Class")
                {
                    Element e = parent.Elements.AddNew(name, "Class");
                    e.Stereotype = StereotypesOf(x, uml);
                    e.Update();
                }
            }
        }

        private static string StereotypesOf(XElement x, XNamespace uml)
        {
            return string.Join(",", x.Elements(uml + "ModelElement.stereotype").Elements(uml + "Stereotype")
                .Select(s => (string)s.Attribute("name")).Where(n => !string.IsNullOrEmpty(n)));
        }

        // "EAPK_1BE32EC6_33B3_4305_A155_79FAE376F4B5" gives "{1BE32EC6-33B3-4305-A155-79FAE376F4B5}"; anything else null.
        private static string GuidOf(string xmiId)
        {
            if (xmiId == null || !xmiId.StartsWith("EAPK_", StringComparison.Ordinal)) return null;
            return Guid.TryParse(xmiId.Substring(5).Replace('_', '-'), out Guid g) ? "{" + g.ToString().ToUpperInvariant() + "}" : null;
        }
    }
}
