/*
 * Changes the type and stereotype of connectors in a model repository. Execute parses and checks
 * the positional arguments, then checks the license for the stereotype pair. ChangeConnectorType
 * then resolves the types, opens the repository and selects connector IDs with a SQL query over
 * t_connector and t_object. It updates each selected connector through ConnectorHelper. Once the
 * repository has been opened, it is closed in a finally block, so a query or update failure still
 * shuts it down. Failures show up as a false result, and exceptions are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConnectorCatalog;
using DiagramConversion;
using Norvimex.Logging;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    internal class CmdChangeConnectorType : CmdAbstractTransformLanguage
    {
        /// <summary>
        /// Args[2] and Args[3] are lower-cased before they are compared with these lower-case
        /// switches, so '/ALL' or '/ReverseDirection' also match. The same constants build the
        /// usage text of the parameter list.
        /// </summary>
        internal readonly string DIRECTION_SAME = "/samedirection";
        internal readonly string DIRECTION_REVERSE = "/reversedirection";
        internal readonly string CONNECTORS_ALL = "/all";
        internal readonly string CONNECTORS_SELECTIVE = "/selective";



        internal CmdChangeConnectorType()
            : base()
        {
            SetDescription(new CommandDescription(
                "Change connector types and stereotypes in a model repository following criteria.\r\n" +
                "Element and connector types can be replaced by the constant '"+ ReportTextConstants.DerivedTypeName+ "' to indicate that they need to be automatically derived from the stereotype that follows.",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("SourceRepoPathName", "Path name of the source model repository where the connectors must be changed.",true),
                    new ParameterDefinition(CONNECTORS_ALL+ "|"+ CONNECTORS_SELECTIVE, "Change all connectors of a certain type and stereotype or only a selected subset based on source and destination types and stereotypes.", true),
                    new ParameterDefinition(DIRECTION_SAME + "|"+ DIRECTION_REVERSE,"Keep or reverse the connector direction. If the connector direction is reversed, please perform a repository integrity check to finalise updates.", true),
                    new ParameterDefinition("FromType", "The connector type to be changed OR '*' if the type is not a selection criteria.", true),
                    new ParameterDefinition("FromStereotype","The connector stereotype to be changed OR '-' for changing connectors without a stereotype.", true),
                    new ParameterDefinition("ToType", "The new connector type to be set for each selected connector.", true),
                    new ParameterDefinition("ToStereotype", "The new connector stereotype to be set for each selected connector.", true),
                    new ParameterDefinition("SrcElmType", "Change the connector type only when the connector's source element is of this type.", false),
                    new ParameterDefinition("SrcElmStereotype", "Change the connector type only when the connector's source element is of this stereotype.", false),
                    new ParameterDefinition("DestElmType", "Change the connector type only when the connector's destination element is of this type.", false),
                    new ParameterDefinition("DestElmStereotype", "Change the connector type only when the connector's destination element is of this stereotype.", false)

                }
            ));

        }

        /// <summary>
        /// Index 0 is not read; parameters start at Args[1]. Each of these jumps to ERR with bArgOk
        /// still false, which shows usage and returns false: fewer than 8 entries, an unknown
        /// switch, or /selective with fewer than 12 entries. Example: 'repo.eap /all /samedirection
        /// Association - Dependency -' leaves both stereotypes empty and bSelective false.
        /// </summary>
        internal override bool Execute()
        {
            bool bArgOk = false;
            bool bReverse = false;
            bool bSelective = false;
            string sourceRepoPathName = "";
            string sFromConType = "";
            string sFromConStereotype = "";
            string sToConType = "";
            string sToConStereotype = "";
            string sSrcElmType = "";
            string sSrcElmStereotype = "";
            string sDestElmType = "";
            string sDestElmStereotype = "";

            if (Args.Count() >= 8)
            {
                sourceRepoPathName = Args[1];

                if (Args[2].ToLower() == CONNECTORS_SELECTIVE)
                {
                    bSelective = true;
                }
                else if (Args[2].ToLower() == CONNECTORS_ALL)
                {
                    bSelective = false;
                }
                else
                {
                    // Skips the rest of the parsing; bArgOk stays false, so ERR shows usage.
                    goto ERR;
                }

                if (Args[3].ToLower() == DIRECTION_REVERSE)
                {
                    bReverse = true;
                }
                else if (Args[3].ToLower() == DIRECTION_SAME)
                {
                    bReverse = false;
                }
                else
                {
                    goto ERR;
                }

                sFromConType = Args[4];
                sFromConStereotype = Args[5];

                sToConType = Args[6];
                sToConStereotype = Args[7];

                // The derived-type constant as FromType becomes an empty type. ChangeConnectorType
                // passes that empty type to ResolveConnectorType together with the stereotype.
                if(sFromConType.Equals(ReportTextConstants.DerivedTypeName,System.StringComparison.OrdinalIgnoreCase))
                {
                    sFromConType = "";
                }
                // The dash constant means no stereotype. An empty From stereotype later makes the
                // query match connectors whose stereotype is null. An empty To stereotype is
                // passed on as the new stereotype.
                if (sFromConStereotype.Equals(ReportTextConstants.SeparatorDash, System.StringComparison.OrdinalIgnoreCase))
                {
                    sFromConStereotype = "";
                }
                if (sToConStereotype.Equals(ReportTextConstants.SeparatorDash, System.StringComparison.OrdinalIgnoreCase))
                {
                    sToConStereotype = "";
                }

                if (bSelective)
                {
                    // Selective mode needs all four element filters, in Args[8] to Args[11].
                    if (Args.Count() < 12)
                    {
                        goto ERR;
                    }
                    sSrcElmType = Args[8];
                    sSrcElmStereotype = Args[9];

                    sDestElmType = Args[10];
                    sDestElmStereotype = Args[11];

                }


                bArgOk = true;

            }

        // Reached both by normal flow and by every goto. The license check runs only when parsing
        // succeeded, and it sees the stereotypes after dash mapping. A license refusal logs an
        // error and then also shows usage.
        ERR:
            if (bArgOk && LicenseAuthorizesThisLanguageTransformation(sFromConStereotype,sToConStereotype))
            {
                return ChangeConnectorType(bReverse,bSelective, sourceRepoPathName,
                            sFromConType, sFromConStereotype, sToConType, sToConStereotype, sSrcElmType, sSrcElmStereotype, sDestElmType, sDestElmStereotype);

            }
            ShowCommandUsage();
            return false;

        }



        /// <summary>
        /// Can be called on its own, without Execute. It returns false without opening the
        /// repository if any needed type resolves to null or empty. It also returns false if the
        /// repository cannot be opened.
        /// </summary>
        internal static bool ChangeConnectorType(bool bReverse,bool bSelective, string sourceRepoPathName,
            string sFromConType, string sFromConStereotype, 
            string sToConType, string sToConStereotype,
            string sSrcElmType, string sSrcElmStereotype,
            string sDestElmType, string sDestElmStereotype
            )
        {

            bool bOk = false;

            // '*' is kept as a wildcard and is not resolved, so the query below adds no connector
            // type condition.
            if (sFromConType != "*")
            {
                sFromConType = ConnectorQueries.ResolveConnectorType(sFromConType, sFromConStereotype);
                if (string.IsNullOrEmpty(sFromConType))
                {
                    return false;
                }
            }

            sToConType = ConnectorQueries.ResolveConnectorType(sToConType, sToConStereotype);
            if (string.IsNullOrEmpty(sToConType))
            {
                return false;
            }

            // Element types are resolved only in selective mode; otherwise the element filters are
            // ignored.
            if (bSelective)
            {
                sSrcElmType = ElementHelper.ResolveElementType(sSrcElmType, sSrcElmStereotype);
                if (string.IsNullOrEmpty(sSrcElmType))
                {
                    return false;
                }

                sDestElmType = ElementHelper.ResolveElementType(sDestElmType, sDestElmStereotype);
                if (string.IsNullOrEmpty(sDestElmType))
                {
                    return false;
                }
            }

            LicensedRepositoryManager cr = LicensedRepositoryManager.LicensedInstance;
            // All type resolution happens before this point, so a failed resolution returns
            // without the repository ever being opened.
            if (!cr.OpenLicensedRepository(sourceRepoPathName, true, true, false))
            {
                return false;
            }

            try
            {
                // osrc and odest are joined through start_object_id and end_object_id so the
                // selective filters can test the connector's source and destination elements.
                string sSql = "select c.Connector_ID from t_connector c, t_object osrc,  t_object odest where osrc.object_id = c.start_object_id and odest.object_id = c.end_object_id ";

                if (sFromConType != "*")
                {
                    // Each value goes through EscapeSql, so a name containing an apostrophe stays
                    // inside its SQL literal.
                    sSql += "and c.Connector_Type = '" + EscapeSql(sFromConType) + "' ";
                }

                // An empty From stereotype selects connectors with a null stereotype; it does not
                // drop the stereotype condition.
                if (string.IsNullOrEmpty(sFromConStereotype))
                {
                    sSql += "and c.stereotype is null";
                }
                else
                {
                    sSql += "and c.stereotype = '" + EscapeSql(sFromConStereotype) + "'";
                }

                // The element filters compare with '=', so each type and stereotype must match
                // exactly.
                if (bSelective)
                {
                    sSql += " and osrc.Object_Type  = '" + EscapeSql(sSrcElmType) + "' and osrc.stereotype = '" + EscapeSql(sSrcElmStereotype) +
                        "' and odest.Object_Type  = '" + EscapeSql(sDestElmType) + "' and odest.stereotype = '" + EscapeSql(sDestElmStereotype) + "' ";
                }

                // SQLQuery returns XML, and rows are read from /EADATA/Dataset_0/Data/Row, each
                // with a Connector_ID child. A query with no matches gives zero rows, the loop
                // does nothing, and the method still returns true.
                string sXmlResult = cr.Repository.SQLQuery(sSql);
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(sXmlResult);
                System.Xml.XmlNodeList lstRows = xmlDoc.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

                Logger.LogInfo("Changing type and stereotype for " + lstRows.Count.ToString() + " connector(s)", true, false);
                Logger.LogInfo("New connector type: " + sToConType, true, false);
                Logger.LogInfo("New connector stereotype: " + sToConStereotype + "\r\n", true, false);

                foreach (System.Xml.XmlNode element in lstRows)
                {
                    // A non-numeric ID makes Convert.ToInt32 throw. That ends the loop, the catch
                    // logs the full exception text, and the method returns false.
                    int nConnectorid = System.Convert.ToInt32(element["Connector_ID"].InnerText);
                    EA.Connector oCon = cr.Repository.GetConnectorByID(nConnectorid);
                    ConnectorHelper.UpdateConnector(oCon, sToConType, sToConStereotype,bReverse);

                }
                bOk = true;
            }
            catch (Exception e)
            {
                Logger.LogError(e.ToString(), false);
                bOk = false;
            }
            finally
            {
                // Runs on success and failure alike, once the repository has been opened.
                if (!(cr is null)) cr.CloseFileAndShutdown();
            }
            return bOk;
        }

        /// <summary>
        /// Doubles every single quote for use inside a SQL string literal, e.g. Actor's becomes
        /// Actor''s. A null input gives null.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue?.Replace("'", "''");
        }
    }

}
