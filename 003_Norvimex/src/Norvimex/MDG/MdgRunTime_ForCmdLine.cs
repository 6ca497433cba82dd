/*
 * Checks how many copies of a named MDG a SQL repository holds and acts on the count: one copy
 * switches the settings to repository mode, none (when required) imports the given XML text, and
 * more than one is an error. The Norvimex wrapper fixes the name and delegates to the general
 * method. A null repository or connection returns false, and any exception is logged with the
 * repository path and gives false.
 */
using System;
using System.Linq;
using Norvimex.Data;

namespace Norvimex.MDG
{
    static class MdgRunTime_ForCmdLine
    {
        /// <summary>
        /// Returns false unconditionally without reading or changing any configuration.
        /// </summary>
        internal static bool NormalizeConfigForCommandLineProgramLoadingMdgFromRepository()
        {
            return false;
        }

        /// <summary>
        /// Wrapper that fixes the MDG name to "NORVIMEX".
        /// </summary>
        internal static bool SqlImportNorvimexMdgFromStringIfNecessary(string sSourceRepoPathName, string sMdg, bool bMdgRequiredInRepo, out bool bMdgWasFoundInRepo)
        {
            return SqlImportMdgFromStringIfNecessary(sSourceRepoPathName, sMdg, "NORVIMEX", bMdgRequiredInRepo, out bMdgWasFoundInRepo);
        }

        internal static bool SqlImportMdgFromStringIfNecessary(string sSourceRepoPathName, string sMdg, string sMdgName, bool bMdgRequiredInRepo, out bool bMdgWasFoundInRepo)
        {
            bool bRetVal = true;
            Providers.RepoConnection connection = null;
            // Assigned before the try so the out value is defined as false on every early return
            // and on exceptions.
            bMdgWasFoundInRepo = false;

            try
            {
                SqlRepository repository = SqlRepository.CreateInstance(sSourceRepoPathName);
                if (repository == null) return false;

                connection = repository.GetNewConnection();

                if (connection == null) return false;

                // The count drives every outcome: above 1 fails; exactly 1 sets the found flag; 0
                // imports only when required, otherwise the method returns true having done
                // nothing.
                long lng = repository.CountInstancesOfSameMdgLoadedInRepo(connection, sMdgName);
                if (lng > 1)
                {
                    Norvimex.Logging.Logger.LogError("Multiple instances of the MDG '" + sMdgName + "' are loaded in the repository." + "\r\n" +
                                                        "Please delete the duplicates before importing the MDG again.", false);
                    return false;
                }

                bMdgWasFoundInRepo = lng == 1;
                // Example: lng = 0 with bMdgRequiredInRepo = true gives true; lng = 0 with false
                // skips the import.
                bool bforce = lng == 0 & bMdgRequiredInRepo;

                if (bMdgWasFoundInRepo) // No need to re-import
                {
                    Norvimex.Settings.RegistrySettings.Instance.SwitchToRepositoryMode(false); // Since the imported and the embedded would be identical, prefers always the import-as-you-use
                }
                else if (bforce) // Not found, but we need to temporarly import it (not in the repository) for some special kind of queries
                {
                    // The import's success becomes the method's return value.
                    bRetVal = Norvimex.Startup.SqlMdgStore.ImportMdgXmlText(connection, sMdg, sMdgName);

                    // Success or failure of the import is logged only in shared mode.
                    if (Norvimex.Settings.RegistrySettings.Instance.IsSharedMode)
                    {
                        if (bRetVal)
                            Norvimex.Logging.Logger.LogError("MDG was missing in the repository. The default MDG was temporarily imported in and deleted from the repository instead.", false);
                        else
                            Norvimex.Logging.Logger.LogError("MDG is missing in the repository. Could NOT temporarily import the default MDG in the repository instead.", false);
                    }
                }
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError(ex.Message + "\r\n" + sSourceRepoPathName, false);
                bRetVal = false;
            }

            return bRetVal;
        }
    }
}
