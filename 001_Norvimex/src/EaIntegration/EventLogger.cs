/*
 * Writes the log text of one session to a file, either appending each message at once or gathering
 * messages in a string buffer until FlushBuffer appends them all. GetOrCreateSession builds a
 * timestamped path from a context name, binds the logger to it through SetLogFile, which also
 * creates the folder, and then deletes any file already at that path. WriteMessage adds a prefix
 * to errors and warnings and routes the text by writeMode. Setting loggingEnabled to false stops
 * writing, flushing and folder creation.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Utilities;
using Hierarchy;

namespace EaIntegration
{
    /// <summary>
    /// One logging session equals one file.
    /// </summary>
    class EventLogger
    {
        internal string logFilePath;
        internal string logFileName;

        internal enum LogWriteMode
        {
            BUFFER,  // Log to the buffer (which will eventually be written to the disk)
            DIRECT_TO_FILE // Logg directly to the log file
        }

        internal bool loggingEnabled = true;
        internal LogWriteMode writeMode = LogWriteMode.DIRECT_TO_FILE;

        /// <summary>
        /// Only a default; SetLogFile replaces it with the directory of the bound file.
        /// </summary>
        internal string logFolder = Configuration.OutputPaths.RegistryLogDirectory;
        /// <summary>
        /// Holds buffered lines, each ending in CRLF; it is only filled in BUFFER mode.
        /// </summary>
        protected string LogContent = "";
        internal EventLogger(LogWriteMode writeMode = LogWriteMode.DIRECT_TO_FILE)
        {
            this.writeMode = writeMode;
        }

        /// <summary>
        /// An existing logger is reused with its own writeMode kept. Callers must pass a non-empty
        /// context name, because a null path from BuildLogFilePath makes Path.GetFullPath throw.
        /// </summary>
        internal static EventLogger GetOrCreateSession(EventLogger existingEventLoggingSession, string sContextName)
        {
            EventLogger eventLoggingSession = (existingEventLoggingSession == null) ?
                new EventLogger(LogWriteMode.DIRECT_TO_FILE) : existingEventLoggingSession;

            string logFilePath = BuildLogFilePath(sContextName);
            eventLoggingSession.SetLogFile(logFilePath);
            // The file deleted is the one at the newly built path, so the session starts with no
            // file there.
            eventLoggingSession.DeleteLogFile(); // Clean up the previous log file

            return eventLoggingSession;
        }
        // This connects an instance of this class to a log file:
        internal bool SetLogFile(string sLogFilePath)
        {
            logFilePath = Path.GetFullPath(sLogFilePath);
            logFileName = Path.GetFileName(logFilePath);
            logFolder = Path.GetDirectoryName(logFilePath);

            // The result only tells whether the folder exists or could be created; when logging is
            // disabled it is true and nothing is created.
            return EnsureLogFolder();
        }

        internal static string BuildLogFilePath(string sContextName)
        {
            if (!String.IsNullOrEmpty(sContextName))
            {
                DateTime dtStartTime = DateTime.Now;

                string sEventLoggingDir = Configuration.OutputPaths.RegistryLogDirectory;
                // For example, the context "Import" gives "<timestamp>_Import_Log.txt" inside the
                // registry log directory.
                string sLogFileName = DateFormatter.FormatTimestamp(dtStartTime) + "_" +  sContextName;

                return sEventLoggingDir + "\\" + sLogFileName + "_Log.txt";
            }
            else
            {
                return null; // Causes an error unless caught by the caller!
            }
        }

        internal bool LogFileExists
        {
            get {
                bool? bFileExists = null;
                if (!String.IsNullOrEmpty(logFilePath) && File.Exists(logFilePath))
                {
                    bFileExists = true;
                }
                else
                {
                    bFileExists = false;
                }
                return (bool)bFileExists;
            } 
        }

        internal void WriteMessage(string sText, MessageSeverity MessageType)
        {
            // A disabled logger drops the message in both modes.
            if (!loggingEnabled) { return;  }

            if (MessageType == MessageSeverity.Error)
            {
                sText = "ERROR: " + sText;
            }
            else if (MessageType == MessageSeverity.Warning)
            {
                sText = "WARNING: " + sText;
            }

            // Any mode other than BUFFER appends straight to the file.
            if (writeMode == LogWriteMode.BUFFER)
            {
                AppendToBuffer(sText);
            }
            else
            {
                AppendToFile(sText);
            }
        }

        internal void AppendToBuffer(string sText)
        {
            LogContent += (sText + "\r\n");
        }

        internal void AppendToFile(string sText)
        {
            try
            {
                // AppendAllText creates the file if it is missing; on failure the message is lost
                // and only the error text is shown.
                File.AppendAllText(logFilePath, sText + "\r\n");
            }
            catch (Exception e)
            {
                MessageHelper.ShowError(e.Message, false);
            }
        }

        internal void ClearBuffer()
        {
            LogContent = "";
        }
        internal void FlushBuffer()
        {
            if (!loggingEnabled) { return; }

            if (writeMode == LogWriteMode.BUFFER)
            {
                // An empty buffer writes nothing. The buffer is not cleared here, so a second
                // flush appends the same text again unless ClearBuffer runs in between; exceptions
                // from AppendAllText are not caught.
                if (!String.IsNullOrEmpty(logFolder)
                    && !String.IsNullOrEmpty(LogContent))
                {
                    File.AppendAllText(logFilePath, LogContent);
                }
            }
            // Else do nothing, as the lines are written one by one during logging.
        }

        internal bool DeleteLogFile()
        {
            // A missing path or a missing file counts as a successful delete.
            if (String.IsNullOrEmpty(logFilePath) || !File.Exists(logFilePath))
            {
                return true; // There is no log file path or a file to delete, so let's exit!
            }
            try
            {
                File.Delete(logFilePath);
                return true;
            }
            catch (Exception)
            {
                // The exception detail is dropped; only the path is shown, and false is returned.
                MessageHelper.ShowError("Could not delete log file: " + logFilePath, false);
                return false;
            }
        }

        internal bool EnsureLogFolder()
        {
            if (!loggingEnabled) { return true; }
            try
            {
                // A null folder makes CreateDirectory throw, which ends in the catch below and
                // returns false.
                Directory.CreateDirectory(logFolder); // This checks if the folder already exists
                return true;
            }
            catch (Exception e)
            {
                MessageHelper.ShowError("Cannot create folder\r\n" + e.Message, false);
                return false;
            }
        }

        internal bool OpenLogFolder()
        {
            // A missing folder is not created here; the method just returns false.
            if (Directory.Exists(logFolder))
            {
                FileOpener.OpenFolder(logFolder);
                return true;
            }
            else
            {
                return false;
            }
        }
        internal bool OpenLogFile()
        {
            if (LogFileExists)
            {
                FileOpener.OpenFile(logFilePath);
                return true;
            }
            return false;
        }
    }
}
