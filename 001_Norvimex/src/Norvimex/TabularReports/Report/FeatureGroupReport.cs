/*
 * Base for writers that fill one feature group's cells in the current row for reportedElement.
 * ExcelReport stops on false and advances rowIndex itself.
 */
using ClosedXML.Excel;
using EA;
using Hierarchy;
using App.DiagramMaintenance;
using Norvimex.Utilities;
using Utilities;

namespace Norvimex.TabularReports.Report
{
    /// <summary>
    /// Base class for reporting implementations.
    /// </summary>
    abstract class FeatureGroupReport
    {
        internal EA.Element reportedElement;

        internal abstract bool Populate(Norvimex.TabularReports.Export.ExcelReport tabularReport, ClosedXML.Excel.IXLWorksheet sheet, ref int rowIndex);
    }
}
