/*
 * Wraps EA repository elements with the helpers that diagram conversion needs. It reads an
 * element's built-in fields and tagged values into a name-keyed map and builds dotted
 * parent-element and package paths, which are memoised in the session caches. It also creates,
 * clones, deletes and re-parents elements, and switches an element's type and stereotype while
 * carrying its tagged values across. An instance holds one element and lazily caches that
 * element's property map. Every other member is static and goes through
 * RepositoryManager.Instance.Repository or a repository passed in. The mutating helpers mostly
 * catch exceptions and signal failure by returning null or false, and several of them log through
 * Logger.LogError and check the Locked flag before changing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConnectorCatalog;
using Norvimex.Logging;
using Norvimex.Menu;
using Norvimex.ModelingLanguage;
using Norvimex.Reporting;

namespace DiagramConversion
{

    /// <summary>
    /// Holds one EA element for the instance-level property lookups and for removing a diagram the
    /// element owns; the static members work on whatever element is passed to them.
    /// </summary>
    class ElementHelper
    {


        internal const bool EnabledFlag = true;
        internal const bool DisabledFlag = false;

        /// <summary>
        /// The wrapped element; with the ID constructor it is whatever the repository lookup
        /// returned for that ID.
        /// </summary>
        internal EA.Element Element;




        /// <summary>
        /// Null until GetProperties first runs, then reused by every later lookup on this instance,
        /// so changes made to the element afterwards are not reflected in it.
        /// </summary>
        private Dictionary<string, string> _propertyDic;


        /// <summary>
        /// Looks the element up in the current repository by its numeric element ID.
        /// </summary>
        internal ElementHelper(int ID)
        {
            Element = RepositoryManager.Instance.Repository.GetElementByID(ID);
        }

        /// <summary>
        /// Wraps an element the caller already holds, with no repository lookup.
        /// </summary>
        internal ElementHelper(EA.Element anElement)
        {
            Element = anElement;
        }


   

        /// <summary>
        /// Returns the name of the element with the given ID by wrapping it in a short-lived helper
        /// built with the ID constructor.
        /// </summary>
        internal static string GetElementName(int iElementID)
        {
            ElementHelper iEW = new ElementHelper(iElementID);
            if (iEW == null)
            {
                return "";
            }
            return iEW.Element.Name;

        }

        /// <summary>
        /// Builds a log label of the name, a closing quote and the numeric ID; for example, an
        /// element named Order with ID 42 gives Order' (ID=42).
        /// </summary>
        internal static string DescribeWithId(EA.Element elm)
        {
            return elm.Name + "' (ID=" + elm.ElementID + ")";
        }

        /// <summary>
        /// Same label as DescribeWithId but with the element's GUID in place of the numeric ID, for
        /// messages that must identify the element across repositories.
        /// </summary>
        internal static string DescribeWithGuid(EA.Element elm)
        {
            return elm.Name + "' (GUID=" + elm.ElementGUID + ")";
        }


        /// <summary>
        /// Returns the element's Locked flag and logs an error naming the element only when
        /// bShowErrorIfLocked is set; an unlocked element logs nothing and returns false.
        /// </summary>
        internal static bool ReportIfLocked(EA.Element elm, bool bShowErrorIfLocked)
        {
            if (elm.Locked)
            {
                if (bShowErrorIfLocked)
                {
                    Logger.LogError("Element is locked: " + ElementHelper.DescribeWithId(elm), false);
                }

                return true;
            }
            return false;
        }


        /// <summary>
        /// Builds the map in three stages. The eleven fixed fields from Guid to Version come first,
        /// then each tagged value, then, when bIncludeExtraProperties is set, the parent-path
        /// fields listed in ExtraFieldNames.
        /// </summary>
        internal Dictionary<string, string> GetProperties(bool bIncludeExtraProperties = false)
        {
            if (_propertyDic == null)
            {
                // Keys compare case-insensitively, so "name" and "Name" find the same entry.
                // A tagged value whose name matches a built-in key such as "Status" or "Notes" (in
                // any case), or an earlier tag's name, is skipped, so the first value is kept.
                _propertyDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                _propertyDic.Add("Guid", Element.ElementGUID);
                _propertyDic.Add("Name", Element.Name);
                _propertyDic.Add("Alias", Element.Alias);
                _propertyDic.Add("Author", Element.Author);
                _propertyDic.Add("Complexity", Element.Complexity);
                // Notes go through TextHelper.HtmlToText so that the map holds readable text
                // rather than the element's markup.
                _propertyDic.Add("Notes", TextHelper.HtmlToText(Element.Notes));
                // Only the date part of Modified is kept, formatted as two-digit day, two-digit
                // month and four-digit year separated by slashes.
                _propertyDic.Add("Modified", Element.Modified.ToString("dd/MM/yyyy"));
                _propertyDic.Add("Phase", Element.Phase);
                _propertyDic.Add("Priority", Element.Priority);
                _propertyDic.Add("Status", Element.Status);
                _propertyDic.Add("Version", Element.Version);


                foreach (var item in Element.TaggedValues)
                {
                    var loopVariable = (EA.TaggedValue)item;
                    // A tag whose Value is null or empty is stored as an empty string, even if it
                    // is a memo tag whose text is held in its Notes.
                    string tagValueNormalized = "";
                    if (!string.IsNullOrEmpty(loopVariable.Value))
                    {
                        // For a memo tag the text comes from the tag's Notes, converted from HTML;
                        // for any other tag the raw Value string is used.
                        if (TagProperty.IsMemoValue(loopVariable))
                        {
                            tagValueNormalized = TextHelper.HtmlToText(loopVariable.Notes);
                        }
                        else
                        {
                            tagValueNormalized = loopVariable.Value;
                        }
                    }
                

                    if (!_propertyDic.ContainsKey(loopVariable.Name))
                    {
                        _propertyDic.Add(loopVariable.Name, tagValueNormalized);
                    }
                }

                if (bIncludeExtraProperties)
                {
                    // ExtraFieldNames maps a ParentScope to the display name under which that
                    // field is stored. Keys other than the three scopes handled below hit the
                    // continue and add nothing.
                    foreach (var item in ExtraFieldNames.Instance)
                    {
                        string sName = item.Value;       
                        string sValue = "";
                        switch (item.Key)
                        {

                            case ParentScope.ParentElements:
                                // The nesting path of the enclosing parent elements, taken from
                                // DiagramCache when it is already known.
                                sValue = ElementHelper.GetElementPath(Element);
                                break;
                            case ParentScope.ParentPackages:
                                // The dotted path of the owning package, cached per package.
                                sValue = ElementHelper.GetParentPackagePath(Element);
                                break;
                            case ParentScope.RootPackage:
                                // The name of the topmost package above the element, cached per
                                // package.
                                sValue = ElementHelper.GetRootPackageName(Element);
                                break;
                            default:
                                continue;
                        }

                        _propertyDic.Add(sName, sValue);
                    }

                }
            }
            return _propertyDic;
        }

        /// <summary>
        /// Returns the property keys sorted with the default string comparer, so the order is
        /// alphabetical rather than the insertion order GetProperties uses.
        /// </summary>
        internal List<string> GetPropertyNames(bool bIncludeExtraProperties = false)
        {

            return GetProperties(false).Keys.OrderBy(key => key).ToList();
        }


        /// <summary>
        /// Looks up a name in the property map, ignoring case because of the map's comparer. An
        /// unknown name returns an empty string, the same result as a property whose value is
        /// empty.
        /// </summary>
        internal string GetPropertyValue(string sFriendlyPropName)
        {
            string _propValue;
            if (!GetProperties(false).TryGetValue(sFriendlyPropName, out _propValue))
            {
                return "";
            }
            return _propValue;
        }


        /// <summary>
        /// Selects the element in the project browser through the repository's ShowInProjectView.
        /// </summary>
        internal static void ShowInProjectBrowser(EA.Element element)
        {
            RepositoryManager.Instance.Repository.ShowInProjectView(element);
        }



        /// <summary>
        /// Checks for an exact match in KnownElementTypes; Contains on a string array uses default
        /// string equality, so "class" does not match "Class".
        /// </summary>
        internal static bool IsKnownElementType(string sElementType)
        {
            return KnownElementTypes.Contains(sElementType);
        }

        /// <summary>
        /// Rejects null, empty or unlisted type names and logs the rejected value;
        /// ResolveElementType relies on this for its final check.
        /// </summary>
        internal static bool ValidateElementType(string sElmType)
        {
            if (string.IsNullOrEmpty(sElmType) || !IsKnownElementType(sElmType))
            {
                Logger.LogError("Invalid element type: " + sElmType, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails for a locked element and logs its name. Unless ProductComponent.Current.IsNotAddIn
        /// is set, it first selects the element in the project view so the user can see which one
        /// is meant.
        /// </summary>
        internal static bool EnsureUnlocked(EA.Element element)
        {
            if (element.Locked)
            {
                if (!ProductComponent.Current.IsNotAddIn)
                {
                    RepositoryManager.Instance.Repository.ShowInProjectView(element);
                }
                Logger.LogError("Element '" + element.Name + "' is locked.", false);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Parses the element's stereotype description string as a PropertyValueList and returns
        /// its FQName entry; an element with no description gives an empty string without any
        /// parsing.
        /// </summary>
        internal static string GetFullyQualifiedName(EA.Element element)
        {
            string sFirstAssociatedStereotype = StereotypeProperties.GetStereotypesDescription(element);
            if (string.IsNullOrEmpty(sFirstAssociatedStereotype))
            {
                return "";
            }
            PropertyValueList stereotypeDescription = new PropertyValueList(sFirstAssociatedStereotype);


            string _sFQName = stereotypeDescription.GetValue("FQName");
            return _sFQName;
        }

        /// <summary>
        /// Picks the element type in three steps. A null type, or one equal to
        /// ReportTextConstants.DerivedTypeName in any case, is cleared. An empty type is then
        /// looked up from the stereotype through ElementTypeMappings2. The result must pass
        /// ValidateElementType. For example, a null type with a stereotype mapped to Class gives
        /// Class, and a lookup that yields nothing usable is logged and gives an empty string.
        /// </summary>
        internal static string ResolveElementType(string sElmType, string sElmStereotype)
        {
            if (sElmType == null || sElmType.Equals(ReportTextConstants.DerivedTypeName, StringComparison.OrdinalIgnoreCase))
            {
                sElmType = "";
            }
            if (string.IsNullOrEmpty(sElmType))
            {
                sElmType = ElementTypeMappings2.Instance.GetValueByKey(sElmStereotype);
            }
            if (!ValidateElementType(sElmType))
            {
                return "";
            }
            return sElmType;
        }

        /// <summary>
        /// Checks for an exact, case-sensitive match in PrimaryElementTypes, whose entries all also
        /// appear in KnownElementTypes.
        /// </summary>
        internal static bool IsPrimaryElementType(string elementType)
        {
            return PrimaryElementTypes.Contains(elementType);
        }

        /// <summary>
        /// Returns the first other connector on the element that the comparer judges the same as
        /// cReference, skipping cReference itself by ConnectorID. An exception while iterating
        /// gives null, just as no match does.
        /// </summary>
        internal static EA.Connector FindMatchingConnector(EA.Connector cReference, EA.Element element, ConnectorEqualityComparer connectorCompareFilter)
        {

            try
            {
                foreach (EA.Connector cCurrent in element.Connectors)
                {
                    if (cCurrent.ConnectorID != cReference.ConnectorID)
                    {
                        if (connectorCompareFilter.IsSameConnector(cReference, cCurrent))
                        {
                            return cCurrent;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Reads Diagram_ID from every t_DiagramObjects row whose Object_ID is this element's ID,
        /// giving the diagrams on which the element is placed.
        /// </summary>
        internal static List<int> GetDiagramIdsForElement(EA.Element e)
        {
            EA.Repository theR = RepositoryManager.Instance.Repository;
            return SqlHelper.SelectIntColumn("select Diagram_ID from t_DiagramObjects where Object_ID=" +
                e.ElementID, "Diagram_ID", true);
        }


        /// <summary>
        /// Returns the element whose ID is this element's ParentID. A null element gives null, and
        /// so does any exception from the lookup, because the exception is swallowed.
        /// </summary>
        internal static EA.Element GetParentElement(EA.Element element)
        {
            if (element == null)
            {
                return null;
            }

            EA.Element parentElement = null;
            try
            {
                parentElement = RepositoryManager.Instance.Repository.GetElementByID(element.ParentID);
            }
            catch
            {
            }

            return parentElement;
        }

        /// <summary>
        /// Stereotype of the parent element, or null when GetParentElement finds no parent.
        /// </summary>
        internal static string GetParentStereotype(EA.Element element)
        {
            EA.Element elm_Parent = GetParentElement(element);
            if (elm_Parent == null)
            {
                return null;
            }
            return elm_Parent.Stereotype;
        }


        /// <summary>
        /// Dot-joined names of the enclosing non-package parent elements, outermost first. For
        /// example, element C inside B inside A inside a package gives "A.B". An element with no
        /// element parent gives "" (an empty result is not cached).
        /// </summary>
        internal static string GetElementPath(EA.Element element)
        {
            string sHash;
            // DiagramCache is keyed by element ID for the session, and a null from it means the
            // path has not been computed yet.
            sHash = SessionCaches.Current.DiagramCache.GetValueByKey(element.ElementID);
            if (sHash != null)
            {
                return sHash;
            }

            sHash = "";
            EA.Element elm_Parent = null;
            EA.Element elm_current = element;

            // Each pass prepends the parent's name, so walking outward yields the outermost name
            // first. The walk ends at the first parent whose Type is Package, or when no parent is
            // returned.
            while ((elm_Parent = GetParentElement(elm_current)) != null)
            {
                
                if (elm_Parent.Type == "Package")
                {
                    break;
                }
                else
                {
                    if (string.IsNullOrEmpty(sHash))
                    {
                        sHash = elm_Parent.Name;                        
                    }
                    else
                    {
                        // Example: for C inside B inside A, the first pass sets B and the second
                        // makes it A.B before the package stops the walk.
                        sHash = elm_Parent.Name + "." + sHash; 
                    }
                }


                elm_current = elm_Parent;
            }


            SessionCaches.Current.DiagramCache.AddEntry(element.ElementID, sHash);

            return sHash;
        }

        /// <summary>
        /// Dot-separated path of the element's owning package. It is memoised in PackageCache by
        /// package ID, so every element in the same package reuses one computation.
        /// </summary>
        internal static string GetParentPackagePath(EA.Element element)
        {
            string sHash;
            sHash = SessionCaches.Current.PackageCache.GetValueByKey(element.PackageID);
            if (sHash != null)
            {
                return sHash;
            }

            PackageHelper package_Element = new PackageHelper(element.PackageID);




            if (package_Element == null)
            {
                return "";
            }



            // PackageHelper.BuildPackagePath walks the package chain from the element's owning
            // package and joins the names with dots.
            sHash = PackageHelper.BuildPackagePath(package_Element.TargetPackage, PackageHelper.PathStringFormat.DotSeparated, 10);
            
            SessionCaches.Current.PackageCache.AddEntry(element.PackageID, sHash);


            return sHash;

        }

        /// <summary>
        /// Name of the topmost package above the element. It is cached in ElementCache under the
        /// package ID rather than the element ID, because every element in a package has the same
        /// root.
        /// </summary>
        internal static string GetRootPackageName(EA.Element element)
        {
            string sHash;
            sHash = SessionCaches.Current.ElementCache.GetValueByKey(element.PackageID);
            if (sHash != null)
            {
                return sHash;
            }


            EA.Package package_Element = GetRootPackage(element);

            if (package_Element == null)
            {
                return "";
            }

            sHash = package_Element.Name;
            SessionCaches.Current.ElementCache.AddEntry(element.PackageID, sHash);

            return sHash;
        }

        /// <summary>
        /// Climbs from the element's own package through PackageHelper.GetParentPackage until that
        /// returns null, keeping the last package seen; a package with no parent is its own root.
        /// </summary>
        internal static EA.Package GetRootPackage(EA.Element element)
        {

            PackageHelper package_element = new PackageHelper(element.PackageID);
            if (package_element == null || package_element.TargetPackage == null)
            {
                return null;
            }

            EA.Package package_parent = package_element.TargetPackage;
            EA.Package package_candidate = package_element.TargetPackage;

            // Example: for the chain Root, Sub, Leaf with the element in Leaf, the candidate
            // becomes Leaf, then Sub, then Root, and the loop stops when Root's parent comes back
            // null.
            while (package_parent != null)
            {
                package_candidate = package_parent;
                package_parent = PackageHelper.GetParentPackage(package_parent);

            }

            return package_candidate;

        }



        /// <summary>
        /// Derives the EA metatype from the stereotype through ElementTypeMappings2 and passes the
        /// stereotype on unqualified; the core method qualifies it before assigning it.
        /// </summary>
        internal static EA.Element AddElementToPackage(EA.Package parentPackage, string elementName,
           string stereotype, bool bCommmit = true, string sVersion = null)
        {

            if (parentPackage == null)
            {
                return null;
            }
            string iElementMETAType = ElementTypeMappings2.GetElementType(stereotype);
            return AddElementToPackageCore(parentPackage, elementName, iElementMETAType, stereotype, bCommmit, sVersion);
        }


        /// <summary>
        /// Creates the element in the package's Elements collection and sets the qualified
        /// stereotype on both Stereotype and StereotypeEx. Once the element is saved, it copies
        /// tagged values from the template whose key matches the unqualified stereotype. A null
        /// package, an empty name or type gives null silently. A locked package element or any
        /// exception gives null and is logged.
        /// </summary>
        internal static EA.Element AddElementToPackageCore(EA.Package parentPackage, string elementName, string elementType,
         string elementStereotype, bool bCommmit = true, string sVersion = null)
        {
            if (parentPackage == null || string.IsNullOrEmpty(elementName) || string.IsNullOrEmpty(elementType))
            {
                return null;
            }

            // A package with no element of its own is treated as unlocked.
            if (parentPackage.Element != null && parentPackage.Element.Locked)
            {
                Logger.LogError("Cannot add element '" + elementName + "' to locked package '" + parentPackage.Name + "'", false);
                return null;
            }

            try
            {
                string sFQElementStereotype = null;

                if (!string.IsNullOrEmpty(elementStereotype))
                {
                    sFQElementStereotype = StereotypeName.Qualify(elementStereotype);
                }

                EA.Element elm_New = parentPackage.Elements.AddNew(elementName, elementType);
                if (elm_New != null)
                {
                    bool tmpBool = true;

                    elm_New.Stereotype = sFQElementStereotype;
                    elm_New.StereotypeEx = sFQElementStereotype;
                    if (sVersion != null)
                    {
                        elm_New.Version = sVersion;
                    }
                    // When bCommmit is false the element is not saved, but tmpBool stays true, so
                    // template tagged values are still applied to the unsaved element.
                    if (bCommmit)
                    {
                        tmpBool = elm_New.Update();
                    }
                    if (tmpBool)
                    {

                        TemplatePackageManager iKeyword = TemplatePackageManager.GetInstance(false);

                        TemplateElement iLFDDefEntry = null;
                        // Templates are keyed by the unqualified stereotype, so the lookup uses
                        // elementStereotype rather than the qualified form; an element with no
                        // stereotype gets no template values.
                        if (iKeyword != null && !string.IsNullOrEmpty(elementStereotype) && iKeyword.ElementsByStereotype.TryGetValue(elementStereotype, out iLFDDefEntry))
                        {
                            iLFDDefEntry.ApplyTaggedValues(elm_New);
                        }
                    }

                    return elm_New;
                }
            }
            catch { }


            Logger.LogError("Cannot add element '" + elementName + "' to package '" + parentPackage.Name + "'", false);
            return null;


        }

        /// <summary>
        /// Unlike AddElementToPackage, this method qualifies the stereotype itself and hands the
        /// qualified form to the core, which strips the qualifier again for the template lookup.
        /// </summary>
        internal static EA.Element AddChildElement(EA.Element parentElement, string elementName,
           string stereotype, bool bCommmit = true)
        {
            if (parentElement == null)
            {
                return null;
            }
            string iElementMETAType = ElementTypeMappings2.GetElementType(stereotype);
            string elementFQStereotype = StereotypeName.Qualify(stereotype);

            return AddChildElementCore(parentElement, elementName, iElementMETAType, elementFQStereotype, bCommmit);
        }


        /// <summary>
        /// Creates a nested element in the parent element's Elements collection and otherwise
        /// follows the same steps as AddElementToPackageCore, but it expects the stereotype already
        /// qualified. It returns null for missing input or a locked parent, and logs failures other
        /// than missing input.
        /// </summary>
        internal static EA.Element AddChildElementCore(EA.Element parentElement, string elementName, string elementType,
         string elementFQStereotype, bool bCommmit = true, string sVersion = null)
        {
            if (parentElement == null || string.IsNullOrEmpty(elementName) || string.IsNullOrEmpty(elementType))
            {
                return null;
            }

            if (parentElement != null && parentElement.Locked)
            {
                Logger.LogError("Cannot add element '" + elementName + "' to locked element '" + parentElement.Name + "'", false);
                return null;
            }

            try
            {
                EA.Element elm_New = parentElement.Elements.AddNew(elementName, elementType);
                if (elm_New != null)
                {
                    // The template dictionary is keyed by the unqualified name, so the qualifier
                    // is removed from the stereotype passed in.
                    string elementStereotype = StereotypeName.RemoveQualifier(elementFQStereotype);
                    bool tmpBool = true;


                    elm_New.Stereotype = elementFQStereotype;
                    elm_New.StereotypeEx = elementFQStereotype;
                    if (sVersion != null)
                    {
                        elm_New.Version = sVersion;
                    }
                    if (bCommmit)
                    {
                        tmpBool = elm_New.Update();
                    }
                    if (tmpBool)
                    {

                        TemplatePackageManager iKeyword = TemplatePackageManager.GetInstance(false);

                        TemplateElement iLFDDefEntry = null;
                        if (iKeyword != null && iKeyword.ElementsByStereotype.TryGetValue(elementStereotype, out iLFDDefEntry))
                        {
                            iLFDDefEntry.ApplyTaggedValues(elm_New);
                        }
                    }

                    return elm_New;
                }
            }
            catch { }


            Logger.LogError("Cannot add element '" + elementName + "' to element '" + parentElement.Name + "'", false);
            return null;

        }



        /// <summary>
        /// Removes the element through its owner's collection: the package's Elements when ParentID
        /// is 0, otherwise the parent element's Elements. Returns true only when a matching ID was
        /// found and deleted. A null element, a missing owner, no match or an exception gives
        /// false.
        /// </summary>
        internal static bool DeleteElement(EA.Element eToBeDeleted)
        {
            if (eToBeDeleted == null)
            {
                return false;
            }


            try
            {
                if (eToBeDeleted.ParentID == 0)
                {
                    EA.Package parentPackage = RepositoryManager.Instance.Repository.GetPackageByID(eToBeDeleted.PackageID);

                    if (parentPackage != null)
                    {
                        EA.Collection pckg_elements = parentPackage.Elements;
                        // The position is counted alongside the enumeration because DeleteAt
                        // removes by index, not by element.
                        short i = 0;

                        foreach (EA.Element elm in pckg_elements)
                        {
                            if (elm.ElementID == eToBeDeleted.ElementID)
                            {
                                // The method returns right after the deletion, so the collection
                                // is never enumerated again after it has changed.
                                pckg_elements.DeleteAt(i, true);
                                parentPackage.Update();
                                return true;
                            }
                            i++;
                        }
                    }
                }
                else
                {

                    EA.Element parentElement = RepositoryManager.Instance.Repository.GetElementByID(eToBeDeleted.ParentID);
                    if (parentElement != null)
                    {
                        EA.Collection elm_elements = parentElement.Elements;
                        short i = 0;

                        foreach (EA.Element elm in elm_elements)
                        {
                            if (elm.ElementID == eToBeDeleted.ElementID)
                            {
                                elm_elements.DeleteAt(i, true);
                                parentElement.Update();
                                return true;
                            }
                            i++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Re-parents each child element and each diagram of eSource onto eTarget, saving each one
        /// as it goes; diagrams also take eTarget's package ID. An exception stops the move partway
        /// and returns false, and items already moved stay under the target.
        /// </summary>
        internal static bool MoveChildrenAndDiagrams(EA.Element eSource, EA.Element eTarget)
        {

            try
            {

                foreach (EA.Element loopVariableElm_child in eSource.Elements)
                {
                    var elm_child = loopVariableElm_child;

                    elm_child.ParentID = eTarget.ElementID;
                    elm_child.Update();
                }


                foreach (EA.Diagram item in eSource.Diagrams)
                {
                    EA.Diagram diagram = (EA.Diagram)item;
                    diagram.ParentID = eTarget.ElementID;
                    diagram.PackageID = eTarget.PackageID;
                    diagram.Update();
                }

                // Both ends are saved once all children and diagrams point at the target.
                eTarget.Update();
                eSource.Update();


            }
            catch (Exception ex)
            {
                return false;
            }


            return true;
        }


        /// <summary>
        /// Deletes duplicate connectors one at a time. Each pass deletes the first duplicate it
        /// finds, then refetches the element by ID and recurses, so the next pass enumerates
        /// connectors that no longer include the deleted one. Returns true once a pass finds no
        /// duplicate, and false on any exception.
        /// </summary>
        internal static bool RemoveDuplicateConnectors(EA.Element element)
        {
            bool bDone = false;
            ConnectorEqualityComparer connectorCompareFilter = new ConnectorEqualityComparer();


            int iRetainedElementID = element.ElementID;

            try
            {
                foreach (EA.Connector cCurrentConnector in element.Connectors)
                {
                    // FindMatchingConnector skips the connector itself, and the match it returns
                    // is deleted rather than the current connector. Example: with A, B and C where
                    // B duplicates A, the first pass deletes B and the second finds nothing and
                    // returns true.
                    EA.Connector cBaseConnector = ElementHelper.FindMatchingConnector(cCurrentConnector, element, connectorCompareFilter);
                    if (cBaseConnector != null)
                    {
                        ConnectorHelper.DeleteConnector(cBaseConnector);
                        bDone = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            if (bDone)
            {
                element = RepositoryManager.Instance.Repository.GetElementByID(iRetainedElementID);
                // Recursion goes one level deeper per deleted connector, so its depth equals the
                // number of duplicates removed.
                return RemoveDuplicateConnectors(element);
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Adds a new element under parentElementOfNewElement, typed by the source's FQStereotype
        /// when it has a stereotype and by its Type otherwise. It then copies name, alias, author
        /// and notes, sets the version when one is given and, unless disabled, copies each tagged
        /// value. Exceptions after creation are swallowed, so the returned element may be only
        /// partly filled.
        /// </summary>
        internal static EA.Element CloneElement(EA.Element sourceElement, string sNewElementName, EA.Element parentElementOfNewElement, bool bCloneTaggedValues = true, string sNewElementVersionPropertyValue_Generated = null)
        {


            EA.Element elm_New;

            if (string.IsNullOrEmpty(sourceElement.Stereotype))
            {
                elm_New = parentElementOfNewElement.Elements.AddNew(sNewElementName, sourceElement.Type);
            }
            else
            {
                elm_New = parentElementOfNewElement.Elements.AddNew(sNewElementName, sourceElement.FQStereotype);
            }


            try
            {
                elm_New.Name = sNewElementName;
                elm_New.Alias = sourceElement.Alias;
                elm_New.Author = sourceElement.Author;
                elm_New.Notes = sourceElement.Notes;

                if (!string.IsNullOrEmpty(sNewElementVersionPropertyValue_Generated))
                {
                    elm_New.Version = sNewElementVersionPropertyValue_Generated;
                }

                elm_New.Update();

                if (bCloneTaggedValues)
                {
                    foreach (EA.TaggedValue item in sourceElement.TaggedValues)
                    {
                        var loopVariableItem = (EA.TaggedValue)item;

                        // Each tag is written with its display value and with a storage kind that
                        // TagProperty.ClassifyStorage picks from the source tag's raw Value.
                        TagProperty.SetTagValue(elm_New, loopVariableItem.Name, TagProperty.GetTagDisplayValue(loopVariableItem), TagProperty.ClassifyStorage(loopVariableItem.Value));

                    }
                }
            }
            catch (Exception ex)
            {
            }

            return elm_New;

        }


        /// <summary>
        /// Copies the named properties in list order and stops at the first failure, leaving
        /// earlier ones copied; an empty list returns true.
        /// </summary>
        internal static bool CopyProperties(EA.Element eDonor, EA.Element eRecipient, List<string> lPropertyNames)
        {

            foreach (string sPropName in lPropertyNames)
            {
                if (!CopyProperty(eDonor, eRecipient, sPropName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the donor's value together with its annotated flag from ElementPropertyAccess,
        /// writes both to the recipient and returns SetPropertyValue's result. A null element or
        /// empty name returns false before any read.
        /// </summary>
        internal static bool CopyProperty(EA.Element eDonor, EA.Element eRecipient, string sPropertyName)
        {
            if (eDonor == null || eRecipient == null || string.IsNullOrEmpty(sPropertyName))
            {
                return false;
            }

            string sPropValue;
            bool bPropIsAnnotated;
            sPropValue = ElementPropertyAccess.GetPropertyValue(eDonor, sPropertyName, out bPropIsAnnotated);

            return ElementPropertyAccess.SetPropertyValue(eRecipient, sPropertyName, sPropValue, bPropIsAnnotated, true);
        }

        /// <summary>
        /// On every diagram that shows eDonor but not eRecipient, repoints the donor's diagram
        /// object at eRecipient, so the recipient takes the donor's place. Diagrams that already
        /// show the recipient are left alone, so the recipient never gets a second object there.
        /// Any exception returns false.
        /// </summary>
        internal static bool MoveDiagramObjects(EA.Element eDonor, EA.Element eRecipient)
        {

            try
            {
                EA.Repository Repository = RepositoryManager.Instance.Repository;

                List<int> lDiagramIDs = GetDiagramIdsForElement(eDonor);
                if (lDiagramIDs != null)
                {

                    foreach (int iDiagramID in lDiagramIDs)
                    {

                        EA.Diagram curDiagram = Repository.GetDiagramByID(iDiagramID);

                        if (curDiagram != null)
                        {

                            // Skipping diagrams that already hold the recipient means the donor
                            // stays on those diagrams unchanged.
                            if (curDiagram.GetDiagramObjectByID(eRecipient.ElementID, null) == null)
                            {
                                EA.DiagramObject diagramObject = curDiagram.GetDiagramObjectByID(eDonor.ElementID, null);
                                if (diagramObject != null)
                                {
                                    if (diagramObject.ElementID == eDonor.ElementID)
                                    {
                                        diagramObject.ElementID = eRecipient.ElementID;
                                        diagramObject.Update();
                                        curDiagram.Update();
                                    }
                                }
                            }

                        }
                    }

                }


            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the owned diagram in this element's Diagrams by GUID, deletes it at that index and
        /// refreshes the collection. Nothing happens if the helper has no element or no diagram
        /// matches.
        /// </summary>
        internal void RemoveDiagram(EA.Diagram ownedDiagram)
        {
            if (Element == null)
            {
                return;
            }
            for (short i = 0; i < Element.Diagrams.Count; i++)
            {
                if ((Element.Diagrams.GetAt(i) as EA.Diagram).DiagramGUID == ownedDiagram.DiagramGUID)
                {
                    Element.Diagrams.Delete(i);
                    Element.Diagrams.Refresh();
                    return;
                }
            }
        }


        /// <summary>
        /// Changes type and stereotype in two saves. It first clears the stereotype and saves, then
        /// sets the new type and qualified stereotype and saves again. When requested, tagged
        /// values are captured before the change and written back afterwards.
        /// </summary>
        internal static bool MoveElementToAnotherKind( EA.Repository repo, EA.Element element, ModelingItemType toModelingItemType, bool bKeepCurrentElementProperties = true)
        {

            StereotypeName targetStereotype = new StereotypeName(toModelingItemType.ItemFQStereotype);

            try
            {

                TagPropertyList retainedTaggedValues = null;

                if (bKeepCurrentElementProperties)
                {
                    // If LoadFromElement fails the change still goes ahead, but
                    // retainedTaggedValues is dropped and no tags are restored.
                    retainedTaggedValues = new TagPropertyList(element);
                    if (!retainedTaggedValues.LoadFromElement())
                    {
                        retainedTaggedValues = null;
                    }

                }




                // The element is saved and refreshed with an empty stereotype before the new type
                // is assigned, so the type change is applied to an element with no stereotype.
                element.Stereotype = "";
                element.StereotypeEx = "";
                element.Update();
                element.Refresh();


                element.Type = toModelingItemType.ItemType;
                element.Stereotype = targetStereotype.QualifiedName;
                element.StereotypeEx = targetStereotype.QualifiedName;

                element.Update();
                element.Refresh();

                if (retainedTaggedValues != null)
                {
                    retainedTaggedValues.SaveToElement();
                }

            }
            catch (Exception ex)
            {
                Logger.LogError("Error changing type for element " + element.Name + " " + element.ElementGUID, false);
                return false;
            }
            return true;
        }

       

        /// <summary>
        /// Full type change, in which each step runs only if the previous one succeeded. Tagged
        /// values must load first, otherwise it returns false without logging. Then duplicate
        /// properties are removed, the type and stereotype updated, and the stereotype and
        /// custom-property cross-references saved. Finally the captured tags are written back and
        /// duplicates removed again. A later failure or an exception is logged and gives false.
        /// </summary>
        internal static bool ChangeModelingType(
            EA.Repository repo, EA.Element element, ModelingItemType toModelingItemType)
        {

            string elementType = toModelingItemType.ItemType;

            if (string.IsNullOrEmpty(elementType))
            {
                return false;
            }

            #region very basic check on element chosen
            // A locked element is rejected before anything is captured or changed; EnsureUnlocked
            // has already logged it.
            if (!EnsureUnlocked(element))
            {
                return false;
            }
            #endregion

            bool bResult = false;
            try
            {

                TagPropertyList retainedTaggedValues = new TagPropertyList(element);
                if (!retainedTaggedValues.LoadFromElement())
                {
                    return false;
                }

                StereotypeProperties.DeleteDuplicateProperties(repo, element);
                StereotypeName targetStereotype = new StereotypeName(toModelingItemType.ItemFQStereotype);
                bResult = StereotypeProperties.UpdateElementTypeAndStereotype(repo, element, elementType, targetStereotype);

                if (bResult)
                {
                    bResult = StereotypeProperties.SaveStereotypeXref(repo, element, targetStereotype);
                    if (bResult)
                    {
                        bResult = StereotypeProperties.SaveCustomPropertiesXref(repo, element, targetStereotype, null);

                        if (bResult)
                        {
                            bResult = retainedTaggedValues.SaveToElement();
                            if (bResult)
                            {
                                StereotypeProperties.DeleteDuplicateProperties(repo, element);
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            if (!bResult)
            {
                Logger.LogError("Could not change type or stereotype for element '" + element.Name + "'", false);
            }
            return bResult;
        }




        /// <summary>
        /// Same sequence as ChangeModelingType, but without capturing or restoring tagged values.
        /// DeleteDuplicateProperties runs once, after the cross-reference saves, whenever the type
        /// update succeeded, even if a cross-reference save then failed.
        /// </summary>
        internal static bool ChangeModelingTypeSimple(EA.Repository repo, EA.Element element,
            ModelingItemType toModelingItemType)
        {

            string elementType = toModelingItemType.ItemType;

            if (string.IsNullOrEmpty(elementType))
            {
                return false;
            }


            #region very basic check on element chosen
            if (!EnsureUnlocked(element))
            {
                return false;
            }
            #endregion


            bool bResult = false;
            try
            {
                StereotypeName targetStereotype = new StereotypeName(toModelingItemType.ItemFQStereotype);


                bResult = StereotypeProperties.UpdateElementTypeAndStereotype(repo, element, elementType, targetStereotype);
                if (bResult)
                {
                    bResult = StereotypeProperties.SaveStereotypeXref(repo, element, targetStereotype);
                    if (bResult)
                    {
                        bResult = StereotypeProperties.SaveCustomPropertiesXref(repo, element, targetStereotype, null);
                    }
                    StereotypeProperties.DeleteDuplicateProperties(repo, element);
                }


            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            if (!bResult)
            {
                Logger.LogError("Could not change type or stereotype for element '" + element.Name + "'", false);
            }
            return bResult;
        }



      
        /// <summary>
        /// Sets the qualified stereotype through the API and then writes the bare name straight
        /// into the stereotype column of t_object by SQL, refreshing after each step. If a tag name
        /// is given, it finds or creates that tag and sets its value. Any exception is logged with
        /// the element's name and GUID and returns false.
        /// </summary>
        internal static bool ChangeStereotypeAndTag(EA.Repository repo, EA.Element elmOriginal, string sToElmType, string sToElmStereotype, string sTagname, string sTagValue)
        {
            StereotypeName targetStereotype = new StereotypeName(sToElmStereotype);

            #region change stereotype
            try
            {
                elmOriginal.Stereotype = null;
                elmOriginal.StereotypeEx = null;
                elmOriginal.Stereotype = targetStereotype.QualifiedName;
                elmOriginal.StereotypeEx = targetStereotype.QualifiedName;
                elmOriginal.Update();
                elmOriginal.Refresh();

                // Single quotes in the bare name are doubled so the name stays inside the SQL
                // string literal; a null bare name concatenates as empty text, giving
                // stereotype=''.
                string sBareName = targetStereotype.BareName == null ? null : targetStereotype.BareName.Replace("'", "''");
                string sSQLcommand = "UPDATE t_object SET stereotype='" + sBareName + "' WHERE Object_ID=" + elmOriginal.ElementID;
                repo.Execute(sSQLcommand);
                // The refresh reloads the element so that its in-memory fields match what the SQL
                // update wrote.
                elmOriginal.Refresh();

                if (!string.IsNullOrEmpty(sTagname))
                {

                    // GetByName is tried first, and TagProperty.GetOrCreateTaggedValue is the
                    // fallback when the element has no tag of that name.
                    EA.TaggedValue aNewTaggedValue = elmOriginal.TaggedValues.GetByName(sTagname);
                    if (aNewTaggedValue == null)
                    {
                        aNewTaggedValue = TagProperty.GetOrCreateTaggedValue(elmOriginal, sTagname);
                    }
                    // An empty sTagValue keeps the tag's current value, but the tag is still
                    // saved, so a newly created tag is stored with its default value.
                    if (!string.IsNullOrEmpty(sTagValue))
                    {
                        aNewTaggedValue.Value = sTagValue;
                    }

                    aNewTaggedValue.Update();
                }

            }
            catch (Exception ex)
            {
                Logger.LogError("Error changing type for element " + elmOriginal.Name + " " + elmOriginal.ElementGUID, false);
                return false;
            }
            #endregion change stereotype

            return true;
        }


        /// <summary>
        /// Element type names accepted by IsKnownElementType and ValidateElementType; matching is
        /// exact and case-sensitive.
        /// </summary>
        internal static readonly string[] KnownElementTypes = new string[]
        {
            "Action", "ActionPin", "Activity", "ActivityParameter", "ActivityPartition", "Actor", "Artifact", "Boundary",
            "CentralBufferNode", "Change", "Class", "Collaboration", "CollaborationOccurrence", "Component", "ConditionalNode",
            "Constraint", "DataType", "Decision", "Defect", "DeploymentSpecification", "Device", "DiagramFrame", "Entity",
            "EntryPoint", "Enumeration", "Event", "ExecutionEnvironment", "ExitPoint", "ExpansionNode", "ExpansionRegion",
            "Feature", "GUIElement", "InformationItem", "Interaction", "InteractionFragment", "InteractionOccurrence",
            "Interface", "InterruptibleActivityRegion", "Issue", "LoopNode", "MergeNode", "MessageEndpoint", "Node", "Note",
            "Object", "ObjectNode", "Package", "Part", "Port", "PrimitiveType", "ProvidedInterface", "ProxyConnector",
            "RequiredInterface", "Requirement", "Risk", "Screen", "Sequence", "Signal", "State", "StateMachine", "StateNode",
            "Synchronization", "Task", "Text", "TimeLine", "Trigger", "UMLDiagram", "UseCase"
        };

        /// <summary>
        /// Types that IsPrimaryElementType reports as primary; every entry here also appears in
        /// KnownElementTypes.
        /// </summary>
        internal static readonly string[] PrimaryElementTypes = new string[]
        {
            "Activity", "ActivityPartition", "Actor", "Artifact", "Change", "Class", "Collaboration", "Component",
            "Decision", "Defect", "Device", "Entity", "Event", "ExecutionEnvironment", "Feature", "Interface", "Issue",
            "Node", "Object", "Requirement", "Risk", "Screen", "Task", "UseCase"
        };
      
    }

}
