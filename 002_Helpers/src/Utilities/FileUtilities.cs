/*
 * Groups static file-system helpers: well-known folder paths, extension-based search, output-path
 * validation, safe copy, read and write, and existence checks. Most failures are reported through
 * ConsoleLog and signalled by null or false rather than thrown. The Check* methods supply the
 * logging precondition for copy, read and write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utilities
{
    internal class FileUtilities
    {
        internal static string AppDataFolder => System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        internal static string DocumentsFolder => System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        internal static string DesktopFolder => System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        /// <summary>
        /// Built with backslashes under the roaming ApplicationData folder; the folder is not
        /// created here (EnsureDirectory can do that).
        /// </summary>
        internal static string LogFolder => $@"{AppDataFolder}\Norvimex\Log";

        internal static string GetFileExtension(string sFilePath)
        {
            // The FileInfo constructor throws on an invalid path. For a valid one, Extension
            // includes the dot, so "model.QEA" gives ".QEA", and a name without an extension gives
            // "".
            FileInfo fileInfo = new FileInfo(sFilePath);
            return fileInfo?.Extension;
        }

        /// <summary>
        /// Filter entries must be lowercase and carry no dot, because each file's extension is
        /// trimmed of "." and lower-cased before Contains. Only the top folder is searched.
        /// </summary>
        internal static FileInfo FindLatestFileWithExtension(string sFolderPath, List<string> lsExtensionFilter)
        {
            if ((string.IsNullOrEmpty(sFolderPath)) || (lsExtensionFilter == null) || (lsExtensionFilter.Count < 1))
                return null;

            try
            {                
                DirectoryInfo dirInfo = new DirectoryInfo(sFolderPath);
                if (dirInfo == null)
                    return null;

                var fileInfoArray = dirInfo
                    .GetFiles()
                    .OrderBy(p => p.LastWriteTime)
                    .ToArray();

                // Files are sorted oldest first and scanned from the end, so the first match is
                // the newest. Example: with filter {"qea"}, an older a.QEA and a newer b.txt,
                // b.txt gives "txt" and is skipped, then a.QEA gives "qea" and is returned.
                for (int i = fileInfoArray.Length - 1; i >= 0; i--)
                {
                    FileInfo fi = fileInfoArray[i];
                    if (lsExtensionFilter.Contains(fi.Extension.TrimStart('.').ToLowerInvariant()))
                        return fi;
                }
            }
            catch (Exception e)
            {
                ConsoleLog.WriteError(e.Message);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Searches all subfolders using the same lowercase, dot-free filter rule. It returns null
        /// for empty inputs or on any enumeration error (logged), and an empty list when nothing
        /// matches.
        /// </summary>
        internal static List<string> FindFilesByExtension(string sFolderPath, List<string> lsExtensionFilter)
        {
            if ((string.IsNullOrEmpty(sFolderPath)) || (lsExtensionFilter == null) || (lsExtensionFilter.Count < 1))
                return null;

            IEnumerable<string> lFilePaths = null;
            try
            {
                // Enumeration is deferred, so it is materialised here and access errors in
                // subfolders surface inside this try.
                lFilePaths = Directory.EnumerateFiles(sFolderPath, "*.*", SearchOption.AllDirectories)
                .Where(s => lsExtensionFilter.Contains(Path.GetExtension(s).TrimStart('.').ToLowerInvariant())).ToList();
            }
            catch (Exception e)
            {
                ConsoleLog.WriteError(e.Message);
                return null;
            }


            if (lFilePaths == null)
                return null;


            return lFilePaths.ToList();
        }

        /* Gets 
         * - the string full path name of the input sFileName
         * - whether the directory containing the file exists
         * THe method is used mainly when the output is to be a file.
        */

        internal static string ValidateOutputPath(string sFileName, bool bShowError = true)
        {
            // GetFullPath throws on an invalid or empty name; that case is treated as empty.
            string sFullPathFileName = null;
            try
            {
                sFullPathFileName = Path.GetFullPath(sFileName);
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(sFullPathFileName))
            {
                if (bShowError)
                    ConsoleLog.WriteError("Could not create document. Invalid output file specification: " + sFileName);
                return null;
            }

            // Only the containing folder must exist, not the file itself. A relative name such as
            // "out\doc.txt" is resolved against the current directory first.
            string sFullPathFolder = Path.GetDirectoryName(sFullPathFileName);

            if (!Directory.Exists(sFullPathFolder))
            {
                if (bShowError)
                    ConsoleLog.WriteError("Could not create document. Destination directory does not exist: " + sFullPathFolder);
                return null;
            }

            return sFullPathFileName;
        }

        internal static bool IsRepositoryFile(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath))
                return false;

            string sFileExtension = GetFileExtension(sFilePath);
            if (string.IsNullOrEmpty(sFileExtension))
                return false;

            // ToUpper makes the check case-insensitive, and only ".QEA" and ".EAP" are accepted.
            switch (sFileExtension.ToUpper())
            {
                case ".QEA": return true;
                case ".EAP": return true;
                default: return false;
            }
        }

        /// <summary>
        /// Instance method, so it needs a FileUtilities object. It reads at most Length+10 bytes
        /// and returns true when the text appears anywhere in them, not only at position 0. For
        /// "&lt;?xml" (5 chars), up to 15 bytes are read.
        /// </summary>
        internal bool FileStartsWith(string sFilePath, string sStartStringInFile, bool bTrimStartStringBeforeCompare, bool bCaseSensitiveCompare)
        {
            byte[] buffer = new byte[sStartStringInFile.Length + 10];

            try
            {
                using (FileStream readStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read))
                {
                    string encodedText = null;
                    if (readStream.Read(buffer, 0, buffer.Length) > 0)
                    {
                        // Bytes are decoded with Encoding.Default, the system's default code page,
                        // and the whole buffer is decoded even if fewer bytes were read.
                        encodedText = System.Text.Encoding.Default.GetString(buffer);
                    }

                    readStream.Close();

                    if (encodedText == null)
                        return false;

                    encodedText = bTrimStartStringBeforeCompare ? encodedText.Trim() : encodedText;

                    if (!bCaseSensitiveCompare)
                        return encodedText.ToUpper().Contains(sStartStringInFile.ToUpper());
                    else
                        return encodedText.Contains(sStartStringInFile);
                }
            }
            catch
            {
            }
            // Any exception, such as a missing or locked file, lands here and yields false.
            return false;
        }


        internal static string EnsureDirectory(string sFolderPath)
        {
            DirectoryInfo folderInfo = new DirectoryInfo(sFolderPath);
            // CreateDirectory also creates missing parent folders and returns a fresh
            // DirectoryInfo, whose Exists is then checked.
            if (!Directory.Exists(folderInfo.FullName))
                folderInfo = Directory.CreateDirectory(folderInfo.FullName);

            if (!folderInfo.Exists)
                return null;

            return folderInfo.FullName;


        }

        /// <summary>
        /// Overwrites an existing target. It returns false when the source is missing (logged by
        /// CheckFileExists) or the copy throws (logged by LogFileException).
        /// </summary>
        internal static bool CopyFileSafe(string sSourceFilePath, string sTargetFilePath)
        {
            if (CheckFileExists(sSourceFilePath))
            {
                try
                {
                    File.Copy(sSourceFilePath, sTargetFilePath, true);
                    return true;
                }
                catch (Exception e)
                {
                    LogFileException(e, sTargetFilePath);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for a blank name, a missing file or a read error, and each case writes a
        /// log line.
        /// </summary>
        internal static string ReadTextFile(string sInputPathName)
        {
            if (string.IsNullOrWhiteSpace(sInputPathName))
            {
                ConsoleLog.WriteError("Cannot read file with undefined name.");
                return null;
            }

            if (!CheckFileExists(sInputPathName))
                return null;

            try
            {
                var result = File.ReadAllText(sInputPathName);
                return result;
            }
            catch (Exception e)
            {
                ConsoleLog.WriteError(e.Message);
            }

            return null;
        }

        internal static bool WriteTextFile(string sOutputPathName, string sText, bool bFileShouldNotExist = false)
        {
            // When bFileShouldNotExist is true, an existing target is refused with a log line;
            // otherwise WriteAllText replaces any existing content.
            if (bFileShouldNotExist)
                if (!CheckFileNotExists(sOutputPathName))
                    return false;

            try
            {
                File.WriteAllText(sOutputPathName, sText);
            }
            catch (Exception e)
            {
                ConsoleLog.WriteError(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared precondition for copy, read and open helpers: it logs why it fails and returns
        /// false for a null, empty or missing path.
        /// </summary>
        internal static bool CheckFileExists(string sFilePath)
        {
            if (sFilePath == null || sFilePath == "")
            {
                ConsoleLog.WriteError("Empty file name");
                return false;
            }

            if (sFilePath == null || !File.Exists(sFilePath))
            {
                ConsoleLog.WriteError("File not found: " + sFilePath);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirror of CheckFileExists: true only for a non-empty path where no file exists yet.
        /// </summary>
        internal static bool CheckFileNotExists(string sFilePath)
        {
            if (sFilePath == null || sFilePath == "")
            {
                ConsoleLog.WriteError("Empty file path");
                return false;
            }

            if (sFilePath == null || File.Exists(sFilePath))
            {
                ConsoleLog.WriteError("File already exists: " + sFilePath);
                return false;
            }
            return true;
        }

        internal static bool CheckDirectoryExists(string sFolderPath)
        {
            if (sFolderPath == null || sFolderPath == "")
            {
                ConsoleLog.WriteError("Empty directory name");
                return false;
            }

            if (sFolderPath == null || !Directory.Exists(sFolderPath))
            {
                ConsoleLog.WriteError("Directory not found: " + sFolderPath);
                return false;
            }
            return true;
        }

        #region Error handling 

        /// <summary>
        /// Picks a prefix by exception type; any other type gets an empty prefix. The prefix is
        /// joined to sParam with no separator, so UnauthorizedAccessException with "out.txt" logs
        /// "Error: Unauthorized accessout.txt".
        /// </summary>
        internal static void LogFileException(Exception e, string sParam)
        {
            string sUnknownMsg = "";
            if (e is UnauthorizedAccessException)
                sUnknownMsg = "Unauthorized access";
            else if (e is PathTooLongException)
                sUnknownMsg = "Path too long";
            else if (e is DirectoryNotFoundException)
                sUnknownMsg = "Directory not found";
            else
            {
                if (e is FileNotFoundException)
                    sUnknownMsg = "File not found: " + ((FileNotFoundException)e).FileName;
            }

            ConsoleLog.WriteError(sUnknownMsg + sParam);
            return;
        }

        #endregion Error handling 

    }
}
