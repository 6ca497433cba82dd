using ConnectorCatalog;
using Norvimex.ModelingLanguage;

namespace Norvimex.Utilities
{
    /// <summary>
    /// The add-in's access to the packages of the Norvimex framework and of its language
    /// metamodels (kept by ConnectorCatalog.LanguageConfiguration), and to the start-up steps
    /// that depend on them.
    /// </summary>
    internal class PackageLocator
    {
        private static PackageLocator startupService;

        internal static PackageLocator StartupService => startupService ?? (startupService = new PackageLocator());
        internal static PackageLocator GetInstance() => StartupService;

        private static LanguageConfiguration Config => LanguageConfiguration.Instance;

        private bool mdgLoaded;
        private EA.Package activeElementsPackage;
        private ControlledValuesPackage controlledValues;

        #region Configuration

        // Whether the language configuration of the repository could be read.
        internal bool Exists(bool bConfigMustExistInRepository, bool bForceReload) => Config.LoadConfiguration(bConfigMustExistInRepository, bForceReload);
        internal bool IsAvailable(bool bConfigMustExistInRepository, bool bForceReload) => Config.LoadConfiguration(bConfigMustExistInRepository, bForceReload);
        internal bool GetNorvimexConfigurationPackage(bool bConfigMustExistInRepository, bool bForceReload) => Config.LoadConfiguration(bConfigMustExistInRepository, bForceReload);

        internal void EnsureActive() { Config.LoadConfiguration(false); }
        internal void EnsureStarted() { Config.LoadConfiguration(false); }
        internal void RunUpgradeHook() { Config.LoadConfiguration(false); }

        /// <summary>
        /// Reads the configuration and resolves (or creates) the metamodel packages; a created
        /// package asks for a reload of the project, a newly set stereotype for a new activation.
        /// </summary>
        internal bool TryLoadSettings(out bool bReloadRequested, out bool bNewMetamodelActivationRequested)
        {
            bReloadRequested = false;
            bNewMetamodelActivationRequested = false;
            return Config.LoadConfiguration(true) && Config.EnsureMetamodelPackages(out bReloadRequested, out bNewMetamodelActivationRequested);
        }

        internal bool ValidatePackages(out bool bCorePackageWasValidated, out bool bPublicPackageWasDuplicated) => Config.EnsureMetamodelPackages(out bCorePackageWasValidated, out bPublicPackageWasDuplicated);

        internal void ResetPackageCache() { Config.ResetCache(); activeElementsPackage = null; }
        internal void RefreshPackages() { ResetPackageCache(); }
        internal void LocatePackages() { Config.EnsureMetamodelPackages(out bool _, out bool _); }

        internal void Reload(bool bResetPackages, bool bReloadMetamodel)
        {
            if (bResetPackages) ResetPackageCache();
            Config.LoadConfiguration(false, true);
            if (bReloadMetamodel) AddinServices.LoadMetamodel(true);
        }

        internal void ReloadMetamodel()
        {
            Config.ReleaseCachedPackages();
            AddinServices.LoadMetamodel(true);
        }

        // Metamodel editing is disabled while one of the metamodel packages is locked.
        internal bool IsFeatureDisabled(string sReason) => Config.HasDuplicatePackages(sReason);

        internal EnumLoadMdgFrom LoadMdgFrom => Config.CurrentLoadSource;
        internal EnumLoadMdgFrom Location_Of_Standard_Metamodel => Config.CurrentLoadSource;

        internal string LegendAndGuidanceProject { get { Config.LoadConfiguration(false); return Config.GuidanceUrl; } }

        // 0: the quick links are generated from the metamodel held in the MDG.
        internal int QuickLinksMode => 0;

        internal Norvimex.Startup.MdgProfileDocument GetActiveProfile() => Norvimex.Startup.MdgProfileDocument.Instance;
        internal string ActiveProfileHelpString => Norvimex.Startup.MdgLoader.ActiveMdgPath;

        #endregion

        #region Start-up update of the metamodel

        /// <summary>
        /// True when a custom metamodel is active and the local copy of it is older than the one
        /// stored in the repository.
        /// </summary>
        internal bool IsUpdateRequired(bool bConfigMustExistInRepository, bool bForceReload)
        {
            if (!Config.LoadConfiguration(bConfigMustExistInRepository, bForceReload)) return false;
            Norvimex.Startup.MetamodelManager metamodel = Norvimex.Startup.MetamodelManager.Instance;
            return metamodel.IsCustomMetamodelActive && metamodel.NeedsRefresh;
        }

        internal bool RunUpdate(bool bOnFileOpen)
        {
            Norvimex.Startup.MetamodelManager metamodel = Norvimex.Startup.MetamodelManager.Instance;
            if (metamodel.SyncMetamodelToFile() == null) return false;
            metamodel.RefreshValidationRules(bOnFileOpen);
            return true;
        }

        /// <summary>
        /// True for the first file opened in the session, which loads the MDG.
        /// </summary>
        internal bool IsFirstLoader
        {
            get
            {
                bool bFirst = !mdgLoaded;
                mdgLoaded = true;
                return bFirst;
            }
        }

        #endregion

        #region Packages

        internal EA.Package StandardMetamodelPackage => Config.StandardMetamodelPackage;
        // The elements packages of the customized standard and of the user-defined metamodel, active or not.
        internal EA.Package MetamodelElementsPackage => Config.ResolveElementsPackage;
        internal EA.Package CurrentElementsPackage => Config.MetamodelElementsPackage;
        internal EA.Package GetMetamodelQueryRoot() => Config.MetamodelElementsPackage;
        internal EA.Package GetMetamodelPackage() => Config.GetMetamodelElementsPackage();
        internal EA.Package GetLibraryPackage() => Config.GetDisabledMetamodelElementsPackage();
        internal EA.Package CustomizedStandardMetamodelPackage => Config.CustomizedMetamodelPackage;
        internal EA.Package DocumentationPackage => Config.CustomizedMetamodelPackage;
        internal EA.Package UserMetamodelPackage => Config.ResolveElementsPackageAlt;
        internal EA.Package UserDefinedMetamodelPackage => Config.UserDefinedMetamodelPackage;
        internal EA.Package FinalMetamodelPackage => Config.ResolveElementsPackage;
        internal EA.Package UserDefinedElementsPackage => Config.ResolveElementsPackageAlt;
        internal EA.Diagram GetCustomizedStandardMetamodelDiagram(bool bShowErrorIfPackageNotFound) => Config.GetMetamodelDiagram(bShowErrorIfPackageNotFound);
        internal EA.Diagram GetUserDefinedMetamodelDiagram(bool bShowErrorIfPackageNotFound) => Config.GetElementPrototypesDiagram(bShowErrorIfPackageNotFound);

        /// <summary>
        /// The metamodel (standard or user-defined) whose elements package is active; set to null
        /// to have it found again.
        /// </summary>
        internal EA.Package ActiveElementsPackage
        {
            get
            {
                if (activeElementsPackage == null && Config.MetamodelElementsPackage != null)
                {
                    activeElementsPackage = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByID(Config.MetamodelElementsPackage.ParentID);
                }
                return activeElementsPackage;
            }
            set { activeElementsPackage = value; }
        }

        internal EA.Package ActiveMetamodelPackage { get; set; }

        internal EA.Package GetPackage(bool bShowErrorIfPackageNotFound) => Config.GetControlledValuesPackage(bShowErrorIfPackageNotFound);
        internal EA.Package GetChartGenerationPackage(bool bShowErrorIfPackageNotFound) => Config.GetChartTemplatesPackage(bShowErrorIfPackageNotFound);
        internal EA.Package GetNorvimexTabularReportTemplatesPackage(bool bShowErrorIfPackageNotFound) => Config.GetTabularReportTemplatesPackage(bShowErrorIfPackageNotFound);

        // The package of the controlled element values (calculation rules).
        internal ControlledValuesPackage ControlledValues => controlledValues ?? (controlledValues = new ControlledValuesPackage());

        internal class ControlledValuesPackage : ConnectorCatalog.PackageLocator
        {
            internal ControlledValuesPackage() : base(LanguageConstants.ControlledElementValuesContainer) { }

            internal int PackageId => packageId;
        }

        #endregion
    }
}
