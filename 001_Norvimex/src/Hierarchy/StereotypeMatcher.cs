using System;
using System.Collections.Generic;
using Norvimex.Reporting;

namespace Hierarchy
{
    /// <summary>
    /// Text helpers for stereotype lists, friendly names, notes and cell values; the work is done
    /// by Norvimex.Reporting.TextHelper.
    /// </summary>
    internal static class StereotypeMatcher
    {
        /// <summary>
        /// Same order as TextHelper.ValueKind.
        /// </summary>
        internal enum CellValueType
        {
            System_Boolean,
            System_Int32,
            System_Double,
            System_DateTime,
            System_String
        }

        internal static CellValueType DetectCellValueType(string sValue) => (CellValueType)TextHelper.DetectValueKind(sValue);

        // Whether the stereotype is one of the given ones, ignoring case.
        internal static bool Matches(string s, string[] array) => TextHelper.ContainsIgnoreCase(s, array);
        internal static bool MatchesAny(string s, string[] array) => TextHelper.ContainsIgnoreCase(s, array);
        internal static bool IsMatch(string s, string[] array) => TextHelper.ContainsIgnoreCase(s, array);
        internal static bool IsInList(string s, string[] array) => TextHelper.ContainsIgnoreCase(s, array);
        internal static bool IsStereotypeInList(string s, string[] array) => TextHelper.ContainsIgnoreCase(s, array);
        internal static bool IsThisElementStereotypeHidden(string s, string[] array) => TextHelper.ContainsIgnoreCase(s, array);

        internal static bool EndsWithIgnoreCase(string s, string[] array)
        {
            foreach (string sEnd in array)
            {
                if (s.EndsWith(sEnd, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        // Whether the name is one of the selected names.
        internal static bool IsInList(string s, List<string> list) => TextHelper.ListContains(s, list);
        internal static bool IsStringIncludedInListOfStrings(string s, List<string> list) => TextHelper.ListContains(s, list);

        // "ApplicationComponent" gives "Application Component".
        internal static string InsertSpaceBeforeUpperCase(string s) => TextHelper.SpaceCamelCase(s);
        internal static string ToFriendlyName(string s) => TextHelper.SpaceCamelCase(s);
        internal static string GetFriendlyName(string s) => TextHelper.SpaceCamelCase(s);
        internal static string ToDisplayName(string s) => TextHelper.SpaceCamelCase(s);

        internal static string GetTextBetween(string s, string sStart, string sEnd) => TextHelper.SubstringBetween(s, sStart, sEnd);
        internal static string ExtractBetween(string s, string sStart, string sEnd) => TextHelper.SubstringBetween(s, sStart, sEnd);

        // Replaces the leading text, ignoring its case.
        internal static string ReplaceIgnoringCase(string s, string sSearch, string sReplace) => TextHelper.ReplaceLeadingText(s, sSearch, sReplace);
        internal static string ReplaceWord(string s, string sWord, string sReplacement) => TextHelper.ReplaceWord(s, sWord, sReplacement);
        internal static string Truncate(string s, int iLength) => TextHelper.Left(s, iLength);
        internal static string Spaces(int i) => TextHelper.Spaces(i);

        // Notes are shown as plain text and stored with "\r\n" line ends.
        internal static string ToDisplayNotes(string sNotes) => TextHelper.HtmlToText(sNotes);
        internal static string ToStoredNotes(string sText) => TextHelper.NormalizeNewlines(sText);
        internal static string ClearContent(string sText) => TextHelper.NormalizeNewlines(sText);
    }
}
