/*
 * Whether a sub progress tracker reports its local position.
 */
namespace ProgressReporting
{
    enum ProgressReportMode
    {
        NoReport,
        ReportLocalPosition
    }
}
