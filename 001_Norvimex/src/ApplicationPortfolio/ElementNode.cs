/*
 * Wraps EA elements in a tree of nodes that follows a stereotype hierarchy, and attaches to each
 * node the elements reachable through a given connector stereotype. The list class starts either
 * from the objects on a scope diagram or from a parent element's direct children having the
 * hierarchy's first stereotype. For each match it builds a node whose constructor recurses down
 * the hierarchy, one stereotype per level. Each node can also load its connected elements, sorted
 * by name. Identity, equality and hash code all come from the element id, and GetIdTree flattens a
 * subtree into ids for use in SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using EA;
using EaProcesses;
using MetamodelSupport;



namespace ApplicationPortfolio
{
    /// <summary>
    /// Class of norvimex element provided as a wrapping of EA.Element object.
    /// This class provides norvimex-specific features of the EA.Element that cannot be implement on top of EA API
    /// </summary>
    internal class ElementNode
    {
        private EA.Element element;
        /// <summary>
        /// Stays null until a load finds at least one element, so callers check for null and not
        /// only for an empty list.
        /// </summary>
        private List<EA.Element> connectedElements;
        /// <summary>
        /// Null until the first matching child is added; leaf nodes keep it null.
        /// </summary>
        private ElementNodeList children;

        #region Membri getter-setter
        internal EA.Element Element
        {
            get
            {
                return element;
            }

            set
            {
                element = value;
            }
        }

        internal List<EA.Element> ConnectedElements
        {
            get
            {
                return connectedElements;
            }

            set
            {
                connectedElements = value;
            }
        }

        internal ElementNodeList Children
        {
            get
            {
                return children;
            }

            set
            {
                children = value;
            }
        }
        #endregion Membri getter-setter
        /// <summary>
        /// Each node holds the shared MetamodelManager instance as it is when the node is created.
        /// </summary>
        internal MetamodelManager Settings = MetamodelManager.GetInstance();



        /// <summary>
        /// Constructor of NorvimexElement
        /// </summary>
        /// <param name="element"></param>
        internal ElementNode(EA.Element element)
        {
            // Wraps the element only. Children and connected elements stay null until they are
            // loaded explicitly, as GeneratePortfolio does for a block's parent area.
            Element = element;
        }
        /// <summary>
        /// Constructor of NorvimexElement: a nested NorvimexElement (norvimexElementEIRoot) that might be embedded in the current NorvimexElement
        /// acccording to embeddedElementsStereotypeHierarchy
        /// </summary>
        /// <param name="element"></param>
        /// <param name="embeddedElementsStereotypeHierarchy"></param>
        /// <param name="connectorStereotype"></param>
        /// <param name="connectedElementStereotype"></param>
        /// <param name="startRefElement"></param>
        internal ElementNode(EA.Element element, List<string> embeddedElementsStereotypeHierarchy,
            string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            // Children are built first, so each child has loaded its own connections before this
            // node loads its own.
            Element = element;
            // hierarchy[0] must equal this element's own stereotype, because CollectChildren
            // checks it and adds nothing otherwise.
            if (embeddedElementsStereotypeHierarchy != null && embeddedElementsStereotypeHierarchy.Count > 0)
            {
                CollectChildren(embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype,
                      startRefElement); // -recursive-
            }
            // Connections load only when both stereotypes are non-empty and both pass
            // ConnectorStereotypeSpec.IsDefined. Otherwise ConnectedElements stays null.
            if (connectorStereotype != null && connectorStereotype.Length > 0 && ConnectorStereotypeSpec.IsDefined(connectorStereotype) &&
                connectedElementStereotype != null && connectedElementStereotype.Length > 0 && ConnectorStereotypeSpec.IsDefined(connectedElementStereotype))
            {
                LoadConnectedElements(connectorStereotype, connectedElementStereotype, startRefElement);
            }
        }



        #region nested children discovery
        /// <summary>
        /// Adds a child node for each direct sub-element whose stereotype is hierarchy[1], but only
        /// when this element's stereotype is hierarchy[0]. With more than two entries, each child
        /// gets the list minus its first entry, so it checks its own children against the next
        /// pair. With exactly two entries, the child gets null and the recursion ends. A one-entry
        /// list adds nothing. Example: with [A, B, C], an A node gets B children, and each B node
        /// is built with [B, C] and gets C children.
        /// </summary>
        internal void CollectChildren(List<string> embeddedElementsStereotypeHierarchy,
            string connectorStereotype, string connectedElementStereotype, bool startRefElement) // -recursive-
        {
            foreach (EA.Element se in Element.Elements)
            {
                if (embeddedElementsStereotypeHierarchy.Count > 2 && Element.Stereotype ==
                    embeddedElementsStereotypeHierarchy[0] && se.Stereotype == embeddedElementsStereotypeHierarchy[1])
                {
                    if (Children == null) Children = new ElementNodeList();
                    Children.Add(new ElementNode(se, embeddedElementsStereotypeHierarchy.GetRange(1,
                        embeddedElementsStereotypeHierarchy.Count - 1), connectorStereotype, connectedElementStereotype, startRefElement));
                }
                else if (embeddedElementsStereotypeHierarchy.Count == 2 && Element.Stereotype ==
                    embeddedElementsStereotypeHierarchy[0] && se.Stereotype == embeddedElementsStereotypeHierarchy[1])
                {
                    if (Children == null) Children = new ElementNodeList();
                    Children.Add(new ElementNode(se, null, connectorStereotype, connectedElementStereotype, startRefElement));
                }
            }
        }
        #endregion nested children discovery

        #region connector related application retrieving
        /// <summary>
        /// Queries elements linked by connectorStereotype that have connectedElementStereotype,
        /// passing startRefElement through unchanged. If any are found they replace
        /// ConnectedElements. If none are found, the earlier list, or null, is kept. Returns that
        /// list's count, or 0 when it is null.
        /// </summary>
        internal int LoadConnectedElements(string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            EA.Collection connectedElements = ConnectorQueries.GetConnectedElements(
                Element, startRefElement, connectorStereotype, connectedElementStereotype, null);

            if (connectedElements != null && connectedElements.Count > 0)
            {
                ConnectedElements = new List<EA.Element>();
                foreach (EA.Element el in connectedElements)
                {
                    ConnectedElements.Add(el);
                }
                // sort list elem by Name
                ConnectedElements.Sort(delegate (EA.Element x, EA.Element y)
                {
                    // string.CompareTo is culture-sensitive, so the order follows the current
                    // culture's rules, not ordinal order.
                    return x.Name.CompareTo(y.Name);
                });
            }
            return (ConnectedElements == null ? 0 : ConnectedElements.Count);
        }
        #endregion connector related application retrieving



        #region getter-like utilities
        internal string Stereotype
        {
            get
            {
                return (Element.Stereotype);
            }
        }
        internal string Name
        {
            get
            {
                return (Element.Name);
            }
        }
        internal int Id
        {
            get
            {
                return (Element.ElementID);
            }
        }
        #endregion getter-like utilities


        /// <summary>
        /// Collects ids in pre-order: this node's id first, then each child's subtree in list
        /// order. For example, node 10 with children 11 and 12, where 11 has child 13, gives [10,
        /// 11, 13, 12]. Duplicates are not removed.
        /// </summary>
        internal List<int> GetIdTree()  // -recursive-
        {
            List<int> ids = new List<int>();
            ids.Add(Id);

            if (Children != null)
            {
                foreach (ElementNode element in Children)
                {
                    ids.AddRange(element.GetIdTree());
                }
            }

            return (ids);
        }

        #region default object methods
        public override string ToString()
        {
            return "Stereotype: " + Stereotype + "   ID: " + Id.ToString() + "   Name: " + Name;
        }

        /// <summary>
        /// Equality uses only the element id, matching GetHashCode. Two nodes wrapping the same
        /// element compare equal even when their children or connections differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return (false);
            }

            ElementNode y = obj as ElementNode;
            if (y == null)
            {
                return false;
            }
            else
            {
                return IsSameAs(y);
            }

        }

        public override int GetHashCode()
        {
            return (Id);  // it should be sufficient a unique int representation
        }

        internal bool IsSameAs(ElementNode other)
        {
            if (other == null)
            {
                return (false);
            }
            return (this.Id.Equals(other.Id));
        }
        #endregion default object methods
    }
    /// <summary>
    /// List of NorvimexElement
    /// </summary>
    internal class ElementNodeList : List<ElementNode>
    {
        #region constructors
        internal ElementNodeList() : base() { }

        /// <summary>
        /// Both loading constructors fill the list at once, passing the hierarchy and connector
        /// parameters unchanged to every node they build.
        /// </summary>
        internal ElementNodeList(string sGenerationScopeDiagramGUID, List<string> embeddedElementsStereotypeHierarchy,
            string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            LoadFromDiagram(sGenerationScopeDiagramGUID, embeddedElementsStereotypeHierarchy,
                connectorStereotype, connectedElementStereotype, startRefElement);
        }

        internal ElementNodeList(EA.Element parentElement, List<string> embeddedElementsStereotypeHierarchy,
            string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            LoadFromParent(parentElement, embeddedElementsStereotypeHierarchy,
               connectorStereotype, connectedElementStereotype, startRefElement);
        }
        #endregion constructors

        #region generation scope retrieves

        /// <summary>
        /// Takes every element shown on the diagram with that GUID. An unknown GUID leaves the list
        /// unchanged. Elements that cannot be resolved come back as null and are skipped by
        /// AddMatchingElements. The count returned includes any nodes already in the list.
        /// </summary>
        internal int LoadFromDiagram(string sGenerationScopeDiagramGUID,
            List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            EA.Repository rep = AddinContext.Instance.Repository;
            EA.Diagram genScopeDiagram = rep.GetDiagramByGuid(sGenerationScopeDiagramGUID);

            if (genScopeDiagram != null)
            {
                List<EA.Element> scopeDiagramElements = new List<EA.Element>(); // elements of scopeRootDiagram
                foreach (EA.DiagramObject dobj in genScopeDiagram.DiagramObjects)
                {
                    EA.Element deo = rep.GetElementByID(dobj.ElementID);
                    scopeDiagramElements.Add(deo);
                }
                AddMatchingElements(scopeDiagramElements, embeddedElementsStereotypeHierarchy,
                    connectorStereotype, connectedElementStereotype, startRefElement);
            }
            return (Count);
        }

        internal int LoadFromParent(EA.Element parentElement,
            List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            List<EA.Element> elements = new List<EA.Element>();
            // The 2 option makes GetElementSet treat its first argument as a SQL query. Single
            // quotes in hierarchy[0] are doubled so they cannot end the string literal. The
            // hierarchy must have at least one entry.
            foreach (EA.Element pgse in AddinContext.Instance.Repository.GetElementSet("select object_id from t_object where parentid = "
                + parentElement.ElementID.ToString() + " and  stereotype = '" + (embeddedElementsStereotypeHierarchy[0] ?? "").Replace("'", "''") + "'", 2))
            {
                elements.Add(pgse);
            }
            AddMatchingElements(elements, embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement);
            return (Count);
        }

        /// <summary>
        /// An element whose stereotype is hierarchy[0] becomes a full node. An element of type
        /// Package is instead opened, and its direct elements with that stereotype are added.
        /// Packages nested inside it are not searched.
        /// </summary>
        private void AddMatchingElements(List<EA.Element> elements, List<string> embeddedElementsStereotypeHierarchy,
            string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            foreach (EA.Element package_element in elements)
            {
                if (package_element != null)
                {
                    if (package_element.Stereotype == embeddedElementsStereotypeHierarchy[0])
                    {
                        ElementNode newNorvimexElement = new ElementNode(package_element, embeddedElementsStereotypeHierarchy,
                            connectorStereotype, connectedElementStereotype, startRefElement);
                        Add(newNorvimexElement);
                    }
                    else if (package_element.Type == "Package")
                    {
                        EA.Package package = AddinContext.Instance.Repository.GetPackageByGuid(package_element.ElementGUID);
                        if (package != null) //package=>idx=>collection=>element_p
                        {
                            foreach (EA.Element element_p in package.Elements)
                            {
                                if (element_p.Stereotype == embeddedElementsStereotypeHierarchy[0])
                                {
                                    Add(new ElementNode(element_p, embeddedElementsStereotypeHierarchy,
                                        connectorStereotype, connectedElementStereotype, startRefElement));
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion generation scope retrieves
    }
}
