/*
 * Names spreadsheet file formats, with Unknown as the zero default.
 */
namespace App.Csv
{
  enum SpreadsheetFormat
  {
    Unknown,
    CSV,
    Excel
  }
}
