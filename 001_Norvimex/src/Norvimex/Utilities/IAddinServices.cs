namespace Norvimex.Utilities
{
    /// <summary>
    /// The modelling-language services the add-in's jobs call: connection checks against the
    /// metamodel, element prototypes, the metamodel's connector rules and its storage. The one
    /// instance is the AddinServices implementation, made on first use; it also serves as the
    /// settings, the current project and the connection store of the metamodel.
    /// </summary>
    internal abstract class IAddinServices
    {
        private static IAddinServices current;

        internal static IAddinServices GetInstance() => current ?? (current = new AddinServices());
        internal static IAddinServices GetCurrent() => GetInstance();
        internal static IAddinServices Instance() => GetInstance();
        internal static IAddinServices GetSettings() => GetInstance();

        internal static ConnectorCatalog.MetamodelManager2 LoadLanguageMetamodel(ExpansionState expansionState)
            => ConnectorCatalog.MetamodelManager.LoadCurrentRepositoryMetamodel((ConnectorCatalog.ExpansionState)expansionState);

        internal IAddinServices Settings => this;
        internal IAddinServices CurrentProject => this;
        internal IAddinServices Connections => this;
        internal ConnectorCatalog.CanonicalConnectorDictionary Model => ConnectorRules;

        internal abstract void Initialize(EA.Repository repository);
        internal abstract void PrepareProjectPatterns(EA.Repository repository);
        internal abstract void CopyProjectPatterns(EA.Repository repository);

        internal abstract ConnectorCheckResult CheckConnection(ConnectionRequest connectionRequest);
        internal abstract ConnectorCheckResult ValidateConnection(ConnectionRequest connectionRequest);
        internal abstract ConnectorCheckResult CheckConnector(EA.Connector connector);
        internal abstract bool Exists(ConnectionRequest connectionRequest, int iMetamodelPackageId, bool bShowErrorIfMoreThanOne);
        internal abstract bool ValidateNewElement(EA.Element element);
        internal abstract void RefreshElementInBrowser(EA.Element element);

        internal abstract ConnectorCatalog.MetamodelManager2 ActiveMetamodel { get; }
        internal abstract ConnectorCatalog.CanonicalConnectorDictionary ConnectorRules { get; }
        internal abstract bool IsCustomized { get; }
        internal abstract bool CanActivateCustomizations { get; }
        internal abstract bool MetamodelWasLoadedIntoAddIn { get; }
        internal abstract bool CommitMetamodelChanges(bool bAskToRestart);
        internal abstract bool MdgCreateAndSaveToRepository(bool bAskToRestart);
    }
}
