/*
 * Reads and writes the add-in's settings under one registry key, through a lazily created shared
 * instance. The load-source string decides whether the MDG is loaded locally, from the repository
 * or in standalone mode. Each folder property maps one-to-one to a named registry value, and the
 * file-path properties append fixed file names to those folders. Every getter goes to the registry
 * through RegistryReader on each call; nothing is cached in this class.
 */
using App.DiagramMaintenance;
using Messages;
using Microsoft.Win32;
using Utilities;

namespace Configuration
{
    class RegistrySettings
    {
        /// <summary>
        /// When true, LoadSource reports standalone without reading the registry, so the mode
        /// checks answer as if standalone.
        /// </summary>
        internal bool IsDefaultMode = false;
        static RegistrySettings instance;

        internal RegistrySettings()
        {
        }

        internal static RegistrySettings Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards, so Instance never
                // returns null.
                if (instance != null)
                {
                    return instance;
                }

                return (instance = new RegistrySettings());
            }
        }       

        // ***************** WHERE THE MDG IS LOADED FROM ***********************************

        internal bool IsLocal
        {
            get
            {
                // The comparison is an exact string match, so a stored value equal to none of the
                // known constants makes IsLocal, IsRepositorySource and IsStandaloneMode all
                // false.
                return LoadSource == ReportMessages.LoadSourceLocal;
            }
        }
        internal bool IsRepositorySource
        {
            get
            {
                // Two stored spellings both count as the repository source, so either one can be
                // written without changing this check.
                return LoadSource == ReportMessages.LoadSourceRepository || LoadSource == ReportMessages.LoadSourceRepositoryAlternate;
            }
        }
        internal bool IsStandaloneMode
        {
            get
            {
                return LoadSource == ReportMessages.LoadSourceStandalone;
            }
        }

        internal string LoadSource
        {
            get
            {
                if (IsDefaultMode)
                {
                    return ReportMessages.LoadSourceStandalone;
                }

                // A missing value reads as standalone, so with nothing written the add-in behaves
                // as standalone.
                return ReadRegistryValueOrDefault(ReportMessages.RegLoadSource, ReportMessages.LoadSourceStandalone);
            }
            set
            {
                WriteRegistryValue(ReportMessages.RegLoadSource, value);
            }
        }

        internal void SwitchToRepositorySource(bool bRestartNeeded = true)
        {
            // Returns before writing or showing a message when either repository value is already
            // set, so repeated calls do not repeat the notice.
            if (IsRepositorySource)
            {
                return;
            }

            // Always writes the primary repository constant, never the alternate one.
            LoadSource = ReportMessages.LoadSourceRepository;

            string sMessage = "Configuration updated to load the MDG from the repository because the MDG is available there.";
            if (bRestartNeeded)
            {
                sMessage += "\r\nPlease restart Sparx EA for the change to take effect.";
            }
            // The message is shown after the registry write, so the setting is saved whatever the
            // user does with the dialog.
            MessageHelper.ShowInfo(sMessage, true, false);
        }

        // ****************** WHERE THE MDG CAN BE DOWNLOADED ********************************

        internal string ModelFilePath
        {
            get
            {
                // Uses the fixed ReportMessages.ModelFileName, not the configurable ModelFileName
                // property below.
                return ModelFolder + "\\" + ReportMessages.ModelFileName;
            }
        }
        internal string ConfigFilePath
        {
            get
            {
                // Built the same way as LocalConfigPath, from LocalFolder rather than ModelFolder.
                return LocalFolder + "\\" + ReportMessages.ConfigFileName;
            }
        }
        internal string RepositoryModelPath
        {
            get
            {
                return RepositoryFolder + "\\" + ReportMessages.ModelFileName;
            }
        }
        internal string RepositoryConfigPath
        {
            get
            {
                return RepositoryFolder + "\\" + ReportMessages.ConfigFileName;
            }
        }
        internal string LocalModelPath
        {
            get
            {
                return LocalFolder + "\\" + ReportMessages.ModelFileName;
            }
        }
        internal string LocalConfigPath
        {
            get
            {
                return LocalFolder + "\\" + ReportMessages.ConfigFileName;
            }
        }

        // PATHS AND FILE NAMES CONFIGURATION

        internal string ModelFolder
        {
            // No default is applied to these reads, unlike LoadSource, so a missing value comes
            // back as whatever RegistryReader.ReadString returns for it.
            get { return ReadRegistryValue(ReportMessages.RegModelFolder); }
            set { WriteRegistryValue(ReportMessages.RegModelFolder, value); }
        }

        internal string ModelFileName
        {
            get { return ReadRegistryValue(ReportMessages.RegModelFileName); }
            set { WriteRegistryValue(ReportMessages.RegModelFileName, value); }
        }

        internal string LocalFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegLocalFolder); }
            set { WriteRegistryValue(ReportMessages.RegLocalFolder, value); }
        }

        internal string RepositoryFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegRepositoryFolder); }
            set { WriteRegistryValue(ReportMessages.RegRepositoryFolder, value); }
        }

        internal string SettingsFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegSettingsFolder); }
            set { WriteRegistryValue(ReportMessages.RegSettingsFolder, value); }
        }

        internal string TemplateFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegTemplateFolder); }
            set { WriteRegistryValue(ReportMessages.RegTemplateFolder, value); }
        }

        internal string DesignTemplateFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegDesignTemplateFolder); }
            set { WriteRegistryValue(ReportMessages.RegDesignTemplateFolder, value); }
        }

        internal string ProfileFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegProfileFolder); }
            set { WriteRegistryValue(ReportMessages.RegProfileFolder, value); }
        }

        internal string CacheFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegCacheFolder); }
            set { WriteRegistryValue(ReportMessages.RegCacheFolder, value); }
        }

        internal string TempFolder
        {
            get { return ReadRegistryValue(ReportMessages.RegTempFolder); }
            set { WriteRegistryValue(ReportMessages.RegTempFolder, value); }
        }

        internal string ReadRegistryValue(string sValueName)
        {
            return RegistryReader.ReadString(ReportMessages.RegistryKeyPath, sValueName);
        }

        internal string ReadRegistryValueOrDefault(string sValueName, string sDefaultValue)
        {
            return RegistryReader.ReadStringOrDefault(ReportMessages.RegistryKeyPath, sValueName, sDefaultValue);
        }

        internal int ReadRegistryInt(string sValueName)
        {
            // -1 is passed as the fallback value, so callers see -1 when RegistryReader falls back
            // to it.
            return RegistryReader.ReadInt(ReportMessages.RegistryKeyPath, sValueName, -1);
        }

        internal void WriteRegistryValue(string sValueName, string sValue)
        {
            RegistryReader.WriteString(ReportMessages.RegistryKeyPath, sValueName, sValue);
        }

        internal void WriteRegistryInt(string sValueName, int iValue)
        {
            RegistryReader.WriteInt(ReportMessages.RegistryKeyPath, sValueName, iValue);
        }

        internal void DeleteRegistryValue(string sValueName)
        {
            // Deletion uses RegistryDeleteKeyPath, a separate key path from the one every read and
            // write here uses.
            RegistryReader.DeleteValue(ReportMessages.RegistryDeleteKeyPath, sValueName);
        }

    }
}
