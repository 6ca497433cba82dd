using System.Windows.Forms;
using Norvimex.Logging;

namespace Utilities
{
    /// <summary>
    /// Questions and file/folder choices put to the user; a Yes/No question defaults to No.
    /// </summary>
    internal class ConfirmationDialog
    {
        internal static bool Confirm(string sQuestion, string sTitle) => DialogHelper.AskYesNo(sQuestion, sTitle);
        internal static bool Ask(string sQuestion, string sTitle) => DialogHelper.AskYesNo(sQuestion, sTitle);
        internal static bool AskYesNo(string sQuestion, string sTitle) => DialogHelper.AskYesNo(sQuestion, sTitle);
        internal static bool AskToContinue(string sQuestion, string sTitle) => DialogHelper.AskYesNo(sQuestion, sTitle);

        internal static bool ConfirmRequestOKCancel(string sQuestion, string sTitle)
        {
            return MessageBox.Show(sQuestion, sTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        /// <summary>
        /// With no initial file, the dialog starts at the file last remembered by FileOpener.
        /// Returns null when cancelled.
        /// </summary>
        internal static string SelectFile(string sInitialFile, string sTitle, string sFilter)
        {
            if (string.IsNullOrEmpty(sInitialFile)) sInitialFile = FileOpener.LastFile;
            return DialogHelper.BrowseForFileWithFilter(sInitialFile, sTitle, sFilter);
        }

        internal static string ShowSaveFileDialog(string sTitle, string sDefaultFileName, string sFilter) => DialogHelper.BrowseForSaveFile(sTitle, sDefaultFileName, sFilter);

        // Folder choice; null when cancelled.
        internal static string SelectFolder(string sStartFolder) => DialogHelper.BrowseForFolder(sStartFolder);
    }
}
