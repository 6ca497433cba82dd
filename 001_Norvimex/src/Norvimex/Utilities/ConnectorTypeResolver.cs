namespace Norvimex.Utilities
{
    /// <summary>
    /// Connector stereotypes of the language mapped to their connector types.
    /// </summary>
    internal class ConnectorTypeResolver : ConnectorCatalog.ConnectorStereotypeMappings
    {
        internal static ConnectorCatalog.ConnectorStereotypeMappings typesDictionary => Instance;

        internal static string GenerateListOfConnectorStereotypes() => GetMappingsCsv();
    }
}
