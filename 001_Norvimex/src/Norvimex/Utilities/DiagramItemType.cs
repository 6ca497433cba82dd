namespace Norvimex.Utilities
{
    /// <summary>
    /// The type and stereotype of a diagram (see ConnectorCatalog.DiagramModelingItemType).
    /// </summary>
    internal class DiagramItemType : ConnectorCatalog.DiagramModelingItemType
    {
        internal DiagramItemType(EA.Diagram diagram) : base(diagram) { }
        internal DiagramItemType(string sTypeAndOrStereotype, bool bIsFriendlyName) : base(sTypeAndOrStereotype, bIsFriendlyName) { }

        /// <summary>
        /// This hides the base factory so that callers get the derived type back.
        /// </summary>
        internal static new DiagramItemType FromDiagram(EA.Diagram diagram) => new DiagramItemType(diagram);
        /// <summary>
        /// bIsFriendlyName is passed on unchanged and decides how the text is read.
        /// </summary>
        internal static DiagramItemType FromFriendlyName(string sFriendlyName, bool bIsFriendlyName) => new DiagramItemType(sFriendlyName, bIsFriendlyName);
        internal static string GetFriendlyName(string stereotype) => GetFriendlyStereotype(stereotype);
    }
}
