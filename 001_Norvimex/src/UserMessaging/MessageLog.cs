namespace UserMessaging
{
    /// <summary>
    /// Progress and error lines of the MDG loader, written through the log (console and trace log
    /// file) of Norvimex.Logging.Logger.
    /// </summary>
    class MessageLog
    {
        internal static void WriteInfo(string sInfo, bool bShowIcon = true, bool bIgnoreSilentMode = false)
        {
            Norvimex.Logging.Logger.LogInfo(sInfo, bShowIcon, bIgnoreSilentMode);
        }

        internal static void WriteWarning(string sInfo)
        {
            Norvimex.Logging.Logger.LogWarning(sInfo);
        }

        internal static void WriteError(string sError, bool bShowIcon = false)
        {
            Norvimex.Logging.Logger.LogError(sError, bShowIcon);
        }
    }

    /// <summary>
    /// Questions put to the user in a message box.
    /// </summary>
    class UserDialogs
    {
        /// <summary>
        /// True only when the user answers Yes; No is the default button.
        /// </summary>
        internal static bool AskYesNo(string sQuestion, string sTitle)
        {
            return Norvimex.Logging.DialogHelper.AskYesNo(sQuestion, sTitle);
        }

        internal static bool Confirm(string sQuestion, string sTitle)
        {
            return AskYesNo(sQuestion, sTitle);
        }
    }
}
