/*
 * Turns a slash-separated path text into a list of RepoNodePath levels and resolves that path to a
 * repository element. Resolution first looks for a configuration element that carries the leaf's
 * stereotype. If there is none, it looks back from the leaf for the nearest package level whose
 * stereotype matches exactly one package, and continues from there. If no such package is found,
 * it starts from the root with no parent package. From the chosen start, each package level is
 * created or looked up under the previous one until the leaf element is created. Error messages
 * are prefixed with the normalized path text so a failing definition can be identified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Norvimex.Reporting;

namespace DiagramConversion
{
    /// <summary>
    /// A list of path levels in the order they appear in the text. Index 0 is the topmost level and
    /// the last entry is the leaf.
    /// </summary>
    class ElementPath : List<RepoNodePath>
    {
        /// <summary>
        /// The trimmed input with its lines flattened by TextHelper.FlattenLines. The path is split
        /// from this text, and it is repeated in every error message.
        /// </summary>
        internal string NormalizedPath;
        /// <summary>
        /// Captures RepositoryManager.Instance when the object is constructed, not when a path is
        /// resolved.
        /// </summary>
        internal RepositoryManager Session = RepositoryManager.Instance;

        internal ElementPath (string sRepoNodePathDefinitionAsString)
        {
            NormalizedPath = TextHelper.FlattenLines (sRepoNodePathDefinitionAsString.Trim ());

            // Splits on every '/', so "A//B/" yields four segments, two of them empty.
            string[] arrPathLevels = NormalizedPath.Split ('/');

            // Counts every split segment, including the empty ones that are skipped. The first and
            // last flags therefore refer to positions in the raw split: for "A/B/" no level gets
            // the last flag.
            short iPos = 0;
            foreach (string sPath in arrPathLevels)
            {
                string sRepoNodeTrimmedPathComponent = sPath.Trim ();
                if (false == string.IsNullOrEmpty (sRepoNodeTrimmedPathComponent))
                {
                    // Only the final raw segment counts as last. Any segment whose trimmed text is
                    // empty is not added as a level.
                    bool bIsLastLevel = iPos == (arrPathLevels.Count () - 1);

                    RepoNodePath repoNodePathComponent = new RepoNodePath (this, sRepoNodeTrimmedPathComponent, iPos == 0, bIsLastLevel);
                    this.Add (repoNodePathComponent);
                }
                ++iPos;
            }
        }


        // Examples:
        //  -  [Component, ComponentModel]/Postconditions/Module::Begin module
        //  -  [Component, ComponentModel]/Postconditions/[Module::Begin, Module::Begin]/Module::Begin module spec
        //  -  [Component, ComponentModel]/Postconditions/[Module::Begin, Module::Begin]/Module::Begin module/Check element module
        internal EA.Element ResolveElement (ElementPath.ElementCreateOptions showInBrowserWindowOption)
        {
            string sErrPrefix = "Element path definition: " + NormalizedPath + "\r\n\r\n";

            // Three levels are the minimum, such as "[Component,
            // ComponentModel]/Postconditions/Module::Begin module". A shorter path logs an error
            // and returns null.
            if (this.Count () < 3)
            {
                Norvimex.Logging.Logger.LogError(
                    sErrPrefix + "The path requires at least two packages and an element definition",
                    false);
                return null;
            }

            // The leaf must be an element. A path ending in a package level is rejected before any
            // lookup or creation happens.
            RepoNodePath repoNodePathWithElementAsLeafNode = this [this.Count () - 1];

            if (repoNodePathWithElementAsLeafNode.IsPackage)
            {
                Norvimex.Logging.Logger.LogError (sErrPrefix + "Leaf node is not defined as an element", false);
                return null;
            }

            //  use configuration element if there is one
            EA.Collection collConfigElements = ElementQueries.GetElementsByStereotype (repoNodePathWithElementAsLeafNode.Stereotype);

            // Exactly one element with the leaf's stereotype short-circuits the whole path walk
            // and is returned as it is. More than one is an error, and zero falls through to the
            // path search.
            if (collConfigElements != null && collConfigElements.Count > 0)
            {
                if (collConfigElements.Count > 1)
                {
                    Norvimex.Logging.Logger.LogError (sErrPrefix + "The configuration element with stereotype " + repoNodePathWithElementAsLeafNode.Stereotype + " is not unique", false);
                    return null;
                }
                else if (collConfigElements.Count == 1)
                {
                    EA.Element configElement = collConfigElements.GetAt (0);

                    if (showInBrowserWindowOption == ElementPath.ElementCreateOptions.ShowInBrowserWindow)
                    {
                        Session.Repository.ShowInProjectView (configElement);
                    }

                    return configElement;
                }
            }

            //  search in repo or import list

            int iPos;

            // Walks from the level just above the leaf back toward the root. The walk stops at the
            // first level whose stereotype resolves to a package, so levels above that one are
            // never checked for being packages.
            for (iPos = this.Count () - 2; iPos >= 0; iPos += -1)
            {
                RepoNodePath repoNodePathPkgOrElement = this [iPos];
                if (!repoNodePathPkgOrElement.IsPackage)
                {
                    Norvimex.Logging.Logger.LogError (
                        sErrPrefix + "Only the leaf node can be defined as an element",
                        false);
                    return null;
                }
                else if (repoNodePathPkgOrElement.HasStereotype)
                {
                    bool bWasFoundInRepo;
                    // The nearest level with a resolvable stereotype becomes the anchor.
                    // Resolution then continues at iPos + 1 beneath that package. For a
                    // three-level path anchored at level 0, levels 1 and 2 are created or found
                    // under the package returned here.
                    EA.Package packageWithStereotype = PackageHelper.FindUniquePackageByStereotype (
                        repoNodePathPkgOrElement.Stereotype, out bWasFoundInRepo, false, true);
                    if (packageWithStereotype != null)
                    {
                        return ResolveElementFromNode (
                            iPos + 1, 
                            packageWithStereotype, 
                            bShowInBrowserWindow: (showInBrowserWindowOption == ElementPath.ElementCreateOptions.ShowInBrowserWindow)
                        );
                    }
                }
            }

            // Used when no stereotyped level resolved to a package. Level 0 is then processed with
            // a null parent.
            return ResolveElementFromNode (0, null, bShowInBrowserWindow: (showInBrowserWindowOption == ElementPath.ElementCreateOptions.ShowInBrowserWindow));
        }

        /// <summary>
        /// ShowInBrowserWindow makes the resolved element appear in the project browser. None
        /// leaves the view unchanged.
        /// </summary>
        internal enum ElementCreateOptions
        {
            ShowInBrowserWindow,
            None
        }

        /// <summary>
        /// Threads the package through the levels: each package level is created or found under the
        /// current package and becomes the parent for the next level. The first element level ends
        /// the walk and is returned. A null from CreatePackage aborts with null. If the levels run
        /// out without reaching an element, the result is also null.
        /// </summary>
        private EA.Element ResolveElementFromNode (int iStartNodeIndex, EA.Package parentPackage, bool bShowInBrowserWindow = true)
        {
            int iNode = iStartNodeIndex;
            EA.Package package = parentPackage;
            for (; iNode < this.Count (); iNode++)
            {
                RepoNodePath nodePathPkgOrElement = this [iNode];
                if (nodePathPkgOrElement.IsPackage)
                {
                    EA.Package containingPackageOrNothing = nodePathPkgOrElement.CreatePackage (package, true);
                    if (containingPackageOrNothing == null)
                    {
                        return null;
                    }
                    else
                    {
                        package = containingPackageOrNothing;
                    }
                }
                else
                {
                    EA.Element element = nodePathPkgOrElement.CreateElement (package);
                    if (element != null && bShowInBrowserWindow)
                    {
                        ElementHelper.ShowInProjectBrowser (element);
                    }
                    return element;
                }
            }
            return null;
        }


        /// <summary>
        /// Like ResolveElementFromNode, but calls CreatePackage on every remaining level regardless
        /// of IsPackage, and returns the last package reached. If the start index equals Count, the
        /// given parent is returned unchanged.
        /// </summary>
        private EA.Package ResolvePackageFromNode (int iStartNodeIndex, EA.Package parentPackage, bool bShowInBrowserWindow = true)
        {
            int iNode = iStartNodeIndex;
            EA.Package package = parentPackage;
            for (; iNode < this.Count (); iNode++)
            {
                RepoNodePath nodePathPkg = this [iNode];
                EA.Package containingPackageOrNothing = nodePathPkg.CreatePackage (package, true);
                if (containingPackageOrNothing == null)
                {
                    return null;
                }
                else
                {
                    package = containingPackageOrNothing;
                }
            }
            if (bShowInBrowserWindow)
            {
                ElementHelper.ShowInProjectBrowser (package.Element);
            }
            return package;
        }


    }
}
