namespace UserMessaging
{
    /// <summary>
    /// The add-in's message boxes (Utilities.MessageHelper) under the names the metamodel classes
    /// use: ShowError, ShowWarning and SetWaitCursor are those of MessageHelper.
    /// </summary>
    class UserMessages : Utilities.MessageHelper
    {
        internal static void ShowInformation(string sInfo)
        {
            ShowInfo(sInfo);
        }
    }

    /// <summary>
    /// The add-in's message boxes under the name the implicit connection types use.
    /// </summary>
    class UserMessage : Utilities.MessageHelper
    {
    }

    /// <summary>
    /// Progress lines and errors of the portfolio diagram generation, shown as the add-in's
    /// message boxes.
    /// </summary>
    class Messages
    {
        internal static void Write(string sInfo, bool bShowIcon = true, bool bIgnoreSilentMode = false)
        {
            Utilities.MessageHelper.ShowInfo(sInfo, bShowIcon, bIgnoreSilentMode);
        }

        internal static void WriteError(string sError, bool bShowIcon = false)
        {
            Utilities.MessageHelper.ShowError(sError, bShowIcon);
        }
    }

    /// <summary>
    /// Error and information boxes of the enterprise function catalog.
    /// </summary>
    class EnterpriseFunctionMessages
    {
        internal static void ShowError(string sError)
        {
            Utilities.MessageHelper.ShowError(sError, false);
        }

        internal static void ShowInfo(string sInfo)
        {
            Utilities.MessageHelper.ShowInfo(sInfo, true, false);
        }
    }
}
