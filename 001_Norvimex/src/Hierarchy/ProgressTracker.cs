using System;

namespace Hierarchy
{
    /// <summary>
    /// Top tracker of a long job. The cancel flag is shared by every job: the form's Cancel button
    /// sets it, the running job checks it between steps, and the form clears it when a job starts.
    /// </summary>
    internal class ProgressTracker : Norvimex.CoreTypeWrappers.LNProgressTracker
    {
        internal static bool CancelRequested;

        internal ProgressTracker(IProgress<string> description, IProgress<int> percentage, IProgress<int> localPosition, int iTotalSteps)
            : base(description, percentage, localPosition, iTotalSteps) { }

        internal static bool CancellationRequested => CancelRequested;
        internal static bool IsCancellationRequested => CancelRequested;
        internal static bool IsCancelled => CancelRequested;
        internal static bool IsInterrupted { get { return CancelRequested; } set { CancelRequested = value; } }

        internal static void RequestCancel() { CancelRequested = true; }
        internal static void RequestInterruption() { CancelRequested = true; }
    }
}
