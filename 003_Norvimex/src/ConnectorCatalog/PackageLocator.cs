using System.Collections.Generic;
using CsvMapping;
using Norvimex.Logging;
using Norvimex;
using Norvimex.ModelingLanguage;
using DiagramConversion;

namespace ConnectorCatalog
{
  /// <summary>
  /// Locates one package by stereotype, falling back to a GUID, and caches the package, its GUID
  /// and its ID once found.
  /// </summary>
  class PackageLocator
  {
    internal string PackageStereotype;
    internal string PackageGuid;
    /// <summary>
    /// The package, hold by reference.
    /// </summary>
    internal EA.Package package;
    /// <summary>
    /// Null means no lookup has been made yet; true or false records the result of the last lookup.
    /// </summary>
    protected bool? packageExists;

    /// <summary>
    /// Stays -1 whenever no package is referenced.
    /// </summary>
    internal int packageId = -1;

    internal PackageLocator(string sPackageStereotype, string sPackageGUID = null)
    {
      PackageStereotype = sPackageStereotype;
      PackageGuid = sPackageGUID;
    }

    /// <summary>
    /// Returns whether or not the package has been referenced successfully, looking it up if necessary.
    /// </summary>
    /// <returns></returns>
    internal bool PackageExists()
    {
      // Only the first call triggers a lookup; later calls reuse the cached result.
      if (!packageExists.HasValue)
        GetPackage(bReload: false);

      return packageExists.GetValueOrDefault() ? true : false;
    }

    /// <summary>
    /// Get the referenced package, looking it up if necessary.
    /// </summary>
    /// <param name="bShowErrorIfPackageNotFound">If set to <c>true</c>, show an error message.</param>
    /// <returns></returns>
    internal EA.Package GetPackage(bool bReload = false, bool bShowErrorIfPackageNotFound = true)
    {
      // A cached package is kept as is, so bReload has no effect here and a found package is never
      // looked up again.
      if (package == null)
      {
        package = DiagramConversion.PackageHelper.FindUniquePackageByStereotype(PackageStereotype, out bool bFrameworkPackageIsNotUnique, bShowErrorIfPackageNotFound, true);
        // The stereotype search wins; the stored GUID is used only when no package matches the
        // stereotype.
        if (package == null && PackageGuid != null)
        {
          package = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByGuid(PackageGuid);
        }
      }

      if (package == null)
      {
        packageExists = false;
        // Clearing the GUID means a later lookup can only succeed through the stereotype search.
        PackageGuid = null;
        packageId = -1;
      }
      else
      {
        PackageGuid = package.PackageGUID;
        packageId = package.PackageID;
        packageExists = true;
      }

      return package;
    }

    internal EA.Package Package => GetPackage();



    /// <summary>
    /// Function that returns a HashSet of the framework package's package IDs
    /// </summary>
    /// <returns></returns>
    internal static HashSet<int> GetPackageIdSet(out bool bFrameworkPackageIsNotUnique)
    {
      return new HashSet<int>(GetPackageIds(out bFrameworkPackageIsNotUnique));
    }

    /// <summary>
    /// Function that returns a List of the framework package's package IDs
    /// </summary>
    /// <returns></returns>
    internal static List<int> GetPackageIds(out bool bFrameworkPackageIsNotUnique)
    {
      EA.Package framePackage = LanguageConfiguration.Instance.GetFrameworkPackage(out bFrameworkPackageIsNotUnique, false, true);

      // An ambiguous framework package yields an empty list rather than the descendants of an
      // arbitrary match.
      if (framePackage == null || bFrameworkPackageIsNotUnique)
      {
        return new List<int>();
      }
      else
      {
        return DiagramConversion.PackageHelper.GetDescendantPackageIds(framePackage.PackageID);
      }
    }
  }
}
