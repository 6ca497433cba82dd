namespace MenuCommands
{
    /// <summary>
    /// How the running component executes its commands. Batch mode is the PowerShell component:
    /// it reports each step as text and leaves the model view alone.
    /// </summary>
    class CommandRunner
    {
        internal static CommandRunner Current = new CommandRunner();

        internal bool IsBatchMode
        {
            get { return NorvimexFeatures.ProductInfo.Current.IsPowerShell; }
        }
    }

    /// <summary>
    /// Whether a user is there to answer questions: only the add-in runs attended.
    /// </summary>
    class ExecutionMode
    {
        internal static ExecutionMode Current = new ExecutionMode();

        internal bool IsUnattended
        {
            get { return NorvimexFeatures.ProductInfo.Current.IsNotAddIn; }
        }
    }

    /// <summary>
    /// The repository the commands work on: the host's repository held by RepositoryHolder.
    /// </summary>
    class RepositoryCommands
    {
        internal static RepositoryCommands Instance = new RepositoryCommands();

        internal EA.Repository ActiveRepository
        {
            get { return App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository; }
        }
    }
}
