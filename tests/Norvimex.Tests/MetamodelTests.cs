using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Norvimex.ModelingLanguage;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// Instant Metamodel Manager (MetamodelManagementForm.ShowIfNotOpen) and the Configure Metamodel commands
    /// (QuickLinksExport.MetamodelConfiguration.MenuItems.Execute), from behind the licence check.
    /// </summary>
    public class MetamodelTests : IDisposable
    {
        /// <summary>
        /// The cache is reset after each test, so the next test's model isn't served packages
        /// cached from this one.
        /// </summary>
        public void Dispose() => Norvimex.Utilities.PackageLocator.StartupService.ResetPackageCache();

        [Fact]
        public void ManagerActivatesTheLastCustomizationsAndThenTheStandardMetamodel()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                Configure(model);
                string custom = null, standard = null;
                dialogs.On<MetamodelManagementForm>(f =>
                {
                    Ui.Get<RadioButton>(f, "rbCustomMetamodel").Checked = true;
                    // The path is built with backslashes, and replacing them lets File.Exists find
                    // the file where '/' is the separator.
                    custom = Setting(model, "LoadMetamodelFromRepository") + " " + File.Exists(Norvimex.Startup.MetamodelManager.Instance.MetamodelFilePath.Replace('\\', '/'));
                    Ui.Get<RadioButton>(f, "rbStandardMetamodel").Checked = true;
                    standard = Setting(model, "LoadMetamodelFromRepository") + " " + File.Exists(Norvimex.Startup.MetamodelManager.Instance.MetamodelFilePath.Replace('\\', '/'));
                    f.Close();
                });
                // The dialog texts serve as the failure message, showing what any message box
                // said.
                Assert.True(MetamodelManagementForm.ShowIfNotOpen(), string.Join("|", dialogs.Texts));
                // Checking custom sets the setting to true and writes the metamodel file. Standard
                // then sets it to false and the file is gone.
                Assert.Equal("true True", custom);
                Assert.Equal("false False", standard);
            }
        }

        [Fact]
        public void SetAsCustomPackageMovesTheMetamodelElementsStereotype()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Package old = Configure(model);
                // The new package is kept only after Update.
                EA.Package mine = model.Package.Packages.AddNew("Mine", "");
                mine.Update();
                // With X in it, Mine is not the empty case that makes the command ask first.
                model.AddElement("X", "Class", "LABN_Application", mine);
                Assert.True(QuickLinksExport.MetamodelConfiguration.MenuItems.Execute(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, model.Repository.GetPackageByID(mine.PackageID)), string.Join("|", dialogs.Texts));
                // The old package is disabled and Mine becomes the active elements package.
                Assert.Equal(new[] { "LNCONT_DisabledMetamodelElements", "LNCONT_MetamodelElements" }, new[] { Stereotype(model, old), Stereotype(model, mine) });
            }
        }

        [Fact]
        public void SaveCustomMetamodelWritesItsConnectionsAsCsv()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                Configure(model);
                string csv = null;
                dialogs.On<MetamodelManagementForm>(f =>
                {
                    // The file is deleted first, so a copy from an earlier run can't satisfy the
                    // assertion.
                    string path = Path.Combine(Configuration.OutputPaths.RegistryOutputDir.Replace('\\', '/'), "Metamodel_Connections_Custom.csv");
                    File.Delete(path);
                    Ui.Call(f, "btSaveCustomMetamodelAsFile_Click", null, EventArgs.Empty);
                    csv = File.Exists(path) ? File.ReadAllText(path) : null;
                    f.Close();
                });
                Assert.True(MetamodelManagementForm.ShowIfNotOpen());
                // If no file was written, the failure message shows the dialog texts instead.
                Assert.Contains("LABN_Aggregation", csv ?? string.Join("|", dialogs.Texts));
            }
        }

        [Fact]
        public void UpgradeBaselinesTheStandardMetamodelBeforeImportingTheNewVersion()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                Configure(model);
                // The GUID is read before the upgrade, to compare it with the baseline's ElementID
                // below.
                string standard = ConnectorCatalog.LanguageConfiguration.Instance.StandardMetamodelPackage.PackageGUID, log = null;
                dialogs.On<StandardMetamodelUpgradeForm>(f =>
                {
                    // All options are cleared, then only the baseline is checked.
                    Ui.Call(f, "btClearAll_Click", null, EventArgs.Empty);
                    Ui.Get<CheckBox>(f, "cbCreateBaseline").Checked = true;
                    Ui.Call(f, "btUpgradeStandardMetamodel_Click", null, EventArgs.Empty);
                    log = Ui.Get<TextBox>(f, "txtActionDescriptionsLog").Text;
                    f.Close();
                });
                // The manager opens the upgrade form from this button. Its registered action runs
                // inside this click.
                dialogs.On<MetamodelManagementForm>(f => { Ui.Call(f, "btUpgradeOptions_Click", null, EventArgs.Empty); f.Close(); });
                Assert.True(MetamodelManagementForm.ShowIfNotOpen());
                Assert.Contains("Creating a baseline for the current standard metamodel package... DONE", log);
                Assert.Equal(new[] { "LNCONT_StandardMetamodel" }, Ui.Column(model, "select Stereotype from t_object where Object_Type = 'Package' and ea_guid = '{1BE32EC6-33B3-4305-A155-79FAE376F4B5}'"));
                // PDATA1 of a package's object holds its Package_ID. This checks the child package
                // of the package with that GUID.
                Assert.Equal(new[] { "LNCONT_MetamodelElements" }, Ui.Column(model, "select o.Stereotype from t_object o join t_package p on o.PDATA1 = p.Package_ID join t_package s on p.Parent_ID = s.Package_ID where o.Object_Type = 'Package' and s.ea_guid = '{1BE32EC6-33B3-4305-A155-79FAE376F4B5}'"));
                Assert.Equal(new[] { standard }, Ui.Column(model, "select ElementID from t_document where DocType = 'Baseline'"));
            }
        }

        [Fact]
        public void ManagerCreatesTheMissingConfigurationElementWhenAskedTo()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                // Without Configure there is no configuration element, so the manager asks to
                // create it and Dialogs answers Yes.
                Ui.StartAsAddIn();
                bool shown = false;
                dialogs.On<MetamodelManagementForm>(f => { shown = true; f.Close(); });
                Assert.True(MetamodelManagementForm.ShowIfNotOpen(), string.Join("|", dialogs.Texts));
                Assert.Contains(dialogs.Texts, t => t.Contains("Shall we create it?"));
                Assert.True(shown);
                Assert.Single(Ui.Column(model, "select Object_ID from t_object where Name = '(((ModelingLanguageConfiguration)))' and Object_Type = 'Class'"));
            }
        }

        [Fact]
        public void CustomizationModeMakesTheUserDefinedOrTheStandardElementsTheMetamodel()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Package standard = Configure(model);
                // The user-defined package is read before the mode switch.
                EA.Package userDefined = ConnectorCatalog.LanguageConfiguration.Instance.ResolveElementsPackageAlt;
                string toUserDefined = null;
                dialogs.On<MetamodelManagementForm>(f =>
                {
                    Ui.Get<RadioButton>(f, "rbUserDefinedMetamodel").Checked = true;
                    toUserDefined = Stereotype(model, standard) + " " + Stereotype(model, userDefined);
                    // The mode is switched back before closing, and the assertion below checks the
                    // stereotypes were restored.
                    Ui.Get<RadioButton>(f, "rbCustomizedStandardMetamodel").Checked = true;
                    f.Close();
                });
                Assert.True(MetamodelManagementForm.ShowIfNotOpen());
                Assert.Equal("LNCONT_DisabledMetamodelElements LNCONT_MetamodelElements", toUserDefined);
                Assert.Equal("LNCONT_MetamodelElements LNCONT_DisabledMetamodelElements", Stereotype(model, standard) + " " + Stereotype(model, userDefined));
            }
        }

        [Fact]
        public void ConfigureCommandsRefuseWhatTheMetamodelDoesNotAllow()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Package elements = Configure(model);
                Func<NorvimexFeatures.NorvimexCommand, EA.Package, bool> run = QuickLinksExport.MetamodelConfiguration.MenuItems.Execute;
                Assert.False(run(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateStandard, null));
                Assert.False(run(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, elements));
                // Each refused command returns false and leaves its reason in Logger.LastError.
                Assert.Equal("This package is already a metamodel elements package", Norvimex.Logging.Logger.LastError);
                Assert.False(run(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, model.Package));
                Assert.Equal("Metamodel Elements Package must be level 3 minimum", Norvimex.Logging.Logger.LastError);
                EA.Package empty = model.Package.Packages.AddNew("Empty", "");
                empty.Update();
                // Answering No to the prompt for an empty package must leave both stereotypes and
                // the setting unchanged.
                dialogs.Answer = DialogResult.No;
                Assert.False(run(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, empty));
                Assert.Equal(new[] { "LNCONT_MetamodelElements", "" }, new[] { Stereotype(model, elements), Stereotype(model, empty) });
                Assert.Equal("false", Setting(model, "LoadMetamodelFromRepository"));
            }
        }

        [Fact]
        public void ManagerIsReadOnlyWhileAMetamodelPackageIsLocked()
        {
            using (var model = new TestModel())
            using (var dialogs = new Dialogs())
            {
                EA.Element locked = Configure(model).Element;
                locked.Locked = true;
                // The lock is kept only after Update.
                locked.Update();
                bool? enabled = null;
                // Either group being enabled gives true, so false means both are disabled.
                dialogs.On<MetamodelManagementForm>(f => { enabled = Ui.Get<GroupBox>(f, "grbActiveMetamodel").Enabled || Ui.Get<GroupBox>(f, "grbCustomMetamodels").Enabled; f.Close(); });
                Assert.True(MetamodelManagementForm.ShowIfNotOpen());
                Assert.False(enabled);
            }
        }

        /// <summary>
        /// The Norvimex configuration element, the metamodel packages the add-in makes for it, and in the standard
        /// metamodel's elements package App «LABN_Application» --«LABN_Aggregation»--> Node «LABN_Node»; returns that package.
        /// </summary>
        private static EA.Package Configure(TestModel model)
        {
            Ui.StartAsAddIn();
            // %APPDATA% in the configured paths, as on the host's system.
            if (System.Environment.GetEnvironmentVariable("APPDATA") == null)
                System.Environment.SetEnvironmentVariable("APPDATA", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
            // This name is what the settings lookup finds. Setting and the creation test query the
            // same name.
            EA.Element config = model.AddElement("(((ModelingLanguageConfiguration)))", "Class", "");
            foreach (string name in new[] { "LoadMdgFrom", "LoadMetamodelFromRepository", "LastGeneratedMetamodelCache_UTC" })
            {
                EA.Attribute attribute = config.Attributes.AddNew(name, "");
                // The defaults are AddIn, false, and empty for the cache time.
                attribute.Default = name == "LoadMdgFrom" ? "AddIn" : name == "LoadMetamodelFromRepository" ? "false" : "";
                attribute.Update();
            }
            // Loading the settings makes the metamodel packages, so MetamodelElementsPackage is
            // read only after it.
            Assert.True(Norvimex.Utilities.PackageLocator.StartupService.TryLoadSettings(out bool _, out bool _));
            EA.Package elements = ConnectorCatalog.LanguageConfiguration.Instance.MetamodelElementsPackage;
            // The SaveCustomMetamodel test looks for this LABN_Aggregation connector in the CSV.
            model.Connect(model.AddElement("App", "Class", "LABN_Application", elements), model.AddElement("Node", "Node", "LABN_Node", elements), "Aggregation", "LABN_Aggregation");
            return elements;
        }

        private static string Stereotype(TestModel model, EA.Package package) =>
            Ui.Column(model, "select Stereotype from t_object where Object_Type = 'Package' and PDATA1 = '" + package.PackageID + "'").Single();

        private static string Setting(TestModel model, string name) =>
            Ui.Column(model, "select a.[Default] from t_attribute a join t_object o on o.Object_ID = a.Object_ID where o.Name = '(((ModelingLanguageConfiguration)))' and a.Name = '" + name + "'").Single();
    }
}
