/*
 * Base for a typed, stereotyped modeling item that keeps a category, a type and a bare stereotype,
 * plus a lazily computed qualified stereotype. Constructors take either a separate type and
 * stereotype or one string joined by '/'. That string is trimmed, split and handed to the
 * subclass's GetTypeAndStereotypeFromStringArray, and the combined-string properties write the
 * same format back.
 */
using System.Windows.Forms;

using ConnectorCatalog;

namespace Norvimex.ModelingLanguage
{
    abstract class ModelingItemType
    {
        internal enum ItemCategoryKind { Undefined, Element, Connector, Diagram }

        internal const char TYPE_STEREOTYPE_SEPARATOR = '/';

        /// <summary>
        /// Cached qualified stereotype; when it is empty, ItemFQStereotype computes it from
        /// ItemStereotype on the next read.
        /// </summary>
        protected string _itemFQStereotype = "";

        internal ItemCategoryKind ItemCategory;
        internal string ItemType, ItemStereotype;

        internal abstract bool IsNorvimexStereotype();
        protected abstract bool GetTypeAndStereotypeFromStringArray(string[] asTypeAndOrStereotype, out string sType, 
            out string sStereotype);
        protected ModelingItemType()
        { }
        protected ModelingItemType(ItemCategoryKind aCategory, string sType, string sStereotype)
        {
            ItemCategory = aCategory;
            ItemType = (string.IsNullOrEmpty(sType) ? "" : sType);
            // StereotypeName splits a possibly qualified stereotype into the bare name kept in
            // ItemStereotype and the qualified form cached here.
            StereotypeName stereotypeInfo = new StereotypeName(sStereotype);
            ItemStereotype = stereotypeInfo.BareName;
            _itemFQStereotype = stereotypeInfo.QualifiedName;
        }
        protected ModelingItemType(ItemCategoryKind category, string sTypeAndOrStereotype, bool bIsFriendlyName = false)
        {
            ItemCategory = category;
            if (bIsFriendlyName)
                sTypeAndOrStereotype = StereotypeName.ToStereotypeName(sTypeAndOrStereotype);
            string sItemType, sItemStereotype;
            // Calls the subclass override from the base constructor, before any derived
            // constructor body runs. Its bool result is ignored, so an unparsable string still
            // produces an instance.
            GetTypeAndStereotypeFromCombinedString(sTypeAndOrStereotype, out sItemType, out sItemStereotype);
            ItemType = string.IsNullOrEmpty(sItemType) ? "" : sItemType;
            StereotypeName stereotypeInfo = new StereotypeName(sItemStereotype);
            ItemStereotype = stereotypeInfo.BareName;
            _itemFQStereotype = stereotypeInfo.QualifiedName;
        }
        internal virtual string ItemTypeInDatabase { get { return ItemType; } }

        internal string StereotypeOrType
        {
            get
            {
                if (!string.IsNullOrEmpty(ItemStereotype)) return ItemStereotype;
                return ItemType;
            }
        }
        internal string ItemFQStereotype
        {
            get
            {
                if (!string.IsNullOrEmpty(_itemFQStereotype)) return _itemFQStereotype;
                // Assigns while returning, so qualification happens only once; the setter replaces
                // the cached value.
                return _itemFQStereotype = StereotypeName.Qualify(ItemStereotype);
            }
            set
            {
                _itemFQStereotype = value;
            }
        }
        internal string StereotypeQualifier
        {
            get
            {
                StereotypeName stereotypeInfo = new StereotypeName(ItemFQStereotype);
                return stereotypeInfo.Qualifier;
            }
        }
        internal virtual string FriendlyName
        {
            get
            {
                if (string.IsNullOrEmpty(ItemStereotype)) return ItemType;
                return StereotypeName.GetDisplayNameFromStereotype(ItemStereotype);
            }
        }
        internal string TypeAndStereotypeAsCombinedString
        {
            get
            {
                if (string.IsNullOrEmpty(ItemType) && string.IsNullOrEmpty(ItemStereotype)) return "";
                if (string.IsNullOrEmpty(ItemType)) return ItemStereotype;
                if (string.IsNullOrEmpty(ItemStereotype)) return ItemType;
                // For example, type T and stereotype S give "T/S". With only one of them set, the
                // lone value is returned, and the single-part parser later reads it as a
                // stereotype first.
                return ItemType + TYPE_STEREOTYPE_SEPARATOR + ItemStereotype;
            }
        }
        internal string TypeAndFQStereotypeAsCombinedString
        {
            get
            {
                if (string.IsNullOrEmpty(ItemType) && string.IsNullOrEmpty(ItemStereotype)) return "";
                if (string.IsNullOrEmpty(ItemType)) return ItemFQStereotype;
                if (string.IsNullOrEmpty(ItemStereotype)) return ItemType;
                return ItemType + TYPE_STEREOTYPE_SEPARATOR + ItemFQStereotype;
            }
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals, so collections still compare by
        /// reference. Stereotypes are compared in qualified form, so equal bare names with
        /// different qualifiers count as different.
        /// </summary>
        internal bool Equals(ModelingItemType otherModelingItemType)
        {
            if (otherModelingItemType == null) return false;
            return ((ItemCategory == otherModelingItemType.ItemCategory) && (ItemType == otherModelingItemType.ItemType) &&
                (ItemFQStereotype == otherModelingItemType.ItemFQStereotype));
        }

        internal bool GetTypeAndStereotypeFromCombinedString(string sTypeAndOrStereotype, out string sType, out string sStereotype)
        {
            sType = "";
            sStereotype = "";
            // The input must not be null, since Trim is called on it.
            sTypeAndOrStereotype = sTypeAndOrStereotype.Trim();
            string[] sArray = sTypeAndOrStereotype.Split(TYPE_STEREOTYPE_SEPARATOR);
            if (sArray.Length == 0) return false;
            return GetTypeAndStereotypeFromStringArray(sArray, out sType, out sStereotype);
        }

        internal virtual bool SetStereotypeComboBoxIndex(ComboBox comboBox, int iDefaultIndex = -1)
        {
            // Only items whose qualifier is "LABN" can be selected; any other qualifier clears the
            // selection. Otherwise the exact FriendlyName is looked up, and iDefaultIndex is used
            // when it is absent.
            if (StereotypeQualifier != "LABN")
            {
                comboBox.SelectedIndex = -1;
                return false;
            }
            int iIndex = comboBox.FindStringExact(FriendlyName);
            if (iIndex == -1)
            {
                comboBox.SelectedIndex = iDefaultIndex;
                return false;
            }
            comboBox.SelectedIndex = iIndex;
            return true;
        }
    }
}
