/*
 * Reads a directory path from the registry or an environment variable, falls back to a default,
 * and makes sure the directory exists. StoreDirectoryPath writes a path into the same stores. Both
 * methods log the error and return null when a folder cannot be created. RegistryKey storage goes
 * through RegistrySettings.Instance; environment storage uses process variables.
 */
using Norvimex.Logging;
using System;
using System.IO;

namespace Norvimex.Settings
{
	internal class PathResolver
	{
		internal static string GetEnvironmentValue(string sVariable)
		{
			return System.Environment.GetEnvironmentVariable(sVariable);
		}

		internal static string ResolveDirectoryPath(SettingSource variableStorage, string sVariable, string sDefaultValue, ValueLookupMode environmentVariableAccessMode, bool bCreateFolderIfItDoesNotExist)
		{
			string text = null;
			switch (variableStorage)
			{
			case SettingSource.RegistryKey:
				text = RegistrySettings.Instance.ReadRegistryValueOrDefault(sVariable, sDefaultValue);
				break;
			case SettingSource.EnvironmentVariable:
				text = System.Environment.GetEnvironmentVariable(sVariable);
				break;
			}
			// The flag marks that the default was used. Only then is the resolved path written
			// back, and only in WriteIfStoredValueNotFound mode. For example, with OUTPUT_DIR
			// unset and default "C:\X\Out", the folder is created and "C:\X\Out" is set as
			// OUTPUT_DIR for the process.
			bool flag = string.IsNullOrEmpty(text);
			if (flag)
			{
				text = sDefaultValue;
			}
			// If both the stored value and the default are empty, that value is returned without
			// touching the disk.
			if (!string.IsNullOrEmpty(text))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(text);
				if (!directoryInfo.Exists)
				{
					// Without permission to create, a missing folder is logged and null is
					// returned.
					if (bCreateFolderIfItDoesNotExist)
					{
						try
						{
							directoryInfo.Create();
						}
						catch (Exception ex)
						{
							Logger.LogError(ex.Message, false);
							return null;
						}
					}
					else
					{
						Logger.LogError("Directory not found: " + text, false);
						return null;
					}
				}
				// FullName turns a relative path into an absolute one based on the current
				// directory.
				text = directoryInfo.FullName;
				if (flag && environmentVariableAccessMode == ValueLookupMode.WriteIfStoredValueNotFound)
				{
					switch (variableStorage)
					{
					case SettingSource.RegistryKey:
						RegistrySettings.Instance.WriteRegistryValue(sVariable, text);
						break;
					case SettingSource.EnvironmentVariable:
						System.Environment.SetEnvironmentVariable(sVariable, text);
						break;
					}
				}
			}
			return text;
		}

		/// <summary>
		/// An empty value is replaced by the default. The chosen text is written to the store and
		/// returned, or null is returned if creating a folder fails.
		/// </summary>
		internal static string StoreDirectoryPath(SettingSource variableStorage, string sVariable, string sValue, string sDefaultValue, bool bCreateFolderIfItDoesNotExist)
		{
			string text = sValue;
			if (string.IsNullOrEmpty(text))
			{
				text = sDefaultValue;
			}
			DirectoryInfo directoryInfo = new DirectoryInfo(text);
			if (!directoryInfo.Exists)
			{
				directoryInfo = new DirectoryInfo(sDefaultValue);
				if (bCreateFolderIfItDoesNotExist)
				{
					try
					{
						directoryInfo.Create();
					}
					catch (Exception ex)
					{
						Logger.LogError(ex.Message, false);
						return null;
					}
				}
			}
			switch (variableStorage)
			{
			case SettingSource.RegistryKey:
				RegistrySettings.Instance.WriteRegistryValue(sVariable, text);
				break;
			case SettingSource.EnvironmentVariable:
				System.Environment.SetEnvironmentVariable(sVariable, text);
				break;
			}
			return text;
		}
	}
}
