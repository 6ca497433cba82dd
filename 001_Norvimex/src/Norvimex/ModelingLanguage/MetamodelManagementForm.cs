/*
 * Runs the modal dialog for choosing which metamodel is active and which kind of custom metamodel
 * the repository keeps, and for editing, upgrading, committing and exporting them. ShowIfNotOpen
 * loads startup settings and reloads the project if asked. It then builds one form, marks it
 * read-only when metamodel changes are disabled, and calls RefreshView before showing it.
 * RefreshView copies the state of the startup service and the metamodel manager into the controls.
 * The radio-button handlers ask for confirmation, run the change and, for the active metamodel,
 * refresh again, while two flags stop them from reacting to check changes made by code rather than
 * by the user.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.DiagramMaintenance;
using Configuration;
using GuidanceTopics;
using Norvimex.Utilities;
using NorvimexFeatures;
using QuickLinksExport;
using Utilities;
using PackageLocator = Norvimex.Utilities.PackageLocator;

namespace Norvimex.ModelingLanguage
{
    // This dialog box is used to manage the metamodel - load, save and manually edit
    public partial class MetamodelManagementForm : Form
    {
        /// <summary>
        /// Appended after an introductory sentence in the commit message shown for the Files
        /// source, so it begins with blank lines that separate the numbered steps from that
        /// sentence.
        /// </summary>
        internal const string CommitInstructions = "\r\n\r\n1. Use the Customization Workbench to generate the connectors definitions into Production" +
                                                   "\r\n\r\n2. Close and restart the present Enterprise Architect application";

        /// <summary>
        /// Assigned each form that ShowIfNotOpen creates, just before it is refreshed and shown.
        /// </summary>
        private static MetamodelManagementForm s_shownInstance;

        /// <summary>
        /// True while RefreshView sets control states; every CheckedChanged handler ignores events
        /// raised meanwhile, so loading the view never triggers confirmations or commands.
        /// </summary>
        private bool _refreshing_control = false;
        /// <summary>
        /// True while a handler shows its confirmation or reverts the radio buttons after a
        /// refusal; reverting checks the partner button, and this flag keeps that button's handler
        /// from asking again.
        /// </summary>
        private bool _inactivate_control_events = false;
        /// <summary>
        /// Copied from the disabled-feature check before the first RefreshView; when true,
        /// RefreshView disables both group boxes, which leaves Help and Close usable because they
        /// sit directly on the form.
        /// </summary>
        private bool _isReadOnly = false;

        /// <summary>
        /// Returns false without showing anything if settings cannot be loaded or a form of this
        /// type is already open; otherwise shows the dialog and returns true once it has been
        /// closed.
        /// </summary>
        internal static bool ShowIfNotOpen()
        {
            bool reload_requested;
            bool new_metamodel_activation_requested;

            if (!PackageLocator.StartupService.TryLoadSettings(out reload_requested, out new_metamodel_activation_requested))
                return false;

            // Either request reloads the project before the metamodel, so the metamodel is read
            // from the reloaded project.
            if (reload_requested || new_metamodel_activation_requested)
            {
                RepositoryHolder.Connection.ElementRepository.GetProjectInterface().ReloadProject();
                PackageLocator.StartupService.ReloadMetamodel();
            }

            bool metamodel_editing_is_disabled = PackageLocator.StartupService.IsFeatureDisabled("Metamodel changes are disabled");

            // OpenForms is looked up by form Name, and the designer sets Name to the class name,
            // so this finds an instance that is already open.
            if (Application.OpenForms[typeof(MetamodelManagementForm).Name] == null)
            {
                s_shownInstance = new MetamodelManagementForm();
                // Set before RefreshView so that the very first refresh already applies the
                // read-only state.
                s_shownInstance._isReadOnly = metamodel_editing_is_disabled;
                s_shownInstance.RefreshView();
                // ShowDialog blocks until the user closes the form, so true is returned only
                // afterwards.
                s_shownInstance.ShowDialog();
                return true;
            }
            else
                return false;
        }

        public MetamodelManagementForm()
        {
            InitializeComponent();
        }

        private void SetRefreshing(bool refreshing = true)
        {
            _refreshing_control = refreshing;
        }
        /// <summary>
        /// Called when the form opens and again after each activation or upgrade, so the controls
        /// always resync from the services rather than from their own previous state.
        /// </summary>
        internal void RefreshView()
        {
            SetRefreshing(true);

            string active_metamodel_version;

            EA.Package curr_metamodel_package;
            EA.Package next_metamodel_package;

            // The MDG source decides the top radio buttons: with Files or Repository only the
            // custom metamodel can be active, so the standard choice is disabled; with AddIn the
            // manager's current mode picks the button.
            switch (PackageLocator.StartupService.LoadMdgFrom)
            {
                case EnumLoadMdgFrom.Files:
                    lbLoadMdgFromValue.Text = "Files";
                    rbStandardMetamodel.Checked = false;
                    rbCustomMetamodel.Checked = true;
                    rbStandardMetamodel.Enabled = false;
                    break;
                case EnumLoadMdgFrom.AddIn:
                    lbLoadMdgFromValue.Text = "AddIn";
                    switch (MetamodelManager.Instance.CurrentMode)
                    {
                        case MetamodelKind.Standard:
                            rbStandardMetamodel.Checked = true;
                            rbCustomMetamodel.Checked = false;
                            // Committing is disabled while the standard metamodel is active from
                            // the add-in; the Customized case leaves the button as it was.
                            btCommitLastMetamodelChanges.Enabled = false;
                            break;
                        case MetamodelKind.Customized:
                            rbStandardMetamodel.Checked = false;
                            rbCustomMetamodel.Checked = true;
                            break;
                    }
                    break;
                case EnumLoadMdgFrom.Repository:
                default:
                    lbLoadMdgFromValue.Text = "Repository";
                    rbStandardMetamodel.Checked = false;
                    rbCustomMetamodel.Checked = true;
                    rbStandardMetamodel.Enabled = false;
                    btCommitLastMetamodelChanges.Enabled = true;
                    break;
            }

            // Reloaded before the customization kind, build number and package names are read
            // below, so these reflect the current repository.
            PackageLocator.StartupService.ReloadMetamodel();

            switch (MetamodelManager.Instance.PackageCustomization)
            {
                case MetamodelSource.CustomizedStandard:
                    rbCustomizedStandardMetamodel.Checked = true;
                    rbUserDefinedMetamodel.Checked = false;
                    btUpgradeOptions.Enabled = true;
                    break;
                case MetamodelSource.UserDefined:
                    rbCustomizedStandardMetamodel.Checked = false;
                    rbUserDefinedMetamodel.Checked = true;
                    btUpgradeOptions.Enabled = false;
                    break;
                // With no elements package defined, both buttons end up unchecked and the upgrade
                // button keeps its previous state.
                case MetamodelSource.UndefinedMetamodelELementsPackage:
                    rbCustomizedStandardMetamodel.Checked = false;
                    rbUserDefinedMetamodel.Checked = false;
                    break;
            }

            // Only the text color changes; the buttons stay clickable while the standard metamodel
            // is active.
            if (MetamodelManager.Instance.CurrentMode == MetamodelKind.Standard)
            {
                rbCustomizedStandardMetamodel.ForeColor = Color.Gray;
                rbUserDefinedMetamodel.ForeColor = Color.Gray;
            }
            else
            {
                rbCustomizedStandardMetamodel.ForeColor = Color.Black;
                rbUserDefinedMetamodel.ForeColor = Color.Black;
            }

            active_metamodel_version = "";
            // Installed build text is "None" during an ongoing import, which also disables editing
            // and diagram generation; otherwise it is the package build, or "Outdated" when that
            // is null or empty.
            if (MetamodelManager.Instance.IsImportOngoing())
            {
                btEditStandardMetamodel.Enabled = false;
                btGenerateCustomizationDocDiagram.Enabled = false;
                active_metamodel_version = "None";
            }
            else
            {
                btEditStandardMetamodel.Enabled = true;
                btGenerateCustomizationDocDiagram.Enabled = true;
                active_metamodel_version = MetamodelManager.Instance.PackageBuild;
                if (string.IsNullOrEmpty(active_metamodel_version))
                    active_metamodel_version = "Outdated";
            }

            txbInstalledStandardMetamodelVersion.Text = active_metamodel_version;
            txbNewStandardMetamodelVersion.Text = MetamodelManager.Instance.StandardVersionText;

            curr_metamodel_package = MetamodelManager.Instance.MetamodelElementsPackage;
            // A missing package shows an empty label rather than a name left over from an earlier
            // refresh.
            lbCustomizedStandardMetamodelElementsPackage.Text = curr_metamodel_package != null ? curr_metamodel_package.Name : "";

            next_metamodel_package = MetamodelManager.Instance.UserMetamodelPackage;
            lbUserDefinedMetamodelElementsPackage.Text = next_metamodel_package != null ? next_metamodel_package.Name : "";

            if (_isReadOnly)
            {
                grbActiveMetamodel.Enabled = false;
                grbCustomMetamodels.Enabled = false;
            }

            // Cleared last, so handlers react only to user clicks once every control has been set.
            SetRefreshing(false);
        }

        /// <summary>
        /// Acts only on a user-made check; unchecking events, refresh-time changes and reverts are
        /// all ignored. On refusal the custom button is rechecked, restoring the state from before
        /// the click.
        /// </summary>
        private void rbStandardMetamodel_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb_ctrl = sender as RadioButton;

            if (!_refreshing_control && !_inactivate_control_events && rb_ctrl != null && rb_ctrl.Checked)
            {
                _inactivate_control_events = true;
                if (ConfirmationDialog.Confirm("Are you sure you want to activate the standard metamodel?", "Activating the Standard Metamodel"))
                {
                    // Cleared before the command and RefreshView run; events raised inside
                    // RefreshView are still suppressed by its own refreshing flag.
                    _inactivate_control_events = false;

                    // Load new metamodel and activate
                    CommandRouter.Instance.Execute(NorvimexCommand.Configure_Metamodel_ActivateStandard, null);
                    RefreshView();
                }
                else
                {
                    rbStandardMetamodel.Checked = false;
                    rbCustomMetamodel.Checked = true;
                }
                _inactivate_control_events = false;
            }
        }

        /// <summary>
        /// Mirror of the standard handler: confirming activates the last customizations, and
        /// refusing rechecks the standard button.
        /// </summary>
        private void rbCustomMetamodel_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb_ctrl = sender as RadioButton;

            if (!_refreshing_control && !_inactivate_control_events && rb_ctrl != null && rb_ctrl.Checked)
            {
                _inactivate_control_events = true;
                if (ConfirmationDialog.Confirm("Are you sure you want to activate your custom metamodel?", "Activating a Custom Metamodel"))
                {
                    _inactivate_control_events = false;

                    // Load new metamodel and activate
                    CommandRouter.Instance.Execute(NorvimexCommand.Configure_Metamodel_ActivateLastCustomizations, null);
                    RefreshView();
                }
                else
                {
                    rbStandardMetamodel.Checked = true;
                    rbCustomMetamodel.Checked = false;
                }
                _inactivate_control_events = false;
            }
        }

        /// <summary>
        /// Changes only the customization mode and the upgrade button; unlike the active-metamodel
        /// handlers it does not call RefreshView, so the labels keep their current text.
        /// </summary>
        private void rbCustomizedStandardMetamodel_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb_ctrl = sender as RadioButton;

            if (!_refreshing_control && !_inactivate_control_events && rb_ctrl != null && rb_ctrl.Checked)
            {
                _inactivate_control_events = true;
                if (ConfirmationDialog.Confirm("Are you sure you want to use the standard metamodel as a basis for metamodel customizations?", "Custom Metamodel as Customized Standard Metamodel"))
                {
                    _inactivate_control_events = false;
                    MetamodelManager.Instance.SetCustomizationMode(MetamodelSource.CustomizedStandard);
                    btUpgradeOptions.Enabled = true;
                }
                else
                {
                    rbCustomizedStandardMetamodel.Checked = false;
                    rbUserDefinedMetamodel.Checked = true;
                }
                _inactivate_control_events = false;
            }
        }

        /// <summary>
        /// Same pattern for the user-defined choice; upgrading is disabled here, just as
        /// RefreshView disables it for UserDefined.
        /// </summary>
        private void rbUserDefinedMetamodel_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb_ctrl = sender as RadioButton;

            if (!_refreshing_control && !_inactivate_control_events && rb_ctrl != null && rb_ctrl.Checked)
            {
                _inactivate_control_events = true;
                if (ConfirmationDialog.Confirm("Are you sure you want to use the user-defined/home-made metamodel?", "Custom Metamodel as User-Defined Metamodel"))
                {
                    _inactivate_control_events = false;
                    btUpgradeOptions.Enabled = false;
                    MetamodelManager.Instance.SetCustomizationMode(MetamodelSource.UserDefined);
                }
                else
                {
                    rbCustomizedStandardMetamodel.Checked = true;
                    rbUserDefinedMetamodel.Checked = false;
                }
                _inactivate_control_events = false;
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so no question is asked when an upgrade is available.
        /// Example: not available and the user answers No, the view is refreshed and the method
        /// returns; not available and Yes, or available, the upgrade form opens.
        /// </summary>
        private void btUpgradeOptions_Click(object sender, EventArgs e)
        {
            if (!MetamodelManager.Instance.IsUpgradeAvailable() && // The new build is not newer
                !ConfirmationDialog.Confirm("The version number of the standard metamodel stored in the installed Norvimex software is not newer than the metamodel version found in the repository.\r\n\r\nDo you still want to replace the standard metamodel stored in the repository by the one stored in the installed Norvimex software?", "Metamodel Upgrade"))
            {
                RefreshView();
                return;
            }

            // Replace the standard metamodel stored in the repository by the one stored in the installed Norvimex software
            StandardMetamodelUpgradeForm.TryShowUpgradeForm(this);
            // Refreshed afterwards so the build number shown for the repository reflects whatever
            // the upgrade form did.
            RefreshView();
        }

        /// <summary>
        /// Clears the package cache and locates packages again, so the lookups below are made fresh
        /// rather than taken from earlier cached results.
        /// </summary>
        private void btEditStandardMetamodel_Click(object sender, EventArgs e)
        {
            PackageLocator.StartupService.ResetPackageCache();
            PackageLocator.StartupService.LocatePackages();

            EA.Package metamodel_package = PackageLocator.StartupService.CustomizedStandardMetamodelPackage;
            EA.Diagram metamodel_diagram = PackageLocator.StartupService.GetCustomizedStandardMetamodelDiagram(true);
            // With no existing diagram, one is created through the manager; any exception leaves
            // the diagram null, so only the package is shown.
            if (metamodel_diagram == null)
            {
                try
                {
                    metamodel_diagram = MetamodelManager.Instance.CreateCustomizedDocDiagram(true);
                    PackageLocator.StartupService.GetCustomizedStandardMetamodelDiagram(true);
                }
                catch (Exception)
                {
                }
            }
            // When a diagram opens, the project view selects the final metamodel package instead
            // of the customized standard one.
            if (metamodel_diagram != null)
            {
                DiagramElementLoader.OpenDiagram(metamodel_diagram);
                metamodel_package = PackageLocator.StartupService.FinalMetamodelPackage;
            }
            if (metamodel_package != null)
                RepositoryHolder.Connection.ElementRepository.ShowInProjectView(metamodel_package);
        }

        /// <summary>
        /// Same steps for the user-defined metamodel, except that a missing diagram is not created.
        /// </summary>
        private void btEditUserDefinedMetamodel_Click(object sender, EventArgs e)
        {
            PackageLocator.StartupService.ResetPackageCache();
            PackageLocator.StartupService.LocatePackages();

            EA.Package metamodel_package = PackageLocator.StartupService.UserDefinedMetamodelPackage;
            EA.Diagram metamodel_diagram = PackageLocator.StartupService.GetUserDefinedMetamodelDiagram(true);
            if (metamodel_diagram != null)
            {
                DiagramElementLoader.OpenDiagram(metamodel_diagram);
                metamodel_package = PackageLocator.StartupService.UserDefinedElementsPackage;
            }
            if (metamodel_package != null)
                RepositoryHolder.Connection.ElementRepository.ShowInProjectView(metamodel_package);
        }

        /// <summary>
        /// The commit path depends on the MDG source; with AddIn but no ability to activate
        /// customizations, the click does nothing.
        /// </summary>
        private void btCommitLastMetamodelChanges_Click(object sender, EventArgs e)
        {
            IAddinServices services = IAddinServices.GetCurrent();
            EnumLoadMdgFrom metamodel_source = PackageLocator.StartupService.LoadMdgFrom;

            if (metamodel_source == EnumLoadMdgFrom.Files)
            {
                // If the metamodel was loaded by a file system model file, it is necessary to
                // close EA and then restart it because metamodel stereotypes (potentially new) are not loaded again by the EA libraries
                MessageHelper.ShowInfo("To activate the last metamodel changes when the Norvimex MDG is loaded from files:" +
                                       CommitInstructions
                    , true, false);
            }
            else if (metamodel_source == EnumLoadMdgFrom.AddIn &&
                     services.CanActivateCustomizations)
            {
                // Same command that the custom radio button runs after confirmation.
                CommandRouter.Instance.Execute(NorvimexCommand.Configure_Metamodel_ActivateLastCustomizations, null);
            }
            else if (metamodel_source == EnumLoadMdgFrom.Repository)
            {
                services.CommitMetamodelChanges(true);
            }
        }

        private void btGenerateCustomizationDocDiagram_Click(object sender, EventArgs e)
        {
            MetamodelManager.Instance.CreateConnectionsDiagram("", true);
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            GuidanceTopicMap.HelpLauncher.ShowTopic(GuidanceTopicMap.InstantMetamodelManagerTopic);
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The three save buttons differ only in which MetamodelType they pass.
        /// </summary>
        private void btSaveActiveMetamodelAsFile_Click(object sender, EventArgs e)
        {
            SaveMetamodelAsFile(MetamodelManagementForm.MetamodelType.Active);
        }

        private void btSaveStandardMetamodelAsFile_Click(object sender, EventArgs e)
        {
            SaveMetamodelAsFile(MetamodelManagementForm.MetamodelType.Standard);
        }

        private void btSaveCustomMetamodelAsFile_Click(object sender, EventArgs e)
        {
            SaveMetamodelAsFile(MetamodelManagementForm.MetamodelType.Custom);
        }

        /// <summary>
        /// Builds a connector catalog for the chosen metamodel, exports it as CSV into the registry
        /// output folder and opens the file. Any failing step leaves status false and ends in an
        /// error message instead.
        /// </summary>
        private void SaveMetamodelAsFile(MetamodelManagementForm.MetamodelType metamodelType)
        {
            bool status = false;
            string full_path = "";

            string output_folder_path = OutputPaths.RegistryOutputDir;
            string file_name = "";

            // With no output folder nothing is built, and the error shows an empty path, because
            // full_path is set only just before export.
            if (output_folder_path != null)
            {
                ConnectorCatalog.MetamodelManager2 dynamicMetamodel = new ConnectorCatalog.MetamodelManager2();
                switch (metamodelType)
                {
                    case MetamodelManagementForm.MetamodelType.Standard:
                        file_name = "Metamodel_Connections_Standard.csv";
                        // Standard is read from the quick-links text held in the software; Custom
                        // is populated from the repository's final metamodel package in expanded
                        // form.
                        status = dynamicMetamodel.LoadFromText(Norvimex.Startup.ResourceQuickLinks.GetQuickLinks());
                        break;
                    case MetamodelManagementForm.MetamodelType.Custom:
                        file_name = "Metamodel_Connections_Custom.csv";
                        EA.Package final_metamodel_package = PackageLocator.StartupService.FinalMetamodelPackage;
                        status = dynamicMetamodel.PopulateFromPackage(final_metamodel_package, ConnectorCatalog.ExpansionState.Expanded);
                        break;
                    case MetamodelManagementForm.MetamodelType.Active:
                    default:
                        file_name = "Metamodel_Connections_Active.csv";
                        // For the Active type, the new metamodel created above is replaced
                        // by the active metamodel from the services, which may be null.
                        dynamicMetamodel = IAddinServices.GetCurrent().ActiveMetamodel;
                        status = dynamicMetamodel != null;
                        break;
                }

                if (status && dynamicMetamodel != null)
                {
                    // Example: folder C:\Out with the Custom type gives
                    // C:\Out\Metamodel_Connections_Custom.csv.
                    full_path = output_folder_path + @"\" + file_name;
                    status = dynamicMetamodel.ExportConnectors(full_path);
                }
            }

            // After a failed export the error message includes the attempted path.
            if (status)
                FileOpener.OpenFile(full_path);
            else
                MessageHelper.ShowError("Could not save metamodel as file: " + full_path, false);
        }

        /// <summary>
        /// Active is also the default branch in SaveMetamodelAsFile, so any value not matched there
        /// exports the active metamodel.
        /// </summary>
        private enum MetamodelType
        {
            Standard = 0,
            Active = 1,
            Custom = 2,
        }
    }
}
