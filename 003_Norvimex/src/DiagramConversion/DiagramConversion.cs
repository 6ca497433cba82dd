/*
 * Builds SQL text over the t_object and t_connector tables, runs it through the repository, and
 * turns the results into id lists, element collections, CSV text or connector comparisons.
 * SqlLiteral doubles quotes in the strings that are spliced into quoted literals.
 * StereotypedPackageScope pairs a modeling item type with a package stereotype. It caches the ids
 * of the packages that carry that stereotype and uses them to restrict element queries.
 * ConnectorQueries holds static helpers that select, count, report and rewire connectors, and
 * several of them swallow exceptions and return null or false. ConnectorEqualityComparer decides
 * whether two connectors match under criteria that can each be switched off.
 */
namespace DiagramConversion {
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
internal static class SqlLiteral
{
    /// <summary>
    /// Doubling each single quote keeps a value inside its quoted SQL literal, so it's becomes
    /// it''s. A null input returns null, which string concatenation then renders as nothing.
    /// </summary>
    internal static string Escape(string value) {
        return value == null ? null : value.Replace("'", "''");
    }
}
/// <summary>
/// Describes the elements of one modeling item type that sit in packages whose package object
/// carries CategoryStereotype. The id list and the package list are filled lazily and rebuilt only
/// when a caller passes bRefresh.
/// </summary>
internal class StereotypedPackageScope
{
    internal Norvimex.ModelingLanguage.ModelingItemType ModelingType;
    internal string CategoryStereotype;
    /// <summary>
    /// Null until GetPackageIds first runs, then reused until a refresh is requested.
    /// </summary>
    private List<int> packageIds;
    private List<EA.Package> packages;
    internal StereotypedPackageScope(Norvimex.ModelingLanguage.ModelingItemType aModelingItemType, string sCatStereotype = null) : base()
    {
        ModelingType = aModelingItemType;
        // A null or empty category stereotype falls back to the name that StereotypeNameConverter
        // derives from the item type.
        CategoryStereotype = string.IsNullOrEmpty(sCatStereotype) ? ConnectorCatalog.StereotypeNameConverter.GetModelingItemTypeName(ModelingType) : sCatStereotype;
    }
    internal StereotypedPackageScope(string sElmStereotype, string sCatStereotype = null) : base()
    {
        // The stereotype-only constructor builds an ElementItemType from the element stereotype,
        // passing null as its first argument.
        ModelingType = new ConnectorCatalog.ElementItemType(null, sElmStereotype);
        CategoryStereotype = string.IsNullOrEmpty(sCatStereotype) ? ConnectorCatalog.StereotypeNameConverter.GetModelingItemTypeName(ModelingType) : sCatStereotype;
    }
    internal string PackageFilterClause { get {
            // The subquery reads PDATA1 of the package objects carrying the stereotype and matches
            // those values against Package_ID. A null, empty or whitespace-only stereotype gives
            // an empty clause, which leaves the caller's query unfiltered.
            if (!string.IsNullOrWhiteSpace(CategoryStereotype)) return " AND Package_ID IN (SELECT PDATA1 FROM t_object WHERE Object_Type='Package' AND Stereotype='" + SqlLiteral.Escape(CategoryStereotype) + "')";
            return "";
        }
    }
    internal EA.Collection StereotypedPackages { get {
            string query = ("SELECT * from t_object where Object_Type = 'Package' and Stereotype = '" + SqlLiteral.Escape(CategoryStereotype)) + "'";
            try {
                // Any failure is swallowed and reported as null, and PackageCount turns that null
                // into zero.
                return RepositoryManager.Instance.Repository.GetElementSet(query, 2);
            }
            catch (Exception) { }
            return null;
        }
    }
    internal List<int> GetPackageIds(bool bRefresh = false) {
        // The non-short-circuit | evaluates both operands, so with bRefresh the cached list is
        // replaced even if it was already filled.
        if (packageIds == null | bRefresh) packageIds = QueryPackageIds(CategoryStereotype);
        return packageIds;
    }
    internal List<EA.Package> GetPackages(bool bRefresh = false) {
        if (packages == null | bRefresh) {
            packages = new List<EA.Package>();
            // Ids are always re-queried here, even when bRefresh is false and only the package
            // cache was empty.
            List<int> ids = GetPackageIds(true);
            EA.Repository repository = RepositoryManager.Instance.Repository;
            foreach (int id in ids) {
                EA.Package package = repository.GetPackageByID(id);
                // Ids whose package lookup returns null are dropped, so this list can be shorter
                // than the id list.
                if (package != null) packages.Add(package);
            }
        }
        return packages;
    }
    internal string GetPackageIdsCsv(bool bRefresh) {
        // For ids 4, 9 and 12 the result is "4,9,12". An empty id list gives an empty string.
        string csv = "";
        foreach (int id in GetPackageIds(bRefresh)) {
            if (csv.Length > 0) csv = csv + ",";
            csv = csv + id.ToString();
        }
        return csv;
    }
    internal int PackageCount { get {
            // Runs a fresh query on every read instead of using the cached ids.
            EA.Collection packageSet = StereotypedPackages;
            if (packageSet == null) return 0;
            return packageSet.Count;
        }
    }
    internal EA.Collection ScopedElements { get {
            try {
                // ScopedElementQuery is null when the item type has neither a type nor a
                // stereotype, and that case yields null here rather than an empty collection.
                if (this.ScopedElementQuery == null) return null;
                return RepositoryManager.Instance.Repository.GetElementSet(this.ScopedElementQuery, 2);
            }
            catch (Exception) { }
            return null;
        }
    }
    /// <summary>
    /// Always returns a list. A failed or absent query gives an empty list.
    /// </summary>
    internal List<EA.Element> ScopedElementList { get {
            List<EA.Element> elements = new List<EA.Element>();
            EA.Collection collection = this.ScopedElements;
            if (collection != null) {
                foreach (EA.Element element in collection) elements.Add(element);
            }
            return elements;
        }
    }
    internal string ScopedElementQuery { get {
            // Returns null if there are no options.
            if (string.IsNullOrEmpty(ModelingType.ItemType) && string.IsNullOrEmpty(ModelingType.ItemStereotype)) return null;
            // Starts from the type and stereotype filter and, when a category stereotype is set,
            // adds a package restriction and sorts by Name.
            string query = BuildItemTypeQuery(ModelingType);
            if (!string.IsNullOrEmpty(CategoryStereotype)) {
                string idList;
                string repositoryType = RepositoryManager.Instance.Repository.RepositoryType();
                // For the two repository types named JET and ACCESS2007, the package ids are
                // fetched first (refreshing the cache) and inlined as a literal list. Other
                // repository types get a nested subquery instead.
                if (repositoryType == "JET" | repositoryType == "ACCESS2007") {
                    idList = GetPackageIdsCsv(true);
                    query = query + " AND Package_ID IN (" + idList + ") order by Name";
                }
                else query = query + " AND Package_ID IN (SELECT PDATA1 from t_object where Object_Type = 'Package' and Stereotype = '" + SqlLiteral.Escape(CategoryStereotype) + "') order by Name";
            }
            return query;
        }
    }
    internal static HashSet<int> GetPackageIdSet(string sPackageStereoType) {
        return new HashSet<int>(QueryPackageIds(sPackageStereoType));
    }
    /// <summary>
    /// Returns the PDATA1 value of every package object with the given stereotype. GetPackageIds
    /// and GetPackageIdSet both build on this method.
    /// </summary>
    internal static List<int> QueryPackageIds(string sPackageStereoType) {
        return SqlHelper.SelectIntValues("SELECT PDATA1 as RRRESULTTT FROM t_object where object_type = 'Package' and stereotype = '" + SqlLiteral.Escape(sPackageStereoType) + "'");
    }
    internal static string BuildPackageQuery(Norvimex.ModelingLanguage.ModelingItemType modelingItemType, EA.Package package) {
        string query = BuildItemTypeQuery(modelingItemType);
        // Returns null when there is no item type or no package, so callers must check for null
        // before running the query.
        if (string.IsNullOrEmpty(query) || (package == null)) return null;
        query = query + "AND Package_ID=" + package.PackageID.ToString();
        return query;
    }
    /// <summary>
    /// The WHERE text is assembled piece by piece: first the type filter, then the stereotype
    /// filter joined by AND. Without a stereotype, the query instead demands an empty or null
    /// Stereotype, so stereotyped rows are excluded. Example: type Class with no stereotype gives
    /// SELECT * from t_object WHERE  Object_Type='Class' AND (Stereotype = '' OR Stereotype IS
    /// NULL).
    /// </summary>
    internal static string BuildItemTypeQuery(Norvimex.ModelingLanguage.ModelingItemType modelingItemType) {
        if (modelingItemType == null) return null;
        string select = "SELECT * from t_object";
        string where = "";
        if (!string.IsNullOrEmpty(modelingItemType.ItemType)) where = where + " Object_Type='" + SqlLiteral.Escape(modelingItemType.ItemType) + "'";
        if (!string.IsNullOrEmpty(modelingItemType.ItemStereotype)) {
            if (!string.IsNullOrEmpty(where)) where = where + " AND";
            where = where + " Stereotype='" + SqlLiteral.Escape(modelingItemType.ItemStereotype) + "'";
        }
        else where = where + " AND (Stereotype = '' OR Stereotype IS NULL)";
        if (!string.IsNullOrEmpty(where)) where = " WHERE " + where;
        return select + where;
    }
    internal static string CategorizedLabnItemsQuery { get {
            RepositoryManager manager = RepositoryManager.Instance;
            string query = null;
            string idList;
            string repositoryType = manager.Repository.RepositoryType();
            // Uses the same repository-type split as ScopedElementQuery, but with LIKE patterns
            // that contain a #WC# token. The inline branch builds its id list with the same comma
            // loop as GetPackageIdsCsv.
            if (repositoryType == "JET" | repositoryType == "ACCESS2007") {
                List<int> ids = SqlHelper.SelectIntValues("SELECT PDATA1 as RRRESULTTT FROM t_object where object_type = 'Package' and stereotype like 'LNCAT_#WC#'");
                idList = "";
                foreach (int id in ids) {
                    if (idList.Length > 0) idList = idList + ",";
                    idList = idList + id.ToString();
                }
                query = "SELECT * FROM t_object WHERE stereotype like 'LABN_#WC#' AND Package_ID IN (" + idList + ") order by Name";
            }
            else query = ("SELECT * FROM t_object WHERE stereotype like 'LABN_#WC#' AND Package_ID IN (SELECT PDATA1 from t_object where Object_Type = 'Package' and Stereotype like 'LNCAT_" + "#" + "WC" + "#" + "') ") + "order by Name";
            return query;
        }
    }
    internal static string BuildStereotypeQuery(string sStereotype) {
        return "SELECT * FROM t_object WHERE stereotype='" + SqlLiteral.Escape(sStereotype) + "'";
    }
    internal static string AllLabnItemsQuery { get {
            return "SELECT * FROM t_object WHERE stereotype like 'LABN_#WC#'";
        }
    }
}
internal class ConnectorQueries {
    /// <summary>
    /// Each row's FromToIdKeyName column holds two comma-separated ids, so "12,40" becomes
    /// ElementPair(12, 40). Any failure makes the whole method return null rather than a partial
    /// list. That includes a failed query, bad XML, a missing column or a non-numeric id.
    /// </summary>
    internal static List<ElementPair> RunIdPairQuery(string sqlSelect) {
        List<ElementPair> pairs = new List<ElementPair>();
        try {
            string result = RepositoryManager.Instance.Repository.SQLQuery(sqlSelect);
            XmlDocument document = new XmlDocument();
            // With no resolver, the parser does not fetch external resources referenced by the
            // returned XML.
            document.XmlResolver = null;
            document.LoadXml(result);
            // Rows are read from the fixed EADATA/Dataset_0/Data/Row path of the query result.
            foreach (XmlNode row in document.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row")) {
                string[] ids = (row[ElementPair.FromToIdKeyName].InnerText).Split(',');
                int fromId = Convert.ToInt32(ids[0]);
                int toId = Convert.ToInt32(ids[1]);
                pairs.Add(new ElementPair(fromId, toId));
            }
        }
        catch (Exception) {
            return null;
        }
        return pairs;
    }
    /// <summary>
    /// Counts the elements connected to the reference element's parent, not to the element itself.
    /// A null element, a ParentID of 0 or a parent that cannot be found gives 0.
    /// </summary>
    internal static int CountParentConnections(EA.Element referenceElement, bool startRefElement, string connectorStereotype, string connectedElementStereotype, string extraCondition) {
        int count = 0;
        if (referenceElement != null) {
            int parentId = referenceElement.ParentID;
            if (parentId != 0) {
                EA.Element parent = RepositoryManager.Instance.Repository.GetElementByID(parentId);
                if (parent != null) count = CountConnectedElements(parent, startRefElement, connectorStereotype, connectedElementStereotype, extraCondition);
            }
        }
        return count;
    }
    internal static int CountConnectedElements(EA.Element referenceElement, bool startRefElement, string connectorStereotype, string connectedElementStereotype, string extraCondition) {
        // A failed query comes back as null and is counted as 0.
        EA.Collection elements = GetConnectedElements(referenceElement, startRefElement, connectorStereotype, connectedElementStereotype, extraCondition);
        if (elements == null) return 0;
        return elements.Count;
    }
    internal static EA.Collection GetConnectedElements(EA.Element referenceElement, bool bRefElementIsStart, string connectorStereotype, string connectedElementStereotype, string extraCondition) {
        EA.Collection elements = null;
        try {
            // bRefElementIsStart picks the direction. With true, the reference is matched on
            // start_object_id and the end objects are returned; with false, the reverse. Example:
            // element 7, true, connector stereotype flow gives ... c.start_object_id = 7 and
            // o.object_id = c.end_object_id and c.stereotype = 'flow'.
            System.Text.StringBuilder query = new System.Text.StringBuilder("select o.object_id from t_object o, t_connector c where").Append(bRefElementIsStart ? " c.start_object_id = " : " c.end_object_id = ").Append(referenceElement.ElementID).Append(bRefElementIsStart ? " and o.object_id = c.end_object_id" : " and o.object_id = c.start_object_id");
            if (connectorStereotype != null && connectorStereotype.Length > 0) query.Append(" and c.stereotype = '").Append(SqlLiteral.Escape(connectorStereotype)).Append("'");
            if (connectedElementStereotype != null && connectedElementStereotype.Length > 0) query.Append(" and o.stereotype = '").Append(SqlLiteral.Escape(connectedElementStereotype)).Append("'");
            // extraCondition is appended verbatim and unescaped, so it has to start with its own
            // leading space and AND.
            if (extraCondition != null && extraCondition.Length > 0) query.Append(extraCondition);
            elements = RepositoryManager.Instance.Repository.GetElementSet(query.ToString(), 2);
        }
        catch (Exception) {
        }
        // Stays null if building or running the query throws, including when referenceElement is
        // null.
        return elements;
    }
    internal static List<int> GetConveyedConnectorIds(EA.Element conveyedElement) {
        // Selects connectors whose conveyed xref record mentions the element's guid in its
        // description. SqlHelper rewrites the #WC# and #+# tokens before the query runs.
        return SqlHelper.SelectIntColumn(SqlHelper.ReplacePlusTokens(SqlHelper.ReplaceWildcards("select Connector_ID from t_connector, t_xref, t_object where t_xref.Client = t_connector.ea_guid and t_xref.Behavior='conveyed' and t_xref.description LIKE '#WC#' #+# t_object.ea_guid #+# '#WC#' and t_object.Object_ID=" + conveyedElement.ElementID.ToString())), "Connector_ID", true);
    }
    internal static List<string> GetConnectorStereotypes(EA.Element theSourceElement, EA.Element theTargetElement, bool bDistinct = true) {
        string query = "select ";
        if (bDistinct) query = query + "distinct ";
        // Only connectors running from the source element to the target element are returned, not
        // the reverse direction. Duplicates are removed only when bDistinct is true, and the
        // results are ordered by stereotype.
        query = query + "c.Stereotype from t_connector c, t_object osrc, t_object odest where osrc.object_id = c.start_object_id and odest.object_id = c.end_object_id and osrc.Object_ID = '" + theSourceElement.ElementID.ToString() + "' and odest.Object_ID = '" + theTargetElement.ElementID.ToString() + "' order by c.Stereotype";
        return SqlHelper.SelectColumnValues(query, "Stereotype");
    }
    internal static List<int> GetConnectorIdsByStereotypes(EA.Element theSourceElement, EA.Element theTargetElement, string theConnectorStereotype = null, int iPackageID = 0) {
        // Matches ends by the stereotypes of the two given elements, not by their ids, so it
        // returns connectors between any elements with those stereotypes. A nonzero iPackageID
        // also requires both ends to lie in that package.
        string query = "select c.Connector_ID from t_connector c, t_object osrc, t_object odest where osrc.object_id = c.start_object_id and odest.object_id = c.end_object_id and osrc.stereotype = '" + SqlLiteral.Escape(theSourceElement.Stereotype) + "' and odest.stereotype = '" + SqlLiteral.Escape(theTargetElement.Stereotype) + "'";
        if (!string.IsNullOrEmpty(theConnectorStereotype)) query = query + " and c.stereotype = '" + SqlLiteral.Escape(theConnectorStereotype) + "'";
        if (iPackageID != 0) query = query + " and osrc.Package_ID = odest.Package_ID and osrc.Package_ID = " + iPackageID.ToString();
        return SqlHelper.SelectIntColumn(query, "Connector_ID", false);
    }
    internal static List<int> GetConnectorIdsBetween(EA.Element theSourceElement, EA.Element theTargetElement, string theConnectorStereotype) {
        List<int> ids = new List<int>();
        // A missing element or an empty stereotype returns an empty list without querying.
        if (theSourceElement == null || theTargetElement == null || string.IsNullOrEmpty(theConnectorStereotype)) return ids;
        ids = SqlHelper.SelectIntColumn("select c.Connector_ID from t_connector c, t_object osrc, t_object odest where osrc.object_id = c.start_object_id and odest.object_id = c.end_object_id and osrc.Object_ID = " + theSourceElement.ElementID.ToString() + " and odest.Object_ID = " + theTargetElement.ElementID.ToString() + " and c.stereotype = '" + SqlLiteral.Escape(theConnectorStereotype) + "'", "Connector_ID", true);
        return ids;
    }
    internal static List<int> GetAliasConnectorIds(string sConnectorStereotype) {
        // The styleEx pattern passes through ReplaceWildcards before the query runs.
        return SqlHelper.SelectIntColumn(SqlHelper.ReplaceWildcards("SELECT Connector_ID FROM t_connector WHERE Stereotype = '" + SqlLiteral.Escape(sConnectorStereotype) + "' AND styleEx like '%alias=°%'"), "Connector_ID", true);
    }
    internal static List<int> GetConnectorIdsByItemTypes(Norvimex.ModelingLanguage.ModelingItemType connectorModelingItemType, Norvimex.ModelingLanguage.ModelingItemType sourceElementModelingItemType, Norvimex.ModelingLanguage.ModelingItemType targetElementModelingItemType, HashSet<int> hsOnlyForConnectedElementIds, List<int> liExcludeParentPackageIds) {
        // c:Connector; osrc:Connected Source Element; odest:Connected Destination Element
        if (connectorModelingItemType == null) return null;
        // Joins each connector to its source and target objects so that filters can apply to both
        // ends.
        string select = "SELECT * from t_connector c, t_object osrc, t_object odest";
        string where = "";
        // Emptiness is tested on ItemType, but the value written into the SQL is
        // ItemTypeInDatabase.
        if (!string.IsNullOrEmpty(connectorModelingItemType.ItemType)) where = where + " c.Connector_Type='" + SqlLiteral.Escape(connectorModelingItemType.ItemTypeInDatabase) + "'";
        if (!string.IsNullOrEmpty(connectorModelingItemType.ItemStereotype)) {
            if (!string.IsNullOrEmpty(where)) where = where + " AND";
            where = where + " c.stereotype='" + SqlLiteral.Escape(connectorModelingItemType.ItemStereotype) + "'";
        }
        else where = where + " AND (c.stereotype = '' OR c.stereotype IS NULL)";
        // Conenction part:
        where = where + " AND osrc.object_id = c.start_object_id AND odest.object_id = c.end_object_id";
        // Connected Source Element (osrc)
        if (sourceElementModelingItemType != null) {
            // Source and target filters are each optional, and a null item type for an end leaves
            // that end unconstrained.
            if (!string.IsNullOrEmpty(sourceElementModelingItemType.ItemType)) where = where + " AND osrc.Object_Type='" + SqlLiteral.Escape(sourceElementModelingItemType.ItemType) + "'";
            if (!string.IsNullOrEmpty(sourceElementModelingItemType.ItemStereotype)) where = where + " AND osrc.Stereotype='" + SqlLiteral.Escape(sourceElementModelingItemType.ItemStereotype) + "'";
        }
        // Connected Target Element (odest)
        if (targetElementModelingItemType != null) {
            if (!string.IsNullOrEmpty(targetElementModelingItemType.ItemType)) where = where + " AND odest.Object_Type='" + SqlLiteral.Escape(targetElementModelingItemType.ItemType) + "'";
            if (!string.IsNullOrEmpty(targetElementModelingItemType.ItemStereotype)) where = where + " AND odest.Stereotype='" + SqlLiteral.Escape(targetElementModelingItemType.ItemStereotype) + "'";
        }
        // Exclude elements of the excluded parent packages:
        if ((liExcludeParentPackageIds != null && liExcludeParentPackageIds.Count > 0)) {
            // Example: excluded packages 3 and 5 give " NOT IN (3,5)", applied to both the source
            // and the target Package_ID.
            string notIn = " NOT IN (";
            bool first = true;
            foreach (int packageId in liExcludeParentPackageIds) {
                if (!first) notIn = notIn + ",";
                notIn = notIn + packageId.ToString();
                first = false;
            }
            notIn = notIn + ")";
            where = where + " AND osrc.Package_ID" + notIn;
            where = where + " AND odest.Package_ID" + notIn;
        }
        // Only for the elements specified in hsOnlyForConnectedElementIds
        if ((hsOnlyForConnectedElementIds != null && hsOnlyForConnectedElementIds.Count > 0)) {
            // Example: ids 8 and 11 keep connectors where either end is 8 or 11, not only those
            // where both ends are.
            string inList = " IN (";
            bool firstId = true;
            foreach (int elementId in hsOnlyForConnectedElementIds) {
                if (!firstId) inList = inList + ",";
                inList = inList + elementId.ToString();
                firstId = false;
            }
            inList = inList + ")";
            where = where + " AND (osrc.Object_ID" + inList;
            where = where + " OR odest.Object_ID" + inList + ")";
        }
        // The join condition is always appended, so the WHERE text is never empty at this point.
        if (!string.IsNullOrEmpty(where)) where = " WHERE " + where;
        return SqlHelper.SelectIntColumn(select + where, "Connector_ID", true);
    }
    internal static string BuildConnectorReport(List<int> lIdsOfConnectors) {
        // Convert connector ids to a CSV string of the connections
        string report = "Connector Source,Connector Target";
        // Example: one connector from A to B gives the header line, then A,B on its own
        // CRLF-separated line. Null or empty ids give only the header.
        List<string> endNames = GetConnectorEndNames(lIdsOfConnectors);
        if (endNames != null) {
            foreach (string line in endNames) report = report + "\r\n" + line;
        }
        return report;
    }
    internal static List<string> GetConnectorEndNames(List<int> lIdsOfConnectors) {
        if (lIdsOfConnectors == null || lIdsOfConnectors.Count < 1) return null;
        // #+# tokens are rewritten by ReplacePlusTokens before the query runs. Each result row is
        // the source name and target name joined by a comma, sorted by source and then target
        // name.
        string query = "select osrc.Name #+# ',' #+# odest.Name AS SourceAndTarget" + "\r\n" + "from " + "\r\n" + "    t_connector c, " + "\r\n" + "    t_object osrc, " + "\r\n" + "    t_object odest " + "\r\n" + "where " + "\r\n" + "        osrc.object_id = c.start_object_id " + "\r\n" + "    and odest.object_id = c.end_object_id " + "\r\n" + "\tand c.Connector_ID in (";
        bool first = true;
        foreach (int id in lIdsOfConnectors) {
            if (!first) query = query + ",";
            query = query + id.ToString();
            first = false;
        }
        query = query + ") order by osrc.name, odest.name";
        query = SqlHelper.ReplacePlusTokens(query);
        return SqlHelper.SelectColumnValues(query, null);
    }
    internal static bool IsConnectorTypeValid(string sConType) {
        // Accepts every value, so ValidateConnectorType rejects only null or empty types.
        return true;
    }
    internal static bool ValidateConnectorType(string sConType) {
        if ((string.IsNullOrEmpty(sConType)) || (!IsConnectorTypeValid(sConType))) {
            Norvimex.Logging.Logger.LogError("Invalid connector type: " + sConType, false);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Decide the effective connector type (intended to be used to define the
    /// ItemType element of a ModelingItemType)
    /// </summary>
    /// <param name="sConType"></param>
    /// <param name="sConStereotype"></param>
    /// <returns>
    /// If the connector type is null, empty or the derived type name then:
    /// If sConStereotype is null or empty return null
    /// Otherwise look up a support table and return the connector type that corresponds to the connector stereotype.
    /// </returns>
    internal static string ResolveConnectorType(string sConType, string sConStereotype) {
        // The comparison with DerivedTypeName ignores case, so any casing of it counts as no type.
        // In that case the type is looked up from the stereotype. If the lookup gives null or
        // empty, validation logs an error and the method returns null.
        if ((sConType == null) || (sConType.Equals(ConnectorCatalog.ReportTextConstants.DerivedTypeName, StringComparison.OrdinalIgnoreCase))) sConType = "";
        if (string.IsNullOrEmpty(sConType)) sConType = ConnectorCatalog.ConnectorStereotypeMappings.Instance.GetValueByKey(sConStereotype);
        if (!ValidateConnectorType(sConType)) return null;
        return sConType;
    }
    /// <summary>
    /// Moves each connector end that points at the duplicate onto the preserved element and saves
    /// it. When the duplicate is both client and supplier, only the client end is moved. The first
    /// exception ends the loop and returns false, and connectors saved before it stay changed.
    /// </summary>
    internal static bool ReassignConnectors(EA.Element duplicateElement, EA.Element ElementToBePreserved) {
        try {
            foreach (EA.Connector connector in duplicateElement.Connectors) {
                if (connector.ClientID == duplicateElement.ElementID) connector.ClientID = ElementToBePreserved.ElementID;
                else if (connector.SupplierID == duplicateElement.ElementID) connector.SupplierID = ElementToBePreserved.ElementID;
                connector.Update();
            }
        }
        catch (Exception) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Searches the links of the current diagram for the connector and selects it. Returns false
    /// when no diagram is open or the connector is not shown on it.
    /// </summary>
    internal static bool SelectConnectorInDiagram(int iConnectorID) {
        EA.Repository repository = RepositoryManager.Instance.Repository;
        EA.Diagram diagram = repository.GetCurrentDiagram();
        if (diagram != null) {
            foreach (EA.DiagramLink link in diagram.DiagramLinks) {
                EA.Connector connector = repository.GetConnectorByID(link.ConnectorID);
                if (connector.ConnectorID == iConnectorID) {
                    diagram.SelectedConnector = connector;
                    return true;
                }
            }
        }
        return false;
    }
}
/// <summary>
/// An instance of ConnectorEqualityComparer defines a set of criteria that are used to compare two connectors.
/// Methods and properties that use an instance of ConnectorEqualityComparer determine if two connectors
/// are equal according to these criteria.
/// </summary>
internal class ConnectorEqualityComparer {
/// <summary>
/// These connectors are equal if their connector type are equal (like "aggregation", "generalization", etc.)
/// </summary>
    internal bool CompareType = true;
/// <summary>
/// These connectors are equal if their connector stereotypes are equal (like "functional flow", "compose", etc.)
/// </summary>
    internal bool CompareStereotype = true;
/// <summary>
/// These connectors are equal if their connector names are equal (like "RData", "Entity", etc.)
/// </summary>
    internal bool CompareName = true;
/// <summary>
/// These connectors are equal if their source element and target element pair is equal.
/// </summary>
/// <remarks>In other words the connectors connect the same source element and the same target element.</remarks>
    internal bool CompareEndpoints = true;
/// <summary>
/// These connectors are equal if their role names at the source and the target endpoints are equal.
/// </summary>
    internal bool CompareRoles = true;
/// <summary>
/// These connectors are equal if they have the same content in their tagged value table.
/// </summary>
    internal bool CompareContent = true;
    /// <summary>
    /// The checks run in order and stop at the first enabled criterion that differs, so with every
    /// flag false any two connectors match. Type, stereotype and name use exact comparison, while
    /// roles ignore case. Endpoints must match in the same direction, so a reversed connector
    /// differs. Content is judged by ConnectorHelper.AreConveyedItemsEqual. Example: with only
    /// CompareRoles on, roles Owner/Part and owner/PART match.
    /// </summary>
    internal bool IsSameConnector(EA.Connector ca, EA.Connector cb) {
        // If we should be strict and the connectors have different types, then return False.
        if ((this.CompareType) && ca.Type != cb.Type) return false;
        // If we should be strict and the connectors have different stereotypes, then return False.
        if ((this.CompareStereotype) && ca.Stereotype != cb.Stereotype) return false;
        // If we should be strict and the connectors have different names, then return False.
        if ((this.CompareName) && ca.Name != cb.Name) return false;
        // If we should be strict and the connectors don't have the same pair of source and target elements, then return False.
        if ((this.CompareEndpoints) && (ca.ClientID != cb.ClientID || ca.SupplierID != cb.SupplierID)) return false;
        // If we should be strict and the connectors don't have the same pair of role names, then return False.
        if ((this.CompareRoles) && !(string.Equals(ca.ClientEnd.Role, cb.ClientEnd.Role, StringComparison.OrdinalIgnoreCase) && string.Equals(ca.SupplierEnd.Role, cb.SupplierEnd.Role, StringComparison.OrdinalIgnoreCase)))
            return false;
        // If we should be strict and the connectors don't have equal tagged value tables, then return False.
        if ((this.CompareContent) && !ConnectorHelper.AreConveyedItemsEqual(ca, cb)) return false;
        return true;
    }
}
}
