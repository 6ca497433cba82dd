using System.Collections.Generic;
using System.IO;

namespace Utilities
{
    /// <summary>
    /// File and folder checks of Norvimex.Logging.FileHelper under the names the add-in uses.
    /// </summary>
    internal class FileChecker : Norvimex.Logging.FileHelper
    {
        internal static string AppDataFolder => AppDataPath;

        internal static bool FileExists(string sFilePath) => ValidateFileExists(sFilePath);
        internal static bool TestTargetDirectory(string sFolderPath) => ValidateDirectoryExists(sFolderPath);
        internal static bool WriteTextFile(string sOutputPathName, string sText, bool bFileShouldNotExist = false) => WriteFileText(sOutputPathName, sText, bFileShouldNotExist);

        // Copy of the source file to the target path.
        internal static bool wbQeumCTRUIF(string sSourceFilePath, string sTargetFilePath) => CopyFileSafe(sSourceFilePath, sTargetFilePath);
    }
}
