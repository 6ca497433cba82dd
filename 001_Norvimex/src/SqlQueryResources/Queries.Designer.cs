namespace SqlQueryResources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Queries {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Queries() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceStore {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Norvimex.ImplicitConnection.SQL.Queries", typeof(Queries).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string OutdatedHierarchyAggregationQuery {
            get {
                return ResourceStore.GetString("_002_Outdated_Hierarchies_that_have_gen_aggregation_but_SHOULD_NOT_have_ANY", resourceCulture);
            }
        }
        
        internal static string EntityPerformerAggregationFromCarriedEntities {
            get {
                return ResourceStore.GetString("_005a_1_1_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_carried_entities", resourceCulture);
            }
        }
        
        internal static string EntityPerformerAggregationFromCarriedDataObjects {
            get {
                return ResourceStore.GetString("_005a_1_2_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_carried_data_objects", resourceCulture);
            }
        }
        
        internal static string EntityPerformerAggregationFromCarriedRepresentations {
            get {
                return ResourceStore.GetString("_005a_1_3_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_carried_representations", resourceCulture);
            }
        }
        
        internal static string EntityPerformerAggregationFromAccessedEntities {
            get {
                return ResourceStore.GetString("_005a_2_1_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_accessed_entities", resourceCulture);
            }
        }
        
        internal static string EntityPerformerAggregationFromAccessedDataObjects {
            get {
                return ResourceStore.GetString("_005a_2_2_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_accessed_data_objects", resourceCulture);
            }
        }
        
        internal static string EntityPerformerAggregationFromAccessedRepresentations {
            get {
                return ResourceStore.GetString("_005a_2_3_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_accessed_data_representations", resourceCulture);
            }
        }
        
        internal static string EntityPerformerAggregationFromAggregatedChildren {
            get {
                return ResourceStore.GetString("_005a_3_1_Entities_and_Performers_that_should_have_aggregation_or_Ownership_connector_Derived_from_aggregated_children", resourceCulture);
            }
        }
        
        internal static string EntityPerformersWithAggregationConnector {
            get {
                return ResourceStore.GetString("_005b_Entities_and_Performers_that_HAVE_an_Aggregation_or_Ownership_connector", resourceCulture);
            }
        }
        
        internal static string EntityPerformersWithGeneratedAggregation {
            get {
                return ResourceStore.GetString("_005c_Entities_and_Performers_that_HAVE_a_GENERATED_Aggregation_connector", resourceCulture);
            }
        }
        
        internal static string EntityExchangersWithNonGeneratedAggregation {
            get {
                return ResourceStore.GetString("_006_Entities_and_Exchangers_that_have_a_Non_GENERATED_aggregation_or_Ownership_connector", resourceCulture);
            }
        }
        
        internal static string AggregatingExchangerParentsMissingAggregation {
            get {
                return ResourceStore.GetString("_006a_AggregatingExchangerParents_that_should_have_aggregation_or_Ownership", resourceCulture);
            }
        }
        
        internal static string AggregatingExchangerParentsWithGeneratedAggregation {
            get {
                return ResourceStore.GetString("_006c_AggregatingExchangerParents_that_HAVE_a_GENERATED_aggregation", resourceCulture);
            }
        }
        
        internal static string RoleRealizingSlMissingAggregation {
            get {
                return ResourceStore.GetString("_007d_Entities_and_Roles_realizing_sl_that_should_have_aggregation_but_have_none", resourceCulture);
            }
        }
        
        internal static string RoleRealizingSlWithUnwantedGeneratedAggregation {
            get {
                return ResourceStore.GetString("_007e_Entities_and_Roles_realizing_sl_that_have_gen_aggregation_but_SHOULD_NOT_have_ANY", resourceCulture);
            }
        }
        
        internal static string IndividualEntitiesMissingAggregation {
            get {
                return ResourceStore.GetString("_010_Entities_and_Individuals_that_should_have_aggregation_but_have_none", resourceCulture);
            }
        }
        
        internal static string IndividualEntitiesWithUnwantedGeneratedAggregation {
            get {
                return ResourceStore.GetString("_011_Entities_and_Individuals_that_have_gen_aggregation_but_SHOULD_NOT_have_ANY", resourceCulture);
            }
        }
        
        internal static string LogicalNodeEntitiesWithAggregationConnector {
            get {
                return ResourceStore.GetString("_040_Entities_and_LogicalNodes_that_HAVE_an_aggregation_connector", resourceCulture);
            }
        }
        
        internal static string LogicalNodeEntitiesWithGeneratedAggregation {
            get {
                return ResourceStore.GetString("_041_Entities_and_LogicalNodes_that_HAVE_a_GENERATED_aggregation_connector", resourceCulture);
            }
        }
        
        internal static string LogicalNodeApplicationsWithoutAdsMissingAggregation {
            get {
                return ResourceStore.GetString("_042_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Applications_WITHOUT_ADS", resourceCulture);
            }
        }
        
        internal static string LogicalNodeComponentsWithoutAdsMissingAggregation {
            get {
                return ResourceStore.GetString("_044_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Components_WITHOUT_ADS", resourceCulture);
            }
        }
        
        internal static string LogicalNodeApplicationsWithAdsMissingAggregation {
            get {
                return ResourceStore.GetString("_046_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Applications_WITH_ADS", resourceCulture);
            }
        }
        
        internal static string LogicalNodeComponentsWithAdsMissingAggregation {
            get {
                return ResourceStore.GetString("_048_Entities_and_LogicalNodes_that_should_have_aggregation_connector__Components_WITH_ADS", resourceCulture);
            }
        }
        
        internal static string ComNwEntitiesMissingAggregation {
            get {
                return ResourceStore.GetString("_060a_Entities_and_ComNWs_that_should_have_aggregation", resourceCulture);
            }
        }
        
        internal static string ComNwEntitiesWithAggregation {
            get {
                return ResourceStore.GetString("_060b_Entities_and_ComNWs_that_HAVE_aggregation", resourceCulture);
            }
        }
        
        internal static string ComNwEntitiesWithGeneratedAggregation {
            get {
                return ResourceStore.GetString("_060C_Entities_and_ComNWs_that_HAVE_a_GENERATED_aggregation", resourceCulture);
            }
        }
        
        internal static string DeleteConnectorQuery {
            get {
                return ResourceStore.GetString("_900_Delete_Connector", resourceCulture);
            }
        }
    }
}
