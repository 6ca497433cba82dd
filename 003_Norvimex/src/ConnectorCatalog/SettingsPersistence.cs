/*
 * Points the shared language configuration at a repository file the user chooses. The repository
 * is opened, the language configuration element is given the storage mode and folder settings from
 * the registry, the configuration is reloaded, and the repository is closed again. Only after this
 * succeeds is the chosen path remembered in the registry settings. Verbose logging is switched on
 * while a repository is processed, and failures during opening or applying surface as
 * ConfigurationException, which SaveSharedSettings catches and logs.
 */
using System.Windows.Forms;
using ConnectorCatalog;
using System;
using System.IO;
using EA;
using Norvimex.Environment;

namespace ConnectorCatalog
{
    class SettingsPersistence
    {
        //*******************
        // File\Model Config
        //*******************

        internal static bool SaveSharedSettings()
        {
            var eaRepo = DiagramConversion.RepositoryManager.Instance;

            try
            {
                string sRepoPath = Norvimex.Logging.DialogHelper.BrowseForRepositoryFile(Norvimex.Settings.RegistrySettings.Instance.RepositoryCacheSetting);
                // A blank path means the dialog was cancelled, so nothing is opened or stored.
                if (string.IsNullOrWhiteSpace(sRepoPath))
                {
                    return false;
                }

                // The remembered repository path is overwritten only after the file opened and the
                // configuration applied.
                if (OpenRepositoryFile(sRepoPath))
                {
                    Norvimex.Settings.RegistrySettings.Instance.RepositoryCacheSetting = sRepoPath;
                }
                else
                {
                    return false;
                }
                // Reaches the success message and returns true only when opening and applying
                // succeeded.
                Norvimex.Logging.Logger.LogInfo("Settings successfully saved in shared production repository.", true, false);
                return true;
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError("Failed:\r\n" + ex.Message, false);
            }
            return false;
        }

        /// <summary>
        /// The repository is closed in the finally block whether or not applying succeeded, so the
        /// caller gets a result but no open repository.
        /// </summary>
        internal static bool OpenRepositoryFile(string repositoryFilePath)
        {
            DiagramConversion.RepositoryManager eaRepo = DiagramConversion.RepositoryManager.Instance;
            Boolean bResult = false;

            Norvimex.Logging.Logger.SetVerbose(true);
            try
            {

                bResult = eaRepo.OpenRepositoryFile(repositoryFilePath, true, false); 
                if (bResult)
                {
                    bResult = ApplyLanguageConfig();
                }
            }
            catch (Exception )
            {
                throw new Norvimex.Startup.ConfigurationException();
            }
            finally
            {
                if (eaRepo != null)
                {
                    eaRepo.CloseRepositoryFile();
                }
            }

            Norvimex.Logging.Logger.SetVerbose(false);
            return bResult;
        }

        /// <summary>
        /// Needs an open repository. Loads the configuration, passes the registry's storage mode,
        /// shared folder and local folder to EnsureAttribute for three string attributes of the
        /// config element, then reloads the configuration; returns false when loading fails or the
        /// element is missing.
        /// </summary>
        internal static bool ApplyLanguageConfig()
        {
            DiagramConversion.RepositoryManager eaRepo = DiagramConversion.RepositoryManager.Instance;
            Boolean bResult = false;
            Norvimex.Logging.Logger.SetVerbose(true);

            try
            {
                EA.Repository eaRep = eaRepo.Repository;

                LanguageConfiguration languageConfig = LanguageConfiguration.Instance;

                if (languageConfig.LoadConfiguration(true, false))
                {
                    EA.Element eaConfigElement = eaRep.GetElementByID(languageConfig.ConfigElementId);
                    if (eaConfigElement == null)
                    {
                        Norvimex.Logging.Logger.LogError("Language config element not found. ElementID=" + languageConfig.ConfigElementId.ToString(), false);
                        return false;
                    }
                    DiagramConversion.AttributeHelper.EnsureAttribute(eaConfigElement, "LoadMdgFrom", Norvimex.Settings.RegistrySettings.Instance.StorageMode , "string", false);
                    DiagramConversion.AttributeHelper.EnsureAttribute(eaConfigElement, "ProdFolder", Norvimex.Settings.RegistrySettings.Instance.SharedModelDirectory, "string", false);
                    DiagramConversion.AttributeHelper.EnsureAttribute(eaConfigElement, "ActiveFolder", Norvimex.Settings.RegistrySettings.Instance.LocalModelDirectory, "string", false);
                     
                    LanguageConfiguration.Instance.LoadConfiguration(true,true); // reset cache

                    bResult = true;                    
                }
            }
            catch (Exception )
            {
                throw new Norvimex.Startup.ConfigurationException();
            }

            Norvimex.Logging.Logger.SetVerbose(false);
            return bResult;
        }
    }
}
