/*
 * Prototype kinds and report formats for tabular report export; each defaults to its first member.
 */
namespace Norvimex.TabularReports.Export
{
  enum PrototypeKind
  {
    Undefined,
    ElementPrototype,
    TabularReportTemplate,
    UserElementThatHasTabularReportElementPrototypeWithStereotype
  }

  enum ReportFormat
  {
    Default,
    Excel,
    CSV
  }
}
