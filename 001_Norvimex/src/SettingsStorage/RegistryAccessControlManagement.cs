/*
 * Settings enums: whether a read may store a missing value, and which storage backend is used.
 */
using Microsoft.Win32;

namespace SettingsStorage
{
    internal enum SettingsAccessMode
                {
                    Read,
                    WriteIfStoredValueNotFound            
                }

    enum SettingsStore
    {
        RegistryKey
        , EnvironmentVariable
    }
}
