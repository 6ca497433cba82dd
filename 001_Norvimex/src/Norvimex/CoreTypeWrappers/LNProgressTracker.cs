using System;

namespace Norvimex.CoreTypeWrappers
{
    /// <summary>
    /// Progress of a long job, reported through the IProgress providers of the form that runs it.
    /// A tracker counts its own steps; a sub-tracker spreads its steps over one step of its parent,
    /// so the percentage always reads against the whole job.
    /// </summary>
    internal abstract class LNProgressTracker
    {
        protected IProgress<string> descriptionProvider;
        protected IProgress<int> percentageProvider;
        protected IProgress<int> localPositionProvider;
        protected bool reportLocalPosition;

        protected int totalSteps;
        protected int localPosition;
        // Share of the whole job at which this tracker starts, and the share it covers.
        protected double start;
        protected double span = 1.0;

        protected LNProgressTracker(IProgress<string> description, IProgress<int> percentage, IProgress<int> localPosition, int iTotalSteps)
        {
            descriptionProvider = description;
            percentageProvider = percentage;
            localPositionProvider = localPosition;
            totalSteps = iTotalSteps;
        }

        protected LNProgressTracker(LNProgressTracker parent, int iTotalSteps, bool bReportLocalPosition)
            : this(parent.descriptionProvider, parent.percentageProvider, parent.localPositionProvider, iTotalSteps)
        {
            reportLocalPosition = bReportLocalPosition;
            start = Math.Min(1.0, parent.start + parent.localPosition * parent.StepSpan);
            span = Math.Min(parent.StepSpan, 1.0 - start);
        }

        protected double StepSpan { get { return totalSteps > 0 ? span / totalSteps : span; } }

        internal void ReportProgressDescription(string sDescription)
        {
            descriptionProvider?.Report(sDescription);
        }

        internal void IncrementLocalPositionAndReportProgress()
        {
            localPosition++;
            percentageProvider?.Report((int)Math.Min(100.0, 100.0 * (start + localPosition * StepSpan)));
            if (reportLocalPosition)
            {
                localPositionProvider?.Report(localPosition);
            }
        }

        internal void Report_Done()
        {
            percentageProvider?.Report(100);
            ReportProgressDescription("Done");
        }

        internal void Report_DeletionOfConnectorsThatShouldNoLongerExist() => ReportProgressDescription("- Deleting connectors that should no longer exist");
        internal void Report_GenerationOfMissingImplicitConnectors() => ReportProgressDescription("- Generating missing implicit connectors");
        internal void Report_DeletionOfGeneratedConnectors() => ReportProgressDescription("- Deleting generated connectors");
        internal void Report_ClearingInformationSecurityRequirementsThatShouldNoLongerExist() => ReportProgressDescription("- Clearing information security requirements that should no longer exist");
        internal void Report_GenerationOfMissingInformationSecurityRequirements() => ReportProgressDescription("- Generating missing information security requirements");
    }

    /// <summary>
    /// Sub-tracker for callers that give the report mode of Norvimex.Reporting.
    /// </summary>
    internal class ProgressTrackerAdapter : LNProgressTracker
    {
        internal ProgressTrackerAdapter(LNProgressTracker parent, int iTotalSteps, Norvimex.Reporting.ReportMode mode)
            : base(parent, iTotalSteps, mode == Norvimex.Reporting.ReportMode.ReportLocalPosition) { }
    }
}
