/*
 * Keeps implicit connectors in step with two stored SQL queries: one lists element pairs whose
 * connector is missing, the other lists pairs whose connector should no longer exist. Each sync
 * method runs its query through the repository, parses the XML result rows and splits each row's
 * from/to ID pair. It then calls the inherited CreateImplicitConnector or DeleteImplicitConnector
 * for that pair, stopping at the first failure. Progress goes to a sub-tracker sized to the row
 * count, and open diagrams can be refreshed afterwards.
 */
using Norvimex.CoreTypeWrappers;
using System;
using System.Xml;
using App.DiagramMaintenance;
using Hierarchy;

namespace ConnectorEnds
{
    internal class ImplicitConnectorBase : Norvimex.ImplicitConnection.ImplicitConnectionType
    {
        /// <summary>
        /// Query text after DecryptSqlStatement; its result rows give from/to element pairs that
        /// need a connector. It stays null when the three-argument constructor is used, unless a
        /// derived class assigns it.
        /// </summary>
        protected string SqlSelect_FromElmID_ToElmID_MissingConnectors;
        protected string SqlSelect_FromElmID_ToElmID_ThatShouldNotExist;

        internal ImplicitConnectorBase(string sName, string sConnectorStereotype, string sGeneratedConnectorAlias) : base(sName, sConnectorStereotype, sGeneratedConnectorAlias)
        {

        }
        internal ImplicitConnectorBase(string sName, string sConnectorStereotype, string sGeneratedConnectorAlias, string sqlSelect_FromElmID_ToElmID_MissingConnectors, string sqlSelect_FromElmID_ToElmID_ThatShouldNotExist) : base(sName, sConnectorStereotype, sGeneratedConnectorAlias)
        {
            // Both queries go through DecryptSqlStatement once here, so the fields hold the text
            // that the sync methods pass straight to SQLQuery.
            this.SqlSelect_FromElmID_ToElmID_MissingConnectors = DecryptSqlStatement(sqlSelect_FromElmID_ToElmID_MissingConnectors);
            this.SqlSelect_FromElmID_ToElmID_ThatShouldNotExist = DecryptSqlStatement(sqlSelect_FromElmID_ToElmID_ThatShouldNotExist);
        }

        internal override bool DeleteImplicitConnectorsThatShouldNoLongerExist(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            // A disabled connection type counts as success, so callers carry on without any query,
            // error message or diagram refresh.
            if (!this.IsEnabled )
            {
                return true;
            }
            bool bReturnValue = true;
            try
            {
                progressTrackerL2.Report_DeletionOfConnectorsThatShouldNoLongerExist();

                string sqlSelect_FromElmID_ToElmID_ThatShouldNotExist = this.SqlSelect_FromElmID_ToElmID_ThatShouldNotExist;
                string sqlSelectResult_FromElmID_ToElmID_ThatShouldNotExist = eaRepo.ElementRepository.SQLQuery(sqlSelect_FromElmID_ToElmID_ThatShouldNotExist);
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(sqlSelectResult_FromElmID_ToElmID_ThatShouldNotExist);
                // SQLQuery returns its result set as XML, and each Row element is one element
                // pair.
                XmlNodeList nodeList = xmlDocument.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

                LNProgressTracker progressTracker = new SubProgressTracker(progressTrackerL2, nodeList.Count, ReportPlacement.ReportLocalPosition);

                foreach ( XmlNode node in nodeList )
                {
                    // The column holds both IDs as comma-separated text, so "12,34" gives From 12
                    // and To 34. Non-numeric text or a single value throws, which is caught below
                    // and returns false.
                    string[] aIDs_FromTo = node[ConnectorEnds2.FromToIdsColumn].InnerText.Split(',');
                    int nElmId_From = Convert.ToInt32(aIDs_FromTo[0]);
                    int nElmId_To = Convert.ToInt32(aIDs_FromTo[1]);
                    bool bConnectorWasIdentifiedAsShouldExist = false;
                    if ( !this.DeleteImplicitConnector(out bConnectorWasIdentifiedAsShouldExist, nElmId_From, nElmId_To) )
                    {
                        bReturnValue = false;
                        // Processing stops at the first pair that fails, and pairs already deleted
                        // stay deleted.
                        break;
                    }
                    progressTracker.IncrementLocalPositionAndReportProgress();
                }
            }
            catch ( Exception )
            {
                // Any exception from the query, XML parsing or ID conversion becomes a false
                // result instead of propagating.
                bReturnValue = false;
            }

            if ( !bReturnValue ) {
                WriteError_CouldNotDeleteConnectionsThatShouldNoLongerExist();
            }

            // The refresh runs whether or not the deletion succeeded.
            if (bRefreshOpenDiagrams)
            {
                RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
            }

            return bReturnValue;
        }
        internal override bool GenerateMissingImplicitConnectors(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            if (!this.IsEnabled)
            {
                return true;
            }

            bool bReturnValue = true;
            try
            {
                progressTrackerL2.Report_GenerationOfMissingImplicitConnectors();

                string sqlSelect_FromElmID_ToElmID_MissingConnectors = this.SqlSelect_FromElmID_ToElmID_MissingConnectors;
                string sqlSelectResult_FromElmID_ToElmID_MissingConnectors = eaRepo.ElementRepository.SQLQuery(sqlSelect_FromElmID_ToElmID_MissingConnectors);
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(sqlSelectResult_FromElmID_ToElmID_MissingConnectors);
                XmlNodeList nodeList = xmlDocument.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

                // There is one progress step per returned row, advanced only after that row's
                // connector is created.
                LNProgressTracker progressTracker = new SubProgressTracker(progressTrackerL2, nodeList.Count, ReportPlacement.ReportLocalPosition);

                foreach (XmlNode node in nodeList)
                {
                    string[] aIDs_FromTo = node[ConnectorEnds2.FromToIdsColumn].InnerText.Split(',');
                    int nElmId_From = Convert.ToInt32(aIDs_FromTo[0]);
                    int nElmId_To = Convert.ToInt32(aIDs_FromTo[1]);
                    if (!this.CreateImplicitConnector(nElmId_From, nElmId_To))
                    {
                        bReturnValue = false;
                        // As with deletion, connectors created before the failing pair are kept.
                        break;
                    }
                    progressTracker.IncrementLocalPositionAndReportProgress();
                }
            }
            catch (Exception)
            {
                bReturnValue = false;
            }

            if (!bReturnValue)
            {
                // Unlike the deletion path, this error is shown directly through MessageHelper.
                Utilities.MessageHelper.ShowError("Could not generate connections", false);
            }

            if (bRefreshOpenDiagrams)
            {
                RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
            }

            return bReturnValue;
        }
    }
}
