/*
 * Connection type driven by two SQL statements. Each returns rows whose IDS column holds the from
 * and to element ids as "from,to". Generation creates a connector for every row of the missing
 * query, and deletion removes the connector for every row of the should-not-exist query. Both
 * methods return true at once when the type is disabled, stop at the first failure, advance
 * progress once per row, and can refresh open diagrams. The shorter constructor leaves both
 * queries unset; AggregationConnectionType, for example, sets the delete query just before
 * deletion runs.
 */
using System;
using System.Linq;
using EaProcesses;
using Norvimex.ImplicitConnection;

namespace ImplicitConnectors
{
    class SqlImplicitConnectionType : ImplicitConnectionType
    {
        /// <summary>
        /// Both hold decrypted SQL whose rows carry an IDS column with "from,to" ids.
        /// </summary>
        protected string SqlSelect_FromElmID_ToElmID_MissingConnectors;
        protected string SqlSelect_FromElmID_ToElmID_ThatShouldNotExist;

        /// <summary>
        /// For subclasses that assign the query fields themselves.
        /// </summary>
        internal SqlImplicitConnectionType(string sName, string sConnectorStereotype, string sGeneratedConnectorAlias) : base(sName, sConnectorStereotype, sGeneratedConnectorAlias) {
        }

        internal SqlImplicitConnectionType(string sName,
                                 string sConnectorStereotype,
                                 string sGeneratedConnectorAlias,
                                 string sqlSelect_FromElmID_ToElmID_MissingConnectors,
                                 string sqlSelect_FromElmID_ToElmID_ThatShouldNotExist) : base(sName, sConnectorStereotype, sGeneratedConnectorAlias) {
            SqlSelect_FromElmID_ToElmID_MissingConnectors = DecryptSqlStatement(sqlSelect_FromElmID_ToElmID_MissingConnectors);
            SqlSelect_FromElmID_ToElmID_ThatShouldNotExist = DecryptSqlStatement(sqlSelect_FromElmID_ToElmID_ThatShouldNotExist);
        }

        internal override bool DeleteImplicitConnectorsThatShouldNoLongerExist(Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            // Disabled types report success without querying, deleting or refreshing.
            if(!IsEnabled) 
            {
                return true;
            }

            bool bReturn = true;


            try
            {
                progressTrackerL2.Report_DeletionOfConnectorsThatShouldNoLongerExist();

                string sql = SqlSelect_FromElmID_ToElmID_ThatShouldNotExist;
                // SQLQuery returns the result set as XML text, and the rows are read below from
                // /EADATA/Dataset_0/Data/Row.
                string sSqlReturn = eaRepo.Repository.SQLQuery(sql);

                System.Xml.XmlDocument results = new System.Xml.XmlDocument();
                results.LoadXml(sSqlReturn);

                System.Xml.XmlNodeList rowNodesList;
                rowNodesList = results.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

                Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL3 = new ProgressReporting.ChildProgressTracker(progressTrackerL2, rowNodesList.Count, ProgressReporting.ProgressReportMode.ReportLocalPosition);

                foreach (System.Xml.XmlNode connector in rowNodesList)
                {
                    // For IDS "12,34", FromElm is 12 and ToElm is 34. A missing column or a
                    // non-numeric part throws, and the catch below turns that into false.
                    var strings = connector[ConnectionEnd.SqlVariable_IDS].InnerText.Split(',');
                    int FromElm = Convert.ToInt32(strings[0]);
                    int ToElm = Convert.ToInt32(strings[1]);

                    // The out value from DeleteImplicitConnector is not used afterwards.
                    bool bNothing = false;
                    // The first failed deletion stops the loop; pairs deleted earlier stay
                    // deleted.
                    if (!DeleteImplicitConnector(out bNothing, FromElm, ToElm))
                    {
                        bReturn = false;
                        break;
                    }

                    progressTrackerL3.IncrementLocalPositionAndReportProgress();
                }
            }
            catch (Exception)
            {
                // Any exception, whether from the query, the XML parsing or a deletion, gives
                // false and the deletion error message.
                bReturn = false;
            }


            if (!bReturn)
                WriteError_CouldNotDeleteConnectionsThatShouldNoLongerExist();
            // The refresh happens even after a failure.
            if (bRefreshOpenDiagrams)
                EaContext.Current.Repository.RefreshOpenDiagrams(true);
            return bReturn;
        }


        internal override bool GenerateMissingImplicitConnectors(Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL2,  bool bRefreshOpenDiagrams = false)
        {
            if (!IsEnabled)
            {
                return true;
            }

            bool bReturn = true;

            try
            {
                progressTrackerL2.Report_GenerationOfMissingImplicitConnectors();

                string sql = SqlSelect_FromElmID_ToElmID_MissingConnectors;
                string sSqlReturn = eaRepo.Repository.SQLQuery(sql);

                System.Xml.XmlDocument results = new System.Xml.XmlDocument();
                results.LoadXml(sSqlReturn);

                System.Xml.XmlNodeList rowNodesList;
                rowNodesList = results.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

                Norvimex.CoreTypeWrappers.LNProgressTracker progressTrackerL3 = new ProgressReporting.ChildProgressTracker(progressTrackerL2, rowNodesList.Count, ProgressReporting.ProgressReportMode.ReportLocalPosition);

                foreach(System.Xml.XmlNode connector in rowNodesList) {
                    // Same "from,to" parsing as in deletion: "7,3" creates a connector from
                    // element 7 to element 3.
                    var strings = connector[ConnectionEnd.SqlVariable_IDS].InnerText.Split(',');
                    int FromElm = Convert.ToInt32(strings[0]);
                    int ToElm = Convert.ToInt32(strings[1]);

                    // The first failed creation stops the loop; connectors created before it
                    // remain.
                    if (!CreateImplicitConnector(FromElm, ToElm))
                    {
                        bReturn = false;
                        break;
                    }

                    progressTrackerL3.IncrementLocalPositionAndReportProgress();
                }
            }
            catch (Exception)
            {
                bReturn = false;
            }

            if (!bReturn) 
                UserMessaging.UserMessage.ShowError("Could not generate connections", false);
            if (bRefreshOpenDiagrams)
                EaContext.Current.Repository.RefreshOpenDiagrams(true);
            return bReturn;
        }
    }
}
