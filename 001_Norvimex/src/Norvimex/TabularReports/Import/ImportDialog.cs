/*
 * Shows a modeless window where the user picks an input spreadsheet, an optional CSV property
 * mapping and the element type to import, then starts the import into a target package.
 * OpenImportDialog is the entry point. It allows only one open window, stores the new form in the
 * static instance field, fills the type list from the stereotype map and preselects a type from
 * the caller or the package. Every input change runs UpdateControlStates, which enables or
 * disables Import and derives the stereotype name. btImport_Click passes that name to
 * TabularReportImporter.RunImport, together with the file names, the options, the package GUID and
 * the dialog's EventLogger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using EA;
using Hierarchy;
using Norvimex.Utilities;
using Utilities;
using App.Csv;
using App.DiagramMaintenance;
using EaIntegration;
using Norvimex.TabularReports.Export;
using GuidanceTopics;

namespace Norvimex.TabularReports.Import
{
    public class ImportDialog : Form
    {
        /// <summary>
        /// The one open dialog; UpdateControlStates and SetCurrentElementType reach controls
        /// through it, so it must be set before either of them runs.
        /// </summary>
        static ImportDialog instance;
        Package parentPackage;
        /// <summary>
        /// Created in the constructor and reused for every import started from this window; the log
        /// file and log folder buttons open its output.
        /// </summary>
        EventLogger eventLoggingSession;
        bool importOperationIsSuccessful = false;

        /// <summary>
        /// Both values are set from the combo box text in UpdateControlStates; the stereotype name
        /// is what the import receives.
        /// </summary>
        string elementTypeName = "";
        string elementStereotypeName = "";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbInputFile_Heading;
        private System.Windows.Forms.Label lbMappingFile_Heading;
        private System.Windows.Forms.ComboBox cmblmportedElementType;
        private System.Windows.Forms.Label lbImportedElementType;
        private System.Windows.Forms.Label lbTargetPackage_Heading;
        private System.Windows.Forms.CheckBox cbEnableCreate;
        private System.Windows.Forms.Label lbTargetPackage_Value;
        private System.Windows.Forms.CheckBox cbUpdateName;
        private System.Windows.Forms.GroupBox gbInput;
        private System.Windows.Forms.GroupBox gbActions;
        private System.Windows.Forms.Button btImport;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.TextBox input_file_textbox;
        private System.Windows.Forms.TextBox mapping_file_textbox;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button btSelectInputFile;
        private System.Windows.Forms.Button btSelectMappingFile;
        private System.Windows.Forms.Label lb_ElementStereotype_Name;
        private System.Windows.Forms.Label lb_ElementStereotype_Header;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btOpenLogFile;
        private System.Windows.Forms.Button btOpenLogFolder;

        public ImportDialog()
        {
            InitializeComponent();

            // by default we log the events directly into a file
            eventLoggingSession = new EventLogger(EventLogger.LogWriteMode.DIRECT_TO_FILE);
        }


        static internal bool OpenImportDialog(string sElmStereotypeName, Package aPackage)
        {
            // A package is usable only if the package, its element and that element's stereotype
            // are all non-null; otherwise no stereotype is derived and no target is shown.
            bool bParentPackageIsAvailable = aPackage != null && aPackage.Element != null && aPackage.Element.Stereotype != null;

            // if sElmStereotypeName is empty, take it from the parent package
            if (String.IsNullOrEmpty(sElmStereotypeName) && bParentPackageIsAvailable)
            {
                sElmStereotypeName = StereotypeNameFormatter.ToElementStereotypeName(aPackage.Element.Stereotype);
            }

            // if the form is already open, return right away
            if (System.Windows.Forms.Application.OpenForms[typeof(ImportDialog).Name] != null)
            {
                // Open forms are looked up by Name, and InitializeComponent sets Name to
                // "ImportDialog", which matches the type name, so a second call while the dialog
                // is open creates nothing and returns false.
                return false;
            }

            // create a new instance
            instance = new ImportDialog();
            instance.parentPackage = aPackage;
            instance.lbTargetPackage_Value.Text = bParentPackageIsAvailable ? aPackage.Element.FQName : "";

            // disable new elements creation if there is no parent package
            if (!bParentPackageIsAvailable)
            {
                // New elements need a target package, so without one the creation option stays
                // off.
                instance.cbEnableCreate.Enabled = false;
            }

            // fill list items from the stereotype definitions
            foreach (KeyValuePair<string, string> keyValue in ConnectorTypeMap.StereotypeHelper)
            {
                string keyValue_key = keyValue.Key;
                if (!string.IsNullOrEmpty(keyValue_key) && !StereotypeMatcher.IsInList(keyValue_key, LanguageConstants.TabularAndCalculationStereotypes))
                {
                    // Only keys that are non-empty and not tabular or calculation stereotypes are
                    // listed; the first five characters of each key are dropped before it becomes
                    // a display name, so a listed key must be at least five characters long.
                    string sElementStereotypeName = StereotypeMatcher.ToDisplayName(keyValue_key.Substring(5));
                    instance.cmblmportedElementType.Items.Add(sElementStereotypeName);
                }
            }

            // set element type filter, if defined
            if (!string.IsNullOrEmpty(sElmStereotypeName))
            {
                SetCurrentElementType(instance, sElmStereotypeName);
            }

            // trigger other settings
            instance.UpdateControlStates();

            // show dialog
            instance.Show();

            return true;
        }

        private static void SetCurrentElementType(ImportDialog form, string sElmStereotypeName)
        {
            string sElementName = StereotypeNames.GetElementTypeName(sElmStereotypeName);
            // FindStringExact returns -1 when no item matches, which clears the selection and,
            // through UpdateControlStates, leaves Import disabled.
            form.cmblmportedElementType.SelectedIndex = ImportDialog.instance.cmblmportedElementType.FindStringExact(sElementName);
        }


        private void inputControls_SelectedValueChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void input_file_textbox_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(input_file_textbox.Text) &&
                System.IO.File.Exists(input_file_textbox.Text) &&
                ExcelCsvExporter.GetFileKind(input_file_textbox.Text) == SpreadsheetFormat.Excel)
            {
                // For Excel input the sheet name is treated as a stereotype name, so choosing a
                // workbook preselects its element type; CSV input leaves the current choice
                // unchanged.
                string sStereotypeName = ExcelReport.ReadSheetName(input_file_textbox.Text);

                SetCurrentElementType(this, sStereotypeName);
            }
            UpdateControlStates();
        }

        private void mapping_file_textbox_TextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void ImportDialog_TextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        internal void UpdateControlStates()
        {
            if (instance.parentPackage == null)
            {
                instance.cbEnableCreate.Enabled = false;
                instance.lbTargetPackage_Heading.Visible = false;
            }

            lb_ElementStereotype_Name.Text = "";

            // Import is enabled only if the input file exists, the mapping path is blank or names
            // an existing file, and a type is chosen. For example, an existing input, a blank
            // mapping and a chosen type enable it, while a mapping path to a missing file disables
            // it.
            if (string.IsNullOrEmpty(input_file_textbox.Text) || !System.IO.File.Exists(input_file_textbox.Text) ||
                (!string.IsNullOrEmpty(mapping_file_textbox.Text) && !System.IO.File.Exists(mapping_file_textbox.Text)) ||
                string.IsNullOrEmpty(cmblmportedElementType.Text))
            {
                instance.btImport.Enabled = false;
            }
            else
            {
                instance.btImport.Enabled = true;
            }

            // move text to end of single-line textbox
            input_file_textbox.SelectionStart = input_file_textbox.Text.Length;
            // The text boxes are right-aligned, so putting the caret at the end with no selection
            // keeps the file name in view rather than the start of a long path.
            input_file_textbox.SelectionLength = 0;

            if (!string.IsNullOrEmpty(cmblmportedElementType.Text))
            {
                // Because the label was cleared above, an empty selection shows no stereotype; a
                // chosen type is mapped to its stereotype name here and kept for the import.
                this.elementTypeName = cmblmportedElementType.Text;
                this.elementStereotypeName = StereotypeNames.GetStereotypeName(this.elementTypeName);
                lb_ElementStereotype_Name.Text = this.elementStereotypeName;
            }

        }

        private void btSelectInputFile_Click(object sender, EventArgs e)
        {
            string sFileFilter = "Excel file|*.xlsx|CSV file|*.csv";

            string files = ConfirmationDialog.SelectFile(input_file_textbox.Text, "Please select a CSV or an Excel file containing the values to be updated", sFileFilter);
            // A null result means the user cancelled, and the current input path is kept.
            if (files != null)
            {
                SpreadsheetFormat fileTypeOfInput = ExcelCsvExporter.GetFileKind(files);
                if (fileTypeOfInput != SpreadsheetFormat.CSV && fileTypeOfInput != SpreadsheetFormat.Excel)
                {
                    MessageHelper.ShowError("Source file must be a .CSV or .XLSX", false);
                    return;
                }
                input_file_textbox.Text = files;
                FileOpener.RememberFile(files);
            }
        }

        private void btSelectMappingFile_Click(object sender, EventArgs e)
        {
            string sFileFilter = "CSV file|*.csv";

            string files = ConfirmationDialog.SelectFile(mapping_file_textbox.Text, "Please select an optional CSV file containing the property name mappings", sFileFilter);
            // Unlike the input file, cancelling here clears the mapping path, since the mapping is
            // optional.
            if (!string.IsNullOrEmpty(files))
            {
                if (ExcelCsvExporter.GetFileKind(files) != SpreadsheetFormat.CSV)
                {
                    MessageHelper.ShowError("Property mapping file must be a .CSV", false);
                    return;
                }
                mapping_file_textbox.Text = files;
                FileOpener.RememberFile(files);
            }
            else
            {
                mapping_file_textbox.Text = "";
            }
        }

        private void btImport_Click(object sender, EventArgs e)
        {
            // With no parent package a null GUID is passed.
            string parentPackageGuid = this.parentPackage == null ? null : parentPackage.PackageGUID;

            // Clearing the log buffer and the query cache before each run keeps messages and
            // cached results from an earlier import out of this one.
            this.eventLoggingSession.ClearBuffer();
            ModelAccess.ElementKindQuery.ClearCache();

            // run the real import operation
            this.importOperationIsSuccessful = FieldMapping.TabularReportImporter.RunImport(
                input_file_textbox.Text,
                mapping_file_textbox.Text,
                this.elementStereotypeName,
                cbEnableCreate.Checked,
                parentPackageGuid,
                cbUpdateName.Checked,
                eventLoggingSession);

            if (this.importOperationIsSuccessful)
            {
                // Once a run succeeds this button stays enabled; a failed run leaves it as it was.
                btOpenLogFile.Enabled = true;
            }

            UpdateControlStates();
        }

        private void btOpenLogFile_Click(object sender, EventArgs e)
        {
            this.eventLoggingSession.OpenLogFile();
        }

        private void btOpenLogFolder_Click(object sender, EventArgs e)
        {
            this.eventLoggingSession.OpenLogFolder();
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.ImportTopic);
        }

        private void closeBT_Click(object sender, EventArgs e)
        {
            // btClose is also the form's CancelButton, so pressing Escape ends up here too.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls. checkBox1 is checked with AutoCheck off, so it shows that
        /// properties are always updated and cannot be toggled. The combo box is a drop-down list,
        /// so its text only comes from listed items. The form's own TextChanged event also runs
        /// UpdateControlStates.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportDialog));
            this.lbInputFile_Heading = new System.Windows.Forms.Label();
            this.lbMappingFile_Heading = new System.Windows.Forms.Label();
            this.cmblmportedElementType = new System.Windows.Forms.ComboBox();
            this.lbImportedElementType = new System.Windows.Forms.Label();
            this.lbTargetPackage_Heading = new System.Windows.Forms.Label();
            this.cbEnableCreate = new System.Windows.Forms.CheckBox();
            this.lbTargetPackage_Value = new System.Windows.Forms.Label();
            this.cbUpdateName = new System.Windows.Forms.CheckBox();
            this.gbInput = new System.Windows.Forms.GroupBox();
            this.lb_ElementStereotype_Header = new System.Windows.Forms.Label();
            this.lb_ElementStereotype_Name = new System.Windows.Forms.Label();
            this.btSelectMappingFile = new System.Windows.Forms.Button();
            this.btSelectInputFile = new System.Windows.Forms.Button();
            this.mapping_file_textbox = new System.Windows.Forms.TextBox();
            this.input_file_textbox = new System.Windows.Forms.TextBox();
            this.gbActions = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.btImport = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.btOpenLogFile = new System.Windows.Forms.Button();
            this.btOpenLogFolder = new System.Windows.Forms.Button();
            this.gbInput.SuspendLayout();
            this.gbActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbInputFile_Heading
            // 
            this.lbInputFile_Heading.AutoSize = true;
            this.lbInputFile_Heading.Location = new System.Drawing.Point(63, 69);
            this.lbInputFile_Heading.Name = "lbInputFile_Heading";
            this.lbInputFile_Heading.Size = new System.Drawing.Size(186, 20);
            this.lbInputFile_Heading.TabIndex = 0;
            this.lbInputFile_Heading.Text = "Input File (Excel or CSV):";
            // 
            // lbMappingFile_Heading
            // 
            this.lbMappingFile_Heading.AutoSize = true;
            this.lbMappingFile_Heading.Location = new System.Drawing.Point(63, 107);
            this.lbMappingFile_Heading.Name = "lbMappingFile_Heading";
            this.lbMappingFile_Heading.Size = new System.Drawing.Size(330, 20);
            this.lbMappingFile_Heading.TabIndex = 1;
            this.lbMappingFile_Heading.Text = "External > Internal Properties Mapping (CSV):";
            // 
            // cmblmportedElementType
            // 
            this.cmblmportedElementType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmblmportedElementType.FormattingEnabled = true;
            this.cmblmportedElementType.Location = new System.Drawing.Point(378, 145);
            this.cmblmportedElementType.Name = "cmblmportedElementType";
            this.cmblmportedElementType.Size = new System.Drawing.Size(243, 28);
            this.cmblmportedElementType.TabIndex = 30;
            this.cmblmportedElementType.SelectedValueChanged += new System.EventHandler(this.inputControls_SelectedValueChanged);
            // 
            // lbImportedElementType
            // 
            this.lbImportedElementType.AutoSize = true;
            this.lbImportedElementType.Location = new System.Drawing.Point(31, 145);
            this.lbImportedElementType.Name = "lbImportedElementType";
            this.lbImportedElementType.Size = new System.Drawing.Size(228, 20);
            this.lbImportedElementType.TabIndex = 3;
            this.lbImportedElementType.Text = "Type of element to be imported";
            // 
            // lbTargetPackage_Heading
            // 
            this.lbTargetPackage_Heading.AutoSize = true;
            this.lbTargetPackage_Heading.Location = new System.Drawing.Point(31, 166);
            this.lbTargetPackage_Heading.Name = "lbTargetPackage_Heading";
            this.lbTargetPackage_Heading.Size = new System.Drawing.Size(249, 20);
            this.lbTargetPackage_Heading.TabIndex = 6;
            this.lbTargetPackage_Heading.Text = "Target package for new elements:";
            // 
            // cbEnableCreate
            // 
            this.cbEnableCreate.AutoSize = true;
            this.cbEnableCreate.Location = new System.Drawing.Point(378, 112);
            this.cbEnableCreate.Name = "cbEnableCreate";
            this.cbEnableCreate.Size = new System.Drawing.Size(243, 24);
            this.cbEnableCreate.TabIndex = 50;
            this.cbEnableCreate.Text = "Enable Create New Elements";
            this.cbEnableCreate.UseVisualStyleBackColor = true;
            // 
            // lbTargetPackage_Value
            // 
            this.lbTargetPackage_Value.AutoSize = true;
            this.lbTargetPackage_Value.Location = new System.Drawing.Point(374, 166);
            this.lbTargetPackage_Value.MaximumSize = new System.Drawing.Size(600, 20);
            this.lbTargetPackage_Value.Name = "lbTargetPackage_Value";
            this.lbTargetPackage_Value.Size = new System.Drawing.Size(18, 20);
            this.lbTargetPackage_Value.TabIndex = 8;
            this.lbTargetPackage_Value.Text = "?";
            // 
            // cbUpdateName
            // 
            this.cbUpdateName.AutoSize = true;
            this.cbUpdateName.Location = new System.Drawing.Point(378, 49);
            this.cbUpdateName.Name = "cbUpdateName";
            this.cbUpdateName.Size = new System.Drawing.Size(345, 24);
            this.cbUpdateName.TabIndex = 40;
            this.cbUpdateName.Text = "Update Name property if present in input file";
            this.cbUpdateName.UseVisualStyleBackColor = true;
            // 
            // gbInput
            // 
            this.gbInput.Controls.Add(this.lb_ElementStereotype_Header);
            this.gbInput.Controls.Add(this.lb_ElementStereotype_Name);
            this.gbInput.Controls.Add(this.btSelectMappingFile);
            this.gbInput.Controls.Add(this.btSelectInputFile);
            this.gbInput.Controls.Add(this.mapping_file_textbox);
            this.gbInput.Controls.Add(this.input_file_textbox);
            this.gbInput.Controls.Add(this.lbImportedElementType);
            this.gbInput.Controls.Add(this.cmblmportedElementType);
            this.gbInput.Location = new System.Drawing.Point(32, 25);
            this.gbInput.Name = "gbInput";
            this.gbInput.Size = new System.Drawing.Size(1004, 194);
            this.gbInput.TabIndex = 10;
            this.gbInput.TabStop = false;
            this.gbInput.Text = "Input";
            // 
            // lb_ElementStereotype_Header
            // 
            this.lb_ElementStereotype_Header.AutoSize = true;
            this.lb_ElementStereotype_Header.Location = new System.Drawing.Point(658, 153);
            this.lb_ElementStereotype_Header.Name = "lb_ElementStereotype_Header";
            this.lb_ElementStereotype_Header.Size = new System.Drawing.Size(91, 20);
            this.lb_ElementStereotype_Header.TabIndex = 32;
            this.lb_ElementStereotype_Header.Text = "Stereotype:";
            // 
            // lb_ElementStereotype_Name
            // 
            this.lb_ElementStereotype_Name.AutoSize = true;
            this.lb_ElementStereotype_Name.Location = new System.Drawing.Point(743, 153);
            this.lb_ElementStereotype_Name.Name = "lb_ElementStereotype_Name";
            this.lb_ElementStereotype_Name.Size = new System.Drawing.Size(83, 20);
            this.lb_ElementStereotype_Name.TabIndex = 31;
            this.lb_ElementStereotype_Name.Text = "Undefined";
            // 
            // btSelectMappingFile
            // 
            this.btSelectMappingFile.Location = new System.Drawing.Point(867, 78);
            this.btSelectMappingFile.Name = "btSelectMappingFile";
            this.btSelectMappingFile.Size = new System.Drawing.Size(101, 35);
            this.btSelectMappingFile.TabIndex = 20;
            this.btSelectMappingFile.Text = "Select File";
            this.btSelectMappingFile.UseVisualStyleBackColor = true;
            this.btSelectMappingFile.Click += new System.EventHandler(this.btSelectMappingFile_Click);
            // 
            // btSelectInputFile
            // 
            this.btSelectInputFile.Location = new System.Drawing.Point(867, 34);
            this.btSelectInputFile.Name = "btSelectInputFile";
            this.btSelectInputFile.Size = new System.Drawing.Size(101, 35);
            this.btSelectInputFile.TabIndex = 10;
            this.btSelectInputFile.Text = "Select File";
            this.btSelectInputFile.UseVisualStyleBackColor = true;
            this.btSelectInputFile.Click += new System.EventHandler(this.btSelectInputFile_Click);
            // 
            // mapping_file_textbox
            // 
            this.mapping_file_textbox.Location = new System.Drawing.Point(378, 82);
            this.mapping_file_textbox.Name = "txMappingFile_Name";
            this.mapping_file_textbox.Size = new System.Drawing.Size(474, 26);
            this.mapping_file_textbox.TabIndex = 2;
            this.mapping_file_textbox.TabStop = false;
            this.mapping_file_textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.mapping_file_textbox.TextChanged += new System.EventHandler(this.mapping_file_textbox_TextChanged);
            // 
            // input_file_textbox
            // 
            this.input_file_textbox.Location = new System.Drawing.Point(378, 38);
            this.input_file_textbox.Name = "txInputFile_Name";
            this.input_file_textbox.Size = new System.Drawing.Size(474, 26);
            this.input_file_textbox.TabIndex = 5;
            this.input_file_textbox.TabStop = false;
            this.input_file_textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.input_file_textbox.TextChanged += new System.EventHandler(this.input_file_textbox_TextChanged);
            // 
            // gbActions
            // 
            this.gbActions.Controls.Add(this.label1);
            this.gbActions.Controls.Add(this.checkBox1);
            this.gbActions.Controls.Add(this.cbUpdateName);
            this.gbActions.Controls.Add(this.lbTargetPackage_Value);
            this.gbActions.Controls.Add(this.lbTargetPackage_Heading);
            this.gbActions.Controls.Add(this.cbEnableCreate);
            this.gbActions.Location = new System.Drawing.Point(32, 258);
            this.gbActions.Name = "gbActions";
            this.gbActions.Size = new System.Drawing.Size(1004, 213);
            this.gbActions.TabIndex = 11;
            this.gbActions.TabStop = false;
            this.gbActions.Text = "Actions";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(61, 79);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(249, 40);
            this.label1.TabIndex = 51;
            this.label1.Text = "(requires minimum one unique key\r\ndefined in the input file)";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoCheck = false;
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(35, 48);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(163, 24);
            this.checkBox1.TabIndex = 10;
            this.checkBox1.TabStop = false;
            this.checkBox1.Text = "Update properties";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // btImport
            // 
            this.btImport.Location = new System.Drawing.Point(294, 499);
            this.btImport.Name = "btImport";
            this.btImport.Size = new System.Drawing.Size(99, 50);
            this.btImport.TabIndex = 60;
            this.btImport.Text = "Import";
            this.btImport.UseVisualStyleBackColor = true;
            this.btImport.Click += new System.EventHandler(this.btImport_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new System.Drawing.Point(824, 499);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(99, 50);
            this.btHelp.TabIndex = 80;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(938, 499);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(98, 50);
            this.btClose.TabIndex = 70;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.closeBT_Click);
            // 
            // btOpenLogFile
            // 
            this.btOpenLogFile.Enabled = false;
            this.btOpenLogFile.Location = new System.Drawing.Point(463, 499);
            this.btOpenLogFile.Name = "btOpenLogFile";
            this.btOpenLogFile.Size = new System.Drawing.Size(138, 50);
            this.btOpenLogFile.TabIndex = 81;
            this.btOpenLogFile.Text = "Open Log File";
            this.btOpenLogFile.UseVisualStyleBackColor = true;
            this.btOpenLogFile.Click += new System.EventHandler(this.btOpenLogFile_Click);
            // 
            // btOpenLogFolder
            // 
            this.btOpenLogFolder.Location = new System.Drawing.Point(617, 499);
            this.btOpenLogFolder.Name = "btOpenLogFolder";
            this.btOpenLogFolder.Size = new System.Drawing.Size(138, 50);
            this.btOpenLogFolder.TabIndex = 82;
            this.btOpenLogFolder.Text = "Open Log Folder";
            this.btOpenLogFolder.UseVisualStyleBackColor = true;
            this.btOpenLogFolder.Click += new System.EventHandler(this.btOpenLogFolder_Click);
            // 
            // ImportDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(1072, 576);
            this.Controls.Add(this.btOpenLogFolder);
            this.Controls.Add(this.btOpenLogFile);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btImport);
            this.Controls.Add(this.lbMappingFile_Heading);
            this.Controls.Add(this.lbInputFile_Heading);
            this.Controls.Add(this.gbInput);
            this.Controls.Add(this.gbActions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ImportDialog";
            this.Text = "Import Tabular Report";
            this.TextChanged += new System.EventHandler(this.ImportDialog_TextChanged);
            this.gbInput.ResumeLayout(false);
            this.gbInput.PerformLayout();
            this.gbActions.ResumeLayout(false);
            this.gbActions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
