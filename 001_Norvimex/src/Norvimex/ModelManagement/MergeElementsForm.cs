/*
 * Windows Forms dialog that drives an element merge. It loads the current repository selection
 * into an ElementMergeSet, lists the element names, lets the user pick the one to keep and calls
 * MergeIntoTarget. The isIdle flag is shared by the merge handler, which ignores clicks when it is
 * false, and by FormClosing, which then cancels the close. After a merge attempt, the open
 * diagrams and the diagram element loader are refreshed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElementMerge;
using Color = System.Drawing.Color;

namespace Norvimex.ModelManagement
{
    // -----------------------------------------------------------------------------
    // Class: MergeElementsForm
    // -----------------------------------------------------------------------------
    public class MergeElementsForm : Form
    {
        /// <summary>
        /// Set by LoadSelection; it is null until a valid selection is loaded, and again after a
        /// load that fails validation.
        /// </summary>
        private ElementMergeSet mergeSet;
        private System.ComponentModel.IContainer components;
        private Button btnPrepare;
        private ListBox lbxPreparedElements;
        private Label lblSelectElementToBePreserved;
        private Button btnMerge;
        private Button btnClose;
        private Label lblDone;
        private Button btnHelp;
        private ToolTip toolTip;
        private EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
        /// <summary>
        /// Guards btnMerge_Click and closing; true lets both proceed.
        /// </summary>
        private bool isIdle = true;

        public MergeElementsForm()
        {
            InitializeComponent();
        }

        #region User Interface

        /// <summary>
        /// Takes care of all the initialization for merging multiple elements
        /// </summary>
        internal static bool ShowMergeForm()
        {
            // Open forms are looked up by Name, which InitializeComponent sets to
            // "MergeElementsForm", so a second call while the form is open returns false without
            // showing another.
            if (Application.OpenForms["MergeElementsForm"] == null)
            {
                var form = new MergeElementsForm();

                // if we already have some selection job done
                if (App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.CurrentSelection.List.Count > 1)
                    form.LoadSelection();

                // Show opens the form modeless, so this method returns as soon as the form
                // appears.
                form.Show();

                return true;
            }

            return false;
        }

        internal void LoadSelection()
        {
            // Hides the Done label left from an earlier merge before the new load.
            lblDone.Visible = false;

            mergeSet = ElementMergeSet.CreateFromSelection();
            // When validation fails, the list and the Merge button keep their previous state.
            if (mergeSet != null && mergeSet.Count > 1)
            {
                lbxPreparedElements.Items.Clear();
                // Items are the set's keys, which are element names in sorted order, so the chosen
                // item can be looked up again with mergeSet[s].
                foreach (var kvp in mergeSet) lbxPreparedElements.Items.Add(kvp.Key);
                lbxPreparedElements.Enabled = true;
                btnMerge.Enabled = true;
            }
        }

        private void btnPrepare_Click(object sender, EventArgs e)
        {
            LoadSelection();
        }

        private void SetIdle(bool bEnabled)
        {
            isIdle = bEnabled;
        }

        /// <summary>
        /// Decide which element shall be preserved and begin the merge process
        /// </summary>
        private void btnMerge_Click(object sender, System.EventArgs e)
        {
            if (!isIdle) return;

            // Exactly one selected item is required, because its text is the key of the target
            // element.
            if (lbxPreparedElements.SelectedItems.Count != 1)
            {
                global::Utilities.MessageHelper.ShowError("Please select the single element that we will merge into", false);
                return;
            }

            var s = lbxPreparedElements.SelectedItem.ToString();
            if (string.IsNullOrEmpty(s))
            {
                global::Utilities.MessageHelper.ShowError("Please select the element with the property values to be preserved", false);
                return;
            }

            if(mergeSet != null)
            {
                // Looks the target up by the name shown in the list, which was filled from this
                // set's keys.
                mergeSet.TargetElement = mergeSet[s];
                if (mergeSet.TargetElement != null)
                {
                    // check if we have a license for the stereotype of that element
                    var licenseManager = (NorvimexFeatures.EaLicenseManager)NorvimexFeatures.LicenseManagerBase.Instance;
                    // A missing license manager or a restricted target stereotype blocks the merge
                    // with a message; only the target is checked, and CreateFromSelection made all
                    // stereotypes in the set equal.
                    if (licenseManager == null || licenseManager.IsRestrictedStereotype(mergeSet.TargetElement.Stereotype))
                    {
                        global::Utilities.MessageHelper.ShowInfo("You need a license to merge elements that are not of Norvimex type", true, false);
                    }
                    else
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // On success the list is reduced to the surviving target and disabled
                        // along with Merge, so the same set cannot be merged twice; on failure the
                        // list stays as it was.
                        if (mergeSet.MergeIntoTarget())
                        {
                            lbxPreparedElements.Items.Clear();
                            lbxPreparedElements.Items.Add(mergeSet.TargetElement.Name);
                            lbxPreparedElements.Enabled = false;
                            btnMerge.Enabled = false;

                            repository.RefreshOpenDiagrams(true);

                            lblDone.Visible = true;
                        }

                        // Diagrams are refreshed and the element loader is reloaded whether or not
                        // the merge succeeded, because failed steps may already have changed the
                        // model.
                        App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);

                        App.DiagramMaintenance.DiagramElementLoader.Reload();

                        Cursor.Current = Cursors.Default;
                    }
                }
            }

            SetIdle(true);
        }

        /// <summary>
        /// Please close the form
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lets not close while busy with the merge
        /// </summary>
        private void MergeElementsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled while isIdle is false.
            e.Cancel = !isIdle;
        }

        /// <summary>
        /// Help link
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopics.GuidanceTopicMap.TopicGuids.IsTopicAvailable(GuidanceTopics.GuidanceTopicMap.MergeElementsTopic);
        }
        #endregion

        /// <summary>
        /// Disposes the container that owns the tooltip, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The list box and Merge button start disabled until LoadSelection
        /// finds a valid set, and Name must stay "MergeElementsForm" for the open-form check in
        /// ShowMergeForm.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MergeElementsForm));
            this.btnPrepare = new Button();
            this.lbxPreparedElements = new ListBox();
            this.lblSelectElementToBePreserved = new Label();
            this.btnMerge = new Button();
            this.btnClose = new Button();
            this.lblDone = new Label();
            this.btnHelp = new Button();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnPrepare
            // 
            this.btnPrepare.Location = new Point(28, 26);
            this.btnPrepare.Name = "btnPrepare";
            this.btnPrepare.Size = new Size(498, 41);
            this.btnPrepare.TabIndex = 1;
            this.btnPrepare.Text = "Load selected elements for merge";
            this.btnPrepare.UseVisualStyleBackColor = true;
            this.btnPrepare.Click += new EventHandler(this.btnPrepare_Click);
            // 
            // lbxPreparedElements
            // 
            this.lbxPreparedElements.Enabled = false;
            this.lbxPreparedElements.FormattingEnabled = true;
            this.lbxPreparedElements.ItemHeight = 20;
            this.lbxPreparedElements.Location = new Point(28, 139);
            this.lbxPreparedElements.Name = "lbxPreparedElements";
            this.lbxPreparedElements.Size = new Size(498, 264);
            this.lbxPreparedElements.TabIndex = 2;
            // 
            // lblSelectElementToBePreserved
            // 
            this.lblSelectElementToBePreserved.AutoSize = true;
            this.lblSelectElementToBePreserved.Location = new Point(24, 107);
            this.lblSelectElementToBePreserved.Name = "lblSelectElementToBePreserved";
            this.lblSelectElementToBePreserved.Size = new Size(260, 20);
            this.lblSelectElementToBePreserved.TabIndex = 3;
            this.lblSelectElementToBePreserved.Text = "Into which element shall we merge?";
            // 
            // btnMerge
            // 
            this.btnMerge.Enabled = false;
            this.btnMerge.Location = new Point(559, 139);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new Size(100, 50);
            this.btnMerge.TabIndex = 4;
            this.btnMerge.Text = "Merge";
            this.toolTip.SetToolTip(this.btnMerge, "Merge elements. The element selected in the list box contains the property values to be preserved.");
            this.btnMerge.UseVisualStyleBackColor = true;
            this.btnMerge.Click += new EventHandler(this.btnMerge_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(559, 267);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(100, 50);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // lblDone
            // 
            this.lblDone.AutoSize = true;
            this.lblDone.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDone.Location = new Point(568, 214);
            this.lblDone.Name = "lblDone";
            this.lblDone.Size = new Size(82, 29);
            this.lblDone.TabIndex = 6;
            this.lblDone.Text = "Done!";
            this.lblDone.Visible = false;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new Point(559, 353);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(100, 50);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // MergeElementsForm
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(686, 431);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.lblDone);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnMerge);
            this.Controls.Add(this.lblSelectElementToBePreserved);
            this.Controls.Add(this.lbxPreparedElements);
            this.Controls.Add(this.btnPrepare);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MergeElementsForm";
            this.Text = "Merge Elements";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.MergeElementsForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
