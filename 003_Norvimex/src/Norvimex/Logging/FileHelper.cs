using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Norvimex.Logging
{
    /**
    <summary>
    This class shares utilities that aim at simplifying directories and folders manipulation.
    </summary>
    */
    class FileHelper
    {
        /**
        <summary>
        Gets the user application data directory.
        */
        internal static string AppDataPath
        {
            get
            {
                string sResult = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

                return sResult;
            }
        }

        /**
        <summary>
        Gets the home storage folder.
        */
        internal static string DocumentsPath
        {
            get
            {
                string sResult = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                return sResult;
            }
        }

        /**
        <summary>
        Gets the desktop directory.
        */
        internal static string DesktopPath
        {
            get
            {
                string sResult = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);

                return sResult;
            }
        }

        /**
        <summary>
        Gets the log directory within the user application data directory.
        */
        internal static string LogFolderPath
        {
            get
            {
                // For example "C:\Users\x\AppData\Roaming" becomes
                // "C:\Users\x\AppData\Roaming\Norvimex\Log"; the folder is not created here.
                return AppDataPath + "\\Norvimex\\Log";
            }
        }

        /**
        <summary>
        Gets extension from file path, including the leading ".". Example returned value: ".EAP".
        If the path does not include an extension, we return an empty string.
        The sFilePath parameter:<br />
        Path of the file to examine.
        */
        internal static string GetExtension(string sFilePath)
        {
            // FileInfo throws on a null or malformed path; it never returns null, so callers only
            // get an extension or an exception.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(sFilePath);
            if (fileInfo != null)
            {
              return fileInfo.Extension;
            }

            return null;
        }

        /**
        <summary>
        Gets the "youngest" file's information in a directory for a given extension filter.
        Returns null if no matching file was found or if an error occurred.
        </summary>
        <param name="sFolderPath">
        Directory path in which we search for a matching file.
        </param>
        <param name="lsExtensionFilter">
        List of qualifying extensions.
        </param>
        */
        internal static FileInfo FindLatestFileWithExtension(string sFolderPath, System.Collections.Generic.List<string> lsExtensionFilter)
        {
            // Null or empty inputs return null without logging.
            if (string.IsNullOrEmpty(sFolderPath) || lsExtensionFilter == null || lsExtensionFilter.Count < 1)
            {
                return null;
            }

            try
            {
                DirectoryInfo directory = new DirectoryInfo(sFolderPath);
                if (directory == null)
                {
                    return null;
                }

                // Files are sorted oldest first and the loop walks backwards, so the first match
                // is the most recently written file.
                FileInfo[] files = directory.GetFiles().OrderBy(p => p.LastWriteTime).ToArray();
                for (int i = files.Length - 1; i >= 0; --i)
                {
                    FileInfo result = files[i];

                    // Filter entries must be lower case and without the dot, for example "qea",
                    // because the extension is normalised that way before lookup.
                    if (lsExtensionFilter.Contains(result.Extension.TrimStart('.').ToLowerInvariant()))
                    {
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message, false);

                return null;
            }

            return null;
        }

        /**
        <summary>
        Gets the file path for all files (in a directory and its subdirectories) , for
        a given extensions filter.
        The returned value can be null if no matching file was found
        or if an error occurred.
        </summary>
        <param name="sFolderPath">
        Directory path that we search for a matching file.
        </param>
        <param name="lsExtensionFilter">
        List of qualifying extensions.
        </param>
        */
        internal static System.Collections.Generic.List<String> FindFilesWithExtensions(string sFolderPath, System.Collections.Generic.List<string> lsExtensionFilter)
        {
            if (string.IsNullOrEmpty(sFolderPath) || lsExtensionFilter == null || lsExtensionFilter.Count < 1)
            {
                return null;
            }

            System.Collections.Generic.IEnumerable<string> files = null;
            try
            {
                // The subdirectory enumeration is lazy, so it is materialised here so that errors
                // raised while walking the tree surface inside this try.
                files = Directory.EnumerateFiles(sFolderPath, "*.*", SearchOption.AllDirectories).Where(s => lsExtensionFilter.Contains(Path.GetExtension(s).TrimStart('.').ToLowerInvariant())).ToList();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message, false);

                return null;
            }
            if (files == null)
            {
                return null;
            }

            return files.ToList();
        }

        /**
        <summary>
        Computes the full path of the specified file if the directory
        that should contain it effectively exists, and does not get inspected
        for file existence.
        </summary>
        <param name="sFileName">
        Name of the file for which we want to know the relevant path.
        </param>
        <param name="bShowError">
        True if an error should be displayed in case the file name is invalid.
        </param>
        */
        internal static string ValidateOutputPath(string sFileName, bool bShowError = true)
        {
            // GetFullPath throws on a null or illegal path; that case is treated as empty.
            string sFullFilePath = null;
            try
            {
                sFullFilePath = System.IO.Path.GetFullPath(sFileName);
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(sFullFilePath))
            {
                if (bShowError)
                {
                    Logger.LogError("Could not create document. Invalid output file specification: " + sFileName, false);
                }
                return null;
            }

            string sFullDirectoryPath = System.IO.Path.GetDirectoryName(sFullFilePath);
            // Only the parent directory is checked; the file itself may or may not exist.
            if (!System.IO.Directory.Exists(sFullDirectoryPath))
            {
                if (bShowError)
                {
                    Logger.LogError("Could not create document. Destination directory does not exist: " + sFullDirectoryPath, false);
                }
                return null;
            }

            return sFullFilePath;
        }

        /**
        <summary>
        Only supports currently EAP and QEA files (case-insensitive).
        </summary>
        <param name="sFilePath">
        Input file path.
        </param>
        */
        internal static bool IsRepositoryFile(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath))
            {
                return false;
            }

            string sExtension = GetExtension(sFilePath);
            if (string.IsNullOrEmpty(sExtension))
            {
                return false;
            }

            // The comparison is case-insensitive because the extension is upper-cased first; for
            // example ".qea" and ".Eap" both match.
            switch (sExtension.ToUpper())
            {
                case ".QEA":
                    return true;
                case ".EAP":
                    return true;
            }

            return false;
        }

        /**
        <summary>
        Checks whether the beginning of a file contains the specified string.
        </summary>
        <param name="sFilePath">
        Path of the file for which the content must be examined.
        </param>
        <param name="sStartStringInFile">
        String that must occur at the beginning of a file.
        </param>
        <param name="bTrimStartStringBeforeCompare">
        If true, the beginning of the file is trimmed prior to comparison.
        </param>
        <param name="bCaseSensitiveCompare">
        True if the comparison needs to get case-sensitive.
        </param>
        */
        internal bool FileStartsWith(string sFilePath, string sStartStringInFile, bool bTrimStartStringBeforeCompare, bool bCaseSensitiveCompare)
        {
            {
                // Ten extra bytes leave room for leading whitespace that the optional trim removes
                // before comparing.
                byte[] bVector = new byte[sStartStringInFile.Length + 10];
                string sFileStart = null;

                try
                {
                    FileStream fs = new FileStream(sFilePath, FileMode.Open, FileAccess.Read);
                    int iRead = fs.Read(bVector, 0, bVector.Length);
                    if (iRead > 0)
                        sFileStart = Encoding.Default.GetString(bVector);

                    fs.Close();
                    if (sFileStart == null)
                    {
                        return false;
                    }

                    sFileStart = bTrimStartStringBeforeCompare ? sFileStart.Trim() : sFileStart;

                    if (!bCaseSensitiveCompare)
                    {
                        // Contains, not StartsWith, is used, so the string may sit anywhere within
                        // the bytes read.
                        return sFileStart.ToUpper().Contains(sStartStringInFile.ToUpper());
                    }
                    else
                    {
                        return sFileStart.Contains(sStartStringInFile);
                    }
                }
                catch (Exception) { }

                // Any read failure yields false, the same as a missing match.
                return false;
            }
        }

        /**
        <summary>
        Makes sure the specified directory does exist and had valid (non null) existence returns its full path.
        </summary>
        */
        internal static string EnsureDirectory(string sFolderPath)
        {
            DirectoryInfo dossier = new DirectoryInfo(sFolderPath);
            if (!System.IO.Directory.Exists(dossier.FullName))
            {
                // CreateDirectory also creates any missing parent directories.
                dossier = System.IO.Directory.CreateDirectory(dossier.FullName);
            }

            if (!dossier.Exists)
            {
                return null;
            }

            return dossier.FullName;
        }

        /**
        <summary>
        Copies the file whose path was specified, to the target file.
        </summary>
        <param name="sSourceFilePath">
        The path to the file whose content must be copied.
        </param>
        <param name="sTargetFilePath">
        The path to the target file which content will be replaced.
        </param>
        */
        internal static bool CopyFileSafe(string sSourceFilePath, string sTargetFilePath)
        {
            if (ValidateFileExists(sSourceFilePath))
            {
                try
                {
                    // An existing target is overwritten.
                    System.IO.File.Copy(sSourceFilePath, sTargetFilePath, true);

                    return true;
                }
                catch (Exception e)
                {
                    // Only the target path is reported, even when the source caused the failure.
                    ReportFileError(e, sTargetFilePath);
                }
            }

            return false;
        }

        /**
        <summary>
        Loads text from a file. Returns null if an error occurs.
        </summary>
        <param name="sInputPathName">
        Name of the file to read.
        </param>
        */
        internal static string ReadFileText(string sInputPathName)
        {
            if (string.IsNullOrWhiteSpace(sInputPathName))
            {
                Logger.LogError("Cannot read file with undefined name.", false);
                return null;
            }

            if (!ValidateFileExists(sInputPathName))
            {
                return null;
            }

            try
            {
                return System.IO.File.ReadAllText(sInputPathName);
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message, false);
            }
            return null;
        }

        /**
        <summary>
        Writes text to a file. Returns false if an error occurs.
        </summary>
        <param name="sOutputPathName">
        Name of the file to save.
        </param>
        <param name="sText">
        Text to write in the file.
        </param>
        */
        internal static bool WriteFileText(string sOutputPathName, string sText, bool bFileShouldNotExist = false)
        {
            if (bFileShouldNotExist && !ValidateFileNotExists(sOutputPathName))
            {
                return false;
            }

            try
            {
                System.IO.File.WriteAllText(sOutputPathName, sText);
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message, false);
                return false;
            }
            return true;
        }

        /**
        <summary>
        Does the file specified exist? Issues an error otherwise.
        </summary>
        */
        internal static bool ValidateFileExists(string sFilePath)
        {
            // A null or empty path is reported differently from a missing file.
            if (sFilePath == null || sFilePath == "")
            {
                Logger.LogError("Empty file name", false);
                return false;
            }
            else if (sFilePath == null || !System.IO.File.Exists(sFilePath))
            {
                Logger.LogError("File not found: " + sFilePath, false);
                return false;
            }
            return true;
        }

        /**
        <summary>
        Does the file specified not exist?
        </summary>
        */
        internal static bool ValidateFileNotExists(string sFilePath)
        {
            if (sFilePath == null || sFilePath == "")
            {
                Logger.LogError("Empty file path", false);
                return false;
            }
            else if (sFilePath == null || System.IO.File.Exists(sFilePath))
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
            else if (sFolderPath == null || !System.IO.Directory.Exists(sFolderPath))
            {
                Logger.LogError("Directory not found: " + sFolderPath, false);
                return false;
            }
            return true;
        }

        /**
        <summary>
        Processes exceptions that have been expected to occur in common copying operations.
        </summary>
        <param name="e">
        Exception being handled.
        </param>
        <param name="sParam">
        Parameter (typically a file path) relevant to the context of the exception.
        </param>
        */
        internal static void ReportFileError(Exception e, string sParam)
        {
            string sError = "";

            if (e is System.UnauthorizedAccessException)
            {
                sError = "Unauthorized access";
            }
            else if (e is System.IO.PathTooLongException)
            {
                sError = "Path too long";
            }
            else if (e is System.IO.DirectoryNotFoundException)
            {
                sError = "Directory not found";
            }
            else if (e is System.IO.FileNotFoundException)
            {
                sError = "File not found: " + ((System.IO.FileNotFoundException)e).FileName;
            }

            // The reason and path are joined without a separator, and unlisted exception types log
            // the path alone.
            Logger.LogError(sError + sParam, false);
        }
    }
}
