/*
 * Options for reading stored values and where settings are kept.
 */
namespace Configuration
{
  enum StoredValueAccess
  {
    Read,
    WriteIfStoredValueNotFound
  }

  enum SettingsLocation
  {
    RegistryKey,
    EnvironmentVariable
  }
}
