namespace Messages
{
    /// <summary>
    /// Texts, names and queries of the add-in. Each readable name holds the plain value its callers
    /// need; a scrambled name stands for a text not known here and has no value.
    /// </summary>
    internal static class ReportMessages
    {
        // Registry settings (Configuration.RegistrySettings). Reads and writes take the full key
        // name; deletion opens the key below HKEY_CURRENT_USER and so takes the path under it.
        internal static readonly string RegistryKeyPath = @"HKEY_CURRENT_USER\Software\Norvimex";
        /// <summary>
        /// This is RegistryKeyPath without its HKEY_CURRENT_USER root. Change both together, or
        /// deletion misses the key that reads and writes use.
        /// </summary>
        internal static readonly string RegistryDeleteKeyPath = @"Software\Norvimex";
        internal static readonly string RegLoadSource = "LoadSource";
        internal static readonly string RegModelFolder = "ModelFolder";
        internal static readonly string RegModelFileName = "ModelFileName";
        internal static readonly string RegLocalFolder = "LocalFolder";
        internal static readonly string RegRepositoryFolder = "RepositoryFolder";
        internal static readonly string RegSettingsFolder = "SettingsFolder";
        internal static readonly string RegTemplateFolder = "TemplateFolder";
        internal static readonly string RegDesignTemplateFolder = "DesignTemplateFolder";
        internal static readonly string RegProfileFolder = "ProfileFolder";
        internal static readonly string RegCacheFolder = "CacheFolder";
        internal static readonly string RegTempFolder = "TempFolder";
        /// <summary>
        /// These are plain file names with no folder part.
        /// </summary>
        internal static readonly string ModelFileName = "NorvimexMDG.xml";
        internal static readonly string ConfigFileName = "NorvimexConfig.xml";

        // Values of the load source setting.
        internal static readonly string LoadSourceStandalone = "Standalone";
        internal static readonly string LoadSourceLocal = "Local";
        internal static readonly string LoadSourceRepository = "Repository";
        internal static readonly string LoadSourceRemote = "Remote";
        /// <summary>
        /// This is an alias, not a separate value, so comparing against either constant matches the
        /// same stored text.
        /// </summary>
        internal static readonly string LoadSourceRepositoryAlternate = LoadSourceRemote;

        // Connection counts (Configuration.UsageLimiter): {0} is the application name prefix, {1}
        // the host name, both already escaped by the caller.
        internal static readonly string LiteMaxConnections = "1";
        internal static readonly string ErrorNoRepository = "No repository is open.";
        internal static readonly string ErrorNoAddinServices = "The add-in services are not available.";
        /// <summary>
        /// {0} sits inside quotes, so any quote in the prefix must be doubled first. A % or _ in it
        /// acts as a LIKE wildcard, and the trailing % matches every program name that starts with
        /// the prefix.
        /// </summary>
        internal static readonly string SqlCountConnections = "SELECT COUNT(*) AS ConnectionCount FROM sys.dm_exec_sessions WHERE program_name LIKE '{0}%'";
        /// <summary>
        /// This narrows the count above to sessions whose host name equals {1} exactly.
        /// </summary>
        internal static readonly string SqlCountMyConnections = "SELECT COUNT(*) AS ConnectionCount FROM sys.dm_exec_sessions WHERE program_name LIKE '{0}%' AND host_name = '{1}'";
        /// <summary>
        /// This selects each result row. CountColumnName must match the AS ConnectionCount alias in
        /// both queries above.
        /// </summary>
        internal static readonly string XPathResultRow = "//Data/Row";
        internal static readonly string CountColumnName = "ConnectionCount";

        // Model security (Security.PermissionChecker): {0} is the login user's GUID, escaped by the
        // caller.
        internal static readonly string UserPermissionsQuery = "SELECT PermissionID FROM t_secuserpermission WHERE UserID = '{0}' UNION SELECT gp.PermissionID FROM t_secgrouppermission gp INNER JOIN t_secusergroup ug ON ug.GroupID = gp.GroupID WHERE ug.UserID = '{0}'";
        internal static readonly string UserGroupsQuery = "SELECT g.GroupName FROM t_secgroup g INNER JOIN t_secusergroup ug ON ug.GroupID = g.GroupID WHERE ug.UserID = '{0}'";
        /// <summary>
        /// The cloud user is a value under the same key as the other settings.
        /// </summary>
        internal static readonly string CloudUserRegistryKey = RegistryKeyPath;
        internal static readonly string CloudUserRegistryValue = "CloudUser";
        internal static readonly string SecurityAdministrators = "";

        // Host event properties and connector checks (EaIntegration.EaEventHandler).
        internal static readonly string StereotypeProperty = "Stereotype";
        internal static readonly string TypeProperty = "Type";
        internal static readonly string ClientIdProperty = "ClientID";
        internal static readonly string SupplierIdProperty = "SupplierID";
        internal static readonly string ConnectionNotInMetamodel = "The metamodel has no connection of type";
        /// <summary>
        /// Both labels end with a space so that a name can follow directly.
        /// </summary>
        internal static readonly string SourceLabel = "Source: ";
        internal static readonly string TargetLabel = "Target: ";
        internal static readonly string UnnamedElement = "(unnamed)";
        internal static readonly string InternalElementNotLicensed = "Changing Norvimex internal elements needs a licence.";
        internal static readonly string InternalElementProtected = "Norvimex internal elements cannot be changed.";

        // About window (EA.UX.Forms.MDGDeploymentWizard).
        internal static readonly string LoadedFromPrefix = "MDG loaded";
        internal static readonly string LoadedLocally = "locally";
        internal static readonly string LoadedRemoteChecked = "remotely (checked)";
        internal static readonly string LoadedRemoteUnchecked = "remotely (unchecked)";
        internal static readonly string LoadedFromUnknown = "from an unknown source";
        internal static readonly string CopyrightText = "Copyright (c) Norvimex";
        internal static readonly string VersionLabel = "Version";
        /// <summary>
        /// This takes one placeholder: "123" gives "(Build 123)".
        /// </summary>
        internal static readonly string BuildFormat = "(Build {0})";
        internal static readonly string BuildInfo = "2026-08-01";
        internal static readonly string EditionSuffix = "Edition";
        internal static readonly string KeyLabel = "Key:";
        internal static readonly string NoKeyText = "(none)";
        internal static readonly string ValidUntilLabel = "Valid until";
        internal static readonly string CustomerLabel = "Customer:";
        internal static readonly string QuantityLabel = "Quantity:";
        internal static readonly string UserSingular = "user";
        internal static readonly string UserPlural = "users";

        // Other texts.
        internal static readonly string CsvTempFolder = @"%TEMP%\Norvimex\Csv";
        internal static readonly string ElementsDictionaryEmpty = "The elements dictionary is empty.";
        internal static readonly string UndefinedStereotype = "The stereotype is not defined.";
        /// <summary>
        /// {0} takes the row limit: 500 gives "The report stops at its limit of 500 rows."
        /// </summary>
        internal static readonly string RowLimitExceeded = "The report stops at its limit of {0} rows.";

        internal static readonly string YxqhEhGQvxaz;
        internal static readonly string iaeeevwsTLKZ;
    }
}
