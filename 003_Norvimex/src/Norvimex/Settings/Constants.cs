/*
 * Declares whether a setting lookup may write a missing value, and where settings are read from.
 */
using Microsoft.Win32;

namespace Norvimex.Settings
{
    internal enum ValueLookupMode
    {
        Read,
        WriteIfStoredValueNotFound,
    }

    internal enum SettingSource
    {
        RegistryKey,
        EnvironmentVariable,
 
    }
}
