using System;
using System.Text;

namespace App.Csv
{
    // CSV "File" description
    internal class CsvFileSettings : Hierarchy.DelimitedFileBase
    {
        /// <summary>
        /// The separator between settings inside the brackets, and also the character used for the
        /// SEMICOLON delimiter.
        /// </summary>
        internal const char SettingsSeparator = ';';
        internal const string SettingsOpenBracket = "[";      // Before
        internal const string SettingsCloseBracket = "]";      // After
        internal const string ValueSeparator = ",";        // Standard delimiter between CSV coulumns

        // Globales variables within the CSV file
        internal Encoding fileEncoding;
        /// <summary>
        /// Comma is the default until TryLoadSettings succeeds with another delimiter.
        /// </summary>
        internal string columnDelimiter = ValueSeparator;

        /// <summary>
        /// Settings come from the file name, e.g. "data[CP1252;DELIM=TAB].csv". The bracket text is
        /// upper-cased before it is parsed by the base class.
        /// </summary>
        internal CsvFileSettings(string sFileName) : base(ExtractSettingsText(sFileName), SettingsSeparator)
        {
        }

        /// <summary>
        /// Checks the CSV file for global properties
        /// </summary>
        /// <param name="encoding">Character encoding</param>
        /// <param name="sColumnDelimiter">Column Delimiter</param>
        /// <param name="sDetailedPropertyValuesDescrition">Feedback for the found settings</param>
        /// <param name="sErrorMessage">Error message</param>
        /// <returns>TRUE = CSV import global settings are OK / FALSE otherwise</returns>
        internal bool TryLoadSettings(out Encoding encoding, out string sColumnDelimiter, out string sDetailedPropertyValuesDescrition, out string sErrorMessage)
        {
            sDetailedPropertyValuesDescrition = null;
            sErrorMessage = null;
            string sDelimiterNameOrNumber = null;
            string sEncodingErrorMessage = null;
            // Both settings are always evaluated so that one error message can report every
            // invalid value together.
            bool bEncodingInvalid = !TryGetEncoding(out encoding, out sEncodingErrorMessage);
            string sDelimiterErrorMessage = null;
            bool bDelimiterInvalid = !TryGetColumnDelimiter(out sDelimiterNameOrNumber, out sColumnDelimiter, out sDelimiterErrorMessage);

            // Non-short-circuit | is used, though both flags are already computed at this point.
            if (bEncodingInvalid | bDelimiterInvalid)
            {
                sErrorMessage = "Invalid CSV property values: " + DefinitionText;
                if (bEncodingInvalid)
                {
                    sErrorMessage += "\r\n- " + sEncodingErrorMessage;
                }
                if (bDelimiterInvalid)
                {
                    sErrorMessage += "\r\n- " + sDelimiterErrorMessage; 
                }
                return false;
            }
            // A null encoding means no CP setting was given, and the caller falls back to the
            // StreamWriter default.
            if (encoding != null)
            {   // Detailed descr.
                sDetailedPropertyValuesDescrition = "File encoding is " + encoding.CodePage + " / " + encoding.WebName + " / " + encoding.EncodingName;
            }
            if (!string.IsNullOrEmpty(sColumnDelimiter))
            {   // Detailed descr.
                if (!string.IsNullOrEmpty(sDetailedPropertyValuesDescrition))
                {
                    sDetailedPropertyValuesDescrition += "\r\n";
                }
                sDetailedPropertyValuesDescrition += "Column delimiter is " + (sDelimiterNameOrNumber != null ? sDelimiterNameOrNumber : "'" + sColumnDelimiter + "'");
            }

            // Global parameters known to entire CSV object
            fileEncoding = encoding;
            // The fields are only updated on success, so on failure the earlier values stay in
            // place.
            columnDelimiter = sColumnDelimiter;
            return true;
        }

        /// <summary>
        /// Searches for a character encoding definition within the CSV file and returns the code page value.
        /// Example: A definition like "[CP1252]" will return 1252 defining a ANSI encoding
        /// </summary>
        /// <param name="encoding">character encoding or null (if not available or unknown)</param>
        /// <returns>TRUE/FALSE</returns>
        private bool TryGetEncoding(out Encoding encoding, out string sErrorMessage)
        {
            encoding = null;
            sErrorMessage = null;
            // Because the text is upper-cased, names are looked up in upper case, e.g. "UTF-8".
            // Encoding names match regardless of case.
            string sEncodingNameOrNumber = GetValue("CP");
            if (string.IsNullOrEmpty(sEncodingNameOrNumber))
            {
                return true;
            }

            try
            {   // 1) Try to find the encoding from the code page number by calling {Encoding.GetEncoding (int codepage)} 
                // A non-numeric value throws here and falls through to the lookup by name; "0" is
                // skipped because code page 0 is not a concrete file encoding.
                int iCodePage = int.Parse(sEncodingNameOrNumber);
                if (iCodePage != 0)
                {
                    encoding = Encoding.GetEncoding(iCodePage);
                    if (encoding != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            try
            {   // 2) Try to find the encoding from the name by calling Encoding.GetEncoding(string name)
                // A number that is not a valid code page is also tried as a name; if both attempts
                // fail, an error is reported.
                encoding = Encoding.GetEncoding(sEncodingNameOrNumber);
                if (encoding != null)
                {
                    return true;
                }
            }
            catch
            {
            }

            sErrorMessage = GetUnknownEncodingMessage(sEncodingNameOrNumber);
            return false;
        }

        /// <summary>
        /// Returns the column (field) delimiter defined via a pair of {[...]}
        /// </summary>
        /// <param name="sDelimiterNameOrNumber">e.g.[TAB] or [SEMICOLON] etc.</param>
        /// <param name="sDelimiter">e.g. "\t"</param>
        /// <param name="sErrorMessage"></param>
        /// <returns>TRUE = delimiter known / FALSE otherwise</returns>
        private bool TryGetColumnDelimiter(out string sDelimiterNameOrNumber, out string sDelimiter, out string sErrorMessage)
        {
            sErrorMessage = null;
            // Comma is returned when no DELIM setting is present.
            sDelimiter = ValueSeparator;

            sDelimiterNameOrNumber = GetValue("DELIM");
            if (string.IsNullOrEmpty(sDelimiterNameOrNumber))
            {   // {ValueSeparator} is known
                return true;
            }

            // Names are compared in upper case, which matches because ExtractSettingsText
            // upper-cases the whole text.
            switch (sDelimiterNameOrNumber)
            {   // Some named characters
                case "TAB":
                    sDelimiter = "\t";
                    return true;
                case "COMMA":
                    sDelimiter = ValueSeparator;
                    return true;
                case "SEMICOLON":
                    sDelimiter = SettingsSeparator.ToString();
                    return true;
                case "SPACE":
                    sDelimiter = " ";
                    return true;
                default:
                    try
                    {
                        // Other values are read as a decimal character code, e.g. "124" gives '|'.
                        // Values above 65535 wrap around silently through the char cast, and
                        // negative values are also accepted.
                        char cColumnDelimiter = (char)Int32.Parse(sDelimiterNameOrNumber);
                        sDelimiter = cColumnDelimiter.ToString();
                        return true;
                    }
                    catch
                    {
                        sErrorMessage = GetUnknownDelimiterMessage(sDelimiterNameOrNumber);
                        return false;
                    }
            }
        }

        /// <summary>
        /// Checks whether the file or file name includes special character definitions within {[...]}
        /// and returns the character string included within the {[...]} in upper case
        /// </summary>
        /// <param name="sFileName">A file name</param>
        /// <returns>Always a string, but this string is empty if condition checks failed</returns>
        private static string ExtractSettingsText(string sFileName)
        {
            if (string.IsNullOrEmpty(sFileName))
            {
                return "";
            }

            // Does {sFileName} represent a file name
            if (string.IsNullOrEmpty(System.IO.Path.GetFileName(sFileName)))
            {
                return "";
            }

            // Extract the character string between the first pair of {[...]}
            string sBoundaries = Hierarchy.StereotypeMatcher.ExtractBetween(sFileName, SettingsOpenBracket, SettingsCloseBracket);
            if (string.IsNullOrEmpty(sBoundaries))
            {
                return "";
            }

            return sBoundaries.ToUpper();
        }

        /// <summary>
        /// Unknown encoding definition within CSV file
        /// </summary>
        /// <param name="sEncodingNameOrNumber">Only for documentation purposes</param>
        /// <returns>Error message</returns>
        private string GetUnknownEncodingMessage(string sEncodingNameOrNumber)
        {
            return "Unknown Encoding: " + sEncodingNameOrNumber;
        }

        /// <summary>
        /// Unknown field/column delimiter definition within CSV file
        /// </summary>
        /// <param name="sDelimiterNameOrNumber">Only for documentation purposes</param>
        /// <returns>Error message</returns>
        private string GetUnknownDelimiterMessage(string sDelimiterNameOrNumber)
        {
            return "Unknown delimiter: " + sDelimiterNameOrNumber;
        }
    }
}
