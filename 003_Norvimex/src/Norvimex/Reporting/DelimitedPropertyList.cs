/*
 * Edits and reads a single string of name=value pairs separated by a delimiter, ';' by default.
 * Each change rewrites the stored text, which the getters and ToDictionary then split again, so
 * that string is the only state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norvimex.Reporting
{
    class DelimitedPropertyList
    {
        private string sListText;
        protected char DelimiterAsChar = ';';
        protected string DelimiterAsString = ";";

        internal DelimitedPropertyList(string sListOfPropVals, char delimiter = ';')
        {
            sListText = sListOfPropVals;
            DelimiterAsChar = delimiter;
            DelimiterAsString = DelimiterAsChar.ToString();
        }

        internal string ListText
        {
            get
            {
                return sListText;
            }
        }

        /// <summary>
        /// Example with "a=1;b=2": SetProperty("b","3") gives "a=1;b=3;" and SetProperty("c","9")
        /// gives "a=1;b=2;c=9;". Only the first pair with a matching name is changed; a missing
        /// name is appended.
        /// </summary>
        internal string SetProperty(string sPropertyName, string sValue)
        {
            List<string> lstProps = new List<string>();

            bool bFound = false;

            if (!(string.IsNullOrEmpty(sListText)))
            {
                // Empty segments are dropped, so the trailing delimiter left by earlier calls adds
                // no blank item.
                lstProps = sListText.Split(new[] { DelimiterAsChar }, StringSplitOptions.RemoveEmptyEntries).ToList();

                foreach (string sPropVal in lstProps)
                {
                    string[] split = sPropVal.Split('=');
                    if (split.Count() >= 2)
                    {
                        if (split[0] == sPropertyName)
                        {
                            split[1] = sValue;
                            lstProps[lstProps.IndexOf(sPropVal)] = string.Join("=", split);

                            bFound = true;

                            break;
                        }
                    }
                }
            }

            if (!bFound)
            {
                lstProps.Add(sPropertyName + "=" + sValue);
            }

            sListText = string.Join(DelimiterAsString, lstProps);

            // The trailing delimiter is kept in the stored text as well as returned.
            return sListText += DelimiterAsString;
        }

        internal string GetProperty(string sPropertyName)
        {
            // Returns the value of the first pair with this name (the text up to any further '='),
            // or null when no pair matches. Names compare case-sensitively.
            foreach (string sPropVal in sListText.Split(DelimiterAsChar))
            {
                string[] split = sPropVal.Split('=');
                if (split.Count() >= 2)
                {
                    if (split[0] == sPropertyName)
                    {
                        return split[1];
                    }
                }
            }

            return null;
        }

        internal string RemoveProperty(string sProperty)
        {
            if (string.IsNullOrEmpty(sListText))
            {
                return sListText;
            }

            List<string> lstProps = sListText.Split(new[] { DelimiterAsChar }, StringSplitOptions.RemoveEmptyEntries).ToList();

            foreach (string sPropVal in lstProps)
            {
                string[] split = sPropVal.Split('=');

                if (split.Count() >= 2)
                {
                    if (split[0] == sProperty)
                    {
                        // The break right after Remove is needed, because continuing a foreach
                        // over a list changed inside it throws.
                        lstProps.Remove(sPropVal);

                        break;
                    }
                }
            }

            // As in SetProperty, the result ends with the delimiter; an unmatched name still
            // rewrites the text into this form.
            sListText = string.Join(DelimiterAsString, lstProps);

            return sListText += DelimiterAsString;
        }

        internal Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();

            foreach (string sPropVal in sListText.Split(DelimiterAsChar))
            {
                string[] split = sPropVal.Split('=');

                if (split.Count() >= 2)
                {
                    // A name that occurs more than once keeps its last value.
                    kvp[split[0]] = split[1];
                }
            }

            return kvp;
        }
    }
}
