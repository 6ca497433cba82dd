/*
 * Manages a folder of license files. StoreDirectory chooses the folder, Files lists the matching
 * entries in it, ImportFile copies a file in after checking the check digit and extension of its
 * name, and DeleteStoredFile removes the matching stored file. Each name is reduced to its file
 * name plus the configured license extension, so the source directory never carries over.
 */
using CheckDigits;
using Helpers;
using Utilities;
using System;
using System.IO;


namespace Versioning
{
    internal class FileStore
    {
        // - LICENSE - DIRECTORY ONLY VERSION - START
        //  
        internal static bool UseEnvironmentOverride;
        internal static string[] Files
        {
            // Reading StoreDirectory may create the default folder.
            get { return Directory.GetFiles(StoreDirectory, SettingNames.AppStrings.LicenseSearchPattern, SearchOption.TopDirectoryOnly); }
        }

        internal static string StoreDirectory
        {
            get
            {

                string sDirectoryText;

                // The environment folder is used only when UseEnvironmentOverride is set and the
                // variable is non-empty. It is returned as a full path and is not created.
                if (UseEnvironmentOverride)
                {
                    string LicStoFolderName = Environment.GetEnvironmentVariable(SettingNames.AppStrings.LicenseFolderVariable);

                    if (!string.IsNullOrEmpty(LicStoFolderName))
                    {
                        DirectoryInfo FolderInfo = new DirectoryInfo(LicStoFolderName);
                        if (FolderInfo != null)
                            return FolderInfo.FullName;
                    }
                }

                // The default folder has its environment variables expanded and is created if it
                // is missing.
                sDirectoryText = Environment.ExpandEnvironmentVariables(SettingNames.AppStrings.DefaultLicenseFolder);

                if (!Directory.Exists(sDirectoryText))
                    Directory.CreateDirectory(sDirectoryText);

                return sDirectoryText;
            }
        }
        internal static bool ImportFile(string sName)
        {
            if (!CheckDigit.HasValidCheckDigit(sName))
                return false;

            string sFolder = PathParts.GetNameWithoutExtension(sName);
            string sExtensionName = PathParts.GetExtension(sName);
            string sPathName = null;

            // The extension is compared ignoring case, and the stored name takes the configured
            // extension's casing.
            if (sFolder != "" && sExtensionName.ToUpperInvariant() == SettingNames.AppStrings.LicenseExtension.ToUpperInvariant())
                sPathName = StoreDirectory + @"\" + sFolder + SettingNames.AppStrings.LicenseExtension;
            else
                return false;

            return FileUtilities.CopyFileSafe(sName, sPathName);
        }
        internal static bool DeleteStoredFile(string sName)
        {
            string sFolder = PathParts.GetNameWithoutExtension(sName);
            string sExtensionName = PathParts.GetExtension(sName);
            string sPathName = null;

            // Unlike ImportFile, this method does not check the check digit.
            if (sFolder != "" && sExtensionName.ToUpperInvariant() == SettingNames.AppStrings.LicenseExtension.ToUpperInvariant())
                sPathName = StoreDirectory + @"\" + sFolder + SettingNames.AppStrings.LicenseExtension;
            else
                return false;

            try
            {
                // File.Delete does not throw for a missing file, so that case also returns true.
                File.Delete(sPathName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


    }// - ENDOF - FileStore
    // 
    //  - LICENSE - DIRECTORY ONLY VERSION - END
}
