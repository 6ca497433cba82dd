/*
 * Loads two-column comma-separated text into a dictionary from the first field, or the whole row,
 * to the second field, and offers lookups in both directions. LoadFromFile and LoadFromString hand
 * a TextFieldParser to LoadFromParser, which skips an optional header row, keys each row and adds
 * it through AddEntry. Rows with an empty key or value are ignored, and duplicate keys are
 * reported and skipped. Any other exception ends loading with false. FindValue and FindKey scan
 * the entries linearly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Scopes
{
    class CsvStringMap : Dictionary<string, string>
    {
        internal const bool IsStrictMode = true;

        internal CsvStringMap() : base()
        {
        }

        /// <summary>
        /// Enters a pair (sKey, sValue) into the table. Empty keys and empty values are ignored. If the key already exists, an exception is thrown.
        /// </summary>
        internal void AddEntry(string sKey, string sValue)
        {
            // A null or empty key or value is dropped without error. Only a repeated key throws,
            // from Dictionary.Add.
            if (    sKey == null     || sKey == ""  
                 || sValue == null   || sValue == "")
            {
                return;
            }
            this.Add(sKey, sValue);
        }

        internal string FindValue(string sKey)
        {
            // Returns null when no key matches. The comparison is ordinal.
            string GUID = (from x in this where x.Key == sKey select x.Value).FirstOrDefault();
            return GUID;
        }

        internal string FindKey(string sValue)
        {
            // Several keys may share a value, and this returns the first one the enumeration
            // yields, or null when none matches.
            string GUID = (from x in this where x.Value == sValue select x.Key).FirstOrDefault();
            return GUID;
        }

        internal bool LoadFromFile(string sCsvStringdMappingFileName, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            // Opening the file happens before LoadFromParser's try block, so a missing file throws
            // to the caller.
            Microsoft.VisualBasic.FileIO.TextFieldParser Parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(sCsvStringdMappingFileName);
            return LoadFromParser(Parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool LoadFromString(string sCsvString, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            // A null string returns false before any parser is created.
            if (sCsvString == null)
            {
                return false;
            }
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
                    // Unlike CsvRowMap, rows with an empty first field are not skipped here. When
                    // the first field is the key, AddEntry's empty-key check ignores them instead.
                    if (bFirtsLineContainsHeaders)
                    {
                        if (iRow == 1)
                        {
                            continue;
                        }
                    }
                    if (bFirtsLineContainsHeaders)
                    {
                        // Without the header flag this check is skipped, so a one-field row makes
                        // Fields[1] throw. The outer catch then ends loading with false.
                        int CountOfFields = Fields.Count();
                        if (CountOfFields < 2)
                        {
                            bSuccess = false;
                            break;
                        }
                    }
                    // With the whole-row key the value is part of the key too: row k,v gives key
                    // "k,v" and value "v". Fields after the second are used only in a composite
                    // key.
                    var key = bKeyIsEntireCSvRow ? BuildCompositeKey(Fields) : Fields[0];
                    try
                    {
                        this.AddEntry(key, Fields[1]); 
                    }
                    catch
                    {
                        // Only duplicate keys reach this handler. The row is skipped and loading
                        // continues.
                        Utilities.MessageHelper.ShowError("Duplicate key: " + key, false);
                    }
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            // Reached after both a normal end and a caught exception, so the reader is released
            // either way.
            parser.Close();
            return bSuccess;
        }

        internal string BuildCompositeKey(string[] csvRow)
        {
            {
                string Line = "";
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
