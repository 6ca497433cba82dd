namespace EaIntegration
{
    /// <summary>
    /// Housekeeping run when the add-in starts, before the licence certificate is loaded.
    /// </summary>
    class MaintenanceRunner
    {
        /// <summary>
        /// Resets every registered singleton, so that nothing cached by an earlier start (licence
        /// counts, loaded templates, metamodel) outlives it.
        /// </summary>
        internal static void Initialize()
        {
            Configuration.SingletonRegistry.CleanupAll();
        }
    }
}
