/*
 * Base for modeling items that pair a category with a type and a stereotype, given either as
 * separate values or as one "type/stereotype" string. Stereotypes are normalized through
 * StereotypeNames, which supplies both a short name and a fully qualified name. The fully
 * qualified name is cached in _itemFQStereotype and rebuilt lazily when it is empty. Derived
 * classes decide how split fragments map to a type and a stereotype, and what counts as a Norvimex
 * stereotype. Equality compares the category, the type and the fully qualified stereotype.
 */
using Norvimex.Utilities;
namespace Norvimex.ModelingLanguage
{
    /// <summary>
    /// 
    /// ========================================
    /// = Purpose
    /// =-------
    /// = 
    /// = Abstract class to derive ElementType and ConnectorType from.
    /// ========================================
    ///   
    abstract class ModelingItemType
    {
        internal enum ModelingCategory { Undefined, Element, Connector, Diagram };

        /// <summary>
        /// Used both to split and to join; for example, type "Class" and stereotype "X" combine to
        /// "Class/X".
        /// </summary>
        internal const char TYPE_STEREOTYPE_SEPARATOR = '/';

        internal ModelingCategory ItemCategory;
        internal string ItemType;
        internal string ItemStereotype;

        /// <summary>
        /// Starts as "" so that ItemFQStereotype computes and caches a value on first read when no
        /// constructor has set it.
        /// </summary>
        protected string _itemFQStereotype = "";

        #region basic
        protected ModelingItemType()
        {
        }
        #endregion
        #region Constructors
        protected ModelingItemType(ModelingCategory aCategory, string sType, string sStereotype)
        {
            ItemCategory = aCategory;
            // A null type becomes "", so the emptiness checks below see one value for "no type".
            ItemType = string.IsNullOrEmpty(sType) ? "" : sType;
            StereotypeNames aStereotype = new StereotypeNames(sStereotype);
            ItemStereotype = aStereotype._StereotypeName;
            _itemFQStereotype = aStereotype._fqStereotype;
        }
        protected ModelingItemType(ModelingCategory category, string sTypeAndOrStereotype, bool bIsFriendlyName = false)
        {
            ItemCategory = category;

            // Friendly names are converted to the unfriendly fully qualified form first, so the
            // split below always works on stored names.
            if (bIsFriendlyName)
            {
                sTypeAndOrStereotype = StereotypeNames.FullyQualifiedUnFriendlyStereotype(sTypeAndOrStereotype);
            }

            // The bool result is ignored; both outputs are set to "" before parsing, so a failed
            // parse leaves an empty type and stereotype.
            GetTypeAndStereotypeFromCombinedString(sTypeAndOrStereotype, out string sElementType, out string sElementStereotype);

            ItemType = string.IsNullOrEmpty(sElementType) ? "" : sElementType;
            StereotypeNames aStereotype = new StereotypeNames(sElementStereotype);
            ItemStereotype = aStereotype._StereotypeName;
            _itemFQStereotype = aStereotype._fqStereotype;
        }
        #endregion

        internal virtual string ItemTypeInDatabase => ItemType;
        
        /// <summary>
        /// Prefers the stereotype and falls back to the type when the stereotype is empty.
        /// </summary>
        internal string StereotypeOrType => !string.IsNullOrEmpty(ItemStereotype) ? ItemStereotype : ItemType;
        internal string ItemFQStereotype
        {
            get
            {
                if (!string.IsNullOrEmpty(_itemFQStereotype))
                {
                    return _itemFQStereotype;
                }
                // The assignment expression both caches the computed name and returns it, so later
                // reads skip the computation.
                return _itemFQStereotype = StereotypeNames.PrependStandardNorvimexStereotypeNameWithNORVIMEX(ItemStereotype);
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
                // Reparses the fully qualified stereotype on every read; the qualifier is not
                // cached.
                StereotypeNames aStereotype = new StereotypeNames(ItemFQStereotype);
                return aStereotype._StereotypeQualifier;
            }
        }
        internal virtual string FriendlyName
        {
            get
            {
                return string.IsNullOrEmpty(ItemStereotype) ? ItemType : StereotypeNames.FriendlyStereotypeName(ItemStereotype);
            }
        }
        internal string TypeAndStereotypeAsCombinedString
        {
            get
            {
                // Four cases: both empty gives "", only one set gives that value alone, and both
                // set gives "Class/X" for type "Class" and stereotype "X".
                if (string.IsNullOrEmpty(ItemType) && string.IsNullOrEmpty(ItemStereotype))
                {
                    return "";
                }
                if (string.IsNullOrEmpty(ItemType))
                {
                    return ItemStereotype;
                }
                if (string.IsNullOrEmpty(ItemStereotype))
                {
                    return ItemType;
                }
                return ItemType + TYPE_STEREOTYPE_SEPARATOR + ItemStereotype;
            }
        }
        internal string TypeAndFQStereotypeAsCombinedString
        {
            get
            {
                // The emptiness tests use the short ItemStereotype, but the returned text uses the
                // fully qualified form, which may be computed lazily here.
                if (string.IsNullOrEmpty(ItemType) && string.IsNullOrEmpty(ItemStereotype))
                {
                    return "";
                }
                if (string.IsNullOrEmpty(ItemType))
                {
                    return ItemFQStereotype;
                }
                if (string.IsNullOrEmpty(ItemStereotype))
                {
                    return ItemType;
                }
                return ItemType + TYPE_STEREOTYPE_SEPARATOR + ItemFQStereotype;
            }
        }

        /// <summary>
        /// This overload takes a ModelingItemType parameter and does not override object.Equals, so
        /// it runs only when called with that static type; hashing is unchanged.
        /// </summary>
        internal bool Equals(ModelingItemType otherModelingItemType)
        {
            // If parameter is null return false.
            if (otherModelingItemType == null) return false;

            // Return true if the fields match.
            return (ItemCategory == otherModelingItemType.ItemCategory)
              && (ItemType == otherModelingItemType.ItemType)
              && (ItemFQStereotype == otherModelingItemType.ItemFQStereotype);
        }

        internal bool GetTypeAndStereotypeFromCombinedString(string sTypeAndOrStereotype, out string sType, out string sStereotype)
        {
            sType = "";
            sStereotype = "";
            // Trims before splitting, so surrounding spaces never reach the type or stereotype; a
            // null argument throws here.
            sTypeAndOrStereotype = sTypeAndOrStereotype.Trim();

            string[] asTypeAndOrStereotype = sTypeAndOrStereotype.Split(TYPE_STEREOTYPE_SEPARATOR);

            if (asTypeAndOrStereotype.Length == 0)
            {
                return false;
            }

            return GetTypeAndStereotypeFromStringArray(asTypeAndOrStereotype, out sType, out sStereotype);
        }

        /// <summary>
        /// Derived classes decide which fragments are the type and which is the stereotype, and
        /// whether a single fragment counts as either.
        /// </summary>
        protected abstract bool GetTypeAndStereotypeFromStringArray(string[] asTypeAndOrStereotype, out string sType, out string sStereotype);

        internal virtual bool SetStereotypeComboBoxIndex(System.Windows.Forms.ComboBox comboBox, int iDefaultIndex = -1)
        {
            // Items whose qualifier is not the standard "LABN" clear the selection and report
            // false instead of matching by name.
            if (StereotypeQualifier != LanguageConstants.StandardStereotypeQualifier)
            {
                comboBox.SelectedIndex = -1;
                return false;
            }

            // FindStringExact matches the whole item text without regard to case and returns -1
            // when nothing matches.
            int iResultIndex = comboBox.FindStringExact(FriendlyName);

            if (iResultIndex == -1)
            {
                // With the default of -1 a miss clears the selection; callers can pass another
                // index to fall back to.
                comboBox.SelectedIndex = iDefaultIndex;
                return false;
            }
            else
            {
                comboBox.SelectedIndex = iResultIndex;
                return true;
            }
        }

        internal abstract bool IsNorvimexStereotype();
    }
}
