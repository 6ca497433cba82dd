/*
 * Helpers for locating, building and changing packages in the EA repository reached through
 * RepositoryManager.Instance. Most navigation walks upward by following ParentID until it reaches
 * 0, which marks a root model, and re-fetches each parent from the repository. Element and package
 * searches build SQL against t_object and pass it to GetElementSet. EnsurePackage chains the
 * lookups: a unique stereotype first, then a GUID, then creating a package and setting its
 * stereotype. The instance members delete diagrams, packages or elements owned by the package held
 * in TargetPackage.
 */
using EA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DiagramConversion
{
    internal class PackageHelper
    {
        /// <summary>
        /// This is the package the instance Remove methods act on. The ID and GUID constructors
        /// store whatever the repository lookup returns, so those methods check it for null first.
        /// </summary>
        internal EA.Package TargetPackage;

        internal PackageHelper(EA.Package thePackage)
        {
            TargetPackage = thePackage;
        }

        internal PackageHelper(int ID)
        {
            TargetPackage = RepositoryManager.Instance.Repository.GetPackageByID(ID);
        }

        internal PackageHelper(string sPackageGUID)
        {
            TargetPackage = RepositoryManager.Instance.Repository.GetPackageByGuid(sPackageGUID);
        }

        internal enum PathStringFormat
        {
            DotSeparated, Multiline
        }

        /// <summary>
        /// Collects names from the package up to the root, inserting each at the front so the list
        /// reads root first. MinLevels counts down as names are emitted and stops at zero, so it
        /// keeps the levels nearest the root. For Model &gt; A &gt; B, DotSeparated gives
        /// "Model.A.B", and MinLevels 2 gives "Model.A". A starting value of zero or less never
        /// reaches zero, so every level is kept.
        /// </summary>
        internal static string BuildPackagePath(EA.Package package, PackageHelper.PathStringFormat pathStringFormat, int MinLevels = 10)
        {
            if(package == null) return "";

            string s = "";
            string cumulativeSeparator = "";
            string singleLevelSep = "    ";

            List<string> liPkgs = new List<string>();

            EA.Package parentPackage = package;

            while(true)
            {
                liPkgs.Insert(0, parentPackage.Name);

                if(parentPackage.ParentID == 0) break;

                parentPackage = GetParentPackage(parentPackage);
            }

            int level = 0;
            foreach(string pkgName in liPkgs)
            {
                level += 1;
                if(pathStringFormat == PackageHelper.PathStringFormat.DotSeparated)
                {
                    if(level > 1) s += ".";
                    s += pkgName;
                }
                else if(pathStringFormat == PackageHelper.PathStringFormat.Multiline)
                {
                    // Multiline indents each level four spaces deeper than the one above. For
                    // Model > A this gives "+ Model", then a newline, four spaces and "+ A".
                    if(level > 1)
                    {
                        cumulativeSeparator += singleLevelSep;
                        s += ("\r\n" + cumulativeSeparator);
                    }
                    s += ("+ " + pkgName);
                }


                MinLevels--;

                if(MinLevels == 0) break;
            }

            return s;
        }

        /// <summary>
        /// Top-level models of the repository. FindChildPackageByName and the add methods use this
        /// collection when no parent is given.
        /// </summary>
        internal static Collection RootModels
        {
            get
            {
                return RepositoryManager.Instance.Repository.Models;
            }
        }

        /// <summary>
        /// Counts levels with a root model as 1, adding 1 for each step to a parent. Past 100
        /// levels it returns -1, so a parent chain that never reaches 0 still ends the recursion.
        /// </summary>
        internal static int GetPackageDepth(EA.Package package, int iCurrentLevel = 1)
        {
            if(iCurrentLevel > 100) return -1;
            if(package.ParentID == 0) return iCurrentLevel;

            return GetPackageDepth(RepositoryManager.Instance.Repository.GetPackageByID(package.ParentID), iCurrentLevel + 1);
        }

        /// <summary>
        /// Searches the root models when the parent is null, otherwise only the parent's direct
        /// children, and returns the first case-insensitive name match. Any exception while
        /// enumerating is swallowed and treated as not found.
        /// </summary>
        internal static EA.Package FindChildPackageByName(EA.Package parentPackage, string Name)
        {
            EA.Collection childPackages = null;

            if(parentPackage == null)
            {
                childPackages = RootModels;
            }
            else
            {
                childPackages = parentPackage.Packages;
            }

            if(childPackages != null)
            {
                try
                {
                    foreach(EA.Package package in childPackages)
                    {
                        if(package.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)) return package;
                    }
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Walks the tree through the object model depth first, listing each package before its
        /// children. For example, P with children C1 (which has child G) and C2 gives P, C1, G, C2.
        /// The starting ID is always included, even when no package has that ID.
        /// </summary>
        internal static List<int> GetPackageIdsRecursive(int parentPackageId)
        {
            List<int> result = new List<int>();
            result.Add(parentPackageId);

            EA.Package parentPack = RepositoryManager.Instance.Repository.GetPackageByID(parentPackageId);

            if(parentPack != null)
            {
                foreach(EA.Package childPackage in parentPack.Packages)
                {
                    result.AddRange(GetPackageIdsRecursive(childPackage.PackageID));
                }
            }

            return result;
        }

        /// <summary>
        /// Fetches the hierarchy IDs with a single SQL query built from the stored query text by
        /// substituting the ID for the #PackageID# placeholder, rather than walking the object
        /// model.
        /// </summary>
        internal static List<int> GetDescendantPackageIds(int parentPackageId)
        {
            string sSql = Norvimex.EAWrappers.SQL.Queries.SelectIdsOfPackagesInHierarchyIncludingSelf.Replace("#PackageID#", parentPackageId.ToString());
            return SqlHelper.SelectIntColumn(sSql, null, true);
        }

        /// <summary>
        /// Tests ancestors only; the starting package's own GUID is not compared. Any exception
        /// raised by the lookup or the walk gives false.
        /// </summary>
        internal static bool HasAncestorWithGuidById(int packageID, string refPackageGuid)
        {
            try
            {
                EA.Package initialPackage = RepositoryManager.Instance.Repository.GetPackageByID(packageID);

                return HasAncestorWithGuid(initialPackage, refPackageGuid);
            }
            catch
            { 
                return false;
            }
        }

        /// <summary>
        /// Compares each ancestor's GUID using an ordinal, case-sensitive Equals, so the reference
        /// must match PackageGUID in casing and braces.
        /// </summary>
        internal static bool HasAncestorWithGuid(EA.Package childPackage, string refPackageGUID)
        {
            if(childPackage.ParentID == 0) return false;

            EA.Package parentPackage = RepositoryManager.Instance.Repository.GetPackageByID(childPackage.ParentID);

            if(parentPackage.PackageGUID.Equals(refPackageGUID))  return true;

            return HasAncestorWithGuid(parentPackage, refPackageGUID);
        }

        /// <summary>
        /// Unlike HasAncestorWithGuid, the package itself counts as a match. A null package gives
        /// false, and the walk stops at a root with ParentID 0.
        /// </summary>
        internal static bool IsSameOrDescendantOf(EA.Package sameOrChildPackage, string sGuidOfPotentialParentPackage)
        {
            if(sameOrChildPackage == null)
            {
                return false;
            }

            if(sameOrChildPackage.PackageGUID == sGuidOfPotentialParentPackage)
            {
                return true;
            }
            if(sameOrChildPackage.ParentID == 0)
            {
                return false;
            }
            return IsSameOrDescendantOf(RepositoryManager.Instance.Repository.GetPackageByID(sameOrChildPackage.ParentID), sGuidOfPotentialParentPackage);
        }

        /// <summary>
        /// Returns null both for a null package and when the ID lookup throws, so a missing parent
        /// comes back the same as no parent.
        /// </summary>
        internal static EA.Package GetParentPackage(EA.Package package)
        {
            if(package == null) return null;
            EA.Package parentPack = null;
            try
            {
                parentPack = RepositoryManager.Instance.Repository.GetPackageByID(package.ParentID);
            }
            catch{ }
            return parentPack;
        }

        internal static string GetParentStereotype(EA.Package package)
        {
            EA.Package parentPack = GetParentPackage(package);
            if(parentPack == null || parentPack.Element == null) return null;
            return parentPack.Element.Stereotype;
        }

        /// <summary>
        /// Treats null and empty as the same, so two missing stereotypes match: for a null or empty
        /// argument, a package whose parent has no stereotype, or no parent element, passes.
        /// Otherwise both stereotypes must be non-empty and equal by ordinal comparison.
        /// </summary>
        internal static bool HasParentStereotype(EA.Package package, string stereotype)
        {
            string parentStereo = GetParentStereotype(package);
            if(string.IsNullOrEmpty(stereotype) && string.IsNullOrEmpty(parentStereo)) return true;
            if(!string.IsNullOrEmpty(stereotype) && !string.IsNullOrEmpty(parentStereo) && parentStereo == stereotype) return true;
            return false;
        }

        internal static bool IsElementUnderPackage(EA.Element element, string sGuidOfPotentialParentPackage)
        {
            // An element with PackageID 0 gives false. Otherwise the walk starts at the element's
            // own package, which itself counts as a match.
            if(element.PackageID == 0) return false;

            return IsSameOrDescendantOf(RepositoryManager.Instance.Repository.GetPackageByID(element.PackageID), sGuidOfPotentialParentPackage);
        }

        /// <summary>
        /// Returns an element only when exactly one matches. No match gives null silently, while
        /// two or more matches log an error and also give null.
        /// </summary>
        internal static EA.Element GetSingleElementByStereotype(EA.Package parentPackage, string sElementStereotype, string sElementType = null)
        {
            EA.Collection liElementWithGivenStereotype = GetElementsByStereotype(parentPackage, sElementStereotype, sElementType);

            if(liElementWithGivenStereotype == null || liElementWithGivenStereotype.Count == 0) return null;

            if(liElementWithGivenStereotype.Count > 1)
            {
                Norvimex.Logging.Logger.LogError("There is more than one element with stereotype '" + sElementStereotype + "' in package '" + parentPackage.Name + "'", false);
                return null;
            }

            return liElementWithGivenStereotype.GetAt(0);
        }

        /// <summary>
        /// Searches only elements placed directly in the given package. Single quotes in the
        /// stereotype and type are doubled so they stay inside the SQL string literals. An empty
        /// stereotype returns null without running a query, and a query error is logged and gives
        /// null.
        /// </summary>
        internal static EA.Collection GetElementsByStereotype(EA.Package parentPackage, string sElementStereotype, string sElementType = null)
        {
            if(string.IsNullOrEmpty(sElementStereotype)) return null;

            string sSQL = "select * from t_object where Package_ID=" + parentPackage.PackageID.ToString() + " and stereotype='" + sElementStereotype.Replace("'", "''") + "'";

            if(!string.IsNullOrEmpty(sElementType))
            {
                sSQL += " and Object_Type='" + sElementType.Replace("'", "''") + "'";
            }

            try
            {
                return RepositoryManager.Instance.Repository.GetElementSet(sSQL, 2);
            }
            catch(Exception ex)
            {
                Norvimex.Logging.Logger.LogError(ex.Message, false);
            }
            return null;
        }

        /// <summary>
        /// Finds package elements by querying t_object for the package object type, whose name is
        /// EA.ObjectType.otPackage with its two-letter prefix removed, giving "Package". A single
        /// hit becomes a package by looking up the element's GUID. The out flag is true only for
        /// two or more hits. Zero hits and a null RepositoryManager.Instance leave it false, and
        /// every case except a single hit returns null.
        /// </summary>
        internal static EA.Package FindUniquePackageByStereotype(string sPackageStereotype, out bool bPackageIsNotUnique, bool bShowErrorIfPackageNotFound = true, bool bShowErrorIfMoreThanOnePackageFound = true)
        {
            string packageStereotype = sPackageStereotype;
            bPackageIsNotUnique = false;

            var EaRepo = RepositoryManager.Instance;

            if(EaRepo != null)
            {
                string sSql = "SELECT * FROM t_object where object_type='" + ((EA.ObjectType)EA.ObjectType.otPackage).ToString().Substring(2) + "' and stereotype='" + (packageStereotype ?? "").Replace("'", "''") + "'";
                EA.Collection res = EaRepo.Repository.GetElementSet(sSql, 2);

                short count = 0;
                if(res != null) count = res.Count;
                if(count == 1)
                {
                    EA.Element pkgElem = res.GetAt(0);
                    if(pkgElem != null)
                    {
                        return RepositoryManager.Instance.Repository.GetPackageByGuid(pkgElem.ElementGUID);
                    }
                }
                else if(count == 0)
                {
                    if(bShowErrorIfPackageNotFound)
                    {
                        Norvimex.Logging.Logger.LogError("Could not find a unique package with the stereotype " + packageStereotype, false);
                    }
                }
                else if(count > 1)
                {
                    bPackageIsNotUnique = true;

                    if(bShowErrorIfMoreThanOnePackageFound)
                    {
                        Norvimex.Logging.Logger.LogError("Package with stereotype '" + packageStereotype + "' is not unique.", false);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a package the caller caches in currentPackageReference and writes the result
        /// back through ref, so later calls with the same variable skip every lookup. With a null
        /// reference it tries, in order: a unique stereotype match, then the GUID, then creating
        /// sPreferredName under parentPackage, which becomes a root model when parentPackage is
        /// null. A non-unique stereotype returns null at once. The stereotype is set on a package
        /// found by GUID or newly created, but not on one found by stereotype, and
        /// bNewStereotypeSet reports whether that step succeeded. With a non-null reference, the
        /// optional rename is the only action.
        /// </summary>
        internal static EA.Package EnsurePackage(ref EA.Package currentPackageReference, out bool bNewPackageCreated, out bool bNewStereotypeSet, string sPackageStereotype, string sPotentialPackageGuid, string sPreferredName, bool bRename = false, EA.Package parentPackage = null, bool bShowErrorIfPackageNotFound = true)
        {
            bNewPackageCreated = false;
            bNewStereotypeSet = false;

            if(currentPackageReference == null)
            {
                bool bPackageIsNotUnique;
                // Not-found errors are suppressed here because the later fallbacks may still
                // succeed; duplicates are still logged through the method's default argument.
                currentPackageReference = FindUniquePackageByStereotype(sPackageStereotype, out bPackageIsNotUnique, false);
                if(bPackageIsNotUnique) return null;

                if(currentPackageReference == null)
                {
                    if(sPotentialPackageGuid != null)
                        currentPackageReference = RepositoryManager.Instance.Repository.GetPackageByGuid(sPotentialPackageGuid);

                    try
                    {
                        if(currentPackageReference == null)
                        {
                            if(bShowErrorIfPackageNotFound)
                            {
                                Norvimex.Logging.Logger.LogError("Could not find a unique package with the stereotype '" + sPackageStereotype + "' or with GUID '" +
                                sPotentialPackageGuid + "'" + "\r\n\r\n" + "We will try to create it", false);
                            }                                

                            // Reached only when neither the stereotype search nor the GUID lookup
                            // found a package.
                            currentPackageReference = AddChildPackage(parentPackage, sPreferredName);
                            if(currentPackageReference == null)
                            {
                                if(bShowErrorIfPackageNotFound)
                                {
                                    Norvimex.Logging.Logger.LogError("Could not create package '..." + (parentPackage == null ? "" : parentPackage.Name) + "." + sPreferredName + "'", false);
                                }                                    
                            }
                            else
                            {
                                bNewPackageCreated = true;
                            }
                        }

                        if(currentPackageReference != null)
                        {
                            if(!SetPackageStereotype(currentPackageReference, sPackageStereotype))
                            {
                                if(bShowErrorIfPackageNotFound)
                                {
                                    Norvimex.Logging.Logger.LogError("Could not set stereotype '" + sPackageStereotype + "' to package '..." + sPreferredName + "'", false);
                                }                                
                            }
                            else
                            {
                                bNewStereotypeSet = true;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        Norvimex.Logging.Logger.LogError(ex.Message, false);
                    }
                }
            }
            else
            {
                // Rename failures are swallowed, and the existing package is returned either way.
                if((bRename) && (currentPackageReference.Name != sPreferredName))
                {
                    try
                    {
                        currentPackageReference.Name = sPreferredName;
                        currentPackageReference.Update();
                    }
                    catch(Exception)
                    {
                    }
                }
            }

            return currentPackageReference;
        }

        /// <summary>
        /// Reads the lock state from the package's element; a failure to read it counts as
        /// unlocked. A locked package is selected in the project view, and a warning with its
        /// multiline path is logged. The lock state is returned for the caller to act on.
        /// </summary>
        internal static bool WarnIfPackageLocked(EA.Package package, string sAdditionalMessage = "", int MinPackageLevelsDescribed = 10)
        {
            if(package == null) return false;

            bool bIsLocked = false;
            try
            {
                bIsLocked = package.Element.Locked;
            }
            catch(Exception) { }

            if(bIsLocked)
            {
                string s = "Package is locked:" + "\r\n" + BuildPackagePath(package, PathStringFormat.Multiline, MinPackageLevelsDescribed);
                if(!string.IsNullOrEmpty(sAdditionalMessage)) s += "\r\n" + "\r\n" + sAdditionalMessage;

                RepositoryManager.Instance.Repository.ShowInProjectView(package);

                Norvimex.Logging.Logger.LogWarning(s, false);
            }
            return bIsLocked;
        }

        /// <summary>
        /// Selects elements in the package that have no parent element (ParentID 0), leaving out
        /// the Text and Package object types, in tpos order. It then keeps only the types that
        /// IsPrimaryElementType accepts. Returns null for a null repository or package or a query
        /// error, and an empty list when nothing qualifies.
        /// </summary>
        internal static List<EA.Element> GetTopLevelElements(EA.Package package)
        {
            List<EA.Element> retVal = new List<EA.Element>();

            var EaRepo = RepositoryManager.Instance;
            if(EaRepo == null || package == null) return null;

            try
            {
                // Each enum name has its first two characters removed, so otText and otPackage
                // become "Text" and "Package" to match the Object_Type values.
                string sSql = "SELECT * FROM t_object WHERE t_object.ParentID = 0 AND t_object.package_id in (SELECT package_id FROM t_package WHERE ea_guid = '" + package.PackageGUID +
                    "') AND Object_Type not in ('" + ((EA.ObjectType)EA.ObjectType.otText).ToString().Substring(2) +
                    "', '" + ((EA.ObjectType)EA.ObjectType.otPackage).ToString().Substring(2) + "') ORDER BY tpos";

                Collection res = EaRepo.Repository.GetElementSet(sSql, 2);

                foreach(EA.Element el in res)
                {
                    if(ElementHelper.IsPrimaryElementType(el.Type))
                    {
                        retVal.Add(el);
                    }
                }
            }
            catch(Exception ex)
            {
                Norvimex.Logging.Logger.LogError(ex.Message, false);
                return null;
            }

            return retVal;
        }

        /// <summary>
        /// Adds a new top-level model; Update persists it before it is returned.
        /// </summary>
        internal static EA.Package AddRootPackage(string sName, string sType)
        {
            EA.Package returnPackage = RootModels.AddNew(sName, sType);

            if(returnPackage == null) return null;

            returnPackage.Update();

            return returnPackage;
        }

        internal static EA.Package AddChildPackage(EA.Package parentPackage, string sName, string sType = "otPackage")
        {
            EA.Package returnPackage = null;

            // A null parent creates a root model instead, using the same name and type.
            if(parentPackage == null) return AddRootPackage(sName, sType);

            returnPackage = parentPackage.Packages.AddNew(sName, sType);

            if(returnPackage == null) return null;

            returnPackage.Update();

            return returnPackage;
        }

        /// <summary>
        /// Each node is resolved or created under the package produced by the node before it, with
        /// the first node placed under null. Any node that returns null aborts the whole call with
        /// null, so a partial path is never returned.
        /// </summary>
        internal static EA.Package ResolvePackagePath(ElementPath eaRepositoryNodePathDefinition, bool bShowInBrowserWindow = true)
        {
            EA.Package retVal = null;

            for(int i = 0; i < eaRepositoryNodePathDefinition.Count; i++)
            {      
                EA.Package thisPack = eaRepositoryNodePathDefinition[i].CreatePackage(retVal, true);
                if(thisPack == null) return null;
                retVal = thisPack;
            }

            if(bShowInBrowserWindow) ElementHelper.ShowInProjectBrowser(retVal.Element);

            return retVal;
        }

        /// <summary>
        /// The cloned copy is optionally renamed and then reparented by setting ParentID, and a
        /// single Update persists both changes. Null inputs give null.
        /// </summary>
        internal static EA.Package ClonePackageUnder(EA.Package sourcePackage, EA.Package targetParentPackage, string sClonedPackageName = null)
        {
            if(sourcePackage == null || targetParentPackage == null) return null;

            EA.Package clonedpackage = sourcePackage.Clone();
            if(clonedpackage != null)
            {
                if(!string.IsNullOrEmpty(sClonedPackageName))
                {
                    clonedpackage.Name = sClonedPackageName;
                }

                clonedpackage.ParentID = targetParentPackage.PackageID;
                clonedpackage.Update();
            }

            return clonedpackage;
        }

        /// <summary>
        /// Reparents each listed package under the target and, when a stereotype is given, applies
        /// it by GUID. IDs for which GetPackageByID returns null are skipped. An exception ends the
        /// loop, logs the ID being processed and returns false, while packages already moved stay
        /// in their new place.
        /// </summary>
        internal static bool MovePackagesUnder(List<int> liPackageIDs, EA.Package targetParentPackage, string sNewMovedPackageStereotype = null)
        {
            if(liPackageIDs == null || targetParentPackage == null) return false;

            int iptcPackageID = -1;
            try
            {
                foreach(int iptcPackageID2 in liPackageIDs)
                {
                    iptcPackageID = iptcPackageID2;
                    EA.Package childPackage = RepositoryManager.Instance.Repository.GetPackageByID(iptcPackageID2);

                    if(childPackage != null)
                    {
                        childPackage.ParentID = targetParentPackage.PackageID;
                        childPackage.Update();

                        if(sNewMovedPackageStereotype != null)
                        {
                            PackageStereotypeTool.ApplyStereotypeByGuid(RepositoryManager.Instance.Repository, childPackage.PackageGUID, sNewMovedPackageStereotype, false);
                        }
                    }
                }
            }
            catch(Exception)
            {
                Norvimex.Logging.Logger.LogError("Could not find package with ID: " + iptcPackageID.ToString(), false);
                return false;
            }

            return true;
        }

        internal static bool SetPackageStereotype(EA.Package package, string sToPackageStereotype, bool bShowProgress = true)
        {
            return PackageStereotypeTool.ApplyStereotype(package, sToPackageStereotype, bShowProgress);
        }

        /// <summary>
        /// Refreshes first so Count and the indices reflect the repository, then deletes the first
        /// package with a matching GUID. The loop stops after one deletion because Delete shifts
        /// the later indices. Refresh runs again afterwards so the collection is current for the
        /// caller.
        /// </summary>
        internal static void RemovePackageFromCollection(EA.Collection packages, EA.Package packageToDelete)
        {
            packages.Refresh();
            for(short i = 0; i < packages.Count; i++)
            {
                EA.Package pkg = packages.GetAt(i) as EA.Package;
                if(pkg.PackageGUID == packageToDelete.PackageGUID)
                {
                    packages.Delete(i);
                    packages.Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// Deletes the first diagram of TargetPackage whose GUID matches. Unlike
        /// RemovePackageFromCollection, it does not refresh before searching, and nothing happens
        /// when no GUID matches.
        /// </summary>
        internal void RemoveOwnedDiagram(EA.Diagram ownedDiagram)
        {
            if(TargetPackage == null) return;

            for(short i = 0; i < TargetPackage.Diagrams.Count; i++)
            {
                EA.Diagram diag = TargetPackage.Diagrams.GetAt(i) as EA.Diagram;
                if(diag.DiagramGUID == ownedDiagram.DiagramGUID)
                {
                    TargetPackage.Diagrams.Delete(i);
                    TargetPackage.Diagrams.Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same index-based delete as RemoveOwnedDiagram, applied to the child packages of
        /// TargetPackage.
        /// </summary>
        internal void RemoveOwnedPackage(EA.Package ownedPackage)
        {
            if(TargetPackage == null) return;

            for(short i = 0; i < TargetPackage.Packages.Count; i++)
            {
                EA.Package pkg = TargetPackage.Packages.GetAt(i) as EA.Package;
                if(pkg.PackageGUID == ownedPackage.PackageGUID)
                {
                    TargetPackage.Packages.Delete(i);
                    TargetPackage.Packages.Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same pattern again, over the elements directly owned by TargetPackage.
        /// </summary>
        internal void RemoveOwnedElement(EA.Element ownedElement)
        {
            if(TargetPackage == null) return;

            for(short i = 0; i < TargetPackage.Elements.Count; i++)
            {
                EA.Element elem = TargetPackage.Elements.GetAt(i) as EA.Element;
                if(elem.ElementGUID == ownedElement.ElementGUID)
                {
                    TargetPackage.Elements.Delete(i);
                    TargetPackage.Elements.Refresh();
                    break;
                }
            }
        }
    }
}
