/*
 * Report placement choices for hierarchies; NoReport is the zero default.
 */
namespace Hierarchy
{
  enum ReportPlacement
  {
    NoReport,
    ReportLocalPosition,
  }
}
