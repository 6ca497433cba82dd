/*
 * Writes the header columns for one connections feature group as a chain of levels. The first
 * connected element template takes its column names from the elements in
 * Template.Layout.MappedElements. Each later template takes the children of the previous level's
 * elements that match its element type and stereotype, reloaded from the repository. Each level
 * gets a bold caption column, then one narrow, colored column per element, and those element
 * columns are grouped into a collapsible outline. columnIndex and columnGroupStart are shared with
 * ExcelReport.WriteHeaders, which reads the advanced columnIndex to close this group's
 * ColumnRange.
 */
using ClosedXML.Excel;
using EA;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Hierarchy;
using App.DiagramMaintenance;
using Norvimex.Utilities;
using Utilities;
using FeatureGroups;
using System.Dynamic;
using Norvimex.TabularReports.Report;

namespace Norvimex.TabularReports.Export
{
    /// <summary>
    /// Writes the header columns for the elements mapped at the connection ends of a connections template.
    /// </summary>
    class ConnectedElementsHeader : FeatureGroupHeader
    {
        internal ConnectionFeatureGroupTemplate Template;

        private ClosedXML.Excel.IXLWorksheet TabularReport;
        private ExcelReport opTabularReport;

        internal ConnectedElementsHeader(Norvimex.TabularReports.Template.FeatureGroupTemplate fgt)
        {
            Template = (ConnectionFeatureGroupTemplate)fgt;
        }


        /// <summary>
        /// With no connected element templates nothing is written and columnIndex comes back
        /// unchanged. Example: templates A then B, with layout elements P and Q. A gets P and Q as
        /// columns, and B gets the matching children of P followed by those of Q.
        /// </summary>
        internal override bool Populate(ExcelReport aTabularReport, ref int columnIndex, ref int columnGroupStart)
        {
            opTabularReport = aTabularReport;
            TabularReport = aTabularReport.Worksheet2;

            List<Element> elementsUsedInDiagram = Template.Layout.MappedElements;

            if (Template.ConnectedElements.Count > 0)
            {
                WriteHeaderGroup(Template.ConnectedElements[0], elementsUsedInDiagram, ref columnIndex, ref columnGroupStart);
                int connectorsProcessed = 0;
                foreach (var endConnectionTemplate in Template.ConnectedElements)
                {
                    // The first template was already written above with the layout elements, so
                    // the counter skips it. From the second template on, the element list is
                    // narrowed by one hierarchy level per template.
                    if (connectorsProcessed++ != 0)
                    {
                        elementsUsedInDiagram = GetMatchingChildrenOf(elementsUsedInDiagram, endConnectionTemplate);
                        WriteHeaderGroup(endConnectionTemplate, elementsUsedInDiagram, ref columnIndex, ref columnGroupStart);

                    }
                }
            }
            return true;
        }

        internal bool WriteHeaderGroup(ConnectedElementTemplate endConnectionTemplate, List<Element> connectedElements, ref int columnIndex, ref int columnGroupStart)
        {
            // Set the column header of the connection group
            TabularReport.Cell(1, columnIndex).SetValue<string>(Template.ElementName + " " + endConnectionTemplate.ElementName + FeatureGroupHeaderSuffix).Style.Font.Bold = true; ;
            // The caption column is stepped past before columnGroupStart is set, so the outline
            // group covers only the element columns and not the caption.
            TabularReport.Column(columnIndex++).Width = 3.14;

            columnGroupStart = columnIndex;
            Hierarchy.ColorValue ocCI = endConnectionTemplate.BackgroundColor;
            foreach (Element aElConnected in connectedElements)
            {
                string sPropertyName = aElConnected.Name;
                // The header text is the plain element name. ElementRowWriter later finds the
                // column to mark by looking this name up in the header row.
                var header = TabularReport.Cell(1, columnIndex).SetValue<string>(sPropertyName);
                header.Style.Fill.SetBackgroundColor(XLColor.FromArgb(ocCI.Red, ocCI.Green, ocCI.Blue));
                TabularReport.Column(columnIndex++).Width = 2;
            }
            // Group the connected element columns

            TabularReport.Columns(columnGroupStart, columnIndex - 1).Group();

            return true;
        }

        private List<EA.Element> GetMatchingChildren(EA.Element element, ConnectedElementTemplate endConnectionTemplate)
        {
            List<EA.Element> elements2 = new List<EA.Element>();

            foreach (EA.Element subElement in element.Elements)
                if (subElement.Type == endConnectionTemplate.ElementType)
                    if (subElement.Stereotype == endConnectionTemplate.Stereotype)
                        elements2.Add(subElement);

            return elements2;
        }

        /// <summary>
        /// Returns the children of the given elements that match the type and stereotype of the end connection template.
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="endConnectionTemplate"></param>
        /// <returns></returns>
        private List<EA.Element> GetMatchingChildrenOf(List<Element> elements, ConnectedElementTemplate endConnectionTemplate)
        {
            EA.Repository rep = RepositoryHolder.Connection.ElementRepository;
            List<EA.Element> elements2 = new List<EA.Element>();

            // Results follow the order of the input list, and duplicates are not removed.
            foreach (EA.Element element in elements)
            {
                Element reloadedElement = rep.GetElementByID(element.ElementID);   // Ensures list.Elements is populated
                if (reloadedElement.Elements != null)
                {
                    foreach (EA.Element subElement in reloadedElement.Elements)
                    {
                        // Type and stereotype are compared with ordinal, case-sensitive string
                        // equality.
                        if (subElement.Type == endConnectionTemplate.ElementType)
                            if (subElement.Stereotype == endConnectionTemplate.Stereotype)
                                elements2.Add(subElement);
                    }
                }
            }
            return elements2;
        }
    }
}
