/*
 * Holds a mapping from input field names to target field names, filled from a comma-separated file
 * with two columns whose first row is skipped as a header. LoadMappingFile reports any failure
 * through MessageHelper and returns false. The two lookups scan the entries in either direction
 * and return null when nothing matches.
 */
namespace FieldMapping
{
    using Microsoft.VisualBasic.FileIO;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Utilities;

    internal class FieldMappingDictionary : Dictionary<string, string>
    {
        internal FieldMappingDictionary()
        {
        }

        internal void AddMapping(string sInputFieldName, string sTargetFieldName)
        {
            // Pairs with a null or empty side are dropped silently. A duplicate input name makes
            // base.Add throw ArgumentException, which LoadMappingFile catches and treats as a
            // failed load.
            if (!string.IsNullOrEmpty(sInputFieldName) && !string.IsNullOrEmpty(sTargetFieldName))
            {
                base.Add(sInputFieldName, sTargetFieldName);
            }
        }

        internal bool LoadMappingFile(string sCsvFieldMappingFileName)
        {
            TextFieldParser parser = null;
            try
            {
                // The constructor throws if the file cannot be opened. The exception is swallowed,
                // and the null parser then leads to the error below.
                parser = new TextFieldParser(sCsvFieldMappingFileName);
            }
            catch (Exception)
            {
            }
            if (parser == null)
            {
                MessageHelper.ShowError("Could not open field mapping file: " + sCsvFieldMappingFileName, false);
                return false;
            }
            parser.TextFieldType = FieldType.Delimited;
            parser.SetDelimiters(new string[] { "," });
            bool flag = true;
            int num = 0;
            try
            {
                while (!parser.EndOfData)
                {
                    string[] strArray = parser.ReadFields();
                    num++;
                    // Row 1 is the header and is skipped. Columns after the second are ignored.
                    if (num != 1)
                    {
                        if (strArray.Count<string>() >= 2)
                        {
                            this.AddMapping(strArray[0], strArray[1]);
                        }
                        else
                        {
                            // A short row stops reading, but the mappings added before it stay in
                            // the dictionary.
                            flag = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                flag = false;
            }
            if (!flag)
            {
                MessageHelper.ShowError("Invalid field name mapping file: " + sCsvFieldMappingFileName, false);
            }
            parser.Close();
            return flag;
        }

        internal string GetTargetField(string sInputFieldName)
        {
            // Compares keys with ordinal ==, so an absent name yields null instead of the
            // KeyNotFoundException an indexer would throw.
            return this.FirstOrDefault<KeyValuePair<string, string>>((Func<KeyValuePair<string, string>, bool>) (x => (x.Key == sInputFieldName))).Value;
        }

        internal string GetInputField(string sTargetFieldName)
        {
            // Reverse lookup by value. If several input names map to the same target, the first
            // one in enumeration order wins.
            return this.FirstOrDefault<KeyValuePair<string, string>>((Func<KeyValuePair<string, string>, bool>) (x => (x.Value == sTargetFieldName))).Key;
        }
    }
}
