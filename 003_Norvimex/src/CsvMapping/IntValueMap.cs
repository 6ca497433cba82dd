/*
 * Uses the same loading scheme as CsvKeyValueMap but with integer keys. Each record's first field
 * is parsed with int.Parse and its second field becomes the value. Rows whose key fails to parse,
 * or whose key is already present, are logged and skipped. Any other failure stops reading and
 * returns false. Lookups scan the entries in either direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic.FileIO;

namespace CsvMapping
{
    internal class IntValueMap : Dictionary<int, string>
    {
        internal IntValueMap() : base()
        {
        }

        /// <summary>
        /// Any int, zero included, is a valid key; an empty value drops the pair, and a duplicate
        /// key makes Add throw.
        /// </summary>
        internal void AddEntry(int iKey, string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                return;
            }
            this.Add(iKey, sValue);
        }

        internal string GetValueByKey(int iKey)
        {
                #region

                // A missing key returns null.
                return(this.FirstOrDefault(x => x.Key == iKey).Value);

                #endregion
        }

        internal int GetKeyByValue(string sValue)
        {
                #region

                // A missing value returns 0, which cannot be told apart from a real key of 0.
                return(this.FirstOrDefault(x => x.Value == sValue).Key);

                #endregion
        }

        internal bool LoadFromCsvFile(string sCsvStringdMappingFileName, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            TextFieldParser parser = new TextFieldParser(sCsvStringdMappingFileName);
            return ParseCsvRows(parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool LoadFromCsvString(string sCsvString, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            // Unlike CsvKeyValueMap, no null check is made here; StringReader throws
            // ArgumentNullException for null.
            TextFieldParser parser = new TextFieldParser(new System.IO.StringReader(sCsvString));
            return ParseCsvRows(parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool ParseCsvRows(TextFieldParser parser, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            if (parser == null)
            {
                return (false);
            }
            parser.TextFieldType = FieldType.Delimited;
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
                    if (bFirtsLineContainsHeaders && fields.Count() < 2)
                    {
                        bResult = false;
                        break;
                    }
                    // Starts at 0, so a key that fails to parse is logged as 0.
                    int iKey=0;
                    try
                    {
                        // A key that fails to parse is reported and the row is skipped.
                        iKey = int.Parse(fields[0]);
                    }
                    catch
                    {
                        Norvimex.Logging.Logger.LogError("Duplicate key: " + iKey.ToString(), false);
                        continue;
                    }
                    try
                    {
                        // A duplicate key throws inside AddEntry, is logged, and the row is
                        // skipped.
                        this.AddEntry(iKey, fields[1]);
                    }
                    catch
                    {
                        Norvimex.Logging.Logger.LogError("Duplicate key: " + iKey.ToString(), false);
                    }
                }
            }
            catch (Exception e)
            {
                // Entries added before the failing record stay in the map.
                bResult = false;
            }
            parser.Close();
            return (bResult);
        }
    }
}
