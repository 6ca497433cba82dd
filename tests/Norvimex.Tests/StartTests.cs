using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Norvimex.Tests
{
    // The add-in's start as the host drives it: PritaNia's EA_* methods on a model the test makes, unlicensed
    // (the stand-in answers Lite edition, there is no licence file).
    public class StartTests
    {
        /// <summary>
        /// The guidance address written by AddConfiguration and expected back from the
        /// configuration after the model opens.
        /// </summary>
        private const string GuidanceUrl = "https://guidance.example/norvimex";

        // The model's language configuration element, naming the guidance web site.
        private static void AddConfiguration(TestModel model)
        {
            // The configuration is found by this element name, and its guidance address is read
            // from the default value of the GuidanceWebSiteUrl attribute.
            EA.Element config = model.AddElement("(((ModelingLanguageConfiguration)))", "Class", "");
            EA.Attribute url = config.Attributes.AddNew("GuidanceWebSiteUrl", "");
            url.Default = GuidanceUrl;
            url.Update();
        }

        // EA_Connect, EA_OnInitializeTechnologies and EA_FileOpen as the host calls them; the splash is closed.
        private static PritaNia.PritaNia Start(TestModel model)
        {
            var addin = new PritaNia.PritaNia();
            addin.EA_Connect(model.Repository);
            addin.EA_OnInitializeTechnologies(model.Repository);
            addin.EA_FileOpen(model.Repository);
            CloseAbout();
            return addin;
        }

        private static void CloseAbout()
        {
            // The list is copied first because closing a form removes it from
            // Application.OpenForms while it is being enumerated.
            foreach (Form f in Application.OpenForms.OfType<EA.UX.Forms.MDGDeploymentWizard>().ToList()) f.Close();
        }

        /// <summary>
        /// The cast assumes the shared instance is an EaLicenseManager; any other kind throws
        /// InvalidCastException.
        /// </summary>
        private static NorvimexFeatures.EaLicenseManager Licence => (NorvimexFeatures.EaLicenseManager)NorvimexFeatures.LicenseManagerBase.Instance;

        private static string Click(PritaNia.PritaNia addin, TestModel model, string caption)
        {
            // Where no browser is available, guidance is printed to the console, so the click's
            // output is captured. The writer is restored in finally so that a throwing click
            // doesn't leave later tests writing into this StringWriter.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { addin.EA_MenuClick(model.Repository, "TreeView", "-Norvimex", caption); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void NameAndDescriptionAreNorvimexAndAKeyThatDoesNotParseIsRefused()
        {
            using (var model = new TestModel())
            {
                var addin = new PritaNia.PritaNia();
                Assert.Equal("NORVIMEX", addin.EA_GetSharedAddinName(model.Repository));
                Assert.Equal("NORVIMEX", addin.EA_AddinLicenseGetDescription(model.Repository, "key"));
                // The count is taken before validation so the test proves that refused keys add
                // nothing to the registry.
                int licences = NorvimexFeatures.LicenseRegistry.Instance.Count;
                Assert.False(addin.EA_AddInLicenseValidate(model.Repository, "not a key"));
                // A key carrying the licence prefix is still refused when the rest of it does not
                // parse.
                Assert.False(addin.EA_AddInLicenseValidate(model.Repository, NorvimexFeatures.LicenseInfo.LicensePrefix + "QUJD"));
                Assert.Equal(licences, NorvimexFeatures.LicenseRegistry.Instance.Count);
            }
        }

        [Fact]
        public void StartUpAttachesTheModelLoadsTheUnlicensedCertificateAndShowsTheSplash()
        {
            using (var model = new TestModel())
            {
                // Invalidating first makes the Assert.Same below prove that EA_Connect attached
                // this model rather than a connection left by an earlier test.
                App.DiagramMaintenance.RepositoryHolder.Invalidate();
                var addin = new PritaNia.PritaNia();
                addin.EA_Connect(model.Repository);
                Assert.Same(model.Repository, App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository);
                Assert.Null(addin.EA_OnInitializeTechnologies(model.Repository)); // Lite host: no technology
                Assert.True(Norvimex.Menu.ProductComponent.Current.IsAddIn);
                // The splash is an MDGDeploymentWizard form. It must be closed, or later lookups
                // such as the Single() in the About test would find it too.
                Assert.Contains(Application.OpenForms.OfType<EA.UX.Forms.MDGDeploymentWizard>(), f => f.Visible);
                CloseAbout();
                Assert.Equal(NorvimexFeatures.SoftwareComponent.ComponentKind.pctEaAddIn, Licence.CurrentCertificate.ProductEdition);
                Assert.True(Licence.IsLiteEdition());
                Assert.False(Licence.HasFeatureAccess());
                Assert.Equal("Start", addin.EA_GetRibbonCategory(model.Repository));
            }
        }

        [Fact]
        public void ModelOpenReadsTheModelsConfigurationAndNamesUnnamedNorvimexElements()
        {
            using (var model = new TestModel())
            {
                AddConfiguration(model);
                EA.Element unnamed = model.AddElement("x", "Class", "LABN_Application");
                // The element is created with a name and then nulled in the table, so opening the
                // model has an unnamed element to name; the expected name is "?".
                model.Repository.Execute("update t_object set Name = null where Object_ID = " + unnamed.ElementID);
                Start(model);
                Assert.Contains("<Name>?</Name>", model.Query("select Name from t_object where Object_ID = " + unnamed.ElementID));
                Assert.Equal(GuidanceUrl, ConnectorCatalog.LanguageConfiguration.Instance.GuidanceUrl);
            }
        }

        [Fact]
        public void UnlicensedMenuHoldsTheAlwaysShownItemsOnly()
        {
            using (var model = new TestModel())
            {
                var addin = Start(model);
                Assert.Equal("-Norvimex", addin.EA_GetMenuItems(model.Repository, "TreeView", ""));
                var items = (string[])addin.EA_GetMenuItems(model.Repository, "TreeView", "-Norvimex");
                // Separators ("-") are dropped, and the remaining captions must come in this
                // order.
                Assert.Equal(new[] { "Open Norvimex Contextual Guidance", "Norvimex features beyond the Lite edition", "About Norvimex" }, items.Where(i => i != "-"));
                bool enabled = false, isChecked = false;
                // enabled starts false, so true here shows the call set it.
                addin.EA_GetMenuState(model.Repository, "TreeView", "-Norvimex", "About Norvimex", ref enabled, ref isChecked);
                Assert.True(enabled);
                // enabled only with a current diagram
                addin.EA_GetMenuState(model.Repository, "TreeView", "-Norvimex", "Add Legends To Current Diagram", ref enabled, ref isChecked);
                // enabled was left true by the About item, so false shows the call cleared it.
                Assert.False(enabled);
            }
        }

        [Fact]
        public void AboutShowsTheLiteEditionAndGuidancePrintsTheUrlsWhereNoBrowserIs()
        {
            using (var model = new TestModel())
            {
                AddConfiguration(model);
                var addin = Start(model);
                Click(addin, model, "About Norvimex");
                var about = Application.OpenForms.OfType<EA.UX.Forms.MDGDeploymentWizard>().Single();
                Assert.EndsWith("Lite Edition", about.Controls["lProductName"].Text);
                CloseAbout();
                string root = GuidanceTopics.GuidanceTopicMap.GuidanceRootUrl;
                // With no current diagram, contextual guidance opens the root address alone.
                Assert.Equal("URL: " + root + System.Environment.NewLine, Click(addin, model, "Open Norvimex Contextual Guidance"));
                EA.Diagram map = model.Package.Diagrams.AddNew("PRM Sales", "Activity");
                // MDGDgm names the diagram type, which selects the topic appended to the guidance
                // address below.
                map.StyleEx = "MDGDgm=Norvimex::Process Map;";
                map.Update();
                // Guidance follows the current diagram, so this makes the process map the context.
                model.Repository.CurrentDiagramID = map.DiagramID;
                Assert.Equal("URL: " + root + "/?guid=3F6B2C1D-8E4A-4B7F-9D2E-5A1C7B9E0F43" + System.Environment.NewLine, Click(addin, model, "Open Norvimex Contextual Guidance"));
                Assert.Equal("URL: " + root + "/?guid=6E197720-9632-4a76-BFDE-0D627DCD9C1D" + System.Environment.NewLine, Click(addin, model, "Norvimex features beyond the Lite edition"));
            }
        }

        [Fact]
        public void ALicensedClickIsRefusedWithItsMessageAndNothingElseHappens()
        {
            using (var model = new TestModel())
            {
                var addin = Start(model);
                Click(addin, model, "Test additional options");
                // ShowErrorAsync shows the box from a pool thread: wait for it and close it.
                var boxes = new System.Collections.Generic.List<Form>();
                // Waits at most 600 × 50 ms = 30 s for the box.
                for (int i = 0; i < 600 && boxes.Count == 0; i++)
                {
                    Thread.Sleep(50);
                    // OpenForms is copied before filtering because the pool thread may change it
                    // meanwhile.
                    boxes = Application.OpenForms.Cast<Form>().ToList().Where(f => f.Text == "Error").ToList();
                }
                Assert.NotEmpty(boxes);
                // Each box belongs to its own thread's message loop, so it is closed through
                // BeginInvoke rather than directly from the test thread.
                foreach (Form box in boxes) box.BeginInvoke((Action)box.Close);
                // A refused click leaves activation unchanged.
                Assert.False(Licence.IsActivated);
            }
        }
    }
}
