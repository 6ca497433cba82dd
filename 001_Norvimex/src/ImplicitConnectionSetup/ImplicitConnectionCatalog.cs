/*
 * Builds, once at construction, an ordered list of implicit connection types and a list of
 * security requirement updaters. Both lists are chosen by loading two option sets.
 * GenerateImplicitInformation then runs the connection types first and the risk updaters second,
 * in list order, reporting through one progress tracker. It stops on cancellation or on the first
 * failure. DeleteGeneratedConnectors removes generated LABN_Aggregation connectors as a single
 * tracked step. Each "Apply to parents" type is added directly after the entity aggregation type
 * it accompanies, so the order of the list must be kept.
 */
using Norvimex.CoreTypes;
using System;
using System.Collections.Generic;

namespace ImplicitConnectionSetup
{
    internal class ImplicitConnectionCatalog
    {
        /// <summary>
        /// The order of this list is the order in which the types run.
        /// </summary>
        internal List<Norvimex.ImplicitConnection.ImplicitConnectionType> ConnectionTypes;

        internal List<SecurityRequirements.SecurityRequirementsUpdater> RiskRequirements;

        /// <summary>
        /// Both flags hold the result of Load on the matching option set.
        /// </summary>
        internal bool ConnectionOptionsLoaded;
        internal bool RiskOptionsLoaded;


        internal ImplicitConnectionCatalog()
        {
            ConnectionTypes = new List<Norvimex.ImplicitConnection.ImplicitConnectionType>();
            RiskRequirements = new List<SecurityRequirements.SecurityRequirementsUpdater>();

            ImplicitConnectors.ImplicitConnectorGenerationOptions connectorOptions = new ImplicitConnectors.ImplicitConnectorGenerationOptions();
            ConnectionOptionsLoaded = connectorOptions.Load();

            ImplicitConnectors.RiskInformationOptions riskOptions = new ImplicitConnectors.RiskInformationOptions();
            RiskOptionsLoaded = riskOptions.Load();

            // The parent-child aggregation type is added when the connector options fail to load,
            // or when that option is set.
            if (ConnectionOptionsLoaded == false || connectorOptions.AggregateChildrenByParents)
                ConnectionTypes.Add(new ImplicitConnectors.AggregationConnectionType("Aggregation of parent and child elements", "°"));

            // When neither option set loads, construction ends here, with only the parent-child
            // type and no risk updaters.
            if (ConnectionOptionsLoaded == false && RiskOptionsLoaded == false)
                return;

            // This if controls only the Add that follows it. The checks below it are separate
            // statements with their own conditions. The type is given six queries for missing
            // aggregations, one for existing ones and one for generated ones.
            if (connectorOptions.AggregateEntitiesByExchangers || connectorOptions.AggregateEntitiesByParents)
                ConnectionTypes.Add(new ImplicitConnectors.SqlListConnectionType("Aggregation of exchanged entities", "LABN_Aggregation", "°.",
                            new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.ShouldHaveAggregationFromCarriedEntities,
                                Norvimex.ImplicitConnection.SQL.Queries.ShouldHaveAggregationFromCarriedDataObjects,
                                Norvimex.ImplicitConnection.SQL.Queries.ShouldHaveAggregationFromCarriedRepresentations,
                                Norvimex.ImplicitConnection.SQL.Queries.ShouldHaveAggregationFromAccessedEntities,
                                Norvimex.ImplicitConnection.SQL.Queries.ShouldHaveAggregationFromAccessedDataObjects,
                                Norvimex.ImplicitConnection.SQL.Queries.ShouldHaveAggregationFromAccessedRepresentations }, new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.EntitiesWithAggregation }, new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.EntitiesWithGeneratedAggregation }, true));

                // This is the first of three ParentProcessingConnectionType entries. Each one
                // depends on AggregateEntitiesByParents and is placed right after the aggregation
                // type it follows.
                if (connectorOptions.AggregateEntitiesByParents)
                    ConnectionTypes.Add(new ImplicitConnectors.ParentProcessingConnectionType("Aggregation of exchanged entities - Apply to parents", "LABN_Aggregation", "°..", null));

                if (connectorOptions.AggregateEntitiesByExchangers)
                    ConnectionTypes.Add(new ImplicitConnectors.SqlImplicitConnectionType("Aggregation of entities by roles realizing swimlanes", "LABN_Aggregation", "°rs",
                                Norvimex.ImplicitConnection.SQL.Queries.RolesRealizingSlMissingAggregation,
                                Norvimex.ImplicitConnection.SQL.Queries.RolesRealizingSlWithGeneratedAggregation));

                if (connectorOptions.AggregateEntitiesByIndividuals)
                  ConnectionTypes.Add(new ImplicitConnectors.SqlImplicitConnectionType("Aggregation of entities by individuals playing roles", "LABN_Aggregation", "°i",
                                Norvimex.ImplicitConnection.SQL.Queries.IndividualsMissingAggregation,
                                Norvimex.ImplicitConnection.SQL.Queries.IndividualsWithUnexpectedGeneratedAggregation));

                if (connectorOptions.AggregateEntitiesByLogicalNodes)
                  ConnectionTypes.Add(new ImplicitConnectors.SqlListConnectionType("Aggregation of entities by logical nodes with deployed applications", "LABN_Aggregation", "°nd",
                                new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.LogicalNodeApplicationsWithoutAdsMissing,
                                    Norvimex.ImplicitConnection.SQL.Queries.LogicalNodeComponentsWithoutAdsMissing,
                                    Norvimex.ImplicitConnection.SQL.Queries.LogicalNodeApplicationsWithAdsMissing,
                                    Norvimex.ImplicitConnection.SQL.Queries.LogicalNodeComponentsWithAdsMissing }, new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.LogicalNodesWithAggregation }, new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.LogicalNodesWithGeneratedAggregation }, true));

                if (connectorOptions.AggregateEntitiesByParents)
                    ConnectionTypes.Add(new ImplicitConnectors.ParentProcessingConnectionType("Aggregation of entities by logical nodes - Apply to parents", "LABN_Aggregation", "°nd.", null));

                if (connectorOptions.AggregateEntitiesByCommunicationNetworks)
                  ConnectionTypes.Add(new ImplicitConnectors.SqlListConnectionType("Aggregation of entities by networks connecting logical nodes", "LABN_Aggregation", "°nw",
                               new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.CommunicationNetworksMissingAggregation },
                               new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.CommunicationNetworksWithAggregation },
                               new List<string>() { Norvimex.ImplicitConnection.SQL.Queries.CommunicationNetworksWithGeneratedAggregation }, true));

                if (connectorOptions.AggregateEntitiesByParents)
                    ConnectionTypes.Add(new ImplicitConnectors.ParentProcessingConnectionType("Aggregation of entities by networks - Apply to parents", "LABN_Aggregation", "°nw.", null));


            // Each updater is given a source query and an update query from RiskQueryResources.
            if (riskOptions.EntitiesIsr)
                RiskRequirements.Add(new SecurityRequirements.SecurityRequirementsUpdater("Implicit Information Security Requirements for Entities", RiskQueryResources.Queries.EntityRiskSourceQuery, RiskQueryResources.Queries.EntityRiskUpdateQuery));

            if (riskOptions.ExchangersIsr)
                RiskRequirements.Add(new SecurityRequirements.SecurityRequirementsUpdater("Implicit Information Security Requirements for Entities Exchangers", RiskQueryResources.Queries.ExchangerRiskSourceQuery, RiskQueryResources.Queries.ExchangerRiskUpdateQuery));
        }

        /// <summary>
        /// The total number of steps counts only the enabled groups. For example, 4 connection
        /// types and 2 updaters give 6 steps when both flags are set, and 4 when only connectors
        /// are requested. Returning false on cancellation or on any failed step skips every step
        /// after it, including all risk updates when a connector step fails.
        /// </summary>
        virtual internal bool GenerateImplicitInformation(IProgress<string> progressDescriptionUpdateProvider, IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider, bool bGenerateConnectors, bool bGenerateRiskInformation)
        {
            int iNumberOfWhatToDo = 0;

            if (bGenerateConnectors)
                iNumberOfWhatToDo = iNumberOfWhatToDo + ConnectionTypes.Count;

            if (bGenerateRiskInformation)
                iNumberOfWhatToDo = iNumberOfWhatToDo + RiskRequirements.Count;

            Norvimex.CoreTypeWrappers.LNProgressTracker progressTracker = new ProgressReporting.ProgressTracker(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider, iNumberOfWhatToDo);

            if (bGenerateConnectors)
                foreach (Norvimex.ImplicitConnection.ImplicitConnectionType connectionType in ConnectionTypes)
                {
                    // Cancellation is checked only between steps, through a static flag on
                    // ProgressTracker.
                    if (ProgressReporting.ProgressTracker.CancelRequested)
                        return false;

                    progressTracker.ReportProgressDescription(connectionType.Name);

                    if (!connectionType.UpdateImplicitConnectors(progressTracker))
                        return false;
                    
                    // The position advances only after a step has succeeded.
                    progressTracker.IncrementLocalPositionAndReportProgress();
                    progressTracker.Report_Done();
                }

            if (bGenerateRiskInformation)
                foreach (SecurityRequirements.SecurityRequirementsUpdater riskRequirement in RiskRequirements)
                {
                    if (ProgressReporting.ProgressTracker.CancelRequested)
                        return false;

                    progressTracker.ReportProgressDescription(riskRequirement.Name);
                    if (!riskRequirement.UpdateAll(progressTracker))
                        return false;
                    progressTracker.IncrementLocalPositionAndReportProgress();
                    progressTracker.Report_Done();
                }


            return true;
        }

        virtual internal bool DeleteGeneratedConnectors(IProgress<string> progressDescriptionUpdateProvider, IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider)
        {
            // The tracker is set up with a total of one step, because deletion is reported as a
            // single unit.
            Norvimex.CoreTypeWrappers.LNProgressTracker progressTracker = new ProgressReporting.ProgressTracker(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider, 1);

            progressTracker.ReportProgressDescription("Deletion of generated connectors");
            if (!Norvimex.ImplicitConnection.ImplicitConnectionType.DeleteGeneratedConnections("LABN_Aggregation", progressTracker))
                return false;
            progressTracker.IncrementLocalPositionAndReportProgress();
            progressTracker.Report_Done();
            
            return true;
        }


    }

}
