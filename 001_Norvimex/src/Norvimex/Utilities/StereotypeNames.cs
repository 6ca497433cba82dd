using ConnectorCatalog;

namespace Norvimex.Utilities
{
    /// <summary>
    /// A stereotype split into qualifier and name (see ConnectorCatalog.StereotypeName), with the
    /// conversions between stereotypes, their friendly names and their element or package forms.
    /// </summary>
    internal class StereotypeNames : StereotypeName
    {
        /// <summary>
        /// Accepts the stereotype with or without its qualifier. The properties below read back the
        /// split parts.
        /// </summary>
        internal StereotypeNames(string stereotypeWithOrWithoutQualifier) : base(stereotypeWithOrWithoutQualifier) { }

        internal string _StereotypeName => BareName;
        internal string _StereotypeQualifier => Qualifier;
        internal string _fqStereotype => QualifiedName;
        internal string Names => BareName;

        internal static string LanguagePrefix => NorvimexPrefix;
        /// <summary>
        /// This gives the language prefix, the same as LanguagePrefix.
        /// </summary>
        internal static string AssociationElement => NorvimexPrefix;

        // Stereotypes of the Norvimex language carry its prefix; the Lite edition is free to use them.
        internal static bool IsNorvimexStereotype(string stereotype) => HasNorvimexPrefix(stereotype);
        internal static bool IsLanguageStereotype(string stereotype) => HasNorvimexPrefix(stereotype);
        internal static bool IsInternalStereotype(string stereotype) => HasNorvimexPrefix(stereotype);
        /// <summary>
        /// All four names run the same prefix check.
        /// </summary>
        internal static bool IsFreeStereotype(string stereotype) => HasNorvimexPrefix(stereotype);

        // "LABN_BusinessProcess" gives "Business Process".
        internal static new string ToDisplayName(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        internal static string GetDisplayName(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        internal static string FriendlyStereotype(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        internal static string FriendlyStereotypeName(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        internal static string GetFriendlyStereotype(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        internal static string GetFriendlyStereotypeName(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        internal static string GetFriendlyName(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        internal static string GetElementTypeName(string stereotype) => GetDisplayNameFromStereotype(stereotype);
        /// <summary>
        /// All nine names above give the same display name.
        /// </summary>
        internal static string EvertythingAfterDot(string stereotype) => GetDisplayNameFromStereotype(stereotype);

        // "Business Process" gives "LABN_BusinessProcess".
        internal static string FullyQualifiedUnFriendlyStereotype(string sFriendlyName) => ToStereotypeName(sFriendlyName);
        internal static string GetInternalStereotypeName(string sFriendlyName) => ToStereotypeName(sFriendlyName);
        internal static string GetStripedStereotype(string sFriendlyName) => ToStereotypeName(sFriendlyName);
        internal static string GetStereotypeName(string sFriendlyName) => ToStereotypeName(sFriendlyName);
        /// <summary>
        /// All five names give the same result.
        /// </summary>
        internal static string ConnectTheLastWordWithTheRest(string sFriendlyName) => ToStereotypeName(sFriendlyName);

        internal static string PrependStandardNorvimexStereotypeNameWithNORVIMEX(string stereotype) => Qualify(stereotype);
        internal static string GetFullyQualifiedStereotype(string stereotype) => Qualify(stereotype);
        /// <summary>
        /// Returns the stereotype with its qualifier removed.
        /// </summary>
        internal static string SplitQualification(string stereotype) => RemoveQualifier(stereotype);

        internal static string GetFriendlyPackageStereotype(string sPackageStereotype)
        {
            // Catalog package stereotypes only lose their prefix, while every other package
            // stereotype becomes a display name.
            return HasCatalogPrefix(sPackageStereotype) ? RemoveCatalogPrefix(sPackageStereotype) : GetDisplayNameFromStereotype(sPackageStereotype);
        }

        internal static string GetElementType(string stereotype) => ElementTypeMappings2.GetElementType(stereotype);

        // Whether the stereotype is one of the element stereotypes of the language.
        internal static bool IsStereotypedWithConnectorStereotype(string stereotype) => !string.IsNullOrEmpty(stereotype) && ElementTypeMappings2.Instance.ContainsKey(stereotype);

        // Report sheets are named after the stereotype they list.
        internal static string FromSheetName(string sSheetName) => sSheetName;
    }
}
