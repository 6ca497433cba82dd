/*
 * Places files into the per-user EA configuration folder under the roaming application data
 * directory, creating that folder on first use. Each method keeps only the file-name part of its
 * argument, so the file lands directly in that folder, and reports failure as a false result.
 */
namespace EaConfiguration
{
    using Utilities;
    using System;
    using System.IO;

    internal static class EaFileDeployer
    {
        internal static string EaConfigFolder {
            get {
                // The folder is checked on every access and created if it is absent, so callers
                // never need to prepare it first.
                string s = Environment.ExpandEnvironmentVariables("%APPDATA%\\Sparx Systems\\EA");
                if (!Directory.Exists(s)) Directory.CreateDirectory(s);
                return s;
            }
        }

        internal static bool CopyResourceToEaFolder(string sFileName)
        {
            // File.Copy is called without overwrite, so an existing target file makes this return
            // false; the source path is relative to the current working directory.
            try { File.Copy(@"Resources\" + sFileName, EaConfigFolder + @"\" + Path.GetFileName(sFileName)); } catch (Exception) { return false; }
            return true;
        }

        internal static bool WriteFileToEaFolder(string s, string sFileName)
        {
            try { File.WriteAllText(EaConfigFolder + @"\" + Path.GetFileName(sFileName), s); } catch (Exception) { return false; }
            return true;
        }

        internal static bool CopyFileToEaFolder(string sFileName)
        {
            return FileHelper.CopyFileIfExists(sFileName, EaConfigFolder + @"\" + Path.GetFileName(sFileName));
        }
    }
}
