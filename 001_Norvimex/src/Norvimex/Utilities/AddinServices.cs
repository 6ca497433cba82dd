using ConnectorCatalog;
using CatalogManager = ConnectorCatalog.MetamodelManager;

namespace Norvimex.Utilities
{
    /// <summary>
    /// The add-in's modelling-language services over ConnectorCatalog.MetamodelManager: the
    /// metamodel is the custom one stored in the repository when that is active, otherwise the
    /// standard one built into Norvimex.
    /// </summary>
    internal class AddinServices : IAddinServices
    {
        private static CatalogManager Manager => CatalogManager.GetInstance();

        /// <summary>
        /// Loads the language metamodel unless it is loaded already (or bReload is set).
        /// </summary>
        internal static bool LoadMetamodel(bool bReload)
        {
            if (!bReload && Manager.LanguageMetamodel != null) return true;
            if (LanguageConfiguration.Instance.LoadFromRepository) return Manager.LoadFromRepository(true);
            string quickLinks = Norvimex.Startup.ResourceQuickLinks.GetQuickLinks();
            return !string.IsNullOrEmpty(quickLinks) && Manager.LoadFromFile(quickLinks, true);
        }

        internal override void Initialize(EA.Repository repository) { LoadMetamodel(false); }

        /// <summary>
        /// A newly opened file gets its own configuration and metamodel; unnamed Norvimex
        /// elements get a name.
        /// </summary>
        internal override void PrepareProjectPatterns(EA.Repository repository)
        {
            LanguageConfiguration.Instance.ResetCache();
            LanguageConfiguration.Instance.LoadConfiguration(false, true);
            LoadMetamodel(true);
            Manager.FillUnnamedElements(repository);
        }

        /// <summary>
        /// With the Norvimex MDG stored in the repository, the repository's own copies of its
        /// stereotypes are removed so that those of the MDG apply.
        /// </summary>
        internal override void CopyProjectPatterns(EA.Repository repository)
        {
            if (Norvimex.Startup.ProfileChecker.HasNorvimexRepo()) Manager.RemoveObsoleteStereotypes(repository);
        }

        internal override ConnectorCheckResult CheckConnection(ConnectionRequest connectionRequest)
        {
            LoadMetamodel(false);
            return (ConnectorCheckResult)Manager.ValidateConnectionRequest(connectionRequest);
        }

        internal override ConnectorCheckResult ValidateConnection(ConnectionRequest connectionRequest) => CheckConnection(connectionRequest);

        internal override ConnectorCheckResult CheckConnector(EA.Connector connector)
        {
            LoadMetamodel(false);
            return (ConnectorCheckResult)Manager.ValidateExistingConnector(connector);
        }

        // Whether a connector like the requested one already joins the two metamodel elements.
        internal override bool Exists(ConnectionRequest connectionRequest, int iMetamodelPackageId, bool bShowErrorIfMoreThanOne)
            => new MetamodelManager2().HasDuplicateConnector(connectionRequest, iMetamodelPackageId, bShowErrorIfMoreThanOne);

        // A new element takes the property values of its stereotype's prototype; true when it changed.
        internal override bool ValidateNewElement(EA.Element element) => Manager.ApplyPrototypeToElement(element);

        internal override void RefreshElementInBrowser(EA.Element element)
        {
            DiagramConversion.RepositoryManager.Instance.Repository.RefreshModelView(element.PackageID);
        }

        internal override MetamodelManager2 ActiveMetamodel
        {
            get
            {
                LoadMetamodel(false);
                return Manager.LanguageMetamodel;
            }
        }

        internal override CanonicalConnectorDictionary ConnectorRules => (ActiveMetamodel ?? new MetamodelManager2()).Connectors;

        internal override bool IsCustomized => LanguageConfiguration.Instance.LoadFromRepository;

        internal override bool CanActivateCustomizations => LanguageConfiguration.Instance.GetMetamodelElementsPackage() != null;

        // The metamodel in use is the one built into the add-in, not the repository's.
        internal override bool MetamodelWasLoadedIntoAddIn => Manager.LanguageMetamodel != null && !LanguageConfiguration.Instance.LoadFromRepository;

        internal override bool CommitMetamodelChanges(bool bAskToRestart) => Manager.SaveToRepositoryMdg(bAskToRestart);

        internal override bool MdgCreateAndSaveToRepository(bool bAskToRestart) => Manager.SaveToRepositoryMdg(bAskToRestart);
    }
}
