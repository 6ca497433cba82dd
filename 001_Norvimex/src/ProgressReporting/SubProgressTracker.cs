namespace ProgressReporting
{
    internal class SubProgressTracker : Hierarchy.SubProgressTracker
    {
        /// <summary>
        /// Only ReportLocalPosition is kept, and every other mode becomes NoReport.
        /// </summary>
        internal SubProgressTracker(Norvimex.CoreTypeWrappers.LNProgressTracker parent, int iTotalSteps, ProgressReportMode mode)
            : base(parent, iTotalSteps, mode == ProgressReportMode.ReportLocalPosition ? Hierarchy.ReportPlacement.ReportLocalPosition : Hierarchy.ReportPlacement.NoReport) { }
    }
}
