namespace ProgressReporting
{
    /// <summary>
    /// Adds nothing to SubProgressTracker and only passes the constructor through.
    /// </summary>
    internal class ChildProgressTracker : SubProgressTracker
    {
        internal ChildProgressTracker(Norvimex.CoreTypeWrappers.LNProgressTracker parent, int iTotalSteps, ProgressReportMode mode)
            : base(parent, iTotalSteps, mode) { }
    }
}
