using Norvimex.ModelingLanguage;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Creates, changes, shows and deletes connectors, under the names the add-in uses.
    /// </summary>
    internal class ConnectorCreator : DiagramConversion.ConnectorHelper
    {
        internal static bool CreateConnector(EA.Element elmFrom, EA.Element elmTo, string sConnectorStereotype, bool bConnectorMustBeUniqueOfItsType, out bool bConnectorAlreadyExists, bool bQuietMode = false)
        {
            return AddConnector(elmFrom, elmTo, sConnectorStereotype, bConnectorMustBeUniqueOfItsType, out bConnectorAlreadyExists, bQuietMode);
        }

        internal static bool CreateConnector(EA.Element elmFrom, int iToObjectId, string sConnectorType, ConnectorCatalog.StereotypeName lnStereotype, string sAlias, bool bQuietMode = false)
        {
            return AddNewConnector(elmFrom, iToObjectId, sConnectorType, lnStereotype, sAlias, bQuietMode);
        }

        internal static bool DoOneChange(int connectorId, ModelingItemType newConnectorModelingItemType, bool bReverse, ChangeTypeStrategy strategy)
        {
            return ChangeConnectorTypeById(connectorId, newConnectorModelingItemType, bReverse, (DiagramConversion.TypeChangeMode)strategy);
        }

        /// <summary>
        /// The ID of the first diagram showing the connector, -1 for none.
        /// </summary>
        internal static int FindDiagramIndex(int connectorId, bool bCanBeHiddenConnector)
        {
            return FindDiagramIdForConnector(connectorId, bCanBeHiddenConnector);
        }

        /// <summary>
        /// The ID of the first diagram showing the connector (hidden links count when they may be
        /// unhidden), -1 for none.
        /// </summary>
        internal static int UnhideConnector(int connectorId, bool bUnhideIfHidden)
        {
            return FindDiagramIdForConnector(connectorId, bUnhideIfHidden);
        }

        internal static bool ShowInDiagram(int diagramId, int connectorId, bool unhideIfHidden = false, bool centerOnOneEnd = true)
        {
            return SelectConnectorInDiagram(diagramId, connectorId, unhideIfHidden, centerOnOneEnd);
        }
    }
}
