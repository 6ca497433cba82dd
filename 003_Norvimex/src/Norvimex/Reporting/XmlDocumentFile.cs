/*
 * Holds an XDocument and loads, saves or serializes it. Every failure becomes a console message
 * plus a false or null result instead of an exception.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Schema;

namespace Norvimex.Reporting
{
    class XmlDocumentFile
    {
        internal XDocument Document;

        internal XmlDocumentFile()
        {
            Document = new XDocument();
        }

        internal XmlDocumentFile(string s)
        {
            try
            {
                // On a parse failure Document stays null. Save then returns false and ToXmlString
                // returns null, because their catch blocks handle the resulting exception.
                Document = XDocument.Parse(s);
            }
            catch (Exception)
            {
                Console.WriteLine();
                Console.WriteLine("Could not parse XML string ");
                Console.WriteLine();
            }
        }

        /// <summary>
        /// sDescription only labels the error message.
        /// </summary>
        internal bool Load(string sXmluri, string sDescription)
        {
            try
            {
                // Assigned only on success, so a failed load keeps the previous document.
                Document = XDocument.Load(sXmluri);
            }
            catch (Exception excp)
            {
                Console.WriteLine();
                Console.WriteLine("Could not load XML file (" + sDescription + "): " + sXmluri);
                Console.WriteLine();
                Console.WriteLine("Details: " + excp + "");
                Console.WriteLine();
                return false;
            }

            return true;
        }


        internal bool Save(string sXmlPathName, string sDescription)
        {
            try
            {
                // Any existing file at this path is replaced.
                Document.Save(sXmlPathName);
            }
            catch (Exception excp)
            {
                Console.WriteLine();
                Console.WriteLine("Could not save XML file (" + sDescription + "): " + sXmlPathName);
                Console.WriteLine();
                Console.WriteLine("Details: " + excp + "");
                Console.WriteLine();
                return false;
            }

            return true;
        }

        internal string ToXmlString(string sDescription)
        {
            string sOutput = null;

            try
            {
                // ToString gives indented XML without the XML declaration.
                sOutput = Document.ToString();
            }
            catch (Exception excp)
            {
                Console.WriteLine();
                Console.WriteLine("Could not save as XML string (" + sDescription + ")");
                Console.WriteLine();
                Console.WriteLine("Details: " + excp + "");
                Console.WriteLine();
            }

            // Null signals that serialization failed.
            return sOutput;
        }

    }
}
