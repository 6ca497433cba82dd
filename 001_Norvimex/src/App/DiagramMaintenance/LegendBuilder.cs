/*
 * Wraps an element and, when it is a legend, indexes its custom properties as per-property styles;
 * it can then place the element on a diagram. The constructor decides legend status and builds
 * PropertyStyles in the same step, so PropertyStyles stays null for an element that is not a
 * legend.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.DiagramMaintenance
{
    internal class LegendBuilder
    {
        internal EA.Element Element;

        internal bool IsLegend;

        internal Dictionary<string, LegendProperty> PropertyStyles;

        internal LegendBuilder(EA.Element theElement)
        {
            Element = theElement;

            // Legend status needs both the Text type and subtype 76; any other element keeps
            // IsLegend false.
            if (Element.Type == "Text" && Element.Subtype == 76)
            {
                IsLegend = true;
                BuildPropertyStyles();
            }
        }

        private void BuildPropertyStyles()
        {
            // build the table
            PropertyStyles = new Dictionary<string, LegendProperty>();
            foreach (EA.CustomProperty cp in Element.CustomProperties)
            {
                // Only the first custom property with a given name is kept, and later duplicates
                // are skipped.
                if (!PropertyStyles.ContainsKey(cp.Name))
                {
                    PropertyStyles.Add(cp.Name, new LegendProperty(cp));
                }
            }
        }

        internal bool AddToDiagram(EA.Diagram diagram, int nbLegendsAlreadyAdded = 0, bool bCopyAsNewElement = false)
        {
            // Returns true without adding anything when the element is already on the diagram.
            if (DiagramElementLoader.FindDiagramObject(Element, diagram) != null) { return true; }

            // Get the diagram from the repository by its ID.
            int diagramId = diagram.DiagramID;
            EA.Diagram legendsDiagram = RepositoryHolder.Connection.ElementRepository.GetDiagramByID(diagramId);

            // Add the legend with a default size
            int h = 10 + nbLegendsAlreadyAdded * 30; // x1
            int w = 20 + nbLegendsAlreadyAdded * 30; // y1
            string rect = DiagramConversion.BoundsFormatter.FormatBounds(h, w, (-1) * h - 10, (-1) * w - 10); // x2, y2
            EA.DiagramObject diagObj = legendsDiagram.DiagramObjects.AddNew(rect, "");

            diagObj.ElementID = Element.ElementID;
            diagObj.Sequence = 1;
            diagObj.Update();
            legendsDiagram.Update();

            return true;
        }
    }
}
