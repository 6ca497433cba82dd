/*
 * Base for connections between two model elements, giving each one a cached six-field description
 * built from the connector and its two end elements.
 */
using System;


namespace Norvimex.ModelingLanguage
{
    internal abstract class AbstractConnection : LanguageMetamodelItem
    {

        /// <summary>
        /// Field positions in the short comma-delimited string, which ConnectorLink's constructors
        /// and rule-row builders produce and read.
        /// </summary>
        internal const int iConnectorStereotypeString = 0;
        internal const int iConnectorTypeString = 1;
        internal const int iSourceElementStereotype = 2;
        internal const int iSourceElementType = 3;
        internal const int iTargetElementStereotype = 4;
        internal const int iTargetElementType = 5;

        protected EA.Element sourceElement = null;
        protected EA.Element targetElement = null;

        internal abstract EA.Element SourceElement { get; }
        internal abstract EA.Element TargetElement { get; }

        internal AbstractConnection()
        {
        }

        internal override string AsShortCommaDelimitedString()
        {
            // Built once from the connector's stereotype and type and the two end elements, then
            // reused; a value preset by a subclass is returned as is. Example:
            // "Flow,Association,S1,Class,S2,Node".
            if (null == asShortCommaDelimitedString)
            {
                EA.Element EA_Source = SourceElement;
                EA.Element EA_Target = TargetElement;
                asShortCommaDelimitedString = StereotypeString
                                   + "," + TypeString
                                   + "," + EA_Source.Stereotype
                                   + "," + EA_Source.Type
                                   + "," + EA_Target.Stereotype
                                   + "," + EA_Target.Type;

            }
            return asShortCommaDelimitedString;
        }

    }  // end of class AbstractConnection

}  // end of namespace Norvimex.ModelingLanguage
