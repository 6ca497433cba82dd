using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;

namespace App.Csv
{
    internal class ExcelCsvExporter
    {
        // Returns the spreadsheet format derived from the file extension
        internal static SpreadsheetFormat GetFileKind(string sFilePath)
        {
            // The extension is compared without regard to case. Legacy ".xls" is reported as
            // Unknown.
            string sExtension = Utilities.FileChecker.GetExtension(sFilePath);
            if (string.IsNullOrEmpty(sExtension))
            {
                return SpreadsheetFormat.Unknown;
            }

            switch (sExtension.ToUpper())
            {
                case ".CSV":
                    return SpreadsheetFormat.CSV;
                case ".XLSX":
                    return SpreadsheetFormat.Excel;
                default:
                    return SpreadsheetFormat.Unknown;
            }
        }

        #region Methods for ImportUsecaseUtilities.cs
        #region Methods called by {CreateCSVFromXLSFile}
        // Creates a CSV file as requested by given Excel file
        internal string WriteCsvToTempFolder(string sTargetFolder, string sTargetFileName, IEnumerable<string> csvContent)
        {
            string sOutputFolderPath = Environment.ExpandEnvironmentVariables(Messages.ReportMessages.CsvTempFolder);

            // Create folder if not exists
            try
            {
                Directory.CreateDirectory(sOutputFolderPath);
                // The file goes to sTargetFolder; the expanded CsvTempFolder is created but not
                // used as the output path. WriteAllLines here writes UTF-8 without a byte order
                // mark.
                string sOutputFilePath = Environment.ExpandEnvironmentVariables(sTargetFolder + "\\" + sTargetFileName);
                System.IO.File.WriteAllLines(sOutputFilePath, csvContent);
                return sOutputFilePath;
            }
            catch (Exception e)
            {
                Utilities.MessageHelper.ShowError("Cannot create folder\r\n" + e.Message, false);
                return null;
            }
        }

        // Converts a given Excel / XLSX file into a comma separated values / CSV file
        internal static bool ConvertExcelToCsv(string sOutputFilePath, string sExcelFile)
        {
            // Read complete excel file into memory 
            IEnumerable<string> csvContent = null;
            try
            {
                // ReadExcelFile catches its own errors and shows a message, then returns null;
                // that null is handled below.
                csvContent = ReadExcelFile(sExcelFile);
            }
            catch (System.Exception ex)
            {
                Utilities.MessageHelper.ShowError("Cannot read Excel file\r\n" + ex.Message, false);
                return false;
            }
            
            if (csvContent == null)
            {
                return false;
            }

            // Create CSV file 
            try
            {
                // Encoding.UTF8 writes a byte order mark at the start of the file.
                System.IO.File.WriteAllLines(sOutputFilePath, csvContent, Encoding.UTF8);
                return true;
            }
            catch (Exception e)
            {
                Utilities.MessageHelper.ShowError("Cannot save CSV\r\n" + e.Message, false);
                return false;
            }
        }
        #endregion

        #region Methods called by the above methods
        // Create CSV file from given worksheet with globals from CsvFileSettings
        internal static bool SaveWorksheetAsCsv(string sOutputCsvFileName, IXLWorksheet worksheet)
        {
            try
            {
                // Check CSV specific global properties
                Encoding encoding;                      // Character encoding
                // This starting value is overwritten by the out parameter before it is used.
                string sColumnDelimiter = ",";          // Column delimiter
                string sDetailedPropertyValuesDescrition;
                string sErrorMessage;

                // The encoding and delimiter are read from tags in the output file name, not from
                // the worksheet.
                if (new CsvFileSettings(sOutputCsvFileName).TryLoadSettings(out encoding, out sColumnDelimiter, out sDetailedPropertyValuesDescrition, out sErrorMessage) == false)
                {
                    Utilities.MessageHelper.ShowError(sErrorMessage, false);
                    return false;
                }

                // (De-)Activatable display of the detected CSV settings
                if (!string.IsNullOrEmpty(sDetailedPropertyValuesDescrition) && NorvimexFeatures.ProductInfo.Current.IsNotAddIn)
                {
                    Utilities.MessageHelper.ShowInfo(sDetailedPropertyValuesDescrition, true, false);
                }

                // Create CSV file and open as text writer
                StreamWriter streamWriter = encoding == null ? new StreamWriter(sOutputCsvFileName) : new StreamWriter(sOutputCsvFileName, false, encoding);
                // Rows are produced lazily, so worksheet errors surface during this loop and are
                // caught below.
                foreach (string sOutputLine in ReadWorksheetRows(worksheet, sColumnDelimiter))
                {
                    streamWriter.WriteLine(sOutputLine);
                }
                streamWriter.Close();
                return true;
            }
            catch (System.Exception e)
            {
                Utilities.MessageHelper.ShowError("Cannot save CSV\r\n" + e.Message, false);
                return false;
            }
        }

        // Returns the formatted first worksheet of a given Excel file
        internal static IEnumerable<string> ReadExcelFile(string sExcelPathName)
        {
            // Try to open a given Excel file
            IEnumerable<string> csvContent = null;
            FileStream stream = null;
            try
            {
                // FileShare.ReadWrite lets the workbook be read while another program has it open.
                stream = new FileStream(sExcelPathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                IXLWorksheet firstWorksheet = new XLWorkbook(stream).Worksheet(1);
                if (firstWorksheet != null)
                {
                    // The query is lazy, and the stream is closed in finally before it is
                    // enumerated. This relies on XLWorkbook having already loaded the file when it
                    // was constructed.
                    csvContent = ReadWorksheetRows(firstWorksheet, ",");
                }
            }
            catch (System.Exception e)
            {
                Utilities.MessageHelper.ShowError("Cannot open Excel file\r\n" + e.Message, false);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return csvContent;
        }

        // Returns the formatted first worksheet of a given Excel workbook
        internal static IEnumerable<string> ReadWorkbookRows(IXLWorkbook workbook, string sColumnDelimiter)
        {
            // Extract the content of the total WORKSHEET = ROWS - top - down 
            IXLWorksheet firstWorksheet = workbook.Worksheet(1);
            if (firstWorksheet == null)
                return null;

            return ReadWorksheetRows(firstWorksheet, sColumnDelimiter);
        }

        // --- Import Excel ----------------------------------------------------
        internal static IEnumerable<string> ReadWorksheetRows(IXLWorksheet worksheet, string sColumnDelimiter = ",")
        {
            IEnumerable<string> result = null;
            try
            {
                if (worksheet == null)
                    return null;

                // Select "Cells" from ClosedXml dll as "IXLCell"
                IXLAddress lastCellAddress = worksheet.RangeUsed().LastCell().Address;
                // The rectangle runs from A1 to the last used cell, so leading empty rows and
                // columns are kept and every row has the same number of fields. The query runs on
                // enumeration, outside this try.
                result =  worksheet.Rows(1, lastCellAddress.RowNumber).Select(r => string.Join(sColumnDelimiter, r.Cells(1, lastCellAddress.ColumnNumber).Select(cell =>
                {   // Take "Cells" and replace some specific values
                    string text = cell.GetValue<string>();
                    // Replacement of " with "".
                    text = text.Contains("\"") ? text.Replace("\"", "\"\"") : text;
                    // Fields containing ",", the column delimiter, "\"" or "\n" are wrapped in quotation marks.
                    text = (text.Contains(",") || text.Contains("\n") || text.Contains("\"") || (!string.IsNullOrEmpty(sColumnDelimiter) && text.Contains(sColumnDelimiter))) ? ("\"" + text + "\"") : text;
                    return text;
                })));
            }
            catch (System.Exception e)
            {
                Utilities.MessageHelper.ShowError(e.Message, false);
            }
            return result;
        }
        #endregion
        #endregion
    }
}
