/*
 * Resolves a directory path from either a registry value or an environment variable, falls back to
 * a default, and makes sure the folder exists. GetOrCreateDirectory reads the stored value, then
 * creates or rejects a missing folder. It turns the result into a full path and can write that
 * path back to the same store. SetOrCreateDirectory stores a path supplied by the caller instead.
 * Failures are reported through MessageHelper.ShowError and come back as null rather than being
 * thrown.
 */
using System;
using EA;
using Utilities;
using NorvimexFeatures;
using System.IO;
using Microsoft.VisualBasic;
using App.DiagramMaintenance;
using Norvimex.Environment;

namespace Configuration
{
    class DirectoryResolver
    {
        /// <summary>
        /// Passes straight through to the process environment and returns null when the variable is
        /// not set.
        /// </summary>
        internal static string GetEnvironmentVariable(string sVariable)
        {
            return System.Environment.GetEnvironmentVariable(sVariable);
        }
        // Variable Storages
        internal static string GetOrCreateDirectory(SettingsLocation variableStorage, string sVariable, string sDefaultValue, StoredValueAccess environmentVariableAccessMode, bool bCreateFolderIfItDoesNotExist)
        {
            string dir = null;
            // Any other SettingsLocation value leaves dir null, which the next step treats as not
            // found.
            switch (variableStorage)
            {
                case SettingsLocation.RegistryKey:
                    dir = RegistrySettings.Instance.ReadRegistryValueOrDefault(sVariable, sDefaultValue);
                    break;

                case SettingsLocation.EnvironmentVariable:
                    dir = System.Environment.GetEnvironmentVariable(sVariable);
                    break;
            }

            // Holds true when the store gave null or empty, meaning the default is in use. It
            // later decides whether the resolved path is written back to the store.
            bool valueWasStoredInRegistry = string.IsNullOrEmpty(dir);

            if(valueWasStoredInRegistry)
            {
                dir = sDefaultValue;
            }

            // If the default is also null or empty, dir is returned as is and the file system is
            // never touched.
            if (!string.IsNullOrEmpty(dir))
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                if (!di.Exists)
                {
                    if (bCreateFolderIfItDoesNotExist)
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
                    else
                    {
                        MessageHelper.ShowError("Directory not found: " + dir, false);
                        return null;
                    }
                }
                // FullName turns a relative path into an absolute one, so callers and the stored
                // copy see the same form.
                dir = di.FullName;

                // Write-back happens only for a value that was missing, and only in
                // WriteIfStoredValueNotFound mode, so an existing stored value is never
                // overwritten here. For the environment variable, the change affects only this
                // process's environment.
                if (valueWasStoredInRegistry && (environmentVariableAccessMode == StoredValueAccess.WriteIfStoredValueNotFound))
                {
                    switch (variableStorage)
                    {
                        case SettingsLocation.RegistryKey:
                            RegistrySettings.Instance.WriteRegistryValue(sVariable, dir);
                            break;

                        case SettingsLocation.EnvironmentVariable:
                            System.Environment.SetEnvironmentVariable(sVariable, dir);
                            break;
                    }
                }
            }

            return dir;
        }

        internal static string SetOrCreateDirectory(SettingsLocation variableStorage, string sVariable, string sValue, string sDefaultValue, bool bCreateFolderIfItDoesNotExist)
        {
            // An empty sValue falls back to the default before the existence check.
            string dir = sValue;
            if (string.IsNullOrEmpty(dir))
            {
                dir = sDefaultValue;
            }

            DirectoryInfo di = new DirectoryInfo(dir);
            if (!di.Exists)
            {
                di = new DirectoryInfo(sDefaultValue);
                if (bCreateFolderIfItDoesNotExist)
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
            }

            // The path is written to the chosen store even when the folder already existed, so a
            // later GetOrCreateDirectory reads it instead of the default.
            switch (variableStorage)
            {
                case SettingsLocation.RegistryKey:
                    RegistrySettings.Instance.WriteRegistryValue(sVariable, dir);
                    break;

                case SettingsLocation.EnvironmentVariable:
                    System.Environment.SetEnvironmentVariable(sVariable, dir);
                    break;
            }

            return dir;
        }

    }


}
