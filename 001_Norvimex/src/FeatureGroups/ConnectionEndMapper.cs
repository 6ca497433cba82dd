using System.Collections.Generic;
using System.Linq;
using EA;
using App.DiagramMaintenance;
using Hierarchy;
using Utilities;
using Norvimex.CoreTypeWrappers;

namespace FeatureGroups
{
    /// <summary>
    /// Selects the catalog elements to be mapped at a connection end,
    /// either from a diagram or from the catalog with the specified stereotype.
    /// </summary>
    internal class ConnectionEndMapper
    {
        internal Diagram diagram = null;
        internal List<Element> MappedElements;

        internal CategoryDefinition Catalog = null;

        /// <summary>
        /// Provide a diagram and the stereotype of the catalog elements of interest.
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="sElementStereotype"></param>
        internal ConnectionEndMapper(Diagram diagram, string sElementStereotype)
        {
            this.diagram = diagram;
            this.Catalog = new CategoryDefinition(sElementStereotype, null);
        }
        /// <summary>
        /// With this constructor Catalog stays null, so the catalog fallback in TryLoadElements can
        /// only be reached through the catch.
        /// </summary>
        internal ConnectionEndMapper(Diagram diagram)
        {
            this.diagram = diagram;
        }
        internal ConnectionEndMapper(string sElementStereotype)
        {
            this.Catalog = new CategoryDefinition(sElementStereotype, null);
        }

        /// <summary>
        /// Find all catalog elements
        /// (1) in the specified diagram, if one was specified;
        /// (2) if none were found, in the catalog with the specified stereotype.
        /// </summary>
        /// <returns></returns>
        internal bool TryLoadElements()
        {
            // Any exception, including a missing Catalog when only a diagram was given, yields
            // false instead of propagating.
            try
            {
                if (diagram != null)
                    MappedElements = DiagramElementLoader.GetDiagramElements(diagram);

                // An empty diagram result falls back to the catalog, so a diagram with no catalog
                // elements still maps from the stereotype's catalog.
                if (MappedElements == null || MappedElements.Count == 0)
                {
                    MappedElements = Catalog.Elements;
                    // Failure is reported only when the catalog has neither elements nor packages;
                    // an empty but existing catalog package still counts as success.
                    if (MappedElements.Count == 0 && Catalog.PackageCount == 0)
                    {
                        MessageHelper.ShowError("Missing catalog package with stereotype '" + Catalog.Stereotype + "'" + "\r\nCannot map elements of type '" + Catalog.ItemType.TypeAndStereotypeAsCombinedString + "' at connection end", false);
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
