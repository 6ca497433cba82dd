/*
 * Holds a language metamodel as two linked dictionaries, metamodel elements and canonical
 * connectors, filled either from CSV rule text or from the repository's metamodel package. Once
 * the connector dictionary has built its connector graph, the element abstraction hierarchy can be
 * read out as ID or name lines, compared with the built-in default resources, or exported to a
 * file. Static helpers look up metamodel elements by stereotype in the configured metamodel
 * package and add or delete connectors between two such elements. Hierarchy calls return null or
 * false until populating has produced that graph.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using System.IO;
using EA;
using Norvimex.ModelingLanguage;

namespace ConnectorCatalog
{
    class MetamodelManager2
    {
        internal MetamodelElementDictionary MetamodelElements;
        internal CanonicalConnectorDictionary Connectors;
        /// <summary>
        /// Cached ID hierarchy lines; when non-null, GetIdHierarchy returns it without rebuilding
        /// from the connector graph.
        /// </summary>
        Norvimex.Reporting.TextLines idHierarchy;
        /// <summary>
        /// Cached name hierarchy lines, checked by GetNameHierarchy in the same way as idHierarchy.
        /// </summary>
        Norvimex.Reporting.TextLines nameHierarchy;
        internal Norvimex.Reporting.TextLines CurrentHierarchy;

        internal MetamodelManager2()
        {
            // Both dictionaries are given this manager at construction and are created together
            // here.
            MetamodelElements = new MetamodelElementDictionary(this);
            Connectors = new CanonicalConnectorDictionary(this);
        }

        /// <summary>
        /// Parses CSV rule text: the first line is a header, blank lines and lines starting with //
        /// are skipped, and every other line needs at least ten comma-separated columns or the
        /// access to column 9 throws. Each accepted line adds one connector link plus the base
        /// element (columns 0 and 1) and the abstract element (columns 2 and 3), the elements only
        /// when not yet present. Returns true when the connector dictionary holds any entries
        /// afterwards, including entries from earlier loads.
        /// </summary>
        internal bool LoadFromText(string sQuickLinks)
        {
            sQuickLinks = DiagramConversion.ElementRuleList.Normalize(sQuickLinks);
            string line = null;
            StringReader lineReader = new StringReader(sQuickLinks);
            string sCSVHeader = lineReader.ReadLine();  // skip header line
            while ((line = lineReader.ReadLine()) != null)
            {
                if (line == "")
                {
                    continue; // skip empty lines
                }
                if (line.StartsWith("//"))
                {
                    continue; // skip comment lines
                }
                // A plain split with no quote handling, so a comma inside a value shifts all later
                // columns.
                string[] lineArgs = line.Split(',');
                // A line whose tenth column is "from" in any case, e.g. "From" or "FROM", is
                // dropped before any connector or element is created from it.
                Boolean bSkipRelation = lineArgs[9].Equals("from", StringComparison.OrdinalIgnoreCase);
                if (bSkipRelation)
                {
                    // ignore this line
                    continue;
                }

                ConnectorLink link = new ConnectorLink(lineArgs);
                Connectors.AddCanonicalConnector(link);

                string sBaseElementStereotype = lineArgs[0];
                string sBaseElementType = lineArgs[1];
                string sAbstractElementStereotype = lineArgs[2];
                string sAbstractElementType = lineArgs[3];
                MetamodelElement baseElement = new MetamodelElement(sBaseElementStereotype, sBaseElementType);
                MetamodelElement abstractElement = new MetamodelElement(sAbstractElementStereotype, sAbstractElementType);
                MetamodelElements.AddIfMissing(baseElement);
                MetamodelElements.AddIfMissing(abstractElement);
            }

            return Connectors.Count > 0;
        }

        /// <summary>
        /// Loads in a fixed order: connector verbs for the package, then metamodel elements, then
        /// connectors with the given expansion mode. It stops with false at a null package or when
        /// no elements load, and otherwise returns whether at least one connector was loaded.
        /// </summary>
        internal bool PopulateFromPackage(Package LanguageMetamodelElementsPackage, ExpansionState mmConnectionExpansionType = ExpansionState.Expanded)
        {
            if (LanguageMetamodelElementsPackage == null)
            {
                return false;
            }

            // Make sure the Quick Metamodel Generalization Connectors Stereotypes are defined.
            var mmConnectorsStereotypes = ConnectorVerbDictionary.Instance;
            mmConnectorsStereotypes.LoadVerbs(LanguageMetamodelElementsPackage, false);


            // Make sure dictionaries have been populated.
            if (MetamodelElements.LoadFromRepository() <= 0)
            {
                return false;
            }

            return Connectors.LoadConnectorsFromRepository(mmConnectionExpansionType) > 0;
        }

        /// <summary>
        /// Returns the cached ID hierarchy when set; otherwise builds one from the connector graph,
        /// which yields null while the graph is not built.
        /// </summary>
        internal Norvimex.Reporting.TextLines GetIdHierarchy(bool bReload=false)
        {
            if (idHierarchy != null)
            {
                return idHierarchy;
            }
            return LoadHierarchy(ElementHierarchyMode.ElementAbstractionHierarchiesAsIDs, bReload);
        }

        /// <summary>
        /// Same as GetIdHierarchy, but for the name form of the hierarchy.
        /// </summary>
        internal Norvimex.Reporting.TextLines GetNameHierarchy(bool bReload=false)
        {
            if (nameHierarchy != null)
            {
                return nameHierarchy;
            }
            return LoadHierarchy(ElementHierarchyMode.ElementAbstractionHierarchiesAsNames, bReload);
        }
        
        /// <summary>
        /// Looks the element up in the configured metamodel package by stereotype, optionally
        /// narrowed by type; when nothing is found it returns null and, unless suppressed by the
        /// flag, logs an error.
        /// </summary>
        internal static EA.Element FindElementByStereotype(string sElementStereotype, string sElementType=null, bool bShowErrorIfElementNotFound=true)
        {
            var eaElement = DiagramConversion.PackageHelper.GetSingleElementByStereotype(LanguageConfiguration.Instance.MetamodelElementsPackage , sElementStereotype, sElementType);
            if(bShowErrorIfElementNotFound && eaElement==null)
            {
                Norvimex.Logging.Logger.LogError("Could not find metamodel element with stereotype '" + sElementStereotype + "'", false);
            }
            return eaElement;
        }

        /// <summary>
        /// Builds a stereotype-to-ElementID map from the stereotyped elements directly in the
        /// metamodel package; Dictionary.Add throws ArgumentException if two of them share a
        /// stereotype.
        /// </summary>
        internal Dictionary<string, int> GetStereotypeToIdMap() // returns metamodel elements by stereotype and their ElementID
        {
            Dictionary<string, int> metamodelElementsByStereotypeDictionary = new Dictionary<string, int>();

            var s = "select * from t_object where t_object.Package_ID = " + LanguageConfiguration.Instance.MetamodelElementsPackage.PackageID
                + " AND NOT Stereotype is null";
            // Option 2 makes EA treat the string as an SQL query that selects the element rows.
            var metamodelElements = DiagramConversion.RepositoryManager.Instance.Repository.GetElementSet(s, 2);
            foreach (Element e in metamodelElements)
            {
                metamodelElementsByStereotypeDictionary.Add(e.Stereotype, e.ElementID);
            }

            return metamodelElementsByStereotypeDictionary;
        }

        /// <summary>
        /// Returns false, after logging, only when neither the source nor the target carries the
        /// LNMT_AbstractMME stereotype; one side having it is enough to pass.
        /// </summary>
        internal bool ValidateGeneralization(ModelConnection metamodelElementGeneralizationConnectionRequest)
        {
            if (metamodelElementGeneralizationConnectionRequest.SourceElement.Stereotype != "LNMT_AbstractMME" && metamodelElementGeneralizationConnectionRequest.TargetElement.Stereotype != "LNMT_AbstractMME")
            {
                Norvimex.Logging.Logger.LogError("When using a Metamodel Element Generalization connector, the target element must be an Abstract Metamodel Element.", false);
                return false;
            }
            return true;
        }

        internal bool HasDuplicateConnector(ModelConnection connectionRequest, int metamodelElementsPackageID, bool bShowErrorIfMoreThanOneConnector=true)
        {
            // Finds existing connectors with the same stereotype between the request's source and
            // target.
            List<int> existingConnectorIDs = DiagramConversion.ConnectorQueries.GetConnectorIdsBetween(connectionRequest.SourceElement, connectionRequest.TargetElement, connectionRequest.StereotypeString);
            if (existingConnectorIDs.Count > 1 & bShowErrorIfMoreThanOneConnector)
            {
                Norvimex.Logging.Logger.LogError("There is (already) more than one metamodel connector like this:\r\n" + connectionRequest.AsShortCommaDelimitedString(), false);
            }
            // More than one match is only logged; any match at all, even a single one, is reported
            // as a duplicate.
            return (existingConnectorIDs.Count > 0);
        }

        /// <summary>
        /// Reads the specialization list from the connector graph in the requested ID or name form
        /// and wraps it as text lines; returns null when the graph, its element hierarchy or the
        /// list is missing.
        /// </summary>
        internal Norvimex.Reporting.TextLines LoadHierarchy(ElementHierarchyMode typeOfMetamodelInfo, bool bReload=false)
        {
            LogicalMetamodel.ConnectorGraphBuilder graphBuilder = Connectors.connectionExpander;
            if (graphBuilder == null || graphBuilder.ElementHierarchy == null)
            {
                return null;
            }

            List<string> csvElementAbstractionHeirarchy = graphBuilder.ElementHierarchy.GetSpecializationNames(typeOfMetamodelInfo);
            if (csvElementAbstractionHeirarchy == null)
            {
                return null;
            }

            Norvimex.Reporting.TextLines jsonAbstractionHeirarchy = new Norvimex.Reporting.TextLines(csvElementAbstractionHeirarchy);
            return jsonAbstractionHeirarchy;
        }

        /// <summary>
        /// True when the current ID hierarchy or the current name hierarchy equals the matching
        /// built-in default resource, compared as whole text ignoring case; a null hierarchy never
        /// matches.
        /// </summary>
        internal bool IsDefaultHierarchy()
        {
            // returns true if abstraction hierarchies information is default
            Norvimex.Reporting.TextLines jsonAbstractionHeirarchyByIDs = GetIdHierarchy(false);
            Norvimex.Reporting.TextLines jsonAbstractionHeirarchyByNames = GetNameHierarchy(false);

            Norvimex.Reporting.TextLines defaultJsonAncestorAbstractionHierarchyAsIDs = new Norvimex.Reporting.TextLines(Norvimex.Properties.Resources.ElementAbstractionHierarchiesAsIDs);            
            Norvimex.Reporting.TextLines defaultJsonAncestorAbstractionHierarchyAsNames = new Norvimex.Reporting.TextLines(Norvimex.Properties.Resources.ElementAbstractionHierarchiesAsNames);

            return (jsonAbstractionHeirarchyByIDs != null && jsonAbstractionHeirarchyByIDs.ToText().Equals(defaultJsonAncestorAbstractionHierarchyAsIDs.ToText(), StringComparison.OrdinalIgnoreCase))
                || (jsonAbstractionHeirarchyByNames != null && jsonAbstractionHeirarchyByNames.ToText().Equals(defaultJsonAncestorAbstractionHierarchyAsNames.ToText(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True whenever an ID hierarchy exists with non-empty text, so this and IsDefaultHierarchy
        /// can both be true for the same data.
        /// </summary>
        internal bool HasCustomHierarchy()
        {
            Norvimex.Reporting.TextLines jsonAbstractionHeirarchyByIDs = GetIdHierarchy(false);
            return jsonAbstractionHeirarchyByIDs != null && string.IsNullOrEmpty(jsonAbstractionHeirarchyByIDs.ToText())==false;
        }

        /// <summary>
        /// Resolves both ends by stereotype, logging when either is missing, then passes them to
        /// ConnectorHelper.AddConnectorOfType with an empty name and returns that call's result;
        /// the direction out-value is not used.
        /// </summary>
        internal static bool IsConnectorAllowed(string sConnectorStereotype, string sConnectorType, string sFromElementStereotype, string sFromElementType, string sToElementStereotype, string sToElementType)
        {
            EA.Element fromElement = FindElementByStereotype(sFromElementStereotype, sFromElementType, true);
            EA.Element toElement = FindElementByStereotype(sToElementStereotype, sToElementType, true);
            if (fromElement == null || toElement == null)
            {
                return false;
            }

            System.Boolean bDirectionIsFromOrigin;
            System.Boolean bUniqueCommaDelimitedConnectorListIsMarkedEmpty=false;
            return DiagramConversion.ConnectorHelper.AddConnectorOfType(fromElement, toElement, sConnectorType, sConnectorStereotype, "", true, out bDirectionIsFromOrigin, bUniqueCommaDelimitedConnectorListIsMarkedEmpty);
        }

        /// <summary>
        /// Deletes connectors leaving the from-element whose supplier is the to-element and whose
        /// stereotype and type match exactly. Null types are turned into empty strings first, so a
        /// null connector type matches only connectors with an empty type.
        /// </summary>
        internal static bool DeleteConnectors(string sConnectorStereotype, string sConnectorType, string sFromElementStereotype, string sFromElementType, string sToElementStereotype, string sToElementType)
        {
            bool bResult = false;
 
            if(sConnectorType==null)
            {
                sConnectorType = "";
            }
            if(sFromElementType==null)
            {
                sFromElementType = "";
            }
            if(sToElementType==null)
            {
                sToElementType = "";
            }
            EA.Element fromElement = FindElementByStereotype(sFromElementStereotype, sFromElementType, true);
            EA.Element toElement = FindElementByStereotype(sToElementStereotype, sToElementType, true);
            if (fromElement == null  || toElement == null)
            {
                return false;
            }
            int toElementID = toElement.ElementID;

            Collection eaConnectors = fromElement.Connectors;
            try
            {
                // Walks from the last index down so that deleting item i does not shift the
                // positions still to be visited; a forward loop would skip the item after each
                // deleted one. The index is a short to match Collection.GetAt and Delete.
                for (short i = (short)(eaConnectors.Count - 1); i >= 0; i--)
                {
                    EA.Connector connector = (EA.Connector)eaConnectors.GetAt(i);
                    if (toElementID == connector.SupplierID && connector.Stereotype == sConnectorStereotype && connector.Type == sConnectorType)
                    {
                        eaConnectors.Delete(i);
                    }
                }
                bResult = true;
            }
            catch (Exception)
            {
            }
            // True only when the whole loop finished without an exception, also when nothing
            // matched; any exception leaves it false.
            return bResult;
        }

        /// <summary>
        /// Writes the connector stereotype CSV to the file; false when the dictionary is absent or
        /// the write reports failure.
        /// </summary>
        internal bool ExportConnectors(string sOutputFileName)
        {
            if (Connectors == null)
            {
                return false;
            }
            
            return Norvimex.Logging.FileHelper.WriteFileText(sOutputFileName, Connectors.ExportConnectorStereotypesCsv(true), false);
        }

        /// <summary>
        /// Three modes are handled: the expanded connector list writes the connector CSV, and the
        /// two abstraction-hierarchy modes write the hierarchy text; any other mode returns false
        /// without writing.
        /// </summary>
        internal bool ExportHierarchy(ElementHierarchyMode typeOfMetamodelInfo, string sCsvFileName, bool bReload=false)
        {
            if (Connectors == null)
            {
                return false;
            }

            switch (typeOfMetamodelInfo)
            {
                case ElementHierarchyMode.ExpandedListOfConnectionTypesAndStereotypes:
                    {
                        string sCSVFileContent = Connectors.ExportConnectorsCsv(false);
                        return (Norvimex.Logging.FileHelper.WriteFileText(sCsvFileName, sCSVFileContent, false));
                    }
                case ElementHierarchyMode.ElementAbstractionHierarchiesAsIDs:
                case ElementHierarchyMode.ElementAbstractionHierarchiesAsNames:
                    {
                        // No hierarchy is available until the connector graph is built.
                        Norvimex.Reporting.TextLines hierarchy = LoadHierarchy(typeOfMetamodelInfo, bReload);
                        if (hierarchy == null)
                        {
                            return false;
                        }
                        string sCSVFileContent = hierarchy.ToText();
                        return (Norvimex.Logging.FileHelper.WriteFileText(sCsvFileName, sCSVFileContent, false));
                    }
            }
            return false;
        }
    }
}
