/*
 * Converts GUID strings between braced and unbraced text forms and creates new braced GUIDs.
 */
using System;

namespace DiagramConversion
{
    class GuidFormatter
    {

        /// <summary>
        /// Trims whitespace and adds braces only when there is no leading brace, so " ABC " becomes
        /// "{ABC}" and "{ABC}" is returned unchanged.
        /// </summary>
        static internal string ToBracedGuid(string sEaGuid)
        {
            string sTrimmedAndGuaranteeCurlBrackets = sEaGuid.Trim();
            if(sTrimmedAndGuaranteeCurlBrackets.StartsWith("{")) return sTrimmedAndGuaranteeCurlBrackets;
            return "{" + sTrimmedAndGuaranteeCurlBrackets + "}";
        }

        static internal string ToBareGuid(string sEaGuid)
        {
            string sTrimmedAndGuaranteeCurlBrackets = sEaGuid.Trim();
            if(!sTrimmedAndGuaranteeCurlBrackets.StartsWith("{")) return sTrimmedAndGuaranteeCurlBrackets;
            return Norvimex.Reporting.TextHelper.SubstringBetween(sTrimmedAndGuaranteeCurlBrackets, "{", "}");
        }

        static internal string NewGuidString() // Ex: {03CAE277-86EF-48f1-9E44-DA742D4C083C}
        {
            Guid eaGuid = Guid.NewGuid();
            // The "B" format yields 32 lowercase hex digits in hyphenated groups inside braces.
            return eaGuid.ToString("B");
        }
    }
}
