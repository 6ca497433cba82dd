namespace App.DiagramMaintenance
{
    internal class LegendLookup
    {
        /// <summary>
        /// Finds the legend package by its stereotype, else by its GUID (then giving it the
        /// stereotype when asked).
        /// </summary>
        internal static LookupResult FindLegendPackage(string sPackageGUID, string sPackageStereotype, bool bTrySetStereotypeIfNotSet)
        {
            return (LookupResult)DiagramConversion.PackageStereotypeTool.FindOrAssignPackage(sPackageGUID, sPackageStereotype, bTrySetStereotypeIfNotSet);
        }
    }
}
