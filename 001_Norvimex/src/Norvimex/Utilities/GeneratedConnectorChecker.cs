namespace Norvimex.Utilities
{
    internal class GeneratedConnectorChecker : ConnectorCatalog.GeneratedContent
    {
        // Generated connectors carry the degree sign as alias.
        internal static bool IsGeneratedConnector(EA.Connector connector) => HasDegreeAlias(connector);
    }
}
