/*
 * Console logging that can be mirrored to a per-run log file, with static state shared by every
 * caller. StartLogging turns file mirroring on and chooses a unique file path. From then on each
 * message written through WriteLine is also appended to that file, and RenameLogWithContext can
 * later move the file to a name that includes extra context. Trace appends fall back to a file on
 * the desktop when no path was chosen. A separate group of helpers writes to named files in the
 * per-user log directory.
 */
namespace Utilities
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    internal class Logger
    {
        internal const string LogFileSuffix = "_Log.txt";
        internal const string TraceLogFileName = "NorvimexTraceLog.txt";
        internal const string LogFolderTemplate = "%APPDATA%\\Norvimex\\Log\\";

        /// <summary>
        /// Walks the InnerException chain and emits one line per exception, outermost first; an
        /// exception with one inner exception yields two prefixed lines.
        /// </summary>
        internal static string GetExceptionMessages(Exception e, string sLinePrefix = "")
        {
            string sReport = sLinePrefix + e.Message;
            while (e.InnerException != null)
            {
                e = e.InnerException;
                sReport = sReport + "\r\n" + sLinePrefix + e.Message;
            }
            return sReport;
        }

        /// <summary>
        /// IsSilentMode suppresses only informational messages; warnings and errors are always
        /// written.
        /// </summary>
        internal static bool IsSilentMode = false;
        internal static bool IsLoggingToFile = false;
        internal static bool IsRenameEnabled = true;
        internal static string LastError = "";

        internal static void SetTraceEnabled(bool bOn = true)
        {
        }


        /// <summary>
        /// Any value other than Warning or Error, including Information, is written as an info
        /// message.
        /// </summary>
        internal static void LogMessage(string sText, MessageType2 MessageType)
        {
            if (MessageType == MessageType2.Warning)
                LogWarning(sText);
            else
               if (MessageType == MessageType2.Error)
                LogError(sText);
            else
                LogInfo(sText);
        }

        internal static void ShowInfo(Form parentForm, string sInfo = "", bool bShowIcon = true)
        {
            WriteLine("", sInfo);
        }

        internal static void LogInfo(string sInfo = "", bool bShowIcon = true, bool bIgnoreSilentMode = false)
        {
            // Non-short-circuit | is harmless here on two booleans: the message is written unless
            // silent mode is on and not overridden.
            if (!IsSilentMode | bIgnoreSilentMode) WriteLine("", sInfo);
        }

        internal static void LogWarning(string sInfo, bool bShowIcon = false)
        {
            WriteLine("WARNNING: ", sInfo );
        }

        internal static void LogError(String sError, bool bShowIcon = false)
        {
            // LastError keeps only the most recent error text, overwritten on each call.
            LastError = sError;
            WriteLine("ERROR - ", sError );
        }

        internal static void WriteLine(string sPrefix, string sMessage) {
            Console.WriteLine(sPrefix + sMessage);
            // The console write happens first, so a message still reaches the console when the
            // file append fails.
            if (IsLoggingToFile) AppendToTraceLog(sPrefix + sMessage);
        }

        internal static void LogInfoIfNotSilent(string sInfo)
        {
            if (!IsSilentMode) WriteLine("", sInfo);
        }

        internal static void WriteErrorToConsole(String sError)
        {
            Console.WriteLine("Error: " + sError);
        }

        private static String logFilePath = null;

        internal static String GetLogFilePath()
        {
            return logFilePath;
        }

        internal static string FallbackLogPath = FileHelper.DesktopFolder + "\\NorvimexLog.txt";

        /// <summary>
        /// No file is created here; File.AppendAllText creates it on the first mirrored message.
        /// The name combines a second-resolution timestamp with the context name.
        /// </summary>
        internal static void StartLogging(string sLogDir, string sContextFriendlyName)
        {

            IsLoggingToFile = true;
            DateTime d = DateTime.Now;
            String sLogFileName = sLogDir + "\\" + d.ToString("yyyy-MM-dd_HH-mm-ss") + "_" + sContextFriendlyName;
            logFilePath = sLogFileName + LogFileSuffix;
            FileInfo fi = new FileInfo(logFilePath);
            int i = 0;
            // If the name is taken, "(1)", "(2)" and so on are tried before the suffix; after 999
            // tries the last candidate is kept even if it exists.
            while (fi.Exists)  // Ensures uniqueness
            {
                ++i;
                if (i >= 1000) break;
                logFilePath = sLogFileName + "(" + i + ")_Log.txt";
                fi = new FileInfo(logFilePath);
            }
        }

        internal static bool TraceWriteFailed = false;

        internal static void RenameLogWithContext(string sDetailedContext)
        {
            if (IsLoggingToFile)
            if (!String.IsNullOrEmpty(sDetailedContext))
            if (!String.IsNullOrEmpty(logFilePath))
            if (IsRenameEnabled) {
                    // Replace acts on every occurrence of the suffix, so a path ending in
                    // _Run_Log.txt with context X becomes _Run_X_Log.txt. The rename happens only
                    // if the file already exists, and a failed move leaves the path unchanged.
                    string sTargetFilePathName = logFilePath.Replace(LogFileSuffix, "_" + sDetailedContext + LogFileSuffix);
                    FileInfo fi = new FileInfo(logFilePath);
                    if (fi.Exists)
                    {
                        try
                        {
                            fi.MoveTo(sTargetFilePathName);
                            logFilePath = sTargetFilePathName;
                        }
                        catch (Exception) { }
                    }
                }
            }

        internal static void AppendToTraceLog(string sText, string sFileName = null)
        {
            // The fallback chain is the explicit name, then the current log file, then the desktop
            // fallback file.
            if (String.IsNullOrEmpty(sFileName)) sFileName = logFilePath;   // override file
            if (String.IsNullOrEmpty(sFileName)) sFileName = FallbackLogPath;   // failover file (when a log file has not been created - ie. in a split process).
            if (String.IsNullOrEmpty(sFileName)) { Console.WriteLine("ERROR: Undefined trace log file"); return; }
            try
            {
                File.AppendAllText(sFileName, sText + "\r\n");
            } catch (Exception)
            {
                // TraceWriteFailed makes the console report appear once; later failures stay
                // silent.
                if (!TraceWriteFailed) Console.WriteLine("ERROR: Trace log file is not writable: " + sFileName);
                TraceWriteFailed = true;
            }
        }

        /// <summary>
        /// These helpers do not catch exceptions, so an I/O failure reaches the caller.
        /// </summary>
        internal static void AppendToLogFile(string sText, string sFileName = null) {
            File.AppendAllText(GetLogFilePathFor(sFileName), sText + "\r\n");
        }

        internal static void AppendWithProcessName(string sText, string sFileName = null) {
            string sPrefix = ProcessHelper.ExecutablePath;
            File.AppendAllText(GetLogFilePathFor(sFileName), sPrefix + ": " + sText + "\r\n");
        }

        internal static void WriteBytesToFile(byte[] ba, string sFileName) {
            string sPrefix = ProcessHelper.ExecutablePath;
            File.WriteAllBytes(GetLogFilePathFor(sFileName), ba);
        }

        internal static string LogDirectory
        {
            get
            {
                // The template ends with a backslash, so a file name can be appended directly.
                // CreateDirectory is a no-op when the folder exists, and this runs on every
                // access.
                var sPath = Environment.ExpandEnvironmentVariables(LogFolderTemplate);
                try { 
                    Directory.CreateDirectory(sPath);
                    return sPath;
                }
                catch (Exception) { 
                    Console.WriteLine("Error: Cannot create log folder: " + sPath);
                    return null;
                }
            }
        }

        internal static string GetLogFilePathFor(string sFileName = null)
        {
            if (String.IsNullOrEmpty(sFileName)) sFileName = TraceLogFileName;
            // If LogDirectory returns null, the concatenation yields just the file name, which
            // then resolves against the current working directory.
            return LogDirectory + sFileName;
        }


        internal static void FlushLog()
        {
        }
    }
}
