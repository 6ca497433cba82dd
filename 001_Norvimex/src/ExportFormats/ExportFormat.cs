/*
 * Export file formats, with Unknown as the default first member.
 */
namespace ExportFormats
{  
    internal enum ExportFormat
    {
        Unknown,
        CSV,
        Excel
    }
}
