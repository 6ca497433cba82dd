/*
 * Kinds of tabular report target, parallel to ChartGenerationTarget, plus the report output
 * formats.
 */
using ProjectTasks;

namespace TabularReports
{
    enum ReportTargetKind
    {
        Undefined
      , ElementPrototype
      , TabularReportTemplate
      , UserElementThatHasTabularReportElementPrototypeWithStereotype
    }

    enum ReportFormat
    {
        Default,
        Excel,
        CSV
    }
}
