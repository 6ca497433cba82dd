#pragma warning disable 1634, 1691
#pragma warning disable CS1591, CS1573, CS0419, CS0169, CS0649

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.DiagramMaintenance;
using Configuration;
using EaIntegration;
using GuidanceTopics;
using Hierarchy;
using Norvimex.Utilities;
using NorvimexFeatures;
using TypeChanging;
using Utilities;

namespace Norvimex.ModelingLanguage.ChangeType
{
	/// <summary>
	/// Dialog to change the type of a set of elements
	/// </summary>
	public class ChangeElementTypeForm : Form
	{
		#region Attributes
		private bool m_bCanRespondToEvents = false;
		private const string m_InitialChangedElementsMessage = "Please select the current type, the new type, and the set of elements to be changed.";

		private ModelingItemType2 m_CurrentModelingItemType = null;
		private ModelingItemType2 m_NewModelingItemType = null;

		private HashSet<int> m_ConfiguratioElementPackageIDs = null;
		#endregion Attributes

		#region Controls
		private IContainer components;
		private Button btUseSelectedAsCurrentElementType;
		private GroupBox gbCurrentItemType;
		private Label label2;
		private TextBox tbCurrentDetailedTypeName;
		private Button btChangeType;
		private GroupBox gbNewItemType;
		private Label label5;
		private TextBox tbNewDetailedTypeName;
		private Button btUseSelectedAsNewElementType;
		private Button btClose;
		private Button btHelp;
		private Button btSwap;
		private GroupBox groupBox3;
		private RadioButton rbScope_SelectedElements;
		private RadioButton rbScope_ActiveDiagram;
		private RadioButton rbScope_Repository;
		private ComboBox cmbCurrentFriendlyItemType;
		private ComboBox cmbNewFriendlyItemType;
		private Panel panel1;
		private Label lbPrompt;
		private CheckBox cbFullHierarchy;
		private CheckBox cbAskConfirmation;
		private Label lbTitleForAdministratorsOnly;
		private Label lbStatus;
		private Label lbNeedLicenceToChangeToThisType;
		private CheckBox cbIncudeConfigurationItems;
		private Panel panel2;
		private Button btListOfElementStereotypes;
		private Button btPreview;
		private ToolTip toolTips;
		private CheckBox cbKeepCurrentElementProperties;
		#endregion Controls

		#region Properties
		/// <summary>
		/// Get a handle on the license manager that will provide license-dependent behavior.
		/// </summary>
		private EaLicenseManager LicenseManager
		{
			get { return (EaLicenseManager)LicenseManagerBase.Instance; }
		}
		#endregion Properties

		internal static bool OpenFormIfNotOpen()
		{
			if (Application.OpenForms["ChangeElementTypeForm"] == null)
			{
				var newForm = new ChangeElementTypeForm();
				if (PopulateForm(newForm) == false)
				{
					return false;
				}

				newForm.Show();
				return true;
			}

			return false;
		}

		#region Constructors
		/// <summary>
		/// New change element type dialog
		/// </summary>
		public ChangeElementTypeForm()
		{
			InitializeComponent();
		}
		#endregion Constructors

		#region Main Actions

		/// <summary>
		/// Initialize the dialog
		/// </summary>
		static internal bool PopulateForm(ChangeElementTypeForm newForm)
		{
			newForm.lbPrompt.Text = m_InitialChangedElementsMessage;

			var aSelection = SelectionHelper.GetSelectedElements();
			if (aSelection.Count > 0)
			{
				newForm.m_CurrentModelingItemType = ModelingItemType2.FromElement(aSelection[0]);
			}

			if (aSelection.Count > 1)
			{
				newForm.m_NewModelingItemType = ModelingItemType2.FromElement(aSelection[1]);
			}

			if (newForm.m_CurrentModelingItemType != null)
			{
				newForm.RefreshCurrentItemType(newForm.m_CurrentModelingItemType, newForm.tbCurrentDetailedTypeName);
			}

			if (newForm.m_NewModelingItemType != null)
			{
				newForm.RefreshCurrentItemType(newForm.m_NewModelingItemType, newForm.tbNewDetailedTypeName);
			}

			// Populate the combobox
			newForm.PopulateComboBox(newForm.cmbCurrentFriendlyItemType);
			newForm.PopulateComboBox(newForm.cmbNewFriendlyItemType);

			// Try to select the correct element in the combo
			if (newForm.m_CurrentModelingItemType != null)
			{
				newForm.m_CurrentModelingItemType.SetStereotypeComboBoxIndex(newForm.cmbCurrentFriendlyItemType, -1);
			}

			if (newForm.m_NewModelingItemType != null)
			{
				newForm.m_NewModelingItemType.SetStereotypeComboBoxIndex(newForm.cmbNewFriendlyItemType, -1);
			}

			// License dependent options
			newForm.EnableNonOpenSourceProjectOptions(Security.PermissionChecker.IsAdministrator());

			// License dependent prompt
			newForm.UpdatePromptAndButtonBasedOnUserLicence();
			newForm.m_bCanRespondToEvents = true;

			// This will enable preview/change only if configured
			newForm.OnSelectionUpdated();
			return true;
		}

		/// <summary>
		/// Only enables the options to include elements from configuration items for administrators
		/// </summary>
		/// <param name="bEnable"></param>
		private void EnableNonOpenSourceProjectOptions(bool bEnable)
		{
			lbTitleForAdministratorsOnly.Enabled = bEnable;
			rbScope_Repository.Enabled = bEnable;
			cbIncudeConfigurationItems.Enabled = bEnable;
		}

		/// <summary>
		/// Populate the combo box with the element types
		/// </summary>
		/// <param name="ModelingItemTypeCombo">The combo box</param>
		private void PopulateComboBox(ComboBox ModelingItemTypeCombo)
		{
			foreach (var itemType in ConnectorTypeMap.StereotypeHelper)
			{
				string strItemKey = itemType.Key;

				if (!string.IsNullOrEmpty(strItemKey) && 
					!StereotypeMatcher.IsStereotypeInList(strItemKey, LanguageConstants.TabularAndCalculationStereotypes))
				{
					string sStereotype = StereotypeMatcher.GetFriendlyName(strItemKey.Substring(5));
					ModelingItemTypeCombo.Items.Add(sStereotype);
				}
			}
		}
		#endregion Main Actions

		#region delegates on User Actions

		/// <summary>
		/// Enable/disable the Change Type button
		/// </summary>
		private void OnSelectionUpdated()
		{
			lbStatus.Text = "";

			if (m_bCanRespondToEvents == false)
			{
				return;
			}

			// When scope is repository always ask for confirmation
			if (rbScope_Repository.Checked)
			{
				cbAskConfirmation.Checked = true;
			}

			cbAskConfirmation.Enabled = !rbScope_Repository.Checked;

			// Enable change button when both types are selected and differ
			btChangeType.Enabled = (m_CurrentModelingItemType != null && m_NewModelingItemType != null && !tbNewDetailedTypeName.Text.Equals(tbCurrentDetailedTypeName.Text));

			// Show the prompt until a change is possible
			if (btChangeType.Enabled)
			{
				lbPrompt.Text = "";
			}
			else
			{
				lbPrompt.Text = m_InitialChangedElementsMessage;
			}

			UpdatePromptAndButtonBasedOnUserLicence();
		}

		private void OnCurrentElementTypeChanged(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(cmbCurrentFriendlyItemType.Text))
			{
				m_CurrentModelingItemType = ModelingItemType2.FromFriendlyName(cmbCurrentFriendlyItemType.Text, true);
			}

			if (m_CurrentModelingItemType != null)
			{
				tbCurrentDetailedTypeName.Text = "";
			}

			RefreshCurrentItemType(m_CurrentModelingItemType, tbCurrentDetailedTypeName);
		}

		private void OnNewElementTypeChanged(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(cmbNewFriendlyItemType.Text))
			{
				m_NewModelingItemType = ModelingItemType2.FromFriendlyName(cmbNewFriendlyItemType.Text, true);
			}

			if (m_NewModelingItemType != null)
			{
				tbNewDetailedTypeName.Text = "";
			}

			RefreshCurrentItemType(m_NewModelingItemType, tbNewDetailedTypeName);
		}

		/// <summary>
		/// Enable the swap button when both types are known
		/// </summary>
		internal void UpdateSwapState()
		{
			btSwap.Enabled = m_CurrentModelingItemType != null && m_NewModelingItemType != null;
			OnSelectionUpdated();
		}

		/// <summary>
		/// Refresh the UI when the scope changes; the full hierarchy only applies to selected elements.
		/// </summary>
		private void OnScopeClicked(object sender, MouseEventArgs e)
		{
			OnSelectionUpdated();
			if (!rbScope_SelectedElements.Checked)
			{
				cbFullHierarchy.Checked = false;
			}
		}


		/// <summary>
		/// Get the item type in the current selection
		/// </summary>
		private void OnTransferCurrentSelectionTypeAsCurrentElementType(object sender, EventArgs e)
		{
			var aSelectedElement = SelectionHelper.SelectedElement;
			if (aSelectedElement == null)
			{
				return;
			}

			m_CurrentModelingItemType = ModelingItemType2.FromElement(aSelectedElement);
			RefreshCurrentItemType(m_CurrentModelingItemType, tbCurrentDetailedTypeName);
			m_CurrentModelingItemType.SetStereotypeComboBoxIndex(cmbCurrentFriendlyItemType, -1);
		}

		/// <summary>
		///  Get the item type in the current selection
		/// Update the combo box to the proper primary and secondary types.
		/// </summary>
		private void OnTransferCurrentSelectionTypeAsNewElementType(object sender, EventArgs e)
		{
			var aSelectedElement = SelectionHelper.SelectedElement;
			if (aSelectedElement == null)
			{
				return;
			}

			m_NewModelingItemType = ModelingItemType2.FromElement(aSelectedElement);
			RefreshCurrentItemType(m_NewModelingItemType, tbNewDetailedTypeName);
			m_NewModelingItemType.SetStereotypeComboBoxIndex(cmbNewFriendlyItemType, -1);
		}

		/// <summary>
		///  Update the combo box to the proper primary and secondary types.
		/// </summary>
		private void OnSwitchCurrentAndNewElementTypes(object sender, EventArgs e)
		{
			if (m_CurrentModelingItemType == null || m_NewModelingItemType == null)
			{
				return;
			}
 
			var aDummy = m_CurrentModelingItemType;

			m_CurrentModelingItemType = m_NewModelingItemType;
			m_NewModelingItemType = aDummy;

			RefreshCurrentItemType(m_CurrentModelingItemType, tbCurrentDetailedTypeName, false);
			RefreshCurrentItemType(m_NewModelingItemType, tbNewDetailedTypeName);

			m_CurrentModelingItemType.SetStereotypeComboBoxIndex(cmbCurrentFriendlyItemType, -1);
			m_NewModelingItemType.SetStereotypeComboBoxIndex(cmbNewFriendlyItemType, -1);
		}

		/// <summary>
		/// Refresh the detailed UI and the button states based on the currently selected element type.
		/// </summary>
		/// <param name="modelingItemType">The type of the element</param>
		/// <param name="tbCurrentOrNewDetailedTypeName">The control that display the detailed type of the element</param>
		private void RefreshCurrentItemType(ModelingItemType modelingItemType, TextBox tbCurrentOrNewDetailedTypeName, bool bRefreshUI = true)
		{
			if (modelingItemType == null)
			{
				return;
			}

			tbCurrentOrNewDetailedTypeName.Text = modelingItemType.TypeAndFQStereotypeAsCombinedString;

			if (bRefreshUI)
			{
				UpdateSwapState();
			}
		}

		/// <summary>
		/// Turn this on if the user tries to turn on the full hierarchy.
		/// </summary>
		private void OnAttemptingToSelectFullHierarchy(object sender, EventArgs e)
		{
			if (!cbFullHierarchy.Checked)
			{
				return;
			}

			rbScope_SelectedElements.Checked = true;
			OnSelectionUpdated();
		}


		/// <summary>
		/// Preview the type change operation
		/// </summary>
		private void OnPreviewChanges(object sender, EventArgs e)
		{
			PerformScope(TypeChangeMode.Preview);
		}


		/// <summary>
		/// Perform the actual type change operation
		/// </summary>
		private void OnChangeType(object sender, EventArgs e)
		{
			PerformScope(TypeChangeMode.ChangeType);
		}


		private void PerformScope(TypeChangeMode previewOrChangeType)
		{
			if (m_NewModelingItemType == null && previewOrChangeType == TypeChangeMode.ChangeType)
			{
				return;
			}

			if (cbIncudeConfigurationItems.Checked)
			{
				if (!ConfirmationDialog.Ask("Are you sure you want to change the type of CONFIGURATION ELEMENTS in your selection (if any) ?", "Change type of selected elements"))
				{
					return;
				}
			}

			// Query Model for selection of element GUID
			var elementsToChange = ComputeElementsToChange(cbFullHierarchy.Checked, cbIncudeConfigurationItems.Checked);
			if (elementsToChange == null || elementsToChange.Count == 0)
			{
				return;
			}

			// Change the type of the elements
			if (previewOrChangeType == TypeChangeMode.ChangeType)
			{
				if (cbAskConfirmation.Checked)
				{
					if (!ConfirmationDialog.Ask("Change type of " + elementsToChange.Count.ToString() + " elements\r\n  from " + tbCurrentDetailedTypeName.Text + "\r\n  to " + tbNewDetailedTypeName.Text + " ?", "Change type of selected elements"))
					{
						return;
					}
				}

				lbStatus.Text = "Changing selected elements type...";

				// Then actually change the type
				var uniquePackageIDs = new HashSet<int>();
				EA.Element firstElement = null;
				foreach (EA.Element currentElement in elementsToChange)
				{
					if (firstElement == null) 
						firstElement = currentElement;

					if (ElementChangeService.ChangeElementType(RepositoryHolder.Connection.ElementRepository, currentElement, m_NewModelingItemType, cbKeepCurrentElementProperties.Checked))
					{
						uniquePackageIDs.Add(currentElement.PackageID);
					}
					else
					{
						MessageHelper.ShowError("Could not change type of element '" + currentElement.Name + "'", false);
						break;
					}
				}
				EA.Element singleElement = elementsToChange.Count == 1 ? firstElement : null;

				// Update configuration artifacts so they reflect the choice
				var stereotypeNames = new StereotypeNames(m_NewModelingItemType.ItemFQStereotype); 
				FilterApplier.ApplyFilter(stereotypeNames.Names, true, false, true, true, singleElement);

				// Reload repository to refresh element and browser iewindows.
				foreach (int iPackID in uniquePackageIDs)
				{
					RepositoryHolder.Connection.ElementRepository.ReloadPackage(iPackID);
				}

				RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
				DiagramElementLoader.Reload();
			}
			else if (previewOrChangeType == TypeChangeMode.Preview)
			{
				string sElements = "";
				bool bFirst = true;
				foreach(EA.Element elt in elementsToChange)
				{
					if (!bFirst)
					{
						sElements += "\r\n";
					}


					sElements += elt.Name;
					bFirst = false;
				}

				if (!string.IsNullOrEmpty(sElements))
				{
					OutputPaths.WriteOutputFile("Preview_Elements_Names.csv", sElements, false, true);
				}
			}

			OnSelectionUpdated();
		}

		/// <summary>
		/// If transition is not supported in license, prompt user for alternative
		/// </summary>
		private void UpdatePromptAndButtonBasedOnUserLicence()
		{
			bool bCanChange = false;
			FeatureAccessPolicy accessPolicy;

			bCanChange = LicenseManager.CanChangeModelingItemType(m_CurrentModelingItemType, m_NewModelingItemType, out accessPolicy);
			
			// Cannot perform so block...
			lbNeedLicenceToChangeToThisType.Visible = (bCanChange == false) && (accessPolicy == FeatureAccessPolicy.LicenseRequired);

			if (bCanChange == false)
			{
				btChangeType.Enabled = false;
			}
		}


		/// <summary>
		/// Compute a list of element that the user is interested in.
		/// </summary>
		/// <param name="bFullPackageHierarchy">Full details (all packages if packages in selections)</param>
		private List<EA.Element> ComputeElementsToChange(bool bFullPackageHierarchy, bool bIncudeConfigurationItems)
		{
			if (m_CurrentModelingItemType == null)
			{
				return null;
			}

			MessageHelper.SetWaitCursor(true);

			// Assemble a list of initial selection
			EA.Collection aCollection = null;
			if (rbScope_SelectedElements.Checked)
			{
				aCollection = SelectionHelper.GetElementCollection(m_CurrentModelingItemType, bFullPackageHierarchy);
			}
			else if (rbScope_Repository.Checked)
			{
				aCollection = ElementQueries.GetAllElementsOfType(m_CurrentModelingItemType);
			}
			else if (rbScope_ActiveDiagram.Checked)
			{
				var currentDiagram = RepositoryHolder.Connection.ElementRepository.GetCurrentDiagram();
				if (currentDiagram != null)
				{
					aCollection = DiagramElementLoader.GetDiagramElementsOfType(currentDiagram, m_CurrentModelingItemType);
				}
			}

			MessageHelper.SetWaitCursor(false);

			if (aCollection == null)
			{
				return null;
			}

			// Only Computer RepositoryModelMerge.ConfigurationPackage package membership if needing to exclude from list.
			if (!bIncudeConfigurationItems && m_ConfiguratioElementPackageIDs == null)
			{
				bool bAbort;
				m_ConfiguratioElementPackageIDs = ConfigurationItems.GetConfigurationPackageIDs(out bAbort);
				if (bAbort)
				{
					return null;
				}
			}

			bool bSomeLocked = false;
			List<EA.Element> elementsToChange = new List<EA.Element>();

			// Go thru the list
			MessageHelper.SetWaitCursor(true);
			foreach (EA.Element currentElement in aCollection)
			{
				// Filter out configuration items?
				if (bIncudeConfigurationItems || (m_ConfiguratioElementPackageIDs != null && !m_ConfiguratioElementPackageIDs.Contains(currentElement.PackageID)))
				{
					if (!ElementChangeService.IsElementEditable(currentElement))
					{
						bSomeLocked = true;
						break;
					}

					elementsToChange.Add(currentElement);
				}
			}
			MessageHelper.SetWaitCursor(false);

			// Any elements locked by others, then disallow change completely since the operation is global
			if (bSomeLocked)
			{
				MessageHelper.ShowError("Operation Cancelled\r\nSOME ELEMENTS THAT YOU SELECTED ARE LOCKED AND CANNOT BE CHANGED!", false);
				return null;
			}

			return elementsToChange;
		}


		/// <summary>
		/// Generates the CSV file listing available element types.
		/// </summary>
		private void OnGenerateStereotypeSheet(object sender, EventArgs e)
		{
			string sList = ConnectorTypeMap.GetStereotypeListAsCsv();
			if (!string.IsNullOrEmpty(sList))
			{
				// We save the file as csv so excel can easily be used
				OutputPaths.WriteOutputFile("NORVIMEX_" + ModelingItemType.ModelingCategory.Element.ToString() + "_Types.csv", sList, false, true);
			}
		}


		/// <summary>
		/// Show the help topic of this dialog
		/// </summary>
		private void OnHelpButtonClicked(object sender, EventArgs e)
		{
			GuidanceTopicMap.HelpLauncher.IsTopicAvailable(GuidanceTopicMap.ChangeElementTypeTopic);
		}


		/// <summary>
		/// The close button
		/// </summary>
		private void OnCloseDialog(object sender, EventArgs e)
		{
			Close();
		}
		#endregion delegates on User Actions

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeElementTypeForm));
			this.btUseSelectedAsCurrentElementType = new System.Windows.Forms.Button();
			this.gbCurrentItemType = new System.Windows.Forms.GroupBox();
			this.cmbCurrentFriendlyItemType = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbCurrentDetailedTypeName = new System.Windows.Forms.TextBox();
			this.btChangeType = new System.Windows.Forms.Button();
			this.gbNewItemType = new System.Windows.Forms.GroupBox();
			this.lbNeedLicenceToChangeToThisType = new System.Windows.Forms.Label();
			this.cmbNewFriendlyItemType = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tbNewDetailedTypeName = new System.Windows.Forms.TextBox();
			this.btUseSelectedAsNewElementType = new System.Windows.Forms.Button();
			this.btClose = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.btSwap = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btPreview = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cbIncudeConfigurationItems = new System.Windows.Forms.CheckBox();
			this.lbStatus = new System.Windows.Forms.Label();
			this.cbAskConfirmation = new System.Windows.Forms.CheckBox();
			this.lbTitleForAdministratorsOnly = new System.Windows.Forms.Label();
			this.rbScope_Repository = new System.Windows.Forms.RadioButton();
			this.cbFullHierarchy = new System.Windows.Forms.CheckBox();
			this.rbScope_SelectedElements = new System.Windows.Forms.RadioButton();
			this.rbScope_ActiveDiagram = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbKeepCurrentElementProperties = new System.Windows.Forms.CheckBox();
			this.lbPrompt = new System.Windows.Forms.Label();
			this.btListOfElementStereotypes = new System.Windows.Forms.Button();
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.gbCurrentItemType.SuspendLayout();
			this.gbNewItemType.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btUseSelectedAsCurrentElementType
			// 
			this.btUseSelectedAsCurrentElementType.Location = new System.Drawing.Point(16, 162);
			this.btUseSelectedAsCurrentElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btUseSelectedAsCurrentElementType.Name = "btUseSelectedAsCurrentElementType";
			this.btUseSelectedAsCurrentElementType.Size = new System.Drawing.Size(417, 50);
			this.btUseSelectedAsCurrentElementType.TabIndex = 10;
			this.btUseSelectedAsCurrentElementType.Text = "Use Type of Selected Element";
			this.btUseSelectedAsCurrentElementType.UseVisualStyleBackColor = true;
			this.btUseSelectedAsCurrentElementType.Click += new System.EventHandler(this.OnTransferCurrentSelectionTypeAsCurrentElementType);
			// 
			// gbCurrentItemType
			// 
			this.gbCurrentItemType.BackColor = System.Drawing.Color.AntiqueWhite;
			this.gbCurrentItemType.Controls.Add(this.cmbCurrentFriendlyItemType);
			this.gbCurrentItemType.Controls.Add(this.label2);
			this.gbCurrentItemType.Controls.Add(this.tbCurrentDetailedTypeName);
			this.gbCurrentItemType.Controls.Add(this.btUseSelectedAsCurrentElementType);
			this.gbCurrentItemType.Location = new System.Drawing.Point(18, 18);
			this.gbCurrentItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.gbCurrentItemType.Name = "gbCurrentItemType";
			this.gbCurrentItemType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.gbCurrentItemType.Size = new System.Drawing.Size(450, 232);
			this.gbCurrentItemType.TabIndex = 1;
			this.gbCurrentItemType.TabStop = false;
			this.gbCurrentItemType.Text = "Current Element Type";
			this.toolTips.SetToolTip(this.gbCurrentItemType, "Only elements of this type will be assigned a new type");
			// 
			// cmbCurrentFriendlyItemType
			// 
			this.cmbCurrentFriendlyItemType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCurrentFriendlyItemType.FormattingEnabled = true;
			this.cmbCurrentFriendlyItemType.Location = new System.Drawing.Point(16, 36);
			this.cmbCurrentFriendlyItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cmbCurrentFriendlyItemType.Name = "cmbCurrentFriendlyItemType";
			this.cmbCurrentFriendlyItemType.Size = new System.Drawing.Size(417, 28);
			this.cmbCurrentFriendlyItemType.TabIndex = 31;
			this.cmbCurrentFriendlyItemType.SelectedValueChanged += new System.EventHandler(this.OnCurrentElementTypeChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 84);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(163, 20);
			this.label2.TabIndex = 3;
			this.label2.Text = "Current Detailed Type";
			// 
			// tbCurrentDetailedTypeName
			// 
			this.tbCurrentDetailedTypeName.BackColor = System.Drawing.Color.FloralWhite;
			this.tbCurrentDetailedTypeName.Enabled = false;
			this.tbCurrentDetailedTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbCurrentDetailedTypeName.ForeColor = System.Drawing.Color.Black;
			this.tbCurrentDetailedTypeName.Location = new System.Drawing.Point(16, 108);
			this.tbCurrentDetailedTypeName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tbCurrentDetailedTypeName.Name = "tbCurrentDetailedTypeName";
			this.tbCurrentDetailedTypeName.Size = new System.Drawing.Size(417, 23);
			this.tbCurrentDetailedTypeName.TabIndex = 2;
			// 
			// btChangeType
			// 
			this.btChangeType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btChangeType.Location = new System.Drawing.Point(812, 166);
			this.btChangeType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btChangeType.Name = "btChangeType";
			this.btChangeType.Size = new System.Drawing.Size(153, 44);
			this.btChangeType.TabIndex = 24;
			this.btChangeType.Text = "Change Type";
			this.toolTips.SetToolTip(this.btChangeType, "Update elements according to your search criteria and constraints");
			this.btChangeType.UseVisualStyleBackColor = true;
			this.btChangeType.Click += new System.EventHandler(this.OnChangeType);
			// 
			// gbNewItemType
			// 
			this.gbNewItemType.BackColor = System.Drawing.Color.FromArgb(180, 192, 180);
			this.gbNewItemType.Controls.Add(this.lbNeedLicenceToChangeToThisType);
			this.gbNewItemType.Controls.Add(this.cmbNewFriendlyItemType);
			this.gbNewItemType.Controls.Add(this.label5);
			this.gbNewItemType.Controls.Add(this.tbNewDetailedTypeName);
			this.gbNewItemType.Controls.Add(this.btUseSelectedAsNewElementType);
			this.gbNewItemType.Location = new System.Drawing.Point(550, 18);
			this.gbNewItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.gbNewItemType.Name = "gbNewItemType";
			this.gbNewItemType.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.gbNewItemType.Size = new System.Drawing.Size(450, 232);
			this.gbNewItemType.TabIndex = 4;
			this.gbNewItemType.TabStop = false;
			this.gbNewItemType.Text = "New Element Type";
			this.toolTips.SetToolTip(this.gbNewItemType, "Selected elements will be assigned this new type");
			// 
			// lbNeedLicenceToChangeToThisType
			// 
			this.lbNeedLicenceToChangeToThisType.AutoSize = true;
			this.lbNeedLicenceToChangeToThisType.ForeColor = System.Drawing.Color.Red;
			this.lbNeedLicenceToChangeToThisType.Location = new System.Drawing.Point(34, 138);
			this.lbNeedLicenceToChangeToThisType.Name = "lbNeedLicenceToChangeToThisType";
			this.lbNeedLicenceToChangeToThisType.Size = new System.Drawing.Size(365, 20);
			this.lbNeedLicenceToChangeToThisType.TabIndex = 89;
			this.lbNeedLicenceToChangeToThisType.Text = "A license is required to perform this type of change";
			// 
			// cmbNewFriendlyItemType
			// 
			this.cmbNewFriendlyItemType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbNewFriendlyItemType.FormattingEnabled = true;
			this.cmbNewFriendlyItemType.Location = new System.Drawing.Point(16, 36);
			this.cmbNewFriendlyItemType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cmbNewFriendlyItemType.Name = "cmbNewFriendlyItemType";
			this.cmbNewFriendlyItemType.Size = new System.Drawing.Size(417, 28);
			this.cmbNewFriendlyItemType.TabIndex = 32;
			this.cmbNewFriendlyItemType.SelectedValueChanged += new System.EventHandler(this.OnNewElementTypeChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(16, 84);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(141, 20);
			this.label5.TabIndex = 3;
			this.label5.Text = "New Detailed Type";
			// 
			// tbNewDetailedTypeName
			// 
			this.tbNewDetailedTypeName.BackColor = System.Drawing.Color.Honeydew;
			this.tbNewDetailedTypeName.Enabled = false;
			this.tbNewDetailedTypeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbNewDetailedTypeName.ForeColor = System.Drawing.Color.Black;
			this.tbNewDetailedTypeName.Location = new System.Drawing.Point(16, 108);
			this.tbNewDetailedTypeName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tbNewDetailedTypeName.Name = "tbNewDetailedTypeName";
			this.tbNewDetailedTypeName.Size = new System.Drawing.Size(417, 23);
			this.tbNewDetailedTypeName.TabIndex = 2;
			// 
			// btUseSelectedAsNewElementType
			// 
			this.btUseSelectedAsNewElementType.Location = new System.Drawing.Point(16, 162);
			this.btUseSelectedAsNewElementType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btUseSelectedAsNewElementType.Name = "btUseSelectedAsNewElementType";
			this.btUseSelectedAsNewElementType.Size = new System.Drawing.Size(417, 50);
			this.btUseSelectedAsNewElementType.TabIndex = 30;
			this.btUseSelectedAsNewElementType.Text = "Use Type of Selected Element";
			this.btUseSelectedAsNewElementType.UseVisualStyleBackColor = true;
			this.btUseSelectedAsNewElementType.Click += new System.EventHandler(this.OnTransferCurrentSelectionTypeAsNewElementType);
			// 
			// btClose
			// 
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btClose.Location = new System.Drawing.Point(1047, 525);
			this.btClose.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(98, 50);
			this.btClose.TabIndex = 60;
			this.btClose.Text = "Close";
			this.btClose.UseVisualStyleBackColor = true;
			this.btClose.Click += new System.EventHandler(this.OnCloseDialog);
			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(1047, 451);
			this.btHelp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(98, 50);
			this.btHelp.TabIndex = 50;
			this.btHelp.Text = "Help";
			this.btHelp.UseVisualStyleBackColor = true;
			this.btHelp.Click += new System.EventHandler(this.OnHelpButtonClicked);
			// 
			// btSwap
			// 
			this.btSwap.Enabled = false;
			this.btSwap.Location = new System.Drawing.Point(478, 18);
			this.btSwap.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btSwap.Name = "btSwap";
			this.btSwap.Size = new System.Drawing.Size(64, 32);
			this.btSwap.TabIndex = 45;
			this.btSwap.Text = "Swap";
			this.btSwap.UseVisualStyleBackColor = true;
			this.btSwap.Click += new System.EventHandler(this.OnSwitchCurrentAndNewElementTypes);
			// 
			// groupBox3
			// 
			this.groupBox3.BackColor = System.Drawing.Color.AntiqueWhite;
			this.groupBox3.Controls.Add(this.btPreview);
			this.groupBox3.Controls.Add(this.panel2);
			this.groupBox3.Controls.Add(this.lbStatus);
			this.groupBox3.Controls.Add(this.cbAskConfirmation);
			this.groupBox3.Controls.Add(this.lbTitleForAdministratorsOnly);
			this.groupBox3.Controls.Add(this.rbScope_Repository);
			this.groupBox3.Controls.Add(this.cbFullHierarchy);
			this.groupBox3.Controls.Add(this.rbScope_SelectedElements);
			this.groupBox3.Controls.Add(this.btChangeType);
			this.groupBox3.Controls.Add(this.rbScope_ActiveDiagram);
			this.groupBox3.Location = new System.Drawing.Point(18, 318);
			this.groupBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox3.Size = new System.Drawing.Size(982, 228);
			this.groupBox3.TabIndex = 22;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Scope: Where to search for elements with type matching Current Type?";
			// 
			// btPreview
			// 
			this.btPreview.Location = new System.Drawing.Point(691, 134);
			this.btPreview.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btPreview.Name = "btPreview";
			this.btPreview.Size = new System.Drawing.Size(98, 76);
			this.btPreview.TabIndex = 181;
			this.btPreview.Text = "Preview Changes";
			this.toolTips.SetToolTip(this.btPreview, "Click to check locks and see a preview of the changes");
			this.btPreview.UseVisualStyleBackColor = true;
			this.btPreview.Click += new System.EventHandler(this.OnPreviewChanges);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.WhiteSmoke;
			this.panel2.Controls.Add(this.cbIncudeConfigurationItems);
			this.panel2.Location = new System.Drawing.Point(292, 150);
			this.panel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(286, 60);
			this.panel2.TabIndex = 32;
			// 
			// cbIncudeConfigurationItems
			// 
			this.cbIncudeConfigurationItems.AutoSize = true;
			this.cbIncudeConfigurationItems.ForeColor = System.Drawing.Color.DarkRed;
			this.cbIncudeConfigurationItems.Location = new System.Drawing.Point(13, 22);
			this.cbIncudeConfigurationItems.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.cbIncudeConfigurationItems.Name = "cbIncudeConfigurationItems";
			this.cbIncudeConfigurationItems.Size = new System.Drawing.Size(257, 24);
			this.cbIncudeConfigurationItems.TabIndex = 31;
			this.cbIncudeConfigurationItems.Text = "Include Configuration Elements";
			this.toolTips.SetToolTip(this.cbIncudeConfigurationItems, "Include elements from the configuration package in your search");
			this.cbIncudeConfigurationItems.UseVisualStyleBackColor = true;
			// 
			// lbStatus
			// 
			this.lbStatus.AutoSize = true;
			this.lbStatus.Location = new System.Drawing.Point(328, 166);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(13, 20);
			this.lbStatus.TabIndex = 30;
			this.lbStatus.Text = " ";
			// 
			// cbAskConfirmation
			// 
			this.cbAskConfirmation.AutoSize = true;
			this.cbAskConfirmation.Checked = true;
			this.cbAskConfirmation.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAskConfirmation.Location = new System.Drawing.Point(812, 134);
			this.cbAskConfirmation.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cbAskConfirmation.Name = "cbAskConfirmation";
			this.cbAskConfirmation.Size = new System.Drawing.Size(153, 24);
			this.cbAskConfirmation.TabIndex = 29;
			this.cbAskConfirmation.Text = "Ask confirmation";
			this.cbAskConfirmation.UseVisualStyleBackColor = true;
			// 
			// lbTitleForAdministratorsOnly
			// 
			this.lbTitleForAdministratorsOnly.AutoSize = true;
			this.lbTitleForAdministratorsOnly.Enabled = false;
			this.lbTitleForAdministratorsOnly.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbTitleForAdministratorsOnly.ForeColor = System.Drawing.Color.DarkRed;
			this.lbTitleForAdministratorsOnly.Location = new System.Drawing.Point(16, 138);
			this.lbTitleForAdministratorsOnly.Name = "lbTitleForAdministratorsOnly";
			this.lbTitleForAdministratorsOnly.Size = new System.Drawing.Size(194, 20);
			this.lbTitleForAdministratorsOnly.TabIndex = 28;
			this.lbTitleForAdministratorsOnly.Text = "For Administrators only";
			// 
			// rbScope_Repository
			// 
			this.rbScope_Repository.AutoSize = true;
			this.rbScope_Repository.Enabled = false;
			this.rbScope_Repository.ForeColor = System.Drawing.Color.DarkRed;
			this.rbScope_Repository.Location = new System.Drawing.Point(20, 171);
			this.rbScope_Repository.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.rbScope_Repository.Name = "rbScope_Repository";
			this.rbScope_Repository.Size = new System.Drawing.Size(209, 24);
			this.rbScope_Repository.TabIndex = 0;
			this.rbScope_Repository.Text = "All elements in repository";
			this.toolTips.SetToolTip(this.rbScope_Repository, "Update all elements in the repository adhering to the given selection criteria");
			this.rbScope_Repository.UseVisualStyleBackColor = true;
			this.rbScope_Repository.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnScopeClicked);
			// 
			// cbFullHierarchy
			// 
			this.cbFullHierarchy.AutoSize = true;
			this.cbFullHierarchy.Location = new System.Drawing.Point(305, 42);
			this.cbFullHierarchy.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.cbFullHierarchy.Name = "cbFullHierarchy";
			this.cbFullHierarchy.Size = new System.Drawing.Size(197, 24);
			this.cbFullHierarchy.TabIndex = 26;
			this.cbFullHierarchy.Text = "Full Package Hierarchy";
			this.cbFullHierarchy.UseVisualStyleBackColor = true;
			this.cbFullHierarchy.CheckedChanged += new System.EventHandler(this.OnAttemptingToSelectFullHierarchy);
			// 
			// rbScope_SelectedElements
			// 
			this.rbScope_SelectedElements.AutoSize = true;
			this.rbScope_SelectedElements.Checked = true;
			this.rbScope_SelectedElements.Location = new System.Drawing.Point(20, 40);
			this.rbScope_SelectedElements.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.rbScope_SelectedElements.Name = "rbScope_SelectedElements";
			this.rbScope_SelectedElements.Size = new System.Drawing.Size(257, 24);
			this.rbScope_SelectedElements.TabIndex = 2;
			this.rbScope_SelectedElements.TabStop = true;
			this.rbScope_SelectedElements.Text = "Selected elements or packages";
			this.toolTips.SetToolTip(this.rbScope_SelectedElements, "Update only the selected elements, or the elements in the selected packages, if some are selected");
			this.rbScope_SelectedElements.UseVisualStyleBackColor = true;
			this.rbScope_SelectedElements.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnScopeClicked);
			// 
			// rbScope_ActiveDiagram
			// 
			this.rbScope_ActiveDiagram.AutoSize = true;
			this.rbScope_ActiveDiagram.Location = new System.Drawing.Point(20, 84);
			this.rbScope_ActiveDiagram.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.rbScope_ActiveDiagram.Name = "rbScope_ActiveDiagram";
			this.rbScope_ActiveDiagram.Size = new System.Drawing.Size(229, 24);
			this.rbScope_ActiveDiagram.TabIndex = 1;
			this.rbScope_ActiveDiagram.Text = "Elements on active diagram";
			this.toolTips.SetToolTip(this.rbScope_ActiveDiagram, "Update the elements or packaged elements exclusively in the active diagram, if any");
			this.rbScope_ActiveDiagram.UseVisualStyleBackColor = true;
			this.rbScope_ActiveDiagram.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnScopeClicked);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FloralWhite;
			this.panel1.Controls.Add(this.cbKeepCurrentElementProperties);
			this.panel1.Controls.Add(this.lbPrompt);
			this.panel1.Controls.Add(this.gbNewItemType);
			this.panel1.Controls.Add(this.groupBox3);
			this.panel1.Controls.Add(this.btSwap);
			this.panel1.Controls.Add(this.gbCurrentItemType);
			this.panel1.Location = new System.Drawing.Point(12, 12);
			this.panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1018, 563);
			this.panel1.TabIndex = 62;
			// 
			// cbKeepCurrentElementProperties
			// 
			this.cbKeepCurrentElementProperties.AutoSize = true;
			this.cbKeepCurrentElementProperties.Checked = true;
			this.cbKeepCurrentElementProperties.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbKeepCurrentElementProperties.Location = new System.Drawing.Point(658, 276);
			this.cbKeepCurrentElementProperties.Name = "cbKeepCurrentElementProperties";
			this.cbKeepCurrentElementProperties.Size = new System.Drawing.Size(342, 24);
			this.cbKeepCurrentElementProperties.TabIndex = 182;
			this.cbKeepCurrentElementProperties.Text = "Keep current element properties and values";
			this.toolTips.SetToolTip(this.cbKeepCurrentElementProperties, "Retain all properties and values, even if they are not applicable to the new element type");
			this.cbKeepCurrentElementProperties.UseVisualStyleBackColor = true;
			// 
			// lbPrompt
			// 
			this.lbPrompt.AutoSize = true;
			this.lbPrompt.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lbPrompt.Location = new System.Drawing.Point(24, 276);
			this.lbPrompt.MinimumSize = new System.Drawing.Size(477, 20);
			this.lbPrompt.Name = "lbPrompt";
			this.lbPrompt.Size = new System.Drawing.Size(477, 20);
			this.lbPrompt.TabIndex = 88;
			this.lbPrompt.Text = "-";
			this.lbPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btListOfElementStereotypes
			// 
			this.btListOfElementStereotypes.Location = new System.Drawing.Point(1047, 12);
			this.btListOfElementStereotypes.Name = "btListOfElementStereotypes";
			this.btListOfElementStereotypes.Size = new System.Drawing.Size(98, 110);
			this.btListOfElementStereotypes.TabIndex = 64;
			this.btListOfElementStereotypes.Text = "Generate List Of Element Types";
			this.toolTips.SetToolTip(this.btListOfElementStereotypes, "Show available element types for the current modeling language");
			this.btListOfElementStereotypes.UseVisualStyleBackColor = true;
			this.btListOfElementStereotypes.Click += new System.EventHandler(this.OnGenerateStereotypeSheet);
			// 
			// ChangeElementTypeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1156, 587);
			this.Controls.Add(this.btListOfElementStereotypes);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btClose);
			this.Controls.Add(this.btHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.Name = "ChangeElementTypeForm";
			this.Text = "Change Element Type";
			this.TopMost = true;
			this.gbCurrentItemType.ResumeLayout(false);
			this.gbCurrentItemType.PerformLayout();
			this.gbNewItemType.ResumeLayout(false);
			this.gbNewItemType.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code
	}
}
