namespace SettingsStorage
{
    /// <summary>
    /// The registry of Configuration.SingletonRegistry, under the namespace some callers use.
    /// </summary>
    class SingletonRegistry : Configuration.SingletonRegistry
    {
    }
}
