/*
 * Builds an in-memory tree of repository elements for portfolio diagram generation, with each node
 * wrapping one element. An ElementNodeList seeds the top level in one of two ways: from the
 * objects on a scope diagram, or from a parent element's children found by an SQL query. It keeps
 * elements whose stereotype equals the first entry of a stereotype hierarchy list, and opens
 * packages one level deep. Each ElementNode then recurses through nested elements, consuming one
 * hierarchy entry per level, and separately collects the elements reached over connectors of a
 * given stereotype, sorted by name. Node equality and hashing rest only on the element ID.
 */
using EA;
using System;
using System.Collections.Generic;
using System.Linq;
using Norvimex;
using Norvimex.DiagramGeneration;

namespace PortfolioDiagrams
{
    /// <summary>
    /// Represents a node in the hierarchy of Functional Areas
    /// </summary>
    internal class ElementNode
    {
        /// <summary>
        /// Cached information
        /// </summary>
        private EA.Element m_Element;
        /// <summary>
        /// Elements found over connectors by LoadMatchingElements; null until a call finds at least
        /// one connected element, so readers must check for null.
        /// </summary>
        private List<EA.Element> m_Links;
        /// <summary>
        /// Child nodes one hierarchy level down; null, not an empty list, when BuildChildNodes
        /// added none, which is why CollectIds tests it before iterating.
        /// </summary>
        private ElementNodeList m_Children;

        internal EA.Element SourceElement
        {
            get 
            {
                return this.m_Element;
            }
            set
            {
                this.m_Element = value;
            }
        }

        internal List<EA.Element> MatchingElements
        {
            get
            {
                return this.m_Links;
            }
            set
            {
                this.m_Links = value;
            }
        }

        internal ElementNodeList ChildNodes
        {
            get
            {
                return this.m_Children;
            }
            set
            {
                this.m_Children = value;
            }
        }

        internal Norvimex.Utilities.IAddinServices Services = Norvimex.Utilities.IAddinServices.GetInstance();

        /// <summary>
        /// Build from any element
        /// </summary>
        internal ElementNode(EA.Element element)
        {
            this.SourceElement = element;
        }

        /// <summary>
        /// Build from any element, find child links using the provided stereotypes-parameters
        /// </summary>
        internal ElementNode(EA.Element element, List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            this.SourceElement = element;
            // Child building and the connector lookup are independent steps, so a leaf node with a
            // null or empty hierarchy still gets its matching elements loaded below.
            if (embeddedElementsStereotypeHierarchy != null && embeddedElementsStereotypeHierarchy.Count > 0)
                this.BuildChildNodes(embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement);

            // Both stereotypes must be non-empty and accepted by IsNorvimexStereotype; otherwise
            // no connector lookup runs and MatchingElements stays null.
            if (connectorStereotype != null && connectorStereotype.Length > 0 
                && Norvimex.Utilities.StereotypeNames.IsNorvimexStereotype(connectorStereotype)
                && connectedElementStereotype != null && connectedElementStereotype.Length > 0
                && Norvimex.Utilities.StereotypeNames.IsNorvimexStereotype(connectedElementStereotype))
                this.LoadMatchingElements(connectorStereotype, connectedElementStereotype, startRefElement);
        }

        /// <summary>
        /// Creates embedded MApplicationPortfolioLibrary elements (nodes/elements on next hierarchy levels)
        /// </summary>
        internal void BuildChildNodes(List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            foreach (EA.Element el in this.SourceElement.Elements)
            {
                // A child is accepted only when this node's stereotype equals hierarchy[0] and the
                // child's equals hierarchy[1]. With [A, B, C], an A node gets B children built
                // with [B, C], and those get C children built with null, which are leaves. A list
                // of one entry adds no children at all.
                if (embeddedElementsStereotypeHierarchy.Count > 2 && this.SourceElement.Stereotype == embeddedElementsStereotypeHierarchy[0] && el.Stereotype == embeddedElementsStereotypeHierarchy[1])
                {
                    if(this.ChildNodes == null)
                        this.ChildNodes = new ElementNodeList();

                    // GetRange(1, Count - 1) drops the first entry, so the child's own stereotype
                    // becomes hierarchy[0] of its sublist and passes the same check one level
                    // down.
                    this.ChildNodes.Add(new ElementNode(el, embeddedElementsStereotypeHierarchy.GetRange(1, embeddedElementsStereotypeHierarchy.Count - 1), connectorStereotype, connectedElementStereotype, startRefElement));

                }
                else if (embeddedElementsStereotypeHierarchy.Count == 2 && this.SourceElement.Stereotype == embeddedElementsStereotypeHierarchy[0] && el.Stereotype == embeddedElementsStereotypeHierarchy[1])
                {
                    // With exactly two entries the child is the deepest level, so it gets a null
                    // hierarchy and builds no children, but can still load connector matches.
                    if (this.ChildNodes == null)
                        this.ChildNodes = new ElementNodeList();

                    // embeddedElementsStereotypeHierarchy is null the time
                    this.ChildNodes.Add(new ElementNode(el, null, connectorStereotype, connectedElementStereotype, startRefElement));
                }
            }
        }

        /// <summary>
        /// Fills MatchingElements based on the connector and the connectedElement stereotypes
        /// </summary>

        internal int LoadMatchingElements(string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            // The lookup filters by connector stereotype and connected-element stereotype;
            // startRefElement is passed through unchanged from the constructor.
            EA.Collection elements = App.DiagramMaintenance.ConnectorQueries.GetConnectedElements(this.SourceElement, startRefElement, connectorStereotype, connectedElementStereotype, null);
            if (elements != null && elements.Count > 0)
            {
                // A non-empty result replaces any earlier MatchingElements with a fresh list; a
                // null or empty result leaves the property as it was.
                this.MatchingElements = new List<EA.Element>();
                foreach (EA.Element e1 in elements)
                {
                    this.MatchingElements.Add(e1);
                }
                // Orders the list alphabetically by element name using string.CompareTo, which is
                // a culture-sensitive comparison.
                this.MatchingElements.Sort(
                    delegate (EA.Element x, EA.Element y)
                    {
                        return x.Name.CompareTo(y.Name);
                    }
                );
            }
            // Returns the size of the current list, or 0 when no list was ever created.
            if (this.MatchingElements == null)
                return 0;
            else
                return this.MatchingElements.Count;
        }

        internal string Stereotype
        {
            get
            {
                return this.SourceElement.Stereotype;
            }
        }

        internal string Name
        {
            get
            {
                return this.SourceElement.Name;
            }
        }

        internal int ElementId
        {
            get
            {
                return this.SourceElement.ElementID;
            }
        }

        /// <summary>
        /// Collects the element IDs of this node and all its descendants depth-first, parent before
        /// children. For example, root 10 with children 11 (which has child 12) and 13 yields [10,
        /// 11, 12, 13].
        /// </summary>
        internal List<int> CollectIds()
        {
            List<int> indexes = new List<int>();

            indexes.Add(this.ElementId);

            if (this.ChildNodes != null)
            {
                foreach (ElementNode childElement in this.ChildNodes)
                {
                    indexes.AddRange(childElement.CollectIds());
                }
            }

            return indexes;
        }

        public override string ToString()
        {
            return "Stereotype: " + this.Stereotype + "   ID: " + this.ElementId.ToString() + "   Name: " + this.Name;
        }

        /// <summary>
        /// Two nodes are equal when they wrap the same element ID, regardless of children or
        /// matching elements, so Contains and Remove on an ElementNodeList match by element.
        /// </summary>
        public override bool Equals(object obj)
        { 
            if (obj == null)
                return false;
            ElementNode elementObj = obj as ElementNode;
            if (elementObj == null)
                return false;
            return this.IsSameElement(elementObj);
        }

       
        /// <summary>
        /// Uses the element ID as the hash so that it stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ElementId;
        }

        internal bool IsSameElement(ElementNode other)
        {
            if (other == null)
                return false;
            return (this.ElementId.Equals(other.ElementId));
        }


    }

    /// <summary>
    /// Top-level nodes of the tree; both loading constructors append to this list, and the Load
    /// methods return the resulting Count.
    /// </summary>
    internal class ElementNodeList : List<ElementNode>
    {
        internal ElementNodeList()
        { }

        /// <summary>
        /// Build from a diagram with the provided GUID
        /// </summary>
        internal ElementNodeList(string sGenerationScopeDiagramGUID, List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            LoadFromDiagram(sGenerationScopeDiagramGUID, embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement);
        }

        /// <summary>
        /// Build from parent MApplicationPortfolioLibrary/Package/FunctionalArea element
        /// </summary>
        internal ElementNodeList(EA.Element parentElement, List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            LoadFromParent(parentElement, embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement);
        }

        internal int LoadFromDiagram(string sGenerationScopeDiagramGUID, List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            EA.Repository r = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            Diagram diag = r.GetDiagramByGuid(sGenerationScopeDiagramGUID);
            
            // An unknown GUID yields no diagram and leaves the list unchanged, so a new list
            // returns a Count of 0.
            if(diag != null)
            {
                List<EA.Element> elements = new List<EA.Element>();
                foreach (DiagramObject o in diag.DiagramObjects)
                {
                    // Each diagram object is resolved to its element by ID; processChildren skips
                    // any null result.
                    EA.Element e = r.GetElementByID(o.ElementID);
                    elements.Add(e);
                }
                this.processChildren(elements, embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement);
            }
            return this.Count;
        }

        internal int LoadFromParent(EA.Element parentElement, List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {

            List<EA.Element> elements = new List<EA.Element>();
            // Single quotes are doubled so the stereotype can sit inside the quoted SQL literal.
            // Indexing [0] requires a non-null, non-empty hierarchy list.
            string stereotype = (embeddedElementsStereotypeHierarchy[0] ?? "").Replace("'", "''");
            // Only direct children of parentElement with exactly that stereotype are fetched;
            // deeper descendants are reached later through ElementNode.BuildChildNodes.
            foreach (EA.Element e in App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementSet("select object_id from t_object where parentid = " + parentElement.ElementID.ToString() + " and  stereotype = \'" + stereotype + "\'", 2))
                elements.Add(e);
            this.processChildren(elements, embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement);

            return this.Count;
        }

        private void processChildren(List<EA.Element> elements, List<string> embeddedElementsStereotypeHierarchy, string connectorStereotype, string connectedElementStereotype, bool startRefElement)
        {
            // Elements whose stereotype is hierarchy[0] become nodes directly. Package elements
            // are opened one level, adding their direct elements with that stereotype. Nested
            // packages and all other elements are ignored.
            foreach (EA.Element parentElement in elements)
            {
                if (parentElement != null)
                {
                    if (parentElement.Stereotype == embeddedElementsStereotypeHierarchy[0])
                    {
                        ElementNode el = new ElementNode(parentElement, embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement);
                        this.Add(el);
                    }
                    else
                    if (parentElement.Type == "Package")
                    {
                        // A null package result simply skips this entry.
                        EA.Package p = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetPackageByGuid(parentElement.ElementGUID);
                        if (p != null)
                        {
                            foreach (EA.Element e in p.Elements)
                            {
                                if (e.Stereotype == embeddedElementsStereotypeHierarchy[0])
                                    this.Add(new ElementNode(e, embeddedElementsStereotypeHierarchy, connectorStereotype, connectedElementStereotype, startRefElement));
                            }
                        }
                    }
                }
            }
        }
    }
}
