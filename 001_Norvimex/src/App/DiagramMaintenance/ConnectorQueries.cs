using System.Collections.Generic;
using Norvimex.ModelingLanguage;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Finds connectors and connected elements, under the names the add-in uses.
    /// </summary>
    internal class ConnectorQueries : DiagramConversion.ConnectorQueries
    {
        /// <summary>
        /// Only the ids of connectors running between these two elements that carry the given
        /// stereotype.
        /// </summary>
        internal static List<int> FindExistingConnection(EA.Element sourceElement, EA.Element targetElement, string sConnectorStereotype)
        {
            return GetConnectorIdsBetween(sourceElement, targetElement, sConnectorStereotype);
        }

        /// <summary>
        /// Matching goes by the three modeling item types, optionally limited to the given
        /// connected element ids and leaving out the listed parent packages.
        /// </summary>
        internal static List<int> GetListOfConnectorsMatchingSetOfGUIDs(ModelingItemType connectorModelingItemType, ModelingItemType sourceElementModelingItemType, ModelingItemType targetElementModelingItemType, HashSet<int> hsOnlyForConnectedElementIds, List<int> liExcludeParentPackageIds)
        {
            return GetConnectorIdsByItemTypes(connectorModelingItemType, sourceElementModelingItemType, targetElementModelingItemType, hsOnlyForConnectedElementIds, liExcludeParentPackageIds);
        }

        internal static string CreatePreviewMessage(List<int> lIdsOfConnectors)
        {
            return BuildConnectorReport(lIdsOfConnectors);
        }
    }
}
