using System.Linq;

namespace Norvimex.Utilities
{
    /// <summary>
    /// The type and stereotype of an element (see ConnectorCatalog.ElementItemType). The factories
    /// return null for element types the language does not support.
    /// </summary>
    internal class ModelingItemType2 : ConnectorCatalog.ElementItemType
    {
        internal ModelingItemType2(EA.Element element) : base(element) { }
        internal ModelingItemType2(string sType, string sStereotype) : base(sType, sStereotype) { }
        internal ModelingItemType2(string sTypeAndOrStereotype, bool bIsFriendlyName) : base(sTypeAndOrStereotype, bIsFriendlyName) { }

        internal static new ModelingItemType2 FromElement(EA.Element element)
        {
            // The check comes before construction, so an element of an unknown type never reaches
            // the base constructor and the caller gets null.
            if (!DiagramConversion.ElementHelper.KnownElementTypes.Contains(element.Type)) return null;
            return new ModelingItemType2(element);
        }

        internal static ModelingItemType2 CreateFromElement(EA.Element element) => FromElement(element);

        internal static ModelingItemType2 FromFriendlyName(string sFriendlyName, bool bIsFriendlyName)
        {
            ModelingItemType2 itemType = new ModelingItemType2(sFriendlyName, bIsFriendlyName);
            // Here the check comes after construction, because the type is known only once the
            // text has been parsed.
            if (!DiagramConversion.ElementHelper.KnownElementTypes.Contains(itemType.ItemType)) return null;
            return itemType;
        }

        internal static ModelingItemType2 GetFullyDefinedModelingTypeFromModelingTypeAndStereotypeString(string sTypeAndOrStereotype, bool bIsFriendlyName) => FromFriendlyName(sTypeAndOrStereotype, bIsFriendlyName);

        // "Type/Stereotype" key of the element.
        internal static string GetTypeAndStereotypeKey(EA.Element element) => CombinedTypeOf(element);
        /// <summary>
        /// This gives the same combined key as GetTypeAndStereotypeKey above.
        /// </summary>
        internal static string GetStereotype(EA.Element element) => CombinedTypeOf(element);

        internal bool Matches(EA.Element element) => MatchesElement(element);
    }
}
