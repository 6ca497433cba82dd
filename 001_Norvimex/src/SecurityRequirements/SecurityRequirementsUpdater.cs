/*
 * Keeps the security requirement tagged values of repository elements in line with two stored SQL
 * statements. UpdateAll first runs ClearObsoleteRequirements, which executes ClearSql. Only if
 * that succeeds does it run SetMissingRequirements, which runs SelectSql and writes one tagged
 * value per result row onto the element given by Object_ID. Progress is reported through nested
 * trackers, and element lookups go through the shared static eaRepo field.
 */
using System;
using System.Linq;


using Norvimex.CoreTypeWrappers;

using EA;
using System.Xml;

namespace SecurityRequirements
{
    class SecurityRequirementsUpdater
    {
        /// <summary>
        /// ClearSql and SelectSql hold stored query text that PrepareStoredQuery resolves before
        /// each run. SelectSql must return the four columns named by the static column fields
        /// below.
        /// </summary>
        internal string ClearSql;
        internal string SelectSql;
        internal string Name;
        internal bool IsEnabled = true;

        internal SecurityRequirementsUpdater(string sName, string sqlClearISRsNoLongerApplicable, string sqlSelectEntitiesAndISRsToBeSet)
        {
            Name = sName;
            ClearSql = sqlClearISRsNoLongerApplicable;
            SelectSql = sqlSelectEntitiesAndISRsToBeSet;
        }

        /// <summary>
        /// Splits the caller's progress step into two local steps, one per phase. Both steps
        /// advance even when the first phase fails, so the parent step is always completed. Both
        /// phases run with diagram refresh turned off.
        /// </summary>
        internal virtual bool UpdateAll(LNProgressTracker progressTrackerL1)
        {
            LNProgressTracker progressTrackerL2 = new Hierarchy.SubProgressTracker(progressTrackerL1, 2, Hierarchy.ReportPlacement.NoReport);

            //clear unwanted ISRs
            bool bIsSuccess = ClearObsoleteRequirements(progressTrackerL2, false);
            progressTrackerL2.IncrementLocalPositionAndReportProgress();

            if (bIsSuccess == true)
                //set missing ISRs
                bIsSuccess = SetMissingRequirements(progressTrackerL2, false);
            progressTrackerL2.IncrementLocalPositionAndReportProgress();

            return bIsSuccess;
        }

        internal virtual bool ClearObsoleteRequirements(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            try
            {
                progressTrackerL2.Report_ClearingInformationSecurityRequirementsThatShouldNoLongerExist();

                // Any exception during preparation, execution or progress reporting is swallowed
                // and returned as false, with no message to the user.
                string sql = App.DiagramMaintenance.NoteQueryParser.PrepareStoredQuery(ClearSql);
                bool bIsSuccess = App.DiagramMaintenance.NoteQueryParser.ExecuteSql(sql);

                return bIsSuccess;
            }
            catch (Exception ex) { ex = null; }

            return false;
        }

        /// <summary>
        /// Query preparation runs before the try, so its exceptions reach the caller instead of
        /// producing the error message. Inside the try, processing stops at the first exception,
        /// values written for earlier rows stay in place, and one error message names the last
        /// property and element seen.
        /// </summary>
        internal virtual bool SetMissingRequirements(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false)
        {
            //get list of missing isr
            string sql = App.DiagramMaintenance.NoteQueryParser.PrepareStoredQuery(SelectSql);

            bool bIsSuccess = true;
            // These are declared outside the try so the error message after it can describe the
            // row that was being processed.
            Element elm = null;
            int lastElement_id = 0;
            string newISRname = "";

            try
            {
                progressTrackerL2.Report_GenerationOfMissingInformationSecurityRequirements();

                // SQLQuery returns the result set as XML text. If it contains no Row nodes at the
                // path below, the loop does nothing and the method succeeds.
                string xmltext = eaRepo.ElementRepository.SQLQuery(sql);

                //set specified ISRs to their owners
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmltext);

                // select result nodes
                XmlNodeList rowList = xmldoc.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");

                // Nested tracker with one local step per row. It also advances for skipped rows,
                // so progress stays in proportion to the row count.
                LNProgressTracker progressTracker = new Hierarchy.SubProgressTracker(progressTrackerL2, rowList.Count, Hierarchy.ReportPlacement.ReportLocalPosition);

                // Holds the previous row's id, and an element is fetched only when the id changes.
                // For example, ids 7, 7, 9 need two lookups, while 7, 9, 7 need three.
                int lastElement_id_Save = -1;
                foreach (XmlNode node in rowList)
                {
                    // get value of all columns in 'Row' node
                    string elementName = node[ElementNameColumn].InnerText;
                    // A row missing any of the four columns makes node[...] null and throws, and a
                    // non-numeric Object_ID makes Convert.ToInt32 throw; either one ends the loop
                    // through the catch.
                    lastElement_id = System.Convert.ToInt32(node[ObjectIdColumn].InnerText);
                    newISRname = node[PropNameColumn].InnerText;
                    string newISRValue = node[PropValueColumn].InnerText;

                    //optimization: get element only once
                    if ((elm == null) || (lastElement_id != lastElement_id_Save))
                        elm = eaRepo.ElementRepository.GetElementByID(lastElement_id);

                    // A null element skips the row without reporting an error.
                    if (elm != null)
                    {
                        //set isr
                        App.DiagramMaintenance.ElementPropertyWriter.SetTaggedValue(elm, newISRname, newISRValue, App.DiagramMaintenance.ElementPropertyWriter.PropertyTargetKind.Undefined);
                    }

                    progressTracker.IncrementLocalPositionAndReportProgress();
                    lastElement_id_Save = lastElement_id;
                }
            }
            catch (Exception ex)
            {
                bIsSuccess = false;
                ex = null;
            }

            if (!bIsSuccess)
            {
                if (newISRname == null) newISRname = "";
                // If the failure came before this row's lookup, elm can still be the element of an
                // earlier row.
                string elmName = elm == null ? "" : elm.Name;
                Utilities.MessageHelper.ShowError("Could not set information security requirement '" + newISRname + "' to element '" + elmName + "'", false);
            }

            //refresh if needed
            if (bRefreshOpenDiagrams == true)
                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);

            return bIsSuccess;
        }

        /// <summary>
        /// These names must match the column aliases in SelectSql's result. They are looked up as
        /// XML child element names, so case matters.
        /// </summary>
        internal static string ElementNameColumn = "ElementName";
        internal static string ObjectIdColumn = "Object_ID";
        internal static string PropNameColumn = "PropName";
        internal static string PropValueColumn = "PropValue";

        /// <summary>
        /// Makes the same ElementPropertyWriter call as the row loop, with
        /// PropertyTargetKind.Undefined, and returns the resulting TaggedValue.
        /// </summary>
        internal static TaggedValue SetTaggedValue (Element element, string sPropName, string sPropValue)
        {
            TaggedValue retval = App.DiagramMaintenance.ElementPropertyWriter.SetTaggedValue(element, sPropName, sPropValue, App.DiagramMaintenance.ElementPropertyWriter.PropertyTargetKind.Undefined);

            return retval;
        }

        /// <summary>
        /// Success depends only on reading elm.Connectors without an exception, after which
        /// elm.Update is called; otherwise an error naming the element and its GUID is shown. A
        /// null element returns false with no message.
        /// </summary>
        internal static bool ClearRequirements(Element elm)
        {
            bool bIsSuccess = false;

            if (elm == null)
                return false;

            //clear security requirements (test whether this works and entity is not locked.)
            try
            {
                var collection = elm.Connectors;
                bIsSuccess = true;
            }
            catch (Exception ex)
            { ex = null; }

            if (bIsSuccess == true)
            {
                elm.Update();
            }
            else
            {
                Utilities.MessageHelper.ShowError("Could not clear information security requirements for element " + elm.Name + " {" + elm.ElementGUID + "}", false);
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Both statics read RepositoryHolder.Connection once, at type initialization, and are
        /// shared by all instances and static methods.
        /// </summary>
        protected static App.DiagramMaintenance.RepositoryHolder eaRepo = App.DiagramMaintenance.RepositoryHolder.Connection;
        protected static App.DiagramMaintenance.EaDatabaseHelper eadbType = new App.DiagramMaintenance.EaDatabaseHelper(App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository);
    }

}
