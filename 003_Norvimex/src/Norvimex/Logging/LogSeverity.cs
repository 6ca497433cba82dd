/*
 * Defines three log levels, from Information (0) up to Error (2).
 */
namespace Norvimex.Logging
{
    internal enum LogSeverity
    {
        Information,
        Warning,
        Error
    }
}
