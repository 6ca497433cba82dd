using System;
using System.IO;

namespace Norvimex.Logging
{
    /**
    <summary>
    Dialog utilities.
    </summary>
    */
    static class DialogHelper
    {
        /**
         <summary>
         Displays the Explorer folder selection "in a nutshell": a window that enables the selection of a folder.
         </summary>
         <param name="sStartDirectory">
         The directory that will be selected when the GUI opens up.
         </param>
         */
        internal static string BrowseForFolder(string sStartDirectory)
        {
            /*
             Configuring the ability for the user to select a particular folder.
            */
            if (sStartDirectory == null || !System.IO.Directory.Exists(sStartDirectory))
            {
                // A null or missing start directory falls back to the application's own folder.
                sStartDirectory = AppDomain.CurrentDomain.BaseDirectory;
            }
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog1.ShowNewFolderButton = true;
            // Rooting at My Computer lets the user browse every drive while the start folder stays
            // preselected.
            folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
            folderBrowserDialog1.SelectedPath = sStartDirectory;

            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return folderBrowserDialog1.SelectedPath;
            }
            else
            {
                // Cancel
                return null;
            }
        }

        /**
         <summary>
         Displays the Explorer file selection "in a nutshell": a window that enables the selection of a file.
         </summary>
         <param name="sInitialFile">
         Initial file to expose within the file selection GUI.
         </param>
         */
        internal static string BrowseForOpenFile(string sInitialFile)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            // The initial directory is used only for an existing file; otherwise the dialog keeps
            // its own default location.
            if (sInitialFile != null && !sInitialFile.Equals("") && System.IO.File.Exists(sInitialFile))
            {
                openFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(sInitialFile);
            }

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return openFileDialog1.FileName;
            }
            else
            {
                // Cancel
                return null;
            }
        }

        /**
         <summary>
         Displays the Explorer file selection "in a nutshell": a window that enables the selection of a file.
         </summary>
         */
        internal static string BrowseForFileWithFilter(string sInitialFile, string sTitle, string sFilter)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            if (sInitialFile != null && !sInitialFile.Equals("") && System.IO.File.Exists(sInitialFile))
            {
                openFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(sInitialFile);
            }
            // The filter string alternates description and pattern, separated by "|", as the
            // dialog requires.
            openFileDialog1.Filter = sFilter;
            openFileDialog1.Title = sTitle;
            openFileDialog1.CheckPathExists = true;
            // The file name is preset even when the file does not exist, so the user sees the
            // suggested name.
            openFileDialog1.FileName = sInitialFile;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return openFileDialog1.FileName;
            }
            else
            {
                // Cancel
                return null;
            }
        }

        /**
        <summary>
        Provides user-friendly method to select a MDG technology XML file. Launched after
        a user execution that did not mention the input file path.
        </summary>
        */
        internal static string BrowseForXmlFile(string intialXmlFilePath)
        {
            // The space after the pipe becomes part of the pattern the dialog receives.
            string filter = "XML files (*.xml)| *.xml";
            string xmlFilePath = BrowseForFileWithFilter(intialXmlFilePath, "Please select an MDG XML file ", filter);
            if (string.IsNullOrWhiteSpace(xmlFilePath))
            {
                /*
                 A cancellation occurred.
                */
                return null;
            }
            else
            {
                return xmlFilePath;
            }
        }

        /**
        <summary>
        Provides user-friendly method to select a repository file. Launched after
        a user execution that did not mention the input file path.
        </summary>
        */
        internal static string BrowseForRepositoryFile(string initialRepositoryFilePath)
        {
            // Four filter pairs: both repository kinds, each kind alone, then all files; the "All
            // files" choice is why the extension is checked again below.
            string filter = "EA repositories(*.eap; *.qea)| *.eap; *.qea | EAP(*.eap) | *.eap | QEA(*.qea) | *.qea | All files(*.*) | *.* ";
            string repositoryFilePath = BrowseForFileWithFilter(initialRepositoryFilePath, "Please select a Sparx EA repository file", filter);
            if (string.IsNullOrWhiteSpace(repositoryFilePath))
            {
                /*
                 A cancellation occurred.
                */
                return null;
            }
            else if (!FileHelper.IsRepositoryFile(repositoryFilePath))
            {
                // A file picked through "All files" with another extension is rejected here and
                // reported as a cancellation (null).
                Logger.LogError("Repository file must be a .QEA or .EAP", false);

                return null;
            }
            else
            {
                return repositoryFilePath;
            }
        }

        /**
         <summary>
         Displays a file save dialog.
         </summary>
         <param name="sDialogTitle">
         The title of the dialog that will be displayed (by default "Save a file").
         </param>
         <param name="sDefaultFileName">
         The default file name (no default value).
         </param>
         <param name="sFilter">
         The pattern file name to search for (no default value).
         </param>
         */
        internal static string BrowseForSaveFile(string sDialogTitle, string sDefaultFileName, string sFilter)
        {
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            if (!string.IsNullOrEmpty(sDialogTitle))
            {
                saveDialog.Title = sDialogTitle;
            }
            saveDialog.FileName = sDefaultFileName;
            saveDialog.Filter = sFilter;
            saveDialog.CheckPathExists = true;
            saveDialog.OverwritePrompt = true;

            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return saveDialog.FileName;
            }
            else
            {
                //Cancel
                return null;
            }
        }

        internal static System.Windows.Forms.DialogResult AskYesNoCancel(string sQuestion, string sTitle)
        {
            // Button3 makes Cancel the default, so pressing Enter cancels rather than answering.
            System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(sQuestion, sTitle, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button3);

            return dialogResult;
        }

        internal static bool AskYesNo(string sQuestion, string sTitle)
        {
            // Button2 makes No the default; only an explicit Yes returns true.
            bool bResult = (System.Windows.Forms.MessageBox.Show(sQuestion, sTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes);

            return bResult;
        }

        internal static bool AskYesNoDefaultYes(string sQuestion, string sTitle)
        {
            // Same question as AskYesNo but with Yes as the default button.
            bool bResult = (System.Windows.Forms.MessageBox.Show(sQuestion, sTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes);

            return bResult;
        }

        internal static System.Windows.Forms.DialogResult AskSaveChanges()
        {
            System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show("Save changes?", "Norvimex Configuration", System.Windows.Forms.MessageBoxButtons.YesNoCancel);

            return dialogResult;
        }
    }
}
