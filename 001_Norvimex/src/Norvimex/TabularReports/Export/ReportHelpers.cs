/*
 * Declares an empty helper type holding only a parameterless constructor.
 */
namespace Norvimex.TabularReports.Export
{
    class ReportHelpers
    {
        internal ReportHelpers()
        {
        }
    }
}
