/*
 * Static text helpers: value-type detection, case-aware membership and containment tests,
 * extraction and removal by delimiters, cleanup of HTML, comments and line breaks, XML-attribute
 * escaping, whitespace handling, encoding conversion and Windows command-line splitting. Several
 * helpers form pipelines. ToSingleLineText, for instance, strips tags, unescapes angle brackets,
 * drops comments and flattens line breaks, in that order. Null handling differs: some methods
 * return null input unchanged, others throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Helpers
{
    internal static class StringUtils
    {
        internal const bool TrueValue = true;
        internal const bool FalseValue = false;

        internal static string Spaces(int i)
        {
            if (i < 0)
                throw new ArgumentOutOfRangeException(nameof(i));
            return new string(' ', i);
        }

        internal enum DetectedType
        {
            System_Boolean = 0,
            System_Int32 = 1,
            System_Double = 2,
            System_DateTime = 3,
            System_String = 4,
        }

        /// <summary>
        /// Checks run from narrowest to widest, so "1" is Int32 rather than Double, "3000000000"
        /// overflows int and becomes Double, and "true" is Boolean. All parsing uses the current
        /// culture.
        /// </summary>
        internal static DetectedType DetectValueType(string str)
        {
            if (bool.TryParse(str, out bool j))
                return DetectedType.System_Boolean;

            if (int.TryParse(str, out int i))
                return DetectedType.System_Int32;

            if (double.TryParse(str, out double d))
                return DetectedType.System_Double;

            if (DateTime.TryParse(str, out DateTime dt))
                return DetectedType.System_DateTime;

            return DetectedType.System_String;     //  return default
        }

        internal static bool EqualsAnyIgnoreCase(string s, string[] array)
        {
            // The comparison is ordinal and ignores case. A null entry in the array throws
            // NullReferenceException.
            foreach (var item in array)
            {
                if (item.Equals(s, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An empty substring is found at index 0, so it always counts as contained.
        /// </summary>
        internal static bool ContainsText(string aString, string aSubstring, bool bIgnoreCase = true)
        {
            if (bIgnoreCase)
            {
                if (aString.IndexOf(aSubstring, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            else
            {
                if (aString.IndexOf(aSubstring, StringComparison.Ordinal) >= 0)
                    return true;
            }
            return false;
        }

        internal static bool ContainsAnyText(string s, string[] array, bool bIgnoreCase = true)
        {
            foreach (var item in array)
            {
                if (ContainsText(s, item, bIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the comparisons above, this one and ContainsInList are case-sensitive.
        /// </summary>
        internal static bool ExistsInArray(string s, string[] arrayOfStrings)
        {
            int iIndex = Array.IndexOf(arrayOfStrings, s);

            if (iIndex >= 0)
                return true;

            return false;
        }


        internal static bool IsSqlKeyword(string searchString)
        {
            return SqlKeywords.Any(s => s.Equals(searchString, StringComparison.OrdinalIgnoreCase));
        }

        internal static bool IsMathFunction(string searchString)
        {
            return MathFunctions.Any(s => s.Equals(searchString, StringComparison.OrdinalIgnoreCase));
        }

        internal static bool ContainsInList(string s, List<string> ls)
        {
            if (ls.IndexOf(s) >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// The end delimiter is searched for only after the start delimiter: "a[b]c" with "[" and
        /// "]" gives "b". Any missing or empty argument gives "".
        /// </summary>
        internal static string ExtractBetween(string sText, string StartDelimiter, string EndDelimiter)
        {
            if (string.IsNullOrEmpty(sText) || string.IsNullOrEmpty(StartDelimiter) || string.IsNullOrEmpty(EndDelimiter))
                return "";

            int DelimeterStartIndex = sText.IndexOf(StartDelimiter);
            int DelimeterEndIndex = DelimeterStartIndex < 0 ? -1 : sText.IndexOf(EndDelimiter, DelimeterStartIndex + StartDelimiter.Length);

            if (DelimeterStartIndex < 0 || DelimeterEndIndex < 0)
                return "";

            DelimeterStartIndex += StartDelimiter.Length;

            return sText.Substring(DelimeterStartIndex, DelimeterEndIndex - DelimeterStartIndex);
        }

        internal static string Left(string sText, int charactersCount)
        {
            // The count is capped at the text length, so "abc" with 5 gives "abc". A negative
            // count makes Substring throw.
            int iDelimeterStartIndex = Math.Min(charactersCount, sText.Length);
            return sText.Substring(0, iDelimeterStartIndex);
        }

        internal static string RemoveBetween(string sText, string StartDelimiter, string EndDelimiter)
        {
            // Both delimiters are searched from the start of the text, and they are removed
            // together with the content between them: "x(y)z" gives "xz". If the end delimiter
            // occurs before the start delimiter, Remove gets a negative count and throws.
            int DelimeterStartIndex = sText.IndexOf(StartDelimiter);
            int DelimeterEndIndex = sText.IndexOf(EndDelimiter);
            if (DelimeterStartIndex < 0 || DelimeterEndIndex < 0)
                return sText;
            DelimeterEndIndex += EndDelimiter.Length;

            return sText.Remove(DelimeterStartIndex, DelimeterEndIndex - DelimeterStartIndex);
        }

        internal static string StripHtmlTags(string s)
        {
            // The lazy match removes each tag on its own. Because '.' does not match a newline, a
            // tag that spans lines is kept.
            return Regex.Replace(s, "<.*?>", string.Empty);
        }

        internal static string HtmlToText(string sHtml)
        {
            HtmlDocument htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(sHtml);

            // InnerText leaves entities encoded, so HtmlDecode turns them into characters.
            return WebUtility.HtmlDecode(htmlDocument.DocumentNode.InnerText);
        }

        // - replaces exact whole-word matches no matter if the word is prefixed by whitespace or not
        public static string ReplaceWord(string sInput, string sWordToReplace, string sReplacementWord)
        {
            // sWordToReplace -> escape special characters in case of the word matches Regex patterns
            string sPattern = @"\b" + Regex.Escape(sWordToReplace) + @"\b";

            // Regex.Replace still parses the replacement, so a "$" in it acts as a substitution.
            // \b needs a word character at each end of the searched word.
            return Regex.Replace(sInput, sPattern, sReplacementWord);
        }

        internal static string RemoveComments(string s, bool bSlashAsterisktext = true, bool bSlashSlashLine = true)
        {
            if (bSlashAsterisktext)
            {
                s = Regex.Replace(s, @"\/\*(.|[\r\n])*?\*\/", string.Empty);
            }
            if (bSlashSlashLine)
            {
                // Only lines that hold nothing but a comment are cleared. A comment that follows
                // code stays, and the line break of a cleared line remains.
                s = Regex.Replace(s, @"^\s*\/\/.*$", string.Empty, RegexOptions.Multiline);
            }
            return s;
        }

        internal static string UnescapeAngleBrackets(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            return s.Replace("&gt;", ">")
                .Replace("&lt;", "<");
        }
        internal static string PlainText(string s)
        {
            return RemoveComments(StripHtmlTags(s), true, true).Trim();
        }
        internal static string ToSingleLineText(string s)
        {
            // Tags are stripped before &lt; and &gt; are unescaped, so escaped brackets survive as
            // literal text instead of being taken for tags.
            return ReplaceLineBreaksWithSpaces(RemoveComments(UnescapeAngleBrackets(StripHtmlTags(s)), true, true)).Trim();
        }
        internal static string ToEscapedText(string s)
        {
            return Utilities.ProcessControl.ExpandEnvironmentPath(ToSingleLineText(s));
        }
        internal static string EscapeQuotesForCsv(string s)
        {
            // Quotes are doubled in CSV fashion: a"b becomes a""b.
            s = s.Replace("\"", "\"\"");
            return NormalizeNewlines(s);
        }
        internal static string NormalizeNewlines(string s)
        {
            // Every \n becomes \r\n, and then existing pairs, now \r\r\n, collapse back. So
            // "a\r\nb\nc" becomes "a\r\nb\r\nc". A lone \r is left as it is.
            s = s.Replace("\n", "\r\n")
                .Replace("\r\r\n", "\r\n");
            return s;
        }

        internal static string[] SplitLines(string sMultilineString)
        {
            // \r\n is tried first, so a CRLF counts as a single break and produces no empty entry.
            return Regex.Split(sMultilineString, "\r\n|\r|\n");
        }

        //  replace line breaks of a multiline value with spaces
        internal static string ReplaceNewlinesWithSpaces(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            // CRLF is replaced before its parts, so it yields one space instead of two. Unlike
            // ReplaceLineBreaksWithSpaces, this keeps U+2028 and U+2029.
            return s.Replace("\r\n", " ")
                .Replace("\n", " ")
                .Replace("\r", " ");
        }

        internal static string EscapeXmlText(string s)    // - to XML - may be used to save data from an XML document to an attribute
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            s = s.Replace("&", "&amp;");   //  <-- it is important that & replacement is made the first one!!!
            // Only CRLF pairs become &#xA;. A lone \n passes through unchanged.
            s = s.Replace("\r\n", "&#xA;");
            s = s.Replace("<", "&lt;");
            s = s.Replace(">", "&gt;");
            return s;
        }

        // - from XML - may be used to restore data from an XML document when you want to get value of a XML attribute
        internal static string UnescapeXmlText(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            // Replacements run in the reverse order, with &amp; last, so "&amp;lt;" decodes to
            // "&lt;" and not to "<".
            s = s.Replace("&#xA;", "\r\n");
            s = s.Replace("&lt;", "<");
            s = s.Replace("&gt;", ">");
            s = s.Replace("&amp;", "&");
            return s;
        }

        // - split camelCased text into words
        internal static string SpaceCamelCase(string sCamelCasedText)
        {
            // \B skips a capital at the start of a word: "camelCasedText" gives "camel Cased
            // Text", and "ABC" gives "A B C".
            return Regex.Replace(sCamelCasedText, @"(\B[A-Z])", " $1");
        }

        internal static string ReplaceWhitespace(string sInput, string stringReplacingWhiteSpaces)
        {
            if (sInput == null)
            {
                return null;
            }

            if (stringReplacingWhiteSpaces == null)
            {
                stringReplacingWhiteSpaces = string.Empty;
            }

            // Each run of whitespace becomes one copy of the replacement: "a \t b" with "_" gives
            // "a_b".
            return WhitespaceRegex.Replace(sInput, stringReplacingWhiteSpaces);
        }

        //  removes all whitespaces from the string
        internal static string RemoveWhitespace(string sInput)
        {
            return ReplaceWhitespace(sInput, string.Empty);
        }

        internal static string RemoveLineBreaks(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            var justALineSeparator = '\u2028'.ToString();
            var justAParagraphSeparator = '\u2029'.ToString();

            return s.Replace("\r\n", string.Empty)
                .Replace("\n", string.Empty)
                .Replace("\r", string.Empty)
                .Replace(justALineSeparator, string.Empty)
                .Replace(justAParagraphSeparator, string.Empty);
        }
        internal static string ReplaceLineBreaksWithSpaces(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            var justALineSeparator = '\u2028'.ToString();
            var justAParagraphSeparator = '\u2029'.ToString();

            return s.Replace("\r\n", " ")
                .Replace("\n", " ")
                .Replace("\r", " ")
                .Replace(justALineSeparator, " ")
                .Replace(justAParagraphSeparator, " ");
        }

        internal static bool StartsWithIgnoreCase(string s, string sWord)
        {
            // Leading whitespace in s is ignored. An empty sWord is found at index 0, so the
            // result is true.
            return System.Globalization.CultureInfo.InvariantCulture.CompareInfo.IndexOf(s.Trim(), sWord, System.Globalization.CompareOptions.IgnoreCase) == 0;
        }

        internal static string SubstringBeforeAny(string s, char[] acSeparators)
        {
            if (s == null)
            {
                return null;
            }

            int index = -1;

            // Separators are tried in array order, and the first one found anywhere wins, not the
            // one at the earliest position. "a-b_c" with '_' then '-' gives "a-b".
            foreach (char separator in acSeparators)
            {
                index = s.IndexOf(separator);

                if (index != -1)
                {
                    break;
                }
            }

            if (index == -1)
            {
                return s;
            }

            return s.Substring(0, index);
        }

        internal static string SubstringAfterAny(string s, char[] acSeparators)
        {
            if (s == null)
            {
                return null;
            }

            int index = -1;

            foreach (char separator in acSeparators)
            {
                index = s.IndexOf(separator);

                if (index != -1)
                {
                    break;
                }
            }

            // Returns "" both when no separator is found and when the separator is the last
            // character. SubstringBeforeAny instead returns the whole text when none is found.
            if (index == -1 || s.Length <= index + 1)
            {
                return string.Empty;
            }

            return s.Substring(index + 1);
        }

        internal static string ReplacePrefix(string s, string searchString, string sReplaceString)
        {
            // The prefix is matched ignoring case, and it is replaced only at the start.
            if (s.StartsWith(searchString, StringComparison.OrdinalIgnoreCase))
            {
                return sReplaceString + s.Substring(searchString.Length);
            }

            return s;
        }

        internal static string ConvertEncoding(string fromString, Encoding fromEncoding, Encoding toEncoding)
        {
            byte[] fromEncodedBytes = fromEncoding.GetBytes(fromString);

            // Characters the target encoding cannot represent go through that encoding's fallback.
            byte[] toEncodedBytes = Encoding.Convert(fromEncoding, toEncoding, fromEncodedBytes);
            var toEncodedChars = new char[toEncoding.GetCharCount(toEncodedBytes, 0, toEncodedBytes.Length)];
            toEncoding.GetChars(toEncodedBytes, 0, toEncodedBytes.Length, toEncodedChars, 0);
            return new string(toEncodedChars);
        }

        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", SetLastError = true)]
        private static extern IntPtr CommandLineToArgvW(
           [MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

        public static string[] CommandLineToArgs(string commandLine)
        {
            int argc;
            // Windows returns an array of argc pointers to strings, and each pointer is read at
            // offset i * IntPtr.Size. The finally block frees the array even if marshalling
            // throws.
            var argv = CommandLineToArgvW(commandLine, out argc);
            if (argv == IntPtr.Zero)
                throw new Win32Exception();
            try
            {
                var args = new string[argc];
                for (var i = 0; i < args.Length; i++)
                {
                    var p = Marshal.ReadIntPtr(argv, i * IntPtr.Size);
                    args[i] = Marshal.PtrToStringUni(p);
                }

                return args;
            }
            finally
            {
                Marshal.FreeHGlobal(argv);
            }
        }

        private static string[] SqlKeywords = new string[]
        {
                "SELECT", "FROM", "WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "GROUP", "HAVING", "ORDER", "BY",
                "DISTINCT", "TOP", "AS", "AND", "OR", "NOT", "IN", "BETWEEN", "LIKE", "UNION", "ALL", "IS", "NULL", "NOT",
                "CAST", "CONVERT", "COUNT", "SUM", "AVG", "MIN", "MAX"
        };
        private static string[] MathFunctions = new string[]
        {
                    "round", "rounddown", "abs", "sqrt", "root", "log", "log10", "ln", "exp", "sin", "cos", "tan", "asin", "acos", "atan"
        };
        /// <summary>
        /// Built once and reused by ReplaceWhitespace. It matches runs of any whitespace.
        /// </summary>
        private static readonly Regex WhitespaceRegex = new Regex(@"\s+");
    }
}
