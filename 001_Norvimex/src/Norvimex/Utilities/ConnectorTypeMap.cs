namespace Norvimex.Utilities
{
    /// <summary>
    /// Element stereotypes of the language mapped to their element types.
    /// </summary>
    internal class ConnectorTypeMap : ConnectorCatalog.ElementTypeMappings2
    {
        internal static ConnectorTypeMap StereotypeHelper => new ConnectorTypeMap();

        // Element type of the stereotype; null when it is not one of the language.
        internal string GetNormalizedTypeName(string stereotype) => GetValueByKey(stereotype);
        internal string GetStereotypeName(string stereotype) => GetValueByKey(stereotype);

        internal static string GetStereotypeListAsCsv() => GetMappingsCsv();
    }
}
