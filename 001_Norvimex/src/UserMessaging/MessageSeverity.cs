/*
 * Severity levels for messages shown to the user.
 */
namespace UserMessaging
{
    enum MessageSeverity
    {
        Information,
        Warning,
        Error
    }
}
