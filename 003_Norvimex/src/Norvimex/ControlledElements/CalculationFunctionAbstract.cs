/*
 * Base for calculation functions: it keeps the owning CalculatedTaggedValue and the parameter
 * text, and leaves GetCalculationResult to subclasses. Its shared helper runs a SQL query for an
 * element through the repository and collects each returned row's CALCULATED_VALUE.
 */
using CalculatedTaggedValues;
using DiagramConversion;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Norvimex.ControlledElements
{
    abstract class CalculationFunctionAbstract
    {
        internal CalculatedTaggedValue Definition;
        internal string ParametersLine;

        internal abstract string GetCalculationResult(EA.Element element);

        internal CalculationFunctionAbstract(CalculatedTaggedValue ctv, string sParameters)
        {
            Definition = ctv;
            ParametersLine = sParameters;
        }

        internal List<string> GetCalculationResultsUsingSql(EA.Element element, string sqlCalculationQuery)
        {
            // An empty query returns null before the element is used; otherwise both element
            // tokens are replaced, so with ElementID 42 "where Object_ID = #CurrentElementID#"
            // becomes "where Object_ID = 42".
            if (string.IsNullOrEmpty(sqlCalculationQuery))
                return null;

            // Substitute keywords referring to the current element
            string resolvedQuery = sqlCalculationQuery
                .Replace(CalculationConstants.CurrentElementGuidToken, element.ElementGUID)
                .Replace(CalculationConstants.CurrentElementIdToken, element.ElementID.ToString());

            List<string> results = new List<string>();
            RepositoryManager repositoryManager = RepositoryManager.Instance;

            string queryResult = null;
            try
            {
                queryResult = repositoryManager.Repository.SQLQuery(resolvedQuery);
            }
            catch (Exception)
            {
                queryResult = null;
            }

            // A thrown query and a null result are treated alike: both are logged with the
            // resolved SQL and answered with null.
            if (queryResult == null)
            {
                Norvimex.Logging.Logger.LogError("Invalid Query " + resolvedQuery, false);
                return null;
            }

            XmlDocument resultDocument = new XmlDocument();
            // A null resolver stops the XmlDocument from fetching external entities or DTDs while
            // parsing.
            resultDocument.XmlResolver = null;
            resultDocument.LoadXml(queryResult);

            foreach (XmlNode row in resultDocument.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row"))
            {
                try
                {
                    // A row without a CALCULATED_VALUE element makes the indexer return null and
                    // InnerText throw; the catch then returns null for the whole query, while
                    // empty values are merely skipped.
                    string value = row[CalculationConstants.CalculatedValueColumn].InnerText;
                    if (!string.IsNullOrEmpty(value))
                        results.Add(value);
                }
                catch
                {
                    // The column hint is logged only for the PowerShell component and shows
                    // ParametersLine, not the resolved query.
                    if (Norvimex.Menu.ProductComponent.Current.SoftwareComponent.Kind == Norvimex.Menu.ComponentType.ComponentKind.pctPowerShell)
                    {
                        Norvimex.Logging.Logger.LogError("SQL calculation statement should return a single column called CALCULATED_VALUE\r\n  SQL SELECT was: \r\n" + ParametersLine + "\r\n", false);
                    }
                    return null;
                }
            }

            return results;
        }
    }
}
