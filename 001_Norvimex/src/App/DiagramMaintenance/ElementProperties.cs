/*
 * Maps friendly property names onto an Enterprise Architect element, reading and writing its
 * built-in fields and falling back to tagged values or custom properties for any other name.
 * GetPropertyNames builds the list of names for a given stereotype. GetElementPropertyValue reads
 * one value by trying a built-in field, then a parent scope path, then a tag lookup.
 * SetElementProperty writes one value and saves built-in field changes with a single Update call.
 * Reading matches names without regard to case, while writing needs the exact capitalised names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norvimex.Utilities;
using Hierarchy;
using NorvimexFeatures;
using Utilities;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// A class for static methods concerning element properties.
    /// </summary>
    internal class ElementProperties
    {
        #region Standard Properties

        /// <summary>
        /// Standard element properties for UI (internal names)
        /// </summary>
        internal static readonly string[] KnownPropertyNames = 
        {
            "Guid", 
            "Name", 
            "Alias", 
            "Notes", 
            "Modified", 
            "Phase", 
            "Priority",
            "Status", 
            "Version",
        };

        /// <summary>
        /// Create a list of the names of standard element properties.
        /// </summary>
        /// <param name="sElmStereotype"></param>
        /// <param name="bIncludeGuid"></param>
        /// <returns></returns>
        internal static List<string> GetPropertyNames(string sElmStereotype, bool bIncludeGuid = true)
        {
            // Names are added in a fixed order. With bIncludeGuid false and no stereotype, the
            // result is the eight names Name through Version; Guid and Priority can raise it to at
            // most ten.
            List<string> saProps = new List<string>();

            if (bIncludeGuid)
            {
                saProps.Add("Guid");
            }

            saProps.Add("Name");
            saProps.Add("Alias");
            saProps.Add("Author");
            saProps.Add("Complexity");
            saProps.Add("Notes");
            saProps.Add("Phase");
            saProps.Add("Status");
            saProps.Add("Version");

            // Priority is offered only when the stereotype resolves to a name listed in
            // LanguageConstants.ChangeRequestTypes. A null or empty stereotype, or one that
            // resolves to empty, skips the check.
            if (!string.IsNullOrEmpty(sElmStereotype))
            {
                string sNotNullElmSt = ConnectorTypeMap.StereotypeHelper.GetStereotypeName(sElmStereotype);
                if (!string.IsNullOrEmpty(sNotNullElmSt))
                {
                    if (LanguageConstants.ChangeRequestTypes.Contains(sNotNullElmSt))
                    {
                        saProps.Add("Priority");
                    }
                }
            }

            return saProps;
        } 
        #endregion

        /// <summary>
        /// Get a standard property of an element.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="sFriendlyPropName"></param>
        /// <param name="IsMemoOrNotes"></param>
        /// <returns></returns>
        internal static string GetElementPropertyValue(EA.Element element, string sFriendlyPropName, out bool IsMemoOrNotes)
        {
            // Cleared first so that every return path leaves the out flag defined; only the notes
            // branch and the tag fallback can set it true.
            IsMemoOrNotes = false;

            // Lower-casing makes "NAME" and "name" read the same field; a null name throws here
            // because ToLower is called on it.
            switch (sFriendlyPropName.ToLower())
            {
                case "guid":
                    return element.ElementGUID;
                case "name":
                    return element.Name;
                case "alias":
                    return element.Alias;
                case "author":
                    return element.Author;
                case "complexity":
                    return element.Complexity;
                case "notes":
                    IsMemoOrNotes = true;
                    // Notes go through ToDisplayNotes on the way out, while SetElementProperty
                    // passes incoming notes through ToStoredNotes.
                    return StereotypeMatcher.ToDisplayNotes(element.Notes);
                case "modified":
                    // Formatted day first, then month, then a four-digit year.
                    return element.Modified.ToString("dd/MM/yyyy");
                case "phase":
                    return element.Phase;
                case "priority":
                    return element.Priority;
                case "status":
                    return element.Status;
                case "version":
                    return element.Version;
                default:
                    break;
            }

            // A name that matches no built-in field is checked next against the extra field names;
            // a match selects one of three path or package values computed by ElementHelper.
            DiagramConversion.ParentScope? oObjectType = DiagramConversion.ExtraFieldNames.Instance.FindTypeByName(sFriendlyPropName);
            if (oObjectType.HasValue && oObjectType.HasValue)
            {
                switch (oObjectType.GetValueOrDefault())
                {
                    case DiagramConversion.ParentScope.ParentElements:
                        return DiagramConversion.ElementHelper.GetElementPath(element);
                    case DiagramConversion.ParentScope.ParentPackages:
                        return DiagramConversion.ElementHelper.GetParentPackagePath(element);
                    case DiagramConversion.ParentScope.RootPackage:
                        return DiagramConversion.ElementHelper.GetRootPackageName(element);
                    // An unmatched scope value falls through to the tag lookup below.
                    default:
                        break;
                }
            }

            // No standard property with this name
            // Get a tagged value or custom property
            bool isMemoOrNotes;
            // Last resort: the tag or custom property lookup reports through its own out flag
            // whether the value is memo or notes text, and that flag is passed on to the caller.
            string value = DiagramConversion.TagProperty.GetTagText(element, sFriendlyPropName, out isMemoOrNotes, true);

            IsMemoOrNotes = isMemoOrNotes;
            return value;
        }

        /// <summary>
        /// Set a standard or custom property of an element, as appropriate.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="sFriendlyPropName"></param>
        /// <param name="sValue"></param>
        /// <param name="IsMemoOrNotes"></param>
        /// <param name="bShowError"></param>
        /// <returns></returns>
        internal static bool SetElementProperty(
            EA.Element                      element, 
            string                          sFriendlyPropName, 
            string                          sValue, 
            bool                            IsMemoOrNotes, 
            bool                            bShowError = true)
        {
            // Handle Standard Properties

            bool isStandardProp = false;
            // Set only when a built-in field actually changes, so an unchanged value causes no
            // Update call at the end.
            bool updateNeeded = false;

            // Unlike the reader, this switch is case-sensitive: only exact names such as "Name" or
            // "Notes" count as built-in, and any other spelling goes to the tag path.
            switch (sFriendlyPropName)
            {
                case "Name":
                    isStandardProp = true;
                    // A null or empty name is ignored but still counts as a standard property, so
                    // the method returns true without changing anything.
                    if (!string.IsNullOrEmpty(sValue))  // Name can't be empty.
                    {
                        if (element.Name != sValue)
                        {
                            element.Name = sValue;
                            updateNeeded = true;
                        }
                    }
                    break;
                case "Alias":
                    isStandardProp = true;
                    if (element.Alias != sValue)
                    {
                        element.Alias = sValue;
                        updateNeeded = true;
                    }
                    break;
                case "Author":
                    isStandardProp = true;
                    if (element.Author != sValue)
                    {
                        element.Author = sValue;
                        updateNeeded = true;
                    }
                    break;

                case "Complexity":
                    isStandardProp = true;
                    if (element.Complexity != sValue)
                    {
                        element.Complexity = sValue;
                        updateNeeded = true;
                    }
                    break;

                case "Notes":
                    {
                        isStandardProp = true;
                        // The value is converted with ToStoredNotes first, and that converted text
                        // is both compared with and assigned to the element notes.
                        string sVal = StereotypeMatcher.ToStoredNotes(sValue);
                        if (element.Notes != sVal)
                        {
                            element.Notes = sVal;
                            updateNeeded = true;
                        }
                    }
                    break;

                case "Phase":
                    isStandardProp = true;
                    if (element.Phase != sValue)
                    {
                        element.Phase = sValue;
                        updateNeeded = true;
                    }
                    break;

                case "Priority":
                    isStandardProp = true;
                    if (element.Priority != sValue)
                    {
                        element.Priority = sValue;
                        updateNeeded = true;
                    }
                    break;

                case "Status":
                    isStandardProp = true;
                    if (element.Status != sValue)
                    {
                        element.Status = sValue;
                        updateNeeded = true;
                    }
                    break;

                case "Version":
                    isStandardProp = true;
                    if (element.Version != sValue)
                    {
                        element.Version = sValue;
                        updateNeeded = true;
                    }
                    break;

                default:
                    break;
            }

            if (!isStandardProp)
            {
                // ------------- if we are here the Property is not one of the standard properties.
                // -----------------------------create/update one or more Tags or Custom Properties

                try
                {
                    // The storage kind follows the cached type of this property name: memo when
                    // PropertyTypeCache reports memo, otherwise string.
                    DiagramConversion.TagProperty.TagStorage enumPropType = (DiagramConversion.PropertyTypeCache.Instance.IsMemo(sFriendlyPropName)
                        ? DiagramConversion.TagProperty.TagStorage.Memo : DiagramConversion.TagProperty.TagStorage.String);

                    DiagramConversion.TagProperty.SetTagValue(element, sFriendlyPropName, sValue, enumPropType);
                }
                catch (Exception ex)
                {
                    // Any failure while creating or updating the tag ends the method with false.
                    // The message appears only when bShowError is set and the product is not
                    // running as an add-in; otherwise the failure is silent.
                    if (bShowError)
                    {
                        string msg = "Could not create or update property '" 
                            + sFriendlyPropName + "' for element '" + element.Name + "\r\n" + ex.Message;
                        if (ProductInfo.Current.IsNotAddIn)
                        {
                            MessageHelper.ShowError(msg, false);
                        }
                    }
                    return false;
                }
            }

            // Do the updates

            if (updateNeeded)
            {
                // One Update call saves every built-in field change. The tag path leaves
                // updateNeeded false, so it never reaches this call.
                element.Update();
            }

            // Reached for standard properties, including an ignored empty name, and for a tag
            // write that did not throw.
            return true;    // Success
        }
    }
}
