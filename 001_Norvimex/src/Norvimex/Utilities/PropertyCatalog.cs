using System.Collections.Generic;

namespace Norvimex.Utilities
{
    /// <summary>
    /// The properties (tagged values) of element stereotypes (see
    /// ConnectorCatalog.StereotypePropertyHelper).
    /// </summary>
    internal class PropertyCatalog : ConnectorCatalog.StereotypePropertyHelper
    {
        /// <summary>
        /// The three flags pick which groups of properties are listed, and sUserInput narrows the
        /// names further. The two methods below take the same arguments and give the same result.
        /// </summary>
        internal static List<string> GetPropertyNames(string stereotype, bool bNorvimexLanguageProperties, bool bTemplateElementProperties, bool bOtherProperties, string sUserInput)
            => GetFilteredPropertyNames(stereotype, bNorvimexLanguageProperties, bTemplateElementProperties, bOtherProperties, sUserInput);
        internal static List<string> GetStereotypePropertyNames(string stereotype, bool bNorvimexLanguageProperties, bool bTemplateElementProperties, bool bOtherProperties, string sUserInput)
            => GetFilteredPropertyNames(stereotype, bNorvimexLanguageProperties, bTemplateElementProperties, bOtherProperties, sUserInput);
        internal static List<string> LookupTaggedValuesForStereotype(string stereotype, bool bNorvimexLanguageProperties, bool bTemplateElementProperties, bool bOtherProperties, string sUserInput)
            => GetFilteredPropertyNames(stereotype, bNorvimexLanguageProperties, bTemplateElementProperties, bOtherProperties, sUserInput);

        /// <summary>
        /// The cast needs FilterApplier.StereotypeSet and StereotypeCatalog.StereotypeSource to
        /// keep the same numeric value for each member.
        /// </summary>
        internal static List<string> GetTaggedValuesIncludedInNorvimexMdg(string stereotype, FilterApplier.StereotypeSet set)
            => GetStereotypeProperties(stereotype, (ConnectorCatalog.StereotypeCatalog.StereotypeSource)set);

        /// <summary>
        /// This acts on every element with that stereotype, not on a single element.
        /// </summary>
        internal static bool DeletePropertyFromAllElementsWithThisStereotype(string stereotype, string sPropertyName) => RemoveProperty(stereotype, sPropertyName);

        // Names that are SQL or expression keywords cannot be property names.
        internal static bool IsVerb(string sPropertyName, bool bShowError) => IsReservedPropertyName(sPropertyName, bShowError);
        /// <summary>
        /// This runs the same check as IsVerb. bShowError is passed through unchanged.
        /// </summary>
        internal static bool PropertyExists(string sPropertyName, bool bShowError) => IsReservedPropertyName(sPropertyName, bShowError);

        // Renames the property in the property sources and calculation rules too.
        internal static bool UpdatePropertyReferences(string sExistingPropertyName, string sNewPropertyName) => RenameGlobalProperty(sExistingPropertyName, sNewPropertyName);
    }
}
