using Norvimex.TabularReports.Template;
using EA;
using App.DiagramMaintenance;
using Norvimex.Utilities;
using FeatureGroups;
using ClosedXML.Excel;
using Hierarchy;
using Norvimex.TabularReports.Export;

namespace Norvimex.TabularReports.Report
{
    abstract class FeatureGroupHeader
    {
        /// <summary>
        /// This suffix is appended to the caption of a feature group's header column.
        /// </summary>
        internal const string FeatureGroupHeaderSuffix = ":";

        /// <summary>
        /// Implementations write their header cells starting at columnIndex and must leave it at
        /// the first free column after the group.
        /// </summary>
        internal abstract bool Populate(ExcelReport tabularReport, ref int columnIndex, ref int columnGroupStart);

        internal FeatureGroupHeader()
        {
        }
    }
}
