/*
 * Holds the license records found in the license folder as one shared list. The list is loaded
 * once and deduplicated by LicenseId.
 */
using System;
using System.Collections.Generic;

namespace Norvimex.Menu
{
  class LicenseRegistry : List<LicenseRecord>
  {
    private static LicenseRegistry instance;
    private bool isLoaded;

    public static LicenseRegistry Instance
    {
      get
      {
        if (LicenseRegistry.instance != null)
          return LicenseRegistry.instance;
        return LicenseRegistry.instance = new LicenseRegistry();
      }
    }

    public bool Load()
    {
      if (!this.isLoaded)
      {
        try
        {
          // Each file must pass LoadVerifiedFile, and files that fail are skipped silently. A
          // later file that repeats an id already held is dropped.
          foreach (string licenseFile in LicenseRegistry.LicenseFilePaths)
          {
            LicenseRecord record = LicenseRecord.LoadVerifiedFile(licenseFile);
            if (record != null && !this.ContainsLicenseId(record))
              this.Add(record);
          }
        }
        catch (Exception)
        {
          // A failure here, such as a missing override folder, leaves isLoaded false but keeps any
          // records already added. A later Load retries, and ContainsLicenseId stops those records
          // being added twice. Nothing in this class ever clears isLoaded.
          return false;
        }
        this.isLoaded = true;
      }
      return true;
    }

    internal static string[] LicenseFilePaths
    {
      get
      {
        return LicenseFileLocator.LicenseFiles;
      }
    }

    internal static string LicenseFolder
    {
      get
      {
        return LicenseFileLocator.LicenseDirectory;
      }
    }

    internal bool ContainsLicenseId(LicenseRecord record)
    {
      foreach (LicenseRecord existing in this)
      {
        if (existing.LicenseId == record.LicenseId)
          return true;
      }
      return false;
    }
  }
}
