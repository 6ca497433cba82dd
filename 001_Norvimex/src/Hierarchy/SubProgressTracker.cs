namespace Hierarchy
{
    /// <summary>
    /// Tracker of the steps that make up one step of its parent.
    /// </summary>
    internal class SubProgressTracker : Norvimex.CoreTypeWrappers.LNProgressTracker
    {
        internal SubProgressTracker(Norvimex.CoreTypeWrappers.LNProgressTracker parent, int iTotalSteps, ReportPlacement placement)
            : base(parent, iTotalSteps, placement == ReportPlacement.ReportLocalPosition) { }
    }
}
