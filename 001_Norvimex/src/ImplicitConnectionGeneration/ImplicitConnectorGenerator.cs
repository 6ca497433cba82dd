/*
 * Builds an ordered list of connector generation steps and a list of risk requirement updaters
 * from two loaded option sets, then runs them in that order under one shared progress tracker. The
 * constructor fills ConnectionTypes and RiskRequirements. Generate counts the selected steps,
 * names each one in the progress display, runs it, and returns false on cancellation or on the
 * first failing step. DeleteGeneratedConnectors is a separate one-step pass that removes
 * connections tagged "LABN_Aggregation" without using either list. Both lists are built once per
 * instance, so option changes made after construction are not seen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media; // Requires reference to WindowsBase.dll

using Norvimex.CoreTypeWrappers;
using ConnectorEnds;
using Norvimex.ImplicitConnection;
using Norvimex.RiskBasedSecurity;
using Norvimex;
using SqlQueryResources;

namespace ImplicitConnectionGeneration
{
    class ImplicitConnectorGenerator 
    {
        /// <summary>
        /// Generate runs these in insertion order, so each "Apply to parents" entry runs directly
        /// after the per-source aggregation added just before it.
        /// </summary>
        internal List<ImplicitConnectionType> ConnectionTypes;
        internal List<SecurityRequirements.SecurityRequirementsUpdater> RiskRequirements;
        /// <summary>
        /// Holds the result of loading the connector options. The constructor uses it to choose
        /// steps, while Generate relies on its own bGenerateConnectors argument instead.
        /// </summary>
        internal bool ConnectorsEnabled;
        internal bool RiskInformationEnabled;
     
        internal ImplicitConnectorGenerator()
        {
            this.ConnectionTypes = new List<ImplicitConnectionType>();
            this.RiskRequirements = new List<SecurityRequirements.SecurityRequirementsUpdater>();

            ImplicitConnectorOptions connectorOptions = new ImplicitConnectorOptions();
            this.ConnectorsEnabled = connectorOptions.Load();

            ImplicitRiskGenerationOptions riskOptions = new ImplicitRiskGenerationOptions();
            this.RiskInformationEnabled = riskOptions.Load();

            // The parent-child aggregation is also added when connectors are disabled. For
            // example, if ConnectorsEnabled is false, this is the first and possibly only entry.
            if (!this.ConnectorsEnabled || connectorOptions.ChildrenByParents)
            {
                this.ConnectionTypes.Add(new AggregationConnectionType("Aggregation of parent and child elements", "°"));
            }

            // If both options are disabled, construction stops here, leaving only the parent-child
            // entry and no risk updaters. If connectors are disabled but risk is enabled,
            // execution falls through, and the connector option flags below still add their steps.
            if (!this.ConnectorsEnabled && !this.RiskInformationEnabled) return;

            if (connectorOptions.EntitiesByExchangers || connectorOptions.EntitiesByParents)
            {
                // This step is added when either option is set. With EntitiesByParents alone, it
                // still precedes the parent step below. Its first list gathers missing
                // aggregations from carried and accessed entities, data objects and
                // representations.
                this.ConnectionTypes.Add(new SqlListConnectionType("Aggregation of exchanged entities", "LABN_Aggregation", "°.", new List<string>() { Queries.EntityPerformerAggregationFromCarriedEntities, Queries.EntityPerformerAggregationFromCarriedDataObjects, Queries.EntityPerformerAggregationFromCarriedRepresentations, Queries.EntityPerformerAggregationFromAccessedEntities, Queries.EntityPerformerAggregationFromAccessedDataObjects, Queries.EntityPerformerAggregationFromAccessedRepresentations }, new List<string>() { Queries.EntityPerformersWithAggregationConnector }, new List<string>() { Queries.EntityPerformersWithGeneratedAggregation }, true));
            }

            if (connectorOptions.EntitiesByParents)
            {
                this.ConnectionTypes.Add(new ParentEntityConnectionType("Aggregation of exchanged entities - Apply to parents", "LABN_Aggregation", "°..", null));
            }

            if (connectorOptions.EntitiesByExchangers)
            {
                this.ConnectionTypes.Add(new ImplicitConnectorBase("Aggregation of entities by roles realizing swimlanes", "LABN_Aggregation", "°rs", Queries.RoleRealizingSlMissingAggregation, Queries.RoleRealizingSlWithUnwantedGeneratedAggregation));
            }

            if (connectorOptions.EntitiesByIndividuals)
            {
                this.ConnectionTypes.Add(new ImplicitConnectorBase("Aggregation of entities by individuals playing roles", "LABN_Aggregation", "°i", Queries.IndividualEntitiesMissingAggregation, Queries.IndividualEntitiesWithUnwantedGeneratedAggregation));
            }

            // Logical node steps cover applications and components, each with and without ADs,
            // through four separate missing-aggregation queries.
            if (connectorOptions.EntitiesByLogicalNodes)
            {
                this.ConnectionTypes.Add(new SqlListConnectionType("Aggregation of entities by logical nodes with deployed applications", "LABN_Aggregation", "°nd", new List<string>() { Queries.LogicalNodeApplicationsWithoutAdsMissingAggregation, Queries.LogicalNodeComponentsWithoutAdsMissingAggregation, Queries.LogicalNodeApplicationsWithAdsMissingAggregation, Queries.LogicalNodeComponentsWithAdsMissingAggregation }, new List<string>() { Queries.LogicalNodeEntitiesWithAggregationConnector }, new List<string>() { Queries.LogicalNodeEntitiesWithGeneratedAggregation }, true));
            }

            if (connectorOptions.EntitiesByParents)
            {
                this.ConnectionTypes.Add(new ParentEntityConnectionType("Aggregation of entities by logical nodes - Apply to parents", "LABN_Aggregation", "°nd.", null));
            }

            if (connectorOptions.EntitiesByCommunicationNetworks)
            {
                this.ConnectionTypes.Add(new SqlListConnectionType("Aggregation of entities by networks connecting logical nodes", "LABN_Aggregation", "°nw", new List<string>() { Queries.ComNwEntitiesMissingAggregation }, new List<string>() { Queries.ComNwEntitiesWithAggregation }, new List<string>() { Queries.ComNwEntitiesWithGeneratedAggregation }, true));
            }

            if (connectorOptions.EntitiesByParents)
            {
                this.ConnectionTypes.Add(new ParentEntityConnectionType("Aggregation of entities by networks - Apply to parents", "LABN_Aggregation", "°nw.", null));
            }

            //
            // Risk Generation
            //

            if (riskOptions.GenerateEntityRiskInformation)
            {
                // Each updater pairs a source query with an update query. Generate runs it through
                // UpdateAll after all connector steps.
                this.RiskRequirements.Add(new SecurityRequirements.SecurityRequirementsUpdater("Implicit Information Security Requirements for Entities", RiskQueryResources.Queries.EntityRiskSourceQuery, RiskQueryResources.Queries.EntityRiskUpdateQuery));
            }

            if (riskOptions.GenerateExchangerRiskInformation)
            {
                this.RiskRequirements.Add(new SecurityRequirements.SecurityRequirementsUpdater("Implicit Information Security Requirements for Entities Exchangers", RiskQueryResources.Queries.ExchangerRiskSourceQuery, RiskQueryResources.Queries.ExchangerRiskUpdateQuery));
            }
        }

        /// <summary>
        /// Returns true only if every selected step succeeds without cancellation. If both flags
        /// are false, no steps run and the method returns true at once.
        /// </summary>
        internal virtual bool Generate(IProgress<string> progressDescriptionUpdateProvider,
            IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider, bool bGenerateConnectors, bool bGenerateRiskInformation)
        {
            // Counts only the selected lists. For example, 3 connection types and 2 risk updaters
            // with both flags set give 5 steps, and with only connectors set give 3.
            int totalSteps = 0;
            if (bGenerateConnectors)
            {
                totalSteps += this.ConnectionTypes.Count;
            }

            if (bGenerateRiskInformation)
            {
                totalSteps += this.RiskRequirements.Count;
            }

            // A single tracker, sized to the total step count, is passed into every step so that
            // all work reports into one overall progress.
            LNProgressTracker progressTracker = new Hierarchy.ProgressTracker(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider, totalSteps);

            if (bGenerateConnectors)
            {
                foreach (ImplicitConnectionType currentImplicitConnectionType in this.ConnectionTypes)
                {
                    // Cancellation is read from a static flag before each step, so a step that is
                    // already running is not stopped here. Nothing in this method undoes the steps
                    // that completed before the return.
                    if (Hierarchy.ProgressTracker.CancelRequested) return false;

                    progressTracker.ReportProgressDescription(currentImplicitConnectionType.Name);

                    // A failing connector step ends the whole run, so the risk updates below are
                    // skipped as well.
                    if (!currentImplicitConnectionType.UpdateImplicitConnectors(progressTracker)) return false;

                    // The local position advances once per completed step, matching the unit
                    // counted into totalSteps.
                    progressTracker.IncrementLocalPositionAndReportProgress();
                    progressTracker.Report_Done();
                }
            }

            if (bGenerateRiskInformation)
            {
                foreach (SecurityRequirements.SecurityRequirementsUpdater currentRiskUpdate in this.RiskRequirements)
                {
                    if (Hierarchy.ProgressTracker.CancelRequested) return false; // User canceled.

                    progressTracker.ReportProgressDescription(currentRiskUpdate.Name);

                    // Risk updaters follow the same contract as connector steps: a false result
                    // stops the remaining updaters.
                    if (!currentRiskUpdate.UpdateAll(progressTracker)) return false;

                    progressTracker.IncrementLocalPositionAndReportProgress();
                    progressTracker.Report_Done();
                }
            }

            return true;
        }

        internal virtual bool DeleteGeneratedConnectors(IProgress<string> progressDescriptionUpdateProvider,
            IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider)
        {
            // Deletion is reported as a single step, regardless of how many connections it
            // removes.
            LNProgressTracker progressTracker = new Hierarchy.ProgressTracker(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider, 1);

            progressTracker.ReportProgressDescription("Deletion of generated connectors");

            // This static call works by tag rather than through ConnectionTypes, so it runs even
            // when the constructor added no tagged steps.
            if (!ImplicitConnectionType.DeleteGeneratedConnections("LABN_Aggregation", progressTracker, false)) return false;

            progressTracker.IncrementLocalPositionAndReportProgress();
            progressTracker.Report_Done();

            return true;
        }
    }
}
