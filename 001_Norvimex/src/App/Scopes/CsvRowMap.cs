/*
 * Loads comma-separated text from a file or a string into a dictionary that maps a key to the
 * non-empty fields of its row. Both loaders wrap the text in a TextFieldParser and pass it to
 * LoadFromParser. LoadFromParser reads row by row, drops the header row when asked, removes empty
 * fields, and keys each row by its first field or by the whole row rejoined with commas. A
 * duplicate key is reported through a message and the row is skipped, so loading goes on. Any
 * other exception ends loading with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Scopes
{
    /// <summary>
    /// A dictionary that is intended for mapping a key to an array of strings.
    /// </summary>
    class CsvRowMap: Dictionary<string, string[]>
    {
        internal const bool IsStrictMode = true;

        internal CsvRowMap() : base()
        {
        }

        /// <summary>
        /// Enters a pair (sKey, sValue) into the table. Empty keys and empty values are ignored. If the key already exists, an exception is thrown.
        /// </summary>
        internal void AddRow(string sKey, string[] sValue)
        {
            // Rows with a null or empty key or with no fields are dropped silently. A repeated key
            // makes Dictionary.Add throw, and LoadFromParser catches that for each row.
            if (sKey == null || sKey == "" || sValue.Length == 0)
            {
                return;
            }
            this.Add(sKey, sValue);
        }

        internal string[] FindRow(string sKey)
        {
            // Scans every entry with ordinal string equality and returns null when no key matches,
            // including when sKey is null.
            return (from x in this where x.Key == sKey select x.Value).FirstOrDefault();
        }

        internal bool LoadFromFile(string sCsvStringdMappingFileName, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            // The file is opened here, outside LoadFromParser's try block, so a missing or
            // unreadable file throws to the caller instead of returning false.
            Microsoft.VisualBasic.FileIO.TextFieldParser Parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(sCsvStringdMappingFileName);
            return LoadFromParser(Parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool LoadFromString(string sCsvString, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            // Unlike CsvStringMap.LoadFromString there is no null guard, so a null string throws
            // from the StringReader constructor.
            var sr = new System.IO.StringReader(sCsvString);

            Microsoft.VisualBasic.FileIO.TextFieldParser Parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(sr);
            return LoadFromParser(Parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool LoadFromParser(Microsoft.VisualBasic.FileIO.TextFieldParser parser, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            if (parser == null)
            {
                return false;
            }
            parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            parser.SetDelimiters(new string[] { "," });

            bool bSuccess = true;
            int iRow = 0;
            try
            {
                while (!parser.EndOfData)
                {
                    string[] Fields = parser.ReadFields();
                    iRow++;
                    // A row with an empty first field is skipped after iRow has been counted, so
                    // the header is still recognised as row 1.
                    if (string.IsNullOrEmpty(Fields[0]))
                    {
                        continue;
                    }
                    if (bFirtsLineContainsHeaders)
                    {
                        if (iRow == 1)
                        {
                            continue;
                        }
                    }
                    if (bFirtsLineContainsHeaders)
                    {
                        // The two-field minimum is checked only when headers are expected. A
                        // shorter row stops loading with false, and rows already added stay in the
                        // map.
                        int CountOfFields = Fields.Count();
                        if (CountOfFields < 2)
                        {
                            bSuccess = false;
                            break;
                        }
                    }
                    //Filter away empty fields of the CSV line
                    Fields = Fields.Where(x => !string.IsNullOrEmpty(x)).ToArray();

                    // Empty fields were removed, so positions shift: the row a,,b gives key "a,b"
                    // with the whole-row key and value {"a","b"}. Fields[0] is unchanged because
                    // it was checked to be non-empty.
                    var key = bKeyIsEntireCSvRow ? BuildCompositeKey(Fields) : Fields[0];
                    try 
                    {
                        this.AddRow(key, Fields);
                    }
                    catch 
                    {
                        // Only the duplicate-key exception from AddRow lands here. The row is
                        // skipped and the loop goes on with the next one.
                        Utilities.MessageHelper.ShowError("Duplicate key: " + key, false);
                    }
                }
            }
            catch (Exception)
            {
                // A parser error such as a malformed line ends the whole load, and rows read
                // before it remain in the map.
                bSuccess = false;
            }
            parser.Close();
            return bSuccess;
        }

        internal string BuildCompositeKey(string[] csvRow)
        {
            {
                string Line = "";
                // Joins the fields with commas and no quoting: {"x","y","z"} gives "x,y,z", and an
                // empty array gives an empty string.
                for (int i = 0; i < csvRow.Count(); i++)
                {
                    if (i > 0)
                    {
                        Line += ",";
                    }
                    Line += csvRow[i];
                }
                return Line;
            }
        }
    }
}
