/*
 * Keeps aggregation connectors from an element to its parent element, limited to the child/parent
 * stereotype pairs held in StereotypeMappingCache. Before deletion, the inherited deletion's
 * select statement is set to a loaded query whose hierarchy placeholder is replaced by the
 * stereotype pair filter. Generation builds one query from FromObjectsQuery, StereotypePairFilter
 * and ParentEndObjectsQuery, then creates a connector to the parent of each element it returns and
 * stops at the first failure. The query fragments are joined as plain strings, so their leading
 * AND and trailing spaces keep the combined SQL valid.
 */
namespace ConnectorEnds
{
    using System;
    using Norvimex.CoreTypeWrappers;
    using Norvimex.Utilities;
    using Hierarchy;
    using Norvimex.ModelingLanguage;
    using Norvimex.ImplicitConnection;
    using App.DiagramMaintenance;
    using Utilities;

    /// <summary>
    /// Aggregation connectors between an element and its parent, limited to the child/parent
    /// stereotype pairs configured in StereotypeMappingCache.
    /// </summary>
    class AggregationConnectionType : ImplicitConnectorBase
    {
        /// <summary>
        /// The stereotype goes to the base constructor and is also stored in ConnectorStereotype,
        /// which the queries and connector creation below read.
        /// </summary>
        internal AggregationConnectionType(string sName, string sGeneratedConnectorAlias) :
            base(sName, "LABN_Aggregation", sGeneratedConnectorAlias)
        {
            ConnectorStereotype = "LABN_Aggregation";
        }

        internal override bool DeleteImplicitConnectorsThatShouldNoLongerExist(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            // A read-only repository counts as success, so nothing is deleted and the caller sees
            // no error.
            if (RepositoryHolder.Connection.IsReadOnly()) 
                return true;

            string sql = DecryptSqlStatement(SqlQueryResources.Queries.OutdatedHierarchyAggregationQuery);
            // The #AND_HIERARCHIES# token becomes the stereotype pair filter, and with no pairs
            // configured that filter is an empty string.
            SqlSelect_FromElmID_ToElmID_ThatShouldNotExist = sql.Replace(HierarchiesVariable, StereotypePairFilter);

            return base.DeleteImplicitConnectorsThatShouldNoLongerExist(progressTrackerL2, bRefreshOpenDiagrams);
        }

        internal override bool GenerateMissingImplicitConnectors(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            // Stays true only if every element gets its connector and nothing throws. Connectors
            // made before a failure are kept.
            bool msgbxRet = true;
            try
            {
                progressTrackerL2.Report_GenerationOfMissingImplicitConnectors();
                string sql = this.BuildElementsToConnectQuery(); // ConcreteSqlStatementThatSelectsElementsTheirChildrenAndConnectors
                // The query orders rows by the parent's stereotype, so connectors are created
                // grouped by parent stereotype.
                EA.Collection elms = RepositoryHolder.Connection.ElementRepository.GetElementSet(sql, 2);
                LNProgressTracker progressTrackerOfElements = new SubProgressTracker(progressTrackerL2, elms.Count, ReportPlacement.ReportLocalPosition);
                foreach (EA.Element child in elms)
                {
                    // The first failed creation ends the loop, and the remaining elements get no
                    // connector in this run.
                    if (!TryCreateConnector(child, ConnectorTypeResolver.GetConnectorType(ConnectorStereotype), ConnectorStereotype))
                    {
                        msgbxRet = false;
                        break;
                    }

                    progressTrackerOfElements.IncrementLocalPositionAndReportProgress();
                }
            }
            catch (Exception e)
            {
                msgbxRet = false;
            }
            if (!msgbxRet)
                MessageHelper.ShowError("Could not generate connections", false);

            // Open diagrams are refreshed whether or not generation succeeded.
            if (bRefreshOpenDiagrams)
                RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);

            return msgbxRet;
        }

        internal bool TryCreateConnector(EA.Element elm, string sConnectorType, string sConnectorStereotype)
        {
            StereotypeNames selfConnectorCheck = new StereotypeNames(sConnectorStereotype);
            int iParentID = elm.ParentID;
            // The connector runs from the element to the element's ParentID, using the generated
            // alias.
            return ConnectorCreator.CreateConnector(elm, iParentID, sConnectorType, selfConnectorCheck, GeneratedConnectorAlias, true);
        }

        internal string BuildStartObjectsQuery()
        {
            // Selects objects that start a connector of this stereotype whose StyleEx contains the
            // alias marker, with the database's wildcard character on both sides.
            return @"select * from t_object where t_object.Object_ID in (select Start_Object_ID from t_connector where t_connector.StyleEx like '"
                + ImplicitConnectionType.eadbType.WildcardCharacter + "alias=°;"
                + ImplicitConnectionType.eadbType.WildcardCharacter + "' and t_connector.Stereotype='"
                + ConnectorStereotype
                + "')";
        }

        internal string BuildElementsToConnectQuery()
        {
            // ReplaceWildcards runs once on the joined string. The stereotype variable in
            // ParentEndObjectsQuery is filled first, so elements already connected to their parent
            // are excluded through NOT IN.
            return NoteQueryParser.ReplaceWildcards(this.FromObjectsQuery + StereotypePairFilter + @"AND oFrom.Object_ID NOT IN (" + this.ParentEndObjectsQuery.Replace(SqlVariable_Stereotype, ConnectorStereotype) + @") ORDER BY oTo.Stereotype");
        }

        /// <summary>
        /// Very specific for LABN_Aggregations, because we need:
        /// - to identify the pair-wise connected elements FROM and TO via their stereotypes
        /// </summary>
        internal string StereotypePairFilter
        {
            get
            {
                ConnectorCatalog.StereotypeMappingCache stereotypePairs = ConnectorCatalog.StereotypeMappingCache.Instance;

                string ret = @"";
                // With two pairs the result is "AND((oFrom.Stereotype = 'A' AND oTo.Stereotype =
                // 'B') OR (oFrom.Stereotype = 'C' AND oTo.Stereotype = 'D') )". The child
                // stereotype comes from GetChildKey and the parent stereotype from the indexer.
                int count = stereotypePairs.Count;
                // With no pairs configured, the result is empty. The opening "AND(" and the
                // closing ")" are added only when count > 0.
                if (count > 0)
                    ret += @"AND(";
                int i = 0;
                foreach (string key in stereotypePairs.Keys)
                {
                    ret += @"(oFrom.Stereotype = '" + stereotypePairs.GetChildKey(key) + @"' AND oTo.Stereotype = '" + stereotypePairs[key] + @"') ";
                    i++;
                    // An OR goes only between entries, because i is compared with the count before
                    // the next entry is added.
                    if (i < count)
                        ret += @"OR ";
                }
                if (count > 0)
                    ret += @")";

                return ret;
            }
        }

        internal string FromObjectsQuery
        {
            get
            {
                // oTo is the parent row joined through ParentID. The fragment ends with a space
                // because the pair filter is appended directly after it.
                return @"SELECT oFrom.* FROM t_object oFrom LEFT JOIN t_object oTo ON oFrom.ParentID = oTo.Object_ID WHERE oFrom.Stereotype LIKE 'LABN_#WC#' AND oFrom.Package_ID IN (SELECT "
                    + eadbType.PackageIdColumn
                    + @" from t_object where Object_Type = 'Package' and Stereotype like 'LNCAT_#WC#') AND NOT oFrom.ParentID = 0 ";
            }
        }

        internal string ParentEndObjectsQuery
        {
            get
            {
                // Returns IDs of LABN_ elements in LNCAT_ packages that already start a connector
                // of the given stereotype ending at their own parent.
                return @"SELECT o.Object_ID FROM t_object o, t_connector c WHERE c.Start_Object_ID = o.Object_ID AND o.stereotype LIKE 'LABN_#WC#' AND NOT o.ParentID = 0 AND o.Package_ID IN (SELECT "
                    + eadbType.PackageIdColumn
                    + @" from t_object where Object_Type = 'Package' and Stereotype like 'LNCAT_#WC#') AND c.Stereotype = '#stereotype#' AND o.ParentID = c.End_Object_ID ";
            }
        }

        /// <summary>
        /// This token in the outdated-aggregation query is replaced by StereotypePairFilter.
        /// </summary>
        private static string HierarchiesVariable = @"#AND_HIERARCHIES#";
    }
}
