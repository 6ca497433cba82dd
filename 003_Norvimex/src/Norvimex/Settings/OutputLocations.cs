/*
 * Resolves output and log folders and writes output files into them. The add-in folder comes from
 * the "AddInOutputDir" registry value, and the command-line folder comes from the OUTPUT_DIR
 * environment variable. Each falls back to a folder on the desktop, and PathResolver creates a
 * missing folder and stores the fallback when nothing was stored. Log folders are a "Log"
 * subfolder created on demand. Every property resolves again on each read, so each access touches
 * the registry or the environment and the disk.
 */
using Norvimex.Logging;
using System;
using System.IO;
using System.Windows.Forms;

namespace Norvimex.Settings
{
	internal class OutputLocations
	{
		private const string AddInOutputDirKey = "AddInOutputDir";

		private const string OutputDirVariable = "OUTPUT_DIR";

		private const string LogFileSuffix = "_Log.txt";

		internal const string ConfigFileExtension = ".lpsc";

		private static string DefaultAddInOutputDirectory = FileHelper.DesktopPath + "\\Norvimex_Output";

		private static string DefaultEnvironmentOutputDirectory = FileHelper.DesktopPath + "\\Norvimex_Cmd_Output";

		internal static string DefaultLogFilePath = FileHelper.DesktopPath + "\\NorvimexLog.txt";

		internal static string EnvironmentLogDirectory
		{
			get
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(OutputLocations.EnvironmentOutputDirectory + "\\Log");
				// When the subfolder cannot be created, the error is logged and null is returned.
				if (!directoryInfo.Exists)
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
				return directoryInfo.FullName;
			}
		}

		internal static string EnvironmentOutputDirectory
		{
			get
			{
				return PathResolver.ResolveDirectoryPath(SettingSource.EnvironmentVariable, "OUTPUT_DIR", OutputLocations.DefaultEnvironmentOutputDirectory, ValueLookupMode.WriteIfStoredValueNotFound, true);
			}
		}

		internal static string AddInLogDirectory
		{
			get
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(OutputLocations.AddInOutputDirectory + "\\Log");
				if (!directoryInfo.Exists)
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
				return directoryInfo.FullName;
			}
		}

		internal static string AddInOutputDirectory
		{
			get
			{
				return PathResolver.ResolveDirectoryPath(SettingSource.RegistryKey, "AddInOutputDir", OutputLocations.DefaultAddInOutputDirectory, ValueLookupMode.WriteIfStoredValueNotFound, true);
			}
			set
			{
				PathResolver.StoreDirectoryPath(SettingSource.RegistryKey, "AddInOutputDir", value, OutputLocations.DefaultAddInOutputDirectory, true);
			}
		}

		/// <summary>
		/// The file goes into the add-in output folder. It is opened only when the write succeeded
		/// and bOpenFile is set, and the result then reflects the open.
		/// </summary>
		internal static bool WriteOutputFile(string sOutputFileName, string sText, bool bFileShouldNotExist = false, bool bOpenFile = true)
		{
			string text = OutputLocations.AddInOutputDirectory + "\\" + sOutputFileName;
			bool flag = FileHelper.WriteFileText(text, sText, bFileShouldNotExist);
			if (flag & bOpenFile)
			{
				flag = ProcessHelper.OpenFile(text);
			}
			return flag;
		}
	}
}
