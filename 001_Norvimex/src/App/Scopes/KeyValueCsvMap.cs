/*
 * Maps integer keys to text values read from comma-separated input, either a file or a string,
 * through TextFieldParser. Each data row gives the key in its first field and the value in its
 * second. Rows with an empty value are dropped, and parse or duplicate-key failures are reported
 * per row without stopping the load.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace App.Scopes
{
    internal class KeyValueCsvMap: Dictionary<Int32, string>
    {
        internal KeyValueCsvMap() {}

        /// <summary>
        /// Dictionary.Add throws on an existing key, so a duplicate reaches the caller as an
        /// exception.
        /// </summary>
        internal void AddIfNotEmpty(Int32 iKey, string sValue)
        {
            if ( string.IsNullOrEmpty(sValue) )
            {
                return;
            }
            this.Add(iKey, sValue);
        }

        internal string GetValueByKey(Int32 iKey)
        {
            // Linear scan; a missing key yields null, the default value of the pair.
            return this.FirstOrDefault(x => x.Key == iKey).Value;
        }

        internal Int32 GetKeyByValue(string sValue)
        {
            // Returns the first matching key in enumeration order, or 0 when the value is absent,
            // so a result of 0 cannot tell absence from a real key 0.
            return this.FirstOrDefault(x => x.Value == sValue).Key;
        }

        internal bool LoadFromCsvFile(string sCsvStringdMappingFileName, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            var parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(sCsvStringdMappingFileName);
            return this.ReadCsv(parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool LoadFromCsvString(string sCsvString, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
            var parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(new System.IO.StringReader(sCsvString));;
            return this.ReadCsv(parser, bFirtsLineContainsHeaders, bKeyIsEntireCSvRow);
        }

        internal bool ReadCsv(Microsoft.VisualBasic.FileIO.TextFieldParser parser, bool bFirtsLineContainsHeaders, bool bKeyIsEntireCSvRow = false)
        {
	        if (parser == null)
	        {
			    return false;
	        }
	        parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            parser.SetDelimiters(new string[] { "," });

            var bSucc = true;
	        Int32 iLineCount = 0;
	        try
	        {
                while (!parser.EndOfData)
			    {
                    //Get file fields
                    string[] sa = parser.ReadFields();
					iLineCount++;

				    if ( bFirtsLineContainsHeaders && iLineCount == 1 )
				    {
						// Do not convert this to short circuit code. 
					    // It is done in this way so that headers do not go through the first if statement below.
				    }
				    else
				    {
					    // With headers flagged, a row of fewer than two fields ends the load and
					    // makes the result false; without headers each row is attempted.
					    if ( (! bFirtsLineContainsHeaders) || sa.Count() >= 2 ) 
					    {
						    Int32 iKey = 0;
						    try 
						    {
							    // A non-numeric key is reported and the row is skipped.
							    iKey = Int32.Parse(sa[0]);
						    }
						    catch 
						    {
							    Utilities.MessageHelper.ShowError("Duplicate key: " + iKey.ToString(), false);
							    continue;
						    }
						    try
						    {
							    this.AddIfNotEmpty(iKey, sa[1]);
							    continue;
						    }
						    catch
						    {
							    Utilities.MessageHelper.ShowError("Duplicate key: " + iKey.ToString(), false);
							    continue;
						    }
					    }
					    else
					    {
						    bSucc = false;
						    break;
					    }
				    }
			    }
		    } 
		    catch (Exception)
		    {
			    // Parser errors such as a malformed line end the loop with false, but entries
			    // added before the error stay in the map.
			    bSucc = false;
		    }
		    parser.Close();
		    return bSucc;
	    }
    }
}
