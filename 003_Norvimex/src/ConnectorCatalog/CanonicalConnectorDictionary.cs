/*
 * Collects the distinct connector kinds of a language metamodel in a dictionary keyed by each
 * ConnectorLink's short comma-delimited string, so a later link with the same key is dropped. The
 * dictionary is filled from a SQL query on the repository's connector and object tables, from the
 * connectors of the elements held by the MetamodelManager2, or from CSV text. In expanded mode,
 * query rows that touch LNMT_AbstractMME elements go to a ConnectorGraphBuilder first. Its links
 * with two concrete ends are copied back in after ProcessAllRoots. The filled dictionary is
 * exported as sorted CSV text or as a sorted ElementRuleList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using LogicalMetamodel;
using MetamodelHierarchy;
using DiagramConversion;

namespace ConnectorCatalog
{
    internal class CanonicalConnectorDictionary : Dictionary<string, ConnectorLink>
    {
        /// <summary>
        /// Supplies the elements whose connectors LoadFromElementConnectors walks; no other method
        /// reads it.
        /// </summary>
        private MetamodelManager2 languageMetamodel;
        /// <summary>
        /// Set only by LoadConnectorsFromRepository in expanded mode. AddConcreteConnectors reads
        /// its ConnectorIndex, so it must not run before that load has created the expander.
        /// </summary>
        internal  ConnectorGraphBuilder connectionExpander;

        internal CanonicalConnectorDictionary(MetamodelManager2 theLanguageMetamodel)
        {
            languageMetamodel = theLanguageMetamodel;
        }

        /// <summary>
        /// methodName: AddCanonicalConnector
        /// Add canonical connector to dictionary
        /// </summary>
        /// <param name="theCanonicalConnector"></param>
        internal void AddCanonicalConnector(ConnectorLink  theCanonicalConnector)
        {
            // Add throws when the key is already present or is null. The empty catch drops the new
            // link, so the first link stored under a key is kept.
            try
            {
                this.Add(theCanonicalConnector.AsShortCommaDelimitedString(), theCanonicalConnector);
            }
            catch (Exception)
            {
            }
        }

        // Populate the dictionary with the (PackageID specific) connections in the repository
        internal int LoadConnectorsFromRepository(ExpansionState mmConnectionExpansionType = ExpansionState.Expanded)
        {
            RepositoryManager repo = RepositoryManager.Instance;

            MmeSpecializationRegistry dictionaryOfLogicalElements = null;
            ConnectorIndex dictionaryOfLogicalCanonicalConnectors = null;
            // In expanded mode the expander is built before any query. If its hierarchy check
            // fails, the method returns 0 without adding anything.
            if (mmConnectionExpansionType == ExpansionState.Expanded)
            {
                connectionExpander = new ConnectorGraphBuilder(this);
                bool bLogicalInfoAcquired = connectionExpander.HierarchyIsValid();
                if (bLogicalInfoAcquired == false)
                {
                    return 0;
                }
                // Both references come from the expander and are used below only in expanded mode.
                // In any other mode they stay null.
                dictionaryOfLogicalElements = connectionExpander.SpecializationRegistry;
                dictionaryOfLogicalCanonicalConnectors = connectionExpander.ConnectorIndex;
            }

            // Column S lists the connector stereotype and type, then the source stereotype and
            // type, then the target stereotype and type, with ',' literals between them. The #+#
            // tokens are rewritten by SqlHelper.ReplacePlusTokens before the query runs. Both ends
            // must lie in the metamodel elements package and all three stereotypes must be set.
            // LNMT_MMEGeneralization connectors are excluded.
            string cmdSQLSelectConnectors = string.Format (@"SELECT c.Stereotype #+# ',' #+# c.Connector_Type #+# ',' #+# osrc.stereotype #+# ',' #+# osrc.object_type #+# ',' #+# odest.stereotype #+# ',' #+# odest.object_type AS S,
                       c.Connector_ID,
                       c.Start_Object_ID,
                       c.End_Object_ID,
                       osrc.stereotype AS StartStereotype,
                       odest.stereotype AS EndStereotype
                FROM t_connector c,
                     t_object osrc,
                     t_object odest
                WHERE osrc.object_id = c.start_object_id
                  AND odest.object_id = c.end_object_id
                  AND NOT c.stereotype IS NULL
                  AND NOT osrc.stereotype IS NULL
                  AND NOT odest.stereotype IS NULL
                  AND osrc.Package_ID = {0}
                  AND odest.Package_ID = {1}
                  AND NOT c.Stereotype = '{2}'", LanguageConfiguration.Instance.MetamodelElementsPackage.PackageID, LanguageConfiguration.Instance.MetamodelElementsPackage.PackageID, "LNMT_MMEGeneralization");

            cmdSQLSelectConnectors = SqlHelper.ReplacePlusTokens(cmdSQLSelectConnectors);

            string requestResult = repo.Repository.SQLQuery(cmdSQLSelectConnectors);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(requestResult);
            // SQLQuery returns XML text, and each result row is read from
            // /EADATA/Dataset_0/Data/Row.
            XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

            foreach (XmlNode row in nodeList)
            {
                string cmpStereotypeData = row["S"].InnerText;
                // Convert.ToInt32 throws on a non-numeric cell, which ends the whole load with no
                // catch here.
                int iConnectorID = Convert.ToInt32(row["Connector_ID"].InnerText);
                int iSourceElementID = Convert.ToInt32(row["Start_Object_ID"].InnerText);
                int iTargetElementID = Convert.ToInt32(row["End_Object_ID"].InnerText);
                string sourceElementStereotype = row["StartStereotype"].InnerText;
                string targetElementStereotype = row["EndStereotype"].InnerText;

                // An end counts as abstract only when its stereotype is exactly LNMT_AbstractMME.
                bool bIsSourceAMME = sourceElementStereotype == "LNMT_AbstractMME";
                bool bIsTargetAMME = targetElementStereotype == "LNMT_AbstractMME";

                if (mmConnectionExpansionType == ExpansionState.Expanded)
                {
                    // A row with an abstract end goes to the ConnectorIndex only when at least one
                    // of its end ids is in the SpecializationRegistry; otherwise it is dropped.
                    // Such a row never enters this dictionary directly.
                    if (bIsSourceAMME || bIsTargetAMME)
                    {
                        if (dictionaryOfLogicalElements.ContainsKey(iSourceElementID) || dictionaryOfLogicalElements.ContainsKey(iTargetElementID))
                        {
                            dictionaryOfLogicalCanonicalConnectors.AddConnection(iSourceElementID, iTargetElementID, new ConnectorLink (cmpStereotypeData, iConnectorID, iSourceElementID, iTargetElementID, bIsSourceAMME, bIsTargetAMME));
                        }
                    }
                    // Rows between two concrete elements go straight into this dictionary.
                    if (bIsSourceAMME == false && bIsTargetAMME == false)
                    {
                        AddCanonicalConnector(new ConnectorLink(cmpStereotypeData, iConnectorID, iSourceElementID, iTargetElementID, false, false));
                    }
                }
                else
                {
                    // Without expansion, every row is stored with both abstract flags false, even
                    // when an end is LNMT_AbstractMME.
                    AddCanonicalConnector(new ConnectorLink(cmpStereotypeData, iConnectorID, iSourceElementID, iTargetElementID, false, false));
                }
            }

            if (mmConnectionExpansionType == ExpansionState.Expanded)
            {
                // ProcessAllRoots runs only after every row has been indexed, and before
                // AddConcreteConnectors reads the index.
                connectionExpander.ProcessAllRoots();
                this.AddConcreteConnectors(dictionaryOfLogicalCanonicalConnectors);
            }
            // The count includes entries that were present before this call.
            return this.Count;
        }

        private void AddConcreteConnectors(ConnectorIndex dictionaryOfLogicalCanonicalConnectors)
        {
            // Reads connectionExpander.ConnectorIndex and keeps only links whose ends are both
            // non-abstract. A key that is already present keeps its earlier link.
            foreach (KeyValuePair<string, ConnectorLink> kv in connectionExpander.ConnectorIndex)
            {
                ConnectorLink canonicalConnector = kv.Value;
                try
                {
                    if (canonicalConnector.sourceElementIsAbstract == false && canonicalConnector.targetElementIsAbstract == false)
                    {
                        AddCanonicalConnector(canonicalConnector);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// methodName: ContainsConnector
        /// Return true if the supplied CanonicalConnector is in the dictionary, false otherwise
        /// </summary>
        /// <param name="theCanonicalConnector"></param>
        /// <returns></returns>
        internal bool ContainsConnector(ConnectorLink  theCanonicalConnector)
        {
            // Matching is by key only, so two links with the same short string count as the same
            // connector.
            return this.ContainsKey(theCanonicalConnector.AsShortCommaDelimitedString());
        }

        private static string EscapeSqlText(string value)
        {
            // Doubles single quotes so that a value can sit inside the quoted SQL literals below.
            // A null value passes through, and string.Format renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Finds a connector in the given package whose type, stereotype and end element types and
        /// stereotypes all match. The outputs start at 0, so a false result from an empty query
        /// leaves them at 0. Any exception during the query or parsing also returns false.
        /// </summary>
        internal static bool FindConnectorIds(int iParentPackageID, string sConnectorType, string sConnectorStereotype, string sSourceElementType, string sSourceElementStereotype, string sTargetElementType, string sTargetElementStereotype, out int iConnectorID, out int iSourceElementID, out int iTargetElementID)
        {
            iConnectorID = 0;
            iSourceElementID = 0;
            iTargetElementID = 0;

            string cmdSQLSelectAbstractConnection = string.Format(@"SELECT c.Connector_ID, c.Start_Object_ID, c.End_Object_ID
FROM t_connector c
INNER JOIN t_object oSource ON c.Start_Object_ID = oSource.Object_ID
INNER JOIN t_object oTarget ON c.End_Object_ID = oTarget.Object_ID
WHERE 
    oSource.Object_Type = '{0}' AND
    oSource.Stereotype = '{1}' AND
    oTarget.Object_Type = '{2}' AND
    oTarget.Stereotype = '{3}' AND
    c.Connector_Type = '{4}' AND
    c.Stereotype = '{5}' AND
    oSource.Package_ID = {6} AND
    oTarget.Package_ID = {7}"
, EscapeSqlText(sSourceElementType), EscapeSqlText(sSourceElementStereotype), EscapeSqlText(sTargetElementType), EscapeSqlText(sTargetElementStereotype), EscapeSqlText(sConnectorType), EscapeSqlText(sConnectorStereotype), iParentPackageID, iParentPackageID);

            try
            {
                string requestResult = RepositoryManager.Instance.Repository.SQLQuery(cmdSQLSelectAbstractConnection);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(requestResult);
                XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

                if (nodeList.Count < 1)
                    return false;

                // When several connectors match, only the first row in the returned order is used.
                XmlNode row = nodeList[0];
                iConnectorID = Convert.ToInt32(row["Connector_ID"].InnerText);
                iSourceElementID = Convert.ToInt32(row["Start_Object_ID"].InnerText);
                iTargetElementID = Convert.ToInt32(row["End_Object_ID"].InnerText);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// methodName: LoadFromElementConnectors
        /// When displaying all (fully expanded) Logical connectors
        /// This top-level method tries to avoid replicating all of the 
        /// logic from the method that populates and uses connectionExpander.ProcessAllRoots
        /// </summary>
        /// <returns></returns>
        internal int LoadFromElementConnectors()
        {
            // One connector can be reached from more than one element. The ContainsConnector check
            // keeps the first sighting and skips the rest.
            foreach (KeyValuePair<string, MetamodelElement> kv in languageMetamodel.MetamodelElements)
            {
                foreach (EA.Connector eaConnector in kv.Value .element.Connectors)
                {
                    if ("NoteLink".Equals(eaConnector.Type) == false)
                    {
                        ConnectorLink canonicalConnector = new ConnectorLink(eaConnector);
                        if (this.ContainsConnector(canonicalConnector) == false)
                        {
                            this.AddCanonicalConnector(canonicalConnector);
                        }
                    }
                }
            }
            return this.Count;
        }

        /// <summary>
        /// methodName: LoadFromCsvText
        /// Adds the supplied quickLinks CSV (3 columns, stereotype, fromStereotype, toStereotype [no quotes])
        /// </summary>
        /// <param name="sQuickLinks"></param>
        /// <returns></returns>
        internal int LoadFromCsvText(string sQuickLinks)
        {
            string strLine = null;
            // A null argument makes the StringReader constructor throw. The first line is
            // discarded as a header. Each later line, blank ones included, is split on commas with
            // no quote handling and passed to ConnectorLink.
            StringReader trQuickLinks = new StringReader(sQuickLinks);
            trQuickLinks.ReadLine();
            while (true)
            {
                strLine = trQuickLinks.ReadLine();
                if (strLine == null)
                {
                    break;
                }

                ConnectorLink newCanonicalConnector = new ConnectorLink(strLine.Split(new char[] { ',' }));
                this.AddCanonicalConnector(newCanonicalConnector);
            }
            return this.Count;
        }

        /// <summary>
        /// Writes one line per key in sorted key order, keeping key fields 0, 2 and 4, which the
        /// header names as the connector, source and target stereotype. Each key therefore needs at
        /// least five comma-separated fields.
        /// </summary>
        internal string ExportConnectorStereotypesCsv(bool bIncludeHeaders = true)
        {
             // In Alphabetical Order
             string mystr = "";

             List<String> sortedList = new List<string>(this.Keys);
             // List.Sort uses the default culture-aware string comparer, so the order follows that
             // comparer rather than ordinal order.
             sortedList.Sort();

             foreach (string aKey in sortedList)
             {
                 string[] lstStrings = aKey.Split(new char[] { ',' });
                 mystr += lstStrings[0] + "," + lstStrings[2] + "," + lstStrings[4] + "\r\n";
             }

             if (bIncludeHeaders == true)
             {
                mystr = "Connector_Stereotype,Source_Elm_Stereotype,Target_Elm_Stereotype\r\n" + mystr;
             }

            return mystr.ToString();       
        }

        /// <summary>
        /// Works like ExportConnectorStereotypesCsv but keeps key fields 0 to 5, so each key needs
        /// six fields. Headers are off by default here.
        /// </summary>
        internal string ExportConnectorsCsv(bool bIncludeHeaders = false)
        {
            // In Alphabetical Order
            string mystr = "";

            List<String> sortedList = new List<string>(this.Keys);
            sortedList.Sort();

            foreach (string aKey in sortedList)
            {
                string[] lstStrings = aKey.Split(new char[] { ',' });
                mystr +=
                    lstStrings[0] + "," +
                    lstStrings[1] + "," +
                    lstStrings[2] + "," +
                    lstStrings[3] + "," +
                    lstStrings[4] + "," +
                    lstStrings[5] + "\r\n";
            }

            if (bIncludeHeaders == true)
            {
                mystr =
"Connector_Stereotype,Connector_Type,Source_Elm_Steretoype,Source_Elm_Type,Target_Elm_Stereotype,Target_Elm_Type\r\n" +
mystr;
            }

            return mystr.ToString();
        }

        /// <summary>
        /// Each connector contributes its to-record. It also contributes its from-record unless the
        /// to-record's source type and stereotype (columns 0 and 1) equal its target's (columns 2
        /// and 3). For example, a link between two Class elements with the same stereotype gives
        /// one row, while a link between different stereotypes gives two.
        /// </summary>
        internal ElementRuleList BuildSortedConnectionList()
        {
            CanonicalConnectorDictionary connectorsInModel = this;

            ElementRuleList theResult = new ElementRuleList();

            foreach (KeyValuePair<string, ConnectorLink> kv in connectorsInModel)
            {
                ConnectorLink connector = kv.Value;

                ElementRuleRow aMM3CanonicalConnectorDescPair = connector.BuildFromRecord();
                ElementRuleRow reverseConnectorPair = connector.BuildToRecord();

                theResult.Add(reverseConnectorPair);

                string[] array = reverseConnectorPair.columns;
                if (array[0] != array[2] || array[1] != array[3])
                {
                    theResult.Add(aMM3CanonicalConnectorDescPair);
                }
            }

            // Sorting happens once, after all rows are added.
            theResult.EnsureSorted();

            return theResult;
        }

    }
}
