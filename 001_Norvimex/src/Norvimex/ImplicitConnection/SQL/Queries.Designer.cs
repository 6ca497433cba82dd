namespace Norvimex.ImplicitConnection.SQL
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Queries
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Queries()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager QueryResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Norvimex.ImplicitConnection.SQL.Queries", typeof(Queries).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string OutdatedHierarchiesWithGeneratedAggregation
        {
            get { return QueryResourceManager.GetString("_002_Outdated_Hierarchies_that_have_gen_aggregation_but_SHOULD_NOT_have_ANY", resourceCulture); }
        }

        internal static string ShouldHaveAggregationFromCarriedEntities
        {
            get { return QueryResourceManager.GetString("_005a_1_1_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_carried_entities", resourceCulture); }
        }

        internal static string ShouldHaveAggregationFromCarriedDataObjects
        {
            get { return QueryResourceManager.GetString("_005a_1_2_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_carried_data_objects", resourceCulture); }
        }

        internal static string ShouldHaveAggregationFromCarriedRepresentations
        {
            get { return QueryResourceManager.GetString("_005a_1_3_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_carried_representations", resourceCulture); }
        }

        internal static string ShouldHaveAggregationFromAccessedEntities
        {
            get { return QueryResourceManager.GetString("_005a_2_1_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_accessed_entities", resourceCulture); }
        }

        internal static string ShouldHaveAggregationFromAccessedDataObjects
        {
            get { return QueryResourceManager.GetString("_005a_2_2_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_accessed_data_objects", resourceCulture); }
        }

        internal static string ShouldHaveAggregationFromAccessedRepresentations
        {
            get { return QueryResourceManager.GetString("_005a_2_3_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_accessed_data_representations", resourceCulture); }
        }

        internal static string ShouldHaveAggregationFromAggregatedChildren
        {
            get { return QueryResourceManager.GetString("_005a_3_1_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_aggregated_children", resourceCulture); }
        }

        internal static string EntitiesWithAggregation
        {
            get { return QueryResourceManager.GetString("_005b_Entities_and_Performers_that_HAVE_an_Aggregation_or_Ownership_connector", resourceCulture); }
        }

        internal static string EntitiesWithGeneratedAggregation
        {
            get { return QueryResourceManager.GetString("_005c_Entities_and_Performers_that_HAVE_a_GENERATED_Aggregation_connector", resourceCulture); }
        }

        internal static string ExchangersWithNonGeneratedAggregation
        {
            get { return QueryResourceManager.GetString("_006_Entities_and_Exchangers_that_have_a_Non_GENERATED_aggregation_or_Ownership_connector", resourceCulture); }
        }

        internal static string AggregatingExchangerParentsMissing
        {
            get { return QueryResourceManager.GetString("_006a_AggregatingExchangerParents_that_should_have_aggregation_or_Ownership", resourceCulture); }
        }

        internal static string AggregatingExchangerParentsWithGenerated
        {
            get { return QueryResourceManager.GetString("_006c_AggregatingExchangerParents_that_HAVE_a_GENERATED_aggregation", resourceCulture); }
        }

        internal static string RolesRealizingSlMissingAggregation
        {
            get { return QueryResourceManager.GetString("_007d_Entities_and_Roles_realizing_sl_that_should_have_aggregation_but_have_none", resourceCulture); }
        }

        internal static string RolesRealizingSlWithGeneratedAggregation
        {
            get { return QueryResourceManager.GetString("_007e_Entities_and_Roles_realizing_sl_that_have_gen_aggregation_but_SHOULD_NOT_have_ANY", resourceCulture); }
        }

        internal static string IndividualsMissingAggregation
        {
            get { return QueryResourceManager.GetString("_010_Entities_and_Individuals_that_should_have_aggregation_but_have_none", resourceCulture); }
        }

        internal static string IndividualsWithUnexpectedGeneratedAggregation
        {
            get { return QueryResourceManager.GetString("_011_Entities_and_Individuals_that_have_gen_aggregation_but_SHOULD_NOT_have_ANY", resourceCulture); }
        }

        internal static string LogicalNodesWithAggregation
        {
            get { return QueryResourceManager.GetString("_040_Entities_and_LogicalNodes_that_HAVE_an_aggregation_connector", resourceCulture); }
        }

        internal static string LogicalNodesWithGeneratedAggregation
        {
            get { return QueryResourceManager.GetString("_041_Entities_and_LogicalNodes_that_HAVE_a_GENERATED_aggregation_connector", resourceCulture); }
        }

        internal static string LogicalNodeApplicationsWithoutAdsMissing
        {
            get { return QueryResourceManager.GetString("_042_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Applications_WITHOUT_ADS", resourceCulture); }
        }

        internal static string LogicalNodeComponentsWithoutAdsMissing
        {
            get { return QueryResourceManager.GetString("_044_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Components_WITHOUT_ADS", resourceCulture); }
        }

        internal static string LogicalNodeApplicationsWithAdsMissing
        {
            get { return QueryResourceManager.GetString("_046_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Applications_WITH_ADS", resourceCulture); }
        }

        internal static string LogicalNodeComponentsWithAdsMissing
        {
            get { return QueryResourceManager.GetString("_048_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Components_WITH_ADS", resourceCulture); }
        }

        internal static string CommunicationNetworksMissingAggregation
        {
            get { return QueryResourceManager.GetString("_060a_Entities_and_ComNWs_that_should_have_aggregation", resourceCulture); }
        }

        internal static string CommunicationNetworksWithAggregation
        {
            get { return QueryResourceManager.GetString("_060b_Entities_and_ComNWs_that_HAVE_aggregation", resourceCulture); }
        }

        internal static string CommunicationNetworksWithGeneratedAggregation
        {
            get { return QueryResourceManager.GetString("_060C_Entities_and_ComNWs_that_HAVE_a_GENERATED_aggregation", resourceCulture); }
        }

        internal static string DeleteConnectorSql
        {
            get { return QueryResourceManager.GetString("_900_Delete_Connector", resourceCulture); }
        }
    }
}
