using ConnectorCatalog;

namespace Norvimex.Utilities
{
    /// <summary>
    /// The connector types of the metamodel with their quick-linker verbs, as the add-in sees them.
    /// The verbs themselves are kept once, in <see cref="ConnectorVerbDictionary"/>.
    /// </summary>
    internal class ConnectorTypeCollection
    {
        internal static readonly ConnectorTypeCollection Instance = new ConnectorTypeCollection();

        private static ConnectorVerbDictionary Verbs => ConnectorVerbDictionary.Instance;

        internal int Count => Verbs.Count;

        /// <summary>
        /// The verb text last read from the metamodel package, one "stereotype,to,from" line each.
        /// </summary>
        internal string VerbsText => Verbs.verbsText;

        internal bool Load(EA.Package metamodelPackage, bool bForceLoadFromRepo) => Verbs.LoadVerbs(metamodelPackage, bForceLoadFromRepo);

        /// <summary>
        /// Loads the verbs of the active metamodel: those of its package when forced, else the
        /// built-in ones. Without a profile the built-in verbs are loaded.
        /// </summary>
        internal bool GetMetamodelFileInfo(string sActiveProfile, bool bForceLoadFromRepo) => Load(PackageLocator.StartupService.GetMetamodelQueryRoot(), bForceLoadFromRepo);

        internal bool GetMetamodelFileInfo() => Verbs.LoadDefaultVerbs();

        /// <summary>
        /// The "to" (or "from") verb of a connector stereotype, null when it has none.
        /// </summary>
        internal string FindConnectorName(string sConnectorStereotype, bool bIsTo) => Verbs.GetVerbText(sConnectorStereotype, bIsTo);

        internal string GetFriendlyConnectorStereotype(string sConnectorStereotype, bool bIsTo) => Verbs.GetVerbText(sConnectorStereotype, bIsTo);
    }
}
