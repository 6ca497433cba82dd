using System;
using System.Collections.Generic;
using System.IO;
using EA;
using App.DiagramMaintenance;
using Norvimex.Utilities;

namespace Norvimex.TabularReports.Template
{
    /// <summary>
    /// Represent an instance of the class ReportTemplate.
    /// </summary>
    abstract class TabularReportTemplateAbstract : List<FeatureGroupTemplate>
    {
        internal string sName;

        internal ModelingItemType2 modelingItemType;
        internal Element elementAsTabularReportTemplate;

        /// <summary>
        /// This is the query string selecting the elements in scope.
        /// </summary>
        internal string querySelectingElementsInScope;

        internal abstract bool LoadQuerySelectingElementsInScope();

        internal virtual bool Load(bool bDeepLoad = false)
        {
            return true;
        }

        /// <summary>
        /// Returns the column names needed for importing a report.
        /// </summary>
        /// <returns></returns>
        internal static List<string> GetListOfReportPropertiesNeededForImport()
        {
            // Guid and Name identify each row when a report is imported.
            return new List<string>() { "Guid", "Name" };
        }

        /// <summary>
        /// Ensures the output file has a known extension; by default this is '.xlsx'.
        /// </summary>
        internal static string CompleteFilePath(string sOutputFilePath)
        {
            if (string.IsNullOrEmpty(sOutputFilePath))
                return null;

            // The extension check is case-insensitive; any other extension, including none, gets
            // ".xlsx" appended, so "report.txt" becomes "report.txt.xlsx".
            FileInfo ofileInfo = new FileInfo(sOutputFilePath);
            if (!ofileInfo.Extension.ToUpper().Equals(".CSV") && !ofileInfo.Extension.ToUpper().Equals(".XLSX"))
                ofileInfo = new FileInfo(sOutputFilePath + ".xlsx");

            return ofileInfo.FullName;
        }
    }
}
