/*
 * Handles calls made with an EA.Repository by forwarding them to the application's startup,
 * licensing and repository services. StartAddIn initialises the maintenance runner and loads the
 * license certificate. It then returns the MDG path, unless the instance is unlicensed or loads
 * from the repository. Synchronize attaches the repository, runs any pending update, and then
 * reloads patterns, the metamodel and the registries in a fixed order. Most other methods return
 * fixed strings or do nothing.
 */
using System;
using System.Windows.Forms;
using App.DiagramMaintenance;
using Norvimex.Utilities;
using Utilities;
using EA;
using EA.UX.Forms;
using System.Runtime.CompilerServices;
using Messages;
using Configuration;
using NorvimexFeatures;
using QuickLinksExport;
using App.Calculations;
using ChartGeneration;
using PackageLocator = Norvimex.Utilities.PackageLocator;

namespace EaIntegration
{
    class EaMenuHandler
    {
        /// <summary>
        /// Calls GetInstance again on every access; this class holds no reference to the service.
        /// </summary>
        internal static IAddinServices Service
        {
            get
            {
                return IAddinServices.GetInstance();
            }
        }

        /// <summary>
        /// One MdgLoader per handler, shared by StartAddIn and Synchronize.
        /// </summary>
        Norvimex.Startup.MdgLoader quickLinksMenu = new Norvimex.Startup.MdgLoader();

        internal EaMenuHandler()
        {
        }

        internal string GetModelVersion(EA.Repository repo)
        {
            return RepositoryHolder.Attach(repo).ToString();
        }

        internal string GetRootName(EA.Repository repo)
        {
            return "NORVIMEX";
        }

        internal string GetAddInTitle(EA.Repository repo, string sAddinKey)
        {
            return "NORVIMEX";
        }

        internal bool RegisterAddIn(EA.Repository repo, string sAddinKey)
        {
            // A key that cannot be parsed gives null, and the add-in is reported as not
            // registered.
            LicenseInfo mdgInformation = LicenseInfo.FromLicenseKey(sAddinKey);
            if (mdgInformation == null)
            {
                return false;
            }
            LicenseRegistry.Instance.Add(mdgInformation);
            return true;
        }

        internal object StartAddIn(EA.Repository repo)
        {
            MaintenanceRunner.Initialize();
            SoftwareComponent cedPlatformType = new SoftwareComponent(SoftwareComponent.ComponentKind.pctEaAddIn);
            ProductEdition ceMergedFile = new ProductEdition(ProductEdition.EditionLevel.edServer);
            AppVersion mdguVersionChoice = new AppVersion();
            ProductInfo mdgUVersion = new ProductInfo(cedPlatformType, ceMergedFile, mdguVersionChoice);
            // The shared 003 code reads the running component from ProductComponent.Current.
            new Norvimex.Menu.ProductComponent(new Norvimex.Menu.ComponentType(Norvimex.Menu.ComponentType.ComponentKind.pctEaAddIn), new Norvimex.Menu.ProductEdition(Norvimex.Menu.ProductEdition.EditionLevel.edServer), new Norvimex.Menu.ProductVersion());
            EaLicenseManager.Default.LoadCertificate(mdgUVersion);

            // The cast throws InvalidCastException if LicenseManagerBase.Instance is not an
            // EaLicenseManager.
            EaLicenseManager aldMDGPlatform = (EaLicenseManager)LicenseManagerBase.Instance;
            aldMDGPlatform.ClearCachedState();

            MDGDeploymentWizard.ShowBorderless();
            // Returns null after showing the wizard when the instance is not licensed, which skips
            // the integrity and load-source checks.
            if (!EaLicenseManager.IsLicensedEaInstance())
            {
                return null;
            }

            if (!aldMDGPlatform.IntegrityPreserved)
            {
                // The repository holder is invalidated, but start-up still goes on to the
                // load-source check.
                RepositoryHolder.Invalidate();
            }

            // With repository loading, no path is returned here; Synchronize resolves it later
            // when this add-in is the first loader.
            if (RegistrySettings.Instance.IsRepositorySource)
            {
                return null;
            }

            return quickLinksMenu.ResolveMdgPath(true);
        }

        internal string GetStartCommand(EA.Repository repo)
        {
            return "Start";
        }

        /// <summary>
        /// Sets the busy state on entry and clears it at the end, and also before the early
        /// return after a failed update.
        /// </summary>
        internal void Synchronize(EA.Repository repo)
        {
            MessageHelper.SetBusy(true);

            RepositoryHolder.Attach(repo);

            if (PackageLocator.StartupService.IsUpdateRequired(false, false))
            {
                if (!PackageLocator.StartupService.RunUpdate(true))
                {
                    MessageHelper.SetBusy(false);
                    return;
                }
            }

            // Captured before the metamodel and pattern steps, and used only in the
            // repository-source branch below.
            bool isAddinTheFirstLoader = PackageLocator.StartupService.IsFirstLoader;

            if (MetamodelManager.Instance.IsImportOngoing())
            {
                if (ProductInfo.Current.IsAddIn)
                {
                    // The warning is shown only when running as the add-in, and an interrupted
                    // import does not stop synchronisation.
                    MessageHelper.ShowError("The PREVIOUS METAMODEL UPGRADE WAS INTERRUPTED during import of the new version!!\r\n\r\nPlease ask your model repository administrator to complete the upgrade", false);
                }
            }

            EaLicenseManager norvimexMDGPlatform = (EaLicenseManager)LicenseManagerBase.Instance;
            norvimexMDGPlatform.ResetFeatureCache();

            if (!norvimexMDGPlatform.HasFullModelingAccess())
            {
                // Without full modelling access, the report row count is set to zero after the
                // feature cache is reset.
                norvimexMDGPlatform.ReportRowCount = 0;
            }

            Service.PrepareProjectPatterns(repo);

            // Patterns are prepared before they are copied.
            Service.CopyProjectPatterns(repo);

            if (RegistrySettings.Instance.IsRepositorySource && isAddinTheFirstLoader)
            {
                quickLinksMenu.ResolveMdgPath(false);
            }

            quickLinksMenu.LoadMetamodelOnFileOpen(true);

            ControlledElementRegistry.Instance.TryLoadFromRepository(false);

            ChartGroupRegistry.Instance.EnsureLoaded(false);

            MessageHelper.SetBusy(false);            
        }

        internal void CollectGarbage()
        {
            // Blocks until the finalizers queued by this collection have run; objects those
            // finalizers release wait for a later collection.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        internal void OnModelChanged(EA.Repository repo)
        {
        }

    }
}
