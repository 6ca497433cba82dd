/*
 * Holds a connector type, a connector stereotype and the source and target EA elements, and
 * exposes them through the AbstractConnection properties. The type is either passed in directly or
 * looked up from the stereotype with ConnectorStereotypeMappings.GetConnectorType. The four
 * overridden getters return the stored values unchanged.
 */
using Norvimex.ModelingLanguage;

namespace ConnectorCatalog
{
    internal class ModelConnection : AbstractConnection
    {
        private string connectorType;
        private string connectorStereotype;

        internal ModelConnection(string theConnectorType, string theConnectorStereotype, EA.Element theSourceElement, EA.Element theTargetElement)
        {
            this.connectorType = theConnectorType;
            this.connectorStereotype = theConnectorStereotype;
            this.sourceElement = theSourceElement;
            this.targetElement = theTargetElement;
        }

        /// <summary>
        /// The type is looked up once, at construction, rather than on each read of TypeString.
        /// </summary>
        internal ModelConnection(string theConnectorStereotype, EA.Element theSourceElement, EA.Element theTargetElement)
        {
            this.connectorType = ConnectorStereotypeMappings.GetConnectorType(theConnectorStereotype);
            this.connectorStereotype = theConnectorStereotype;
            this.sourceElement = theSourceElement;
            this.targetElement = theTargetElement;
        }

        internal override string TypeString
        {
            get
            {
                return this.connectorType;
            }
        }

        internal override string StereotypeString
        {
            get
            {
                return this.connectorStereotype;
            }
        }

        internal override EA.Element SourceElement
        {
            get
            {
                return this.sourceElement;
            }
        }

        internal override EA.Element TargetElement
        {
            get
            {
                return this.targetElement;
            }
        }
    }

}
