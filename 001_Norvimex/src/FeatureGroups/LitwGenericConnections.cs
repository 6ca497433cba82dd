/*
 * Describes a report feature group built from a chain of nested connected elements.
 * LoadConnections walks the first-child chain under the group's template element and wraps each
 * level in a ConnectedElementTemplate that records its name, type, stereotype and background
 * colour; the deepest element becomes the leaf reference. The leaf's diagrams, its single
 * connector and a ConnectionEndMapper layout are then resolved in that order. The two factory
 * overrides supply the header and report objects for the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norvimex.TabularReports.Report;
using Norvimex.TabularReports.Template;
using Norvimex.TabularReports.Export;
using App.DiagramMaintenance;
using Utilities;
using Hierarchy;

namespace FeatureGroups
{
    class ConnectionFeatureGroupTemplate : FeatureGroupTemplate
    {
        /// <summary>
        /// Copied from the leaf's only connector by LitwDiagramExtendedStyle, so it is unset until
        /// LoadConnections reaches that step.
        /// </summary>
        internal string ConnectorStereotype;
        /// <summary>
        /// True when the leaf element sits at the supplier end of its connector, false when it is
        /// at the client end.
        /// </summary>
        internal bool IsLeafSupplier;
        /// <summary>
        /// Set only by LoadConnections from the Consolidate_Connections tagged value.
        /// </summary>
        internal bool ConsolidateConnections;
        internal string ElementName;
        internal ConnectionEndMapper Layout;

        /// <summary>
        /// The deepest element of the first-child chain, used as the reference for the diagram and
        /// connector lookups.
        /// </summary>
        EA.Element elmParent;
        EA.Connector ConnectionFromParent;
        /// <summary>
        /// When several diagrams fall into the same category, the one enumerated last is kept.
        /// </summary>
        EA.Diagram diagramWithHeaderNode;
        EA.Diagram diagramWithoutHeaderNode;

        /// <summary>
        /// One entry per level of the chain, outermost level first.
        /// </summary>
        internal List<ConnectedElementTemplate> ConnectedElements = new List<ConnectedElementTemplate>();

        public ConnectionFeatureGroupTemplate(TabularReportTemplate tabularReportTemplate, EA.Element anElement) : base(tabularReportTemplate, anElement)
        {
            ElementName = anElement.Name;
        }

        internal bool LoadConnections()
        {
            // Without a repository connection nothing is read and the group counts as not loaded.
            if (RepositoryHolder.Connection == null) return false;

            string sConsolidateConnections = ElementPropertyWriter.GetTaggedValue(elementAsFeatureGroupTemplate, "Consolidate_Connections", false);

            // Only the exact value "Y" enables consolidation; "y", "Yes" or an empty tag leave it
            // false.
            ConsolidateConnections = false;
            if (sConsolidateConnections.Equals("Y"))
            {
                ConsolidateConnections = true;
            }

            EA.Element currElm = elementAsFeatureGroupTemplate;
            // Follows only the first child at each level: a template element with children B and
            // C, where B contains D, yields entries for B and D, and D becomes the leaf.
            while (currElm.Elements.Count > 0)
            {
                currElm = currElm.Elements.GetAt(0);
                ConnectedElementTemplate propNode = new ConnectedElementTemplate(this, currElm);
                // Initialize always returns true, so every visited level is added.
                if (propNode.Initialize())
                {
                    ConnectedElements.Add(propNode);
                }
            }

            // A template element without children has nothing to report.
            if (ConnectedElements.Count == 0)
                return false;

            // Save off the leaf element we will align our search with
            elmParent = currElm;

            // The three steps run left to right and stop at the first failure, and each relies on
            // earlier state: the diagram and connector steps need the leaf, and the layout needs
            // the diagram chosen without the leaf plus the first connected element.
            if (LitwDiagramAndConnector() && LitwDiagramExtendedStyle() && LitwDesignNode())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the diagram that shows the leaf element and the diagram that does not
        /// </summary>
        /// <returns>if there is a diagram that shows the leaf element</returns>
        private bool LitwDiagramAndConnector()
        {
            // Every diagram of the template element is assigned to one of the two fields, so a
            // later diagram overwrites an earlier one in the same category.
            foreach (EA.Diagram diag in elementAsFeatureGroupTemplate.Diagrams)
            {
                if (DiagramElementLoader.GetDiagramObjectForElement(elmParent, diag) != null)
                {
                    diagramWithHeaderNode = diag;
                }
                else
                {
                    diagramWithoutHeaderNode = diag;
                }
            }

            return diagramWithHeaderNode != null;
        }

        private bool LitwDiagramExtendedStyle()
        {
            // With zero or several connectors there is no single reference connection, so loading
            // stops after an error message.
            if (elmParent.Connectors.Count != 1)
            {
                MessageHelper.ShowError($"Leaf connected element '{elmParent.Name}' {elmParent.ElementGUID}" +
                    $" has either none or more than one connector.\r\nWe don't know which one to use as a reference.", false);
                return false;
            }
            ConnectionFromParent = elmParent.Connectors.GetAt(0);
            ConnectorStereotype = ConnectionFromParent.Stereotype;
            // Compares IDs: if the leaf is element 42 and the connector's SupplierID is 42, the
            // leaf is the supplier.
            IsLeafSupplier = elmParent.ElementID == ConnectionFromParent.SupplierID;
            return true;
        }

        private bool LitwDesignNode()
        {
            if(ConnectedElements.Count < 1)
            {
                return false;
            }
            // The layout is read from the diagram that does not show the leaf and is keyed by the
            // stereotype of the outermost connected element.
            Layout = new ConnectionEndMapper(this.diagramWithoutHeaderNode, ConnectedElements[0].Stereotype);
            return (Layout.TryLoadElements());
        }

        internal override FeatureGroupHeader GetNewFeatureGroupHeader(FeatureGroupTemplate fgt)
        {
            return new ConnectedElementsHeader(fgt);
        }

        internal override FeatureGroupReport GetNewFeatureGroupReport(EA.Element element, FeatureGroupTemplate fgt)
        {
            return new ConnectedElementsReport(element, fgt);
        }
    }
    /// <summary>
    /// Snapshot of one element in the chain: its type, stereotype and name are copied at
    /// construction, and its colour is resolved by Initialize.
    /// </summary>
    class ConnectedElementTemplate
    {
        internal ConnectionFeatureGroupTemplate ConnectionTemplate;
        internal EA.Element Element;

        internal string ElementType;
        internal string Stereotype;
        internal string ElementName;

        private EA.DiagramObject elementLeafConnectionDiagramObject;
        internal ColorValue BackgroundColor;

        internal ConnectedElementTemplate(ConnectionFeatureGroupTemplate connectionTemplate, EA.Element elm)
        {
            ConnectionTemplate = connectionTemplate;
            Element = elm;
            ElementType = Element.Type;
            Stereotype = Element.Stereotype;
            ElementName = Element.Name;
        }

        /// <summary>
        /// Loads the design of this connected element
        /// </summary>
        /// <returns>always true</returns>
        internal bool Initialize()
        {
            LoadConnectorDesign();
            return true;
        }


        /// <summary>
        /// Takes the background colour from a diagram object showing this element
        /// </summary>
        /// <returns>boolean is a diagram object found</returns>
        private bool LoadConnectorDesign()
        {
            // get the diagram object on the parent report diagram that shows this element
            elementLeafConnectionDiagramObject =  DiagramElementLoader.GetDiagramObjectForClientElementOnParentDiagramIfExists(Element, ConnectionTemplate.parentTabularReportTemplate.elementAsTabularReportTemplate);
            // Falls back to any diagram showing the element when the parent report template's
            // diagram does not show it.
            if(elementLeafConnectionDiagramObject == null)
            {
                elementLeafConnectionDiagramObject = DiagramElementLoader.GetDiagramObjectForClientElementIfExists(Element);
            }

            if (elementLeafConnectionDiagramObject == null)
            {
                // Light grey is used when no diagram shows the element, and the method then
                // reports false.
                BackgroundColor = new ColorValue(System.Drawing.Color.LightGray);
                return false;
            }

            BackgroundColor = new ColorValue(elementLeafConnectionDiagramObject.BackgroundColor);
            return true;
        }
    }
}
