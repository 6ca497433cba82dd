/*
 * Thin static wrappers that pass validation of an element and package on to
 * ValidationForm.TryOpen, and that write messages to a named output tab.
 */
namespace Integration
{
    internal static class ValidationBridge
    {
        internal static void RunValidation(EA.Element element, EA.Package package)
        {
            Norvimex.Validation.ValidationForm.TryOpen(element, package);
        }

        internal static void WriteToOutputTab(string msg, int elementId = 0)
        {
            EA.Repository r = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            // The tab is created and made visible before WriteOutput, so the message has a shown
            // tab to land in.
            r.CreateOutputTab("My Tab");
            r.EnsureOutputVisible("My Tab");
            r.WriteOutput("My Tab", msg, elementId);
        }
    }
}
