/*
 * Holds lines given as one CRLF-separated string, a list or an array, and converts between these
 * forms on demand, caching each converted form in its field. Whichever fields are already set
 * decide what ToArray, ToList and ToText return. ContainsLine builds a hash set once from ToList.
 * Lines can also be loaded from and saved to a package tag through DiagramConversion.TagProperty
 * under a given tag name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EA;

namespace Norvimex.Reporting
{
    class TextLines
    {
        protected string sAllLines;
        protected List<string> lsLines;
        protected string[] asLines;

        protected System.Collections.Generic.HashSet<string> hsLines;


        // this has complexity of:  O (1)
        // instead of: Array.IndexOf(Array<T>, T) complexity is O (N) with length on the input array.
        internal bool ContainsLine(string aString)
        {
            // The set is built on the first call only, so lines changed afterwards are not seen by
            // later calls. Duplicate lines collapse into one entry.
            if (hsLines == null)
            {
                hsLines = new System.Collections.Generic.HashSet<string>();

                foreach (string curLine in ToList())
                {
                    try
                    {
                        hsLines.Add(curLine);
                    }
                    catch (Exception)
                    {
                    }
                }

            }

            return hsLines.Contains(aString);
        }


        protected static string[] LINE_SEPARATORS = new string[] { "\r\n" };

        internal TextLines() { }
        internal TextLines(string sAllStringLines)
        {
            sAllLines = sAllStringLines;
        }
        internal TextLines(List<string> listOfStrings)
        {
            lsLines = listOfStrings;
        }
        internal TextLines(string[] arrayOfStrings)
        {
            asLines = arrayOfStrings;
        }



        internal string[] ToArray()
        {
            // Precedence is array, then text, then list. The result is cached in asLines, and the
            // cached array itself is returned.
            if (asLines != null)
            {
                return asLines;
            }

            if (sAllLines != null)
            {
                // RemoveEmptyEntries drops blank lines, so "a\r\n\r\nb" gives two lines.
                return asLines = sAllLines.Split(LINE_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            }

            if (lsLines != null)
            {
                return asLines = (lsLines.ToArray());
            }

            return new string[0];
        }



        internal List<string> ToList()
        {
            if (lsLines != null)
            {
                // The cached list is returned by reference, so a caller that changes it changes
                // this object's lines.
                return lsLines;
            }

            if (asLines != null)
            {
                return lsLines = asLines.ToList<string>();
            }


            if (sAllLines != null)
            {
                asLines = sAllLines.Split(LINE_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
                return lsLines = asLines.ToList<string>();
            }

            return (new List<string>());
        }




        internal string ToText()
        {
            if (sAllLines != null)
            {
                return sAllLines;
            }

            if (lsLines != null)
            {
                // Every line, including the last, gets a trailing "\r\n", and the joined text is
                // cached in sAllLines.
                sAllLines = "";
                foreach (string curLine in lsLines)
                {
                    sAllLines += curLine + "\r\n";
                }

                return sAllLines;
            }

            if (asLines != null)
            {
                foreach (string curLine in asLines)
                {
                    sAllLines += curLine + "\r\n";
                }

                return sAllLines;
            }

            return "";
        }



        internal bool SaveToMemo(List<string> lStrings, EA.Package package, string sMemoTagName, bool bShowErrors = false)
        {
            // Writes the lines from this instance's ToList.
            return DiagramConversion.TagProperty.SavePackageTagLines(ToList(), package, sMemoTagName, bShowErrors);
        }


        internal bool LoadFromMemo(EA.Package package, string sMemoTagName)
        {
            // A null result from the helper is reported as false.
            lsLines = DiagramConversion.TagProperty.GetPackageTagLines(package, sMemoTagName);

            return lsLines != null;
        }

    }
}
