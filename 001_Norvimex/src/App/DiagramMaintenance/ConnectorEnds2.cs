namespace App.DiagramMaintenance
{
    /// <summary>
    /// The two element IDs at the ends of a connector, parent (start) and child (end), keyed by
    /// their "from,to" text.
    /// </summary>
    internal class ConnectorEnds2 : DiagramConversion.ElementPair
    {
        /// <summary>
        /// The query column holding the "from,to" key.
        /// </summary>
        internal static readonly string KeyColumn = FromToIdKeyName;

        internal static readonly string FromToIdsColumn = FromToIdKeyName;

        internal ConnectorEnds2(int iParentElementId, int iChildElementId) : base(iParentElementId, iChildElementId)
        {
        }

        internal ConnectorEnds2(string sKey) : base(sKey)
        {
        }

        internal int ParentElementId { get { return FromId; } }

        internal int ChildElementId { get { return ToId; } }

        internal int StartObjectId { get { return FromId; } }

        internal int EndObjectId { get { return ToId; } }

        internal string GetKey()
        {
            return ToCommaDelimited();
        }

        internal string GetConcatenatedElementIds()
        {
            return ToCommaDelimited();
        }
    }
}
