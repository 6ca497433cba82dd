/*
 * Holds one XDocument in Document, which is loaded from a string, a file or a URI, and is then
 * saved to a file or rendered as a string. Failures are never thrown. They are written to the
 * console and reported as a false or null return, and Document keeps its previous value.
 */
using System;
using System.Xml.Linq;


namespace Helpers
{
    // - simple mechanism to easily load and save XML files
    internal class XmlStore
    {
        internal XDocument Document;

        internal XmlStore()
        {
            Document = new XDocument();
        }

        /// <summary>
        /// If parsing fails, Document stays null. SaveToFile then reports failure, and ToXmlString
        /// returns null.
        /// </summary>
        internal XmlStore(string s)
        {
            try
            {
                Document = XDocument.Parse(s);
            }
            catch (Exception)
            {
                Console.WriteLine();
                Console.WriteLine("Could not parse XML string ");
                Console.WriteLine();
            }
        }

        // - load an XML from a general uri -> FILE or HTTP

        internal bool LoadFromFile(string sXmluri, string sDescription)
        {
            try
            {
                // XDocument.Load accepts either a file path or a URI.
                Document = XDocument.Load(sXmluri);
            }
            catch (Exception e)
            {
                Console.WriteLine();
                Console.WriteLine("Could not load XML file (" + sDescription + "): " + sXmluri);
                Console.WriteLine();
                Console.WriteLine("Details: " + e?.ToString());
                Console.WriteLine();
                return false;
            }
            return true;
        }

        internal bool SaveToFile(string sXmlPathName, string sDescription)
        {
            try
            {
                // Save overwrites an existing file at that path.
                Document.Save(sXmlPathName);
            }
            catch (Exception e)
            {
                Console.WriteLine();
                Console.WriteLine("Could not save XML file (" + sDescription + "): " + sXmlPathName);
                Console.WriteLine();
                Console.WriteLine("Details: " + e?.ToString());
                Console.WriteLine();
                return false;
            }
            return true;
        }

        internal string ToXmlString(string sDescription)
        {
            string sSavedString = null;
            try
            {
                sSavedString = Document.ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine();
                Console.WriteLine("Could not save as XML string (" + sDescription + ")");
                Console.WriteLine();
                Console.WriteLine("Details: " + e?.ToString());
                Console.WriteLine();
            }
            return sSavedString;
        }

    }

}
