namespace Norvimex.Utilities
{
    /// <summary>
    /// Diagram stereotypes mapped to the prefix that starts the names of their diagrams.
    /// </summary>
    internal class DiagramNameBuilder : ConnectorCatalog.DiagramNamePrefixMappings
    {
        internal static new DiagramNameBuilder Instance => new DiagramNameBuilder();
        internal static DiagramNameBuilder Default => Instance;

        // The diagram's name with the prefix of its stereotype in front.
        internal string BuildName(EA.Diagram diagram) => GetDiagramDisplayName(diagram);

        // Name prefix of the diagram stereotype; null when it has none.
        internal string GetShortCode(string sDiagramStereotype) => GetValueByKey(sDiagramStereotype);
    }
}
