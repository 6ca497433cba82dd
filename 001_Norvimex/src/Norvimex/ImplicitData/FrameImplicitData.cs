/*
 * Shows a dialog where the implicit-connector and implicit-risk options appear as eight
 * checkboxes, saves those options, and runs connector generation or deletion of generated
 * connectors off the UI thread. The constructor creates the options objects and Load copies them
 * into the checkboxes. UpdateConfigurationImplicitConnectors writes them back and saves them, and
 * both the Save button and a generation run call it. m_formIsEnabled is shared by the action
 * handlers and FormClosing: while it is false, a second click on Update or Delete does nothing and
 * closing is refused. Progress from a run reaches the log, progress bar and position label through
 * Progress<T> reporters, and Cancel raises an interruption request in ProgressTracker.
 */
using App.DiagramMaintenance;
using ConnectorEnds;
using GuidanceTopics;
using Hierarchy;
using ImplicitConnectionGeneration;
using Utilities;
using System;
using System.Windows.Forms;

namespace Norvimex.ImplicitData
{
    public partial class FrameImplicitData : Form
    {
        public FrameImplicitData()
        {
            InitializeComponent();

            m_ImplicitConnectorGeneratorConfigurationElement = CreateImplicitConnectorOptions();
            m_AnalysisGeneratorConfigurationElement = CreateImplicitRiskGenerationOptions();

            // With neither options object backed by a configuration element, there is nothing to
            // save or run, so the form stays permanently inert: both action handlers test
            // m_formIsEnabled and do nothing.
            if (m_ImplicitConnectorGeneratorConfigurationElement.ConfigurationElement == null && m_AnalysisGeneratorConfigurationElement.ConfigurationElement == null)
            {
                m_buttonSaveConfiguration.Visible = false;
                m_formIsEnabled = false;
            }
        }

        private void FormImplicitData_Load(object sender, EventArgs e)
        {
            this.m_checkBoxAggrOfChildrenByParents.Checked = m_ImplicitConnectorGeneratorConfigurationElement.ChildrenByParents;
            this.m_checkBoxAggrOfEntitiesByExchangers.Checked = m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByExchangers;
            this.m_checkBoxAggrOfEntitiesByIndividuals.Checked = m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByIndividuals;
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.Checked = m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByLogicalNodes;
            this.m_checkBoxAggrOfEntitiesByNetworks.Checked = m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByCommunicationNetworks;
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.Checked = m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByParents;

            this.m_checkBoxISRForEntities.Checked = m_AnalysisGeneratorConfigurationElement.GenerateEntityRiskInformation;
            this.m_checkBoxISRForExchangers.Checked = m_AnalysisGeneratorConfigurationElement.GenerateExchangerRiskInformation;
        }

        internal static bool ShowSingleInstance()
        {
            // The lookup is by form Name, which InitializeComponent sets to the class name, so a
            // second call while the dialog is open returns false instead of opening another copy.
            // ShowDialog blocks until the dialog closes.
            if (Application.OpenForms[nameof(FrameImplicitData)] == null)
            {
                FrameImplicitData formImplicitData = new FrameImplicitData();
                formImplicitData.ShowDialog();
                return true;
            }

            return false;
        }

        private async void mf_ButtonUpdateClickAsync(object sender, EventArgs e)
        {
            // A click while a run is active, or on an inert form, is ignored.
            if (m_formIsEnabled)
            {
                // SetFormEnabled(false) also clears ProgressTracker.IsInterrupted, so a Cancel
                // from an earlier run cannot stop this one.
                SetFormEnabled(false);

                ClearLogs();

                //Implicit Connectors
                {
                    // The reporters are rebuilt here on the UI thread because Progress<T> posts
                    // its callbacks to the context it was created on. Text starting with "- " goes
                    // to the detail label and any other text is appended to the log.
                    this.InitializeBackgroundWorker();
                    this.m_buttonCancel.Enabled = true;

                    var task = System.Threading.Tasks.Task.Run(() => this.mf_BackgroundWorker_DoWork(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider));

                    await task;

                    // This must run before SetFormEnabled(true), which clears the interruption
                    // flag again.
                    this.CheckIfInterrupted();

                    this.m_buttonCancel.Enabled = false;

                    // Inform that the model was modified
                    RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
                }

                SetFormEnabled(true);
            }
        }

        private void mf_BackgroundWorker_DoWork(IProgress<string> progressDescriptionUpdateProvider, IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider)
        {
            // The current checkbox state is saved before generating. If either save fails, nothing
            // is generated and no message is logged.
            if (this.UpdateConfigurationImplicitConnectors() == false)
            {
                return;
            }

            ImplicitConnectorGenerator SparxEaHelperAutomation = new ImplicitConnectorGenerator();
            SparxEaHelperAutomation.Generate(
                progressDescriptionUpdateProvider,
                progressPercentageUpdateProvider,
                progressLocalPositionUpdateProvider,
                true,
                true);
        }

        private async void buttonDeleteAllClickAsync(object sender, EventArgs e)
        {
            if (m_formIsEnabled)
            {
                SetFormEnabled(false);

                ClearLogs();

                // The form is disabled and the log cleared before asking. If the user declines, no
                // work runs and the form is re-enabled at once.
                if (ConfirmationDialog.Confirm("Are you sure?", "Delete all generated connectors"))
                {
                    this.InitializeBackgroundWorker();
                    this.m_buttonCancel.Enabled = true;

                    var task = System.Threading.Tasks.Task.Run(() => this.mf_BackgroundWorker_DoWork_Deletion(progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider));

                    await task;

                    this.CheckIfInterrupted();

                    this.m_buttonCancel.Enabled = false;

                    // Inform that the model was modified
                    RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
                }

                SetFormEnabled(true);
            }
        }

        private void mf_BackgroundWorker_DoWork_Deletion(IProgress<string> progressDescriptionUpdateProvider, IProgress<int> progressPercentageUpdateProvider, IProgress<int> progressLocalPositionUpdateProvider)
        {
            ImplicitConnectorGenerator SparxEaHelperAutomation = new ImplicitConnectorGenerator();
            SparxEaHelperAutomation.DeleteGeneratedConnectors(
                progressDescriptionUpdateProvider,
                progressPercentageUpdateProvider,
                progressLocalPositionUpdateProvider);
        }

        private void mf_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while a generation or deletion is running. A form the
            // constructor disabled can still be closed.
            e.Cancel = !m_formIsEnabled && !(m_ImplicitConnectorGeneratorConfigurationElement.ConfigurationElement == null && m_AnalysisGeneratorConfigurationElement.ConfigurationElement == null);
        }

        private void mf_ButtonSaveConfigurationClick(object sender, EventArgs e)
        {
            // The success result is discarded, so a failed save gives no feedback here.
            this.UpdateConfigurationImplicitConnectors();
        }

        private void buttonCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Both objects are created once per dialog and kept for its lifetime. Load reads them and
        /// every save writes to them.
        /// </summary>
        private ImplicitConnectorOptions m_ImplicitConnectorGeneratorConfigurationElement;
        private ImplicitRiskGenerationOptions m_AnalysisGeneratorConfigurationElement;
        /// <summary>
        /// This flag is false during a generation or deletion run, and also from construction
        /// onward when no configuration element exists.
        /// </summary>
        private bool m_formIsEnabled = true;

        private ImplicitConnectorOptions CreateImplicitConnectorOptions()
        {
            return new ImplicitConnectorOptions();
        }

        private ImplicitRiskGenerationOptions CreateImplicitRiskGenerationOptions()
        {
            return new ImplicitRiskGenerationOptions();
        }

        /// <summary>
        /// Saving is ordered: the connector options are saved first, and if that fails the risk
        /// options are neither updated nor saved. The method returns true only when both saves
        /// succeed.
        /// </summary>
        private bool UpdateConfigurationImplicitConnectors()
        {
            m_ImplicitConnectorGeneratorConfigurationElement.ChildrenByParents = this.m_checkBoxAggrOfChildrenByParents.Checked;
            m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByExchangers = this.m_checkBoxAggrOfEntitiesByExchangers.Checked;
            m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByIndividuals = this.m_checkBoxAggrOfEntitiesByIndividuals.Checked;
            m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByLogicalNodes = this.m_checkBoxAggrOfEntitiesByLogicalNodes.Checked;
            m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByCommunicationNetworks = this.m_checkBoxAggrOfEntitiesByNetworks.Checked;
            m_ImplicitConnectorGeneratorConfigurationElement.EntitiesByParents = this.m_checkBoxAggrOfEntitiesByAggregatorsParents.Checked;

            if (m_ImplicitConnectorGeneratorConfigurationElement.SaveElementAndRefresh() == false)
            {
                return false;
            }

            m_AnalysisGeneratorConfigurationElement.GenerateEntityRiskInformation = this.m_checkBoxISRForEntities.Checked;
            m_AnalysisGeneratorConfigurationElement.GenerateExchangerRiskInformation = this.m_checkBoxISRForExchangers.Checked;

            if (m_AnalysisGeneratorConfigurationElement.SaveElementAndRefresh() == false)
            {
                return false;
            }

            return true;
        }

        private void buttonSelectAllClick(object sender, EventArgs e)
        {
            this.SelectAllImplicitGenerations(true);
        }

        private void buttonClearAllClick(object sender, EventArgs e)
        {
            this.SelectAllImplicitGenerations(false);
        }

        /// <summary>
        /// This changes only the checkboxes on screen. The options objects are unchanged until Save
        /// or Update calls UpdateConfigurationImplicitConnectors.
        /// </summary>
        private void SelectAllImplicitGenerations(bool bChecked)
        {
            this.m_checkBoxAggrOfChildrenByParents.Checked = bChecked;
            this.m_checkBoxAggrOfEntitiesByExchangers.Checked = bChecked;
            this.m_checkBoxAggrOfEntitiesByIndividuals.Checked = bChecked;
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.Checked = bChecked;
            this.m_checkBoxAggrOfEntitiesByNetworks.Checked = bChecked;
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.Checked = bChecked;
            this.m_checkBoxISRForEntities.Checked = bChecked;
            this.m_checkBoxISRForExchangers.Checked = bChecked;
        }

        private void buttonCancelClick(object sender, EventArgs e)
        {
            // This only records a request. Whether it is honoured depends on the generator, and
            // CheckIfInterrupted logs it after the task finishes. Cancel is enabled only while a
            // task is running.
            ProgressTracker.RequestInterruption();
        }

        private void buttonHelpClick(object sender, EventArgs e)
        {
            // Passes the implicit-data topic to GuidanceTopicMap.TopicGuids, and the returned
            // value is not used.
            GuidanceTopicMap.TopicGuids.IsTopicAvailable(GuidanceTopicMap.ImplicitDataTopic);
        }
    }
}
