/*
 * Dialog that lists the simple legends and auto legends from two legend libraries and adds the
 * selected ones to the diagram that is currently open. ShowForm allows only one open instance,
 * fills both lists through LegendCollection.LoadLegends, and shows the form modelessly. Adding,
 * whether from the button or a double-click, walks the simple selections and then the auto
 * selections. Each LegendBuilder gets a running position index, and the walk stops at the first
 * failure. Afterwards the open diagrams are refreshed and DiagramElementLoader reloads. The
 * isReady flag gates both adding and closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Norvimex.Legend
{
    public class AddLegendsForm : Form
    {
        /// <summary>
        /// Null when LoadLegends found nothing; the matching list box then stays disabled, so the
        /// user cannot select from it.
        /// </summary>
        Legends.LegendCollection simpleLegends; // simple legends dictionary
        Legends.LegendCollection autoLegends; // auto legends dictionary

        // Simple Legends
        private ListBox lbxSimpleLegends;
        // Simple legends label
        private Label lblSimpleLegends;
        // Add Legends Button
        private Button btnAddLegends;
        // Close Button
        private Button btnClose;
        // Help button
        private Button btnHelp;
        private Label lblAutoLegends;
        // Auto Legends
        private ListBox lbxAutoLegends;
        private IContainer components = null;
        private Button btnClearSelection;

        EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
        /// <summary>
        /// While false, AddSelectedLegends returns at once and FormClosing cancels the close.
        /// </summary>
        bool isReady = true; // if true, it means form is ready to be closed

        public AddLegendsForm()
        {
            InitializeComponent();
        }

        internal static bool ShowForm()
        {
            // The designer sets the form's Name to "AddLegendsForm", which equals the type name,
            // so an already open instance is found here. In that case the method returns false
            // without opening a second form.
            if (Application.OpenForms[typeof(AddLegendsForm).Name] == null)
            {
                AddLegendsForm f = new AddLegendsForm();
                f.LoadLegendLists();
                f.Show();

                return true;
            }
            return false;
        }

        internal void LoadLegendLists()
        {
            
            // load simple legends
            simpleLegends = Legends.LegendCollection.LoadLegends("LNCONT_SimpleLegends", "{70A79176-F067-4849-9CB3-1EEE5AAC9B2E}");
            // FillListBox leaves a list disabled and untouched when its collection is null or
            // empty.
            FillListBox(lbxSimpleLegends, simpleLegends);


            autoLegends = Legends.LegendCollection.LoadLegends("LNCONT_AutoLegends", "{BF4D5971-629A-4a6b-A386-E95ED4D74D76}");
            FillListBox(lbxAutoLegends, autoLegends);
            
        }
        
        private void FillListBox(ListBox listBox, Legends.LegendCollection legends)
        {
            if (legends != null && legends.Count > 0)
            {
                // The list is cleared before refilling, so loading again does not duplicate
                // entries. Names appear in the collection's case-insensitive sorted order.
                listBox.Items.Clear();
                foreach (KeyValuePair<string, App.DiagramMaintenance.LegendBuilder> kvp in legends)
                {
                    listBox.Items.Add(kvp.Key);
                }
                listBox.Enabled = true;
            }
        }

        private void SetReady(bool bEnabled)
        {
            isReady = bEnabled;
        }

        /// <summary>
        /// Adds the selected legends to the current diagram
        /// </summary>
        private void AddSelectedLegends(object sender, EventArgs e)
        {
            // Every AddToDiagram call receives false for this argument.
            bool bRelocateExistingLegends = false;
            if (!isReady) // the generation window is busy
                return;

            ListBox.SelectedObjectCollection selectedSimpleLegends = lbxSimpleLegends.SelectedItems;
            ListBox.SelectedObjectCollection selectedAutoLegends = lbxAutoLegends.SelectedItems;
            if (selectedSimpleLegends.Count + selectedAutoLegends.Count < 1)
            {
                global::Utilities.MessageHelper.ShowError("Please select the legends to be added to the active diagram", false);
                return;
            }

            // get current diagram
            EA.Diagram diagram = repository.GetCurrentDiagram();
            // With no current diagram the method returns quietly, before the wait cursor is set.
            if (diagram == null)
                return;

            bool bContinue = true; // flag to exit when a critical error has occurred
            Cursor.Current = Cursors.WaitCursor;

            // add to x and y dimensions to give space to legends when they get relocated based on what exist in the diagram already
            int i = 0;
            // This loop runs at most once because of the unconditional break at its end; it exists
            // so that a failure can leave both foreach loops with break.
            while (bContinue)
            {

                // Legends that are manually configured
                foreach (string sLegendName in selectedSimpleLegends) // simple legend names
                {
                    App.DiagramMaintenance.LegendBuilder legend = null;
                    // A list entry whose name is not found in the collection is skipped and leaves
                    // bContinue unchanged.
                    if (simpleLegends.TryGetValue(sLegendName, out legend))
                    {
                        bContinue = legend.AddToDiagram(diagram, i++, bRelocateExistingLegends);
                    }
                    // terminate execution when there is a failure
                    if (!bContinue)
                        break;
                }

                // A failure among the simple legends skips the auto legends entirely.
                if (!bContinue)
                    break;

                // Auto configured Legends
                foreach (string sLegendName in selectedAutoLegends) // auto legend names
                {
                    App.DiagramMaintenance.LegendBuilder legend = null;
                    if (autoLegends.TryGetValue(sLegendName, out legend))
                    {
						bContinue = legend.AddToDiagram(diagram, i++, bRelocateExistingLegends);
                    }
                    // terminate execution when there is a failure
                    if (!bContinue)
                        break;
                }
                break;
            }

            // This runs even after a failure, so legends that were added before it still show.
            repository.RefreshOpenDiagrams(true);
            App.DiagramMaintenance.DiagramElementLoader.Reload();
            Cursor.Current = Cursors.Default;
            SetReady(true);
        }

        /// <summary>
        /// A double-click adds the whole current selection of both lists, not only the item that
        /// was clicked.
        /// </summary>
        private void lbxSimpleLegends_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            AddSelectedLegends(sender, e);
        }

        private void lbxAutoLegends_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            AddSelectedLegends(sender, e);
        }

       private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void AddLegendsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !isReady;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopics.GuidanceTopicMap.TopicGuids.IsTopicAvailable(GuidanceTopics.GuidanceTopicMap.LegendsTopic);
        }

        private void btnClearSelection_Click(object sender, EventArgs e)
        {
            // Deselects every item in both lists; the lists and their contents are left as they
            // are.
            lbxSimpleLegends.SelectedItems.Clear();
            lbxAutoLegends.SelectedItems.Clear();
        }




        #region Windoes Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both list boxes start disabled and allow extended multi-selection; FillListBox enables a
        /// list once it has entries.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddLegendsForm));
            this.lbxSimpleLegends = new System.Windows.Forms.ListBox();
            this.lblSimpleLegends = new System.Windows.Forms.Label();
            this.btnAddLegends = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblAutoLegends = new System.Windows.Forms.Label();
            this.lbxAutoLegends = new System.Windows.Forms.ListBox();
            this.btnClearSelection = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbxSimpleLegends
            // 
            this.lbxSimpleLegends.Enabled = false;
            this.lbxSimpleLegends.FormattingEnabled = true;
            this.lbxSimpleLegends.ItemHeight = 20;
            this.lbxSimpleLegends.Location = new System.Drawing.Point(28, 59);
            this.lbxSimpleLegends.Name = "lbxSimpleLegends";
            this.lbxSimpleLegends.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbxSimpleLegends.Size = new System.Drawing.Size(498, 644);
            this.lbxSimpleLegends.TabIndex = 2;
            this.lbxSimpleLegends.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbxSimpleLegends_MouseDoubleClick);
            // 
            // lblSimpleLegends
            // 
            this.lblSimpleLegends.AutoSize = true;
            this.lblSimpleLegends.Location = new System.Drawing.Point(24, 27);
            this.lblSimpleLegends.Name = "lblSimpleLegends";
            this.lblSimpleLegends.Size = new System.Drawing.Size(123, 20);
            this.lblSimpleLegends.TabIndex = 3;
            this.lblSimpleLegends.Text = "Simple Legends";
            // 
            // btnAddLegends
            // 
            this.btnAddLegends.Location = new System.Drawing.Point(1093, 58);
            this.btnAddLegends.Name = "btnAddLegends";
            this.btnAddLegends.Size = new System.Drawing.Size(100, 99);
            this.btnAddLegends.TabIndex = 4;
            this.btnAddLegends.Text = "Add Selected Legends";
            this.btnAddLegends.UseVisualStyleBackColor = true;
            this.btnAddLegends.Click += new System.EventHandler(this.AddSelectedLegends);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(1093, 652);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 50);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(1093, 579);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(100, 50);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblAutoLegends
            // 
            this.lblAutoLegends.AutoSize = true;
            this.lblAutoLegends.Location = new System.Drawing.Point(555, 26);
            this.lblAutoLegends.Name = "lblAutoLegends";
            this.lblAutoLegends.Size = new System.Drawing.Size(109, 20);
            this.lblAutoLegends.TabIndex = 9;
            this.lblAutoLegends.Text = "Auto Legends";
            // 
            // lbxAutoLegends
            // 
            this.lbxAutoLegends.Enabled = false;
            this.lbxAutoLegends.FormattingEnabled = true;
            this.lbxAutoLegends.ItemHeight = 20;
            this.lbxAutoLegends.Location = new System.Drawing.Point(559, 58);
            this.lbxAutoLegends.Name = "lbxAutoLegends";
            this.lbxAutoLegends.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbxAutoLegends.Size = new System.Drawing.Size(498, 644);
            this.lbxAutoLegends.TabIndex = 8;
            this.lbxAutoLegends.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbxAutoLegends_MouseDoubleClick);
            // 
            // btnClearSelection
            // 
            this.btnClearSelection.Location = new System.Drawing.Point(1093, 183);
            this.btnClearSelection.Name = "btnClearSelection";
            this.btnClearSelection.Size = new System.Drawing.Size(100, 68);
            this.btnClearSelection.TabIndex = 10;
            this.btnClearSelection.Text = "Clear Selection";
            this.btnClearSelection.UseVisualStyleBackColor = true;
            this.btnClearSelection.Click += new System.EventHandler(this.btnClearSelection_Click);
            // 
            // AddLegendsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1227, 733);
            this.Controls.Add(this.btnClearSelection);
            this.Controls.Add(this.lblAutoLegends);
            this.Controls.Add(this.lbxAutoLegends);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnAddLegends);
            this.Controls.Add(this.lblSimpleLegends);
            this.Controls.Add(this.lbxSimpleLegends);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AddLegendsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Legends To Current Diagram";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddLegendsForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion   
    }
}
