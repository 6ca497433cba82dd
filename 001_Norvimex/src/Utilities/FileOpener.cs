using System;
using Norvimex.Logging;

namespace Utilities
{
    /// <summary>
    /// Opens files with their associated program and folders in the file explorer.
    /// </summary>
    internal class FileOpener
    {
        internal static string CurrentTimeOfDay => DateTime.Now.ToString("HH:mm:ss");

        /// <summary>
        /// The file last chosen by the user; file choices start there.
        /// </summary>
        internal static string LastFile;

        internal static void RememberFile(string sFilePath) { LastFile = sFilePath; }

        internal static bool Open(string sFilePath) => ProcessHelper.OpenFile(sFilePath);
        internal static bool OpenFile(string sFilePath) => ProcessHelper.OpenFile(sFilePath);
        internal static bool OpenFolder(string sFolderPath) => ProcessHelper.OpenFolder(sFolderPath);
    }
}
