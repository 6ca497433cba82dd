/*
 * Base for language metamodel items whose identity is their short comma-delimited text: equality
 * compares that text and the hash code is derived from it. Subclasses supply that text together
 * with the type and stereotype strings.
 */
using System;

namespace Norvimex.ModelingLanguage
{
    abstract class LanguageMetamodelItem
    {
        protected DiagramConversion.RepositoryManager eaRepo;
        protected string asShortCommaDelimitedString;

        protected int hashCode;
        protected bool hashCodeIsSet;

        internal LanguageMetamodelItem()
        {
            eaRepo = DiagramConversion.RepositoryManager.Instance;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the stereotype string is shorter than five
        /// characters.
        /// </summary>
        internal string FriendlyName
        {
            get
            {
                return StereotypeString.Substring(5); // removes the 5-character stereotype prefix
            }
        }

        internal abstract string AsShortCommaDelimitedString();

        /// <summary>
        /// The hash is computed once and cached, so the short string must not change after the item
        /// is first hashed, for example while it sits in a dictionary or hash set.
        /// </summary>
        public override int GetHashCode()
        {
            if (!hashCodeIsSet)
            {
                var s = AsShortCommaDelimitedString();
                hashCode = s.GetHashCode();
                hashCodeIsSet = true;
            }

            return hashCode;
        }

        /// <summary>
        /// Compares both items' short strings ordinally and case-sensitively; null or any object
        /// that is not a LanguageMetamodelItem is unequal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            LanguageMetamodelItem i = (obj as LanguageMetamodelItem);
            if (i == null) return false;

            return AsShortCommaDelimitedString().Equals(i.AsShortCommaDelimitedString());
        }

        internal abstract string TypeString { get; }

        internal abstract string StereotypeString { get; }

    }
}
