/*
 * Lists, copies and deletes license key files in a per-user storage directory, and keeps an
 * in-memory registry of the licenses that pass verification. LicenseFileStore works out the
 * directory, creating it when needed, and lists the matching files. LicenseRegistry is a lazily
 * created shared list whose Load reads each listed file through LicenseInfo.LoadVerifiedFile and
 * skips duplicate LicenseIds.
 */
using System;
using System.Collections.Generic;

using System.IO;

using Norvimex.CoreTypeWrappers;

using EA;
namespace NorvimexFeatures
{
    //provides the loading of multiple license files
    class LicenseFileStore
    {
        internal static bool UseEnvironmentOverride = false; // set = true for unit tests to prevent pollution of user directory

        internal static string[] LicenseFiles
        {
            get
            {
                // Searches only the top level of StorageDirectory, filtered by a resource search
                // pattern. Directory.GetFiles throws if that directory does not exist.
                return (System.IO.Directory.GetFiles(StorageDirectory, Strings.Resources2.iKDGWCwAlHfS, SearchOption.TopDirectoryOnly));
            }
        }
        internal static string StorageDirectory
        {
            get
            {
                // The override path is used as given and is never created, so it must already
                // exist for LicenseFiles to work. An unset or empty variable falls through to the
                // normal path.
                if (UseEnvironmentOverride)
                {
                    string sTmpDir = System.Environment.GetEnvironmentVariable(Strings.Resources2.BbqrpaTDBaZu);
                    if (!string.IsNullOrEmpty(sTmpDir))
                    {
                        //test returned tmp user dir
                        DirectoryInfo rVal2 = new System.IO.DirectoryInfo(sTmpDir);
                        if (rVal2 != null)
                            return rVal2.FullName;
                    }
                }
                // Environment variables inside the resource path are expanded, and the directory
                // is created if missing, so reading this property can write to the file system.
                String rVal = System.Environment.ExpandEnvironmentVariables(Strings.Resources2.pJpjjgRntCCQ);
                if (!System.IO.Directory.Exists(rVal))
                    System.IO.Directory.CreateDirectory(rVal);

                return rVal;
 
            }

        }
		//static common helpers
        internal static bool ExportLicense(string sName)
		{
			// Returns false without touching any file unless three things hold: the name passes
			// IsValidName, sGUIDuser is non-empty, and ext equals the GetKeyFileName suffix,
			// ignoring case.
			if(!SecurityUtilities.KeyValidator.IsValidName(sName))
				return(false);
			string sGUIDuser = Hierarchy.kpXugFKXkept.ediMvyHHPwJG(sName);
			string ext = Hierarchy.kpXugFKXkept.lQmisYQPkxLL(sName);
			string path = null;
            if (sGUIDuser != "" && ext.ToUpperInvariant() == Strings.Resources2.SePYmsOdPXyV.ToUpperInvariant())
            {
                // The target path is rebuilt from sGUIDuser and the resource suffix, so the stored
                // name uses the resource's casing, not the caller's.
                path = StorageDirectory + "\\" + sGUIDuser + Strings.Resources2.SePYmsOdPXyV;
            }
            else
                return (false);

            // Returns whatever FileChecker.wbQeumCTRUIF reports for the source name and the
            // computed target path.
            return (Utilities.FileChecker.wbQeumCTRUIF(sName, path));
		}

        internal static bool RemoveLicenseFile(string sName)
        {
            // Derives the path the same way as ExportLicense, but without the IsValidName check.
            string sGUIDuser = Hierarchy.kpXugFKXkept.ediMvyHHPwJG(sName);
            string ext = Hierarchy.kpXugFKXkept.lQmisYQPkxLL(sName);
            string path = null;
            if (sGUIDuser != "" && ext.ToUpperInvariant() == Strings.Resources2.SePYmsOdPXyV.ToUpperInvariant())
            {
                path = StorageDirectory + "\\" + sGUIDuser + Strings.Resources2.SePYmsOdPXyV;
            }
            else
                return (false);

            //wipe-out file
            try
            {
                // File.Delete does not throw for a missing file, so true means only that no
                // exception occurred; I/O or permission errors give false.
                System.IO.File.Delete(path); 
                return true;
            }
            catch (Exception)
            { }

            return false;
        }
    }

    //provides ways to list and lookup a list of licenses
    class LicenseRegistry : List<LicenseInfo>
    {
        private static LicenseRegistry instance;

        /// <summary>
        /// Created on first access and shared from then on. Nothing here fills it, so callers must
        /// call Load.
        /// </summary>
        public static LicenseRegistry Instance
        {
            get
            {
                if (instance != null)
                    return instance;
                else
                    return (instance = new LicenseRegistry());
            }
        }

        public LicenseRegistry() { }

        bool isLoaded = false;
        /// <summary>
        /// Scans files only until one pass completes; after that, calls return true without
        /// rescanning. If an exception escapes, the method returns false and isLoaded stays false,
        /// so the next call retries. ContainsLicense then stops licenses added before the failure
        /// from being added twice. Files that fail verification are skipped without notice.
        /// </summary>
        public bool Load()
        {

            if (!isLoaded)
            {
                try
                {
                    foreach (string file in LicenseFilePaths)
                    {
                        LicenseInfo lic = LicenseInfo.LoadVerifiedFile(file);
                        if (lic != null)
                        {
                            if (!ContainsLicense(lic))
                            {
                                Add(lic);
                            }
                        }

                    }
                }
                catch (Exception)
                {
                    return false;
                }
                isLoaded = true;
            }
            return true;//mute if repeatedly called        
        }

        internal static string[] LicenseFilePaths { get { return (LicenseFileStore.LicenseFiles); } }
        internal static string StoragePath { get { return (LicenseFileStore.StorageDirectory); } }



        /// <summary>
        /// Compares only LicenseId, with ordinal string equality, so records that share an id count
        /// as the same license even if their other fields differ.
        /// </summary>
        internal bool ContainsLicense(LicenseInfo aSwlc)
        {
            foreach (LicenseInfo lic in this)
            {
                if (lic.LicenseId == aSwlc.LicenseId)
                {
                    return (true);
                }
            }
            return (false);
        }
    }
}
