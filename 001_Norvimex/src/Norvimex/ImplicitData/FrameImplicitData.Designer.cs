using Hierarchy;
using System;
using System.Windows.Forms;

namespace Norvimex.ImplicitData
{
    public partial class FrameImplicitData : Form
    {
        #region Methods

        private void LogStatus(string value)
        {
            if (value.StartsWith("- "))
            {
                this.m_labelDetailedActionDescription.Text = value.Substring(2);
                return;
            }

            this.m_textBoxActionDescriptionsLog.AppendText(value + "\r\n");
            this.m_labelDetailedActionDescription.Text = "";
        }

        private void CheckIfInterrupted()
        {
            if (ProgressTracker.IsInterrupted)
            {
                LogStatus("*** INTERRUPTED ***");
            }
        }

        private void SetStatus(int value)
        {
            this.m_labelLocalPosition.Text = value < 0 ? " " : value.ToString();
        }

        private void ClearLogs()
        {
            this.m_textBoxActionDescriptionsLog.Text = "";
        }

        private void SetFormEnabled(bool bEnabled)
        {
            m_formIsEnabled = bEnabled;
            ProgressTracker.IsInterrupted = false;
        }

        #endregion

        private System.Action<int> setPercentageProcessedValue;
        private System.Progress<int> progressPercentageUpdateProvider;
        private System.Action<string> setDescriptionLog;
        private System.Progress<string> progressDescriptionUpdateProvider;
        private System.Action<int> setStatus;
        private System.Progress<int> progressLocalPositionUpdateProvider;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar m_progressBarPercentageProcessed;
        private System.Windows.Forms.TextBox m_textBoxActionDescriptionsLog;
        private System.Windows.Forms.Button BtnUpdateImplData;
        private System.Windows.Forms.Panel m_panelActions;
        private System.Windows.Forms.Button m_buttonDeleteAll;
        private System.Windows.Forms.Label m_labelLocalPosition;
        private System.Windows.Forms.Label m_labelDetailedActionDescription;
        private System.Windows.Forms.Button m_buttonSaveConfiguration;
        private System.Windows.Forms.Button m_buttonClose;
        private System.Windows.Forms.Button m_buttonHelp;
        private System.Windows.Forms.Panel m_panelImplicitData;
        private System.Windows.Forms.CheckBox m_checkBoxAggrOfEntitiesByAggregatorsParents;
        private System.Windows.Forms.CheckBox m_checkBoxAggrOfEntitiesByNetworks;
        private System.Windows.Forms.CheckBox m_checkBoxAggrOfEntitiesByLogicalNodes;
        private System.Windows.Forms.CheckBox m_checkBoxAggrOfEntitiesByIndividuals;
        private System.Windows.Forms.CheckBox m_checkBoxAggrOfEntitiesByExchangers;
        private System.Windows.Forms.Label m_labelAggrOfEntities;
        private System.Windows.Forms.CheckBox m_checkBoxAggrOfChildrenByParents;
        private System.Windows.Forms.Label m_labelISRForEntities;
        private System.Windows.Forms.CheckBox m_checkBoxISRForExchangers;
        private System.Windows.Forms.CheckBox m_checkBoxISRForEntities;
        private System.Windows.Forms.Panel m_panelConfiguration;
        private System.Windows.Forms.Panel m_panelImplicitSecurityRequirements;
        private System.Windows.Forms.Label m_labelImplicitData;
        private System.Windows.Forms.Label m_labelImplicitSecurityRequirements;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_buttonSelectAll;
        private System.Windows.Forms.Button m_buttonClearAll;

        private void InitializeBackgroundWorker()
        {
            setPercentageProcessedValue = progressPercentageProcessed => { m_progressBarPercentageProcessed.Value = progressPercentageProcessed; };
            progressPercentageUpdateProvider = new System.Progress<int>(setPercentageProcessedValue);

            setDescriptionLog = value => { this.LogStatus(value); };
            progressDescriptionUpdateProvider = new System.Progress<string>(setDescriptionLog);

            setStatus = value => { this.SetStatus(value); };
            progressLocalPositionUpdateProvider = new System.Progress<int>(setStatus);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameImplicitData));
            this.m_progressBarPercentageProcessed = new System.Windows.Forms.ProgressBar();
            this.m_textBoxActionDescriptionsLog = new System.Windows.Forms.TextBox();
            this.BtnUpdateImplData = new System.Windows.Forms.Button();
            this.m_panelActions = new System.Windows.Forms.Panel();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_labelLocalPosition = new System.Windows.Forms.Label();
            this.m_labelDetailedActionDescription = new System.Windows.Forms.Label();
            this.m_buttonDeleteAll = new System.Windows.Forms.Button();
            this.m_buttonSaveConfiguration = new System.Windows.Forms.Button();
            this.m_buttonClose = new System.Windows.Forms.Button();
            this.m_buttonHelp = new System.Windows.Forms.Button();
            this.m_panelImplicitData = new System.Windows.Forms.Panel();
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents = new System.Windows.Forms.CheckBox();
            this.m_checkBoxAggrOfEntitiesByNetworks = new System.Windows.Forms.CheckBox();
            this.m_checkBoxAggrOfEntitiesByLogicalNodes = new System.Windows.Forms.CheckBox();
            this.m_checkBoxAggrOfEntitiesByIndividuals = new System.Windows.Forms.CheckBox();
            this.m_checkBoxAggrOfEntitiesByExchangers = new System.Windows.Forms.CheckBox();
            this.m_labelAggrOfEntities = new System.Windows.Forms.Label();
            this.m_checkBoxAggrOfChildrenByParents = new System.Windows.Forms.CheckBox();
            this.m_labelISRForEntities = new System.Windows.Forms.Label();
            this.m_checkBoxISRForExchangers = new System.Windows.Forms.CheckBox();
            this.m_checkBoxISRForEntities = new System.Windows.Forms.CheckBox();
            this.m_panelConfiguration = new System.Windows.Forms.Panel();
            this.m_panelImplicitSecurityRequirements = new System.Windows.Forms.Panel();
            this.m_buttonSelectAll = new System.Windows.Forms.Button();
            this.m_buttonClearAll = new System.Windows.Forms.Button();
            this.m_labelImplicitData = new System.Windows.Forms.Label();
            this.m_labelImplicitSecurityRequirements = new System.Windows.Forms.Label();
            this.m_panelActions.SuspendLayout();
            this.m_panelImplicitData.SuspendLayout();
            this.m_panelConfiguration.SuspendLayout();
            this.m_panelImplicitSecurityRequirements.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_progressBarPercentageProcessed
            // 
            this.m_progressBarPercentageProcessed.Location = new System.Drawing.Point(23, 37);
            this.m_progressBarPercentageProcessed.Name = "progressBarPercentageProcessed";
            this.m_progressBarPercentageProcessed.Size = new System.Drawing.Size(613, 28);
            this.m_progressBarPercentageProcessed.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.m_progressBarPercentageProcessed.TabIndex = 0;
            // 
            // m_textBoxActionDescriptionsLog
            // 
            this.m_textBoxActionDescriptionsLog.BackColor = System.Drawing.Color.FloralWhite;
            this.m_textBoxActionDescriptionsLog.Enabled = false;
            this.m_textBoxActionDescriptionsLog.Location = new System.Drawing.Point(23, 97);
            this.m_textBoxActionDescriptionsLog.Multiline = true;
            this.m_textBoxActionDescriptionsLog.Name = "txtActionDescriptionsLog";
            this.m_textBoxActionDescriptionsLog.ReadOnly = true;
            this.m_textBoxActionDescriptionsLog.Size = new System.Drawing.Size(719, 303);
            this.m_textBoxActionDescriptionsLog.TabIndex = 5;
            this.m_textBoxActionDescriptionsLog.TabStop = false;
            // 
            // BtnUpdateImplData
            // 
            this.BtnUpdateImplData.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.BtnUpdateImplData.Location = new System.Drawing.Point(823, 28);
            this.BtnUpdateImplData.Name = "btnUpdate";
            this.BtnUpdateImplData.Size = new System.Drawing.Size(182, 50);
            this.BtnUpdateImplData.TabIndex = 6;
            this.BtnUpdateImplData.Text = "Update Implicit Data";
            this.BtnUpdateImplData.UseVisualStyleBackColor = false;
            this.BtnUpdateImplData.Click += new System.EventHandler(this.mf_ButtonUpdateClickAsync);
            // 
            // m_panelActions
            // 
            this.m_panelActions.BackColor = System.Drawing.Color.FloralWhite;
            this.m_panelActions.Controls.Add(this.m_buttonCancel);
            this.m_panelActions.Controls.Add(this.m_labelLocalPosition);
            this.m_panelActions.Controls.Add(this.m_labelDetailedActionDescription);
            this.m_panelActions.Controls.Add(this.m_progressBarPercentageProcessed);
            this.m_panelActions.Controls.Add(this.m_textBoxActionDescriptionsLog);
            this.m_panelActions.Location = new System.Drawing.Point(524, 127);
            this.m_panelActions.Name = "panel1";
            this.m_panelActions.Size = new System.Drawing.Size(764, 484);
            this.m_panelActions.TabIndex = 7;
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_buttonCancel.Enabled = false;
            this.m_buttonCancel.Location = new System.Drawing.Point(664, 24);
            this.m_buttonCancel.Name = "btCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(78, 51);
            this.m_buttonCancel.TabIndex = 15;
            this.m_buttonCancel.Text = "Cancel";
            this.m_buttonCancel.UseVisualStyleBackColor = false;
            this.m_buttonCancel.Click += new System.EventHandler(this.buttonCancelClick);
            // 
            // m_labelLocalPosition
            // 
            this.m_labelLocalPosition.AutoSize = true;
            this.m_labelLocalPosition.Location = new System.Drawing.Point(665, 437);
            this.m_labelLocalPosition.MinimumSize = new System.Drawing.Size(50, 0);
            this.m_labelLocalPosition.Name = "lbLocalPosition";
            this.m_labelLocalPosition.Size = new System.Drawing.Size(50, 20);
            this.m_labelLocalPosition.TabIndex = 7;
            this.m_labelLocalPosition.Text = " ";
            // 
            // m_labelDetailedActionDescription
            // 
            this.m_labelDetailedActionDescription.AutoSize = true;
            this.m_labelDetailedActionDescription.Location = new System.Drawing.Point(23, 432);
            this.m_labelDetailedActionDescription.MinimumSize = new System.Drawing.Size(719, 0);
            this.m_labelDetailedActionDescription.Name = "lbDetailedActionDescription";
            this.m_labelDetailedActionDescription.Size = new System.Drawing.Size(719, 20);
            this.m_labelDetailedActionDescription.TabIndex = 6;
            this.m_labelDetailedActionDescription.Text = " ";
            // 
            // m_buttonDeleteAll
            // 
            this.m_buttonDeleteAll.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_buttonDeleteAll.Location = new System.Drawing.Point(1022, 28);
            this.m_buttonDeleteAll.Name = "btnDeleteAll";
            this.m_buttonDeleteAll.Size = new System.Drawing.Size(241, 50);
            this.m_buttonDeleteAll.TabIndex = 8;
            this.m_buttonDeleteAll.Text = "Delete All Implicit Connectors";
            this.m_buttonDeleteAll.UseVisualStyleBackColor = false;
            this.m_buttonDeleteAll.Click += new System.EventHandler(this.buttonDeleteAllClickAsync);
            // 
            // m_buttonSaveConfiguration
            // 
            this.m_buttonSaveConfiguration.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_buttonSaveConfiguration.Location = new System.Drawing.Point(499, 28);
            this.m_buttonSaveConfiguration.Name = "btnSaveConfiguration";
            this.m_buttonSaveConfiguration.Size = new System.Drawing.Size(164, 50);
            this.m_buttonSaveConfiguration.TabIndex = 0;
            this.m_buttonSaveConfiguration.Text = "Save Configuration";
            this.m_buttonSaveConfiguration.UseVisualStyleBackColor = false;
            this.m_buttonSaveConfiguration.Click += new System.EventHandler(this.mf_ButtonSaveConfigurationClick);
            // 
            // m_buttonClose
            // 
            this.m_buttonClose.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonClose.Location = new System.Drawing.Point(1212, 666);
            this.m_buttonClose.Name = "btnClose";
            this.m_buttonClose.Size = new System.Drawing.Size(100, 50);
            this.m_buttonClose.TabIndex = 9;
            this.m_buttonClose.Text = "Close";
            this.m_buttonClose.UseVisualStyleBackColor = false;
            this.m_buttonClose.Click += new System.EventHandler(this.buttonCloseClick);
            // 
            // m_buttonHelp
            // 
            this.m_buttonHelp.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_buttonHelp.Location = new System.Drawing.Point(1087, 666);
            this.m_buttonHelp.Name = "btnHelp";
            this.m_buttonHelp.Size = new System.Drawing.Size(100, 50);
            this.m_buttonHelp.TabIndex = 0;
            this.m_buttonHelp.Text = "Help";
            this.m_buttonHelp.UseVisualStyleBackColor = false;
            this.m_buttonHelp.Click += new System.EventHandler(this.buttonHelpClick);
            // 
            // m_panelImplicitData
            // 
            this.m_panelImplicitData.AccessibleDescription = "";
            this.m_panelImplicitData.BackColor = System.Drawing.SystemColors.Control;
            this.m_panelImplicitData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panelImplicitData.Controls.Add(this.m_checkBoxAggrOfEntitiesByAggregatorsParents);
            this.m_panelImplicitData.Controls.Add(this.m_checkBoxAggrOfEntitiesByNetworks);
            this.m_panelImplicitData.Controls.Add(this.m_checkBoxAggrOfEntitiesByLogicalNodes);
            this.m_panelImplicitData.Controls.Add(this.m_checkBoxAggrOfEntitiesByIndividuals);
            this.m_panelImplicitData.Controls.Add(this.m_checkBoxAggrOfEntitiesByExchangers);
            this.m_panelImplicitData.Controls.Add(this.m_labelAggrOfEntities);
            this.m_panelImplicitData.Controls.Add(this.m_checkBoxAggrOfChildrenByParents);
            this.m_panelImplicitData.Location = new System.Drawing.Point(22, 101);
            this.m_panelImplicitData.Name = "panel2";
            this.m_panelImplicitData.Size = new System.Drawing.Size(457, 295);
            this.m_panelImplicitData.TabIndex = 10;
            // 
            // m_checkBoxAggrOfEntitiesByAggregatorsParents
            // 
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.AutoSize = true;
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.Location = new System.Drawing.Point(22, 253);
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.Name = "cbAggrOfEntitiesByAggregatorsParents";
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.Size = new System.Drawing.Size(319, 24);
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.TabIndex = 6;
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.Text = "Parents of all above entities aggregators";
            this.m_checkBoxAggrOfEntitiesByAggregatorsParents.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxAggrOfEntitiesByNetworks
            // 
            this.m_checkBoxAggrOfEntitiesByNetworks.AutoSize = true;
            this.m_checkBoxAggrOfEntitiesByNetworks.Location = new System.Drawing.Point(22, 218);
            this.m_checkBoxAggrOfEntitiesByNetworks.Name = "cbAggrOfEntitiesByNetworks";
            this.m_checkBoxAggrOfEntitiesByNetworks.Size = new System.Drawing.Size(215, 24);
            this.m_checkBoxAggrOfEntitiesByNetworks.TabIndex = 5;
            this.m_checkBoxAggrOfEntitiesByNetworks.Text = "Communication Networks";
            this.m_checkBoxAggrOfEntitiesByNetworks.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxAggrOfEntitiesByLogicalNodes
            // 
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.AutoSize = true;
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.Location = new System.Drawing.Point(22, 183);
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.Name = "cbAggrOfEntitiesByLogicalNodes";
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.Size = new System.Drawing.Size(135, 24);
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.TabIndex = 4;
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.Text = "Logical Nodes";
            this.m_checkBoxAggrOfEntitiesByLogicalNodes.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxAggrOfEntitiesByIndividuals
            // 
            this.m_checkBoxAggrOfEntitiesByIndividuals.AutoSize = true;
            this.m_checkBoxAggrOfEntitiesByIndividuals.Location = new System.Drawing.Point(22, 148);
            this.m_checkBoxAggrOfEntitiesByIndividuals.Name = "cbAggrOfEntitiesByIndividuals";
            this.m_checkBoxAggrOfEntitiesByIndividuals.Size = new System.Drawing.Size(109, 24);
            this.m_checkBoxAggrOfEntitiesByIndividuals.TabIndex = 3;
            this.m_checkBoxAggrOfEntitiesByIndividuals.Text = "Individuals";
            this.m_checkBoxAggrOfEntitiesByIndividuals.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxAggrOfEntitiesByExchangers
            // 
            this.m_checkBoxAggrOfEntitiesByExchangers.AutoSize = true;
            this.m_checkBoxAggrOfEntitiesByExchangers.Location = new System.Drawing.Point(22, 113);
            this.m_checkBoxAggrOfEntitiesByExchangers.Name = "cbAggrOfEntitiesByExchangers";
            this.m_checkBoxAggrOfEntitiesByExchangers.Size = new System.Drawing.Size(419, 24);
            this.m_checkBoxAggrOfEntitiesByExchangers.TabIndex = 2;
            this.m_checkBoxAggrOfEntitiesByExchangers.Text = "Entities Exchangers (Processes, Roles, Applications...)";
            this.m_checkBoxAggrOfEntitiesByExchangers.UseVisualStyleBackColor = true;
            // 
            // m_labelAggrOfEntities
            // 
            this.m_labelAggrOfEntities.AutoSize = true;
            this.m_labelAggrOfEntities.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_labelAggrOfEntities.Location = new System.Drawing.Point(22, 80);
            this.m_labelAggrOfEntities.Name = "label1";
            this.m_labelAggrOfEntities.Size = new System.Drawing.Size(269, 20);
            this.m_labelAggrOfEntities.TabIndex = 1;
            this.m_labelAggrOfEntities.Text = "Generate aggregations of Entities by";
            // 
            // m_checkBoxAggrOfChildrenByParents
            // 
            this.m_checkBoxAggrOfChildrenByParents.AutoSize = true;
            this.m_checkBoxAggrOfChildrenByParents.Location = new System.Drawing.Point(22, 30);
            this.m_checkBoxAggrOfChildrenByParents.Name = "cbAggrOfChildrenByParents";
            this.m_checkBoxAggrOfChildrenByParents.Size = new System.Drawing.Size(355, 24);
            this.m_checkBoxAggrOfChildrenByParents.TabIndex = 0;
            this.m_checkBoxAggrOfChildrenByParents.Text = "Generate aggregations of children by parents";
            this.m_checkBoxAggrOfChildrenByParents.UseVisualStyleBackColor = true;
            // 
            // m_labelISRForEntities
            // 
            this.m_labelISRForEntities.AutoSize = true;
            this.m_labelISRForEntities.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_labelISRForEntities.Location = new System.Drawing.Point(45, 475);
            this.m_labelISRForEntities.Name = "label2";
            this.m_labelISRForEntities.Size = new System.Drawing.Size(338, 20);
            this.m_labelISRForEntities.TabIndex = 9;
            this.m_labelISRForEntities.Text = "Generate information security requirements for";
            // 
            // m_checkBoxISRForExchangers
            // 
            this.m_checkBoxISRForExchangers.AutoSize = true;
            this.m_checkBoxISRForExchangers.Location = new System.Drawing.Point(22, 101);
            this.m_checkBoxISRForExchangers.Name = "cbISRForExchangers";
            this.m_checkBoxISRForExchangers.Size = new System.Drawing.Size(419, 24);
            this.m_checkBoxISRForExchangers.TabIndex = 8;
            this.m_checkBoxISRForExchangers.Text = "Entities Exchangers (Processes, Roles, Applications...)";
            this.m_checkBoxISRForExchangers.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxISRForEntities
            // 
            this.m_checkBoxISRForEntities.AutoSize = true;
            this.m_checkBoxISRForEntities.Location = new System.Drawing.Point(22, 68);
            this.m_checkBoxISRForEntities.Name = "cbISRForEntities";
            this.m_checkBoxISRForEntities.Size = new System.Drawing.Size(88, 24);
            this.m_checkBoxISRForEntities.TabIndex = 7;
            this.m_checkBoxISRForEntities.Text = "Entities";
            this.m_checkBoxISRForEntities.UseVisualStyleBackColor = true;
            // 
            // m_panelConfiguration
            // 
            this.m_panelConfiguration.BackColor = System.Drawing.SystemColors.Control;
            this.m_panelConfiguration.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panelConfiguration.Controls.Add(this.m_buttonClearAll);
            this.m_panelConfiguration.Controls.Add(this.m_buttonSelectAll);
            this.m_panelConfiguration.Controls.Add(this.m_labelImplicitData);
            this.m_panelConfiguration.Controls.Add(this.m_labelImplicitSecurityRequirements);
            this.m_panelConfiguration.Controls.Add(this.m_labelISRForEntities);
            this.m_panelConfiguration.Controls.Add(this.BtnUpdateImplData);
            this.m_panelConfiguration.Controls.Add(this.m_buttonSaveConfiguration);
            this.m_panelConfiguration.Controls.Add(this.m_buttonDeleteAll);
            this.m_panelConfiguration.Controls.Add(this.m_panelImplicitData);
            this.m_panelConfiguration.Controls.Add(this.m_panelImplicitSecurityRequirements);
            this.m_panelConfiguration.Location = new System.Drawing.Point(24, 25);
            this.m_panelConfiguration.Name = "panel4";
            this.m_panelConfiguration.Size = new System.Drawing.Size(1288, 613);
            this.m_panelConfiguration.TabIndex = 13;
            // 
            // m_panelImplicitSecurityRequirements
            // 
            this.m_panelImplicitSecurityRequirements.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panelImplicitSecurityRequirements.Controls.Add(this.m_checkBoxISRForEntities);
            this.m_panelImplicitSecurityRequirements.Controls.Add(this.m_checkBoxISRForExchangers);
            this.m_panelImplicitSecurityRequirements.Location = new System.Drawing.Point(22, 438);
            this.m_panelImplicitSecurityRequirements.Name = "panel3";
            this.m_panelImplicitSecurityRequirements.Size = new System.Drawing.Size(457, 147);
            this.m_panelImplicitSecurityRequirements.TabIndex = 12;
            // 
            // m_buttonSelectAll
            // 
            this.m_buttonSelectAll.Location = new System.Drawing.Point(22, 28);
            this.m_buttonSelectAll.Name = "btnSelectAll";
            this.m_buttonSelectAll.Size = new System.Drawing.Size(99, 50);
            this.m_buttonSelectAll.TabIndex = 14;
            this.m_buttonSelectAll.Text = "Select All";
            this.m_buttonSelectAll.UseVisualStyleBackColor = true;
            this.m_buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAllClick);
            // 
            // m_buttonClearAll
            // 
            this.m_buttonClearAll.Location = new System.Drawing.Point(135, 28);
            this.m_buttonClearAll.Name = "btnClearAll";
            this.m_buttonClearAll.Size = new System.Drawing.Size(99, 50);
            this.m_buttonClearAll.TabIndex = 15;
            this.m_buttonClearAll.Text = "Clear All";
            this.m_buttonClearAll.UseVisualStyleBackColor = true;
            this.m_buttonClearAll.Click += new System.EventHandler(this.buttonClearAllClick);
            // 
            // m_labelImplicitData
            // 
            this.m_labelImplicitData.AutoSize = true;
            this.m_labelImplicitData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_labelImplicitData.Location = new System.Drawing.Point(41, 90);
            this.m_labelImplicitData.Name = "label3";
            this.m_labelImplicitData.Size = new System.Drawing.Size(267, 20);
            this.m_labelImplicitData.TabIndex = 11;
            this.m_labelImplicitData.Text = "Implicit Connector Configuration";
            // 
            // m_labelImplicitSecurityRequirements
            // 
            this.m_labelImplicitSecurityRequirements.AutoSize = true;
            this.m_labelImplicitSecurityRequirements.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_labelImplicitSecurityRequirements.Location = new System.Drawing.Point(41, 429);
            this.m_labelImplicitSecurityRequirements.Name = "label4";
            this.m_labelImplicitSecurityRequirements.Size = new System.Drawing.Size(316, 20);
            this.m_labelImplicitSecurityRequirements.TabIndex = 13;
            this.m_labelImplicitSecurityRequirements.Text = "Implicit Risk Information Configuration";
            // 
            // FrameImplicitData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.m_buttonClose;
            this.ClientSize = new System.Drawing.Size(1338, 738);
            this.Controls.Add(this.m_buttonHelp);
            this.Controls.Add(this.m_buttonClose);
            this.Controls.Add(this.m_panelActions);
            this.Controls.Add(this.m_panelConfiguration);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameImplicitData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Implicit Data";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.mf_FormClosing);
            this.Load += new System.EventHandler(this.FormImplicitData_Load);
            this.m_panelActions.ResumeLayout(false);
            this.m_panelActions.PerformLayout();
            this.m_panelImplicitData.ResumeLayout(false);
            this.m_panelImplicitData.PerformLayout();
            this.m_panelConfiguration.ResumeLayout(false);
            this.m_panelConfiguration.PerformLayout();
            this.m_panelImplicitSecurityRequirements.ResumeLayout(false);
            this.m_panelImplicitSecurityRequirements.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
