/*
 * Reads and writes element properties addressed by a display name. A fixed set of names maps to
 * built-in EA.Element fields, and every other name goes either to a computed hierarchy path or to
 * a tagged value. GetPropertyNames builds the list of names offered for an element of a given
 * stereotype. GetPropertyValue turns one name into display text, and SetPropertyValue writes text
 * back, saving built-in fields through element.Update only when a value changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DiagramConversion
{
    internal class ElementPropertyAccess
    {
        /// <summary>
        /// This list includes Modified, which GetPropertyNames does not offer, and leaves out
        /// Author and Complexity, which it does offer; the two sets differ.
        /// </summary>
        internal static readonly string[] KnownPropertyNames = {
            "Guid",
            "Name",
            "Alias",
            "Notes",
            "Modified",
            "Phase",
            "Priority",
            "Status",
            "Version"
        };

        /// <summary>
        /// Builds the names in a fixed order, with Guid first when requested. Priority is appended
        /// last, and only when the stereotype maps through ElementTypeMappings2 to a type listed in
        /// RequirementLikeTypes. A null or empty stereotype, or one with no mapping, yields the
        /// nine base names, or eight without Guid.
        /// </summary>
        internal static List<string> GetPropertyNames(string sElmStereotype, bool bIncludeGuid = true)
        {
            List<string> result = new List<string>();

            if(bIncludeGuid) result.Add("Guid");
            result.Add("Name");
            result.Add("Alias");
            result.Add("Author");
            result.Add("Complexity");
            result.Add("Notes");
            result.Add("Phase");
            result.Add("Status");
            result.Add("Version");
            if(!string.IsNullOrEmpty(sElmStereotype))
            {
                string requirementType = ConnectorCatalog.ElementTypeMappings2.Instance.GetValueByKey(sElmStereotype);
                if(!string.IsNullOrEmpty(requirementType) && ((IEnumerable<string>) ConnectorCatalog.NorvimexConstants.RequirementLikeTypes).Contains(requirementType)) result.Add("Priority");
            }

            return result;
        }

        
        /// <summary>
        /// Matches the name case-insensitively, so "NAME" and "name" both return element.Name. The
        /// out flag is true for Notes; for names that reach the tag lookup it is whatever that
        /// lookup reports, and it is false for everything else.
        /// </summary>
        internal static string GetPropertyValue(EA.Element element, string sFriendlyPropName, out bool IsMemoOrNotes)
        {
            IsMemoOrNotes = false;

            switch(sFriendlyPropName.ToLower())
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
                    // Notes pass through HtmlToText, so the caller gets plain text rather than the
                    // stored markup.
                    return Norvimex.Reporting.TextHelper.HtmlToText(element.Notes);                   
                case "modified":
                    // The "/" in this custom format is replaced by the current culture's date
                    // separator, giving day, month and four-digit year.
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

                    // Names registered in ExtraFieldNames stand for computed hierarchy paths
                    // rather than stored data. A scope other than the three handled below falls
                    // through to the tag lookup, and so does a name that is not registered.
                    ParentScope? uniqueCapabilityType = ExtraFieldNames.Instance.FindTypeByName(sFriendlyPropName);
                    if(uniqueCapabilityType.HasValue && uniqueCapabilityType.HasValue)
                    {
                        switch(uniqueCapabilityType.Value)
                        {
                            case ParentScope.ParentElements:
                                return ElementHelper.GetElementPath(element);
                            case ParentScope.ParentPackages:
                                return ElementHelper.GetParentPackagePath(element);
                            case ParentScope.RootPackage:
                                return ElementHelper.GetRootPackageName(element);
                        }
                    }

                    bool _IsMemoOrNotes;
                    // Anything still unmatched is read as a tagged value of the same name, and its
                    // memo flag is passed through to the caller.
                    string sRes = TagProperty.GetTagText(element, sFriendlyPropName, out _IsMemoOrNotes, true);
                    IsMemoOrNotes = _IsMemoOrNotes;
                    return sRes;
            }
        }

        /// <summary>
        /// Unlike GetPropertyValue, this switch is case-sensitive, so "name" is not treated as a
        /// built-in field here and is written as a tagged value instead. Returns false only when
        /// the tag write throws; built-in fields return true whether or not anything changed.
        /// </summary>
        internal static bool SetPropertyValue(EA.Element element, string sFriendlyPropName, string sValue, bool IsMemoOrNotes, bool bShowError = true)
        {
            bool bPropIsInMainArrayAndHasBeenHandled = false;

            bool bSaveElement = false;

            switch(sFriendlyPropName)
            {
                case "Name":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    // A null or empty name is ignored, while the other built-in fields accept
                    // empty values.
                    if(!string.IsNullOrEmpty(sValue) && element.Name != sValue)
                    {
                        element.Name = sValue;
                        bSaveElement = true;
                    }
                    break;
                case "Alias":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    if(element.Alias != sValue)
                    {
                        element.Alias = sValue;
                        bSaveElement = true;
                    }
                    break;
                case "Author":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    if(element.Author != sValue)
                    {
                        element.Author = sValue;
                        bSaveElement = true;
                    }
                    break;
                case "Complexity":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    if(element.Complexity != sValue)
                    {
                        element.Complexity = sValue;
                        bSaveElement = true;
                    }
                    break;
                case "Notes":
                    bPropIsInMainArrayAndHasBeenHandled = true;

                    // The value is normalised by NormalizeNewlines before it is compared and
                    // stored, so the comparison is made against the text that would actually be
                    // written.
                    string sNotesToSave = Norvimex.Reporting.TextHelper.NormalizeNewlines(sValue);

                    if(element.Notes != sNotesToSave)
                    {
                        element.Notes = sNotesToSave;
                        bSaveElement = true;
                    }
                    break;
                case "Phase":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    if(element.Phase != sValue)
                    {
                        element.Phase = sValue;
                        bSaveElement = true;
                    }
                    break;
                case "Priority":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    if(element.Priority != sValue)
                    {
                        element.Priority = sValue;
                        bSaveElement = true;
                    }
                    break;
                case "Status":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    if(element.Status != sValue)
                    {
                        element.Status = sValue;
                        bSaveElement = true;
                    }
                    break;
                case "Version":
                    bPropIsInMainArrayAndHasBeenHandled = true;
                    if(element.Version != sValue)
                    {
                        element.Version = sValue;
                        bSaveElement = true;
                    }
                    break;
            }

            if(!bPropIsInMainArrayAndHasBeenHandled)
            {
                try
                {
                    // The storage kind for the tag comes from PropertyTypeCache, looked up by
                    // property name.
                    TagProperty.TagStorage eFilePropType =
                        (PropertyTypeCache.Instance.IsMemo(sFriendlyPropName) ? TagProperty.TagStorage.Memo :
                        TagProperty.TagStorage.String);


                    TagProperty.SetTagValue(element, sFriendlyPropName, sValue, eFilePropType);

                    // Returns straight away: tag writes go through TagProperty and do not reach
                    // element.Update below.
                    return true;
                }
                catch(Exception ex)
                {
                    // The error is logged only when bShowError is set and the product is not
                    // running as an add-in; in every case the failure is still reported through
                    // the false return.
                    if(bShowError)
                    {
                        string sMessage = "Could not create or update property '" + sFriendlyPropName + "' for element '" + element.Name + "\r\n" + ex.Message;

                        if(Norvimex.Menu.ProductComponent.Current.IsNotAddIn)
                        {
                            Norvimex.Logging.Logger.LogError(sMessage, false);
                        }
                        
                    }
                    return false;
                }
            }

            // A single Update persists whichever built-in field changed; nothing is written when
            // the new value matched the old one.
            if(bSaveElement) element.Update();

            return true;
        }
    }
}
