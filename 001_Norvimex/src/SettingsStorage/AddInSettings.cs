using Configuration;

namespace SettingsStorage
{
    /// <summary>
    /// Where the add-in loads its MDG from, as the MDG loader asks it; the answers come from the
    /// load source stored by Configuration.RegistrySettings.
    /// </summary>
    class AddInSettings
    {
        static AddInSettings instance;

        internal static AddInSettings Instance
        {
            get { return instance ?? (instance = new AddInSettings()); }
        }

        internal bool UseMdgFiles
        {
            get { return RegistrySettings.Instance.IsLocal; }
        }

        internal bool UseRepositoryMdg
        {
            get { return RegistrySettings.Instance.IsRepositorySource; }
        }

        /// <summary>
        /// The default (standalone) load source, in which the add-in's own MDG is loaded with the
        /// metamodel customizations stored for it.
        /// </summary>
        internal bool UseMetamodelCustomizations
        {
            get { return RegistrySettings.Instance.IsStandaloneMode; }
        }

        /// <summary>
        /// The MDG was found in the repository: from now on it is loaded from there.
        /// </summary>
        internal void SetMdgLoadedInRepository(bool bRestartNeeded)
        {
            RegistrySettings.Instance.SwitchToRepositorySource(bRestartNeeded);
        }
    }

    /// <summary>
    /// The user's choice of MDG source, as the metamodel manager asks it.
    /// </summary>
    class UserSettings
    {
        internal static UserSettings MdgSourceOption = new UserSettings();

        internal bool IsFiles
        {
            get { return RegistrySettings.Instance.IsLocal; }
        }

        internal bool IsRepository
        {
            get { return RegistrySettings.Instance.IsRepositorySource; }
        }
    }
}
