namespace Strings
{
    /// <summary>
    /// Texts and settings read by the licence classes (NorvimexFeatures). Each readable name holds the
    /// plain value its callers need; a scrambled name stands for a text not known here and has no
    /// value, except the four parsed as numbers (version parts and grace days), which hold the
    /// neutral number 0 so that the parse succeeds.
    /// </summary>
    internal static class Resources2
    {
        // Edition names, shown and parsed by ProductEdition.
        internal static readonly string LiteEditionName = "Lite";
        internal static readonly string StandaloneEditionName = "Standalone";
        internal static readonly string ProfessionalEditionName = "Professional";
        internal static readonly string TeamEditionName = "Team";
        internal static readonly string CorporateEditionName = "Corporate";
        internal static readonly string AdministratorEditionName = "Administrator";
        internal static readonly string UltimateEditionName = "Ultimate";
        internal static readonly string ServerEditionName = "Server";
        internal static readonly string UnknownEditionMessage = "Unknown edition:";

        // Component names, shown and parsed by SoftwareComponent.
        internal static readonly string EaAddInName = "Norvimex Add-In";
        internal static readonly string PowerShellName = "Norvimex PowerShell";
        internal static readonly string CustomizationWorkbenchName = "Norvimex Customization Workbench";
        internal static readonly string LanguageTransformerName = "Norvimex LanguageTransformer";
        internal static readonly string UnknownComponentMessage = "Unknown component:";

        // Build and product texts (dates as yyyy-MM-dd).
        internal static readonly string BuildDate = "2026-08-01";
        /// <summary>
        /// This takes one placeholder: "123" gives "(Build 123)".
        /// </summary>
        internal static readonly string BuildInfoFormat = "(Build {0})";
        internal static readonly string BuildInfo = BuildDate;
        internal static readonly string CopyrightNotice = "Copyright (c) Norvimex";

        // Licence checks of LicenseManagerBase and EaLicenseManager.
        internal static readonly string LegacyLicenseCutoffDate = "2000-01-01";
        internal static readonly string TemporaryLicenseEndDate = "2000-01-01";
        internal static readonly string AllowedCompanyKeywords = "Norvimex";
        /// <summary>
        /// %APPDATA% is an environment variable reference and has to be expanded before use. The
        /// file name is kept apart in LicenseFileName.
        /// </summary>
        internal static readonly string LicenseFolder = @"%APPDATA%\Norvimex\Licenses";
        internal static readonly string LicenseFileName = "Norvimex.lic";
        /// <summary>
        /// {0} takes the expiry date.
        /// </summary>
        internal static readonly string LicenseExpiredMessage = "The licence expired on {0}.";
        /// <summary>
        /// This takes two placeholders: {0} is the end date of the licence, and {1} is filled by
        /// the caller.
        /// </summary>
        internal static readonly string LicenseOlderThanBuildMessage = "The licence, valid until {0}, does not cover this build of {1}.";
        /// <summary>
        /// {0} is the contact to show.
        /// </summary>
        internal static readonly string ContactMessageFormat = "Please contact {0}.";
        internal static readonly string SupportContact = "Norvimex support";
        internal static readonly string MaxUsersLabel = "Users:";
        internal static readonly string ExpiryDateLabel = "Expires:";
        internal static readonly string CompanyLabel = "Company:";
        internal static readonly string DefaultReportRowLimit = "0";
        internal static readonly string DefaultLicenseFormat = "0";
        internal static readonly string DefaultMaxUsers = "1";

        // Parsed as numbers.
        internal static readonly string BjzEkkrfDRvE = "0";
        internal static readonly string lOswOjRirePg = "0";
        internal static readonly string oTLJZXqFvQPF = "0";
        internal static readonly string sRHqkBFKtdsV = "0";

        internal static readonly string AbBAprVYMCAn;
        internal static readonly string BbqrpaTDBaZu;
        internal static readonly string EFqGjTyLhJDd;
        internal static readonly string EQMfKkOfmNBi;
        internal static readonly string HhfXsPwRuoSN;
        internal static readonly string LfQcFDNosXgq;
        internal static readonly string LgRGVgEgZJZv;
        internal static readonly string LwoERgupNNuN;
        internal static readonly string NMQUbhaOVDlK;
        internal static readonly string NPlIUsCjvEio;
        internal static readonly string NUSATQPZPaxq;
        internal static readonly string NXbifuvRvnCo;
        internal static readonly string ObOzAPniWxSp;
        internal static readonly string QNkxDnbvWoek;
        internal static readonly string QOvjcBCLpumj;
        internal static readonly string RJXkiMzOzAIZ;
        internal static readonly string SePYmsOdPXyV;
        internal static readonly string SgpdDPLmIUNA;
        internal static readonly string SxuBHOtYQnIs;
        internal static readonly string UGYwjwLEPKlj;
        internal static readonly string UbxgzuhtawXN;
        internal static readonly string UzDDJICjXlku;
        internal static readonly string bxOvdQTqgrsA;
        internal static readonly string cXzXIWptaart;
        internal static readonly string cdfgQMrDdFmv;
        internal static readonly string czTuzoYqUruM;
        internal static readonly string hwJmvTMwhYzS;
        internal static readonly string iKDGWCwAlHfS;
        internal static readonly string oooQxeNrkakY;
        internal static readonly string pJpjjgRntCCQ;
        internal static readonly string pQULkFpuTljM;
        internal static readonly string sJXgiOQReqxP;
        internal static readonly string sdGdPcuaKXxD;
        internal static readonly string wjscaIxNhLgB;
    }
}
