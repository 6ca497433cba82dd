namespace QuickLinksExport
{
    /// <summary>
    /// Routes the Configure Metamodel commands (activate the standard metamodel, activate the last
    /// customizations, set the custom metamodel elements package) to the metamodel configuration.
    /// </summary>
    internal class CommandRouter
    {
        internal static readonly CommandRouter Instance = new CommandRouter();

        /// <summary>
        /// The package is only used by Configure_Metamodel_SetCustomMetamodelElementsPackage. Any
        /// other command returns false.
        /// </summary>
        internal bool Execute(NorvimexFeatures.NorvimexCommand command, EA.Package package)
        {
            return Norvimex.Startup.MetamodelManager.Instance.ConfigureMetamodel((Norvimex.Menu.MenuCommand)command, package);
        }

        /// <summary>
        /// Drops the cached configuration and metamodel packages after the metamodel was replaced,
        /// so they are looked up again.
        /// </summary>
        internal static void RefreshAll()
        {
            ConnectorCatalog.LanguageConfiguration.Instance.ResetCache();
        }
    }
}
