/*
 * Wraps Enterprise Architect repository elements into a tree of HierarchyElement objects and
 * applies bulk changes to that tree. Wrap picks the wrapper class from the element's stereotype.
 * ElementList can be filled from a stereotype scope, a SQL query, a package tree or a raw
 * collection, and LoadChildren then walks each element's EA children recursively. Individuals
 * linked by assignment connectors are either loaded from the repository or pushed down a subtree,
 * where every node ends up holding the same IndividualList instance. Move operations rewrite
 * ParentID or PackageID on the EA elements and save each change with Update, while
 * EnterpriseFunctionIndex is a lazily created singleton keyed by element ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ElementHierarchy
{
    internal class HierarchyElement
    {
        protected string _stereotype = "";
        internal virtual string Stereotype
        {
            get { return _stereotype; }
            set { _stereotype = value; }
        }
        /// <summary>
        /// The stereotype is matched exactly and case-sensitively. The five functional stereotypes
        /// become EnterpriseFunction, LABN_Individual becomes Individual, and any other stereotype
        /// accepted by IsNorvimexStereotype becomes a plain HierarchyElement. Anything else returns
        /// null, and callers use that null to drop the element and its subtree.
        /// </summary>
        internal static HierarchyElement Wrap(EA.Element element)
        {
            switch (element.Stereotype)
            {
                case "LABN_FunctionalDomain":
                case "LABN_FunctionalArea":
                case "LABN_FunctionalBlock":
                case "LABN_FunctionalCategory":
                case "LABN_FunctionalService":
                    return new EnterpriseFunction(element);

                case "LABN_Individual":
                    return new Individual(element);

                default:
                    if (Norvimex.Utilities.StereotypeNames.IsNorvimexStereotype(element.Stereotype))
                    {
                        return new HierarchyElement(element);
                    }
                    break;
            }
            return null;
        }
        internal int ElementId;
        internal string ElementGuid, ElementName;
        internal EA.Element EaElement;

        /// <summary>
        /// Children is created on first read, so it is never null. Loops over a leaf's Children
        /// simply run over an empty list.
        /// </summary>
        private ElementList _children = null;
        internal ElementList Children
        {
            get
            {
                if (_children != null)
                    return _children;
                return (_children = new ElementList());
            }
        }
        /// <summary>
        /// Each element starts with its own empty list. SetAssignedIndividuals replaces this
        /// reference rather than copying it, so after propagation a parent and its children share
        /// one list object, and adding to it through one node shows through all of them.
        /// </summary>
        internal IndividualList AssignedIndividuals = new IndividualList();
        /// <summary>
        /// Any exception while reading the EA element is swallowed. Fields assigned before the
        /// failing read keep their values, and the later ones stay at their defaults (0 or null).
        /// </summary>
        internal HierarchyElement(EA.Element element)
        {
            try
            {
                EaElement = element;
                Stereotype = element.Stereotype;
                ElementId = element.ElementID;
                ElementGuid = element.ElementGUID;
                ElementName = element.Name;
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null filter admits every child. The filter is checked before recursing, so a rejected
        /// child hides its whole subtree even if deeper elements would match. Children is never
        /// cleared here, so calling this twice on one element appends every child again.
        /// </summary>
        internal void LoadChildren(string[] ItemsStereotypesAsFilter)
        {
            foreach (EA.Element child in EaElement.Elements)
            {
                if((ItemsStereotypesAsFilter == null) || Hierarchy.StereotypeMatcher.IsStereotypeInList(child.Stereotype, ItemsStereotypesAsFilter))
                {
                    // put the child element in the right object and add it to the children of the parent
                    HierarchyElement item = HierarchyElement.Wrap(child);
                    if (item != null)
                    {
                        Children.Add(item);
                        item.LoadChildren(ItemsStereotypesAsFilter);
                    }
                }
            }
        }

        internal bool LoadAssignedIndividuals()
        {
            EA.Repository rep = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            // The query selects LABN_Individual objects at the end of LABN_Assignment connectors
            // that start at this element, so the connector direction is element to individual. The
            // results are appended to the current list rather than replacing it.
            string sql = "SELECT * FROM t_object osrc WHERE osrc.Stereotype='LABN_Individual' AND osrc.Object_ID IN " +
                "(SELECT End_Object_ID FROM t_connector " +
                    "WHERE t_Connector.Stereotype='LABN_Assignment' " +
                        "AND t_connector.Start_Object_ID=" + ElementId.ToString() + ")";
            EA.Collection Individuals = rep.GetElementSet(sql, 2);
            if (Individuals != null)
                foreach (EA.Element individualElement
                in Individuals
                )
                {
                    AssignedIndividuals.Add(new Individual(individualElement));
                }
            return true;
        }
        /// <summary>
        /// Each direct child receives this element's list with the default bIncludeChildren of
        /// true, so the whole subtree below gets it. The element's own list is left as it is.
        /// </summary>
        internal bool ApplyAssignmentsToChildren()
        {
            foreach (HierarchyElement flow in Children)
            {
                flow.SetAssignedIndividuals(AssignedIndividuals);
            }
            return true;
        }

        /// <summary>
        /// The recursive call relies on the default bIncludeChildren of true, which matches,
        /// because it only runs when the flag was true. When the flag is false, only this node
        /// changes.
        /// </summary>
        internal void SetAssignedIndividuals(IndividualList assignedIndividuals, bool bIncludeChildren = true)
        {
            AssignedIndividuals = assignedIndividuals;
            if (bIncludeChildren)
            {
                // assign the same individuals to all children
                foreach (HierarchyElement child in Children)
                    child.SetAssignedIndividuals(assignedIndividuals);
            }
        }

        /// <summary>
        /// A new list is built from the catalog, so the nodes hold that list and not the catalog
        /// itself.
        /// </summary>
        internal void AssignIndividuals(IndividualCatalog individuals, bool bIncludeChildren = true)
        {
            IndividualList ListOfIndividuals = new IndividualList();
            ListOfIndividuals.AddFromCatalog(individuals);
            SetAssignedIndividuals(ListOfIndividuals, bIncludeChildren);
        }

        /// <summary>
        /// For each connector whose stereotype matches (ignoring case), the other end is taken as
        /// the parent. With bConnectorDirectionIsParentToChild false, this element must be the
        /// client and the supplier is the parent; with it true, this element must be the supplier
        /// and the client is the parent. A parent stereotype of "*" accepts any parent. Each match
        /// writes and saves ParentID at once, so when two connectors qualify the second parent wins
        /// but the method returns 2.
        /// </summary>
        internal int MoveUnderParent(string sParentElementStereotype, string sConnectorStereotype, bool bConnectorDirectionIsParentToChild, bool bVerbose = false)
        {
            EA.Repository rep = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            int nbMoved = 0;
            foreach (EA.Connector conn in EaElement.Connectors)
            {
                EA.Element element = null;
                bool bDefaultDirection =(!bConnectorDirectionIsParentToChild);
                if (conn.Stereotype.Equals(sConnectorStereotype, StringComparison.OrdinalIgnoreCase))
                {
                    if (bDefaultDirection&& (conn.ClientID == EaElement.ElementID))
                    {
                        element = rep.GetElementByID(conn.SupplierID);
                    }
                    else if (bConnectorDirectionIsParentToChild && (conn.SupplierID == EaElement.ElementID))
                    {
                        element = rep.GetElementByID(conn.ClientID);
                    }
                    if (element != null)
                    {
                        if ((sParentElementStereotype == "*") || element.Stereotype.Equals(sParentElementStereotype, StringComparison.OrdinalIgnoreCase))
                        {
                            if (bVerbose)
                                Utilities.MessageHelper.ShowInfo("Moving element '" + EaElement.Name + "' to new parent '" + element.Name + "'", true, false);
                            // Without Update the new ParentID would not be written to the
                            // repository. Refresh runs after the save.
                            EaElement.ParentID = element.ElementID;
                            EaElement.Update();
                            EaElement.Refresh();
                            nbMoved++;
                        }
                    }

                }
            }
            return nbMoved;
        }

        internal void MoveToPackage(EA.Package package)
        {
                EaElement.PackageID = package.PackageID;
                EaElement.Update();
                EaElement.Refresh();
        }
    }
    internal class ElementList: List<HierarchyElement>
    {
        /// <summary>
        /// A null filter lets every wrapped element through. A subclass that overrides this
        /// restricts both the top-level entries and the LoadChildren recursion below them.
        /// </summary>
        internal virtual string[] GetStereotypeFilter()
        {
            return null;

        }
        internal ElementList()
        {
        }

        internal ElementList(string sElmStereotype, bool bIncludeChildElements)
        {
            // initialization based on the stereotype (search in the model and fill the collection)
            LoadByStereotype(sElmStereotype, bIncludeChildElements);
        }
        internal ElementList(EA.Package package, bool bIncludeChildPackages, bool bIncludeChildElements)
        {
            // initialization based on the package (search in the model and fill the collection)
            LoadFromPackage(package, bIncludeChildPackages, bIncludeChildElements);
        }
        internal ElementList(EA.Collection elements, bool bIncludeChildElements)
        {
            // initialization based on the collection (fill the list from the given elements)
            AddFromCollection(elements, bIncludeChildElements);
        }


        /// <summary>
        /// A null stereotype returns false even when a SQL statement is given. A null or empty
        /// statement falls back to the stereotype scope.
        /// </summary>
        internal bool LoadScoped(string sqlStatement, string sElmStereotype, bool bIncludeChildElements)
        {
            if (sElmStereotype == null)

                return false;

            if (string.IsNullOrEmpty(sqlStatement))
                return LoadByStereotype(sElmStereotype, bIncludeChildElements);
            return LoadFromSql(sqlStatement, bIncludeChildElements);
        }


        /// <summary>
        /// The statement first goes through PrepareQuery. An empty result skips the query and
        /// returns false, and a query that throws shows an error and returns false.
        /// </summary>
        internal bool LoadFromSql(string sqlStatement, bool bIncludeChildElements)
        {
            EA.Collection elements = null;

            string sFormattedQuery = App.DiagramMaintenance.NoteQueryParser.PrepareQuery(sqlStatement, true);
            if (!string.IsNullOrEmpty(sFormattedQuery))
            {
                try
                {
                    elements = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementSet(sFormattedQuery, 2);
                }
                catch
                {
                    Utilities.MessageHelper.ShowError("Invalid Query:\r\nsQuerySelectingElementsInScope", false);
                    return false;
                }
                if (AddFromCollection(elements, bIncludeChildElements))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// AddFromCollection returns true, so this method succeeds whenever the stereotype is not
        /// null, even if the scope holds no elements.
        /// </summary>
        internal bool LoadByStereotype(string sElmStereotype, bool bIncludeChildElements)
        {
            if (sElmStereotype == null)
                return false;

            App.DiagramMaintenance.CategoryDefinition category = new App.DiagramMaintenance.CategoryDefinition(sElmStereotype, null);
            EA.Collection elements = category.ScopedElements;
            
            if (!AddFromCollection(elements, bIncludeChildElements))
                return false;

            return true;
        }

        /// <summary>
        /// Child packages are walked depth first and appended to this same list. A false from any
        /// child package stops the walk and is passed up.
        /// </summary>
        internal bool LoadFromPackage(EA.Package package, bool bIncludeChildPackages, bool bIncludeChildElements)
        {
            if (package == null)
                return false;

            EA.Collection elements = package.Elements;

            if (!AddFromCollection(elements, bIncludeChildElements))
                return false;

            if (bIncludeChildPackages)
            {
                // recurse into the child packages
                foreach (EA.Package child in package.Packages)
                {
                    if (!LoadFromPackage(child, true, bIncludeChildElements))
                        return false;
                }
            }
            return true;
        }


        /// <summary>
        /// A null collection adds nothing and still returns true. Each element's children are
        /// loaded before the element itself is added. The filter check is an exact, case-sensitive
        /// Contains on the array.
        /// </summary>
        internal bool AddFromCollection(EA.Collection elements, bool bIncludeChildElements)
        {
            if (elements != null)
            { 
                foreach (EA.Element element in elements)
                {
                    if (GetStereotypeFilter() == null ||  GetStereotypeFilter().Contains(element.Stereotype))
                    {
                        HierarchyElement new_root_element = HierarchyElement.Wrap(element);
                        if (new_root_element != null)
                        {
                            if (bIncludeChildElements)
                            {
                                // fill in the children that match the stereotype filter
                                new_root_element.LoadChildren(GetStereotypeFilter());
                            }
                            this.Add(new_root_element);
                        }
                    }
                }
            }
            return true;
        }

        internal void AssignIndividuals(IndividualCatalog individuals, bool bIncludeChildElements)
        {
            IndividualList ListOfIndividuals = new IndividualList();
            ListOfIndividuals.AddFromCatalog(individuals);
            SetAssignedIndividuals(ListOfIndividuals, bIncludeChildElements);
        }

        internal void SetAssignedIndividuals(IndividualList assignedIndividuals, bool bIncludeChildElements)
        {
            foreach (HierarchyElement root_element in this)
            {
                root_element.SetAssignedIndividuals(assignedIndividuals, bIncludeChildElements);
            }
        }

        /// <summary>
        /// The counts from all root elements are added up and reported in a single message, which
        /// is shown even when the total is zero.
        /// </summary>
        internal void MoveAllUnderParent(string sParentElementStereotype, string sConnectorStereotype, bool bConnectorDirectionIsParentToChild, bool bVerbose = false)
        {
            int nbMoved = 0;
            foreach (HierarchyElement root_element in this)
            {
                nbMoved += root_element.MoveUnderParent(sParentElementStereotype, sConnectorStereotype, bConnectorDirectionIsParentToChild, bVerbose);

            }
            Utilities.MessageHelper.ShowInfo("Number of elements moved: " + nbMoved.ToString(), true, false);

        }
        internal void MoveAllToPackage(EA.Package package )
        {
            foreach (HierarchyElement root_element in this)
            {
                root_element.MoveToPackage(package);
            }
        }
    }
    internal class EnterpriseFunction : HierarchyElement
    {
        internal EnterpriseFunction(EA.Element element)
            : base(element)
        {
        }

        /// <summary>
        /// The query selects objects at the start of LABN_Realization connectors that end at this
        /// function, so the direction is realizer to function. The realizers are wrapped with their
        /// children, and any whose stereotype Wrap rejects are dropped.
        /// </summary>
        internal ElementList LoadRealizers()
        {
            EA.Repository rep = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            string sql = "SELECT * FROM t_object osrc WHERE osrc.Object_ID IN " +
                "(SELECT Start_Object_ID FROM t_connector WHERE t_Connector.Stereotype='LABN_Realization' AND t_connector.End_Object_ID=" + ElementId.ToString() + ")";
            return new ElementList(rep.GetElementSet(sql, 2), true);
        }
        
    }
    /// <summary>
    /// The dictionary is keyed by ElementId. It is created on the first read of Instance and then
    /// shared by every caller.
    /// </summary>
    internal class EnterpriseFunctionIndex : Dictionary<int, EnterpriseFunction>
    {
        private static EnterpriseFunctionIndex _instance;
        internal static EnterpriseFunctionIndex Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;

                return (_instance = new EnterpriseFunctionIndex());
            }
        }
        internal bool AddAll(
            ValidationEngine enterpriseFunctions)
        {
            foreach (EnterpriseFunction EF in enterpriseFunctions)
            {
                AddRecursive(EF);
            }

            return true;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate ID, and the catch then ends this call. A repeated
        /// function therefore keeps its first entry and its subtree is skipped. Only children that
        /// are EnterpriseFunction are indexed; other children and everything beneath them are not
        /// visited, and the method returns true in every case.
        /// </summary>
        internal bool AddRecursive(EnterpriseFunction enterpriseFunction)
        {
            try
            {
                this.Add(enterpriseFunction.ElementId, enterpriseFunction);

                // recurse to add all the children
                foreach (EnterpriseFunction child in enterpriseFunction.Children.OfType<EnterpriseFunction>())
                {
                    AddRecursive(child);
                }
            }
            catch (Exception)
            {

            }
            return true;
        }

    }

    internal class Individual : HierarchyElement
    {
        internal string Email;
        internal virtual string DefaultStereotype
        {
            get { return "LABN_Individual"; }
        }
        internal Individual(EA.Element element)
            : base(element)
        {
            try
            {
                // The address is read from the element's "Email" tag. If the read throws, Email
                // stays null.
                Email = App.DiagramMaintenance.ElementPropertyWriter.GetElementTag(element, "Email", false);
            }
            catch
            {
            }
        }
        internal bool IsContainer()
        {
            return false;
        }
    }
}
