/*
 * Represents one connector between two model elements and turns it into comma-delimited text and
 * rule rows. A link can be built from a live EA connector, from a known short string plus
 * repository IDs, or from a comma-separated quick-link line. IDs, the EA connector and the end
 * elements are then filled in lazily from the repository the first time they are read. The
 * six-field short string from AbstractConnection is the shared state every output comes from:
 * ToExportString appends the three IDs, and BuildToRecord and BuildFromRecord split it again into
 * the two directions of a rule row.
 */
using System;
using System.Linq;

namespace ConnectorCatalog
{
    internal class ConnectorLink : Norvimex.ModelingLanguage.AbstractConnection
    {
        /// <summary>
        /// Zero means not yet known; ConnectorId, SourceElementId and TargetElementId then try to
        /// read the value from EaConnector.
        /// </summary>
        protected int connectorID = 0;
        protected int sourceElementID = 0;
        protected int targetElementID = 0;
        protected global::EA.Connector eaConnector = null;

        internal bool sourceElementIsAbstract = false;
        internal bool targetElementIsAbstract = false;

        protected ConnectorLink()
        {
        }

        /// <summary>
        /// Only the connector is stored; the IDs, the short string and the end elements are read
        /// from it when first asked for.
        /// </summary>
        internal ConnectorLink(global::EA.Connector theConnector)
        {
            eaConnector = theConnector;
        }

        /// <summary>
        /// Presetting the short string makes AsShortCommaDelimitedString return it as given without
        /// reading the repository, so this form works when no EA connector is loaded.
        /// </summary>
        internal ConnectorLink(string shortCommaDelimitedString,
                              int theConnectorID, int theSourceElementID, int theTargetElementID,
                              bool bSourceElementIsAbstract = false, bool bTargetElementIsAbstract = false)
        {
            asShortCommaDelimitedString = shortCommaDelimitedString;
            connectorID = theConnectorID;
            sourceElementID = theSourceElementID;
            targetElementID = theTargetElementID;
            sourceElementIsAbstract = bSourceElementIsAbstract;
            targetElementIsAbstract = bTargetElementIsAbstract;
        }

        /// <summary>
        /// The line is split on every comma with no quoting, so a field that contains a comma
        /// shifts every later index.
        /// </summary>
        internal ConnectorLink(string sQuickLink)
            : this(sQuickLink.Split(','))
        {
        }

        /// <summary>
        /// Needs at least nine items. Reorders quick-link fields into the short-string order: item
        /// 8 is the connector stereotype, 7 the connector type, 1 and 0 the source stereotype and
        /// type, and 3 and 2 the target stereotype and type. Example: items 8 "Flow" and 7
        /// "Realization" start the string with "Flow,Realisation"; BuildToRecord turns the spelling
        /// back.
        /// </summary>
        internal ConnectorLink(string[] sQuickLinkItems)
        {
            asShortCommaDelimitedString = sQuickLinkItems[8] + "," + ((sQuickLinkItems[7].Equals("Realization")) ? "Realisation" : sQuickLinkItems[7]) + "," + sQuickLinkItems[1] + "," + sQuickLinkItems[0] + "," + sQuickLinkItems[3] + "," + sQuickLinkItems[2];
        }

        /// <summary>
        /// Gives nine fields: the six short-string fields, then the connector, source and target
        /// IDs. Any ID still zero is first looked up through EaConnector when one can be had.
        /// </summary>
        internal string ToExportString()
        {
            return (AsShortCommaDelimitedString() + "," + ConnectorId.ToString() + "," + SourceElementId.ToString() + "," + TargetElementId.ToString());
        }

        /// <summary>
        /// Computed once and cached, so a later change to ConnectorId or to the short string does
        /// not change it. A nonzero connector ID is used directly, so ID 42 gives 42. A link with
        /// no ID, such as one built from a quick-link line, hashes its short string instead.
        /// </summary>
        public override int GetHashCode()
        {
            if (!hashCodeIsSet)
            {
                if (ConnectorId == 0)
                {
                    string sCommaDelimited = AsShortCommaDelimitedString();
                    hashCode = sCommaDelimited.GetHashCode();
                }
                else
                {
                    hashCode = ConnectorId;
                }
                hashCodeIsSet = true;
            }
            return hashCode;
        }

        internal global::EA.Connector EaConnector
        {
            get
            {
                // Reads the field rather than ConnectorId, so this getter and ConnectorId do not
                // call each other endlessly. With no connector and an ID of zero it returns null.
                if ((eaConnector == null) && (connectorID != 0))
                {
                    eaConnector = eaRepo.Repository.GetConnectorByID(connectorID);
                }
                return eaConnector;
            }
            set { eaConnector = value; }
        }

        internal override EA.Element SourceElement
        {
            get
            {
                // Needs EaConnector to be non-null. The element is fetched once by the connector's
                // ClientID and then kept in the field inherited from AbstractConnection.
                if (sourceElement == null)
                {
                    sourceElement = eaRepo.Repository.GetElementByID(EaConnector.ClientID);
                }
                return sourceElement;
            }
        }

        internal override EA.Element TargetElement
        {
            get
            {
                // Uses the same lazy lookup as SourceElement, with SupplierID as the target end.
                if (targetElement == null)
                {
                    targetElement = eaRepo.Repository.GetElementByID(EaConnector.SupplierID);
                }
                return targetElement;
            }
        }

        internal int ConnectorId
        {
            get
            {
                // An ID that was set wins over the connector; zero stays zero when there is no
                // connector to read.
                if (connectorID == 0)
                {
                    if (EaConnector != null)
                    {
                        connectorID = EaConnector.ConnectorID;
                    }
                }
                return connectorID;
            }
            set { connectorID = value; }
        }

        internal int SourceElementId
        {
            get
            {
                // The connector's ClientID is the source end, matching SourceElement.
                if (sourceElementID == 0)
                {
                    if (EaConnector != null)
                    {
                        sourceElementID = EaConnector.ClientID;
                    }
                }
                return sourceElementID;
            }
            set { sourceElementID = value; }
        }

        internal int TargetElementId
        {
            get
            {
                // SupplierID is the target end, matching TargetElement.
                if (targetElementID == 0)
                {
                    if (EaConnector != null)
                    {
                        targetElementID = EaConnector.SupplierID;
                    }
                }
                return targetElementID;
            }
            set { targetElementID = value; }
        }

        internal override string StereotypeString
        {
            // Needs a loaded EaConnector. AsShortCommaDelimitedString reads this and TypeString
            // only when its string is not yet set.
            get { return EaConnector.Stereotype; }
        }

        internal override string TypeString
        {
            get { return EaConnector.Type; }
        }

        /// <summary>
        /// Builds the rule row in the source-to-target direction, labelled "to". Columns 0–3 hold
        /// source type, source stereotype, target type and target stereotype, and columns 5–6
        /// repeat the target. Columns 7 and 8 hold the connector type and stereotype, with
        /// "Realisation" spelled back as "Realization". Example:
        /// "Flow,Realisation,S1,Class,S2,Node" gives "Class","S1","Node","S2" and column 7
        /// "Realization".
        /// </summary>
        internal DiagramConversion.ElementRuleRow BuildToRecord()
        {
            string[] items = AsShortCommaDelimitedString().Split(',');
            DiagramConversion.ElementRuleRow row = new DiagramConversion.ElementRuleRow();

            string[] GotDataRow = row.columns;
            GotDataRow[0] = items[3];
            GotDataRow[1] = items[2];
            GotDataRow[2] = items[5];
            GotDataRow[3] = items[4];
            GotDataRow[4] = "!x;";
            GotDataRow[5] = items[5];
            GotDataRow[6] = items[4];
            GotDataRow[7] = ((items[1].Equals("Realisation")) ? "Realization" : items[1]);
            GotDataRow[8] = items[0];
            GotDataRow[9] = "to";
            // Label and description are looked up by connector stereotype. The direction flag is
            // true here and false in BuildFromRecord, and the target's type and stereotype are
            // passed in.
            GotDataRow[10] = ConnectorVerbDictionary.Instance.GetVerbLabel(items[0], true);
            GotDataRow[11] = ConnectorVerbDictionary.Instance.GetVerbDescription(items[0], true, items[5], items[4]);
            GotDataRow[12] = "TRUE";
            GotDataRow[13] = "TRUE";
            GotDataRow[14] = "";
            GotDataRow[15] = "TRUE";
            GotDataRow[16] = "";
            GotDataRow[17] = "0";
            GotDataRow[18] = "";
            GotDataRow[19] = "";
            GotDataRow[20] = "";
            GotDataRow[21] = "";
            GotDataRow[22] = "";
            return row;

        }  // end of BuildToRecord

        /// <summary>
        /// Mirrors BuildToRecord for the reverse direction, labelled "from": source and target swap
        /// places. Columns 0–3 hold target type, target stereotype, source type and source
        /// stereotype, and columns 5–6 repeat the source.
        /// </summary>
        internal DiagramConversion.ElementRuleRow BuildFromRecord()
        {
            string[] items = AsShortCommaDelimitedString().Split(',');
            DiagramConversion.ElementRuleRow row = new DiagramConversion.ElementRuleRow();

            string[] GotDataRow = row.columns;
            GotDataRow[0] = items[5];
            GotDataRow[1] = items[4];
            GotDataRow[2] = items[3];
            GotDataRow[3] = items[2];
            GotDataRow[4] = "!x;";
            GotDataRow[5] = items[3];
            GotDataRow[6] = items[2];
            GotDataRow[7] = ((items[1].Equals("Realisation")) ? "Realization" : items[1]);
            GotDataRow[8] = items[0];
            GotDataRow[9] = "from";
            GotDataRow[10] = ConnectorVerbDictionary.Instance.GetVerbLabel(items[0], false);
            GotDataRow[11] = ConnectorVerbDictionary.Instance.GetVerbDescription(items[0], false, items[3], items[2]);
            GotDataRow[12] = "TRUE";
            GotDataRow[13] = "TRUE";
            GotDataRow[14] = "";
            GotDataRow[15] = "TRUE";
            GotDataRow[16] = "";
            GotDataRow[17] = "0";
            GotDataRow[18] = "";
            GotDataRow[19] = "";
            GotDataRow[20] = "";
            GotDataRow[21] = "";
            GotDataRow[22] = "";
            return row;
        }  // end of BuildFromRecord

    }  // end of class ConnectorLink

}  // end of namespace ConnectorCatalog
