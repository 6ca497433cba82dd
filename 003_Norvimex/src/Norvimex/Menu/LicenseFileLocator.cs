/*
 * Resolves the folder that holds license files, lists the files in it, and copies single license
 * files in or deletes them. LicenseDirectory works out the folder each time it is read, and uses
 * an environment variable only while UseEnvironmentOverride is set. LicenseFiles, CanImportLicense
 * and DeleteLicenseFile all build their paths on it.
 */
using System;
using System.IO;

namespace Norvimex.Menu
{
  class LicenseFileLocator
  {
    internal static bool UseEnvironmentOverride;

    internal static string[] LicenseFiles
    {
      get
      {
        // Only the top level of the folder is searched. An override folder that does not exist
        // makes this throw, because that branch never creates the folder.
        return Directory.GetFiles(
                             LicenseFileLocator.LicenseDirectory,
                             ConfigKeys.ConfigNames.LicenseFilePattern,
                             SearchOption.TopDirectoryOnly);
      }
    }

    internal static string LicenseDirectory
    {
      get
      {
        if (LicenseFileLocator.UseEnvironmentOverride)
        {
          string folderOverride = System.Environment.GetEnvironmentVariable(ConfigKeys.ConfigNames.LicenseFolderVariable);
          if (!string.IsNullOrEmpty(folderOverride))
          {
            DirectoryInfo directoryInfo = new DirectoryInfo(folderOverride);
            if (directoryInfo != null)
              return directoryInfo.FullName;
          }
        }
        // The default path may contain environment variables. Reading the property creates the
        // folder when it is missing, so callers on this branch can rely on it existing.
        string path1 = System.Environment.ExpandEnvironmentVariables(ConfigKeys.ConfigNames.DefaultLicenseFolder);
        if (!Directory.Exists(path1))
          Directory.CreateDirectory(path1);
        return path1;
      }
    }

    internal static bool CanImportLicense(string sName)
    {
      if (!SecurityUtilities.KeyValidator.IsValidName(sName))
        return false;
      string baseName = Helpers.PathParts.GetNameWithoutExtension(sName);
      string extension = Helpers.PathParts.GetExtension(sName);
      string targetPath;
      if (baseName != "" && extension.ToUpperInvariant() == ConfigKeys.ConfigNames.LicenseFileExtension.ToUpperInvariant())
      {
        // The target keeps only the base name and appends the configured extension. A source whose
        // extension differs only in case is therefore stored under the configured spelling.
        targetPath = LicenseFileLocator.LicenseDirectory + "\\" + baseName + ConfigKeys.ConfigNames.LicenseFileExtension;
      }
      else
      {
        return false;
      }
      return Norvimex.Logging.FileHelper.CopyFileSafe(sName, targetPath);
    }

    internal static bool DeleteLicenseFile(string sName)
    {
      string baseName = Helpers.PathParts.GetNameWithoutExtension(sName);
      string extension = Helpers.PathParts.GetExtension(sName);
      string targetPath;
      if (baseName != "" && extension.ToUpperInvariant() == ConfigKeys.ConfigNames.LicenseFileExtension.ToUpperInvariant())
      {
        // Only the base name of sName matters here. The file removed is the one with that name in
        // the license folder, whatever folder sName points at.
        targetPath = LicenseFileLocator.LicenseDirectory + "\\" + baseName + ConfigKeys.ConfigNames.LicenseFileExtension;
      }
      else
      {
        return false;
      }
      try
      {
        // File.Delete does not throw for a missing file, so true can also mean there was nothing
        // to delete.
        File.Delete(targetPath);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
