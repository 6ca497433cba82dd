/*
 * Marks, in the current report row, the header columns of the elements connected to one reported
 * element through one connected element template. A column is found by looking up the connected
 * element's name in ExcelReport.ColumnNames. It is marked only when that position falls inside the
 * feature group's ColumnRange. The caller advances rowIndex.
 */
using ClosedXML.Excel;
using EA;
using System;
using System.Collections.Generic;
using System.Linq;
using Hierarchy;
using App.DiagramMaintenance;
using Norvimex.Utilities;
using Utilities;
using FeatureGroups;
using System.Windows;
using ClosedXML;

namespace Norvimex.TabularReports.Export
{
    /// <summary>
    /// Writes the marks for the elements connected to one reported element.
    /// </summary>
    class ElementRowWriter
    {
        internal EA.Element ReportedElement;

        internal ConnectionFeatureGroupTemplate Connections;
        internal ConnectedElementTemplate EndTemplate;

        internal ElementRowWriter(EA.Element element, ConnectionFeatureGroupTemplate ct, ConnectedElementTemplate ect)
        {
            ReportedElement = element;
            Connections = ct;
            EndTemplate = ect;
        }

        internal bool WriteRow(ExcelReport tabularReport, ClosedXML.Excel.IXLWorksheet sheet, ref int rowIndex, ColumnRange range)
        {
            bool consolidate = Connections.ConsolidateConnections;
            List<string> ReportColumnNames = tabularReport.ColumnNames;

            // Example: a connected element named Pump at ColumnNames index 4 maps to column 5.
            // With range 3 to 8 it is marked; with no range, any column that is found is marked.
            // IndexOf finds only the first column bearing the name.
            foreach (EA.Element relatedElement in ConnectorQueries.GetConnectedElements(ReportedElement, Connections.IsLeafSupplier, Connections.ConnectorStereotype, EndTemplate.Stereotype, null))
            {
                // Mark the column of the connected element with an 'X'
                if (ReportColumnNames.Contains(relatedElement.Name) && (range != null ? range.IsInRange(ReportColumnNames.IndexOf(relatedElement.Name) + 1) : true))
                {
                    sheet.Cell(rowIndex, ReportColumnNames.IndexOf(relatedElement.Name) + 1).SetValue<string>("X");
                }
                EA.Element parent = relatedElement;
                // With consolidation, each ancestor is reloaded by its ParentID and marked too,
                // centered, until an element with ParentID 0 is reached.
                while (consolidate && parent.ParentID > 0)
                {
                    parent = RepositoryHolder.Connection.ElementRepository.GetElementByID(parent.ParentID);
                    if (ReportColumnNames.Contains(parent.Name) && (range != null ? range.IsInRange(ReportColumnNames.IndexOf(parent.Name) + 1) : true))
                    {
                        ClosedXML.Excel.IXLCell anX = sheet.Cell(rowIndex, ReportColumnNames.IndexOf(parent.Name) + 1);
                        anX.SetValue<string>("X");
                        anX.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);

                    }

                    // Do the same for parents up the tree to the top.
                }
            }
            return true;
        }
    }
}
