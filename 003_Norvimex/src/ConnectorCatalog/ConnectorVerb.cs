/*
 * Holds one connector stereotype with its forward (to) and reverse (from) verb, each trimmed of
 * surrounding whitespace; a null argument throws.
 */
using System;

namespace ConnectorCatalog
{
    internal class ConnectorVerb
    {
        internal string ConnectorStereotype;
        internal string ToVerb;
        internal string FromVerb;

        internal ConnectorVerb(string sConnectorStereotype, string sToVerb, string sFromVerb)
        {
            this.ConnectorStereotype = sConnectorStereotype.Trim();
            this.ToVerb = sToVerb.Trim();
            this.FromVerb = sFromVerb.Trim();
        }
    }
}
