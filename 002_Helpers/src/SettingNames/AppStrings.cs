namespace SettingNames
{
    /// <summary>
    /// Texts and settings of the licence store, the version and the computer ID.
    /// </summary>
    internal static class AppStrings
    {
        // - licence store (Versioning.FileStore, MainWindow)
        internal const string DefaultLicenseFolder = @"%APPDATA%\Norvimex\Licenses";
        internal const string LicenseFolderVariable = "NORVIMEX_LICENSE_FOLDER";
        internal const string LicenseExtension = ".lic";
        internal const string LicenseFileExtension = LicenseExtension;
        internal const string LicenseSearchPattern = "*" + LicenseExtension;

        // - version and title (Versioning.SemanticVersion)
        internal const string MajorVersion = "1";
        internal const string MinorVersion = "0";
        internal const string PatchVersion = "0";
        internal const string ProductTitle = "Norvimex";
        internal const string CopyrightFormat = "Copyright {0}";
        internal const string CopyrightHolder = "Norvimex";
        internal const string InvalidVersionMessage = "Invalid version:";

        // - computer ID (Activation.ActivationInfo)
        internal const string ProductKeyName = "Product";
        internal const string ComputerKeyName = "Computer";
        internal const string KeyMask = "Norvimex";

        // - dates (Helpers.DateTimeFormats)
        internal const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        internal const string DisplayDateTimeFormat = "yyyy-MM-dd HH:mm";
    }
}
