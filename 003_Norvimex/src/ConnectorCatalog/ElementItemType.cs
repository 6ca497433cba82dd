/*
 * Wraps an element type and its bare stereotype as an item of the element category. It can be
 * built from an EA.Element, from that element's parent, or from a "Type/Stereotype" string that
 * the base class parses through the override at the end. The factories return null when the
 * resulting type is unknown, and the Matches methods compare a live element's type and stereotype
 * with the stored pair.
 */
using System;
using System.Linq;

using Norvimex.ModelingLanguage;
using DiagramConversion;

namespace ConnectorCatalog
{
    /// <summary>
    /// Element-category item type. The static factories return null rather than build an instance
    /// whose element type is not in KnownElementTypes.
    /// </summary>
    class ElementItemType : ModelingItemType
    {
        internal static ElementItemType FromElement(EA.Element element)
        {
            if (!DiagramConversion.ElementHelper.KnownElementTypes.Contains(element.Type))
                return null;
            return new ElementItemType(element);
        }
        /// <summary>
        /// Parses first and checks afterwards, because the base constructor ignores whether parsing
        /// succeeded. The exact-case Contains check on ItemType rejects unknown types, including a
        /// two-part string whose type differs from the list only in case.
        /// </summary>
        internal static ElementItemType TryFromCombinedString(string sTypeAndOrStereotype, bool bIsFriendlyName = false)
        {
            ElementItemType newModelingElementType = new ElementItemType(sTypeAndOrStereotype, bIsFriendlyName);
            if (!DiagramConversion.ElementHelper.KnownElementTypes.Contains(newModelingElementType.ItemType)) return null;
            return newModelingElementType;
        }
        internal ElementItemType(EA.Element element)
        {
            ItemCategory = ModelingCategory.Element;
            ItemType = element.Type;
            ItemStereotype = element.Stereotype;
            // Unlike the string constructors, the qualified stereotype is taken from the element
            // itself rather than built from the bare stereotype.
            _itemFQStereotype = DiagramConversion.ElementHelper.GetFullyQualifiedName(element);
        }
        internal ElementItemType(string sType, string sStereotype) : base(ModelingCategory.Element, sType, sStereotype) { }
        internal static ElementItemType FromRelatedElement(EA.Element element)
        {
            // Builds the item from the parent element's type and stereotype, not from the element
            // passed in, and gives null when there is no parent.
            EA.Element newElement = DiagramConversion.ElementHelper.GetParentElement(element);
            if (newElement == null) return null;
            return new ElementItemType(newElement);
        }
        internal ElementItemType(string sTypeAndOrStereotype, bool bIsFriendlyName = false) : base(ModelingCategory.Element, sTypeAndOrStereotype, bIsFriendlyName) { }
        internal override bool IsNorvimexStereotype()
        {
            return !string.IsNullOrEmpty(ElementTypeMappings2.Instance.GetValueByKey(ItemStereotype));
        }
        internal bool MatchesElement(EA.Element element)
        {
            // A FriendlyName of "Any" matches every element. Otherwise type and bare stereotype
            // must both match exactly and case-sensitively.
            return FriendlyName == "Any" || (element.Type.Equals(this.ItemType) && element.Stereotype.Equals(this.ItemStereotype));
        }
        internal bool MatchesElementId(int iElementId)
        {
            if (iElementId == 0)
                return false;
            EA.Element element = null;
            try
            {
                // A failed lookup is swallowed and treated as no element, so an unknown id gives
                // false. There is no "Any" wildcard here.
                element = DiagramConversion.RepositoryManager.Instance.Repository.GetElementByID(iElementId);
            }
            catch { }
            return (element != null && element.Type.Equals(this.ItemType) && element.Stereotype.Equals(this.ItemStereotype));
        }
        internal static string CombinedTypeOf(EA.Element element)
        {
            // Goes through the string constructor, so the stereotype is reduced to its bare name
            // before being joined with '/'.
            return ((new ElementItemType(element.Type, element.Stereotype)).TypeAndStereotypeAsCombinedString);
        }
        protected override bool GetTypeAndStereotypeFromStringArray(string[] asTypeAndOrStereotype, out string sType, out string sStereotype)
        {
            // With two or more parts, the first two are type and stereotype and any further parts
            // are ignored. The outs are set even when the case-insensitive type check fails.
            if (asTypeAndOrStereotype.Length > 1)
            {
                sType = asTypeAndOrStereotype[0];
                sStereotype = asTypeAndOrStereotype[1];
                return DiagramConversion.ElementHelper.KnownElementTypes.Any(s => s.Equals(asTypeAndOrStereotype[0], StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                sStereotype = asTypeAndOrStereotype[0];
                // A single part is read as a stereotype and mapped to its type. Failing that, it
                // is taken as a type name, so "foo" becomes a listed "Foo" with an empty
                // stereotype, and the result is false if no such type is listed.
                sType = ElementTypeMappings2.Instance.GetValueByKey(sStereotype);
                if (string.IsNullOrEmpty(sType))
                {
                    int iIndex = Array.FindIndex(ElementHelper.KnownElementTypes, s => s.Equals(asTypeAndOrStereotype[0], StringComparison.OrdinalIgnoreCase));
                    if (iIndex == -1) return false;
                    sType = ElementHelper.KnownElementTypes[iIndex];
                    sStereotype = "";
                }
            }
            return true;
        }
    }
}
