/*
 * Splits stereotype names into qualifier and bare name and converts between the forms the model
 * uses: qualified names such as LABN::Actor, prefixed names such as LABN_Actor, display names, and
 * catalog names starting with LNCAT_. An instance parses one name in its constructor and is
 * read-only afterwards. The static helpers work on plain strings and share DefaultQualifier and
 * the fixed prefixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConnectorCatalog
{
    class StereotypeName
    {
        private string qualifiedName;
        private string qualifier;
        private string bareName;

        /// <summary>
        /// Static and writable, so a change affects every later parse and every call to Qualify.
        /// </summary>
        internal static string DefaultQualifier = "LABN";

        internal string QualifiedName
        {
            get { return qualifiedName; }
        }

        internal string Qualifier
        {
            get { return qualifier; }
        }

        internal string BareName
        {
            get { return bareName; }
        }

        /// <summary>
        /// Input is trimmed; null or blank gives three empty strings. Without "::" the default
        /// qualifier is added, so "Actor" gives qualifier "LABN" and qualified name "LABN::Actor".
        /// Only the first "::" splits: "A::B::C" gives qualifier "A" and bare name "B::C", and
        /// "A::" gives an empty bare name.
        /// </summary>
        internal StereotypeName(string stereotypeWithOrWithoutQualifier)
        {
            if (stereotypeWithOrWithoutQualifier == null)
                stereotypeWithOrWithoutQualifier = "";

            stereotypeWithOrWithoutQualifier = stereotypeWithOrWithoutQualifier.Trim();
            if (stereotypeWithOrWithoutQualifier == "")
            {
                bareName = "";
                qualifiedName = "";
                qualifier = "";
                return;
            }

            int posDoubleColon = stereotypeWithOrWithoutQualifier.IndexOf("::");
            if (posDoubleColon == -1)
            {
                bareName = stereotypeWithOrWithoutQualifier;
                qualifiedName = DefaultQualifier + "::" + bareName;
                qualifier = DefaultQualifier;
                return;
            }

            int iGotQualifier = posDoubleColon + 2;
            int iLenStereotype = stereotypeWithOrWithoutQualifier.Length;

            qualifiedName = stereotypeWithOrWithoutQualifier;
            qualifier = stereotypeWithOrWithoutQualifier.Substring(0, (iGotQualifier - 2));
            bareName = stereotypeWithOrWithoutQualifier.Substring(iGotQualifier,
                                                                      (iLenStereotype - iGotQualifier));
        }

        internal bool IsUnqualified()
        {
            return (string.IsNullOrEmpty(BareName));
        }

        internal static string NorvimexPrefix
        {
            get { return "LABN_"; }
        }

        internal static string NorvimexDisplayPrefix
        {
            get { return "Norvimex - "; }
        }

        internal static string ToPrefixedName(string stereotypeWithoutPrefix)
        {
            return NorvimexPrefix + stereotypeWithoutPrefix;
        }

        internal static string ToDisplayName(string stereotypeWithoutPrefix)
        {
            return NorvimexDisplayPrefix + stereotypeWithoutPrefix;
        }

        /// <summary>
        /// Removes the first five characters without checking them, so call it only after
        /// HasNorvimexPrefix; a shorter string throws.
        /// </summary>
        internal static string RemovePrefix(string stereotype)
        {
            return stereotype.Remove(0, NorvimexPrefix.Length);
        }

        internal static bool HasNorvimexPrefix(string stereotype)
        {
            return ((!string.IsNullOrEmpty(stereotype)) && (stereotype.StartsWith(NorvimexPrefix)));
        }

        internal static string RemoveQualifier(string stereotype)
        {
            // Returns the stereotype name, without the qualifier prefix
            int posDoubleColon = stereotype.IndexOf("::");
            // Example: "LABN::Actor" gives "Actor", while "Actor::" is returned whole because
            // nothing follows the colons.
            if ((posDoubleColon == -1)
               || ((posDoubleColon + 2) >= stereotype.Length))
            {
                return stereotype;
            }
            return stereotype.Substring(posDoubleColon + 2);
        }

        internal static string StripLeadingSegment(string stereotype)
        {
            // Returns the stereotype name, without the "LABN_" prefix
            int posUnderscore = stereotype.IndexOf("_");
            // Cuts up to the first underscore whatever the prefix, so "LNCAT_Server" gives
            // "Server". At least two characters must follow the underscore, so "X_a" comes back
            // unchanged.
            if ((posUnderscore == -1)
               || ((posUnderscore + 2) >= stereotype.Length))
            {
                return stereotype;
            }
            return stereotype.Substring(posUnderscore + 1);
        }

        internal static string SubstringAfterDelimiter(string s, string sDelimiter)
        {
            // extracts the bit of the string after the delimiter
            int pos = s.IndexOf(sDelimiter);
            // Only the first delimiter counts: "a-b-c" with "-" gives "b-c". Without the delimiter
            // the input is returned as is.
            if (pos != -1)
            {
                int pos2 = pos + sDelimiter.Length;
                string sNew = s.Substring(pos2);
                return sNew;
            }
            return s;
        }

        internal static string Qualify(string stereotype)
        {
            // Null or empty gives "", and a name that already holds "::" is kept. Otherwise
            // "Actor" becomes "LABN::Actor".
            if (string.IsNullOrEmpty(stereotype)) return "";
            if (stereotype.Contains("::")) return stereotype;
            return DefaultQualifier + "::" + stereotype;
        }

        internal static string GetDisplayNameFromStereotype(string stereotype)
        {
            // Given the name of a stereotype with the prefix "LABN_", the method returns a string
            // containing a reformatted version of the name
            if (string.IsNullOrEmpty(stereotype)) return stereotype;

            // The leading segment is cut at the first underscore before the rest is passed to
            // SpaceCamelCase.
            return Norvimex.Reporting.TextHelper.SpaceCamelCase(StripLeadingSegment(stereotype));
        }

        internal static string ToStereotypeName(string sFriendlyStereotypeName)
        {
            // Adds the prefix "LABN_" to the name
            if (sFriendlyStereotypeName == "Any") return "Any";

            // This name keeps its spaces and becomes "LABN_Node to Network Connection". "Any"
            // above is returned without a prefix, and every other name has its whitespace stripped
            // before LABN_ is added.
            if (sFriendlyStereotypeName == "Node to Network Connection")
                return ToPrefixedName((sFriendlyStereotypeName));

            return ToPrefixedName(Norvimex.Reporting.TextHelper.StripWhitespace(sFriendlyStereotypeName));
        }

        internal static string RemoveCatalogPrefix(string stereotype)
        {
            // Cuts six characters without checking them, so pair it with HasCatalogPrefix; the
            // rest is then passed to SpaceCamelCase.
            if (string.IsNullOrEmpty(stereotype)) return stereotype;
            return Norvimex.Reporting.TextHelper.SpaceCamelCase(stereotype.Substring("LNCAT_".Length));
        }

        internal static bool HasCatalogPrefix(string stereotype)
        {
            string thePrefix = "LNCAT_";
            return ((!string.IsNullOrEmpty(stereotype)) && (stereotype.StartsWith(thePrefix)));
        }  // HasCatalogPrefix

    }  // end of class StereotypeName

}  // end of namespace ConnectorCatalog
