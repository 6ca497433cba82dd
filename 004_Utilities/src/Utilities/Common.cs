/*
 * Static file and folder helpers that validate paths, search folders by extension, and read, write
 * or copy files. Failures are written through Logger and turned into a null or false result
 * instead of an exception. The Validate methods are the shared checks that the copy, read and
 * write helpers call first. The folder properties at the end resolve per-user special folders.
 */
namespace Utilities
{
    using System;
    using System.Linq;
    using System.IO;
    using System.Collections.Generic;

    enum MessageType2 { Information, Warning, Error }

    internal class FileHelper
    {
        // Returns the file's extension WITH a leading dot
        internal static string GetFileExtension(string sFilePath)
        {
            FileInfo fi = new System.IO.FileInfo(sFilePath);
            if (fi != null) 
                return fi.Extension;
            return null;
        }

        /// <summary>
        /// Gets the most recently written file in the target directory whose extension matches the filter.
        /// </summary>
        /// <param name="sFolderPath">  is folder path </param>
        /// <param name="lsExtensionFilter">  dot is trimmed before comparison</param>
        /// <returns>matching file or null</returns>
        internal static FileInfo FindLatestFileWithExtension(string sFolderPath, List<string> lsExtensionFilter)
        {
            if (String.IsNullOrEmpty(sFolderPath) || lsExtensionFilter == null || lsExtensionFilter.Count < 1) return null;
            try
            {
                DirectoryInfo d = new DirectoryInfo(sFolderPath);
                if (d == null) return null;
                FileInfo[] Files = d.GetFiles().OrderBy(p => p.LastWriteTime).ToArray();
                for (int i = Files.Length - 1; i >= 0; --i)
                {
                    FileInfo file = Files[i];
                    // The file's extension is lowercased, so filter entries must be lowercase to
                    // match; for example "qea" matches Model.QEA, but "QEA" never matches.
                    if (lsExtensionFilter.Contains(file.Extension.TrimStart('.').ToLowerInvariant()))
                        return file;
                }
            }
            catch (Exception exc)
            {
                Logger.LogError(exc.Message, false);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Searches the folder and all its subfolders, returning full paths; an empty list means
        /// nothing matched, while null means bad arguments or an enumeration error.
        /// </summary>
        internal static List<string> FindFilesWithExtensions(string sFolderPath, List<string> lsExtensionFilter)
        {
            if (String.IsNullOrEmpty(sFolderPath) || lsExtensionFilter == null || lsExtensionFilter.Count < 1) return null;

            IEnumerable<string> files = null;
            try {
                    // EnumerateFiles is lazy, so the results are materialized here to keep an
                    // access error in a subfolder inside this try block.
                    files = Directory.EnumerateFiles(sFolderPath, "*.*", SearchOption.AllDirectories)
                        .Where(s => lsExtensionFilter.Contains(Path.GetExtension(s).TrimStart('.').ToLowerInvariant())).ToList();
            } catch (Exception exc)
            {
                Logger.LogError(exc.Message, false);
                return null;
            }
            if (files == null) return null;
            return files.ToList();
        }

        internal static string GetValidatedOutputPath(string sFileName, bool bShowError = true)
        {
            // Relative names resolve against the current working directory. Path.GetFullPath
            // throws on an empty or invalid name; that case is treated as empty.
            string sFullFileName = null;
            try
            {
                sFullFileName = Path.GetFullPath(sFileName);
            }
            catch (Exception) { }
            if (String.IsNullOrEmpty(sFullFileName))
            {
                if (bShowError) Logger.LogError("Could not create document. Invalid output file specification: " + sFileName, false);
                return null;
            }
            // For a root path such as C:\ GetDirectoryName returns null, Directory.Exists(null) is
            // false, and the error branch is taken.
            string sPath = Path.GetDirectoryName(sFullFileName);
            if (!Directory.Exists(sPath))
            {
                if (bShowError) Logger.LogError("Could not create document. Destination directory does not exist: " + sPath, false);
                return null;
            }
            return sFullFileName;
        }

        /// <summary>
        /// The comparison is case-insensitive because the extension is uppercased; only .qea and
        /// .eap count, and a path with no extension returns false.
        /// </summary>
        internal static bool IsEaFile(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath)) return false;
            string sExtension = FileHelper.GetFileExtension(sFilePath);
            if (String.IsNullOrEmpty(sExtension)) return false;
            switch (sExtension.ToUpper())
            {
                case ".QEA": return true;
                case ".EAP": return true;
                default: return false;
            }
        }

        /// <summary>
        /// Unlike most members this is an instance method. It reads at most the string's length
        /// plus 10 bytes; for "&lt;?xml" that is 15 bytes. It decodes them with the system default
        /// encoding. The test is Contains, so a match anywhere in those bytes counts, and trimming
        /// lets leading whitespace be skipped. Any I/O error gives false.
        /// </summary>
        internal bool FileStartsWith(string sFilePath, string sStartStringInFile, bool bTrimStartStringBeforeCompare, bool bCaseSensitiveCompare)
        {
            byte[] buffer = new byte[sStartStringInFile.Length + 10];
            try
            {
                FileStream f = new FileStream(sFilePath, FileMode.Open, FileAccess.Read);
                string sFileStart = null;
                if (f.Read(buffer, 0, buffer.Length) > 0)
                {
                    sFileStart = System.Text.Encoding.Default.GetString(buffer);
                }
                f.Close();
                if (sFileStart == null) return false;
                sFileStart = bTrimStartStringBeforeCompare ? sFileStart.Trim() : sFileStart;
                if (bCaseSensitiveCompare)
                    return sFileStart.Contains(sStartStringInFile);
                else
                    return sFileStart.ToUpper().Contains(sStartStringInFile.ToUpper());
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Relative paths resolve against the current working directory; the return value is the
        /// absolute path, or null if the folder still does not exist after creation.
        /// </summary>
        internal static String EnsureDirectory(String sFolderPath)
        {
            System.IO.DirectoryInfo di = new DirectoryInfo(sFolderPath);
            if (!Directory.Exists(di.FullName)) di = Directory.CreateDirectory(di.FullName);
            if (!di.Exists) return null;
            return di.FullName;
        }

        /// <summary>
        /// The copy overwrites an existing target. A missing source is logged by
        /// ValidateFileExists, and a failed copy is logged with a prefix that depends on its
        /// exception type.
        /// </summary>
        internal static bool CopyFileIfExists(string sSourceFilePath, string sTargetFilePath)
        {
            if (FileHelper.ValidateFileExists(sSourceFilePath))
                try
                {
                    File.Copy(sSourceFilePath, sTargetFilePath, true);
                    return true;
                }
                catch (Exception e) { FileHelper.LogFileException(e, sTargetFilePath); }
            return false;
        }

        /// <summary>
        /// Returns null for a blank name, a missing file or a read error, each logged first; an
        /// empty file returns an empty string.
        /// </summary>
        internal static string ReadFileText(string sInputPathName)
        {
            if (String.IsNullOrWhiteSpace(sInputPathName))
            {
                Logger.LogError("Cannot read file with undefined name." , false);
                return null;
            }
            if (!FileHelper.ValidateFileExists(sInputPathName)) return null;
            try
            {
                return File.ReadAllText(sInputPathName);
            }
            catch (Exception exc)
            {
                Logger.LogError(exc.Message, false);
            }
            return null;
        }

        internal static bool WriteFileText(string sOutputPathName, string sText, bool bFileShouldNotExist = false)
        {
            // With bFileShouldNotExist set, an existing file is logged and refused; otherwise
            // WriteAllText replaces any existing content.
            if (bFileShouldNotExist) if (!FileHelper.ValidateFileNotExists(sOutputPathName)) return false;
            try
            {
                File.WriteAllText(sOutputPathName, sText);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
                return false;
            }
            return true;
        }

        internal static bool ValidateFileExists(string sFilePath)
        {
            if (sFilePath == null || sFilePath == "")
            {
                Logger.LogError("Empty file name", false);
                return false;
            }
            if (sFilePath == null || !File.Exists(sFilePath))
            {
                Logger.LogError("File not found: " + sFilePath, false);
                return false;
            }
            return true;
        }

        internal static bool ValidateFileNotExists(string sFilePath)
        {
            if (sFilePath == null || sFilePath == "")
            {
                Logger.LogError("Empty file path", false);
                return false;
            }
            if (sFilePath == null || File.Exists(sFilePath))
            {
                Logger.LogError("File already exists: " + sFilePath, false);
                return false;
            }
            return true;
        }

        internal static bool ValidateDirectoryExists(string sFolderPath)
        {
            if (sFolderPath == null || sFolderPath == "")
            {
                Logger.LogError("Empty directory name", false);
                return false;
            }
            if (sFolderPath == null || !Directory.Exists(sFolderPath))
            {
                Logger.LogError("Directory not found: " + sFolderPath, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The prefix is joined directly to sParam with no separator; for exception types not
        /// listed the prefix stays empty and only sParam is logged.
        /// </summary>
        internal static void LogFileException(Exception e, string sParam) {
            string sPrefix = "";
            if (e is UnauthorizedAccessException) sPrefix = "Unauthorized access";
            else if (e is PathTooLongException) sPrefix = "Path too long";
            else if (e is DirectoryNotFoundException) sPrefix = "Directory not found";
            else if (e is FileNotFoundException) sPrefix = "File not found: " + ((FileNotFoundException)e).FileName;
            Logger.LogError(sPrefix + sParam, false);
        }

        internal static String AppDataFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); } }
        internal static String DocumentsFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); } }
        internal static String DesktopFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); } }

        /// <summary>
        /// For example, this resolves to ...\AppData\Roaming\Norvimex\Log under the user profile.
        /// </summary>
        internal static String LogFolder { get { return AppDataFolder + "\\Norvimex\\Log"; } }

    }
}
