/*
 * Entry points that turn repository content into tabular reports in Excel or CSV format. Each
 * generator builds an ExcelReport from a template, populates it, saves it under a completed path
 * and can open it, reporting progress through ProgressTracker and SubProgressTracker. Static
 * fields carry state between calls: the last custom report path, and a pending import of item
 * type, property and file. GenerateCustomReport records that import and TryGetPendingImport hands
 * it back. GenerateReportForSelectedElement classifies the current selection and opens a dialog,
 * while GenerateReportFromTemplateElement runs one template element and asks where to save.
 */
namespace Norvimex.TabularReports.Export
{
    using App.DiagramMaintenance;
    using EA;
    using EaIntegration;
    using global::Utilities;
    using Hierarchy;
    using Norvimex.CoreTypeWrappers;
    using Norvimex.TabularReports;
    using Norvimex.TabularReports.Template;
    using Norvimex.Utilities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    internal class TabularReportService
    {
        /// <summary>
        /// Written only by GenerateCustomReport after a successful save, and null before the first
        /// one.
        /// </summary>
        private static string lastGeneratedReportPath;
        /// <summary>
        /// These three pending-import fields are set together and cleared together in
        /// GenerateCustomReport.
        /// </summary>
        private static ModelingItemType2 pendingImportItemType;
        private static string pendingImportProperty;
        private static string pendingImportFilePath;

        internal static string GetLastGeneratedReportPath()
        {
            return lastGeneratedReportPath;
        }

        /// <summary>
        /// Always copies the stored values out, even when they are incomplete. It returns true only
        /// when all three are set, and clears nothing, so repeated calls return the same import.
        /// </summary>
        internal static bool TryGetPendingImport(out ModelingItemType2 modelingItemType, out string sProperty, out string sReportFilePath)
        {
            modelingItemType = pendingImportItemType;
            sProperty = pendingImportProperty;
            sReportFilePath = pendingImportFilePath;
            return ((((modelingItemType != null) && !string.IsNullOrEmpty(sProperty)) && !string.IsNullOrEmpty(sReportFilePath)));
        }

        internal static bool GenerateReportForSelectedElement()
        {
            // Only the first selected element is used. An empty selection passes null and
            // PrototypeKind.Undefined to the form.
            Element[] elementArray = SelectionHelper.GetElementArray(null, false);
            Element selectedElement = null;
            if ((elementArray != null) && (elementArray.Length > 0))
            {
                selectedElement = elementArray[0];
            }
            bool loadSucceeded = false;
            PrototypeKind sourceCondition = PrototypeKind.Undefined;
            try
            {
                AllTabularReportTemplates instance = AllTabularReportTemplates.Instance;
                // Unloading before loading makes the shared instance re-read its templates from
                // the repository on every call.
                instance.Unload();
                if (!instance.Load(true))
                {
                    MessageHelper.ShowError("Could not load tabular report templates configuration from repository.\r\n\r\nPlease use either the Norvimex startup repository or the sample repository which are fully configured.", false);
                    return false;
                }
                Element elementAsPrototype = null;
                if (selectedElement != null)
                {
                    elementAsPrototype = instance.SparxEAElementPrototypeWithStereotype(selectedElement.Stereotype);
                }
                // Checks run in priority order: a prototype element, then a template element, then
                // an ordinary element whose stereotype has a prototype. Anything else stays
                // Undefined.
                if (selectedElement != null)
                {
                    if (instance.IsElementPrototypeForReportTemplates(selectedElement))
                    {
                        sourceCondition = PrototypeKind.ElementPrototype;
                    }
                    else if (TabularReportTemplate.IsTabularReportTemplateElement(selectedElement))
                    {
                        sourceCondition = PrototypeKind.TabularReportTemplate;
                    }
                    else if (elementAsPrototype != null)
                    {
                        sourceCondition = PrototypeKind.UserElementThatHasTabularReportElementPrototypeWithStereotype;
                    }
                }
                return TabularReportGenerationForm.OpenForSelection(selectedElement, sourceCondition);
            }
            catch (Exception exception)
            {
                MessageHelper.ShowError(exception.Message, false);
            }
            // Reached only when an exception was caught, and loadSucceeded is never set, so this
            // returns false.
            return loadSucceeded;
        }

        /// <summary>
        /// Handles every loaded prototype named in lselectedElementPrototypes. Within each, it runs
        /// the templates named in lselectedTabularReportTemplates, or all of them when that list is
        /// empty. The result is the flag of the last template processed. Cancellation, an empty
        /// output folder or a rejected file path returns false immediately.
        /// </summary>
        internal static bool GenerateReportsForPrototypes(bool bScopeIsSelectedElementsOrPackages, string sOutputFolderPath, ReportFormat tabularReportOutputFormat, bool bOpenReports, List<string> lselectedElementPrototypes, List<string> lselectedTabularReportTemplates, IProgress<string> progressDescriptionUpdateProvider, IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider)
        {
            if (RepositoryHolder.Connection == null)
            {
                return false;
            }
            bool flag = false;
            // The outer tracker has one step per selected prototype name.
            int lTotalStepNumber = lselectedElementPrototypes.Count;
            LNProgressTracker progress = new ProgressTracker(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider, lTotalStepNumber);
            // NewInstance gives this run its own template set, separate from the shared Instance
            // used by the selection command.
            AllTabularReportTemplates allTabularReportTemplates = AllTabularReportTemplates.NewInstance();
            if (!allTabularReportTemplates.Load(true))
            {
                return false;
            }
            foreach (KeyValuePair<string, ElementPrototypeForReportTemplates> pair in allTabularReportTemplates)
            {
                ElementPrototypeForReportTemplates prototype = pair.Value;
                if (StereotypeMatcher.IsInList(prototype.FriendlyStereotypeName, lselectedElementPrototypes))
                {
                    progress.ReportProgressDescription("Processing Element Prototype: " + prototype.elementAsPrototype.Name);
                    // Sub-tracker steps are the selected template count, or this prototype's full
                    // count when none are selected, plus 3. Example: 2 selected templates give 5
                    // steps.
                    lTotalStepNumber = (lselectedTabularReportTemplates.Count > 0) ? lselectedTabularReportTemplates.Count : prototype.Count;
                    lTotalStepNumber += 3;
                    LNProgressTracker localProgress = new SubProgressTracker(progress, lTotalStepNumber, ReportPlacement.NoReport);
                    foreach (TabularReportTemplate template in prototype)
                    {
                        if (StereotypeMatcher.IsInList(template.elementAsTabularReportTemplate.Name, lselectedTabularReportTemplates) || (lselectedTabularReportTemplates.Count <= 0))
                        {
                            localProgress.ReportProgressDescription("- Using Tabular Report Template '" + template.sName + "'");
                            if (ProgressTracker.CancellationRequested)
                            {
                                return false;
                            }
                            if (string.IsNullOrEmpty(sOutputFolderPath))
                            {
                                return false;
                            }
                            localProgress.IncrementLocalPositionAndReportProgress();
                            ExcelReport report = new ExcelReport(template);
                            localProgress.IncrementLocalPositionAndReportProgress();
                            if (report != null)
                            {
                                flag = report.PopulateWorkbook(bScopeIsSelectedElementsOrPackages, localProgress);
                                if (flag)
                                {
                                    // The template name becomes the file name inside the output
                                    // folder. CompleteFilePath returning empty aborts the whole
                                    // run, not just this template.
                                    string path = sOutputFolderPath + @"\" + template.sName;
                                    string sAbsoluteFilePath = TabularReportTemplateAbstract.CompleteFilePath(path);
                                    if (string.IsNullOrEmpty(sAbsoluteFilePath))
                                    {
                                        MessageHelper.ShowError("Invalid file path: " + path, false);
                                        return false;
                                    }
                                    localProgress.ReportProgressDescription("- Saving Report '" + template.sName + "'");
                                    sAbsoluteFilePath = ExcelReport.ApplyFormatExtension(sAbsoluteFilePath, tabularReportOutputFormat);
                                    flag = report.SaveReport(sAbsoluteFilePath);
                                    localProgress.IncrementLocalPositionAndReportProgress();
                                    // The non-short-circuit & still tests both flags. Only a saved
                                    // report is opened, and only when the caller asked for it.
                                    if (flag & bOpenReports)
                                    {
                                        localProgress.ReportProgressDescription("- Opening Report '" + template.sName + "'");
                                        FileOpener.OpenFile(sAbsoluteFilePath);
                                    }
                                }
                            }
                            localProgress.IncrementLocalPositionAndReportProgress();
                        }
                    }
                    progress.IncrementLocalPositionAndReportProgress();
                    progress.Report_Done();
                }
            }
            return flag;
        }

        internal static bool GenerateCustomReport(string sName, bool bScopeIsSelectedElementsOrPackages, string sOutputFolderPath, ReportFormat tabularReportOutputFormat, bool bOpenReports, ModelingItemType2 modelingItemType, List<string> lsProperties, string sImportablePropertyAfterGeneration, IProgress<string> progressDescriptionUpdateProvider, IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider)
        {
            // Builds a one-off template from the given item type and property list instead of a
            // stored template element.
            CustomTabularReportTemplate template = new CustomTabularReportTemplate(sName, modelingItemType, lsProperties);
            if (RepositoryHolder.Connection == null)
            {
                return false;
            }
            bool flag = false;
            int lTotalStepNumber = 1;
            LNProgressTracker progress = new ProgressTracker(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider, lTotalStepNumber);
            progress.ReportProgressDescription("Generating report with elements of type '" + template.modelingItemType.FriendlyName + "'");
            // The outer tracker has one step, and the sub-tracker gets 1 + 3 = 4 steps for the
            // single report.
            lTotalStepNumber = 1;
            lTotalStepNumber += 3;
            LNProgressTracker localProgress = new SubProgressTracker(progress, lTotalStepNumber, ReportPlacement.NoReport);
            localProgress.ReportProgressDescription("- Using Tabular Report Template '" + template.sName + "'");
            if (ProgressTracker.CancellationRequested)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sOutputFolderPath))
            {
                return false;
            }
            localProgress.IncrementLocalPositionAndReportProgress();
            ExcelReport report = new ExcelReport(template);
            localProgress.IncrementLocalPositionAndReportProgress();
            if (report != null)
            {
                flag = report.PopulateWorkbook(bScopeIsSelectedElementsOrPackages, localProgress);
                if (flag)
                {
                    string path = sOutputFolderPath + @"\" + template.sName;
                    string sAbsoluteFilePath = TabularReportTemplateAbstract.CompleteFilePath(path);
                    if (string.IsNullOrEmpty(sAbsoluteFilePath))
                    {
                        MessageHelper.ShowError("Invalid file path: " + path, false);
                        return false;
                    }
                    localProgress.ReportProgressDescription("- Saving Report '" + template.sName + "'");
                    sAbsoluteFilePath = ExcelReport.ApplyFormatExtension(sAbsoluteFilePath, tabularReportOutputFormat);
                    flag = report.SaveReport(sAbsoluteFilePath);
                    if (flag)
                    {
                        lastGeneratedReportPath = sAbsoluteFilePath;
                        // Giving an importable property records this file as the pending import.
                        // Saving without one to the same path, compared case-insensitively, clears
                        // the pending import, so TryGetPendingImport stops offering a file that
                        // has been overwritten. A save to a different path leaves any pending
                        // import as it was.
                        if (!string.IsNullOrEmpty(sImportablePropertyAfterGeneration))
                        {
                            pendingImportItemType = modelingItemType;
                            pendingImportProperty = sImportablePropertyAfterGeneration;
                            pendingImportFilePath = sAbsoluteFilePath;
                        }
                        else if ((pendingImportFilePath != null) && pendingImportFilePath.Equals(sAbsoluteFilePath, StringComparison.OrdinalIgnoreCase))
                        {
                            pendingImportItemType = null;
                            pendingImportProperty = null;
                            pendingImportFilePath = null;
                        }
                    }
                    localProgress.IncrementLocalPositionAndReportProgress();
                    if (flag & bOpenReports)
                    {
                        localProgress.ReportProgressDescription("- Opening Report '" + template.sName + "'");
                        FileOpener.OpenFile(sAbsoluteFilePath);
                    }
                }
                // Progress is completed even when population failed. It is not completed when the
                // path was rejected, because that case returns earlier.
                localProgress.IncrementLocalPositionAndReportProgress();
                progress.IncrementLocalPositionAndReportProgress();
                progress.Report_Done();
            }
            return flag;
        }

        /// <summary>
        /// Runs one template element. Its parent must carry a Norvimex stereotype and defines which
        /// elements are reported.
        /// </summary>
        internal static bool GenerateReportFromTemplateElement(Element elmReportTemplate)
        {
            bool flag = false;
            Element elementAsElementPrototypeForReportTemplates = null;
            try
            {
                // Lookup failures are swallowed; a missing parent is then reported through the
                // Norvimex-element error below.
                elementAsElementPrototypeForReportTemplates = RepositoryHolder.Connection.ElementRepository.GetElementByID(elmReportTemplate.ParentID);
            }
            catch
            {
            }
            if (((elementAsElementPrototypeForReportTemplates == null) || string.IsNullOrEmpty(elementAsElementPrototypeForReportTemplates.Stereotype)) || !StereotypeNames.IsNorvimexStereotype(elementAsElementPrototypeForReportTemplates.Stereotype))
            {
                MessageHelper.ShowError("The parent element of the report template must be a Norvimex element.\r\n\r\nThe parent element type defines the type of elements to be reported.", false);
            }
            else
            {
                ElementPrototypeForReportTemplates elementPrototypeForReportTemplates = new ElementPrototypeForReportTemplates(elementAsElementPrototypeForReportTemplates);
                if (elementPrototypeForReportTemplates != null)
                {
                    TabularReportTemplate template2 = new TabularReportTemplate(elmReportTemplate, elementPrototypeForReportTemplates);
                    // Proposes a desktop file named after the template. A name ending in .csv puts
                    // CSV first in the save dialog's filter.
                    string initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\" + template2.sName;
                    FileInfo info = new FileInfo(initialDirectory);
                    string filter = "";
                    if (info.Extension.ToUpper().Equals(".CSV"))
                    {
                        filter = "CSV file|*.csv|Excel file|*.xlsx";
                    }
                    else
                    {
                        filter = "Excel file|*.xlsx|CSV file|*.csv";
                    }
                    string sFileName = ConfirmationDialog.ShowSaveFileDialog(null, initialDirectory, filter);
                    // Cancelling the dialog returns false without showing the error message below.
                    if (sFileName == null)
                    {
                        return flag;
                    }
                    if ((template2 != null) && template2.Load(true))
                    {
                        ExcelReport report = new ExcelReport(template2);
                        if (report != null)
                        {
                            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                            // Runs with the selection scope flag off and no progress tracker,
                            // under a wait cursor that is reset afterwards.
                            flag = report.PopulateWorkbook(false, null);
                            System.Windows.Forms.Cursor.Current = Cursors.Default;
                            if (flag)
                            {
                                // The file is opened, and true returned, only when saving succeeds.
                                flag = report.SaveReport(sFileName);
                                if (flag)
                                {
                                    FileOpener.OpenFile(sFileName);
                                }
                            }
                        }
                    }
                }
            }
            // Covers a failed template load, population or save. A rejected parent element shows
            // its own message and then this one as well.
            if (!flag)
            {
                MessageHelper.ShowError("Could not generate report", false);
            }
            return flag;
        }
    }
}
