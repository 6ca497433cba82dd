/*
 * Wraps Windows Forms file, folder and message dialogs in static helpers. Each browse method
 * returns the chosen path, or null when the user cancels. The XML and repository browsers layer a
 * filter and a title on BrowseForOpenFileWithFilter, and the repository browser also checks the
 * extension through FileUtilities.IsRepositoryFile. The message-box helpers differ mainly in their
 * buttons and in which button is the default.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Utilities
{
    internal static class DialogService
    {

        #region Folder and file selectors

        internal static string BrowseForFolder(string sStartDirectory)
        {
            // A null or missing start folder falls back to the application's base directory, so
            // the dialog always opens on an existing folder.
            if ((sStartDirectory == null) || (!Directory.Exists(sStartDirectory)))
                sStartDirectory = AppDomain.CurrentDomain.BaseDirectory;

            FolderBrowserDialog f = new FolderBrowserDialog();
            f.ShowNewFolderButton = true;
            // The browse tree is rooted at My Computer, and SelectedPath then pre-selects the
            // start folder inside it.
            f.RootFolder = System.Environment.SpecialFolder.MyComputer;
            f.SelectedPath = sStartDirectory;
            if (f.ShowDialog() == DialogResult.OK)
                return f.SelectedPath;
            else
                return null;                 
            
        }

        internal static string BrowseForOpenFile(string sInitialFile)
        {
            System.Windows.Forms.OpenFileDialog f = new OpenFileDialog();
            // InitialDirectory is set only for a non-empty path to an existing file; otherwise the
            // dialog opens in its own default folder.
            if (((sInitialFile != null) && (sInitialFile != "")) && (File.Exists(sInitialFile)))
                f.InitialDirectory = Path.GetDirectoryName(sInitialFile);

            if (f.ShowDialog() == DialogResult.OK)
                return f.FileName;
            else
                return null;                    
        }

        internal static string BrowseForOpenFileWithFilter(string sInitialFile, string sTitle, string sFilter)
        {
            OpenFileDialog f = new OpenFileDialog();
            if (((sInitialFile != null) && (sInitialFile != "")) && (File.Exists(sInitialFile)))
                f.InitialDirectory = Path.GetDirectoryName(sInitialFile);
            f.Filter = sFilter;
            f.Title = sTitle;
            f.CheckPathExists = true;
            // FileName is assigned even when sInitialFile is null or does not exist, while
            // InitialDirectory is set only for an existing file.
            f.FileName = sInitialFile;
            if (f.ShowDialog() == DialogResult.OK)
                return f.FileName;
            else
                return null;                  
        }

        internal static string BrowseForXmlFile(string intialXmlFilePath)
        {
            string sFilter = "XML files (*.xml)| *.xml";
            string sTitle = "Please select an MDG XML file ";
            string xmlFilePath = BrowseForOpenFileWithFilter(intialXmlFilePath, sTitle, sFilter);
            // A cancelled dialog yields null, which this check passes straight through.
            if (string.IsNullOrWhiteSpace(xmlFilePath))
                return null;

            return xmlFilePath;
        }

        internal static string BrowseForRepositoryFile(string initialRepositoryFilePath)
        {
            string sFilter = "EA repositories(*.eap; *.qea)| *.eap; *.qea | EAP(*.eap) | *.eap | QEA(*.qea) | *.qea | All files(*.*) | *.* ";
            string sTitle = "Please select a Sparx EA repository file";
            string repositoryFilePath = BrowseForOpenFileWithFilter(initialRepositoryFilePath, sTitle, sFilter);
            if (string.IsNullOrWhiteSpace(repositoryFilePath))
                return null;

            // The filter also offers "All files", so the extension is checked again after
            // selection. A wrong extension is logged and treated like a cancel.
            if (!FileUtilities.IsRepositoryFile(repositoryFilePath))
            {
                ConsoleLog.WriteError("Repository file must be a .QEA or .EAP");
                return null;
            }

            return repositoryFilePath;
        }

        internal static string BrowseForSaveFile(string sDialogTitle, string sDefaultFileName, string sFilter)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            // The title is set only when non-empty, so null or "" keeps the dialog's default
            // title.
            if (!string.IsNullOrEmpty(sDialogTitle))
                sfd.Title = sDialogTitle;
            
            sfd.FileName = sDefaultFileName;            
            sfd.Filter = sFilter;
            sfd.CheckPathExists = true;
            // With OverwritePrompt, the dialog asks for confirmation before returning the name of
            // an existing file.
            sfd.OverwritePrompt = true;
            if (sfd.ShowDialog() == DialogResult.OK)
                return sfd.FileName;
            else
                return null;
        }

        #endregion Folder and file selectors

        #region Message boxes

        internal static DialogResult ShowYesNoCancel(string sQuestion, string sTitle)
        {
            // Button3 of YesNoCancel is Cancel, so pressing Enter without choosing returns
            // DialogResult.Cancel.
            return System.Windows.Forms.MessageBox.Show(
                sQuestion,
                sTitle,
                System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button3);
        }

        internal static bool ConfirmYesNoDefaultNo(string sQuestion, string sTitle)
        {
            // Button2 makes No the default, and the method returns true only for an explicit Yes.
            return System.Windows.Forms.MessageBox.Show(
                sQuestion,
                sTitle,
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        internal static bool ConfirmYesNo(string sQuestion, string sTitle)
        {
            // Same as ConfirmYesNoDefaultNo except that Yes (Button1) is the default button.
            return System.Windows.Forms.MessageBox.Show(
                sQuestion,
                sTitle,
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button1) == DialogResult.Yes;
        }

        internal static DialogResult PromptSaveChanges()
        {
            // Shows no icon and gives no default button, so the first button, Yes, is the default.
            return
                System.Windows.Forms.MessageBox.Show("Save changes?", "Norvimex Configuration",
                System.Windows.Forms.MessageBoxButtons.YesNoCancel);

        }
        #endregion Message boxes

    }
}
