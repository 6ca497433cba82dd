using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ConnectorCatalog;
using Norvimex.Logging;
using Norvimex.Reporting;
using Norvimex.CoreTypeWrappers;
using Norvimex.ModelingLanguage;

namespace DiagramConversion
{
	// ==============================================================================================================================================================
	// Class containing global static methods related to creating, reading, updating and deleting elements
	// ==============================================================================================================================================================
	class ElementQueries

	// --------------------------------------------------------------------------------------------------------
	// Static methods for testing and comparing elements
	// --------------------------------------------------------------------------------------------------------
	{
		/// <summary>
		/// Both elements must be non-null and match on Type and Stereotype; a null element always
		/// counts as different. The error is logged only on request.
		/// </summary>
		internal static bool AreSameTypeAndStereotype(EA.Element element1, EA.Element element2, bool bShowErrorIfDifferent = false)
		{

			// test whether both elements exist
			bool bEqual = element1 != null && element2 != null;

			// test whether both elements are of the same type AND of the same stereotype
			if (bEqual)
			{
				bEqual = element1.Type == element2.Type && element1.Stereotype == element2.Stereotype;
			}

			if (!bEqual && bShowErrorIfDifferent)
			{
				Logger.LogInfo("Elements must be of the same type", true, false);
			}

			return bEqual;
		}

		// escape a value that is placed between single quotes in an SQL statement
		internal static string EscapeSqlValue(string value)
		{
			// Doubling each single quote keeps a value from closing the SQL string literal early,
			// e.g. O'Brien becomes O''Brien. Null passes through unchanged.
			return value == null ? null : value.Replace("'", "''");
		}

		// --------------------------------------------------------------------------------------------------------
		// Static methods for element queries
		// --------------------------------------------------------------------------------------------------------
		internal static EA.Collection GetElementsByProperty(string sElementType, string sElementStereotype, string sPropertyName, string sPropertyValue, bool bClassifiedElementsOnly = false)
		{

			RepositoryManager manager = RepositoryManager.Instance;

			if (!string.IsNullOrEmpty(sPropertyValue))
			{
				// The value is escaped here, but the column name in sPropertyName goes into the
				// SQL verbatim, so it must be a real t_object column.
				sPropertyValue = sPropertyValue.Replace("'", "''");
			}

			// A null property value is concatenated as an empty string, so the query matches rows
			// where the column equals ''.
			string sSQL_SELECT = "select Object_ID from t_object where " + sPropertyName + "='" + sPropertyValue + "'";

			if (!string.IsNullOrEmpty(sElementType))
			{
				sSQL_SELECT += " AND Object_Type = '" + EscapeSqlValue(sElementType) + "'";
			}

			if (!string.IsNullOrEmpty(sElementStereotype))
			{
				// The query compares against the bare stereotype name, because the Stereotype
				// column does not hold the qualified form.
				StereotypeName NC = new StereotypeName(sElementStereotype);
				string sInsertSQLStereotype = NC.BareName;

				sSQL_SELECT += " AND Stereotype = '" + EscapeSqlValue(sInsertSQLStereotype) + "'";
			}

			if (bClassifiedElementsOnly)
			{
				// The package filter is built from the raw stereotype argument, not the bare name,
				// and is appended after all other conditions.
				sSQL_SELECT += new StereotypedPackageScope(sElementStereotype, null).PackageFilterClause;
			}

			// retrieve elements from EA Repository
			EA.Collection LocalCollection = null;
			// Query failures are swallowed, so callers must treat a null result as either "bad
			// query" or "not found".
			try
			{
				// The 2 tells GetElementSet to treat the first argument as an SQL query that
				// returns Object_IDs.
				LocalCollection = manager.Repository.GetElementSet(sSQL_SELECT, 2);
			}
			catch (Exception)
			{
				return null;
			}

			// return result
			return LocalCollection;
		}

		/// <summary>
		/// Returns null when the stereotype is empty or has no bare name. An empty list means
		/// nothing matched.
		/// </summary>
		internal static List<int> GetElementIdsByStereotype(string sElementStereotype)
		{

			// get filter for SQL query (if not possible then null is returned)
			string sSQL_SELECT = BuildStereotypeQuery(sElementStereotype);

			if (string.IsNullOrEmpty(sSQL_SELECT))
			{
				return null;
			}

			// retrieve elements from EA Repository and return result
			return SqlHelper.SelectIntColumn(sSQL_SELECT, null, true);
		}

		internal static EA.Collection GetElementsByStereotype(string sElementStereotype)
		{

			// get filter for SQL query (if not possible then null is returned)
			string sSQL_SELECT = BuildStereotypeQuery(sElementStereotype);

			if (string.IsNullOrEmpty(sSQL_SELECT))
			{
				return null;
			}

			// retrieve elements from EA Repository and return result
			return RepositoryManager.Instance.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		/// <summary>
		/// Builds the stereotype filter shared by the ID and collection lookups. It returns null
		/// when no bare name can be derived, and callers check for that instead of running the
		/// query.
		/// </summary>
		internal static string BuildStereotypeQuery(string sElementStereotype)
		{

			if (string.IsNullOrEmpty(sElementStereotype))
			{
				return null;
			}

			// Get the element name from the Stereotype
			StereotypeName NC = new StereotypeName(sElementStereotype);

			string sElementOutputStereotype = NC.BareName;

			if (sElementOutputStereotype == null)
				return null;

			// --- create SQL query ---
			string sSQL_SELECT = "select Object_ID from t_object where stereotype='" + EscapeSqlValue(sElementOutputStereotype) + "'";

			return sSQL_SELECT;
		}

		// retrieving data from elements in the EA-Repository
		internal static EA.Collection GetElementsByNameAndStereotype(string sName, string sElementStereotype)
		{

			// An empty stereotype yields null rather than an unfiltered query, so callers never
			// receive every element that has a given name.
			if (string.IsNullOrEmpty(sElementStereotype))
			{
				return null;
			}

			StereotypeName NC = new StereotypeName(sElementStereotype);
			string sInsertSQLStereotype = NC.BareName;

			if (sInsertSQLStereotype == null)
			{
				return null;
			}

			// retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where stereotype='" + EscapeSqlValue(sInsertSQLStereotype) + "' AND Name='" + EscapeSqlValue(sName) + "'";

			RepositoryManager manager = RepositoryManager.Instance;
			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetElementsByModelingItemType(ModelingItemType modelingItemType)
		{

			RepositoryManager manager = RepositoryManager.Instance;

			// Retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where Not Name=''";

			if (modelingItemType != null)
			{
				if (!string.IsNullOrEmpty(modelingItemType.ItemType))
				{
					sSQL_SELECT += " AND object_type = '" + EscapeSqlValue(modelingItemType.ItemType) + "'";
				}

				if (!string.IsNullOrEmpty(modelingItemType.ItemStereotype))
				{
					sSQL_SELECT += " AND Stereotype = '" + EscapeSqlValue(modelingItemType.ItemStereotype) + "'";
				}
			}

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetElementsInPackages(ModelingItemType modelingItemType, int parentPackageId, bool bFullPackageHierarchy)
		{

			// Package ID 0 is accepted; only negative IDs are rejected.
			if (parentPackageId < 0)
			{
				return null;
			}

			List<int> LPackageIDs;

			if (bFullPackageHierarchy)
			{
				// The hierarchy lookup may return an empty list, which is caught by the count
				// check below. SQL does not accept an empty IN ().
				LPackageIDs = PackageHelper.GetDescendantPackageIds(parentPackageId);
			}
			else
			{
				LPackageIDs = new List<int>();
				LPackageIDs.Add(parentPackageId);
			}

			if (LPackageIDs.Count < 1)
			{
				return null;
			}

			// Retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where Package_ID IN (";

			bool bIsFirst = true;
			// Joins the package IDs with commas, e.g. [3,7,9] gives "IN (3,7,9)". The IDs are
			// ints, so they need no quoting.
			foreach (int packageId in LPackageIDs)
			{
				if (!bIsFirst)
				{
					sSQL_SELECT += ",";
				}
				sSQL_SELECT += packageId.ToString();
				bIsFirst = false;
			}

			sSQL_SELECT += ")";

			if (modelingItemType != null)
			{
				if (!string.IsNullOrEmpty(modelingItemType.ItemType))
				{
					sSQL_SELECT += " AND object_type = '" + EscapeSqlValue(modelingItemType.ItemType) + "'";
				}

				if (!string.IsNullOrEmpty(modelingItemType.ItemStereotype))
				{
					sSQL_SELECT += " AND Stereotype = '" + EscapeSqlValue(modelingItemType.ItemStereotype) + "'";
				}
			}

			// Sorting by name gives callers a stable order to show or process.
			sSQL_SELECT += " ORDER BY Name";

			return RepositoryManager.Instance.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetElementsInPackageByStereotype(string sElementStereotype, int iPackageId)
		{
			if (iPackageId < 0)
			{
				return null;
			}

			RepositoryManager manager = RepositoryManager.Instance;

			// Retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where Package_ID=" + iPackageId.ToString();

			if (!string.IsNullOrEmpty(sElementStereotype))
			{
				sSQL_SELECT += " AND Stereotype = '" + EscapeSqlValue(sElementStereotype) + "'";
			}

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetElementsInPackageByTypeAndStereotype(string sElementType, string sElementStereotype, int iPackageId)
		{
			if (iPackageId < 0)
			{
				return null;
			}

			RepositoryManager manager = RepositoryManager.Instance;

			// Retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where Package_ID=" + iPackageId.ToString();

			if (!string.IsNullOrEmpty(sElementType))
			{
				sSQL_SELECT += " AND Object_Type = '" + EscapeSqlValue(sElementType) + "'";
			}

			if (!string.IsNullOrEmpty(sElementStereotype))
			{
				sSQL_SELECT += " AND Stereotype = '" + EscapeSqlValue(sElementStereotype) + "'";
			}

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		/// <summary>
		/// No stereotype is involved here, so the type and name are matched exactly as given.
		/// </summary>
		internal static EA.Collection GetElementsByNameTypeAndPackage(string sName, string sElementType, int iPackageId)
		{

			if (string.IsNullOrEmpty(sName) || string.IsNullOrEmpty(sElementType))
			{
				return null;
			}

			RepositoryManager manager = RepositoryManager.Instance;

			// Retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where Object_Type='" + EscapeSqlValue(sElementType) + "' AND Name='" + EscapeSqlValue(sName) + "' AND Package_ID=" + iPackageId.ToString();

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetElementsByVersionTypeAndPackage(string sVersion, string sElementType, int iPackageId)
		{
			if (string.IsNullOrEmpty(sVersion) || string.IsNullOrEmpty(sElementType))
			{
				return null;
			}

			RepositoryManager manager = RepositoryManager.Instance;

			// Retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where Object_Type='" + EscapeSqlValue(sElementType) + "' AND Version='" + EscapeSqlValue(sVersion) + "' AND Package_ID=" + iPackageId.ToString();

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetElementsByNameStereotypeAndPackage(string sName, string sElementStereotype, int iPackageId)
		{

			if (string.IsNullOrEmpty(sElementStereotype))
			{
				return null;
			}

			StereotypeName NC = new StereotypeName(sElementStereotype);
			string sInsertSQLStereotype = NC.BareName;
			if (sInsertSQLStereotype == null)
			{
				return null;
			}

			RepositoryManager manager = RepositoryManager.Instance;

			// retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where stereotype='" + EscapeSqlValue(sInsertSQLStereotype) + "' AND Name='" + EscapeSqlValue(sName) + "' AND Package_ID=" + iPackageId.ToString();

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetChildElementsByNameAndStereotype(string sName, string sElementStereotype, int iElementId)
		{

			if (string.IsNullOrEmpty(sElementStereotype))
			{
				return null;
			}

			StereotypeName NC = new StereotypeName(sElementStereotype);
			string sInsertSQLStereotype = NC.BareName;
			if (sInsertSQLStereotype == null)
			{
				return null;
			}

			RepositoryManager manager = RepositoryManager.Instance;

			// retrieving data from elements in the EA repository
			string sSQL_SELECT = "select Object_ID from t_object where stereotype='" + EscapeSqlValue(sInsertSQLStereotype) + "' AND Name='" + EscapeSqlValue(sName) + "' AND ParentID=" + iElementId.ToString();

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		internal static EA.Collection GetElementsByTaggedValue(string sElementType, string sElementStereotype, string sTagName, string sTagValue, bool bClassifiedElementsOnly = false)
		{

			RepositoryManager manager = RepositoryManager.Instance;

			if (!string.IsNullOrEmpty(sTagValue))
			{
				sTagValue = sTagValue.Replace("'", "''");
			}

			// The tag value was already quote-doubled above, so it must not pass through
			// EscapeSqlValue again. The distinct keeps an element from being returned once per
			// duplicate tag row.
			string sSQL_SELECT = "select distinct o.Object_ID from t_object o, t_objectproperties p where o.Object_ID=p.Object_ID AND p.Property='" + EscapeSqlValue(sTagName) + "' AND p.Value='" + sTagValue + "'";

			if (!string.IsNullOrEmpty(sElementType))
			{
				sSQL_SELECT += " AND o.Object_Type = '" + EscapeSqlValue(sElementType) + "'";
			}

			if (!string.IsNullOrEmpty(sElementStereotype))
			{
				sSQL_SELECT += " AND o.Stereotype = '" + EscapeSqlValue(sElementStereotype) + "'";
			}

			if (bClassifiedElementsOnly)
			{
				sSQL_SELECT += new StereotypedPackageScope(sElementStereotype, null).PackageFilterClause;
			}

			return manager.Repository.GetElementSet(sSQL_SELECT, 2);
		}

		// --------------------------------------------------------------------------------------------------------
		// Static methods for element move and copy
		// --------------------------------------------------------------------------------------------------------

		// Move elements of a certain stereotype from SourcePackage to TargetPackage
		internal static bool MoveElementsToPackage(EA.Package SourcePackage, EA.Package TargetPackage, string sElementStereotype, bool bFullPackageHierarchy, bool bFullElementHierarchy, int iLevel = 0)
		{

			// Moving into the same package is a no-op and counts as success. The check applies
			// only at this level; child packages are compared to the target again in each
			// recursive call.
			if (SourcePackage.PackageID == TargetPackage.PackageID)
			{
				return true;
			}

			EA.Element LCurrentElement = null;
			try
			{

				// With bFullElementHierarchy, the ID-based query also picks up nested child
				// elements in the package. Otherwise only the top-level Elements collection is
				// walked.
				foreach (EA.Element element in (bFullElementHierarchy ? GetElementsInPackageByStereotype(sElementStereotype, SourcePackage.PackageID) : SourcePackage.Elements))
				{

					LCurrentElement = element;

					// Update the Parent Package of the given element(s) - but only if necessary
					if (element.Stereotype == sElementStereotype && element.PackageID != TargetPackage.PackageID)
					{
						element.PackageID = TargetPackage.PackageID;
						element.Update();
					}
				}

				if (bFullPackageHierarchy)
				{
					foreach (EA.Package childPackage in SourcePackage.Packages)
					{
						// iLevel is only passed down and is never read. The pre-increment also
						// changes the value given to later siblings.
						MoveElementsToPackage(childPackage, TargetPackage, sElementStereotype, bFullPackageHierarchy, bFullElementHierarchy, ++iLevel);
					}
				}

				// this code makes sure that the changes really get saved to the EA repository
				SourcePackage.Elements.Refresh();
				// Refresh makes EA reload both collections so that later reads see the new
				// PackageID values.
				TargetPackage.Elements.Refresh();

			}
			catch
			{
				// Any failure stops the whole move and reports the last element touched. Elements
				// already moved stay moved.
				string lName = LCurrentElement == null ? "UNDEFINED" : LCurrentElement.Name;
				Logger.LogError("Coult not move element '" + lName + "' from package '" + SourcePackage.Name + "' to package '" + TargetPackage.Name + "'", false);
				return false;
			}

			return true;
		}

		// Move elements of a certain stereotype from SourceElement to TargetPackage
		internal static bool MoveChildElementsToPackage(EA.Element SourceElement, EA.Package TargetPackage, string sElementStereotype, bool bFullElementHierarchy, int iLevel = 0)
		{

			EA.Element LCurrentElement = null;
			try
			{

				// The move is decided per element, but nested children are always visited when the
				// flag is set, even under a parent whose stereotype does not match.
				foreach (EA.Element element in SourceElement.Elements)
				{

					LCurrentElement = element;

					// Update the Parent Package of the given element(s) - but only if necessary
					if (element.Stereotype == sElementStereotype)
					{
						element.PackageID = TargetPackage.PackageID;
						element.Update();
					}

					if (bFullElementHierarchy)
					{
						MoveChildElementsToPackage(element, TargetPackage, sElementStereotype, bFullElementHierarchy, ++iLevel);
					}
				}

				// this code makes sure that the changes really get saved to the EA repository
				SourceElement.Elements.Refresh();
				TargetPackage.Elements.Refresh();

			}
			catch
			{
				string lName = LCurrentElement == null ? "UNDEFINED" : LCurrentElement.Name;
				Logger.LogError("Coult not move element '" + lName + "' from element '" + SourceElement.Name + "' to package '" + TargetPackage.Name + "'", false);
				return false;
			}

			return true;
		}

		// --------------------------------------------------------------------------------------------------------
		// Static methods for element deletion
		// --------------------------------------------------------------------------------------------------------
		internal static bool ValidateElementsByVersion(string sVersion, string sElementType, int iPackageId)
		{

			// Get all matching EA Elements
			EA.Collection colElementsToBeDeleted = GetElementsByVersionTypeAndPackage(sVersion, sElementType, iPackageId);

			// Despite its name, this method deletes every element that matches the version, type
			// and package.
			if (colElementsToBeDeleted == null)
			{
				// no query possible without version and element type
				return false;
			}

			// Go through all elements and delete them
			foreach (EA.Element elementToBeDeleted in colElementsToBeDeleted)
			{
				// The loop stops at the first failed delete, leaving earlier deletions in place.
				if (!ElementHelper.DeleteElement(elementToBeDeleted))
				{
					// abort import
					return false;
				}
			}

			return true;
		}

		// delete elements from EA repository based on an SQL command
		internal static bool DeleteElementsBySql(string sSQL_SELECT_ElementsToBeDeleted, LNProgressTracker progressTrackerL1 = null)
		{

			// Get all matching EA Elements
			EA.Collection colElementsToBeDeleted = RepositoryManager.Instance.Repository.GetElementSet(sSQL_SELECT_ElementsToBeDeleted, 2);

			LNProgressTracker progressTracker = null;
			// Progress is reported per element, scaled to the number of elements in the set.
			if (progressTrackerL1 != null)
				progressTracker = new ProgressTrackerAdapter(progressTrackerL1, colElementsToBeDeleted.Count, ReportMode.ReportLocalPosition);

			// Go through all elements and delete them
			foreach (EA.Element elementToBeDeleted in colElementsToBeDeleted)
			{
				if (!ElementHelper.DeleteElement(elementToBeDeleted))
				{
					// abort import
					return false;
				}
				if (progressTracker != null)
					progressTracker.IncrementLocalPositionAndReportProgress();
			}

			return true;
		}

		// delete elements from EA repository based on an SQL command and a list of elements to keep
		internal static bool DeleteElementsExcept(string sSQL_SELECT_ElementsToBeDeleted, List<int> liKeepElementIDs)
		{

			// Get all matching EA Elements
			EA.Collection colElementsToBeDeleted = RepositoryManager.Instance.Repository.GetElementSet(sSQL_SELECT_ElementsToBeDeleted, 2);

			// Go through all elements and delete them
			foreach (EA.Element elementToBeDeleted in colElementsToBeDeleted)
			{
				// EA.Element.Delete has strange but nevertheless useful behaviors:
				// - custom merge logic (you can control what happens with the children and dependencies)
				// - elements are deleted individually (there are no group or aggregate database operations that would result in dangling connections etc.)
				// When there are features that are based on the relationships to target elements then sometimes children and/or relationships have to be maintained and not deleted
				// List "liKeepElementIDs" contains ElementIDs of elements that must not be deleted "just" because their parent is removed
				// (their deletion may have been initiated separately if they _really_ need to be removed)
				if (!liKeepElementIDs.Contains(elementToBeDeleted.ElementID))
				{
					// A failed delete stops the loop and returns false without rolling back.
					if (!ElementHelper.DeleteElement(elementToBeDeleted))
					{
						// abort import
						return false;
					}
				}
			}

			return true;
		}
	}
}
