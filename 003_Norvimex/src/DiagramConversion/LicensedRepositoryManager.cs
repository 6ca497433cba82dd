/*
 * Extends the base repository manager with an open that also checks the licence. It opens a
 * repository file through the inherited open logic and removes obsolete stereotypes when the MDG
 * is required. In some registry modes it then runs a profile readiness check. When running as the
 * PowerShell product component, it keeps the repository open only if the existing licence is a
 * professional edition within its user limit. Otherwise it closes the file and shuts EA down
 * before returning false. The licensed singleton shares the base class's _instance field.
 */
using EA;
using Norvimex.SoftwareProduct;
using System.Windows.Forms;

namespace DiagramConversion
{
    class LicensedRepositoryManager : RepositoryManager
    {
        internal static LicensedRepositoryManager LicensedInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LicensedRepositoryManager();
                }
                // The cast throws InvalidCastException if _instance was already created as a plain
                // RepositoryManager through Instance, InstanceFromRepository or
                // AttachToRunningApp, so this accessor must be the first to create the singleton.
                return (LicensedRepositoryManager)_instance;
            }
        }

        /// <summary>
        /// Returns the metamodel manager singleton; here it is used only to remove obsolete
        /// stereotypes after a successful open.
        /// </summary>
        internal static ConnectorCatalog.MetamodelManager LicenseManager
        {
            get
            {
                return ConnectorCatalog.MetamodelManager.GetInstance();
            }
        }

        /// <summary>
        /// Returns true when the repository is open and, for the PowerShell component, the licence
        /// passes; in offline mode it returns true without opening anything.
        /// </summary>
        internal bool OpenLicensedRepository(string sRepoFilePath, bool bShowErrorIfCannotOpenRepo, bool bLoadAddins = false, bool bMdgRequiredInRepo = false)
        {

            if (RepositoryManager.IsOfflineMode)
            {
                return true;
            }

            bool bIsOpen = false;

            bool bFileExists;
            // bFileExists is reused below for the shared-mode check, even when
            // EnsureRepositoryOpen returns false and no open is attempted.
            if (RepositoryLoader.EnsureRepositoryOpen(sRepoFilePath, bMdgRequiredInRepo, out bFileExists))
            {
                bIsOpen = OpenRepositoryFile(sRepoFilePath, bShowErrorIfCannotOpenRepo, bLoadAddins);
            }

            if (bIsOpen & bMdgRequiredInRepo)
            {
                LicensedRepositoryManager.LicenseManager.RemoveObsoleteStereotypes(Repository);
            }

            // The profile check runs before the open result is tested, so it also runs after a
            // failed open; since && binds tighter than ||, shared mode triggers it only when the
            // file did not already exist.
            if (Norvimex.Settings.RegistrySettings.Instance.IsDisabledMode || Norvimex.Settings.RegistrySettings.Instance.IsLocalStorageMode 
                || Norvimex.Settings.RegistrySettings.Instance.IsSharedMode && !bFileExists)
            {
                Norvimex.Startup.ProfileChecker.IsRepositoryReady();
            }

            if (!bIsOpen)
            {
                return false;
            }

            if (Norvimex.Menu.ProductComponent.Current.IsPowerShell)
            {
                // When there is no existing licence instance the check is skipped and the open
                // succeeds; the cast throws if the instance is of another licence type.
                Norvimex.Menu.CustomerLicense license = (Norvimex.Menu.CustomerLicense)NorvimexLicense.ExistingInstance;
                if (license != null)
                {
                    bool bIsValidLicense = license.IsProfessionalEdition();
                    if (!bIsValidLicense)
                    {
                        // With no registered licences the no-licence text is logged, otherwise the
                        // invalid-licence text.
                        if (Norvimex.Menu.LicenseRegistry.Instance.Count == 0)
                        {
                            Norvimex.Logging.Logger.LogError("\r\n" + ConfigKeys.ConfigNames.NoLicenseMessage, false);
                        }
                        else
                        {
                            Norvimex.Logging.Logger.LogError("\r\n" + ConfigKeys.ConfigNames.InvalidLicenseMessage, false);
                        }
                        CloseFileAndShutdown();

                        return false;
                    }
                    else
                    {
                        bool bValidProductForLicense = license.IsWithinUserLimit();                        
                        if (!bValidProductForLicense)
                        {
                            // The format receives 12, the recent login count and the licence's
                            // maximum user count as arguments 0, 1 and 2.
                            Norvimex.Logging.Logger.LogError(string.Format(ConfigKeys.ConfigNames.UserLimitExceededMessage, 12, Norvimex.Tasks.LoginStatistics.RecentLoginCount, license.MaxAllowedUsers) + "\r\n" + license.Message_PleaseOrder, false);

                            CloseFileAndShutdown();

                            return false;
                        }
                    }
                }
            }

            IsRepositoryOpen = true;
            return true;
        }

    }
}
