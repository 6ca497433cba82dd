using EA;
using App.Csv;
using Norvimex.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using Norvimex.TabularReports.Report;
using ClosedXML;
using Norvimex.TabularReports.Template;
using Hierarchy;
using App.DiagramMaintenance;
using App.Scopes;
using Utilities;
using System.Resources;
using Norvimex.CoreTypeWrappers;
using FeatureGroups;
using NorvimexFeatures;

namespace Norvimex.TabularReports.Export
{
    // An Excel implementation of a tabular report, built with ClosedXML.Excel
    class ExcelReport : ExcelCsvExporter, IDisposable
    {
        // Horizontal alignments used in the report
        internal const ClosedXML.Excel.XLAlignmentHorizontalValues FillAlignmentRange = ClosedXML.Excel.XLAlignmentHorizontalValues.Right;
        internal const ClosedXML.Excel.XLAlignmentHorizontalValues FillAlignment = ClosedXML.Excel.XLAlignmentHorizontalValues.Right;
        internal const ClosedXML.Excel.XLAlignmentHorizontalValues GeneralAlignment = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;

        private int elementCount;

        internal TabularReportTemplateAbstract ReportTemplate;

        internal ModelingItemType2 reportedItemType;

        internal XLWorkbook Workbook;

        /// <summary>
        /// This is the worksheet to be rendered out to file.
        /// </summary>
        internal ClosedXML.Excel.IXLWorksheet Worksheet2;

        internal EA.Repository repository = RepositoryHolder.Connection.ElementRepository;

        internal List<string> ColumnNames = new List<string>(); // Report column headers in column order
        internal Dictionary<string, ColumnRange> ColumnRanges = new Dictionary<string, ColumnRange>(); // Feature group name to its range of columns

        internal System.Collections.Generic.SortedList<string, FeatureGroups.TemplateProperty > ColorScales = new SortedList<string, FeatureGroups.TemplateProperty>(); // Column range to its color scale settings

        internal ExcelReport(TabularReportTemplateAbstract tabularReportTemplate)
        {
            tabularReportTemplate.Load(true);

            this.ReportTemplate = tabularReportTemplate;
            reportedItemType = this.ReportTemplate.modelingItemType;
            Workbook = new XLWorkbook();
        }

        /// <summary>
        /// This constructor is only for comparing reports
        /// </summary>
        internal ExcelReport(string sExcelPathName)
        {
            System.IO.FileStream osr = null;
            try
            {
                // Shared read-write access lets the file be read while it is open elsewhere.
                osr = new System.IO.FileStream(sExcelPathName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                Workbook = new XLWorkbook(osr);
                Worksheet2 = Workbook.Worksheet(1);
            }
            catch (Exception e)
            {
                MessageHelper.ShowError("Cannot open Excel file\r\n" + e.Message, false);
            }
            finally
            {
                // The stream is closed once the workbook is loaded; on failure Workbook and
                // Worksheet2 stay null.
                osr?.Close();
            }
        }

        public void Dispose()
        {
            Workbook.Dispose();
        }

        internal string WorksheetName
        {
            get
            {
                return Worksheet2?.Name;
            }
        }

        internal string FindMatchingSheetName()
        {
            string sTabName = WorksheetName;
            if (sTabName == null) return null;
            string[] asKnownValues = FilterApplier.GetReportSheetNames(false);
            foreach (string sKnownValue in asKnownValues)
            {
                // Returns the known spelling of the name, matched case-insensitively.
                if (sKnownValue.Equals(sTabName, StringComparison.OrdinalIgnoreCase))
                    return sKnownValue;
            }
            return null;
        }

        /// <param name="sExcelPathName"></param>
        /// <returns>null if file could not be loaded or no matching tabular report was found, else tab name</returns>
        internal static string ReadSheetName(string sExcelPathName)
        {
            if (ExcelCsvExporter.GetFileKind(sExcelPathName) != SpreadsheetFormat.Excel)
                return null;

            ExcelReport existingTabularReport = new ExcelReport(sExcelPathName);
            // The constructor never returns null; a file that failed to open gives a null sheet
            // name through WorksheetName.
            if (existingTabularReport != null)
                return existingTabularReport.FindMatchingSheetName();

            return null;
        }

        /// <param name="sExcelPathName"></param>
        /// <returns></returns>
        internal static string ReadSanitizedSheetName(string sExcelPathName)
        {
            string sTabName = ExcelReport.ReadSheetName(sExcelPathName);
            if (!string.IsNullOrEmpty(sTabName))
                return StereotypeNames.FromSheetName(sTabName);

            return null;
        }

        /// <summary>
        /// Builds a tabular report on the worksheet 'Worksheet2' which is then savable as a particular file type.
        /// </summary>
        /// <returns></returns>
        internal bool PopulateWorkbook(bool bScopeIsSelectedElementsOrPackages = false, LNProgressTracker progressTrackerL2 = null)
        {
            bool returnValue = true;
            try
            {
                // Add a worksheet
                string sWorksheetName = ReportTemplate.modelingItemType == null ? "Any" : ReportTemplate.modelingItemType.StereotypeOrType;
                // Names are cut to 30 characters because Excel limits sheet names to 31.
                if (sWorksheetName.Length > 30)
                    sWorksheetName = sWorksheetName.Substring(0, 30);
                Worksheet2 = Workbook.Worksheets.Add(sWorksheetName);
                // Header failure returns false without formatting; the finally block still
                // restores the UI state.
                if (!WriteHeaders(Worksheet2))
                    return false;

                // Read back the column names from the header row
                ReadColumnNames(Worksheet2);

                // rowIndex - 1 is the number of data rows written so far, which is what the row
                // limit check uses.
                int rowIndex = 2; // Row 1 is the heading row

                bool bForceProcessAllElements = false;
                LicenseManagerBase querySelectionSelectedByUserAtWizardStart = LicenseManagerBase.Instance;
                // Modelling access lifts the row limit; otherwise the licence manager is required,
                // and a null instance throws at the limit check and ends in the catch.
                if (querySelectionSelectedByUserAtWizardStart != null && querySelectionSelectedByUserAtWizardStart.AllowsModelingAccess())
                    bForceProcessAllElements = true;

                if (progressTrackerL2 != null)
                {
                    progressTrackerL2.ReportProgressDescription("- Collecting elements for report '" + ReportTemplate.sName + "'");
                    progressTrackerL2.IncrementLocalPositionAndReportProgress();
                }

                ScopeOfProcessingCollection scope = new ScopeOfProcessingCollection(reportedItemType, ReportTemplate.elementAsTabularReportTemplate, bScopeIsSelectedElementsOrPackages);
                if (scope != null)
                {
                    // Number of elements in scope
                    elementCount = scope.Count;
                    Norvimex.CoreTypeWrappers.LNProgressTracker localProgressBarWithProxy = null;
                    if (progressTrackerL2 != null)
                    {
                        progressTrackerL2.ReportProgressDescription("- Generating report '" + ReportTemplate.sName + "'");
                        localProgressBarWithProxy = new SubProgressTracker(progressTrackerL2, elementCount, Hierarchy.ReportPlacement.ReportLocalPosition);
                    }

                    foreach (EA.Element localReportElement in scope)
                    {
                        // The limit is checked before each element, so writing stops cleanly with
                        // the rows already written kept.
                        if (!bForceProcessAllElements && !querySelectionSelectedByUserAtWizardStart.CanReportRows(rowIndex - 1))
                        {
                            MessageHelper.ShowError(string.Format(Messages.ReportMessages.RowLimitExceeded, querySelectionSelectedByUserAtWizardStart.ReportRowLimit), false);
                            break;
                        }
                        // A failed row stops the loop but the report is still formatted and
                        // returns true.
                        if (!WriteElementRow(localReportElement, Worksheet2, ref rowIndex))
                        {
                            MessageHelper.ShowError("Cannot report element " + localReportElement.Name + " " + localReportElement.ElementGUID, false);
                            break;
                        }

                        if (localProgressBarWithProxy != null)
                            localProgressBarWithProxy.IncrementLocalPositionAndReportProgress();
                    }
                }

                Worksheet2.SheetView.FreezeRows(1);
                Worksheet2.Row(1).Height = 190;
                // RangeUsed covers header and data, so borders apply only to filled cells.
                ClosedXML.Excel.IXLRange ixlRange = Worksheet2.RangeUsed();
                ixlRange.Style.Border.TopBorder = XLBorderStyleValues.Thin;
                ixlRange.Style.Border.InsideBorder = XLBorderStyleValues.Dotted;
                ixlRange.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                ixlRange.Style.Border.LeftBorder = XLBorderStyleValues.Thin;
                ixlRange.Style.Border.RightBorder = XLBorderStyleValues.Thin;
                ixlRange.Style.Border.TopBorder = XLBorderStyleValues.Thin;

                // Conditional color scales on the registered columns
                ApplyColorScales();

            }
            catch (Exception e)
            {
                MessageHelper.ShowError(e.Message, false);
                return false;
            }
            finally
            {
                // UI state is restored on every exit path, including early returns and exceptions.
                UiStateManager.Current.RestoreState();
            }

            return returnValue;
        }

        /// <summary>
        /// Writes the header row for all feature groups and records the column range of each group.
        /// </summary>
        /// <returns>True on success.</returns>
        private bool WriteHeaders(ClosedXML.Excel.IXLWorksheet sheet)
        {
            int columnIndex = 1;
            // The start value is overwritten by each header group that has element columns.
            int columnGroupStart = 2; // The 1st column group starts in the 2nd column

            // Add the columns of all feature groups
            foreach (Norvimex.TabularReports.Template.FeatureGroupTemplate rptPropGroup in ReportTemplate)
            {
                ColumnRange columnRange = new ColumnRange();
                // Each group's range runs from its first column to the column before the next
                // group; e.g. a group starting at 5 that leaves columnIndex at 9 covers 5 to 8.
                columnRange.StartIndex = columnIndex;
                if (!rptPropGroup.GetNewFeatureGroupHeader(rptPropGroup).Populate(this, ref columnIndex, ref columnGroupStart)) // Allows modifying range variables
                    return false;

                columnRange.EndIndex = columnIndex - 1;
                // Group names must be unique, as a duplicate key throws here.
                ColumnRanges.Add(rptPropGroup.sName, columnRange);
            }

            // Global alignment for the report
            ClosedXML.Excel.IXLRange fullRange = sheet.RangeUsed();
            // Formatting and the auto filter cover only the header row, since no data exists yet.
            fullRange.Style.Alignment.TextRotation = 90;
            fullRange.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
            fullRange.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;

            // Add auto filter.
            fullRange.SetAutoFilter();

            // Outline summary columns are on the left.
            sheet.Outline.SummaryHLocation = XLOutlineSummaryHLocation.Left;

            return true;
        }

        /// <summary>
        /// Populates all columns for one legible element.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="sheet"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool WriteElementRow(EA.Element element, ClosedXML.Excel.IXLWorksheet sheet, ref int rowIndex)
        {
            // Elements that don't match the reported type produce no row and do not advance
            // rowIndex.
            if (reportedItemType.Matches(element)) // Only legible element
            {
                foreach (var rptPropGroup in ReportTemplate)
                {
                    if (!rptPropGroup.GetNewFeatureGroupReport(element, rptPropGroup).Populate(this, sheet, ref rowIndex))
                    {
                        return false;
                    }
                }
                // No text wrapping on the element's row.
                sheet.Row(rowIndex++).Style.Alignment.WrapText = false;
            }
            return true;
        }

        /// <summary>
        /// Adds a conditional color scale to each column range registered with automatic coloring.
        /// </summary>
        private bool ApplyColorScales()
        {
            XLColor fullInstanceColor = XLColor.FromArgb(99, 190, 123);
            XLColor middleInstanceColor = XLColor.FromArgb(255, 235, 132); // yellow

            XLColor highestValueColor, lowestValueColor;

            // Each further scale shifts the red of the lowest colour down by 1, e.g. 248, 247,
            // 246, so the scales differ slightly.
            int i = 0;

            foreach (var kvp in ColorScales)
            {
                string sPropertyNameGroupColumn = kvp.Key;
                FeatureGroups.TemplateProperty sumExpression = kvp.Value;

                if (!sumExpression.AutoColor)
                    continue;

                {
                    // Without HighestIsBest the scale is reversed so low values show green.
                    XLColor fixedEmptyInstanceColor = XLColor.FromArgb(248 - i, 105, 105);
                    if (sumExpression.HighestIsBest)
                    { lowestValueColor = fixedEmptyInstanceColor; highestValueColor = fullInstanceColor; }
                    else { lowestValueColor = fullInstanceColor; highestValueColor = fixedEmptyInstanceColor; }

                    // Keys are used as column letters, e.g. "C" gives "$C:$C" covering the whole
                    // column.
                    string columnName = "$" + sPropertyNameGroupColumn + ":$" + sPropertyNameGroupColumn;
                    Worksheet2.Range(columnName)
                        .AddConditionalFormat()
                        .ColorScale()
                        .LowestValue(lowestValueColor)
                        .Midpoint(XLCFContentType.Percent, 50, middleInstanceColor)
                        .HighestValue(highestValueColor);
                    i++;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a string ending with the filename extension of the report format.
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="tabularReportFormat"></param>
        /// <returns></returns>
        internal static string ApplyFormatExtension(string sFileName, ReportFormat tabularReportFormat)
        {
            if (sFileName == null)
                return null;

            switch (tabularReportFormat)
            {
                case ReportFormat.Excel:
                    // ChangeExtension replaces an existing extension rather than appending, unlike
                    // CompleteFilePath.
                    return Path.ChangeExtension(sFileName, ".xlsx");
                case ReportFormat.CSV:
                    return Path.ChangeExtension(sFileName, ".csv");
            }

            return sFileName;
        }

        /// <summary>
        /// Writes the file out to the filepath sOutputFilePath, its parent directory must already exist.
        /// </summary>
        /// <param name="sOutputFilePath"></param>
        /// <returns>true on success; false if the file cannot be saved.</returns>
        internal bool SaveReport(string sOutputFilePath)
        {
            if (Workbook != null)
            {
                bool returnValue = false;
                try
                {
                    FileInfo ofileInfo = new FileInfo(sOutputFilePath);
                    if (ofileInfo.Extension.ToUpper().Equals(".CSV"))
                    {
                        returnValue = SaveAsCsv(sOutputFilePath); // a true CSV
                    }
                    else if (ofileInfo.Extension.ToUpper().Equals(".XLSX"))
                    {
                        returnValue = SaveAsExcel(sOutputFilePath);
                    }
                    else
                    {
                        // Any other extension gets ".xlsx" appended, and the error message shows
                        // the adjusted path.
                        sOutputFilePath += ".xlsx";
                        returnValue = SaveAsExcel(sOutputFilePath);
                    }
                }
                catch (Exception) { }

                if (!returnValue)
                {
                    MessageHelper.ShowError("Could not save report as '" + sOutputFilePath + "'", false);
                }
                return returnValue;
            }
            else
            {
                MessageHelper.ShowError("Report '" + sOutputFilePath + "' cannot be saved as it is not yet populated", false);

                return false;
            }
        }

        /// <summary>
        /// Saves the workbook as an Excel file.
        /// </summary>
        /// <param name="sOutputFilePath"></param>
        private bool SaveAsExcel(string sOutputFilePath)
        {
            try
            {
                // Problem: if this file is in use by another user this will cause an exception.
                Workbook.SaveAs(sOutputFilePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the first worksheet as a CSV file.
        /// </summary>
        /// <param name="sOutputFilePath"></param>
        private bool SaveAsCsv(string sOutputFilePath)
        {
            // Only the first worksheet is written, as CSV holds one sheet.
            return ExcelCsvExporter.SaveWorksheetAsCsv(sOutputFilePath, Workbook.Worksheet(1));
        }

        private void ReadColumnNames(ClosedXML.Excel.IXLWorksheet sheet)
        {
            ClosedXML.Excel.IXLRow firstRow = sheet.Row(1);
            int i = 1;
            // Reading stops at the first empty header cell, so an empty caption would cut off
            // every column after it.
            while (!firstRow.Cell(i).IsEmpty())
            {
                ColumnNames.Add(firstRow.Cell(i++).GetString());
            }
        }
    }
}
