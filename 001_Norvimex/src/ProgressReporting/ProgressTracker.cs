using System;

namespace ProgressReporting
{
    /// <summary>
    /// The constructor passes the three progress sinks and the step count straight to the Hierarchy
    /// base.
    /// </summary>
    internal class ProgressTracker : Hierarchy.ProgressTracker
    {
        internal ProgressTracker(IProgress<string> description, IProgress<int> percentage, IProgress<int> localPosition, int iTotalSteps)
            : base(description, percentage, localPosition, iTotalSteps) { }
    }
}
