using System.Collections.Generic;
using Norvimex.ModelingLanguage;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Finds, moves and deletes elements, under the names the add-in uses.
    /// </summary>
    internal class ElementQueries : DiagramConversion.ElementQueries
    {
        /// <summary>
        /// With the default false, a mismatch of type or stereotype only gives false, with no error
        /// shown.
        /// </summary>
        internal static bool CanMerge(EA.Element element1, EA.Element element2, bool bShowErrorIfDifferent = false)
        {
            return AreSameTypeAndStereotype(element1, element2, bShowErrorIfDifferent);
        }

        internal static EA.Collection FindElementsByProperty(string sElementType, string sElementStereotype, string sPropertyName, string sPropertyValue, bool bClassifiedElementsOnly = false)
        {
            return GetElementsByProperty(sElementType, sElementStereotype, sPropertyName, sPropertyValue, bClassifiedElementsOnly);
        }

        /// <summary>
        /// The match is made on the tag name and value only.
        /// </summary>
        internal static EA.Collection FindElementsByPropertyOrTaggedValue(string sElementType, string sElementStereotype, string sTagName, string sTagValue, bool bClassifiedElementsOnly = false)
        {
            return GetElementsByTaggedValue(sElementType, sElementStereotype, sTagName, sTagValue, bClassifiedElementsOnly);
        }

        internal static EA.Collection GetAllElementsOfType(ModelingItemType modelingItemType)
        {
            return GetElementsByModelingItemType(modelingItemType);
        }

        internal static EA.Collection GetElementsInPackage(ModelingItemType modelingItemType, int parentPackageId, bool bFullPackageHierarchy)
        {
            return GetElementsInPackages(modelingItemType, parentPackageId, bFullPackageHierarchy);
        }

        internal static EA.Collection GetElementsFromModelByTypeStereotypeMetatypeAndParentID(string sName, string sElementStereotype, int iParentElementId)
        {
            return GetChildElementsByNameAndStereotype(sName, sElementStereotype, iParentElementId);
        }

        internal static bool RelocateElements(EA.Package sourcePackage, EA.Package targetPackage, string sElementStereotype, bool bFullPackageHierarchy, bool bFullElementHierarchy, int iLevel = 0)
        {
            return MoveElementsToPackage(sourcePackage, targetPackage, sElementStereotype, bFullPackageHierarchy, bFullElementHierarchy, iLevel);
        }

        /// <summary>
        /// Same call as DeleteElementsByQuery; the tracker is optional and may stay null.
        /// </summary>
        internal static bool DeleteElements(string sSQL_SELECT_ElementsToBeDeleted, Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL1 = null)
        {
            return DeleteElementsBySql(sSQL_SELECT_ElementsToBeDeleted, progressTrackerL1);
        }

        /// <summary>
        /// Deletes the elements of a version and type in a package.
        /// </summary>
        internal static bool DeleteElements(string sVersion, string sElementType, int iPackageId)
        {
            return ValidateElementsByVersion(sVersion, sElementType, iPackageId);
        }

        internal static bool DeleteElementsByQuery(string sSQL_SELECT_ElementsToBeDeleted, Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL1 = null)
        {
            return DeleteElementsBySql(sSQL_SELECT_ElementsToBeDeleted, progressTrackerL1);
        }

        /// <summary>
        /// Elements selected by the query whose ids are in liKeepElementIDs are left in place.
        /// </summary>
        internal static bool DeleteUnusedElements(string sSQL_SELECT_ElementsToBeDeleted, List<int> liKeepElementIDs)
        {
            return DeleteElementsExcept(sSQL_SELECT_ElementsToBeDeleted, liKeepElementIDs);
        }
    }
}
