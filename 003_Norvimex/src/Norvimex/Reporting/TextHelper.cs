using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using HtmlAgilityPack;

namespace Norvimex.Reporting
{
    /// <summary>
    /// String helpers for cleaning, matching, splitting and converting text taken from HTML notes,
    /// XML and command lines.
    /// </summary>
    internal static class TextHelper
    {
        internal enum ValueKind
        {
            System_Boolean,
            System_Int32,
            System_Double,
            System_DateTime,
            System_String
        }

        internal const bool FlagOn = true;
        internal const bool FlagOff = false;

        [DllImport("shell32.dll", SetLastError = true)]
        private static extern IntPtr CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

        private static string[] SqlKeywords = {"SELECT",
                                "FROM",
                                "WHERE",
                                "JOIN",
                                "INNER",
                                "LEFT",
                                "RIGHT",
                                "FULL",
                                "GROUP",
                                "HAVING",
                                "ORDER",
                                "BY",
                                "DISTINCT",
                                "TOP",
                                "AS",
                                "AND",
                                "OR",
                                "NOT",
                                "IN",
                                "BETWEEN",
                                "LIKE",
                                "UNION",
                                "ALL",
                                "IS",
                                "NULL",
                                "NOT",
                                "CAST",
                                "CONVERT",
                                "COUNT",
                                "SUM",
                                "AVG",
                                "MIN",
                                "MAX"};

        private static string[] MathFunctionNames = {"round",
                                "rounddown",
                                "abs",
                                "sqrt",
                                "root",
                                "log",
                                "log10",
                                "ln",
                                "exp",
                                "sin",
                                "cos",
                                "tan",
                                "asin",
                                "acos",
                                "atan"};


        internal static string Spaces(int i)
        {
            if (i < 0)
            {
                throw new ArgumentOutOfRangeException("i");
            }

            return new string(' ', i);
        }


        /// <summary>
        /// Checks are done in this order, so "1" is Int32 and not Double, and "true" is Boolean.
        /// Double and DateTime parsing follow the current culture.
        /// </summary>
        internal static ValueKind DetectValueKind(string str)
        {
            bool boolValue;
            if (bool.TryParse(str, out boolValue))
            {
                return ValueKind.System_Boolean;
            }

            int intValue;
            if (int.TryParse(str, out intValue))
            {
                return ValueKind.System_Int32;
            }

            double doubleValue;
            if (double.TryParse(str, out doubleValue))
            {
                return ValueKind.System_Double;
            }

            DateTime dateTimeValue;
            if (DateTime.TryParse(str, out dateTimeValue))
            {
                return ValueKind.System_DateTime;
            }

            return ValueKind.System_String;
        }


        internal static bool ContainsIgnoreCase(string s, string[] array)
        {
            foreach (string curString in array)
            {
                if (curString.Equals(s, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Throws if either string is null. An empty substring always matches.
        /// </summary>
        internal static bool ContainsText(
                                string aString, /*string with the characters to search*/
                                string aSubstring, /* substring to check for the existence of in aString */
                                bool bIgnoreCase = true
                                        )
        {
            if (bIgnoreCase)
            {
                if (aString.IndexOf(aSubstring, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            else
            {
                if (aString.IndexOf(aSubstring, StringComparison.Ordinal) >= 0)
                {
                    return true;
                }
            }

            return false;
        }
        internal static bool ContainsAnyText(string s, string[] array, bool bIgnoreCase = true)
        {
            foreach (string curString in array)
            {
                if (ContainsText(s, curString, bIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }


        internal static bool ContainsExact(string s, string[] arrayOfStrings)
        {
            return Array.IndexOf(arrayOfStrings, s) >= 0;
        }

        /// <summary>
        ///  Checks a search string against the array of predefined strings and returns true if the 
        ///  search string matches one of the predefined strings
        /// </summary>
        /// <param name="searchString">The search string to match against the array of predefined strings</param>
        /// <returns>True if the search string matches one of the predefined strings, false otherwise</returns>
        internal static bool IsSqlKeyword(string searchString)
        {
            return SqlKeywords.Any(s => s.Equals(searchString, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        ///  Checks a search string against the array of predefined strings and returns true if the 
        ///  search string matches one of the predefined strings
        /// </summary>
        /// <param name="searchString">The search string to match against the array of predefined strings</param>
        /// <returns>True if the search string matches one of the predefined strings, false otherwise</returns>
        internal static bool IsMathFunction(string searchString)
        {
            return MathFunctionNames.Any(s => s.Equals(searchString, StringComparison.OrdinalIgnoreCase));
        }

        internal static bool ListContains(string s, List<string> ls)
        {
            return ls.IndexOf(s) >= 0;
        }


        /// <summary>
        /// Both delimiters are searched from the start of the text, so an end delimiter that
        /// appears before the start delimiter returns "". For "a[x]b" with "[" and "]", the result
        /// is "x".
        /// </summary>
        internal static string SubstringBetween(string sText, string StartDelimiter, string EndDelimiter)
        {
            if (string.IsNullOrEmpty(sText) || string.IsNullOrEmpty(StartDelimiter) || string.IsNullOrEmpty(EndDelimiter))
            {
                return "";
            }

            int StartDelimiterLength = StartDelimiter.Length;
            int EndDelimiterLength = EndDelimiter.Length;
            int StartDelimiterPosition = sText.IndexOf(StartDelimiter);
            int StartDelimiterIndex = StartDelimiterPosition + StartDelimiterLength;
            int EndDelimiterIndex = sText.IndexOf(EndDelimiter);
            if (StartDelimiterPosition < 0 || EndDelimiterIndex < 0 || EndDelimiterIndex < StartDelimiterIndex)
            {
                return "";//no substring between specified delimiters exists
            }

            int SubstringLength = EndDelimiterIndex - StartDelimiterIndex;

            return sText.Substring(StartDelimiterIndex, SubstringLength);
        }



        /// <returns>If the sText has less than the specified characters then the whole sText is returned</returns>
        internal static string Left(string sText, int charactersCount)
        {
            // Clamps the count so that a short text is returned whole and does not throw.
            int nSafeLength = Math.Min(charactersCount, sText.Length);
            return sText.Substring(0, nSafeLength);
        }



        /// <summary>
        /// Returns the text unchanged when a delimiter is missing; the end delimiter must follow the
        /// start.
        /// </summary>
        internal static string RemoveBetween(string sText, string StartDelimiter, string EndDelimiter)
        {
            int iSubstringStart = sText.IndexOf(StartDelimiter);
            int iSubstringEnd = sText.IndexOf(EndDelimiter);
            if (iSubstringStart < 0 || iSubstringEnd < 0)
                return sText;
            iSubstringEnd += EndDelimiter.Length;

            return sText.Remove(iSubstringStart, iSubstringEnd - iSubstringStart);
        }

        /// <summary>
        ///  To use like string webPageCode = TextHelper.StripTags(originalHtmlString);
        /// </summary>
        internal static string StripTags(string s)
        {
            // The lazy ".*?" stops at the first '>', and '.' does not cross newlines, so a tag
            // that spans lines is kept.
            return Regex.Replace(s/*originalHtmlString*/, @"<.*?>", string.Empty);
        }


        /// <summary>
        ///     To get the text that a web page as it would if you view a web page in a browser
        ///     To use:	string pageText = TextHelper.HtmlToText(htmlCode);
        /// </summary>
        internal static string HtmlToText(string sHtml)
        {
            HtmlDocument doc = new HtmlDocument();
            // InnerText still contains entities, so the result is decoded after the tags are
            // dropped.
            doc.LoadHtml(sHtml/*webPage*/);
            return WebUtility.HtmlDecode(doc.DocumentNode.InnerText);
        }


        public static string ReplaceWord(string sInput, string sWordToReplace, string sReplacementWord)
        {
            // The \b boundaries keep partial words from changing. Escaping lets regex characters
            // in the word match literally.
            var pattern = @"\b" + Regex.Escape(sWordToReplace) + @"\b";
            return Regex.Replace(sInput, pattern, sReplacementWord);
        }


        /// <summary>
        ///  Remove C-Sharp comments
        /// </summary>
        /// <param name="s"></param>
        /// <param name="bSlashAsterisktext"> /* text */ </param>
        /// <param name="bSlashSlashLine"> // single line commnt</param>
        internal static string StripComments(string s, bool bSlashAsterisktext = true, bool bSlashSlashLine = true)
        {
            if (bSlashAsterisktext)
            {
                // "(.|[\r\n])" lets a block comment span lines, because '.' alone does not match a
                // newline.
                s = Regex.Replace(s, @"\/\*(.|[\r\n])*?\*\/", string.Empty);
            }
            if (bSlashSlashLine)
            {
                // Only lines that start with "//" are emptied. A "//" after code on the same line
                // is kept.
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

            return s.Replace("&gt;", ">").Replace("&lt;", "<");
        }


        /// <summary>
        ///  Remove C-Sharp comments and HTML tags
        /// </summary>
        internal static string StripCommentsAndTags(string s)
        {
            return StripComments(
                        StripTags(s),
                        true,
                        true).Trim();

        }


        /// <summary>
        /// Tags are stripped before "&amp;lt;" and "&amp;gt;" are unescaped, so escaped brackets
        /// become text and are not removed as tags.
        /// </summary>
        internal static string ToCleanText(string s)
        {
            return FlattenLineBreaks(
                        StripComments(
                                UnescapeAngleBrackets(
                                        StripTags(s)
                                        ),
                                true,
                                true)
                     ).Trim();
        }


        internal static string ToSanitizedText(string s)
        {
            return Norvimex.Logging.ProcessHelper.ExpandEnvironment(ToCleanText(s));
        }




        internal static string EscapeQuotedText(string s/*HTML string*/)
        {
            // Doubles each quote, so He said "hi" becomes He said ""hi"".
            s = s.Replace("\"", @"""""");
            return NormalizeNewlines(s);
        }


        /// <summary>
        ///  To be used anywhere \n appears in the HTML as \r\n
        /// </summary>
        internal static string NormalizeNewlines(string s/*HTML string*/)
        {
            // The second Replace undoes the doubling of existing "\r\n" pairs, so mixed input ends
            // with only "\r\n".
            s = s.Replace("\n", "\r\n");
            s = s.Replace("\r\r\n", "\r\n");
            return s;
        }


        /// <summary>
        ///  To be used to remove any required linebreaks before searching for the desired HTML Content
        /// </summary>
        internal static string[] SplitLines(string sMultilineString)
        {
            return Regex.Split(sMultilineString, "\r\n|\r|\n");
        }


        /// <summary>
        ///  To be used to remove X characters in substitution of linebreaks before searching for the desired HTML Content
        /// </summary>
        internal static string FlattenLines(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            return s.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
        }


        internal static string EscapeXmlText(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            // "&" must be escaped first, or the "&" in entities added later would be escaped
            // again.
            s = s.Replace("&", "&amp;");
            s = s.Replace("\r\n", "&#xA;");
            s = s.Replace("<", "&lt;");
            s = s.Replace(">", "&gt;");

            return s;
        }



        internal static string UnescapeXmlText(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            s = s.Replace("&#xA;", "\r\n");
            s = s.Replace("&lt;", "<");
            s = s.Replace("&gt;", ">");
            s = s.Replace("&amp;", "&");

            return s;
        }




        /// <summary>
        ///  This function adds spaces in a camel cased string.
        /// </summary>
        internal static string SpaceCamelCase(string sCamelCasedText)
        {
            // \B skips a capital at the start of a word, so "MyTagName" becomes "My Tag Name" and
            // "ABC" becomes "A B C".
            return Regex.Replace(sCamelCasedText, @"(\B[A-Z])", " $1");
        }



        private static readonly Regex WhitespaceRegex = new Regex(@"\s+");

        /// <summary>
        ///     This function replaces REGEX matched string from within a string
        ///     With another string
        /// </summary>
        internal static string ReplaceWhitespace(string sInput, string stringReplacingWhiteSpaces)
        {
            if (sInput == null)
            {
                return null;
            }

            if (stringReplacingWhiteSpaces == null)
            {
                stringReplacingWhiteSpaces = "";
            }

            return WhitespaceRegex.Replace(sInput, stringReplacingWhiteSpaces);
        }


        /// <summary>
        ///     This function removes any whitespaces from within a string
        /// </summary>
        internal static string StripWhitespace(string sInput)
        {
            return ReplaceWhitespace(sInput, "");
        }


        /// <summary>
        /// Removes all carriage returns, linefeeds, and form feeds from a string.
        /// </summary>
        /// <param name="s">The string to remove the linefeeds from.</param>
        /// <returns>A string.</returns>
        internal static string StripLineBreaks(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            string unicodeLineSeparator = '\u2028'.ToString();
            string unicodeParagraphSeparator = '\u2029'.ToString();

            return s.Replace("\r\n", string.Empty).

                     Replace("\n", string.Empty).

                     Replace("\r", string.Empty).

                     Replace(unicodeLineSeparator, string.Empty).

                     Replace(unicodeParagraphSeparator, string.Empty);
        }


        internal static string FlattenLineBreaks(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            string unicodeLineSeparator = '\u2028'.ToString();
            string unicodeParagraphSeparator = '\u2029'.ToString();

            return s.Replace("\r\n", " ").

                     Replace("\n", " ").

                     Replace("\r", " ").

                     Replace(unicodeLineSeparator, " ").

                     Replace(unicodeParagraphSeparator, " ");
        }


        internal static bool StartsWithIgnoreCase(string s, string sWord)
        {
            // The text is trimmed first, so leading spaces do not block a match.
            return System.Globalization.CultureInfo.InvariantCulture.CompareInfo.IndexOf(s.Trim(), sWord, System.Globalization.CompareOptions.IgnoreCase) == 0;
        }


        /// <summary>
        /// Determines where a string ends (one of the characters acSepartors in the given string)
        /// and returns the value before the specified character(s)
        /// </summary>
        internal static string TruncateAtAny(string s, char[] acSeparators)
        {
            if (s == null)
            {
                return null;
            }

            int nFirstCharIndex = -1;

            foreach (char cCurSep in acSeparators)
            {
                nFirstCharIndex = s.IndexOf(cCurSep);
                if (nFirstCharIndex != -1)
                {
                    break;
                }
            }

            if (nFirstCharIndex == -1)
            {
                return s;
            }

            return s.Substring(0, nFirstCharIndex);
        }
        /// <summary>
        /// Returns "" when no separator is found or the separator is the last character. The
        /// separator order rule is the same as in TruncateAtAny.
        /// </summary>
        internal static string AfterFirstAny(string s, char[] acSeparators)
        {
            if (s == null)
            {
                return null;
            }

            int nFirstCharIndex = -1;

            foreach (char cCurSep in acSeparators)
            {
                nFirstCharIndex = s.IndexOf(cCurSep);
                if (nFirstCharIndex != -1)
                {
                    break;
                }
            }

            if (nFirstCharIndex == -1 || s.Length <= nFirstCharIndex + 1)
            {
                return "";
            }

            return s.Substring(nFirstCharIndex + 1);

        }


        /// <summary>
        /// Replaces the search string in the current one with the given string (if the current one starts with the search string)
        /// </summary>
        internal static string ReplaceLeadingText(string s, string searchString, string sReplaceString)
        {
            return s.StartsWith(searchString, StringComparison.OrdinalIgnoreCase) ? sReplaceString + s.Substring(searchString.Length) : s;
        }


        /// <summary>
        ///     !!! When converting a byte[] BINARY string we cannot use regular expressions !!!
        /// </summary>
        internal static string ConvertEncoding(string fromString, Encoding fromEncoding, Encoding toEncoding)
        {
            // Encoding the text as fromEncoding and decoding as toEncoding can lose characters
            // that toEncoding cannot represent.
            var fromBytes = fromEncoding.GetBytes(fromString);
            var toBytes = Encoding.Convert(fromEncoding, toEncoding, fromBytes);

            // convert bytes to string 
            var toString = new char[toEncoding.GetCharCount(toBytes, 0, toBytes.Length)];
            toEncoding.GetChars(toBytes, 0, toBytes.Length, toString, 0);
            return new string(toString);
        }


        public static string[] CommandLineToArgs(string commandLine)
        {
            int argc;
            IntPtr argv;
            // Uses the Windows shell's argument splitting rules for quotes and backslashes. Where
            // shell32 is missing (Mono), the same split for plain and "quoted" arguments.
            try { argv = CommandLineToArgvW(commandLine, out argc); }
            catch (DllNotFoundException) { return Regex.Matches(commandLine, "(?:\"[^\"]*\"?|[^\\s\"])+").Cast<Match>().Select(m => m.Value.Replace("\"", "")).ToArray(); }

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
                // The array from CommandLineToArgvW is one block, so one free in finally releases
                // all of it, even if copying throws.
                Marshal.FreeHGlobal(argv);
            }
        }//CommandLineToArgs

    }

}//ns
