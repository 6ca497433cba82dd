/*
 * Indexes the connector stereotypes allowed between two element stereotypes under a
 * "source,target" key, built from the canonical connector dictionary. Lookups return the stored
 * list, or a new empty list when an input is null or empty or the key is absent.
 */
using System.Collections.Generic;
namespace Norvimex.Utilities
{
    /// <summary>
    ///
    /// ===
    /// Notes
    /// This dictionary maps a "source stereotype,target stereotype" key
    /// to the list of connector stereotypes allowed between them.
    /// =
    /// ===
    internal class StereotypeConnectorMap : Dictionary<string, List<string>>
    {
        internal StereotypeConnectorMap(ConnectorCatalog.CanonicalConnectorDictionary theCanonicalConnectorDictionary)
        {
            foreach (KeyValuePair<string, ConnectorCatalog.ConnectorLink> kvp in theCanonicalConnectorDictionary)
            {
                // Fragment 0 is taken as the connector stereotype, fragment 2 as the source and
                // fragment 4 as the target; for example, "C,a,S,b,T" adds "C" under "S,T". A
                // string with fewer than five fragments throws IndexOutOfRangeException.
                string[] asKeyStringFragments = kvp.Value.AsShortCommaDelimitedString().Split(',');
                AddConnectorStereotype(asKeyStringFragments[2], asKeyStringFragments[4], asKeyStringFragments[0]);
            }
        }

        internal bool AddConnectorStereotype(string sSourceElementStereotype, string sTargetElementStereotype, string sConnectorStereotype)
        {
            // The key joins both stereotypes with a comma, so lookups have to build the key in the
            // same source-then-target order.
            string sConnectionKey = sSourceElementStereotype + "," + sTargetElementStereotype;

            if (TryGetValue(sConnectionKey, out List<string> theConnectionList))
            {
                // Repeated pairs are appended without removing duplicates, and the method returns
                // true in every case.
                theConnectionList.Add(sConnectorStereotype);
            }
            else
            {
                List<string> theConnectionList1 = new List<string> { sConnectorStereotype };
                Add(sConnectionKey, theConnectionList1);
            }
            return true;
        }

        internal List<string> GetFriendlyConnectorNames(EA.Element SourceElement, EA.Element TargetElement)
        {
            // A null source or target returns an empty list instead of throwing.
            if (SourceElement == null || TargetElement == null) return new List<string>();

            List<string> theStringOfConnectorStereotypes = new List<string>();
            foreach (string aConnectorStereotype in FindConnectorStereotypes(SourceElement.Stereotype, TargetElement.Stereotype))
            {
                // Friendly names come out in the same order as the stored stereotypes.
                theStringOfConnectorStereotypes.Add(StereotypeNames.FriendlyStereotypeName(aConnectorStereotype));
            }

            return theStringOfConnectorStereotypes;
        }
        internal List<string> GetConnectorStereotypes(EA.Element SourceElement, EA.Element TargetElement)
        {
            if (SourceElement == null || TargetElement == null) return new List<string>();

            return FindConnectorStereotypes(SourceElement.Stereotype, TargetElement.Stereotype);
        }
        internal List<string> FindConnectorStereotypes(string sSourceElementStereotype, string sTargetElementStereotype)
        {
            if (string.IsNullOrEmpty(sSourceElementStereotype) || string.IsNullOrEmpty(sTargetElementStereotype)) return new List<string>();

            string sConnectionKey = sSourceElementStereotype + "," + sTargetElementStereotype;

            if (TryGetValue(sConnectionKey, out List<string> theConnectionList))
            {
                // Returns the stored list itself, not a copy, so a caller that modifies it changes
                // the map.
                return theConnectionList;
            }
            else
            {
                return new List<string>();
            }
        }
    }
}
