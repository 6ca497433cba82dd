using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace ChartGeneration
{
    class ChartXmlBuilder
    {
        internal XDocument Document;

        internal XElement ChartRoot;

        /// <summary>
        /// Parses the chart configuration and removes its existing datasets.
        /// </summary>
        /// <param name="sPropertyValue"></param>
        internal ChartXmlBuilder(string sPropertyValue)
        {
            // The value must parse as XML with a root "chart" element, or the clean-up below
            // throws.
            Document = XDocument.Parse(sPropertyValue);

            ChartRoot = Document.XPathSelectElement("/chart");

            /*first of all delete existing datasets */
            IEnumerable<XElement> ItemsToDelete = (from item in ChartRoot.Elements() select item).ToList();

            foreach (XElement item in ItemsToDelete)
            {
                if (item.Name == "dataset")
                {
                    item.Remove();
                }
            }
        }

        /// <summary>
        /// Adds a dataset with one row per value of the time series.
        /// </summary>
        /// <param name="dateTimeSeries"></param>
        /// <param name="templateTimeSeriesProperty"></param>
        /// <returns></returns>
        internal bool AddDataset(Hierarchy.DateTimeSeries dateTimeSeries, PropertyMapping templateTimeSeriesProperty)
        {
            XElement datasetElement = new XElement("dataset");
            datasetElement.SetAttributeValue("series", templateTimeSeriesProperty.Alias);
            foreach (System.Collections.Generic.KeyValuePair<System.DateTime, Hierarchy.SeriesValue> item in dateTimeSeries)
            {
                Hierarchy.SeriesValue lnValueAtSpecificDateTime = item.Value;

                XElement rowElement = CreateRow(lnValueAtSpecificDateTime);
                datasetElement.Add(rowElement);
            }

            // True when the series has no entries; an empty dataset is not added to the chart.
            if (datasetElement.IsEmpty)
            {
                return false;
            }

            ChartRoot.Add(datasetElement);

            return true;
        }

        /// <summary>
        /// Creates a row element holding the date and the value.
        /// </summary>
        /// <param name="lnValueAtSpecificDateTime"></param>
        /// <returns></returns>
        internal XElement CreateRow(Hierarchy.SeriesValue lnValueAtSpecificDateTime)
        {
            XElement rowElement = new XElement("row");
            // Each date is written as text by the formatter, so the format is set there and not
            // here.
            rowElement.SetAttributeValue("date", Hierarchy.DateFormatter.Format(lnValueAtSpecificDateTime.Date));
            rowElement.SetAttributeValue("value", lnValueAtSpecificDateTime.Value);
            return rowElement;
        }


        /// <summary>
        /// Serializes the chart element.
        /// </summary>
        /// <returns></returns>
        internal string ToXmlString()
        {
            return Serialize(ChartRoot); 
        }

        internal string Serialize<T>(T value)
        {
            //Create our own namespaces for the output
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

            //Create an XmlSerializer for the type of value
            System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(value.GetType());

            //(Optional) remove the XML declaration by configuring an XmlWriter
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;

            //Write the XML tree to a string
            using (System.IO.StringWriter textWriter = new System.IO.StringWriter())
            {
                using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(textWriter, settings))
                {
                    serializer.Serialize(xmlWriter, value, ns);
                    // Read inside the writer's using block, before the writer is disposed; text
                    // still buffered in the writer may not be in it yet.
                    return textWriter.ToString();
                }
            }
        }
    }
}
