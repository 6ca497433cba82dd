/*
 * Builds and runs the SQL that decides which LABN_Aggregation connectors to generate or delete,
 * based on elements nested inside a parent element. The child/parent stereotype pairs come from
 * StereotypePairRegistry and form a filter that is rebuilt on every read. Deletion puts that
 * filter into a stored query, stores the result in the inherited delete-query field and then lets
 * the base class run it. Generation finds nested elements that lack a connector of this stereotype
 * to their parent and creates one from each such element to its ParentID.
 */
using System;
using EaProcesses;
using Norvimex.ImplicitConnection;

namespace ImplicitConnectors
{
    internal class AggregationConnectionType : SqlImplicitConnectionType
    {
        /// <summary>
        /// Placeholder in the stored outdated-hierarchies query; it is replaced by
        /// HierarchyPairsFilter just before deletion runs.
        /// </summary>
        private static string SqlVariable_AndHierarchies = "#AND_HIERARCHIES#";

        internal AggregationConnectionType(string sName, string sGeneratedConnectorAlias) : base(sName, "LABN_Aggregation", sGeneratedConnectorAlias)
        {
            ConnectorStereotype = "LABN_Aggregation";
        }

        internal override bool DeleteImplicitConnectorsThatShouldNoLongerExist(Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            // When the context asks to skip deletion, the method reports success without querying
            // or touching any connector.
            if (EaContext.Current.SkipConnectorDeletion())
            {
                return true;
            }

            string sql = DecryptSqlStatement(Norvimex.ImplicitConnection.SQL.Queries.OutdatedHierarchiesWithGeneratedAggregation);
            // The field must be set before the base call, because the base method runs whatever
            // query this field holds. With an empty registry the placeholder becomes an empty
            // string, so no pair restriction is added.
            SqlSelect_FromElmID_ToElmID_ThatShouldNotExist = sql.Replace(SqlVariable_AndHierarchies, HierarchyPairsFilter);
            return base.DeleteImplicitConnectorsThatShouldNoLongerExist(progressTrackerL2, bRefreshOpenDiagrams);
        }

        internal override bool GenerateMissingImplicitConnectors(Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            bool bReturn = true;

            try
            {
                progressTrackerL2.Report_GenerationOfMissingImplicitConnectors();

                string sql = GetMissingConnectorsSql();
                // The repository runs the SQL from GetMissingConnectorsSql and returns the
                // matching elements as an EA collection.
                EA.Collection elements = EaContext.Current.Repository.GetElementSet(sql, 2);

                // Child tracker sized to the element count, so progress advances once per created
                // connector.
                Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL3 = new ProgressReporting.ChildProgressTracker(progressTrackerL2, elements.Count, ProgressReporting.ProgressReportMode.ReportLocalPosition);

                foreach (EA.Element element in elements)
                {
                    // The first failed creation ends the loop; connectors created before it stay
                    // in the model.
                    if (!CreateConnectorForElement(element, MetamodelSupport.StereotypeResolver.GetConnectorType(ConnectorStereotype), ConnectorStereotype))
                    {
                        bReturn = false;
                        break;
                    }

                    progressTrackerL3.IncrementLocalPositionAndReportProgress();
                }
            }
            catch (Exception)
            {
                // Any exception, from the query or from connector creation, is turned into a false
                // result and the same error message.
                bReturn = false;
            }

            if (!bReturn)
                UserMessaging.UserMessage.ShowError("Could not generate connections", false);
            // The refresh runs whether or not generation succeeded.
            if (bRefreshOpenDiagrams)
                EaContext.Current.Repository.RefreshOpenDiagrams(true);
            return bReturn;
        }

        internal bool CreateConnectorForElement(EA.Element elm, string sConnectorType, string sConnectorStereotype)
        {
            MetamodelSupport.ConnectorStereotypeSpec stereotypeSpec = new MetamodelSupport.ConnectorStereotypeSpec(sConnectorStereotype);
            // The connector always runs from the element to its own parent, taken from
            // elm.ParentID.
            return ConnectorFactory.CreateConnector(elm, elm.ParentID, sConnectorType, stereotypeSpec, GeneratedConnectorAlias, true);
        }

        internal string GetElementsWithGeneratedConnectorSql()
        {
            // Selects elements that start a connector with this stereotype and whose StyleEx
            // contains "alias=°;". The wildcard character comes from eadbType, so the LIKE pattern
            // fits the database in use.
            return "select * from t_object where t_object.Object_ID in (select Start_Object_ID from t_connector where t_connector.StyleEx like '"
                   + ImplicitConnectionType.eadbType.WildcardChar + "alias=°;" + ImplicitConnectionType.eadbType.WildcardChar
                   + "' and t_connector.Stereotype='" + ConnectorStereotype + "')";
        }

        internal string GetMissingConnectorsSql()
        {
            // Concatenation order matters. The base query (ending in a space) comes first, then
            // the pair filter (starting with AND), then a NOT IN that drops sources already
            // holding a connector of this stereotype to their parent. The stereotype placeholder
            // in ExistingConnectorSourcesSql is filled in here, and rows are ordered by the
            // parent's stereotype.
            return SqlQueryRunner.PrepareSql(BaseAggregationSourceSql + HierarchyPairsFilter
                   + "AND oFrom.Object_ID NOT IN (" + ExistingConnectorSourcesSql.Replace(SqlVariable_Stereotype, ConnectorStereotype) + ") ORDER BY oTo.Stereotype");
        }

        /// <summary>
        /// Builds "AND((child/parent pair) OR (pair) )". For example two pairs give "AND((oFrom…
        /// AND oTo…) OR (oFrom… AND oTo…) )". With an empty registry the result is empty.
        /// </summary>
        internal string HierarchyPairsFilter
        {
            get
            {
                MetamodelSupport.StereotypePairRegistry registry = MetamodelSupport.StereotypePairRegistry.Instance;
                string filter = "";
                int count = registry.Count;
                if (count > 0)
                    filter += "AND(";

                int index = 0;
                foreach (string key in registry.Keys)
                {
                    filter = filter + "(oFrom.Stereotype = '" + registry.GetChildStereotype(key) + "' AND oTo.Stereotype = '" + registry.GetParentStereotype(key) + "') ";
                    index++;
                    // OR is added only while more pairs follow, so three pairs give "(p1) OR (p2)
                    // OR (p3) " with no trailing OR.
                    if (index < count)
                        filter += "OR ";
                }

                if (count > 0)
                    filter += ")";
                return filter;
            }
        }

        internal string BaseAggregationSourceSql
        {
            get
            {
                // Sources are LABN_-stereotyped elements with a nonzero ParentID, in packages
                // whose package element carries an LNCAT_ stereotype. The left join exposes the
                // parent as oTo so the pair filter can test oTo.Stereotype. The #WC# markers stay
                // in the text here.
                return "SELECT oFrom.* FROM t_object oFrom LEFT JOIN t_object oTo ON oFrom.ParentID = oTo.Object_ID WHERE oFrom.Stereotype LIKE 'LABN_#WC#' AND oFrom.Package_ID IN (SELECT "
                       + ImplicitConnectionType.eadbType.PackageIdColumn
                       + " from t_object where Object_Type = 'Package' and Stereotype like 'LNCAT_#WC#') AND NOT oFrom.ParentID = 0 ";
            }
        }

        internal string ExistingConnectorSourcesSql
        {
            get
            {
                // Ids of qualifying elements that already start a connector with the
                // '#stereotype#' stereotype that ends at their own parent. The placeholder must be
                // replaced before this text is used.
                return "SELECT o.Object_ID FROM t_object o, t_connector c WHERE c.Start_Object_ID = o.Object_ID AND o.stereotype LIKE 'LABN_#WC#' AND NOT o.ParentID = 0 AND o.Package_ID IN (SELECT "
                       + ImplicitConnectionType.eadbType.PackageIdColumn
                       + " from t_object where Object_Type = 'Package' and Stereotype like 'LNCAT_#WC#') AND c.Stereotype = '#stereotype#' AND o.ParentID = c.End_Object_ID ";
            }
        }
    }
}
