using System;
using System.IO;
using System.Threading;

namespace FieldMapping
{
    /// <summary>
    /// Temporary files of the import, e.g. the CSV copy of an imported Excel file.
    /// </summary>
    internal static class TempFileHelper
    {
        /// <summary>
        /// A new, unique file name in the user's temporary folder, e.g. "Tmp_3f2a….csv".
        /// </summary>
        internal static string GetTemporaryFileNameWithSpecificExtension(string sPrefix, string sExtension)
        {
            return Path.Combine(Path.GetTempPath(), sPrefix + Guid.NewGuid().ToString("N") + sExtension);
        }

        /// <summary>
        /// Gives the file system the given number of milliseconds to finish a deletion.
        /// </summary>
        internal static void WaitForSpecificDurationOrUntilProcessDies(int iMilliseconds)
        {
            Thread.Sleep(iMilliseconds);
        }
    }
}
