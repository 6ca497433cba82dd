/*
 * Collects repository elements as wrapped HierarchyElement items, loaded from a SQL query, a
 * stereotype match, a package tree or a ready EA.Collection. Every loading path ends in
 * AddFromElements, which applies the virtual StereotypeFilter, wraps each element, optionally
 * loads its children, and appends it to the list. Once the list is filled, batch operations run
 * over the items in list order: assigning individuals, moving each item under a parent, or moving
 * each item to a package. Constructors only start a load, so the parameterless one gives an empty
 * list for the Add methods to fill.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;

namespace EnterpriseFunctionCatalog
{
    using PritaNia;

    internal class ElementCollection : List<HierarchyElement>
    {
        /// <summary>
        /// A null result means AddFromElements accepts every element, and LoadChildren is then also
        /// given null; subclasses can return a list of accepted stereotypes here.
        /// </summary>
        internal virtual string[] StereotypeFilter()
        {
            return null;
        }

        internal ElementCollection()
        {
        }

        internal ElementCollection(string sElmStereotype, bool bIncludeChildElements)
        {
            AddByStereotype(sElmStereotype, bIncludeChildElements);
        }

        internal ElementCollection(EA.Package package, bool bIncludeChildPackages, bool bIncludeChildElements)
        {
            AddFromPackage(package, bIncludeChildPackages, bIncludeChildElements);
        }

        internal ElementCollection(EA.Collection elements, bool bIncludeChildElements)
        {
            AddFromElements(elements, bIncludeChildElements);
        }

        /// <summary>
        /// A null stereotype returns false without running anything, even when SQL is given. Null
        /// or empty SQL falls back to loading by stereotype. Any other SQL is run, and the
        /// stereotype is then not used.
        /// </summary>
        internal bool AddFromQueryOrStereotype(
          string sqlStatement,
          string sElmStereotype,
          bool bIncludeChildElements)
        {
            if (sElmStereotype == null)
            {
                return false;
            }
            return string.IsNullOrEmpty(sqlStatement) ? AddByStereotype(sElmStereotype, bIncludeChildElements) : AddFromSqlQuery(sqlStatement, bIncludeChildElements);
        }

        /// <summary>
        /// Returns false when PrepareQuery yields null or empty text, or when running the query
        /// throws. Otherwise the result comes from AddFromElements, which always returns true.
        /// </summary>
        internal bool AddFromSqlQuery(string sqlStatement, bool bIncludeChildElements)
        {
            EA.Collection elements = null;
            string str = EaProcesses.SqlQueryRunner.PrepareQuery(sqlStatement);
            if (!string.IsNullOrEmpty(str))
            {
                // Any exception from running the query is caught, and nothing is added to the
                // list.
                try
                {
                    elements = EaProcesses.RepositoryHolder.Connection.ElementRepository.GetElementSet(str, 2);
                }
                catch
                {
                    UserMessaging.EnterpriseFunctionMessages.ShowError("Invalid Query:\r\nsQuerySelectingElementsInScope");
                    return false;
                }
                if (AddFromElements(elements, bIncludeChildElements))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The elements come from the ScopedElements of a new StereotypeMatch. Because
        /// AddFromElements always returns true, the result is false only for a null stereotype.
        /// </summary>
        internal bool AddByStereotype(string sElmStereotype, bool bIncludeChildElements)
        {
            if (sElmStereotype == null)
            {
                return false;
            }
            EA.Collection collection = new EaProcesses.StereotypeMatch(sElmStereotype).ScopedElements;
            if (!AddFromElements(collection, bIncludeChildElements))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the tree depth first: a package's own elements are added before those of each
        /// child package. Child packages are always recursed with bIncludeChildPackages set to
        /// true, so the whole subtree is loaded. A null package returns false.
        /// </summary>
        internal bool AddFromPackage(
          EA.Package package,
          bool bIncludeChildPackages,
          bool bIncludeChildElements)
        {
            if (package == null)
            {
                return false;
            }
            EA.Collection packageElements = package.Elements;
            if (!AddFromElements(packageElements, bIncludeChildElements))
            {
                return false;
            }
            if (bIncludeChildPackages)
            {
                foreach (EA.Package package1 in package.Packages)
                {
                    if (!AddFromPackage(package1, true, bIncludeChildElements))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A null collection adds nothing and still returns true. Elements whose Wrap result is
        /// null are skipped, and children are loaded before the item is appended.
        /// </summary>
        internal bool AddFromElements(EA.Collection elements, bool bIncludeChildElements)
        {
            if (elements != null)
            {
                foreach (EA.Element element in elements)
                {
                    if (StereotypeFilter() == null || StereotypeFilter().Contains(element.Stereotype))
                    {
                        HierarchyElement item = HierarchyElement.Wrap(element);
                        if (item != null)
                        {
                            if (bIncludeChildElements)
                            {
                                item.LoadChildren(StereotypeFilter());
                            }
                            Add(item);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds an IndividualList from the catalog first, so that every item receives the same
        /// assignment list.
        /// </summary>
        internal void AssignIndividuals(IndividualCollection individuals, bool bIncludeChildElements)
        {
            var assignedIndividuals = new IndividualList();
            assignedIndividuals.AddFromCatalog(individuals);
            ApplyIndividualAssignments(assignedIndividuals, bIncludeChildElements);
        }

        internal void ApplyIndividualAssignments(IndividualList assignedIndividuals, bool bIncludeChildElements)
        {
            foreach (HierarchyElement item in this)
            {
                item.SetAssignedIndividuals(assignedIndividuals, bIncludeChildElements);
            }
        }

        /// <summary>
        /// Adds up the counts returned by each item's MoveUnderParent and shows one total. For
        /// example, items returning 1, 0 and 2 give "Number of elements moved: 3".
        /// </summary>
        internal void MoveElements(
          string sParentElementStereotype,
          string sConnectorStereotype,
          bool bConnectorDirectionIsParentToChild,
          bool bVerbose = false)
        {
            int i = 0;
            foreach (HierarchyElement item in this)
            {
                i += item.MoveUnderParent(sParentElementStereotype, sConnectorStereotype, bConnectorDirectionIsParentToChild, bVerbose);
            }
            UserMessaging.EnterpriseFunctionMessages.ShowInfo("Number of elements moved: " + i.ToString());
        }

        internal void MoveToPackage(EA.Package package)
        {
            foreach (HierarchyElement item in this)
            {
                item.MoveToPackage(package);
            }
        }
    }
}
