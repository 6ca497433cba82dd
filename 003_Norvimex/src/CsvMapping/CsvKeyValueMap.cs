/*
 * Loads two-column comma-separated text, from a file or a string, into a string-to-string
 * dictionary and looks entries up by key or by value. Both loaders build a TextFieldParser and
 * hand it to ParseCsvRows. ParseCsvRows skips an optional header record, takes the key from the
 * first field or from the whole rejoined row, and takes the value from the second field. Each pair
 * goes through AddEntry. A duplicate key is logged and skipped while reading continues. Any other
 * failure returns false but keeps the entries already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CsvMapping
{
    internal class CsvKeyValueMap : Dictionary<string, string>
    {
        internal const bool create_a_change_if_schema_version_differs = true;
        internal CsvKeyValueMap() : base()
        {
        }

        /// <summary>
        /// Pairs with a null or empty key or value are dropped without notice; Dictionary.Add
        /// throws ArgumentException for a key already present, which ParseCsvRows catches and logs.
        /// </summary>
        internal void AddEntry(string sKey, string sValue)
        {
            if (string.IsNullOrEmpty(sKey) || string.IsNullOrEmpty(sValue))
            {
                return;
            }
            this.Add(sKey, sValue);
        }

        /// <summary>
        /// Scans entries linearly instead of using the indexer, so a missing key gives the default
        /// pair and returns null rather than throwing.
        /// </summary>
        internal string GetValueByKey(string sKey)
        {
                #region

                return(this.FirstOrDefault(x => x.Key == sKey).Value);

                #endregion
        }

        /// <summary>
        /// Returns the key of the first entry in enumeration order with that value, or null if none
        /// matches.
        /// </summary>
        internal string GetKeyByValue(string sValue)
        {
                #region

                return(this.FirstOrDefault(x => x.Value == sValue).Key);

                #endregion
        }

        internal bool LoadFromCsvFile(string sCsvStringdMappingFileName, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(sCsvStringdMappingFileName);
            return ParseCsvRows(parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool LoadFromCsvString(string sCsvString, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            // A null string is rejected before a parser is built.
            if (sCsvString == null)
            {
                return (false);
            }
            Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(new System.IO.StringReader(sCsvString));
            return ParseCsvRows(parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        /// <summary>
        /// The caller's parser is closed before returning.
        /// </summary>
        internal bool ParseCsvRows(Microsoft.VisualBasic.FileIO.TextFieldParser parser, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            if (parser == null)
            {
                return (false);
            }
            parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            parser.SetDelimiters(",");

            bool bResult = true;
            int iLineNumber = 0;
            try
            {
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    iLineNumber++;
                    if (bFirtsLineContainsHeaders && iLineNumber == 1)
                    {
                        // Ignore first record if it is a header record.
                        continue;
                    }
                    // This field-count check only runs when headers are expected; without headers,
                    // a one-field row makes fields[1] throw, the outer catch sets false and
                    // reading stops.
                    if (bFirtsLineContainsHeaders && fields.Count() < 2)
                    {
                        bResult = false;
                        break;
                    }
                    // With bKeyIsEntireCSvRow, the record a,b gives the key "a,b" and the value
                    // "b"; otherwise the key is "a".
                    string sKey = bKeyIsEntireCSvRow ? JoinCsvRow(fields) : fields[0];
                    try
                    {
                        // A duplicate key throws here; it is logged and the loop moves on to the
                        // next record.
                        AddEntry(sKey, fields[1]);
                    }
                    catch
                    {
                        Norvimex.Logging.Logger.LogError("Duplicate key: " + sKey, false);
                    }
                }
            }
            catch (Exception e)
            {
                // A malformed record also ends up here, leaving the earlier entries in place.
                bResult = false;
            }
            parser.Close();
            return (bResult);
        }

        /// <summary>
        /// Joins fields with commas, e.g. {"a","b","c"} gives "a,b,c" and an empty array gives "";
        /// quotes stripped by the parser are not restored.
        /// </summary>
        internal string JoinCsvRow(string[] csvRow)
        {
            string sKey = "";
            for (int iIndex = 0; iIndex < csvRow.Count(); iIndex++)
            {
                if (iIndex > 0)
                {
                    sKey += ",";
                }
                sKey += csvRow[iIndex];
            }
            return (sKey);
        }
    }
}
