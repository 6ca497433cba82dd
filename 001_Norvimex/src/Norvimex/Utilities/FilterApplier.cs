using System.Collections.Generic;
using ConnectorCatalog;

namespace Norvimex.Utilities
{
    /// <summary>
    /// The stereotype sets of the language and template package (see
    /// ConnectorCatalog.StereotypeCatalog), and the synchronisation of elements with the
    /// properties their stereotype defines.
    /// </summary>
    internal class FilterApplier : StereotypeCatalog
    {
        /// <summary>
        /// Same order as StereotypeCatalog.StereotypeSource.
        /// </summary>
        internal enum StereotypeSet
        {
            NorvimexLanguageStereotypes,
            TemplatePackage,
            NorvimexLanguageStereotypesAndTemplatePackage,
            NorvimexLanguageStereotypesOutOfSync,
            CustomizedStereotypesOutOfSync,
        }

        internal static List<string> GetStereotypes(StereotypeSet set, bool bIncludeConfigurationStereotypes) => GetStereotypesForSource((StereotypeSource)set, bIncludeConfigurationStereotypes);
        internal static List<string> GetStereotypesFromModel(StereotypeSet set, bool bIncludeConfigurationStereotypes) => GetStereotypesForSource((StereotypeSource)set, bIncludeConfigurationStereotypes);

        // Report sheets are named after the stereotype they list.
        internal static string[] GetReportSheetNames(bool bIncludeConfigurationStereotypes) => GetNorvimexStereotypes(bIncludeConfigurationStereotypes).ToArray();

        // A custom property is kept on the stereotype's template element, made here when missing.
        internal static bool ApplyForStereotype(string stereotype) => IsStereotypeDefined(stereotype);

        internal static bool ApplyFilter(string stereotype, bool bNorvimexDefinedProperties, bool bPropertyGroups, bool bDefaultDiagramType, bool bFromTemplatePackage, EA.Element singleElement)
            => SynchronizeStereotype(stereotype, bNorvimexDefinedProperties, bPropertyGroups, bDefaultDiagramType, bFromTemplatePackage, singleElement);

        internal static bool GetNorvimexModel_AddMissingTVsToSelectedStereotypesOfTheseElements(string stereotype, bool bNorvimexDefinedProperties, bool bPropertyGroups, bool bDefaultDiagramType, bool bFromTemplatePackage, EA.Element singleElement)
            => SynchronizeStereotype(stereotype, bNorvimexDefinedProperties, bPropertyGroups, bDefaultDiagramType, bFromTemplatePackage, singleElement);
    }
}
