/*
 * Static logging for the whole program. Every message goes through WriteMessage to the console
 * and, once StartLogSession has set IsLogging, is also appended to the session's trace file.
 * StartLogSession only chooses a unique timestamped file name; the file is created by the first
 * append, and RenameLogFile can later add a detail to that name. With no session file set, trace
 * output goes to a fallback file on the desktop. A separate group of append methods writes under
 * the per-user application data log folder and lets write errors reach the caller.
 */
namespace Norvimex.Logging
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    internal class Logger
    {
        /// <summary>
        /// Suppresses info and verbose messages only; warnings and errors are always written.
        /// </summary>
        internal static bool IsSilentMode = false;
        internal static bool IsLogging = false;
        internal static bool IsRenameEnabled = true;
        /// <summary>
        /// Set by the first failed trace write so the console reports an unwritable file once, not
        /// on every message.
        /// </summary>
        internal static bool HasReportedWriteError = false;
        internal static string LastError = "";
        private static string currentLogFile = null;
        internal static string FallbackLogFile = (FileHelper.DesktopPath + @"\NorvimexLog.txt");
        internal const string LogFileSuffix = "_Log.txt";
        internal const string DefaultTraceFileName = "NorvimexTraceLog.txt";
        internal const string LogFolderTemplate = "%APPDATA%\\Norvimex\\Log\\";

        /// <summary>
        /// Joins the message of each exception down the inner chain, one per line, each with the
        /// prefix; an outer "A" wrapping "B" with prefix "- " gives "- A" then "- B".
        /// </summary>
        internal static string FormatExceptionChain(Exception e, string sLinePrefix = "")
        {
            string text = sLinePrefix + e.Message;
            while (e.InnerException != null)
            {
                e = e.InnerException;
                text = text + Environment.NewLine + sLinePrefix + e.Message;
            }
            return text;
        }

        internal static void SetVerbose(bool bOn = true)
        {
        }

        /// <summary>
        /// Any severity other than Warning or Error is logged as info, which silent mode hides.
        /// </summary>
        internal static void LogMessage(string sText, LogSeverity MessageType)
        {
            if (MessageType == LogSeverity.Warning)
            {
                LogWarning(sText, false);
            }
            else if (MessageType == LogSeverity.Error)
            {
                LogError(sText, false);
            }
            else
            {
                LogInfo(sText, true, false);
            }
        }

        /// <summary>
        /// Writes through WriteMessage even in silent mode; the form and icon arguments do not
        /// change the output.
        /// </summary>
        internal static void ShowMessage(Form parentForm, string sInfo = "", bool bShowIcon = true)
        {
            WriteMessage("", sInfo);
        }

        internal static void LogInfo(string sInfo = "", bool bShowIcon = true, bool bIgnoreSilentMode = false)
        {
            // bIgnoreSilentMode lets a caller force output while IsSilentMode is set.
            if (!IsSilentMode | bIgnoreSilentMode)
            {
                WriteMessage("", sInfo);
            }
        }

        internal static void LogWarning(string sInfo, bool bShowIcon = false)
        {
            WriteMessage("WARNNING: ", sInfo);
        }

        internal static void LogError(string sError, bool bShowIcon = false)
        {
            // Kept so callers can read the most recent error text after the call.
            LastError = sError;
            WriteMessage("ERROR - ", sError);
        }

        internal static void WriteMessage(string sPrefix, string sMessage)
        {
            Console.WriteLine(sPrefix + sMessage);
            if (IsLogging)
            {
                AppendToTraceLog(sPrefix + sMessage, null);
            }
        }

        internal static void LogVerbose(string sInfo)
        {
            if (!IsSilentMode)
            {
                WriteMessage("", sInfo);
            }
        }

        internal static void WriteErrorToConsole(string sError)
        {
            Console.WriteLine("Error: " + sError);
        }

        internal static string GetLogFilePath()
        {
            return currentLogFile;
        }

        internal static void StartLogSession(string sLogDir, string sContextFriendlyName)
        {
            IsLogging = true;
            DateTime now = DateTime.Now;
            // The name is the directory, a timestamp in yyyy-MM-dd_HH-mm-ss form and the context,
            // e.g. <dir>\<timestamp>_Import_Log.txt; if that exists the loop tries
            // _Import(1)_Log.txt, _Import(2)_Log.txt and so on.
            string baseName = sLogDir + @"\" + now.ToString("yyyy-MM-dd_HH-mm-ss") + "_" + sContextFriendlyName;
            currentLogFile = baseName + "_Log.txt";
            FileInfo info = new FileInfo(currentLogFile);
            int i = 0;
            while (info.Exists)
            {
                i++;
                // After 999 taken names the loop stops and keeps the (999) name even if it exists,
                // so later writes append to that file.
                if (i >= 1000)
                {
                    break;
                }
                currentLogFile = baseName + "(" + i.ToString() + ")_Log.txt";
                info = new FileInfo(currentLogFile);
            }
        }

        internal static void RenameLogFile(string sDetailedContext)
        {
            if ((((IsLogging && !string.IsNullOrEmpty(sDetailedContext)) && !string.IsNullOrEmpty(currentLogFile)) && IsRenameEnabled))
            {
                // Inserts the detail before the suffix: _Import_Log.txt with detail Done becomes
                // _Import_Done_Log.txt.
                string destFileName = currentLogFile.Replace("_Log.txt", "_" + sDetailedContext + "_Log.txt");
                FileInfo info = new FileInfo(currentLogFile);
                // Nothing is renamed until the file exists, that is, after something was written;
                // if the move fails, currentLogFile keeps the old name so writes continue there.
                if (info.Exists)
                {
                    try
                    {
                        info.MoveTo(destFileName);
                        currentLogFile = destFileName;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        internal static void AppendToTraceLog(string sText, string sFileName = null)
        {
            // The target is chosen in order: the explicit name, then the session file, then the
            // desktop fallback.
            if (string.IsNullOrEmpty(sFileName))
            {
                sFileName = currentLogFile;
            }
            if (string.IsNullOrEmpty(sFileName))
            {
                sFileName = FallbackLogFile;
            }
            if (string.IsNullOrEmpty(sFileName))
            {
                Console.WriteLine("ERROR: Undefined trace log file");
            }
            else
            {
                try
                {
                    // AppendAllText creates the file on the first write.
                    File.AppendAllText(sFileName, sText + "\r\n");
                }
                catch (Exception)
                {
                    if (!HasReportedWriteError)
                    {
                        Console.WriteLine("ERROR: Trace log file is not writable: " + sFileName);
                    }
                    HasReportedWriteError = true;
                }
            }
        }

        /// <summary>
        /// Unlike AppendToTraceLog, this method and the two below do not catch write failures.
        /// </summary>
        internal static void AppendToFile(string sText, string sFileName = null)
        {
            string path = ResolveLogPath(sFileName);
            File.AppendAllText(path, sText + "\r\n");
        }

        internal static void AppendWithPrefix(string sText, string sFileName = null)
        {
            string executablePath = ProcessHelper.ExecutablePath;
            string path = ResolveLogPath(sFileName);
            File.AppendAllText(path, executablePath + ": " + sText + "\r\n");
        }

        internal static void WriteBytesToFile(byte[] ba, string sFileName)
        {
            string executablePath = ProcessHelper.ExecutablePath;
            string path = ResolveLogPath(sFileName);
            File.WriteAllBytes(path, ba);
        }

        /// <summary>
        /// Without a name the default trace file name is used; if LogFolder returns null, the
        /// concatenation yields just the file name, which resolves against the current directory.
        /// </summary>
        internal static string ResolveLogPath(string sFileName = null)
        {
            if (string.IsNullOrEmpty(sFileName))
            {
                sFileName = "NorvimexTraceLog.txt";
            }
            return (LogFolder + sFileName);
        }

        internal static string LogFolder
        {
            get
            {
                // CreateDirectory runs on every read and does nothing when the folder already
                // exists.
                string path = Environment.ExpandEnvironmentVariables("%APPDATA%\\Norvimex\\Log\\");
                try
                {
                    Directory.CreateDirectory(path);
                    return path;
                }
                catch (Exception)
                {
                    Console.WriteLine("Error: Cannot create log folder: " + path);
                    return null;
                }
            }
        }
		
		internal static void Initialize()
		{
		}
    }
}
