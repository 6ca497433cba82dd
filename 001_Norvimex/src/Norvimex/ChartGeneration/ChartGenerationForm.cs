using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;
using ChartGeneration;
using App.DiagramMaintenance;
using GuidanceTopics;
using Hierarchy;
using System.Threading.Tasks;

namespace Norvimex.ChartGeneration
{
    /// <summary>
    /// The `ChartGenerationForm` class is a C# WinForms `Form` that provides a user
    /// interface for generating charts in the scope of a modeling element
    /// prototype or a chart generator element. 
    /// </summary>
    public class ChartGenerationForm : Form
    {
        /// <summary>
        /// This is static, so it holds the element from the most recent ShowForElement call, even
        /// one that did not open a dialog.
        /// </summary>
        internal static EA.Element SelectedElement;

        /// <summary>
        /// Reference to the category of the element selected by the user
        /// opening the form.
        /// </summary>
        internal static ChartGenerationElementKind SelectedCategory;

        /// <summary>
        /// The service object of the form.
        /// </summary>
        private TwoLevelListBinder listBinder;

        private Action<int> ProgressBarCallback;
        private Progress<int> progressBarProgress;
        private Action<string> InformationCallback;
        private Progress<string> informationProgress;
        private Action<int> LocalPositionCallback;
        private Progress<int> localPositionProgress;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnGenerate;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ProgressBar progressBarPercentageProcessed;
        private System.Windows.Forms.TextBox txtActionDescriptionsLog;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox lbElementPrototypes;
        private System.Windows.Forms.ListBox lbCharGenerators;
        private System.Windows.Forms.Button btnDeleteAll;
        private System.Windows.Forms.Label lbDetailedActionDescription;
        private System.Windows.Forms.Label lbLocalPosition;
        private System.Windows.Forms.Button btCancel;

        /// <summary>
        /// Whether a new action can be started from the form.
        /// </summary>
        private bool actionsEnabled = true;

        /// <summary>
        /// Ctor.
        /// </summary>
        public ChartGenerationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Inits the list of element prototypes and list of chart generators in
        /// the scope of.
        /// </summary>
        /// <param name="anElementSelectedByUser">The element selected by the
        /// user .</param>
        /// <param name="aCategoryOfSelectedElement">The category of the
        /// selected element.</param>
        private bool InitLists(EA.Element anElementSelectedByUser, ChartGenerationElementKind aCategoryOfSelectedElement)
        {
            ElementRepository model = ChartGroupRegistry.Instance.BuildTree();
            listBinder = new TwoLevelListBinder(model, lbElementPrototypes, lbCharGenerators);
            string elementPrototypeName = null, chartGeneratorName = null;

            // The switch reads the static SelectedCategory, not the parameter. ShowForElement sets
            // both to the same value before calling this method.
            switch (SelectedCategory)
            {
                // Element selected by user is an element prototype
                case ChartGenerationElementKind.ChartGenerationElementPrototype:
                {
                    // Add the element prototype name to the list of element prototypes
                    elementPrototypeName = anElementSelectedByUser.Name;
                    listBinder.OnLevel1Selected(elementPrototypeName);

                    // Populate the list of chart generators in the scope of the element prototype
                    listBinder.RefreshLevel2(elementPrototypeName, null);
                    break;
                }

                // Element selected by user is a chart generator
                case ChartGenerationElementKind.ChartGenerator:
                {
                    // Get the name of the parent element prototype
                    EA.Element parentElementPrototype = RepositoryHolder.Connection.ElementRepository.GetElementByID(anElementSelectedByUser.ParentID);
                    // If the chart generator has no parent element prototype, both lists are left
                    // unpopulated, yet the method still returns true.
                    if (parentElementPrototype != null)
                    { 
                        // Add the name of the parent element prototype in the list of
                        // element prototypes
                        elementPrototypeName = parentElementPrototype.Name;

                        // Add the chart generator name in the list of chart
                        // generators
                        chartGeneratorName = anElementSelectedByUser.Name;

                        // Populate the element prototype list with all relevant
                        // element protoypes 
                        listBinder.OnLevel1Selected(elementPrototypeName);

                        // Populate the chart generator list in the scope of the
                        // parent element prototype of the chart generator selected by user.
                        listBinder.RefreshLevel2(elementPrototypeName, chartGeneratorName);
                    }

                    break;
                }

                case ChartGenerationElementKind.Undefined:
                {
                    // Populate the element prototype list with all relevant
                    // element protoypes.
                    listBinder.OnLevel1Selected(null);
                    break;
                }

                // An unknown category returns false, which makes ShowForElement skip showing the
                // dialog.
                default:
                {                    
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Trigger opening the form.
        /// </summary>
        /// <param name="anElementSelectedByUser">The element selected by the
        /// user .</param>
        /// <param name="aCategoryOfSelectedElement">The category of the
        /// selected element.</param>
        internal static bool ShowForElement(EA.Element anElementSelectedByUser, ChartGenerationElementKind aCategoryOfSelectedElement)
        {
            SelectedElement = anElementSelectedByUser;
            SelectedCategory = aCategoryOfSelectedElement;
            // Only one instance of the dialog may be open. If a form named "ChartGenerationForm"
            // is already open, the call returns false without changing the lists. Note that the
            // static fields above are overwritten even in that case.
            if (Application.OpenForms["ChartGenerationForm"] == null)
            {
                ChartGenerationForm aChartGenerationForm = new ChartGenerationForm();
                // If the category is unknown, no dialog is shown and the call returns false.
                if (!aChartGenerationForm.InitLists(anElementSelectedByUser, aCategoryOfSelectedElement))
                {
                    return false;
                }

                // ShowDialog blocks until the dialog closes, and only then is true returned.
                aChartGenerationForm.ShowDialog();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Generates charts.
        /// </summary>
        /// <param name="sender">The object which sends the event.</param>
        /// <param name="e">Event information.</param>
        private async void btnGenerate_Click(object sender, EventArgs e)
        {
            // While a generation is in progress, a second click on Generate does nothing. The
            // delete handler makes the same check.
            if (actionsEnabled == true)
            {
                EnableCancel(false);
                ClearProgressDisplay();

                // Configure the callback to report execution information
                ConfigureInformationCallback();

                List<string> lselectedElementPrototypes = listBinder.GetSelectedValues(lbElementPrototypes);
                List<string> lselectedChartGenerators = listBinder.GetSelectedValues(lbCharGenerators);

                // No charts to generate, returning.
                if (lselectedElementPrototypes.Count == 0 && lselectedChartGenerators.Count == 0)
                {
                    // The early return must restore actionsEnabled, otherwise the Generate button
                    // would stay blocked.
                    EnableCancel(true);
                    return;
                }
                // Cancel is enabled only for the generation itself. It stays disabled during
                // deletion.
                btCancel.Enabled = true;

                // Start generation of charts
                try
                {
                    // Disable the main panel that contains displayed diagrams while generating.
                    DisableMainPanel(true);
                    // The generation runs on a pool thread so the dialog keeps handling clicks,
                    // including Cancel. Progress is reported only through the Progress objects
                    // created just before, which post the updates back to the UI thread.
                    await Task.Run(
                    () => ChartGenerationActions.GenerateChartsForSelection(
                    lselectedElementPrototypes, 
                    lselectedChartGenerators, 
                    informationProgress,
                    progressBarProgress, 
                    localPositionProgress)
                        );
                }
                catch (Exception ex)
                {
                    ShowInformation(ex.Message);
                }
                finally
                {
                    // The workspace window is shown again even when generation throws. Without
                    // this it would stay hidden after a failure.
                    DisableMainPanel(false);
                }

                // Stop the log of the generation of charts
                ReportInterruption();
                btCancel.Enabled = false;
                EnableCancel(true);
            }
        }

        /// <summary>
        /// Deletes all generated charts.
        /// </summary>
        /// <param name="sender">The object which sends the event.</param>
        /// <param name="e">Event information.</param>
        private async void btnDeleteAll_Click(object sender, EventArgs e)
        {
            if (actionsEnabled == false)
                return;
            EnableCancel(false);
            ClearProgressDisplay();

            // Configure the callback to report execution information
            ConfigureInformationCallback();

            // The delete result is discarded. Unlike generation, the hidden workspace is not
            // touched.
            try
            {
                await Task.Run(() => DeleteAllGeneratedCharts());
            }
            catch (Exception ex)
            {
                ShowInformation(ex.Message);
            }

            EnableCancel(true);
        }

        /// <summary>
        /// Refreshes the list of chart generators when a single element
        /// prototype is selected, otherwise clears it.
        /// </summary>
        /// <param name="sender">The object which sends the event.</param>
        /// <param name="e">Event information.</param>
        private void lbElementPrototypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Generators are listed only when exactly one element prototype is selected. With zero
            // or several selected, the generator list is emptied.
            if (lbElementPrototypes.SelectedItems.Count != 1)
            {
                lbCharGenerators.Items.Clear();
                return;
            }

            string elementPrototypeName = lbElementPrototypes.GetItemText(lbElementPrototypes.SelectedItem);
            // This guard matters because the event can fire before InitLists has created the
            // binder.
            if (listBinder != null)
                listBinder.RefreshLevel2(elementPrototypeName, null);
        }

        /// <summary>
        /// Requests the cancellation of the running generation.
        /// </summary>
        /// <param name="sender">The object which sends the event.</param>
        /// <param name="e">Event information.</param>
        private void btCancel_Click(object sender, EventArgs e) => ProgressTracker.RequestCancel();

        /// <summary>
        /// Invoke help system.
        /// </summary>
        /// <param name="sender">The object which sends the event.</param>
        /// <param name="e">Event information.</param>
        private void btnHelp_Click(object sender, EventArgs e) => GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.GenerateChartsTopic);

        /// <summary>
        /// Closes the form.
        /// </summary>
        /// <param name="sender">The object which sends the event.</param>
        /// <param name="e">Event information.</param>
        private void btClose_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Renders in WinForms the panels of the form and the controls of the
        /// forms. No logic of the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartGenerationForm));
            this.btnGenerate = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btCancel = new System.Windows.Forms.Button();
            this.lbLocalPosition = new System.Windows.Forms.Label();
            this.lbDetailedActionDescription = new System.Windows.Forms.Label();
            this.progressBarPercentageProcessed = new System.Windows.Forms.ProgressBar();
            this.txtActionDescriptionsLog = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lbElementPrototypes = new System.Windows.Forms.ListBox();
            this.lbCharGenerators = new System.Windows.Forms.ListBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnGenerate
            // 
            this.btnGenerate.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnGenerate.Location = new System.Drawing.Point(24, 619);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new System.Drawing.Size(300, 59);
            this.btnGenerate.TabIndex = 7;
            this.btnGenerate.Text = "Run Selected Chart Generators";
            this.btnGenerate.UseVisualStyleBackColor = false;
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnDeleteAll);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.btnGenerate);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lbElementPrototypes);
            this.panel1.Controls.Add(this.lbCharGenerators);
            this.panel1.Location = new System.Drawing.Point(24, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1025, 993);
            this.panel1.TabIndex = 8;
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnDeleteAll.Location = new System.Drawing.Point(698, 619);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(300, 59);
            this.btnDeleteAll.TabIndex = 12;
            this.btnDeleteAll.Text = "Delete All Generated Charts";
            this.btnDeleteAll.UseVisualStyleBackColor = false;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(24, 314);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(149, 20);
            this.label1.TabIndex = 13;
            this.label1.Text = "Chart Generators";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FloralWhite;
            this.panel3.Controls.Add(this.btCancel);
            this.panel3.Controls.Add(this.lbLocalPosition);
            this.panel3.Controls.Add(this.lbDetailedActionDescription);
            this.panel3.Controls.Add(this.progressBarPercentageProcessed);
            this.panel3.Controls.Add(this.txtActionDescriptionsLog);
            this.panel3.Location = new System.Drawing.Point(24, 708);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(974, 254);
            this.panel3.TabIndex = 9;
            // 
            // btCancel
            // 
            this.btCancel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btCancel.Enabled = false;
            this.btCancel.Location = new System.Drawing.Point(862, 16);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(83, 47);
            this.btCancel.TabIndex = 14;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = false;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // lbLocalPosition
            // 
            this.lbLocalPosition.AutoSize = true;
            this.lbLocalPosition.Location = new System.Drawing.Point(895, 211);
            this.lbLocalPosition.MinimumSize = new System.Drawing.Size(50, 0);
            this.lbLocalPosition.Name = "lbLocalPosition";
            this.lbLocalPosition.Size = new System.Drawing.Size(50, 20);
            this.lbLocalPosition.TabIndex = 8;
            this.lbLocalPosition.Text = " ";
            // 
            // lbDetailedActionDescription
            // 
            this.lbDetailedActionDescription.AutoSize = true;
            this.lbDetailedActionDescription.Location = new System.Drawing.Point(19, 211);
            this.lbDetailedActionDescription.MinimumSize = new System.Drawing.Size(800, 0);
            this.lbDetailedActionDescription.Name = "lbDetailedActionDescription";
            this.lbDetailedActionDescription.Size = new System.Drawing.Size(800, 20);
            this.lbDetailedActionDescription.TabIndex = 7;
            this.lbDetailedActionDescription.Text = " ";
            // 
            // progressBarPercentageProcessed
            // 
            this.progressBarPercentageProcessed.Location = new System.Drawing.Point(23, 26);
            this.progressBarPercentageProcessed.Name = "progressBarPercentageProcessed";
            this.progressBarPercentageProcessed.Size = new System.Drawing.Size(818, 28);
            this.progressBarPercentageProcessed.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarPercentageProcessed.TabIndex = 0;
            // 
            // txtActionDescriptionsLog
            // 
            this.txtActionDescriptionsLog.BackColor = System.Drawing.Color.FloralWhite;
            this.txtActionDescriptionsLog.Enabled = false;
            this.txtActionDescriptionsLog.Location = new System.Drawing.Point(23, 85);
            this.txtActionDescriptionsLog.Multiline = true;
            this.txtActionDescriptionsLog.Name = "txtActionDescriptionsLog";
            this.txtActionDescriptionsLog.ReadOnly = true;
            this.txtActionDescriptionsLog.Size = new System.Drawing.Size(922, 106);
            this.txtActionDescriptionsLog.TabIndex = 5;
            this.txtActionDescriptionsLog.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(24, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(265, 20);
            this.label3.TabIndex = 12;
            this.label3.Text = "Types of element to be reported";
            // 
            // lbElementPrototypes
            // 
            this.lbElementPrototypes.FormattingEnabled = true;
            this.lbElementPrototypes.ItemHeight = 20;
            this.lbElementPrototypes.Location = new System.Drawing.Point(24, 46);
            this.lbElementPrototypes.Name = "lbElementPrototypes";
            this.lbElementPrototypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbElementPrototypes.Size = new System.Drawing.Size(974, 244);
            this.lbElementPrototypes.TabIndex = 0;
            this.lbElementPrototypes.SelectedIndexChanged += new System.EventHandler(this.lbElementPrototypes_SelectedIndexChanged);
            // 
            // lbCharGenerators
            // 
            this.lbCharGenerators.FormattingEnabled = true;
            this.lbCharGenerators.ItemHeight = 20;
            this.lbCharGenerators.Location = new System.Drawing.Point(24, 337);
            this.lbCharGenerators.Name = "lbCharGenerators";
            this.lbCharGenerators.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbCharGenerators.Size = new System.Drawing.Size(974, 244);
            this.lbCharGenerators.TabIndex = 1;
            // 
            // btnHelp
            // 
            this.btnHelp.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnHelp.Location = new System.Drawing.Point(1083, 114);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(100, 50);
            this.btnHelp.TabIndex = 10;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btClose
            // 
            this.btClose.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(1083, 28);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(100, 50);
            this.btClose.TabIndex = 11;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = false;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // ChartGenerationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1214, 1048);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ChartGenerationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Chart Generation";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clears the log, the status texts and the progress bar.
        /// </summary>
        private void ClearProgressDisplay()
        {
            txtActionDescriptionsLog.Text = "";
            lbDetailedActionDescription.Text = "";
            lbLocalPosition.Text = "";
            // This assumes the progress bar's minimum is 0, which is the designer default.
            // Reported progress values must stay within the bar's range or setting Value throws.
            progressBarPercentageProcessed.Value = 0;
        }

        /// <summary>
        /// Configures the call back to show informational messages coming from
        /// progress and background processes. 
        /// </summary>
        private void ConfigureInformationCallback()
        {
            // A new set of Progress objects is built for each run. Progress captures the
            // synchronization context of the thread that creates it, so this must run on the UI
            // thread, before the background task starts.
            ProgressBarCallback = new Action<int>(UpdateProgressBar);
            progressBarProgress = new Progress<int>(ProgressBarCallback);

            InformationCallback = new Action<string>(UpdateInformation);
            informationProgress = new Progress<string>(InformationCallback);

            LocalPositionCallback = new Action<int>(UpdateLocalPosition);
            localPositionProgress = new Progress<int>(LocalPositionCallback);
        }

        private void UpdateProgressBar(int value) => progressBarPercentageProcessed.Value = value;

        private void UpdateInformation(string value) => ShowInformation(value);

        private void UpdateLocalPosition(int value) => ShowLocalPosition(value);

        /// <summary>
        /// Deletes all generated charts, reporting progress to the form.
        /// </summary>
        private bool DeleteAllGeneratedCharts()
        {
            return ChartGenerationActions.DeleteGeneratedCharts(true, informationProgress, progressBarProgress, localPositionProgress);
        }

        /// <summary>
        /// Show some information in the text area, and details in the statuts
        /// bar.
        /// </summary>
        /// <param name="sValue">The message to show.</param>
        private void ShowInformation(string sValue)
        {
            // Messages starting with "- " are step details: the prefix is cut off and only the
            // status label shows the rest, so "- Parsing X" displays as "Parsing X" and is not
            // logged. Any other message is appended to the log on its own line and clears the
            // status label.
            if (sValue.StartsWith("- "))
                lbDetailedActionDescription.Text = sValue.Substring(2);
            else
            {
                txtActionDescriptionsLog.AppendText(sValue + "\r\n");
                lbDetailedActionDescription.Text = "";
            }
        }

        /// <summary>
        /// The user can interrupt generation of external files and generation
        /// of documentation artifacts.
        /// </summary>
        private void ReportInterruption()
        {
            if (ProgressTracker.CancelRequested)
                ShowInformation("*** INTERRUPTED ***");
        }

        /// <summary>
        /// Shows indication of the position of the processing of the element
        /// processed in the currently generated diagram.
        /// </summary>
        /// <param name="iValue">The local position index.</param>
        private void ShowLocalPosition(int iValue) => lbLocalPosition.Text = iValue < 0 ? " " : iValue.ToString();


        /// <summary>
        /// Disable main panel of the Orginzer, e.g. while a diagram is being
        /// parsed by application or saved in a diagram file.
        /// </summary>
        /// <param name="bDisable"></param>
        internal static void DisableMainPanel(bool bDisable)
        {
            if (bDisable == true)
            {
                // This hides or shows the whole modelling application window, not just a panel.
                EaProcessHelper.GetActiveEaApp().Visible = false;
            }
            else
            {
                EaProcessHelper.GetActiveEaApp().Visible = true;

                // Unfortunately, given the multiple calls to disable
                // the main panel, even asynchronously, need to 
                // reinforce ensuring that the mouse icon is the 
                // default one.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        // Update whether actions can be started and reset the cancellation request
        private void EnableCancel(bool bEnabled)
        {
            this.actionsEnabled = bEnabled;
            // The cancellation flag is cleared both when an action starts and when it ends, so a
            // Cancel click left over from one run cannot stop the next one.
            ProgressTracker.CancelRequested = false;
        }
    }
}
