using System.Windows;
using Norvimex.Utilities;
using App.DiagramMaintenance;
using Hierarchy;
using Norvimex.TabularReports.Export;
using Norvimex.TabularReports.Report;
using FeatureGroups;
using EA;

namespace Norvimex.TabularReports.Export
{
    /// <summary>
    /// Concerns all connectors connecting a reported element to the elements mapped at the connection ends.
    /// </summary>
    class ConnectedElementsReport : Norvimex.TabularReports.Report.FeatureGroupReport
    {
        /// <summary>
        /// The connections template to be populated for this Feature Group Report
        /// </summary>
        internal ConnectionFeatureGroupTemplate ConnectorGroupTemplate;

        internal ConnectedElementsReport(EA.Element element, Norvimex.TabularReports.Template.FeatureGroupTemplate fgt)
        {
            reportedElement = element;
            ConnectorGroupTemplate = (ConnectionFeatureGroupTemplate)fgt;
        }

        /// <summary>
        /// Writes the marks of the reported element for each connected element template.
        /// </summary>
        /// <param name="sheet"></param>
        internal override bool Populate(ExcelReport tabularReport, ClosedXML.Excel.IXLWorksheet sheet, ref int rowIndex)
        {
            // Each connected element template writes into the same row, each limited to this
            // group's column range.
            foreach (ConnectedElementTemplate endConnectionTemplate in ConnectorGroupTemplate.ConnectedElements)
            {
                ElementRowWriter EndConnectionReport = new ElementRowWriter(reportedElement, ConnectorGroupTemplate, endConnectionTemplate);
                // The range is looked up by the template element's name, which must equal the key
                // used when headers were written, or this throws.
                ColumnRange columnRange = tabularReport.ColumnRanges[ConnectorGroupTemplate.elementAsFeatureGroupTemplate.Name];
                EndConnectionReport.WriteRow(tabularReport, sheet, ref rowIndex, columnRange);
            }
            return true;
        }
    }
}
