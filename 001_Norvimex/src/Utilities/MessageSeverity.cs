/*
 * Severity levels ordered Information, Warning, Error, numbered from zero upward.
 */
namespace Utilities
{
  enum MessageSeverity
  {
    Information,
    Warning,
    Error
  }
}
