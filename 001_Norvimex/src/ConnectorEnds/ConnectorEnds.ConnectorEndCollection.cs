/*
 * Holds connector ends keyed by string, filled either from an EA SQL query or by single adds, and
 * offers a set-difference helper. LoadFromQuery parses the XML returned by SQLQuery and adds one
 * entry per row. The Try... methods keep the first entry for a key and report failure only when an
 * exception is thrown.
 */
using System;
using System.Collections.Generic;
using App.DiagramMaintenance;
using Messages;
using Configuration;

namespace ConnectorEnds
{
    class ConnectorEndCollection : Dictionary<string, ConnectorEnds2>
    {
        internal ConnectorEndCollection()
        {
        }

        internal int LoadFromQuery(string sqlSelect)
        {
            string xml = RepositoryHolder.Connection.ElementRepository.SQLQuery(sqlSelect);

            System.Xml.XmlDocument result = new System.Xml.XmlDocument();
            result.LoadXml(xml);

            foreach (System.Xml.XmlNode Row in result.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row"))
            {
                string key = Row[ConnectorEnds2.KeyColumn].InnerText;
                try
                {
                    // Dictionary.Add throws on a duplicate key and the exception is ignored, so
                    // the first row for a key wins.
                    this.Add(key, new ConnectorEnds2(key));
                }
                catch { }
            }

            // Returns the total entry count, which includes entries that were present before this
            // call.
            return this.Count;
        }

        internal bool TryAddConnectorEnd(ConnectorEnds2 connectorEnds)
        {
            try
            {
                // An existing key is left unchanged but still returns true; false comes only from
                // an exception, such as a null key or a null argument.
                if (!this.ContainsKey(connectorEnds.GetKey()))
                {
                    this.Add(connectorEnds.GetKey(), connectorEnds);
                }
                return true;
            }
            catch (Exception) { }

            return false;
        }

        internal bool TryAddPair(KeyValuePair<string, ConnectorEnds2> kvp)
        {
            try
            {
                if (!this.ContainsKey(kvp.Key))
                {
                    this.Add(kvp.Key, kvp.Value);
                }
                return true;
            }
            catch (Exception) { }

            return false;
        }

        internal bool TryAddEnd(string Key, ConnectorEnds2 connectorEnds)
        {
            try
            {
                if (!this.ContainsKey(Key))
                {
                    this.Add(Key, connectorEnds);
                }
                return true;
            }
            catch (Exception) { }

            return false;
        }

        internal ConnectorEndCollection ExceptWith(ConnectorEndCollection otherCED)
        {
            ConnectorEndCollection result = new ConnectorEndCollection();

            // Null values are skipped, and kept entries are keyed by GetKey, which may differ from
            // their key in this collection. Example: this holds A and B, other holds B, so the
            // result holds A.
            foreach (KeyValuePair<string, ConnectorEnds2> kvp in this)
            {
                ConnectorEnds2 incompleteCE = kvp.Value;
                if (incompleteCE != null)
                {
                    if (!otherCED.ContainsKey(incompleteCE.GetKey()))
                    {
                        result.Add(incompleteCE.GetKey(), incompleteCE);
                    }
                }
            }

            return result;
        }

        internal bool ContainsEnd(ConnectorEnds2 connectorEnds)
        {
            return this.ContainsKey(connectorEnds.GetKey());
        }
    }
}
