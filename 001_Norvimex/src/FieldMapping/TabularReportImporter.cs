/*
 * Runs a tabular-report import through the base importer and sends its feedback to the interactive
 * user. The static RunImport builds an importer from the given files and options, calls the base
 * RunImport(false) and returns its result. While the base import runs, it calls the overrides
 * here. Messages go to the shared log session. Errors are logged and then put to the user as a
 * Yes/No question about going on. The closing summary is written to the log and also shown in a
 * message box.
 */
using System.Windows.Forms;
using EaIntegration;
using Utilities;

namespace FieldMapping
{
    class TabularReportImporter : TabularReportImporter2
    {
        /// <summary>
        /// Builds a fresh importer on each call, so no importer state carries over from one import
        /// to the next.
        /// </summary>
        internal static bool RunImport(
           string sImportedTabularReportFileName,
           string sColumnMappingFileName,

            string sElementStereotypeName,
            bool bEnableCreate,
            string sTargetPackageGuidForNewElements,

           bool bUpdateName,
           EventLogger eventLoggingSession)
        {

            TabularReportImporter objFileImporter = new TabularReportImporter(
                sImportedTabularReportFileName,
                sColumnMappingFileName,
                sElementStereotypeName,
                bEnableCreate,
                sTargetPackageGuidForNewElements,

                bUpdateName,
                eventLoggingSession);

            // Hands off to the base-class overload; its bool result is what the caller sees as the
            // outcome of the import.
            return objFileImporter.RunImport(false);
        }


        internal TabularReportImporter(
            string sImportedTabularReportFileName,
            string sColumnMappingFileName,

            string sStereotypeOfElmsInScope,
            bool bEnableCreateElements = false,
            string sPackageGuidForNewElements = null,

            bool bUpdateName = true,
            EventLogger eventLoggingSession = null)
            : base(sImportedTabularReportFileName,
                  sColumnMappingFileName,
                  true, //bMustGenerateColumnMappingReport

                  sStereotypeOfElmsInScope,
                  bEnableCreateElements,
                  sPackageGuidForNewElements,

                  bUpdateName,
                  eventLoggingSession)
        { }

        /// <summary>
        /// Every message is written to the log session whatever the mode; nothing is echoed to a
        /// console here.
        /// </summary>
        protected override void LogMessageLine_And_IfCommandLine_Show(string s, MessageSeverity MessageType)
        {
            // PUSH message
            LogSession.WriteMessage(s, MessageType);
        }

        /// <summary>
        /// The error is logged before the question, so it reaches the log even if the user answers
        /// No; the Yes/No answer is the return value.
        /// </summary>
        protected override bool ShowError_And_IfOnDemand_AskIfTheOperationShouldBeContinued(string sErrorMessage)
        {
            // POP up Error Message Dialog
            LogMessageLine_And_IfCommandLine_Show(sErrorMessage, MessageSeverity.Error);
            return ConfirmationDialog.AskYesNo(sErrorMessage + "\r\nContinue?", "Error");
        }

        internal override void ShowImportResultSummary()
        {
            // BuildResultSummary is called once for the log and again for the message box.
            LogSession.WriteMessage(BuildResultSummary(), MessageSeverity.Information);
            MessageHelper.ShowInfo(BuildResultSummary(), true, false);
        }


    }
}
