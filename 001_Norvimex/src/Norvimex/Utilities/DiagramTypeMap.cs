namespace Norvimex.Utilities
{
    /// <summary>
    /// Diagram stereotypes of the language mapped to their diagram types.
    /// </summary>
    internal class DiagramTypeMap : ConnectorCatalog.DiagramTypeMappings
    {
        internal static DiagramTypeMap Current => new DiagramTypeMap();
    }
}
