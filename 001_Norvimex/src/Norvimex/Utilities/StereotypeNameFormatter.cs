namespace Norvimex.Utilities
{
    /// <summary>
    /// Element stereotypes and the stereotypes of the packages that hold such elements
    /// ("LABN_Individual" and "LNCAT_Individual").
    /// </summary>
    internal class StereotypeNameFormatter : ConnectorCatalog.StereotypeNameConverter
    {
        internal static string GetStereotypeName(string sElementStereotype) => ToElementTypeName(sElementStereotype);
        internal static string GetDesignPackageStereotype(string sElementStereotype) => ToElementTypeName(sElementStereotype);
        internal static string StripStereotype(string sPackageStereotype) => ToPackageStereotype(sPackageStereotype);
        internal static string ToElementStereotypeName(string sPackageStereotype) => ToPackageStereotype(sPackageStereotype);
    }
}
