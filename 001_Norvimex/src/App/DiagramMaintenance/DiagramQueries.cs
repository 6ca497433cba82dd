/*
 * Finds diagram IDs in the model's t_diagram table by building SQL text and passing it to
 * DiagramConversion.SqlHelper, then turns those IDs into EA Diagram objects or runs checks and
 * updates on them. Filters come from a ModelingItemType (diagram_type plus the MDGDgm entry in
 * StyleEx), from a package or package tree, or from a parent element. Text values put into the SQL
 * strings go through EscapeSql first. Several methods catch exceptions, show the message through
 * MessageHelper and return null, so callers must handle a null list as well as an empty one.
 */
using System;
using System.Collections.Generic;
using EA;

namespace App.DiagramMaintenance
{
    class DiagramQueries
    {
        /// <summary>
        /// Returns the diagram for the first ID that GetDiagramIdsByStyleAndParent yields, in the
        /// order SelectIntColumn gives them. It returns null when nothing matches, when the type is
        /// empty, or after an error has been shown.
        /// </summary>
        internal static Diagram GetFirstDiagram(string sDiagramType, int iElementId)
        {
            Diagram returnVal = null;
            try
            {
                List<int> diagramIDs = GetDiagramIdsByStyleAndParent(sDiagramType, iElementId);
                if (diagramIDs != null && diagramIDs.Count > 0)
                    returnVal = RepositoryHolder.Connection.ElementRepository.GetDiagramByID(diagramIDs[0]);
            }
            catch (Exception e)
            {
                Utilities.MessageHelper.ShowError(e.Message, false);
            }
            return returnVal;

        }

        internal static List<int> GetDiagramIdsByItemType(Norvimex.ModelingLanguage.ModelingItemType modelingItemType)
        {
            // The fixed condition gives the query a WHERE clause, so each optional filter below
            // can simply begin with AND.
            string sSQLSelect = "select Diagram_ID from t_diagram where NOT Diagram_ID = -1";
            if (modelingItemType != null)
            {
                if (!string.IsNullOrEmpty(modelingItemType.ItemType))
                {
                    sSQLSelect += " AND diagram_type = '" + EscapeSql(modelingItemType.ItemType) + "'";
                }
                if (!string.IsNullOrEmpty(modelingItemType.ItemStereotype))
                {
                    // This pattern has no closing ';' after the stereotype, so it matches as a
                    // substring. For example, "Flow" also matches "MDGDgm=Flowchart;".
                    sSQLSelect += " AND StyleEx like '%MDGDgm=" + EscapeSql(modelingItemType.ItemStereotype) + "%'";
                }
            }


            sSQLSelect += " ORDER BY Name";

            return DiagramConversion.SqlHelper.SelectIntColumn(sSQLSelect, null, true);
        }

        /// <summary>
        /// Returns null for a negative package ID or an empty package list. With
        /// bFullPackageHierarchy false, only the given package is searched. Otherwise the search
        /// covers every ID that GetPackageIdsRecursive returns for it. Results can be filtered by
        /// item type in the same way as GetDiagramIdsByItemType.
        /// </summary>
        internal static List<int> GetDiagramIdsInPackage(Norvimex.ModelingLanguage.ModelingItemType modelingItemType, int parentPackageId, bool bFullPackageHierarchy)
        {
            if (parentPackageId < 0)
                return null;
            List<int> packageIDs;
            if (bFullPackageHierarchy)
            {
                packageIDs = DiagramConversion.PackageHelper.GetPackageIdsRecursive(parentPackageId);

            }
            else
            {
                packageIDs = new List<int>();
                packageIDs.Add(parentPackageId);
            }
            if (packageIDs.Count < 1)
                return null;

            // For example, package IDs [3, 7, 9] give "Package_ID IN (3,7,9)". The bFirst flag
            // keeps a comma from being placed before the first entry.
            string sSQLSelect = "select Diagram_ID from t_diagram where Package_ID IN (";
            bool bFirst = true;
            foreach (int packageID in packageIDs)
            {
                if (!bFirst)
                {
                    sSQLSelect += ",";
                }
                sSQLSelect += packageID.ToString();
                bFirst = false;
            }
            sSQLSelect += ")";


            if (modelingItemType != null)
            {
                if (!string.IsNullOrEmpty(modelingItemType.ItemType))
                {
                    sSQLSelect += " AND diagram_type = '" + EscapeSql(modelingItemType.ItemType) + "'";
                }
                if (!string.IsNullOrEmpty(modelingItemType.ItemStereotype))
                {
                    sSQLSelect += " AND StyleEx like '%MDGDgm=" + EscapeSql(modelingItemType.ItemStereotype) + "%'";
                }
            }


            sSQLSelect += " ORDER BY Name";

            return DiagramConversion.SqlHelper.SelectIntColumn(sSQLSelect, null, true);
        }


        internal static List<int> GetDiagramIdsByStyleAndParent(string sDiagramType, int iElementId)
        {
            try
            {
                // Return null if the diagram type is not supplied
                if (string.IsNullOrEmpty(sDiagramType))
                    return null;
                // The #WC# placeholders are resolved by DiagramConversion.SqlHelper.ReplaceWildcards before the
                // query runs.
                string sqlGetFolderID = DiagramConversion.SqlHelper.ReplaceWildcards("select Diagram_ID from t_diagram where StyleEx LIKE '#WC#MDGDgm=" + EscapeSql(sDiagramType) + "#WC#' AND t_diagram.ParentID =" + iElementId.ToString());
                return DiagramConversion.SqlHelper.SelectIntColumn(sqlGetFolderID, "Diagram_ID", true);

            }
            catch (Exception e)
            {
                Utilities.MessageHelper.ShowError(e.Message, false);
            }
            return null;

        }

        internal static List<int> GetAllDiagramIds()
        {
            try
            {
                return DiagramConversion.SqlHelper.SelectIntColumn("select Diagram_ID from t_diagram", "Diagram_ID", true);

            }
            catch (Exception e)
            {
                Utilities.MessageHelper.ShowError(e.Message, false);
            }
            return null;

        }

        /// <summary>
        /// Wraps GetLockedDiagramIds in a set for quick membership checks. A null list is passed
        /// through as null rather than turned into an empty set.
        /// </summary>
        internal static HashSet<int> GetLockedDiagramIdSet()
        {
            List<int> lockedDiagramIDs = GetLockedDiagramIds();

            if (lockedDiagramIDs != null)
                return new HashSet<int>(lockedDiagramIDs);
            return null;
        }

        internal static List<int> GetLockedDiagramIds()
        {
            // With repository security off, no diagram is treated as locked, so an empty list
            // comes back without running a query.
            if (!RepositoryHolder.Connection.ElementRepository.IsSecurityEnabled)
            {
                return new List<int>();
            }

            // The full login user ID is escaped and put into every #USER_GUID# slot of the query
            // below. This lets user and group locks be compared against the current user.
            string userID = Security.PermissionChecker.GetLoginUserFull();

            return DiagramConversion.SqlHelper.SelectIntColumn(@"SELECT DISTINCT d.Diagram_ID, d.Name, d.Locked
FROM t_diagram d
LEFT JOIN t_seclocks s ON d.ea_guid = s.EntityID AND s.EntityType = 'Diagram'
WHERE d.Locked = 1  -- Diagrams that are fully locked
   OR (s.UserID IS NOT NULL AND s.UserID <> '' AND s.UserID <> '#USER_GUID#')  -- Diagrams locked by other users
   OR (s.GroupID IS NOT NULL AND s.GroupID <> '' AND s.GroupID NOT IN (SELECT GroupID FROM t_secusergroup WHERE UserID = '#USER_GUID#'))  -- Diagrams locked by groups that the current user does not belong to
ORDER BY d.Diagram_ID;".Replace("#USER_GUID#", EscapeSql(userID)), null, true);


        }

        /// <summary>
        /// Returns true only if every ID from the query passes
        /// DiagramElementLoader.CheckDiagramWritable, and an empty result also gives true. It stops
        /// at the first diagram that fails and returns false. It also returns false when the query
        /// yields null.
        /// </summary>
        internal static bool CheckDiagramsWritable(string sSQL_SELECT_ListOfDiagramIDsInColumnNamedRRRESULTTT, Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL1 = null)
        {
            List<int> m_DiagramIdList = DiagramConversion.SqlHelper.SelectIntValues(sSQL_SELECT_ListOfDiagramIDsInColumnNamedRRRESULTTT);
            if (m_DiagramIdList == null)
                return false;

            Norvimex.CoreTypeWrappers.LNProgressTracker fixElementsProgressTracker = null;

            if (progressTrackerL1 != null)
            {
                // The sub-tracker is created with the number of diagrams, giving one increment per
                // checked diagram.
                fixElementsProgressTracker = new Hierarchy.SubProgressTracker(progressTrackerL1, m_DiagramIdList.Count, Hierarchy.ReportPlacement.ReportLocalPosition);
            }

            foreach (int modelId in m_DiagramIdList)
            {
                if (!DiagramElementLoader.CheckDiagramWritable(modelId))
                    return false;
                if (fixElementsProgressTracker != null)
                {
                    // Progress moves on only after a diagram passes, so an early false leaves the
                    // tracker short of its count.
                    fixElementsProgressTracker.IncrementLocalPositionAndReportProgress();
                }
            }
            return true;
        }

        /// <summary>
        /// Calls Update on every diagram in the repository and returns true when the loop
        /// completes. Any exception returns false and leaves the remaining diagrams unprocessed.
        /// This includes the Count access throwing when GetAllDiagramIds returns null.
        /// </summary>
        internal static bool UpdateAllDiagramImages()
        {
            try
            {
                List<int> m_DiagramIdList = GetAllDiagramIds();
                Utilities.MessageHelper.ShowInfo("- Updating " + m_DiagramIdList.Count.ToString() + " diagram images", true, false);
                foreach (int modelId in m_DiagramIdList)
                {
                    Diagram diagram = RepositoryHolder.Connection.ElementRepository.GetDiagramByID(modelId);
                    diagram.Update();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; for example,
        /// "Actor's View" becomes "Actor''s View". A null value stays null.
        /// </summary>
        internal static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
