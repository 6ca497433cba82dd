/*
 * Base for implicit connection types that work with sets of connector end pairs: A holds the ends
 * that should exist, B the ends that already exist, and C the ends this tool generated. Deletion
 * removes E = C − A and generation creates D = A − B. Both rely on
 * Select_B_ExistingConnectionsEnds_AND_A_ConnectionEndsThatShouldExist, which only deletion calls.
 * If generation runs on an instance whose A is still null, ExceptWith throws, the error is caught
 * and false is returned. The static shared collection passes one type's A on to later types.
 */
namespace Norvimex.ImplicitConnection
{
    using System;
    using System.Collections.Generic;
    using Norvimex.CoreTypeWrappers;
    using App.DiagramMaintenance;
    using ConnectorEnds;
    using global::Utilities;
 
    internal abstract class ImplicitConnectionComplexType : ImplicitConnectionType
    {
        /// <summary>
        /// Optional query that a subclass can set. ParentEntityConnectionType loads its starting
        /// pairs from it, and uses the shared collection when it is empty.
        /// </summary>
        internal string SqlSelectConnectionEndsDictionaryForParentProcessing;
        private bool bKeepForNextImplicitConnectionType_ConnectionEndsThatShouldExist;

        /// <summary>
        /// A named true value to pass as bKeepConnectionEndsThatShouldExist.
        /// </summary>
        internal const bool KeepConnectionEndsThatShouldExist = true;

        /// <summary>
        /// Each set is loaded only while it is null, and this class does not reset any of them.
        /// </summary>
        internal ConnectorEndCollection A_ConnectionEndsThatShouldExist;
        internal ConnectorEndCollection B_ExistingConnectionEnds;
        internal ConnectorEndCollection C_GeneratedConnectionEnds;

        internal abstract ConnectorEndCollection Select_A_ConnectionEndsThatShouldExist();
        internal abstract ConnectorEndCollection Select_B_ExistingConnectionEnds();
        internal abstract ConnectorEndCollection Select_C_GeneratedConnectionEnds();

        internal ImplicitConnectionComplexType(string sName, string sConnectorStereotype, string sGeneratedConnectorAlias, bool bKeepConnectionEndsThatShouldExist = false) :
            base(sName, sConnectorStereotype, sGeneratedConnectorAlias)
        {
            bKeepForNextImplicitConnectionType_ConnectionEndsThatShouldExist = bKeepConnectionEndsThatShouldExist;
        }

        internal bool Select_B_ExistingConnectionsEnds_AND_A_ConnectionEndsThatShouldExist()
        {
            try
            {
                // A is selected before B. ParentEntityConnectionType fills B while it selects A,
                // so the null check below then keeps that B.
                if (A_ConnectionEndsThatShouldExist == null)
                {
                    A_ConnectionEndsThatShouldExist = Select_A_ConnectionEndsThatShouldExist();
                    // Each new A replaces the shared collection, either with itself or with an
                    // empty one, so a type that does not keep its A clears what an earlier type
                    // left there.
                    if (bKeepForNextImplicitConnectionType_ConnectionEndsThatShouldExist)
                        SHAREDConnectionEndsDictionaryForParentProcessing = A_ConnectionEndsThatShouldExist;
                    else
                        SHAREDConnectionEndsDictionaryForParentProcessing = new ConnectorEndCollection();
                }

                if (B_ExistingConnectionEnds == null)
                    B_ExistingConnectionEnds = Select_B_ExistingConnectionEnds();

                if (C_GeneratedConnectionEnds == null)
                    C_GeneratedConnectionEnds = Select_C_GeneratedConnectionEnds();
            }
            catch
            {
                // Any exception gives false, and sets assigned before the failure stay as they
                // are.
                return false;
            }

            return true;
        }

        internal ConnectorEndCollection Select_D_eq_A_minus_B_NonExistingConnectionsEndsThatShouldExist()
        {
            // For example, A = {1-2, 1-3} and B = {1-2} give D = {1-3}, the only connector still
            // to create.
            return A_ConnectionEndsThatShouldExist.ExceptWith(B_ExistingConnectionEnds);
        }

        internal ConnectorEndCollection Select_E_eq_C_minus_A_ExistingConnectionsEndsThatShouldNOTExist()
        {
            // Only generated ends in C can be deleted here, and only when they are missing from A.
            return C_GeneratedConnectionEnds.ExceptWith(A_ConnectionEndsThatShouldExist);
        }

        internal override bool DeleteImplicitConnectorsThatShouldNoLongerExist(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            // A disabled type reports success without loading any set.
            if (!IsEnabled)
                return true;

            bool msgbxRet = true;
            try
            {
                progressTrackerL2.Report_DeletionOfConnectorsThatShouldNoLongerExist();
                if (!Select_B_ExistingConnectionsEnds_AND_A_ConnectionEndsThatShouldExist())
                    return false;

                ConnectorEndCollection dictObsoleteConnectionEnds = Select_E_eq_C_minus_A_ExistingConnectionsEndsThatShouldNOTExist();
                LNProgressTracker progressTrackerOfConnectorsToBeDeleted = new Hierarchy.SubProgressTracker(progressTrackerL2, dictObsoleteConnectionEnds.Count, Hierarchy.ReportPlacement.ReportLocalPosition);

                foreach (KeyValuePair<string, ConnectorEnds2> kvp in dictObsoleteConnectionEnds)
                {
                    bool bConManuallyAdded = false;
                    ConnectorEnds2 twoIdsDefiningRelationship = kvp.Value;
                    // The ends are passed parent first, then child. The bConManuallyAdded output
                    // is not looked at.
                    if (!DeleteImplicitConnector(out bConManuallyAdded, twoIdsDefiningRelationship.ParentElementId, twoIdsDefiningRelationship.ChildElementId))
                    {
                        msgbxRet = false;
                        // The first failed deletion ends the loop, and connectors deleted before
                        // it stay deleted.
                        break;
                    }

                    progressTrackerOfConnectorsToBeDeleted.IncrementLocalPositionAndReportProgress();
                }
            }
            catch (Exception e)
            {
                msgbxRet = false;
            }
            if (!msgbxRet)
                WriteError_CouldNotDeleteConnectionsThatShouldNoLongerExist();

            if (bRefreshOpenDiagrams)
                RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);

            return msgbxRet;
        }

        internal override bool GenerateMissingImplicitConnectors(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            // A disabled type reports success without creating anything.
            if (!IsEnabled)
                return true;

            bool msgbxRet = true;
            try
            {
                progressTrackerL2.Report_GenerationOfMissingImplicitConnectors();

                // This set uses A and B as loaded by the earlier deletion step on the same
                // instance.
                ConnectorEndCollection dictNewConnectionEnds  = Select_D_eq_A_minus_B_NonExistingConnectionsEndsThatShouldExist();
                LNProgressTracker progressTrackerOfConnectorsToBeAdded = new Hierarchy.SubProgressTracker(progressTrackerL2, dictNewConnectionEnds.Count, Hierarchy.ReportPlacement.ReportLocalPosition);

                foreach (KeyValuePair<string, ConnectorEnds2> kvp in dictNewConnectionEnds)
                { 
                    ConnectorEnds2 twoIdsDefiningRelationship = kvp.Value;
                    {
                        if (!CreateImplicitConnector(twoIdsDefiningRelationship.ParentElementId, twoIdsDefiningRelationship.ChildElementId))
                        {
                            msgbxRet = false;
                            // The first failed creation ends the loop, and connectors made before
                            // it are kept.
                            break;
                        }

                        progressTrackerOfConnectorsToBeAdded.IncrementLocalPositionAndReportProgress();
                    }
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

        /// <summary>
        /// Static, so every instance shares it, and a type reads whatever A the most recently
        /// loaded type stored here.
        /// </summary>
        internal static ConnectorEndCollection SHAREDConnectionEndsDictionaryForParentProcessing = new ConnectorEndCollection();
    }
}
