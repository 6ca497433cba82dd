/*
 * A singleton created on first use that reads and writes string and int values under the
 * ConfigNames.rfTPcWTsTKnA registry key through RegistryHelper. It derives a storage mode and file
 * paths from those values. The mode checks compare the stored StorageMode string with ConfigNames
 * constants, and ForceDisabledMode can override that string. Directory and path properties read
 * the registry on every access and cache nothing, so a write is seen by the next read.
 */
using Norvimex.Logging;
using ConfigKeys;

using System.Windows.Forms;

namespace Norvimex.Settings
{
	internal class RegistrySettings
	{
		private static RegistrySettings instance;

		/// <summary>
		/// When set, StorageMode reports StorageModeAddIn without reading the registry, so
		/// IsDisabledMode is true. The StorageMode setter still writes to the registry.
		/// </summary>
		internal bool ForceDisabledMode;

		internal static RegistrySettings Instance
		{
			get
			{
				if (RegistrySettings.instance != null)
				{
					return RegistrySettings.instance;
				}
				RegistrySettings.instance = new RegistrySettings();
				return RegistrySettings.instance;
			}
		}

		internal bool IsLocalStorageMode
		{
			get
			{
				return this.StorageMode == ConfigNames.StorageModeFiles;
			}
		}

		internal bool IsSharedMode
		{
			get
			{
				// Two stored values count as shared: StorageModeRepository and
				// ConfigNames.uaHwPUAotOez.
				return this.StorageMode == ConfigNames.StorageModeRepository || this.StorageMode == ConfigNames.uaHwPUAotOez;
			}
		}

		internal bool IsDisabledMode
		{
			get
			{
				return this.StorageMode == ConfigNames.StorageModeAddIn;
			}
		}

		internal string StorageMode
		{
			get
			{
				string result;
				if (this.ForceDisabledMode)
				{
					result = ConfigNames.StorageModeAddIn;
				}
				else
				{
					// With no stored value the default is StorageModeAddIn, so an unconfigured
					// install reports disabled mode.
					result = this.ReadRegistryValueOrDefault(ConfigNames.opfLwJtpqmJz, ConfigNames.StorageModeAddIn);
				}
				return result;
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.opfLwJtpqmJz, value);
			}
		}

		/// <summary>
		/// Each path is a directory value plus a file name. If the directory value comes back null,
		/// the path begins with the separator because C# treats null as empty in concatenation.
		/// </summary>
		internal string LocalPrimaryFilePath
		{
			get
			{
				return this.LocalModelDirectory + "\\" + ConfigNames.GPqHQcNmwXCy;
			}
		}

		internal string SharedSecondaryFilePath
		{
			get
			{
				return this.SharedModelDirectory + "\\" + ConfigNames.fcvXPZjXsXwD;
			}
		}

		internal string RepositoryPrimaryFilePath
		{
			get
			{
				return this.RepositoryModelDirectory + "\\" + ConfigNames.GPqHQcNmwXCy;
			}
		}

		internal string RepositorySecondaryFilePath
		{
			get
			{
				return this.RepositoryModelDirectory + "\\" + ConfigNames.fcvXPZjXsXwD;
			}
		}

		internal string SharedPrimaryFilePath
		{
			get
			{
				return this.SharedModelDirectory + "\\" + ConfigNames.GPqHQcNmwXCy;
			}
		}

		internal string SharedSecondaryFilePathCopy
		{
			get
			{
				return this.SharedModelDirectory + "\\" + ConfigNames.fcvXPZjXsXwD;
			}
		}

		internal string LocalModelDirectory
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.kbRiciChBaQO);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.kbRiciChBaQO, value);
			}
		}

		internal string ModelPathSetting
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.pZxItMkNWSRb);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.pZxItMkNWSRb, value);
			}
		}

		internal string SharedModelDirectory
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.vstnRyWrRMry);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.vstnRyWrRMry, value);
			}
		}

		internal string RepositoryModelDirectory
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.qUVURcJCUWSM);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.qUVURcJCUWSM, value);
			}
		}

		internal string RepositoryOptionSetting
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.kckpKjrEbcVy);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.kckpKjrEbcVy, value);
			}
		}

		internal string SharedRepositoryValue
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.bPnkClDcrFNM);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.bPnkClDcrFNM, value);
			}
		}

		internal string RepositoryUrlSetting
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.zJceODnRdMsU);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.zJceODnRdMsU, value);
			}
		}

		internal string RepositoryUserSetting
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.BGMErdAxlgIF);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.BGMErdAxlgIF, value);
			}
		}

		internal string RepositoryTimeoutSetting
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.xQwCjOgtfgpn);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.xQwCjOgtfgpn, value);
			}
		}

		internal string RepositoryCacheSetting
		{
			get
			{
				return this.ReadRegistryValue(ConfigNames.jjAINeJIaNDa);
			}
			set
			{
				this.WriteRegistryValue(ConfigNames.jjAINeJIaNDa, value);
			}
		}

		internal RegistrySettings()
		{
		}

		/// <summary>
		/// Does nothing when either shared value is already stored. Otherwise it stores
		/// StorageModeRepository and logs an info message, adding a restart note when
		/// bRestartNeeded is true.
		/// </summary>
		internal void SwitchToRepositoryMode(bool bRestartNeeded = true)
		{
			bool flag = this.IsSharedMode;
			if (!flag)
			{
				this.StorageMode = ConfigNames.StorageModeRepository;
				string text = "Configuration updated to load the MDG from the repository because the MDG is available there.";
				if (bRestartNeeded)
				{
					text += "\r\nPlease restart Sparx EA for the change to take effect.";
				}
				Logger.LogInfo(text, true, false);
			}
		}

		internal string ReadRegistryValue(string sValueName)
		{
			return RegistryHelper.GetStringValue(ConfigNames.rfTPcWTsTKnA, sValueName);
		}

		internal string ReadRegistryValueOrDefault(string sValueName, string sDefaultValue)
		{
			return RegistryHelper.GetStringValueOrDefault(ConfigNames.rfTPcWTsTKnA, sValueName, sDefaultValue);
		}

		/// <summary>
		/// Passes -1 as the default to RegistryHelper.GetIntValue.
		/// </summary>
		internal int ReadRegistryInt(string sValueName)
		{
			return RegistryHelper.GetIntValue(ConfigNames.rfTPcWTsTKnA, sValueName, -1);
		}

		internal void WriteRegistryValue(string sValueName, string sValue)
		{
			RegistryHelper.SetStringValue(ConfigNames.rfTPcWTsTKnA, sValueName, sValue);
		}

		internal void WriteRegistryInt(string sValueName, int iValue)
		{
			RegistryHelper.SetIntValue(ConfigNames.rfTPcWTsTKnA, sValueName, iValue);
		}

		/// <summary>
		/// Uses the ConfigNames.IxdWBdfVzYAC key through DeleteUserValue, not the rfTPcWTsTKnA key
		/// that the read and write methods use.
		/// </summary>
		internal void DeleteRegistryValue(string sValueName)
		{
			RegistryHelper.DeleteUserValue(ConfigNames.IxdWBdfVzYAC, sValueName);
		}
	}
}
