using System.Collections.Generic;
using DiagramConversion;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// A package of the repository (TargetPackage, also Package) and the package lookups, paths and
    /// creation of the add-in.
    /// </summary>
    internal class PackageLocator : PackageHelper
    {
        internal enum PathFormat
        {
            DotSeparated = PathStringFormat.DotSeparated,
            Multiline = PathStringFormat.Multiline
        }

        internal PackageLocator(int ID) : base(ID)
        {
        }

        internal EA.Package Package
        {
            get { return TargetPackage; }
        }

        /// <summary>
        /// Gives the diagram's package a copy of the template package prefilled for the diagram's
        /// type; the copy is returned, null when there is none.
        /// </summary>
        internal EA.Package CloneDiagram(EA.Diagram diagram)
        {
            return DiagramHelper.CreateHostingPackageForDiagram(diagram);
        }

        internal static string GetPackagePath(EA.Package package, PathFormat pathFormat, int MinLevels = 10)
        {
            return BuildPackagePath(package, (PathStringFormat)pathFormat, MinLevels);
        }

        internal static string GetQualifiedName(EA.Package package, PathFormat pathFormat, int MinLevels = 10)
        {
            return BuildPackagePath(package, (PathStringFormat)pathFormat, MinLevels);
        }

        internal static bool HasStereotype(EA.Package package, string sStereotype)
        {
            return package != null && package.Element != null && package.Element.Stereotype == sStereotype;
        }

        /// <summary>
        /// Sets the stereotype of the package.
        /// </summary>
        internal static bool ApplyNamingConvention(EA.Package package, string sToPackageStereotype, bool bShowProgress = true)
        {
            return SetPackageStereotype(package, sToPackageStereotype, bShowProgress);
        }

        internal static EA.Package FindPackageByStereotype(string sPackageStereotype, out bool bPackageIsNotUnique, bool bShowErrorIfPackageNotFound = true, bool bShowErrorIfMoreThanOnePackageFound = true)
        {
            return FindUniquePackageByStereotype(sPackageStereotype, out bPackageIsNotUnique, bShowErrorIfPackageNotFound, bShowErrorIfMoreThanOnePackageFound);
        }

        internal static EA.Package GetOrAddChildPackage(EA.Package parentPackage, string sName, string sType = "otPackage")
        {
            return FindChildPackageByName(parentPackage, sName) ?? AddChildPackage(parentPackage, sName, sType);
        }

        /// <summary>
        /// The package at the end of the path, created along the path where missing.
        /// </summary>
        internal static EA.Package CreatePackagePath(ElementPath path, bool bShowInBrowserWindow = true)
        {
            return ResolvePackagePath(path, bShowInBrowserWindow);
        }

        /// <summary>
        /// The top-level elements of the package (no text or package elements).
        /// </summary>
        internal static List<EA.Element> GetPackageElements(EA.Package package)
        {
            return GetTopLevelElements(package);
        }

        internal static List<EA.Element> GetPrototypeElements(EA.Package package)
        {
            return GetTopLevelElements(package);
        }

        internal static List<EA.Element> GetElementsRightAt(EA.Package package)
        {
            return GetTopLevelElements(package);
        }
    }
}
