/*
 * Reads CSV format settings embedded in a file name between square brackets. The constructor pulls
 * out that bracketed text, uppercased, and hands it to DelimitedPropertyList with ';' as the
 * separator between properties. TryParseSettings then reads the CP property as an encoding and the
 * DELIM property as a column delimiter, and collects an error for each one that fails. Only when
 * both succeed does it store them into fileEncoding and columnDelimiter. A name without brackets
 * gives an empty list, so the settings fall back to no encoding and a comma delimiter.
 */
namespace Csv
{
	using System;
	using System.IO;
	using System.Text;
	using Norvimex.Reporting;
	
    internal class CsvFileReader : DelimitedPropertyList
    {
        /// <summary>
        /// Same character the constructor passes to the base class to separate properties in the
        /// bracketed list.
        /// </summary>
        internal const char DefaultDelimiterChar = ';';
        internal const string OpenBracket = "[";
        internal const string CloseBracket = "]";
        internal const string DefaultColumnDelimiter = ",";
        /// <summary>
        /// Stays null until TryParseSettings succeeds with a CP property; null means no encoding
        /// was given.
        /// </summary>
        internal Encoding fileEncoding;
        /// <summary>
        /// Comma default, overwritten by TryParseSettings only on success.
        /// </summary>
        internal string columnDelimiter = ",";

        internal CsvFileReader(string sFileName) : base(ExtractPropertyList(sFileName), ';')
        {
        }

        internal bool TryParseSettings(out Encoding encoding, out string sColumnDelimiter, out string sDetailedPropertyValuesDescrition, out string sErrorMessage)
        {
            sDetailedPropertyValuesDescrition = null;
            sErrorMessage = null;
            string sDelimiterNameOrNumber;
            string encodingError;
            // Both parsers run before any check so that one combined message can report both
            // problems at once.
            bool encodingInvalid = !TryParseEncoding(out encoding, out encodingError);
            string delimiterError;
            bool delimiterInvalid = !TryParseDelimiter(out sDelimiterNameOrNumber, out sColumnDelimiter, out delimiterError);
            if (encodingInvalid || delimiterInvalid)
            {
                // ListText is the bracketed text as held by the base, shown so the user sees what
                // was read; each failing property then adds its own line.
                sErrorMessage = "Invalid CSV property values: " + base.ListText;
                if (encodingInvalid)
                {
                    sErrorMessage = sErrorMessage + "\r\n- " + encodingError;
                }
                if (delimiterInvalid)
                {
                    sErrorMessage = sErrorMessage + "\r\n- " + delimiterError;
                }
                return false;
            }
            if (encoding != null)
            {
                sDetailedPropertyValuesDescrition = "File encoding is " + encoding.CodePage.ToString() + " / " + encoding.WebName + " / " + encoding.EncodingName;
            }
            if (!string.IsNullOrEmpty(sColumnDelimiter))
            {
                if (!string.IsNullOrEmpty(sDetailedPropertyValuesDescrition))
                {
                    sDetailedPropertyValuesDescrition = sDetailedPropertyValuesDescrition + "\r\n";
                }
                // A named or numeric DELIM value is echoed as given, for example TAB; otherwise
                // the actual delimiter is shown in quotes, such as ','.
                sDetailedPropertyValuesDescrition = sDetailedPropertyValuesDescrition + "Column delimiter is " + ((sDelimiterNameOrNumber == null) ? ("'" + sColumnDelimiter + "'") : sDelimiterNameOrNumber);
            }
            fileEncoding = encoding;
            columnDelimiter = sColumnDelimiter;
            return true;
        }

        /// <summary>
        /// Code page numbers are tried before names: "1252" gets code page 1252, while "UTF-8"
        /// fails int.Parse and is looked up by name instead. A value of 0 also falls through to the
        /// name lookup. An absent CP succeeds with a null encoding.
        /// </summary>
        private bool TryParseEncoding(out Encoding encoding, out string sErrorMessage)
        {
            encoding = null;
            sErrorMessage = null;
            string sValue = GetProperty("CP");
            if (string.IsNullOrEmpty(sValue))
            {
                return true;
            }
            try
            {
                int codepage = int.Parse(sValue);
                if (codepage != 0)
                {
                    encoding = Encoding.GetEncoding(codepage);
                    if (encoding != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            // Reached when the value is not a number, is 0, or names no known code page;
            // exceptions from both lookups are swallowed so only the final message reports the
            // failure.
            try
            {
                encoding = Encoding.GetEncoding(sValue);
                if (encoding != null)
                {
                    return true;
                }
            }
            catch
            {
            }
            sErrorMessage = FormatUnknownEncoding(sValue);
            return false;
        }

        /// <summary>
        /// An absent DELIM keeps the comma, and the four names map to fixed characters. Anything
        /// else must parse as an integer character code, so "124" yields '|'. The switch is
        /// case-sensitive, but the list is uppercased in the constructor, so tab written in the
        /// file name still matches TAB.
        /// </summary>
        private bool TryParseDelimiter(out string sDelimiterNameOrNumber, out string sDelimiter, out string sErrorMessage)
        {
            sErrorMessage = null;
            sDelimiter = ",";
            sDelimiterNameOrNumber = GetProperty("DELIM");
            if (string.IsNullOrEmpty(sDelimiterNameOrNumber))
            {
                return true;
            }
            switch (sDelimiterNameOrNumber)
            {
                case "TAB":
                    sDelimiter = "\t";
                    return true;
                case "COMMA":
                    sDelimiter = ",";
                    return true;
                case "SEMICOLON":
                    sDelimiter = ";";
                    return true;
                case "SPACE":
                    sDelimiter = " ";
                    return true;
                default:
                    try
                    {
                        char ch = (char) int.Parse(sDelimiterNameOrNumber);
                        sDelimiter = ch.ToString();
                        return true;
                    }
                    catch
                    {
                        sErrorMessage = FormatUnknownDelimiter(sDelimiterNameOrNumber);
                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns "" for a null or empty name, for a path with no file name part, and when no
        /// bracketed text is found.
        /// </summary>
        private static string ExtractPropertyList(string sFileName)
        {
            if (string.IsNullOrEmpty(sFileName))
            {
                return "";
            }
            if (string.IsNullOrEmpty(Path.GetFileName(sFileName)))
            {
                return "";
            }
            string s = TextHelper.SubstringBetween(sFileName, "[", "]");
            if (string.IsNullOrEmpty(s))
            {
                return "";
            }
            return s.ToUpper();
        }

        private string FormatUnknownEncoding(string sEncodingNameOrNumber)
        {
            return ("Unknown Encoding: " + sEncodingNameOrNumber);
        }

        private string FormatUnknownDelimiter(string sDelimiterNameOrNumber)
        {
            return ("Unknown delimiter: " + sDelimiterNameOrNumber);
        }
    }
}
