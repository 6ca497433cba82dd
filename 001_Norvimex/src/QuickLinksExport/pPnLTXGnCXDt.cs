namespace QuickLinksExport
{
    internal class pPnLTXGnCXDt
    {
        internal class zaEXRDVmmtCD
        {
            /// <summary>
            /// The Configure Metamodel menu items; see CommandRouter.Execute.
            /// </summary>
            internal static bool qvadlfNWymen(NorvimexFeatures.NorvimexCommand command, EA.Package package)
            {
                return CommandRouter.Instance.Execute(command, package);
            }
        }
    }
}
