/*
 * Static helper for message boxes, the wait cursor and text logging, with all logging state held
 * in static fields. StartLogSession turns IsLogging on and picks a unique, timestamped log path.
 * TagLogFile may rename that file, and WriteTrace and WriteLogLine append to it, falling back to
 * FallbackLogFilePath when no session path is set. AppendTextFile, AppendLabeledText and
 * WriteBytesFile write separately under LogDirectory, the expanded %APPDATA%\Norvimex\Log\ folder,
 * using NorvimexTraceLog.txt when no file name is given.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace Utilities
{
    /// <summary>
    /// Shows messages in message boxes and logs text to files.
    /// </summary>
    class MessageHelper
    {
        /// <summary>
        /// The suffix is also the token TagLogFile searches for when inserting a context into the
        /// name.
        /// </summary>
        internal const string LogFileSuffix = "_Log.txt";
        internal const string TraceLogFileName = "NorvimexTraceLog.txt";
        internal const string LogFolderTemplate = @"%APPDATA%\Norvimex\Log\";

        // Returns the messages of the exception and of its inner exceptions.
        internal static string GetExceptionMessages(Exception e, string sLinePrefix = "")
        {
            // Messages run from the outermost exception to the innermost, one per line, each with
            // the prefix; an outer "A" wrapping "B" with prefix "  " gives "  A" and "  B" on two
            // lines.
            string errorContent = sLinePrefix
                                + e.Message;
            while (e.InnerException != null)
            {
                e = e.InnerException;
                errorContent = errorContent
                             + Environment.NewLine + sLinePrefix
                             + e.Message;
            }
            return errorContent;
        }

        internal static void SetWaitCursor(bool bOn = true)
        {
            if (bOn)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }
        }

        // The add-in is busy with a repository job while these are on: the wait cursor shows.
        internal static void SetBusy(bool bOn) { SetWaitCursor(bOn); }
        /// <summary>
        /// Like SetBusy, each of these only switches the cursor between wait and default; no other
        /// state changes.
        /// </summary>
        internal static void SetBusyState(bool bOn) { SetWaitCursor(bOn); }
        internal static void ShowProgress(bool bOn) { SetWaitCursor(bOn); }
        internal static void LockCommand(bool bOn) { SetWaitCursor(bOn); }
        internal static void SetDialogActive(bool bOn) { SetWaitCursor(bOn); }
        internal static void ToggleEventHandling(bool bOn) { SetWaitCursor(bOn); }
        internal static void SetRepositoryListenerActive(bool bOn) { SetWaitCursor(bOn); }
        internal static void SetRepositoryWriteAccessEnabled(bool bOn) { SetWaitCursor(bOn); }

        /// <summary>
        /// Any severity other than Warning or Error is shown as information with an icon; warnings
        /// and errors appear without an icon.
        /// </summary>
        internal static void ShowMessage(string sText, MessageSeverity MessageType)
        {
            if (MessageType == MessageSeverity.Warning)
            {
                ShowWarning(sText);
            }
            else if (MessageType == MessageSeverity.Error)
            {
                ShowError(sText);
            }
            else
            {
                ShowInfo(sText, true);
            }
        }

        internal static void ShowInfoDialog(Form parentForm, string sInfo = "", bool bShowIcon = true)
        {
            if (bShowIcon)
            {
                MessageBox.Show(parentForm, sInfo, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(parentForm, sInfo, "Information", MessageBoxButtons.OK);
            }
        }

        internal static void ShowInfo(string sInfo = "", bool bShowIcon = true, bool bIgnoreSilentMode = false)
        {
            if (bShowIcon)
            {
                MessageBox.Show(sInfo, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(sInfo, "Information", MessageBoxButtons.OK);
            }
        }

        internal static void ShowWarning(string sInfo, bool bShowIcon = false)
        {
            if (bShowIcon)
            {
                MessageBox.Show(sInfo, "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBox.Show(sInfo, "WARNING", MessageBoxButtons.OK);
            }
        }

        internal static void ShowError(string sError, bool bShowIcon = false)
        {
            // Stored before the box is shown, so callers can read the last error even after the
            // user dismisses it.
            LastErrorMessage = sError;
            if (bShowIcon)
            {
                MessageBox.Show(sError, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show(sError, "ERROR", MessageBoxButtons.OK);
            }
        }

        internal static void WriteTrace(string sPrefix, string sMessage)
        {
            // Always written to the console; written to the file only once a log session has set
            // IsLogging.
            Console.WriteLine(sPrefix + sMessage);
            if (IsLogging)
            {
                WriteLogLine(sPrefix + sMessage);
            }
        }


        internal static void ShowInfoAsync(string sInfo)
        {
            // The box is shown on a thread-pool task without an owner window, and the caller does
            // not wait for it to close.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                MessageBox.Show(sInfo, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            });
        }

        internal static void ShowErrorAsync(string sError)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                MessageBox.Show(sError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            });
        }

        internal static string GetLogFilePath()
        {
            return logFilePath;
        }

        /// <summary>
        /// The path has the form dir\yyyy-MM-dd_HH-mm-ss_Context_Log.txt. If that name exists,
        /// "(1)", "(2)" and so on are tried; at 1000 the loop stops and keeps the "(999)" name even
        /// if it exists. No file is created here.
        /// </summary>
        internal static void StartLogSession(string sLogDir, string sContextFriendlyName)
        {
            IsLogging = true;

            DateTime now = DateTime.Now;
            string baseFilePath = (sLogDir + @"\"
                                + now.ToString("yyyy-MM-dd_HH-mm-ss") + "_" + sContextFriendlyName);
            logFilePath = baseFilePath + LogFileSuffix;
            FileInfo lnefFileInfo = new FileInfo(logFilePath);
            int iIx = 0;
            while (lnefFileInfo.Exists)
            {
                iIx++;
                if (iIx >= 1000)
                {
                    break;
                }
                logFilePath = baseFilePath + "(" + iIx.ToString() + ")" + LogFileSuffix;
                lnefFileInfo = new FileInfo(logFilePath);
            }
        }


        internal static void TagLogFile(string sDetailedContext)
        {
            if (IsLogging
            &&  !string.IsNullOrEmpty(sDetailedContext)
            &&  !string.IsNullOrEmpty(logFilePath)
            &&  IsTagRenameEnabled)
            {
                // Replace acts on every occurrence of the suffix: "..._Check_Log.txt" with context
                // "Rule7" becomes "..._Check_Rule7_Log.txt".
                string sNewFilePath = logFilePath.Replace(LogFileSuffix, "_" + sDetailedContext + LogFileSuffix);
                FileInfo lnefFileInfo = new FileInfo(logFilePath);
                // Renaming happens only once the file exists, that is, after at least one line was
                // written; a failed move keeps the old path.
                if (lnefFileInfo.Exists)
                {
                    try
                    {
                        lnefFileInfo.MoveTo(sNewFilePath);
                        logFilePath = sNewFilePath;
                    }
                    catch (Exception)
                    {
                        // Do nothing as we are just trying to do best effort to
                        // refine the name of the log file...
                    }
                }
            }
        }

        // Falls back to NorvimexLog.txt when no log file is set.
        internal static void WriteLogLine(string sText, string sFileName = null)
        {
            // The target is chosen in this order: explicit file name, session log path, fallback
            // path.
            if (string.IsNullOrEmpty(sFileName))
            {
                sFileName = logFilePath;
            }
            if (string.IsNullOrEmpty(sFileName))
            {
                sFileName = FallbackLogFilePath;
            }
            if (string.IsNullOrEmpty(sFileName))
            {
                Console.WriteLine("ERROR: Undefined trace log file");
                return;
            }
            try
            {
                File.AppendAllText(sFileName, sText + "\r\n");
            }
            catch (Exception)
            {
                // Only the first failure is reported on the console; the flag is not reset
                // anywhere in this class.
                if (!IsLogWriteFailed)
                {
                    Console.WriteLine("ERROR: Trace log file is not writable: " + sFileName);
                }
                IsLogWriteFailed = true;
            }
        }

        internal static void AppendTextFile(string sText, string sFileName = null)
        {
            // Unlike WriteLogLine, write errors propagate to the caller. When LogDirectory is
            // null, the path is just the file name, resolved against the current directory.
            File.AppendAllText(GetLogFullPath(sFileName), sText + "\r\n");
        }

        internal static void AppendLabeledText(string sText, string sFileName = null)
        {
            string sTimeOfDay = FileOpener.CurrentTimeOfDay;

            File.AppendAllText(GetLogFullPath(sFileName), sTimeOfDay + ": " + sText + "\r\n");
        }

        internal static void WriteBytesFile(byte[] ba, string sFileName)
        {
            File.WriteAllBytes(GetLogFullPath(sFileName), ba);
        }

        /// <summary>
        /// No separator is added, which relies on the template ending with a backslash.
        /// </summary>
        internal static string GetLogFullPath(string sFileName = null)
        {
            if (string.IsNullOrEmpty(sFileName))
            {
                sFileName = TraceLogFileName;
            }

            return LogDirectory + sFileName;
        }

        // Log folder is located in %APPDATA%.
        internal static string LogDirectory
        {
            // Each read expands the template and calls CreateDirectory again; on failure it
            // returns null after printing the folder.
            get
            {
                // Expand the environment variables of the log folder template.
                string sFinalLogFolder = Environment.ExpandEnvironmentVariables(LogFolderTemplate);
                // Construct final path and create if it doesn't already exist.
                try
                {
                    Directory.CreateDirectory(sFinalLogFolder);
                    return sFinalLogFolder; // Return valid path because directory is created/already existed.
                }
                catch (Exception)
                {
                    string sMessage = "Error: Cannot create log folder: " + sFinalLogFolder;
                    Console.WriteLine(sMessage);
                    return null;
                }
            }
        }

        internal static bool LogSessionStarted = false;
        /// <summary>
        /// Set to true only by StartLogSession within this class.
        /// </summary>
        internal static bool IsLogging = false;
        internal static bool IsTagRenameEnabled = true;
        internal static bool IsLogWriteFailed = false;
        internal static string LastErrorMessage = "";
        private static string logFilePath = null;
        /// <summary>
        /// Evaluated once, when the class is first used.
        /// </summary>
        internal static string FallbackLogFilePath = FileChecker.AppDataFolder + @"\NorvimexLog.txt";

        internal static void ShowInterruptMessage()
        {
            MessageBox.Show("Interrupt");
        }

    } // CLASS
}
