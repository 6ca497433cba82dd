/*
 * Declares two report modes; NoReport is zero and so the default value.
 */
namespace Norvimex.Reporting
{
    internal enum ReportMode
    {
        NoReport, ReportLocalPosition
    }
}
