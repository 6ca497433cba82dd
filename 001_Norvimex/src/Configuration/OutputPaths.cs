/*
 * Supplies the add-in's output and log locations and writes result files into the output folder.
 * Both output folders come from DirectoryResolver: one is stored in the registry, the other in the
 * OUTPUT_DIR environment variable. Each defaults to a folder under the application data folder and
 * is created on first access. The log folders are a Log subfolder of each. Every property access
 * resolves the path again, and a folder creation error shows a message and yields null.
 */
using System;
using System.IO;
using App.DiagramMaintenance;
using Messages;
using Utilities;

namespace Configuration
{
    class OutputPaths
    {
        const string RegistryOutputDirKey = "AddInOutputDir";
        const string EnvironmentOutputDirVariable = "OUTPUT_DIR";

        const string LogFileSuffix = "_Log.txt";

        internal const string LpscExtension = ".lpsc";

        /// <summary>
        /// Static initialisers run once, so these defaults are fixed from FileChecker.AppDataFolder
        /// when the class is first used.
        /// </summary>
        static string DefaultRegistryOutputDir = Utilities.FileChecker.AppDataFolder + "\\Norvimex_Output";
        static string DefaultEnvironmentOutputDir = Utilities.FileChecker.AppDataFolder + "\\Norvimex_Cmd_Output";
        internal static string LogFilePath = Utilities.FileChecker.AppDataFolder + "\\NorvimexLog.txt";

        internal static string LogDirectory
        {
            get
            {
                // Reads EnvironmentOutputDir on every access, which also writes OUTPUT_DIR into
                // the process environment the first time it is missing.
                DirectoryInfo di = new DirectoryInfo(EnvironmentOutputDir + "\\Log"); 
                if (!di.Exists)
                {
                    try
                    {
                        di.Create();
                    }
                    catch (Exception ex)
                    {
                        MessageHelper.ShowError(ex.Message, false);
                        return null;
                    }
                }
                return di.FullName;
            }
        }

        internal static string EnvironmentOutputDir
        {
            get
            {
                return DirectoryResolver.GetOrCreateDirectory(SettingsLocation.EnvironmentVariable, OutputPaths.EnvironmentOutputDirVariable, OutputPaths.DefaultEnvironmentOutputDir, StoredValueAccess.WriteIfStoredValueNotFound, true);
            }
        }

        internal static string RegistryLogDirectory
        {
            get
            {
                DirectoryInfo di = new DirectoryInfo(RegistryOutputDir + "\\Log");
                if (!di.Exists)
                {
                    try
                    {
                        di.Create();
                    }
                    catch (Exception ex)
                    {
                        MessageHelper.ShowError(ex.Message, false);
                        return null;
                    }
                }
                return di.FullName;
            }
        }

        internal static string RegistryOutputDir
        {
            get
            {
                return DirectoryResolver.GetOrCreateDirectory(SettingsLocation.RegistryKey, RegistryOutputDirKey, OutputPaths.DefaultRegistryOutputDir, StoredValueAccess.WriteIfStoredValueNotFound, true);
            }
            // The resolved path returned by SetOrCreateDirectory is discarded; the getter later
            // reads the value back from the registry.
            set
            {
                DirectoryResolver.SetOrCreateDirectory(SettingsLocation.RegistryKey, OutputPaths.RegistryOutputDirKey, value, OutputPaths.DefaultRegistryOutputDir, true);
            }
        }

        internal static bool WriteOutputFile(string sOutputFileName, string sText, bool bFileShouldNotExist = false, bool bOpenFile = true)
        {
            // Resolving here may create the registry output folder and store its default path if
            // none was configured.
            string OUTPUT_DIR = RegistryOutputDir;
            string outputFullPathName = OUTPUT_DIR + "\\" + sOutputFileName;

            bool ok = FileChecker.WriteTextFile(outputFullPathName, sText, bFileShouldNotExist);
            // The file is opened only after a successful write, and the result then reflects
            // whether opening succeeded. For example, if the write succeeds but the open fails,
            // the method returns false.
            if (ok && bOpenFile)
            {
                ok = FileOpener.Open(outputFullPathName);
            }

            return ok;
        }

    }
}
