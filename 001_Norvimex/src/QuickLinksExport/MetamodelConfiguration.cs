namespace QuickLinksExport
{
    internal class MetamodelConfiguration
    {
        internal class MenuItems
        {
            /// <summary>
            /// The Configure Metamodel menu items; see CommandRouter.Execute.
            /// </summary>
            internal static bool Execute(NorvimexFeatures.NorvimexCommand command, EA.Package package)
            {
                return CommandRouter.Instance.Execute(command, package);
            }
        }
    }
}
