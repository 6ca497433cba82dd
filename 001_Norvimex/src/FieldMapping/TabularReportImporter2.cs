/*
 * Imports the rows of a delimited text report, or of an .xlsx workbook first converted to a
 * temporary CSV file, into repository elements of one type and/or stereotype. RunImport picks the
 * route. DealWithCsvFile then resolves the scope, loads the optional column mapping and reads the
 * header row, which fills the column-index tables that every later step reads. Each data row is
 * matched to an existing element by GUID, custom key, Name or Alias, in that order. The row is
 * then written onto that element, used to create a new element in a target package, or counted as
 * skipped, and the counters feed the final summary.
 */
namespace FieldMapping {
    using App.DiagramMaintenance;
    using EaIntegration;
    using App.Csv;
    using Hierarchy;
    using Norvimex.Utilities;
    using NorvimexFeatures;
    using Microsoft.VisualBasic.FileIO;
    using QuickLinksExport;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Utilities;

    /// <summary>
    /// Base for importers whose subclasses supply message output and user prompts. One instance
    /// holds the state of one report file, and RunImport can be called on it repeatedly in batch
    /// mode.
    /// </summary>
    internal abstract class TabularReportImporter2 {

        /// <summary>
        /// Set only when the constructor receives an existing logger; otherwise it stays null here
        /// and RunImport skips the flush.
        /// </summary>
        internal EventLogger LogSession;

        // Input
        protected string sTypeAndOrStereotypeOfElementsInScope;
        /// <summary>
        /// These scope fields are derived from the raw 'Type/Stereotype' text by
        /// TreatSpecificationOfTypeAndOrStereotypeOfElementsInScope. The unqualified stereotype is
        /// what found elements are compared against, while the stereotype as written goes to
        /// queries and element creation.
        /// </summary>
        protected string sStereotypeOfElementsInScope;
        protected string sStereotypeWithoutQualifierOfElementsInScope;
        protected string sFQStereotypeOfElementsInScope;
        protected string sTypeOfElementsInScope;
        protected string sTargetPackageGuidForNewElements;
        protected EA.Package TargetPackageForNewElements;
        /// <summary>
        /// Properties that ImportRow writes directly. The Contains test there is case-sensitive, so
        /// a header such as 'name' takes the generic property-or-tagged-value branch even though it
        /// still fills NameColumnIndex.
        /// </summary>
        protected readonly List<string> lsManagedElementPropertyNames = new List<string>() { "Name", "Alias", "Author", "Complexity", "Notes", "Phase", "Priority", "Status", "Version" };

        /// <summary>
        /// Both index tables are filled once from the header row. A value of -1 means the column is
        /// absent, and every lookup checks for that before indexing a row.
        /// </summary>
        protected PropertyColumnIndices propertyColumnIndices = new PropertyColumnIndices();
        protected UniqueKeyColumnIndices uniqueKeyColumnIndices = new UniqueKeyColumnIndices();
        /// <summary>
        /// Where each managed property sits in the file, whether or not it is a key; creation reads
        /// the new element's name from NameColumnIndex.
        /// </summary>
        internal class PropertyColumnIndices {
            internal int GuidColumnIndex = -1;
            internal int NameColumnIndex = -1;
            internal int AliasColumnIndex = -1;
            internal int AuthorColumnIndex = -1;
            internal int ComplexityColumnIndex = -1;
            internal int NotesColumnIndex = -1;
            internal int PhaseColumnIndex = -1;
            internal int PriorityColumnIndex = -1;
            internal int StatusColumnIndex = -1;
            internal int VersionColumnIndex = -1;
        }
        /// <summary>
        /// Columns usable to find an existing element. A column lands here when its header carries
        /// the key marker or translates to ea_guid. Any key other than GUID, Name or Alias goes to
        /// CustomKeyColumnIndex, so a later custom key column overwrites an earlier one.
        /// </summary>
        internal class UniqueKeyColumnIndices {
            internal int GuidKeyColumnIndex = -1;
            internal int CustomKeyColumnIndex = -1;
            internal int NameKeyColumnIndex = -1;
            internal int AliasKeyColumnIndex = -1;
        }

        /// <summary>
        /// Set by RunImport. When true, DealWithCsvFile skips encoding and delimiter detection and
        /// parses the converted file with the default encoding and a comma delimiter.
        /// </summary>
        protected bool bOriginalSourceIsExcelFile;
        protected string sImportedTabularReportPathName;
        protected string sImportedTabularReportFileNameWithoutExtension;
        /// <summary>
        /// Points at the input file itself for CSV input, or at the temporary conversion file for
        /// .xlsx input.
        /// </summary>
        protected string sCsvFileName;
        protected string sColumnMappingFileName;
        protected bool bOnDemand;
        protected bool bEnableCreate;
        protected bool bUpdateNameField;

        // Output
        protected int nbInputLinesInImportFile = 0;
        /// <summary>
        /// These counters are only ever incremented, so repeated RunImport calls on one instance
        /// accumulate them in the summary.
        /// </summary>
        protected int nbElementsCreated = 0;
        protected int nbElementsUpdated = 0;
        protected int nbElementsNotFoundWhileCreateIsDisabled = 0;
        protected int nbElementsInImportFileReferringToNonUniqueKey = 0;


        /// <summary>
        /// The external list holds headers with the key marker removed. The internal list holds the
        /// same positions after mapping and the guid-to-ea_guid rename, and it is what ImportRow
        /// and FindElement read.
        /// </summary>
        protected List<string> lsExternalColumnHeaders;
        protected ArrayList alInternalColumnHeaders;
        /// <summary>
        /// Maps file column names to element property or tagged value names. It stays empty when no
        /// mapping file is given, and headers are then used as they are.
        /// </summary>
        protected FieldMappingDictionary mapColumn_vs_ElementPropOrTvName = new FieldMappingDictionary();
        /// <summary>
        /// Passed to ReplaceIgnoringCase together with the '#' marker, so that 'UNIQUE_KEY_Code'
        /// and '#Code' both declare a key column named 'Code'.
        /// </summary>
        private const string COLUMN_NAME_FOR_UNIQUE_KEY_PREFIX = "UNIQUE_KEY_";
        private const string PREFIX_FOR_NON_EXPORTABLE_ELEMENT_PROP_OR_TV = "#";

        /// <summary>
        /// Cleared at the end of the first RunImport, so in batch mode ShowContext and the template
        /// load happen only on that first call.
        /// </summary>
        private bool bFirstCallInBatchMode = true;
        private SelectedPackageProvider selectedPackageProvider = new SelectedPackageProvider();

        /// <summary>
        /// Only stores the options; nothing is read or validated until RunImport. The report path
        /// is made absolute at once, so a relative name is resolved against the current directory
        /// at construction time.
        /// </summary>
        internal TabularReportImporter2(
            string sImportedTabularReportFileName,
            string sColMappingFileName,
            bool bOnDemandUsage,
            string sTypeAndOrStereotypeOfElmsInScope,
            bool bEnableCreateElements = false,
            string sPackageGuidForNewElements = null,
            bool bUpdateName = true,
            EventLogger existingEventLogSession = null
        ) {
            sImportedTabularReportPathName = Path.GetFullPath(sImportedTabularReportFileName);
            sImportedTabularReportFileNameWithoutExtension = Path.GetFileNameWithoutExtension(sImportedTabularReportPathName);
            sColumnMappingFileName = sColMappingFileName;
            bOnDemand = bOnDemandUsage;
            sTypeAndOrStereotypeOfElementsInScope = sTypeAndOrStereotypeOfElmsInScope;
            bEnableCreate = bEnableCreateElements;
            sTargetPackageGuidForNewElements = sPackageGuidForNewElements;
            bUpdateNameField = bUpdateName;
            if (existingEventLogSession != null) {
                LogSession = EventLogger.GetOrCreateSession(existingEventLogSession, sImportedTabularReportFileNameWithoutExtension);
            }
        }

        /// <summary>
        /// Subclasses decide where messages go; the error paths here log through it and then return
        /// false.
        /// </summary>
        protected abstract void LogMessageLine_And_IfCommandLine_Show(string s, MessageSeverity MessageType);

        /// <summary>
        /// Returns true to go on. FindElement turns false into bCancel, and DealWithCsvFile then
        /// ends the import.
        /// </summary>
        protected abstract bool ShowError_And_IfOnDemand_AskIfTheOperationShouldBeContinued(string sErrorMessage);

        /// <summary>
        /// Gets the add-in services instance and reports whether a package is currently selected;
        /// RunImport only loads the template registry when this is true.
        /// </summary>
        private bool ShowContext() {
            IAddinServices.GetInstance();
            return selectedPackageProvider.GetSelectedPackage(false) != null;
        }
        /// <summary>
        /// Logs the missing-scope error and always returns false, so callers can return its result
        /// directly.
        /// </summary>
        private bool CheckTypeAndOrStereotypeOfElementsInScope() {
            LogMessageLine_And_IfCommandLine_Show("Missing element type or stereotype in scope", MessageSeverity.Error);
            return false;
        }
        /// <summary>
        /// Accepts either 'Type/Stereotype' or a single word, which is tried first as a stereotype
        /// and then as a type name. With 'class/Feature', the type becomes the ElementTypeNames
        /// entry equal to 'class' ignoring case, and the stereotype becomes 'Feature'. For a lone
        /// word, GetNormalizedTypeName supplies the type; if it returns null, the word must itself
        /// match a type name, and the stereotype is then cleared. Succeeds only when a type was
        /// found.
        /// </summary>
        private bool TreatSpecificationOfTypeAndOrStereotypeOfElementsInScope() {
            // Loaded here, ahead of the row loop in which ImportRow consults ElementKindQuery.
            ModelAccess.ElementKindQuery.EnsureLoaded();
            ConnectorTypeMap SSpecific = ConnectorTypeMap.StereotypeHelper;
            if (string.IsNullOrEmpty(sTypeAndOrStereotypeOfElementsInScope)) {
                return CheckTypeAndOrStereotypeOfElementsInScope();
            }
            sTypeAndOrStereotypeOfElementsInScope = sTypeAndOrStereotypeOfElementsInScope.Trim();
            // Segments after the second are ignored, and only the whole string is trimmed, so
            // spaces around the slash stay inside the parts.
            string[] asTypeAndOrStereotype = sTypeAndOrStereotypeOfElementsInScope.Split('/');
            if (asTypeAndOrStereotype.Length == 0) return CheckTypeAndOrStereotypeOfElementsInScope();
            if (asTypeAndOrStereotype.Length > 1) {
                sTypeOfElementsInScope = asTypeAndOrStereotype[0];
                sStereotypeOfElementsInScope = asTypeAndOrStereotype[1];
                // On failure the error reports the type as typed; on success it is replaced below
                // by the list's own spelling.
                if (!ElementChangeService.ElementTypeNames.Any(s => s.Equals(asTypeAndOrStereotype[0], StringComparison.OrdinalIgnoreCase))) {
                    LogMessageLine_And_IfCommandLine_Show("Unknown element type: " + sTypeOfElementsInScope, MessageSeverity.Error);
                    return false;
                }
                sTypeOfElementsInScope = ElementChangeService.ElementTypeNames.First(s => s.Equals(asTypeAndOrStereotype[0], StringComparison.OrdinalIgnoreCase));
            } else {
                sStereotypeOfElementsInScope = asTypeAndOrStereotype[0];
                // For a lone word, a non-null result means the word is a known stereotype and this
                // is the type belonging to it.
                sTypeOfElementsInScope = SSpecific.GetNormalizedTypeName(sStereotypeOfElementsInScope);
                if (sTypeOfElementsInScope == null) {
                    int i = Array.FindIndex(ElementChangeService.ElementTypeNames, s => s.Equals(asTypeAndOrStereotype[0], StringComparison.OrdinalIgnoreCase));
                    if (i == -1) {
                        LogMessageLine_And_IfCommandLine_Show("Unknown element type and/or stereotype specification: " + sTypeAndOrStereotypeOfElementsInScope, MessageSeverity.Error);
                        return false;
                    } else {
                        if (i < ElementChangeService.ElementTypeNames.Count()) {
                            sTypeOfElementsInScope = ElementChangeService.ElementTypeNames[i];
                        }
                        sStereotypeOfElementsInScope = null;
                    }
                }
            }
            // Both forms come from the stereotype as written: the fully qualified one, and the
            // unqualified one used for the scope check on found elements.
            if (!string.IsNullOrEmpty(sStereotypeOfElementsInScope)) {
                sFQStereotypeOfElementsInScope = StereotypeNames.GetFullyQualifiedStereotype(sStereotypeOfElementsInScope);
                sStereotypeWithoutQualifierOfElementsInScope = StereotypeNames.SplitQualification(sStereotypeOfElementsInScope);
            }
            return !string.IsNullOrEmpty(sTypeOfElementsInScope);
        }
        /// <summary>
        /// Without a mapping file, headers are used unchanged; otherwise the load result decides
        /// whether the import goes on.
        /// </summary>
        private bool LoadColumnMappings() {
            if (string.IsNullOrEmpty(sColumnMappingFileName))
                return true;
            return mapColumn_vs_ElementPropOrTvName.LoadMappingFile(sColumnMappingFileName);
        }
        /// <summary>
        /// Reads exactly one header row and records where each property and key lives. An empty
        /// file leaves both header lists null and still returns true, and the key check in the
        /// caller then fails. Example: headers 'GUID,#Code,Name' set GuidColumnIndex and
        /// GuidKeyColumnIndex to 0. They set CustomKeyColumnIndex to 1, with internal name 'Code'
        /// or its mapped name, and NameColumnIndex to 2 without making Name a key.
        /// </summary>
        private bool DealWithHeaderLines(TextFieldParser parser) {
            if (!parser.EndOfData) {
                string[] allColumnHeaders = parser.ReadFields();
                lsExternalColumnHeaders = new List<string>();
                alInternalColumnHeaders = new ArrayList();
                int iColumnIndex = 0;
                foreach (string header in allColumnHeaders) {
                    // An empty header aborts the whole import before any row is read.
                    if (string.IsNullOrEmpty(header)) {
                        LogMessageLine_And_IfCommandLine_Show("Empty header column", MessageSeverity.Error);
                        return false;
                    }
                    string sOriginalHeader = null;
                    // After the UNIQUE_KEY_ prefix has been turned into the marker, a leading '#'
                    // flags a key column, and the marker is stripped to give the header name.
                    string sCsvColumHeader = StereotypeMatcher.ReplaceIgnoringCase(header, COLUMN_NAME_FOR_UNIQUE_KEY_PREFIX, PREFIX_FOR_NON_EXPORTABLE_ELEMENT_PROP_OR_TV);
                    bool bIsUniqueKeyColumn = sCsvColumHeader.StartsWith(PREFIX_FOR_NON_EXPORTABLE_ELEMENT_PROP_OR_TV);
                    sOriginalHeader = bIsUniqueKeyColumn ? sCsvColumHeader.Substring(PREFIX_FOR_NON_EXPORTABLE_ELEMENT_PROP_OR_TV.Length) : sCsvColumHeader;
                    // Compares the de-marked header against headers already translated, so a
                    // repeat is caught when translation left the earlier name unchanged or
                    // produced this same text.
                    if (alInternalColumnHeaders.Contains(sOriginalHeader)) {
                        LogMessageLine_And_IfCommandLine_Show("Duplicate column: " + sCsvColumHeader, MessageSeverity.Error);
                        return false;
                    }
                    lsExternalColumnHeaders.Add(sOriginalHeader);
                    // Translation relies on the mapping that LoadColumnMappings loaded just
                    // before. A 'guid' header in any case is then normalised to 'ea_guid'.
                    string sTranslatedHeader = GetTranslatedCsvHeader(sOriginalHeader);
                    if (sTranslatedHeader.Equals("guid", StringComparison.OrdinalIgnoreCase)) {
                        sTranslatedHeader = "ea_guid";
                    }
                    alInternalColumnHeaders.Add(sTranslatedHeader);
                    // A GUID column is always a key, whether or not it carries the marker.
                    if (sTranslatedHeader.Equals("ea_guid", StringComparison.OrdinalIgnoreCase)) {
                        bIsUniqueKeyColumn = true;
                        propertyColumnIndices.GuidColumnIndex = iColumnIndex;
                    }
                    // Property positions are recorded case-insensitively and independently of the
                    // key marker, so '#Name' sets both NameColumnIndex and NameKeyColumnIndex.
                    if (sTranslatedHeader.Equals("Name", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.NameColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Alias", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.AliasColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Author", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.AuthorColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Complexity", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.ComplexityColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Notes", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.NotesColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Phase", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.PhaseColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Priority", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.PriorityColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Status", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.StatusColumnIndex = iColumnIndex;
                    } else if (sTranslatedHeader.Equals("Version", StringComparison.OrdinalIgnoreCase)) {
                        propertyColumnIndices.VersionColumnIndex = iColumnIndex;
                    }
                    // Only marked or GUID columns reach here. Name and Alias keys get their own
                    // slots and any other name becomes the custom key.
                    if (bIsUniqueKeyColumn) {
                        if (sTranslatedHeader.Equals("ea_guid", StringComparison.OrdinalIgnoreCase)) {
                            uniqueKeyColumnIndices.GuidKeyColumnIndex = iColumnIndex;
                        } else if (sTranslatedHeader.Equals("Name", StringComparison.OrdinalIgnoreCase)) {
                            uniqueKeyColumnIndices.NameKeyColumnIndex = iColumnIndex;
                        } else if (sTranslatedHeader.Equals("Alias", StringComparison.OrdinalIgnoreCase)) {
                            uniqueKeyColumnIndices.AliasKeyColumnIndex = iColumnIndex;
                        } else {
                            uniqueKeyColumnIndices.CustomKeyColumnIndex = iColumnIndex;
                        }
                    }
                    iColumnIndex++;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the mapped name when the header has an entry, or the header itself otherwise.
        /// </summary>
        private string GetTranslatedCsvHeader(string sCsvColumHeader) {
            if (mapColumn_vs_ElementPropOrTvName.Count == 0) return sCsvColumHeader;
            if (!mapColumn_vs_ElementPropOrTvName.ContainsKey(sCsvColumHeader))
                return sCsvColumHeader;
            return mapColumn_vs_ElementPropOrTvName[sCsvColumHeader];
        }

        /// <summary>
        /// A null GUID fails at once. Otherwise success depends on the repository returning the
        /// package, which is kept for element creation.
        /// </summary>
        private bool FindTargetPackageForNewElements() {
            if (sTargetPackageGuidForNewElements == null) return false;
            TargetPackageForNewElements = RepositoryHolder.Connection.ElementRepository.GetPackageByGuid(sTargetPackageGuidForNewElements);
            if (TargetPackageForNewElements == null) return false;
            return true;
        }

        /// <summary>
        /// Picks the route from the file extension, compared case-insensitively with '.xlsx', then
        /// runs the import and shows the summary. Exceptions are logged rather than thrown, and the
        /// log buffer is flushed on every exit path.
        /// </summary>
        internal bool RunImport(bool bBatchMode) {
            bool bOk = false; ;
            try {
                // Outside batch mode this runs on every call. In batch mode it runs only on the
                // first call; later calls leave bOk false here, so the template registry is not
                // reloaded.
                if (!bBatchMode || bFirstCallInBatchMode) {
                    bOk = ShowContext();
                }
                if (bOk) {
                    TemplateRegistry.LoadInstance(false);
                }
                FileInfo fi = new FileInfo(sImportedTabularReportPathName);
                if (fi.Extension.ToUpper().Equals(".XLSX")) {
                    bOriginalSourceIsExcelFile = true;
                    bOk = DealWithExcelFile();
                } else {
                    bOriginalSourceIsExcelFile = false;
                    sCsvFileName = sImportedTabularReportPathName;
                    bOk = DealWithCsvFile();
                }
                // Shown after the CSV or workbook route has returned, whether it succeeded or not,
                // so partial counts are reported after a failure as well.
                ShowImportResultSummary();
            } catch (Exception ex) {
                LogMessageLine_And_IfCommandLine_Show(ex.Message, MessageSeverity.Error);
            } finally {
                // Ensure that this logger session is flushed, in any case, if it was opened.
                if (LogSession != null) {
                    LogSession.FlushBuffer();
                }
            }
            // Also reached after an exception, because the catch above does not rethrow.
            bFirstCallInBatchMode = false;
            return bOk;
        }

        internal abstract void ShowImportResultSummary();

        /// <summary>
        /// Converts the workbook to a temporary 'Tmp_' CSV file and runs the CSV route on it. The
        /// temporary file is then deleted and the wait call is made with 30. A delete failure is
        /// only logged, so the result still comes from DealWithCsvFile. A failed conversion returns
        /// false without reading any row.
        /// </summary>
        private bool DealWithExcelFile() {
            sCsvFileName = TempFileHelper.GetTemporaryFileNameWithSpecificExtension("Tmp_", ".csv");
            if (ExcelCsvExporter.ConvertExcelToCsv(sCsvFileName, sImportedTabularReportPathName)) {
                //Now the work is done on the CSV version of Excel file
                bool bOkMu = DealWithCsvFile();
                try {
                    File.Delete(sCsvFileName);
                    TempFileHelper.WaitForSpecificDurationOrUntilProcessDies(30);
                } catch (IOException ioEx) {
                    LogMessageLine_And_IfCommandLine_Show(ioEx.Message, MessageSeverity.Error);
                }
                return bOkMu;
            }
            return false;
        }

        /// <summary>
        /// Core of the import. Scope, mapping and header come first because header translation
        /// needs the mapping, and the key test needs the header indices.
        /// </summary>
        private bool DealWithCsvFile() {
            Encoding encoding = null;
            string sDelimiter = ",";

            // Only raw CSV input needs detection. A detection failure stops the import before any
            // row is read, while a warning is logged as information.
            if (!bOriginalSourceIsExcelFile) {
                string sWarning = null;
                string sError = null;
                CsvFileSettings detecter = new CsvFileSettings(sCsvFileName);
                if (!detecter.TryLoadSettings(out encoding, out sDelimiter, out sWarning, out sError)) {
                    LogMessageLine_And_IfCommandLine_Show(sError, MessageSeverity.Error);
                    return false;
                }
                if (!string.IsNullOrEmpty(sWarning)) {
                    LogMessageLine_And_IfCommandLine_Show(sWarning, MessageSeverity.Information);
                }
            }
            // Without a detected encoding the parser's default encoding applies, and an empty
            // delimiter leaves the parser's delimiters unset.
            TextFieldParser parser = encoding == null ? new TextFieldParser(sCsvFileName) : new TextFieldParser(sCsvFileName, encoding);
            parser.TextFieldType = FieldType.Delimited;
            if (!string.IsNullOrEmpty(sDelimiter)) {
                parser.SetDelimiters(sDelimiter);
            }

            try {
                // Short-circuit evaluation keeps this order, so a bad scope stops the import
                // before the mapping file or the header row is read.
                if (!TreatSpecificationOfTypeAndOrStereotypeOfElementsInScope()
                  || !LoadColumnMappings()
                  || !DealWithHeaderLines(parser)) {
                    return false;
                } else {
                    if (!HasUniqueKeyColumn()) {
                        LogMessageLine_And_IfCommandLine_Show("No unique key was defined. It should be 'ea_guid' or any alternative unique field name starting with '#' or 'UNIQUE_KEY_'", MessageSeverity.Error);
                        return false;
                    } else {
                        // Creation needs both a target package and a Name column. Both are checked
                        // once before any row, so a bad setup fails before anything is written.
                        if (bEnableCreate) {
                            if (!FindTargetPackageForNewElements()) {
                                LogMessageLine_And_IfCommandLine_Show("EnableCreate enabled, but could not find a target package with a GUID=" + (string.IsNullOrEmpty(sTargetPackageGuidForNewElements) ? ""
                                  : sTargetPackageGuidForNewElements), MessageSeverity.Error);
                                return false;
                            } else {
                                if (propertyColumnIndices.NameColumnIndex == -1) {
                                    LogMessageLine_And_IfCommandLine_Show("EnableCreate enabled, but there is no 'Name' property defined", MessageSeverity.Error);
                                    return false;
                                }
                            }
                        }
                        bool bFirstTimeIOpenForWriteInRepository = true;
                        // The wait cursor is used only in on-demand mode, and only the normal end
                        // of the loop restores it.
                        if (bOnDemand == true) {
                            // This allows the wait cursor to work
                            Cursor.Current = Cursors.WaitCursor;
                        }
                        // Each remaining line is one element: it is found, then skipped, created
                        // or updated. Example: with creation enabled, a row whose keys match
                        // nothing and whose Name cell is 'Pump' creates 'Pump' in the target
                        // package. The whole row is then applied to it and one creation is
                        // counted.
                        while (!parser.EndOfData) {
                            string[] RawData = parser.ReadFields();
                            nbInputLinesInImportFile++;
                            bool bFoundMulipleExistingElementsWithSameKey = false;
                            bool bCancel = false;
                            EA.Element element = FindElement(RawData, out bFoundMulipleExistingElementsWithSameKey, out bCancel);
                            // Ambiguous keys are never written. The row is counted and skipped, or
                            // the whole import stops if the user declined to continue.
                            if (bFoundMulipleExistingElementsWithSameKey) {
                                nbElementsInImportFileReferringToNonUniqueKey++;
                                if (bCancel) {
                                    return false;
                                } else {
                                    continue;
                                }
                            }
                            if (element == null) {
                                if (bEnableCreate == true) {
                                    // The lock is checked for each row needing creation, and a
                                    // locked package ends the import with false.
                                    if (TargetPackageForNewElements.Element.Locked) {
                                        LogMessageLine_And_IfCommandLine_Show("Cannot add elements to the LOCKED package '" + TargetPackageForNewElements.Name + "'", MessageSeverity.Error);
                                        return false;
                                    }
                                    // The Name cell must exist in this row and hold non-blank
                                    // text. Otherwise nothing is created and the row is not
                                    // counted.
                                    if (propertyColumnIndices.NameColumnIndex < RawData.Count() && !string.IsNullOrWhiteSpace(RawData[propertyColumnIndices.NameColumnIndex])) {
                                        element = ElementChangeService.CreateElement(TargetPackageForNewElements, RawData[propertyColumnIndices.NameColumnIndex],
                                          sTypeOfElementsInScope, sStereotypeOfElementsInScope, true, null);
                                        // The new element is re-read by its GUID, and that copy is
                                        // the one the row is written to.
                                        element = RepositoryHolder.Connection.ElementRepository.GetElementByGuid(element.ElementGUID);
                                    } else {
                                        LogMessageLine_And_IfCommandLine_Show("Could not add unamed element", MessageSeverity.Error);
                                    }
                                    if (element != null) {
                                        // Outside a batch update, the browser is refreshed for
                                        // each new element.
                                        if (!RepositoryHolder.Connection.IsInBatchUpdate()) {
                                            IAddinServices.GetInstance().RefreshElementInBrowser(element);
                                        }
                                        ImportRow(element, RawData);
                                        nbElementsCreated++;
                                        LogMessageLine_And_IfCommandLine_Show("Added element '" + element.Name + "' " + element.ElementGUID, MessageSeverity.Information);
                                    }
                                } else {
                                    nbElementsNotFoundWhileCreateIsDisabled++;
                                    LogKeyNotFoundMessageLine_And_IfCommandLine_Show(RawData);
                                }
                            } else {
                                // A found element is written only when it matches the scope; a
                                // match outside it is passed over without a message or count. When
                                // both type and stereotype are set, both must be equal exactly
                                // (case-sensitive), using the unqualified stereotype.
                                bool bTypeAndOrStereotypeMatchScope = false;
                                if (!string.IsNullOrEmpty(sTypeOfElementsInScope) && !string.IsNullOrEmpty(sStereotypeWithoutQualifierOfElementsInScope)) {
                                    bTypeAndOrStereotypeMatchScope = (sStereotypeWithoutQualifierOfElementsInScope.Equals(element.Stereotype) && sTypeOfElementsInScope.Equals(element.Type));
                                } else if (!string.IsNullOrEmpty(sTypeOfElementsInScope)) {
                                    bTypeAndOrStereotypeMatchScope = (sTypeOfElementsInScope.Equals(element.Type));
                                } else if (!string.IsNullOrEmpty(sStereotypeWithoutQualifierOfElementsInScope)) {
                                    bTypeAndOrStereotypeMatchScope = (sStereotypeWithoutQualifierOfElementsInScope.Equals(element.Stereotype));
                                }
                                if (bTypeAndOrStereotypeMatchScope) {
                                    if (bFirstTimeIOpenForWriteInRepository) {
                                        bFirstTimeIOpenForWriteInRepository = false;
                                    }
                                    // A locked element halts the import only in on-demand mode;
                                    // otherwise the error is logged and the code goes on to
                                    // ImportRow.
                                    if (element.Locked) {
                                        LogMessageLine_And_IfCommandLine_Show("Cannot update LOCKED element '" + element.Name + "'", MessageSeverity.Error);
                                        if (bOnDemand) {
                                            LogMessageLine_And_IfCommandLine_Show("Import has been halted", MessageSeverity.Error);
                                            return false;
                                        }
                                    }
                                    ImportRow(element, RawData);
                                    nbElementsUpdated++;
                                    LogMessageLine_And_IfCommandLine_Show("Updated element '" + element.Name + "' " + element.ElementGUID, MessageSeverity.Information);
                                }
                            }
                        }  //   while(not at end of file)   
                        // Only this success path restores the cursor.
                        if (bOnDemand) {
                            Cursor.Current = Cursors.Default;
                        }
                        return true;
                    }
                }
            } catch (Exception ex) {
                // Any exception, including one rethrown from ImportRow when the user stops, is
                // logged and turned into false. The finally closes the parser on every path.
                LogMessageLine_And_IfCommandLine_Show(ex.Message, MessageSeverity.Error);
                return false;
            } finally {
                parser.Close();
            }
        }

        /// <summary>
        /// Writes one row onto an element by position, pairing column i with internal header i. The
        /// GUID key column is skipped and values beyond the header count are dropped. Only changes
        /// to managed properties set the flag that triggers Update.
        /// </summary>
        private void ImportRow(EA.Element element, string[] csvRow) {
            if (element == null) return;
            bool bAtLeastOneExistingPropertyHasChanged = false;
            int i = 0;
            foreach (string value in csvRow) {
                if (i == uniqueKeyColumnIndices.GuidKeyColumnIndex) {
                    i++;
                    continue;
                }

                // Rows longer than the header stop here; shorter rows just leave the remaining
                // columns untouched.
                if (i >= alInternalColumnHeaders.Count) break;
                string sCsvIsAcceptedInEaColumnHeader = (string)alInternalColumnHeaders[i];

                if (lsManagedElementPropertyNames.Contains(sCsvIsAcceptedInEaColumnHeader)) {
                    switch (sCsvIsAcceptedInEaColumnHeader) {
                        case "Name":
                            // Name is overwritten only when name updates are allowed and the cell
                            // is non-empty, so an empty Name cell never blanks a name. The other
                            // managed properties are copied even when empty.
                            if (bUpdateNameField && !string.IsNullOrEmpty(value) && element.Name != value) {
                                element.Name = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Alias":
                            if (element.Alias != value) {
                                element.Alias = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Author":
                            if (element.Author != value) {
                                element.Author = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Complexity":
                            if (element.Complexity != value) {
                                element.Complexity = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Notes":
                            // Notes pass through ClearContent first and are compared in that form,
                            // so an unchanged cleaned value does not count as a change.
                            string sClearedNotes = StereotypeMatcher.ClearContent(value);
                            if (element.Notes != sClearedNotes) {
                                element.Notes = sClearedNotes;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Phase":
                            if (element.Phase != value) {
                                element.Phase = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Priority":
                            if (element.Priority != value) {
                                element.Priority = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Status":
                            if (element.Status != value) {
                                element.Status = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        case "Version":
                            if (element.Version != value) {
                                element.Version = value;
                                bAtLeastOneExistingPropertyHasChanged = true;
                            }
                            break;
                        default:
                            break;
                    }
                } else if (!sCsvIsAcceptedInEaColumnHeader.EndsWith(":", StringComparison.OrdinalIgnoreCase)) {
                    try {
                        // Try to guess whether Tag value or complete property
                        ElementPropertyWriter.PropertyTargetKind eTvOrp = ModelAccess.ElementKindQuery.IsElementProperty(sCsvIsAcceptedInEaColumnHeader) ? ElementPropertyWriter.PropertyTargetKind.PropertyValue : ElementPropertyWriter.PropertyTargetKind.TagValue;
                        ElementPropertyWriter.SetPropertyOrTaggedValue(element, sCsvIsAcceptedInEaColumnHeader, value, eTvOrp);
                    } catch (Exception) {
                        string sMessageLine = "Could not create or update property '" + sCsvIsAcceptedInEaColumnHeader + "' for element '" + element.Name;
                        if (ProductInfo.Current.IsNotAddIn) {
                            MessageHelper.ShowError(sMessageLine, false);
                        } else if (!ConfirmationDialog.AskToContinue(sMessageLine + "\r\n\r\nWould you like to continue with the import?", "Import process paused.")) {
                            throw;
                        }
                    }
                }
                i++;
            }
            // For performance, update only if a change has been made
            if (bAtLeastOneExistingPropertyHasChanged) {
                // Writes made through SetPropertyOrTaggedValue do not set the flag, so a row that
                // changes only tagged values does not call Update here.
                element.Update();
            }
        }

        /// <summary>
        /// True when the header held any of the four key kinds; DealWithCsvFile refuses files
        /// without one.
        /// </summary>
        internal bool HasUniqueKeyColumn() {
            return uniqueKeyColumnIndices.GuidKeyColumnIndex != -1 || uniqueKeyColumnIndices.CustomKeyColumnIndex != -1 || uniqueKeyColumnIndices.NameKeyColumnIndex != -1 || uniqueKeyColumnIndices.AliasKeyColumnIndex != -1;
        }

        /// <summary>
        /// Finds the row's element using the first usable key in the order GUID, custom, Name,
        /// Alias. A usable GUID column returns its lookup at once, even when that finds nothing.
        /// For the other keys, an empty cell or a zero-count result moves on to the next key, and a
        /// null result ends the search. One hit is returned; several hits set the duplicate flag,
        /// plus bCancel if the user declines. Example: Name 'Pump' matching two in-scope elements
        /// yields null with the duplicate flag set.
        /// </summary>
        private EA.Element FindElement(string[] csvRow, out bool bFoundMultipleExistingElementsWithSameKey, out bool bCancel) {
            bFoundMultipleExistingElementsWithSameKey = false;
            bCancel = false;
            if (uniqueKeyColumnIndices.GuidKeyColumnIndex > -1 && uniqueKeyColumnIndices.GuidKeyColumnIndex < csvRow.Count()) {
                return RepositoryHolder.Connection.ElementRepository.GetElementByGuid(csvRow[uniqueKeyColumnIndices.GuidKeyColumnIndex]);
            }
            EA.Collection result = null;
            string csvHeader = null;
            string val = null;
            if (uniqueKeyColumnIndices.CustomKeyColumnIndex > -1 && uniqueKeyColumnIndices.CustomKeyColumnIndex < alInternalColumnHeaders.Count && uniqueKeyColumnIndices.CustomKeyColumnIndex < csvRow.Count()) {
                //We use the translated variant of the column header because it also designates the correct property/tv name in EA
                csvHeader = (string)alInternalColumnHeaders[uniqueKeyColumnIndices.CustomKeyColumnIndex];
                val = csvRow[uniqueKeyColumnIndices.CustomKeyColumnIndex];
                if (!string.IsNullOrEmpty(val)) {
                    result = ElementQueries.FindElementsByPropertyOrTaggedValue(sTypeOfElementsInScope, sStereotypeOfElementsInScope, csvHeader, val, false);
                    if (result == null) {
                        return null;
                    }
                    if (result.Count == 1) {
                        return (EA.Element)result.GetAt(0);
                    }
                    if (result.Count > 1) {
                        bFoundMultipleExistingElementsWithSameKey = true;
                        bCancel = !ShowError_And_IfOnDemand_AskIfTheOperationShouldBeContinued("Duplicate " + csvHeader + ": '" + val + "' found in repository.");
                        return null;
                    }
                }
            }
            if (uniqueKeyColumnIndices.NameKeyColumnIndex > -1 && uniqueKeyColumnIndices.NameKeyColumnIndex < csvRow.Count() && !string.IsNullOrEmpty(csvRow[uniqueKeyColumnIndices.NameKeyColumnIndex])) {
                result = ElementQueries.FindElementsByProperty(sTypeOfElementsInScope, sStereotypeOfElementsInScope, "Name", csvRow[uniqueKeyColumnIndices.NameKeyColumnIndex], false);
                if (result == null) {
                    return null;
                }
                if (result.Count == 1) {
                    return (EA.Element)result.GetAt(0);
                }
                if (result.Count > 1) {
                    bFoundMultipleExistingElementsWithSameKey = true;
                    bCancel = !ShowError_And_IfOnDemand_AskIfTheOperationShouldBeContinued("Duplicate Name: '" + csvRow[uniqueKeyColumnIndices.NameKeyColumnIndex] + "' found in repository.");
                    return null;
                }
            }
            if (uniqueKeyColumnIndices.AliasKeyColumnIndex > -1 && uniqueKeyColumnIndices.AliasKeyColumnIndex < csvRow.Count() && !string.IsNullOrEmpty(csvRow[uniqueKeyColumnIndices.AliasKeyColumnIndex])) {
                result = ElementQueries.FindElementsByProperty(sTypeOfElementsInScope, sStereotypeOfElementsInScope, "Alias", csvRow[uniqueKeyColumnIndices.AliasKeyColumnIndex], false);
                if (result == null) {
                    return null;
                }
                if (result.Count == 1) {
                    return (EA.Element)result.GetAt(0);
                }
                if (result.Count > 1) {
                    bFoundMultipleExistingElementsWithSameKey = true;
                    bCancel = !ShowError_And_IfOnDemand_AskIfTheOperationShouldBeContinued("Duplicate Alias: '" + csvRow[uniqueKeyColumnIndices.AliasKeyColumnIndex] + "' found in repository.");
                    return null;
                }
            }
            // Rien trouvé
            return null;
        }

        /// <summary>
        /// Utility function that log a message like "No element found for GUID = ..."
        /// </summary>
        /// <param name="csvRow"></param>
        protected void LogKeyNotFoundMessageLine_And_IfCommandLine_Show(string[] csvRow) {
            // Try ea_guid
            string val0 = (uniqueKeyColumnIndices.GuidKeyColumnIndex > -1 && uniqueKeyColumnIndices.GuidKeyColumnIndex < csvRow.Count()) ? csvRow[uniqueKeyColumnIndices.GuidKeyColumnIndex] : "";
            // Each key value is taken only when its column exists in this row, and is empty
            // otherwise; empty parts are left out of the message.
            string csvHeader1 = (uniqueKeyColumnIndices.CustomKeyColumnIndex > -1 && uniqueKeyColumnIndices.CustomKeyColumnIndex < alInternalColumnHeaders.Count) ? (string)alInternalColumnHeaders[uniqueKeyColumnIndices.CustomKeyColumnIndex] : "";
            string val1 = (uniqueKeyColumnIndices.CustomKeyColumnIndex > -1 && uniqueKeyColumnIndices.CustomKeyColumnIndex < csvRow.Count()) ? csvRow[uniqueKeyColumnIndices.CustomKeyColumnIndex] : "";
            string val2 = (uniqueKeyColumnIndices.NameKeyColumnIndex > -1 && uniqueKeyColumnIndices.NameKeyColumnIndex < csvRow.Count()) ? csvRow[uniqueKeyColumnIndices.NameKeyColumnIndex] : "";
            string val3 = (uniqueKeyColumnIndices.AliasKeyColumnIndex > -1 && uniqueKeyColumnIndices.AliasKeyColumnIndex < csvRow.Count()) ? csvRow[uniqueKeyColumnIndices.AliasKeyColumnIndex] : "";
            // Example: an empty GUID, Name 'Pump' and Alias 'P1' give "No element found for
            // Name='Pump' OR Alias = 'P1'".
            int iNbKeys = 0;
            string sKeySpecs = "No element found for ";
            if (!string.IsNullOrEmpty(val0)) {
                sKeySpecs += PrependPrefixAsNeeded("GUID='" + val0 + "'", ref iNbKeys);
            }
            if (!string.IsNullOrEmpty(csvHeader1) && !string.IsNullOrEmpty(val1)) {
                sKeySpecs += PrependPrefixAsNeeded(csvHeader1 + "='" + val1 + "'", ref iNbKeys);
            }
            if (!string.IsNullOrEmpty(val2)) {
                sKeySpecs += PrependPrefixAsNeeded("Name='" + val2 + "'", ref iNbKeys);
            }
            if (!string.IsNullOrEmpty(val3)) {
                sKeySpecs += PrependPrefixAsNeeded("Alias = '" + val3 + "'", ref iNbKeys);
            }
            LogMessageLine_And_IfCommandLine_Show(sKeySpecs, MessageSeverity.Warning);
        }

        /// <summary>
        /// Because of the post-increment, the first key gets no ' OR ' and every later one does,
        /// while the caller's counter still advances each time.
        /// </summary>
        private string PrependPrefixAsNeeded(string sKeySpec, ref int iNbKeys) {
            if (iNbKeys++ > 0) {
                sKeySpec = " OR " + sKeySpec;
            }
            return sKeySpec;
        }

        /// <summary>
        /// One line per counter, separated by CRLF, showing the totals accumulated on this
        /// instance.
        /// </summary>
        internal string BuildResultSummary() {
            return "Lines processed: " + nbInputLinesInImportFile.ToString() + "\r\nCreate enabled: " + (bEnableCreate ? "Yes" : "No") + "\r\nElements created: " + nbElementsCreated.ToString() + "\r\nElements updated: " + nbElementsUpdated.ToString() + "\r\nLines ignored due to key not found: " + nbElementsNotFoundWhileCreateIsDisabled.ToString() + "\r\nLines ignored due to existing duplicate key: " + nbElementsInImportFileReferringToNonUniqueKey.ToString();
        }

        /// <summary>
        /// Checks a sample element against the header. After translation, every column except the
        /// GUID key must be a managed property or an existing tagged value on that element. It
        /// stops at the first failure, logs it and returns false.
        /// </summary>
        private bool SanityCheckOnEaPropertiesDeclaredInColumnHeaders(EA.Element element) {
            bool bOk = true;
            int i = 0;
            foreach (string colHeader in lsExternalColumnHeaders) {
                if (i++ != uniqueKeyColumnIndices.GuidKeyColumnIndex) {
                    string sCsvIsAcceptedInEaColumnHeader = GetTranslatedCsvHeader(colHeader);
                    if (!lsManagedElementPropertyNames.Contains(sCsvIsAcceptedInEaColumnHeader) && element.TaggedValues.GetByName(sCsvIsAcceptedInEaColumnHeader) == null) {
                        LogMessageLine_And_IfCommandLine_Show("Tag or property does not exist: " + sCsvIsAcceptedInEaColumnHeader, MessageSeverity.Error);
                        bOk = false;
                        break;
                    }
                }
            }
            return bOk;
        }
    }
}
