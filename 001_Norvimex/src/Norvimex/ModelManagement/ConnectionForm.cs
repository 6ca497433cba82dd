/*
 * A modeless window for connecting or disconnecting two modelling elements through a connector
 * stereotype allowed by the metamodel. Construction loads the connector type catalog, and
 * InitializeForm then builds the stereotype map and takes the current selection as the source
 * element. Picking a source or target refills the connector list through RefreshConnectorTypes,
 * and changing the list selection calls UpdateConnectionStatus. That method colours the two link
 * panels, sets the status text and decides whether the action button reads Connect or DISCONNECT.
 * The action button and a list double-click go to SelectConnectorStereotype, which creates or
 * deletes a connector in the repository and then refreshes open diagrams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.DiagramMaintenance;
using EaIntegration;
using GuidanceTopics;
using Norvimex.Utilities;
using Utilities;

namespace Norvimex.ModelManagement
{
     /// <summary>
     /// Holds the chosen source and target elements, the stereotypes allowed between them, and the
     /// current selection, all shared by the event handlers below.
     /// </summary>
     public class ConnectionForm : Form {
        /// <summary>
        /// Status texts shown in lbStatus; UpdateConnectionStatus picks one of them based on the
        /// selection, the validation result and whether a matching connector already exists.
        /// </summary>
        const string SOURCE_TARGET_ELEMENTS_NOT_SELECTED = "Please select the source and target elements.";
        const string INVALID_CONNECTION = "These elements cannot be connected. No connection found in the metamodel.";
        const string NO_CONNECTION_TYPES_FOUND = "Please select a connector type.";
        const string TBCONNECTION_ALREADY_EXIST = "Existing connection";

        const string TBCONNECTION_VALIDATION_FAIL = "Such connection exists, but it is invalid.";

        const string TBCONNECTION_INVALID = "Such connection is not compatible with the metamodel.";
        const string TBCONNECTION_DOES_NOT_EXIST = "Such connection does not exist yet. You could add it.";

        /// <summary>
        /// Null until InitializeForm runs, and RefreshConnectorTypes dereferences it, so a form
        /// built without InitializeForm fails as soon as an element is displayed.
        /// </summary>
        private StereotypeConnectorMap mTransferObject;
        private ConnectorTypeCollection mTransferHandler;

        private ConnectorCatalog.CanonicalConnectorDictionary mMetamodelFileInfo;

        private EA.Element sourceElement = null;
        private EA.Element targetElement = null;
        private List<string> connectorStereotypes = new List<string>();
        private List<string> friendlyConnectorStereotypes = new List<string>();

        private string selectedConnectorStereotype = null;
        // Each entry is an array of 2 strings: {"actual stereotype name", "FriendlyName"}
        private string[][] stereotypeArray;
        /// <summary>
        /// List index of the last connector selection, or -1 when nothing is selected; it indexes
        /// stereotypeArray.
        /// </summary>
        private int lastSelectedSugarFriendly = -1;
        /// <summary>
        /// IDs of existing connectors of the selected stereotype between source and target, filled
        /// by UpdateConnectionStatus and read by the disconnect path.
        /// </summary>
        private List<int> connectionConnectorIDs = new List<int>();
        private bool connectorTypesLoaded = false;
        /// <summary>
        /// True when a matching connector already exists; it turns the button into DISCONNECT and
        /// makes SelectConnectorStereotype delete instead of create.
        /// </summary>
        private bool connectionForm_SharpMode = false;

        private IContainer components = null;
        private Button btUseSelectedSourceElement;
        private GroupBox SourceElement;
        private Label label2;
        private TextBox tbSourceElementFriendlyStereotype;
        private Label label1;
        private TextBox tbSourceElementName;
        private GroupBox groupBox1;
        private Button btConnectDisconnect;
        private GroupBox groupBox2;
        private Label label5;
        private TextBox tbTargetElementFriendlyStereotype;
        private Label label6;
        private TextBox tbTargetElementName;
        private Button btUseSelectedTargetElement;
        private Label label7;
        private Button btClose;
        private Button btHelp;
        private Panel pnlConnectorToTarget;
        private Panel pnlSourceToConnector;
        private Label lbStatus;
        private ListBox lbxConnectorType;
        private Label lbFriendlyConnectorStereotype;
        private Button btSwap;


        /// <summary>
        /// Looks up the open form by the name set in InitializeComponent, so a second call while
        /// the window is open does nothing and returns false.
        /// </summary>
        internal static bool OpenIfNotOpen() {
            if (Application.OpenForms["ConnectionForm"] == null) {
                var newForm = new ConnectionForm();
                if (!InitializeForm(newForm))
                    return false;

                newForm.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// If the catalog load fails, the constructor returns early and connectorTypesLoaded stays
        /// false, but the form can still be shown.
        /// </summary>
        public ConnectionForm() {
            InitializeComponent();

            mTransferHandler = ConnectorTypeCollection.Instance;
            // Load the connector types, from the active profile when there is one
            bool initializedSuccessfully;
            if (Norvimex.Utilities.PackageLocator.StartupService.GetActiveProfile() != null) {
                initializedSuccessfully = mTransferHandler.GetMetamodelFileInfo(Norvimex.Utilities.PackageLocator.StartupService.ActiveProfileHelpString, false);
            }
            else {
                initializedSuccessfully = mTransferHandler.GetMetamodelFileInfo();
            }
            
            // Stop if the connector types could not be loaded
            if (!initializedSuccessfully) {
                return;
            }

            // An empty catalog counts as not loaded even when the load itself reported success.
            connectorTypesLoaded = mTransferHandler.Count > 0;

        }


        /// <summary>
        /// Must run before the form is shown; OpenIfNotOpen calls it right after construction. It
        /// currently always returns true.
        /// </summary>
        internal static bool InitializeForm(ConnectionForm newForm) {
            // Build the stereotype connector map for the active project
            newForm.mMetamodelFileInfo = IAddinServices.GetInstance().CurrentProject.Model;
            newForm.mTransferObject = new StereotypeConnectorMap(newForm.mMetamodelFileInfo);



            newForm.sourceElement = SelectionHelper.SelectedElement;
            // Default text for the case where nothing is selected. When a source is selected,
            // DisplaySource refreshes the list and sets the status again.
            newForm.lbStatus.Text = SOURCE_TARGET_ELEMENTS_NOT_SELECTED;
            if (newForm.sourceElement != null)
                newForm.DisplaySource(newForm.sourceElement);


            return true;
        }


        /// <summary>
        /// Rebuilds the parallel structures so that list row i, friendlyConnectorStereotypes[i] and
        /// stereotypeArray[i] describe the same stereotype. For example, stereotypes {"A","B"} give
        /// stereotypeArray[1] = {"B", friendly name of B}. Clearing selectedConnectorStereotype
        /// first means a stereotype chosen for the old element pair cannot carry over.
        /// </summary>
        internal void RefreshConnectorTypes() {
            selectedConnectorStereotype = null;
            connectorStereotypes = mTransferObject.GetConnectorStereotypes(sourceElement, targetElement);
            stereotypeArray = new string[connectorStereotypes.Count][];
            int index = 0;

            friendlyConnectorStereotypes = new List<string>();
            foreach (string errantStereotypeName in connectorStereotypes) {
                string stereotypeFriendlyName = ConnectorTypeCollection.Instance.GetFriendlyConnectorStereotype(errantStereotypeName, true);
                // Falls back to the generic stereotype name mapping when the catalog has no
                // friendly name for this connector stereotype.
                string displayName = (stereotypeFriendlyName == null ? StereotypeNames.GetFriendlyStereotype(errantStereotypeName) : stereotypeFriendlyName);
                stereotypeArray[index] = new string[2] { errantStereotypeName, displayName };
                friendlyConnectorStereotypes.Add(displayName);
                index++;
            }

            lbxConnectorType.Items.Clear();
            lbxConnectorType.Items.AddRange(friendlyConnectorStereotypes.ToArray());
            UpdateConnectionStatus();
            // Swapping only makes sense once both ends are set.
            btSwap.Enabled = (sourceElement != null && targetElement != null);
        }

        /// <summary>
        /// Outcome table: valid with a match gives black and DISCONNECT; valid without a match
        /// gives green and Connect; invalid with a match gives red and DISCONNECT; invalid without
        /// a match gives misty rose with the button disabled. With bValidate false, validity stays
        /// OK, so only the presence of a matching connector decides the outcome.
        /// </summary>
        internal void UpdateConnectionStatus(bool bValidate = false) {

                // Reset first so that each early return leaves the button disabled and the panels
                // without a stale state.
                connectionForm_SharpMode = false;
                btConnectDisconnect.Enabled = false;
                lbStatus.Text = "";
                lbFriendlyConnectorStereotype.Text = "";

                if (sourceElement == null || targetElement == null) {
                    pnlSourceToConnector.BackColor = Color.LightGray;
                    pnlConnectorToTarget.BackColor = Color.LightGray;
                    lbStatus.Text = SOURCE_TARGET_ELEMENTS_NOT_SELECTED;
                    return;
                }
                if (string.IsNullOrEmpty(this.selectedConnectorStereotype)) {
                    pnlSourceToConnector.BackColor = Color.LightGray;
                    pnlConnectorToTarget.BackColor = Color.LightGray;

                    // An empty list means the metamodel allows no connector between these
                    // elements, while a non-empty list means the user has not picked one yet.
                    if (friendlyConnectorStereotypes == null || friendlyConnectorStereotypes.Count == 0)
                        lbStatus.Text = INVALID_CONNECTION;
                    else
                        lbStatus.Text = NO_CONNECTION_TYPES_FOUND;

                    return;
                }
            if (!string.IsNullOrEmpty(this.selectedConnectorStereotype))
                lbFriendlyConnectorStereotype.Text = StereotypeNames.GetFriendlyStereotype(selectedConnectorStereotype);
            var validity = ConnectorCheckResult.OK;
                if (bValidate) {
                    var connectionRequest = new ConnectionRequest(selectedConnectorStereotype, sourceElement, targetElement);
                    validity = IAddinServices.GetInstance().ValidateConnection(connectionRequest);
                }

                // Look for existing connectors of the selected type between the two elements
                connectionConnectorIDs = ConnectorQueries.FindExistingConnection(sourceElement, targetElement, selectedConnectorStereotype);
                // Any existing connector of this stereotype between the pair counts as a match.
                bool connectionConnectorMatched = connectionConnectorIDs.Count > 0;

                if (validity == ConnectorCheckResult.OK) {
                    if (connectionConnectorMatched) {
                        pnlSourceToConnector.BackColor = Color.Black;
                        pnlConnectorToTarget.BackColor = Color.Black;
                        connectionForm_SharpMode = true;
                        btConnectDisconnect.Enabled = true;
                        lbStatus.Text = TBCONNECTION_ALREADY_EXIST;
                    }
                    else {
                        pnlSourceToConnector.BackColor = Color.LightGreen;
                        pnlConnectorToTarget.BackColor = Color.LightGreen;
                        btConnectDisconnect.Enabled = true;
                        lbStatus.Text = TBCONNECTION_DOES_NOT_EXIST;
                    }
                }
                else {
                    if (connectionConnectorMatched) {
                        pnlSourceToConnector.BackColor = Color.Red;
                        pnlConnectorToTarget.BackColor = Color.Red;
                        connectionForm_SharpMode = true;
                        btConnectDisconnect.Enabled = true;
                        lbStatus.Text = TBCONNECTION_VALIDATION_FAIL;
                    }
                    else {
                        pnlSourceToConnector.BackColor = Color.MistyRose;
                        pnlConnectorToTarget.BackColor = Color.MistyRose;
                        if (sourceElement != null && targetElement != null && !string.IsNullOrEmpty(selectedConnectorStereotype)) {
                            lbStatus.Text = TBCONNECTION_INVALID;
                        }
                    }
                }
                
                // The caption follows the mode, and SelectConnectorStereotype branches on the same
                // flag.
                btConnectDisconnect.Text = (connectionForm_SharpMode ? "DISCONNECT" : "Connect");
            
        }

        /// <summary>
        /// Index 1 is the display name; the index must be valid for the list built by the last
        /// RefreshConnectorTypes.
        /// </summary>
        internal string GetConnectorTypeName(int index) {
            return stereotypeArray[index][1];
        }

        /// <summary>
        /// Index 0 is the actual stereotype name used for validation, lookup and creation.
        /// </summary>
        internal string GetConnectorTypeId(int index) {
            return stereotypeArray[index][0];
        }


        /// <summary>
        /// If nothing is selected in the model, the current source stays unchanged.
        /// </summary>
        private void UseSelectedSourceElement_Click(object sender, EventArgs e) {
            var selectedElement = SelectionHelper.SelectedElement;
            if (selectedElement == null)
                return;

            sourceElement = selectedElement;
            DisplaySource(sourceElement);
        }

        private void UseSelectedTargetElement_Click(object sender, EventArgs e) {
            var selectedElement = SelectionHelper.SelectedElement;
            if (selectedElement == null)
                return;

            targetElement = selectedElement;
            DisplayTarget(targetElement);
        }

        /// <summary>
        /// DisplaySource is told not to refresh, so the list is rebuilt only once, by
        /// DisplayTarget, after both ends have been swapped.
        /// </summary>
        private void btSwap_Click(object sender, EventArgs e) {
            if (sourceElement == null || targetElement == null)
                return;

            var t = sourceElement;
            sourceElement = targetElement;
            targetElement = t;
            DisplaySource(sourceElement, false);
            DisplayTarget(targetElement);
        }

        /// <summary>
        /// Shows the element's name and friendly type; bRefreshUI false skips rebuilding the
        /// connector list.
        /// </summary>
        private void DisplaySource(EA.Element element, bool bRefreshUI = true) {
            if (element == null)
                return;

            tbSourceElementName.Text = element.Name;
            tbSourceElementFriendlyStereotype.Text = StereotypeNames.GetFriendlyStereotype(element.Stereotype);
            if (bRefreshUI)
                RefreshConnectorTypes();
        }

        private void DisplayTarget(EA.Element element, bool bRefreshUI = true) {
            if (element == null)
                return;

            tbTargetElementName.Text = element.Name;
            tbTargetElementFriendlyStereotype.Text = StereotypeNames.GetFriendlyStereotype(element.Stereotype);
            if (bRefreshUI)
                RefreshConnectorTypes();
        }

        /// <summary>
        /// Handler for the Connect/DISCONNECT button and for a list double-click outside disconnect
        /// mode. The source element is fetched again by ID before and after each change so that its
        /// connector data matches the repository.
        /// </summary>
        private void SelectConnectorStereotype(object sender, EventArgs e) {
            lastSelectedSugarFriendly = lbxConnectorType.SelectedIndex;
            if (lastSelectedSugarFriendly == -1)
                return;

            selectedConnectorStereotype = this.GetConnectorTypeId(lastSelectedSugarFriendly);
            if (string.IsNullOrEmpty(selectedConnectorStereotype))
                return;

            // to get around stale data
            sourceElement = RepositoryHolder.Connection.ElementRepository.GetElementByID(sourceElement.ElementID);

            if (connectionForm_SharpMode) {
                if (connectionConnectorIDs.Count > 0) {
                    // Cancelling the confirmation returns without refreshing the status or
                    // diagrams.
                    if (ConfirmationDialog.Ask("Delete the connector from the model?", "Connector Deletion")) {

                        // Only the first matching connector is deleted; if several exist, the
                        // status refresh that follows still finds the others and keeps DISCONNECT.
                        int connectorID = connectionConnectorIDs.First();
                        var connector = RepositoryHolder.Connection.ElementRepository.GetConnectorByID(connectorID);
                        if (connector != null) {
                            ConnectorCreator.DeleteConnector(connector);

                            sourceElement = RepositoryHolder.Connection.ElementRepository.GetElementByID(sourceElement.ElementID);
                        }
                    }
                    else {
                        return;
                    }
                }
                // Revalidates after a deletion so that the status reflects whether a new connector
                // would be valid.
                UpdateConnectionStatus(true);
                RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
                DiagramElementLoader.Reload();
            }
            else {
                var connectionRequest = new ConnectionRequest(selectedConnectorStereotype, sourceElement, targetElement);
                // A connector is created only when validation returns OK; otherwise nothing
                // changes and the status stays as it was.
                if (IAddinServices.GetInstance().ValidateConnection(connectionRequest) == ConnectorCheckResult.OK) {
                    bool hasBeenLocalized;
                    ConnectorCreator.CreateConnector(sourceElement, targetElement, selectedConnectorStereotype, true, out hasBeenLocalized, false);

                    sourceElement = RepositoryHolder.Connection.ElementRepository.GetElementByID(sourceElement.ElementID);
                    // No revalidation is needed here, because the new connector normally makes the
                    // status "Existing connection" with DISCONNECT.
                    UpdateConnectionStatus(false);
                    RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
                    DiagramElementLoader.Reload();
                }
            }
        }

        /// <summary>
        /// Runs on SelectedIndexChanged and only updates the status without validation, so
        /// selecting a row never changes the model.
        /// </summary>
        private void connector_SingleClick(object sender, EventArgs e) {
            lastSelectedSugarFriendly = lbxConnectorType.SelectedIndex;
            if (lastSelectedSugarFriendly == -1)
                return;

            selectedConnectorStereotype = this.GetConnectorTypeId(lastSelectedSugarFriendly);
            UpdateConnectionStatus();
        }

        /// <summary>
        /// Double-click performs the single-click update and then connects right away. In
        /// disconnect mode it does nothing more, so a double-click never deletes a connector.
        /// </summary>
        private void listBox1_SelectedIndexDoubleClick(object sender, MouseEventArgs e) {
            connector_SingleClick(sender, e);
            if (!connectionForm_SharpMode)
                SelectConnectorStereotype(sender, e);
        }

        private void helpButton_Click(object sender, EventArgs e) {
            GuidanceTopicMap.HelpLauncher.ShowTopic(GuidanceTopicMap.ConnectElementsTopic);
        }

        private void btClose_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Releases designer components before the base form disposal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed, always-on-top dialog layout and wires each button and list event to
        /// the handlers above. The form Name "ConnectionForm" set here is the key that
        /// OpenIfNotOpen looks up.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConnectionForm));
            this.btUseSelectedSourceElement = new Button();
            this.SourceElement = new GroupBox();
            this.label2 = new Label();
            this.tbSourceElementFriendlyStereotype = new TextBox();
            this.label1 = new Label();
            this.tbSourceElementName = new TextBox();
            this.groupBox1 = new GroupBox();
            this.lbFriendlyConnectorStereotype = new Label();
            this.lbxConnectorType = new ListBox();
            this.btConnectDisconnect = new Button();
            this.groupBox2 = new GroupBox();
            this.label5 = new Label();
            this.tbTargetElementFriendlyStereotype = new TextBox();
            this.label6 = new Label();
            this.tbTargetElementName = new TextBox();
            this.btUseSelectedTargetElement = new Button();
            this.label7 = new Label();
            this.btClose = new Button();
            this.btHelp = new Button();
            this.pnlSourceToConnector = new Panel();
            this.pnlConnectorToTarget = new Panel();
            this.lbStatus = new Label();
            this.btSwap = new Button();
            this.SourceElement.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btUseSelectedSourceElement
            // 
            this.btUseSelectedSourceElement.Location = new Point(31, 37);
            this.btUseSelectedSourceElement.Name = "btUseSelectedSourceElement";
            this.btUseSelectedSourceElement.Size = new Size(417, 50);
            this.btUseSelectedSourceElement.TabIndex = 10;
            this.btUseSelectedSourceElement.Text = "Use Selected Element";
            this.btUseSelectedSourceElement.UseVisualStyleBackColor = true;
            this.btUseSelectedSourceElement.Click += new EventHandler(this.UseSelectedSourceElement_Click);
            // 
            // SourceElement
            // 
            this.SourceElement.BackColor = Color.FloralWhite;
            this.SourceElement.Controls.Add(this.label2);
            this.SourceElement.Controls.Add(this.tbSourceElementFriendlyStereotype);
            this.SourceElement.Controls.Add(this.label1);
            this.SourceElement.Controls.Add(this.tbSourceElementName);
            this.SourceElement.Controls.Add(this.btUseSelectedSourceElement);
            this.SourceElement.Location = new Point(23, 24);
            this.SourceElement.Name = "SourceElement";
            this.SourceElement.Size = new Size(475, 250);
            this.SourceElement.TabIndex = 1;
            this.SourceElement.TabStop = false;
            this.SourceElement.Text = "Source Element";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(31, 176);
            this.label2.Name = "label2";
            this.label2.Size = new Size(43, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Type";
            // 
            // tbSourceElementFriendlyStereotype
            // 
            this.tbSourceElementFriendlyStereotype.BackColor = Color.FloralWhite;
            this.tbSourceElementFriendlyStereotype.Enabled = false;
            this.tbSourceElementFriendlyStereotype.Location = new Point(31, 199);
            this.tbSourceElementFriendlyStereotype.Name = "tbSourceElementFriendlyStereotype";
            this.tbSourceElementFriendlyStereotype.Size = new Size(417, 26);
            this.tbSourceElementFriendlyStereotype.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(31, 105);
            this.label1.Name = "label1";
            this.label1.Size = new Size(51, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Name";
            // 
            // tbSourceElementName
            // 
            this.tbSourceElementName.BackColor = Color.FloralWhite;
            this.tbSourceElementName.Enabled = false;
            this.tbSourceElementName.Location = new Point(31, 128);
            this.tbSourceElementName.Name = "tbSourceElementName";
            this.tbSourceElementName.Size = new Size(417, 26);
            this.tbSourceElementName.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.AntiqueWhite;
            this.groupBox1.Controls.Add(this.lbFriendlyConnectorStereotype);
            this.groupBox1.Controls.Add(this.lbxConnectorType);
            this.groupBox1.Controls.Add(this.btConnectDisconnect);
            this.groupBox1.Location = new Point(551, 24);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(326, 250);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connector Type:";
            // 
            // lbFriendlyConnectorStereotype
            // 
            this.lbFriendlyConnectorStereotype.AutoSize = true;
            this.lbFriendlyConnectorStereotype.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbFriendlyConnectorStereotype.Location = new Point(131, 0);
            this.lbFriendlyConnectorStereotype.Name = "lbFriendlyConnectorStereotype";
            this.lbFriendlyConnectorStereotype.Size = new Size(12, 17);
            this.lbFriendlyConnectorStereotype.TabIndex = 28;
            this.lbFriendlyConnectorStereotype.Text = " ";
            // 
            // lbxConnectorType
            // 
            this.lbxConnectorType.FormattingEnabled = true;
            this.lbxConnectorType.ItemHeight = 20;
            this.lbxConnectorType.Location = new Point(36, 49);
            this.lbxConnectorType.Name = "lbxConnectorType";
            this.lbxConnectorType.Size = new Size(255, 124);
            this.lbxConnectorType.TabIndex = 27;
            this.lbxConnectorType.SelectedIndexChanged += new EventHandler(this.connector_SingleClick);
            this.lbxConnectorType.MouseDoubleClick += new MouseEventHandler(this.listBox1_SelectedIndexDoubleClick);
            // 
            // btConnectDisconnect
            // 
            this.btConnectDisconnect.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btConnectDisconnect.Location = new Point(36, 189);
            this.btConnectDisconnect.Name = "btConnectDisconnect";
            this.btConnectDisconnect.Size = new Size(255, 42);
            this.btConnectDisconnect.TabIndex = 24;
            this.btConnectDisconnect.Text = "Connect";
            this.btConnectDisconnect.UseVisualStyleBackColor = true;
            this.btConnectDisconnect.Click += new EventHandler(this.SelectConnectorStereotype);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = Color.FloralWhite;
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.tbTargetElementFriendlyStereotype);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.tbTargetElementName);
            this.groupBox2.Controls.Add(this.btUseSelectedTargetElement);
            this.groupBox2.Location = new Point(932, 24);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(475, 250);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Target Element";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(31, 176);
            this.label5.Name = "label5";
            this.label5.Size = new Size(43, 20);
            this.label5.TabIndex = 3;
            this.label5.Text = "Type";
            // 
            // tbTargetElementFriendlyStereotype
            // 
            this.tbTargetElementFriendlyStereotype.BackColor = Color.FloralWhite;
            this.tbTargetElementFriendlyStereotype.Enabled = false;
            this.tbTargetElementFriendlyStereotype.Location = new Point(31, 199);
            this.tbTargetElementFriendlyStereotype.Name = "tbTargetElementFriendlyStereotype";
            this.tbTargetElementFriendlyStereotype.Size = new Size(417, 26);
            this.tbTargetElementFriendlyStereotype.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(31, 105);
            this.label6.Name = "label6";
            this.label6.Size = new Size(51, 20);
            this.label6.TabIndex = 1;
            this.label6.Text = "Name";
            // 
            // tbTargetElementName
            // 
            this.tbTargetElementName.BackColor = Color.FloralWhite;
            this.tbTargetElementName.Enabled = false;
            this.tbTargetElementName.Location = new Point(31, 128);
            this.tbTargetElementName.Name = "tbTargetElementName";
            this.tbTargetElementName.Size = new Size(417, 26);
            this.tbTargetElementName.TabIndex = 0;
            // 
            // btUseSelectedTargetElement
            // 
            this.btUseSelectedTargetElement.Location = new Point(31, 37);
            this.btUseSelectedTargetElement.Name = "btUseSelectedTargetElement";
            this.btUseSelectedTargetElement.Size = new Size(417, 50);
            this.btUseSelectedTargetElement.TabIndex = 30;
            this.btUseSelectedTargetElement.Text = "Use Selected Element";
            this.btUseSelectedTargetElement.UseVisualStyleBackColor = true;
            this.btUseSelectedTargetElement.Click += new EventHandler(this.UseSelectedTargetElement_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new Point(569, 438);
            this.label7.Name = "label7";
            this.label7.Size = new Size(0, 32);
            this.label7.TabIndex = 5;
            // 
            // btClose
            // 
            this.btClose.DialogResult = DialogResult.Cancel;
            this.btClose.Location = new Point(1309, 291);
            this.btClose.Name = "btClose";
            this.btClose.Size = new Size(98, 50);
            this.btClose.TabIndex = 60;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new EventHandler(this.btClose_Click);
            // 
            // btHelp
            // 
            this.btHelp.Location = new Point(1178, 291);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new Size(99, 50);
            this.btHelp.TabIndex = 50;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new EventHandler(this.helpButton_Click);
            // 
            // pnlSourceToConnector
            // 
            this.pnlSourceToConnector.BackColor = Color.LightGray;
            this.pnlSourceToConnector.Location = new Point(488, 73);
            this.pnlSourceToConnector.Name = "pnlSourceToConnector";
            this.pnlSourceToConnector.Size = new Size(84, 26);
            this.pnlSourceToConnector.TabIndex = 86;
            // 
            // pnlConnectorToTarget
            // 
            this.pnlConnectorToTarget.BackColor = Color.LightGray;
            this.pnlConnectorToTarget.Location = new Point(858, 73);
            this.pnlConnectorToTarget.Name = "pnlConnectorToTarget";
            this.pnlConnectorToTarget.Size = new Size(88, 26);
            this.pnlConnectorToTarget.TabIndex = 86;
            // 
            // lbStatus
            // 
            this.lbStatus.AutoSize = true;
            this.lbStatus.Location = new Point(469, 306);
            this.lbStatus.MinimumSize = new Size(477, 20);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new Size(477, 20);
            this.lbStatus.TabIndex = 87;
            this.lbStatus.Text = "-";
            this.lbStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btSwap
            // 
            this.btSwap.Enabled = false;
            this.btSwap.Location = new Point(22, 291);
            this.btSwap.Name = "btSwap";
            this.btSwap.Size = new Size(283, 50);
            this.btSwap.TabIndex = 45;
            this.btSwap.Text = "Swap Source And Target Elements";
            this.btSwap.UseVisualStyleBackColor = true;
            this.btSwap.Click += new EventHandler(this.btSwap_Click);
            // 
            // ConnectionForm
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1433, 363);
            this.Controls.Add(this.btSwap);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.pnlSourceToConnector);
            this.Controls.Add(this.pnlConnectorToTarget);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.SourceElement);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConnectionForm";
            this.Text = "Connect Elements";
            this.TopMost = true;
            this.SourceElement.ResumeLayout(false);
            this.SourceElement.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
