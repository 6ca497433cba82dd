using System.Collections.Generic;

namespace Norvimex.Utilities
{
    /// <summary>
    /// The packages and diagrams of the Norvimex framework (configuration) package tree.
    /// </summary>
    internal class ConfigurationItems
    {
        /// <summary>
        /// This is the list form. GetConfigurationPackageIDs below gives the set form, and the two
        /// names differ only in the case of "IDs".
        /// </summary>
        internal static List<int> GetConfigurationPackageIds(out bool bFrameworkPackageIsNotUnique) => ConnectorCatalog.PackageLocator.GetPackageIds(out bFrameworkPackageIsNotUnique);

        internal static HashSet<int> GetConfigurationPackageIDs(out bool bFrameworkPackageIsNotUnique) => ConnectorCatalog.PackageLocator.GetPackageIdSet(out bFrameworkPackageIsNotUnique);

        /// <summary>
        /// Only diagrams held directly by each listed package are collected. The set keeps a
        /// diagram ID once, and the out flag is the one set by the package lookup.
        /// </summary>
        internal static HashSet<int> GetConfigurationDiagramIds(out bool bFrameworkPackageIsNotUnique)
        {
            HashSet<int> diagramIds = new HashSet<int>();
            EA.Repository repository = DiagramConversion.RepositoryManager.Instance.Repository;
            foreach (int iPackageId in GetConfigurationPackageIds(out bFrameworkPackageIsNotUnique))
            {
                foreach (EA.Diagram diagram in repository.GetPackageByID(iPackageId).Diagrams)
                {
                    diagramIds.Add(diagram.DiagramID);
                }
            }
            return diagramIds;
        }
    }
}
