namespace ConfigKeys
{
    /// <summary>
    /// Names, texts and queries of the shared core and the language transformer. Each readable name
    /// holds the plain value its callers need; a scrambled name stands for a text not known here and
    /// has no value, except those used as a format ("") or parsed as a number ("0"), which hold a
    /// neutral value so that the call succeeds.
    /// </summary>
    internal static class ConfigNames
    {
        // Licence store (Norvimex.Menu.LicenseFileLocator), the same as the licence manager's.
        internal static readonly string DefaultLicenseFolder = @"%APPDATA%\Norvimex\Licenses";
        internal static readonly string LicenseFolderVariable = "NORVIMEX_LICENSE_FOLDER";
        internal static readonly string LicenseFileExtension = ".lic";
        /// <summary>
        /// Built from LicenseFileExtension so the search pattern and the extension stay in step; it
        /// reads "*.lic".
        /// </summary>
        internal static readonly string LicenseFilePattern = "*" + LicenseFileExtension;

        // Licence records (Norvimex.Menu.LicenseRecord): XML element names, defaults, report labels.
        internal static readonly string RootElementName = "License";
        internal static readonly string FormatVersionElement = "FormatVersion";
        internal static readonly string ProductVersionElement = "ProductVersion";
        internal static readonly string ExtraNotesElement = "ExtraNotes";
        internal static readonly string AddOnDetailsElement = "AddOnDetails";
        internal static readonly string SerialNumberElement = "SerialNumber";
        internal static readonly string CustomerNameElement = "CustomerName";
        internal static readonly string IssueDateElement = "IssueDate";
        internal static readonly string ExpiryDateElement = "ExpiryDate";
        internal static readonly string SecondaryInfoElement = "SecondaryInfo";
        internal static readonly string LicenseIdElement = "LicenseId";
        internal static readonly string ProductLineElement = "ProductLine";
        internal static readonly string ContactInfoElement = "ContactInfo";
        internal static readonly string EditionLevelElement = "EditionLevel";
        internal static readonly string UpdateLevelElement = "UpdateLevel";
        internal static readonly string LicenseTypeElement = "LicenseType";
        internal static readonly string LicenseModeElement = "LicenseMode";
        internal static readonly string MaxUsersElement = "MaxUsers";
        internal static readonly string MaxSeatsElement = "MaxSeats";
        internal static readonly string MaxModelsElement = "MaxModels";
        internal static readonly string AddOnNameElement = "AddOnName";
        /// <summary>
        /// The three limits are text, not numbers; a caller that parses them gets 1 for each.
        /// </summary>
        internal static readonly string DefaultMaxUsers = "1";
        internal static readonly string DefaultMaxSeats = "1";
        internal static readonly string DefaultMaxModels = "1";
        internal static readonly string GracePeriodDays = "0";
        internal static readonly string EditionLabel = "Edition";
        internal static readonly string VersionLabel = "Version";
        internal static readonly string ReportHeading = "Licence";
        internal static readonly string IssueDateLabel = "Issued:";
        internal static readonly string ExpiryDateLabel = "Expires:";
        internal static readonly string CustomerLabel = "Customer:";

        // Computer ID (MachineIdentity.MachineIdentity2), the same as the licence manager's.
        internal static readonly string VersionKey = "Product";
        internal static readonly string ComputerNameKey = "Computer";
        internal static readonly string EncryptionKey = "Norvimex";

        // Licence messages of the language transformer and the repository manager. The user limit
        // takes the months {0}, the users who logged in {1} and the users allowed {2}.
        internal static readonly string NoLicenseMessage = "No licence is installed.";
        internal static readonly string InvalidLicenseMessage = "The installed licence does not allow this operation.";
        /// <summary>
        /// Placeholders are numbered by argument position, not by where they stand in the sentence.
        /// With the arguments (12, 7, 5) the message reads "7 users logged in during the last 12
        /// months; the licence allows 5."
        /// </summary>
        internal static readonly string UserLimitExceededMessage = "{1} users logged in during the last {0} months; the licence allows {2}.";
        internal static readonly string STANDARD_LICENSE_REQUIRED = "This transformation needs a licence.";
        internal static readonly string EXTENDED_LICENSE_REQUIRED = "This transformation needs a licence of a higher edition.";
        internal static readonly string sCopyrightStringWithHyphen = "- Copyright (c) Norvimex";

        // Load source of the modelling language (ConnectorCatalog.LanguageConfiguration,
        // Norvimex.Settings.RegistrySettings).
        internal static readonly string StorageModeFiles = "Files";
        internal static readonly string StorageModeRepository = "Repository";
        internal static readonly string StorageModeAddIn = "AddIn";
        internal static readonly string DefaultGuidanceWebSiteUrl = "";

        // Repository kinds as the host's RepositoryType() names them (DiagramConversion.RepositoryManager).
        internal static readonly string PrimaryRepositoryType = "SL3";
        internal static readonly string SecondaryRepositoryTypeOne = "JET";
        internal static readonly string SecondaryRepositoryTypeTwo = "ACCESS2007";
        internal static readonly string SpecialRepositoryType = "FIREBIRD";
        internal static readonly string KeepApplicationRunning = "KeepApplicationRunning";

        // MDG technology records in t_document; {0} is the MDG name, escaped by the caller.
        internal static readonly string InsertDocumentSql = "INSERT INTO t_document (DocID, DocName, ElementID, ElementType, DocType, BinContent, IsActive, Sequence) VALUES (@DocID, @DocName, @ElementID, @ElementType, @DocType, @BinContent, @IsActive, @Sequence)";
        /// <summary>
        /// Every single-value query in this class names its result column RRRESULTTT. {0} sits
        /// inside a quoted literal, so a name such as User's MDG has to arrive as User''s MDG.
        /// </summary>
        internal static readonly string SelectMdgDocumentSql = "SELECT BinContent AS RRRESULTTT FROM t_document WHERE ElementType = 'TECHNOLOGY' AND DocName = '{0}'";
        internal static readonly string SelectMdgRecordSql = "SELECT DocID AS RRRESULTTT FROM t_document WHERE ElementType = 'TECHNOLOGY' AND DocName = '{0}'";
        /// <summary>
        /// Selects the very name it filters on, so it returns {0} itself when a matching row exists
        /// and nothing otherwise; it only tells whether the record is there.
        /// </summary>
        internal static readonly string MdgRepoPathQuery = "SELECT DocName AS RRRESULTTT FROM t_document WHERE ElementType = 'TECHNOLOGY' AND DocName = '{0}'";
        /// <summary>
        /// Removes every TECHNOLOGY row of that name at once, however many copies are loaded.
        /// </summary>
        internal static readonly string DeleteMdgDocumentSql = "DELETE FROM t_document WHERE ElementType = 'TECHNOLOGY' AND DocName = '{0}'";

        // MDG and metamodel files (Norvimex.Startup).
        internal static readonly string ConfigDirectory = @"%APPDATA%\Norvimex\Config";
        internal static readonly string MdgXmlFileName = "NorvimexMDG.xml";
        internal static readonly string QuickLinksXmlFileName = "NorvimexQuickLinks.xml";
        internal static readonly string MetamodelRepositoryFilesDirectory_Relative = @"%APPDATA%\Norvimex\Metamodel";
        internal static readonly string MetamodelRepositoryFileName = "NorvimexMetamodel.xml";
        internal static readonly string TargetMdgFile = "Target MDG";
        internal static readonly string UsersMdgFile = "User's MDG";
        internal static readonly string DefaultMdgFile = "Default MDG";
        internal static readonly string QuickLinksFragmentFile = "QuickLinks fragment";
        internal static readonly string UserDefinedQuickLinkers = "User-defined QuickLinkers";
        internal static readonly string MissingImportedMdg = "The imported MDG was not found; the embedded MDG is used instead.";

        // Time series calculations (Norvimex.ControlledElements): latest date first.
        internal static readonly string Later = "Later";

        // Users and permissions (Norvimex.Tasks). {0} is the login user's GUID or a date
        // (yyyy-MM-dd), escaped by the caller.
        internal static readonly string AllLoginsQuery = "SELECT UserLogin AS RRRESULTTT FROM t_secuser";
        /// <summary>
        /// Gives one row per distinct Author of objects whose ModifiedDate is on or after {0}, not
        /// one row per login.
        /// </summary>
        internal static readonly string LoginsSinceQuery = "SELECT DISTINCT Author AS RRRESULTTT FROM t_object WHERE ModifiedDate >= '{0}'";
        /// <summary>
        /// Counts rows of t_object only; other tables do not add to it.
        /// </summary>
        internal static readonly string DatabaseRowCountQuery = "SELECT COUNT(*) AS RRRESULTTT FROM t_object";
        /// <summary>
        /// {0} appears twice, and string.Format fills both places. UNION drops duplicates, so a
        /// permission granted both directly and through a group comes back once. The column keeps
        /// the name PermissionID, not RRRESULTTT.
        /// </summary>
        internal static readonly string UserPermissionsQuery = "SELECT PermissionID FROM t_secuserpermission WHERE UserID = '{0}' UNION SELECT gp.PermissionID FROM t_secgrouppermission gp INNER JOIN t_secusergroup ug ON ug.GroupID = gp.GroupID WHERE ug.UserID = '{0}'";
        internal static readonly string UserGroupsQuery = "SELECT g.GroupName AS RRRESULTTT FROM t_secgroup g INNER JOIN t_secusergroup ug ON ug.GroupID = g.GroupID WHERE ug.UserID = '{0}'";
        internal static readonly string UserRegistryKey = @"HKEY_CURRENT_USER\Software\Norvimex";
        internal static readonly string UserNameValueName = "CloudUser";
        internal static readonly string ConfiguredUserList = "";

        // Used as formats.
        internal static readonly string CBaCQfpkKnpH = "";
        internal static readonly string FfadhoGoULda = "";
        internal static readonly string IRUYFbqMBqOo = "";
        internal static readonly string MEwjBgXdGRFP = "";
        internal static readonly string ZhFLLIzUUYUP = "";
        internal static readonly string cUzTOMZQsDck = "";
        internal static readonly string ohtOCwJgZPcZ = "";

        // Parsed as numbers.
        internal static readonly string VAUGronrIlJh = "0";
        internal static readonly string lRsAcGkmfStP = "0";
        internal static readonly string zHABxalRJMfa = "0";
        internal static readonly string yxDjmNIYRizS = "0";

        /// <summary>
        /// Never assigned, so each field from here to the end of the list, bar the last, is null.
        /// Concatenation treats it as empty, but calling a method on it throws
        /// NullReferenceException.
        /// </summary>
        internal static readonly string BGMErdAxlgIF;
        internal static readonly string CjRjaenUAkeb;
        internal static readonly string GPqHQcNmwXCy;
        internal static readonly string HDUuUXpvBRsZ;
        internal static readonly string HGltTsadbRSI;
        internal static readonly string ITwnVAZoDQyy;
        internal static readonly string IxdWBdfVzYAC;
        internal static readonly string JCXzuFzgvLAP;
        internal static readonly string MOvKgHxMoNso;
        internal static readonly string MvneOPisAvNY;
        internal static readonly string QPdZssJJlETv;
        internal static readonly string QuTaxRbmWcSJ;
        internal static readonly string UFykpuSJmdYz;
        internal static readonly string UMCUMlUBwBzy;
        internal static readonly string VEEFutInmXaS;
        internal static readonly string VLujfgonzSWr;
        internal static readonly string WscLjYyceatI;
        internal static readonly string ZGwwlOxtBbDI;
        internal static readonly string ZWqcYrPHhljR;
        internal static readonly string bFREezbEYSkF;
        internal static readonly string bPnkClDcrFNM;
        internal static readonly string bzqBtHNqKprf;
        internal static readonly string cRsHaMOCRSSH;
        internal static readonly string dlGNOaRFiUlz;
        internal static readonly string drYEBRdutCeA;
        internal static readonly string eDErUNaWoqui;
        internal static readonly string eSiFGXbWtrlN;
        internal static readonly string eWXWRAYGgIyF;
        internal static readonly string fcvXPZjXsXwD;
        internal static readonly string hQozECfLjacA;
        internal static readonly string hjmOQcfsOSyi;
        internal static readonly string iJbxGHqvgVLD;
        internal static readonly string jjAINeJIaNDa;
        internal static readonly string kQzdfIMVfrQg;
        internal static readonly string kbRiciChBaQO;
        internal static readonly string kckpKjrEbcVy;
        internal static readonly string lNHBgzFeuVqp;
        internal static readonly string msVOZzUvhvQc;
        internal static readonly string nVMHvPmhmUKh;
        internal static readonly string opfLwJtpqmJz;
        internal static readonly string pZxItMkNWSRb;
        internal static readonly string pytooawGuweL;
        internal static readonly string qUVURcJCUWSM;
        internal static readonly string rCKdiRweREmO;
        internal static readonly string rfTPcWTsTKnA;
        internal static readonly string uaHwPUAotOez;
        internal static readonly string uoxAyJScZZNn;
        internal static readonly string vRUHPHznyvNu;
        internal static readonly string vstnRyWrRMry;
        internal static readonly string xKIJAWMnqeKy;
        internal static readonly string xQwCjOgtfgpn;
        internal static readonly string yKgWigBViwKu;
        internal static readonly string ycrUbmEXBdCp;
        internal static readonly string zJceODnRdMsU;
        // Looked for in upper case in a repository path: empty, so every repository counts as the
        // MDG's own one and no MDG is imported into it.
        internal static readonly string rEnpstUaiOvw = "";
    }
}
