using System.Collections.Generic;

namespace EaProcesses
{
    /// <summary>
    /// Deletes the diagrams that a query selects.
    /// </summary>
    internal static class DiagramDeletion
    {
        /// <summary>
        /// Deletes each diagram whose ID the query returns in the column RRRESULTTT, from the
        /// element or package that owns it; false when the query returns no list.
        /// </summary>
        internal static bool DeleteByQuery(string sSQL_SELECT_ListOfDiagramIDsInColumnNamedRRRESULTTT, Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL1 = null)
        {
            List<int> diagramIds = DiagramConversion.SqlHelper.SelectIntValues(sSQL_SELECT_ListOfDiagramIDsInColumnNamedRRRESULTTT);
            if (diagramIds == null)
                return false;

            Norvimex.CoreTypeWrappers.LNProgressTracker deletionProgressTracker = null;
            if (progressTrackerL1 != null)
            {
                deletionProgressTracker = new Hierarchy.SubProgressTracker(progressTrackerL1, diagramIds.Count, Hierarchy.ReportPlacement.ReportLocalPosition);
            }

            EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            foreach (int diagramId in diagramIds)
            {
                EA.Diagram diagram = repository.GetDiagramByID(diagramId);
                EA.Collection ownerDiagrams = diagram.ParentID != 0 ? repository.GetElementByID(diagram.ParentID).Diagrams : repository.GetPackageByID(diagram.PackageID).Diagrams;
                for (short i = 0; i < ownerDiagrams.Count; i++)
                {
                    if (ownerDiagrams.GetAt(i).DiagramID == diagramId)
                    {
                        ownerDiagrams.DeleteAt(i, false);
                        break;
                    }
                }
                if (deletionProgressTracker != null)
                {
                    deletionProgressTracker.IncrementLocalPositionAndReportProgress();
                }
            }
            return true;
        }
    }
}
