namespace Norvimex.Utilities
{
    /// <summary>
    /// A connector asked for between two elements, checked against the metamodel before it is made.
    /// </summary>
    internal class ConnectionRequest : ConnectorCatalog.ModelConnection
    {
        internal ConnectionRequest(string sConnectorType, string sConnectorStereotype, EA.Element sourceElement, EA.Element targetElement)
            : base(sConnectorType, sConnectorStereotype, sourceElement, targetElement) { }

        internal ConnectionRequest(string sConnectorStereotype, EA.Element sourceElement, EA.Element targetElement)
            : base(sConnectorStereotype, sourceElement, targetElement) { }
    }
}
