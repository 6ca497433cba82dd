/*
 * Picks a license record for a product component from LicenseRegistry and answers what the chosen
 * record allows. FindMatchingSoftwareLicenseCertificate keeps the latest-issued Lite record and
 * the latest-issued other record among those whose LicenseType matches the component kind. It uses
 * the non-Lite record if it passes the end-date, build-date and computer checks, then the Lite
 * record, then a subclass default. The result is stored in SwLicenseCertif, which the
 * authorization, version, splash and description members dereference, so that call must come
 * first. Each subclass Instance getter builds a new object and stores it in the shared static
 * _instance. ProductComponent, ProductEdition, ComponentType and ProductVersion describe the
 * running product, and their parsers throw on names that match no configured string.
 */
using System;
using System.IO;
using System.Linq;
using Norvimex.Logging;
using Norvimex.Menu;

namespace Norvimex.SoftwareProduct
{
	/// <summary>
	/// Base class that holds the selected record and the checks on it; subclasses supply the
	/// default record and may override the computer, perpetual-license and customer hooks.
	/// </summary>
	abstract class NorvimexLicense
	{
		/// <summary>
		/// Clears only the shared static reference, so ExistingInstance returns null until an
		/// Instance getter runs again; SwLicenseCertif on this object is left as it is.
		/// </summary>
		public void Cleanup()
		{
			_instance = null;
		}

		/// <summary>
		/// The virtual integrity check runs here, so a subclass override executes before the
		/// subclass constructor body.
		/// </summary>
		internal NorvimexLicense()
		{
			CheckAssemblyIntegrityIsPreserved();
		}

		/// <summary>
		/// Returns the object most recently stored by a subclass Instance getter, or null before
		/// the first one and after Cleanup.
		/// </summary>
		internal static NorvimexLicense ExistingInstance
		{
			get { return _instance; }
		}

        /// <summary>
        /// Used by FindMatchingSoftwareLicenseCertificate when no record was selected or the
        /// integrity flag is false; it may return null, and then that method returns null too.
        /// </summary>
        internal abstract LicenseRecord CreateNewDefaultLicenseCertificate();

        internal ProductComponent LicensedProductComponent
		{
			get;
			set;
		}

		/// <summary>
		/// The base version leaves the flag true; an override that sets it false makes
		/// FindMatchingSoftwareLicenseCertificate replace even a valid record with the default.
		/// </summary>
		internal virtual void CheckAssemblyIntegrityIsPreserved()
		{
			AssemblyIntegrityIsPreserved = true;
		}

		/// <summary>
		/// One slot shared by all subclasses; every Instance getter overwrites it.
		/// </summary>
		protected static NorvimexLicense _instance;

		/// <summary>
		/// Assigned the UpdateLevel of each matching non-Lite record in registry order, each
		/// assignment overwriting the previous; stays 0 if there is none. CustomerLicense adds
		/// SingleUserLimit to it.
		/// </summary>
		internal int TotalMaxUsersFromAllValidCertificatesForThisSwProduct = 0;

		private const string sp1 = " ";

		internal bool AssemblyIntegrityIsPreserved = true;
		/// <summary>
		/// GetDescription puts this before every line it emits.
		/// </summary>
		internal string NewLine = System.Environment.NewLine;
		internal int MaxTabularReportRowsWithoutLicense = -1;

		internal LicenseRecord SwLicenseCertif
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the selected record and also stores it in SwLicenseCertif and the component in
		/// LicensedProductComponent, which later members read.
		/// </summary>
		internal LicenseRecord FindMatchingSoftwareLicenseCertificate(ProductComponent pc)
		{
			// Stored before the registry loads, so HasValidLicenseCertificate and the version
			// check see this component even when no record matches.
			LicensedProductComponent = pc;
			LicenseRecord maxLiteSlc = null;
			LicenseRecord maxMainSlc = null;

			// When Load returns false, SwLicenseCertif keeps its earlier value (null on a new
			// object), and only the fallback below can change it.
			if (LicenseRegistry.Instance.Load())
			{
				foreach (var slc in LicenseRegistry.Instance)
				{
					// Records for other component kinds are skipped entirely.
					if (slc.LicenseType == LicensedProductComponent.SoftwareComponent.Kind)
					{
						if (slc.LicenseMode == ProductEdition.EditionLevel.edLite)
						{
							// The comparison is strict, so among records with equal IssueDate the
							// first one enumerated is kept.
							if (maxLiteSlc == null)
							{
								maxLiteSlc = slc;
							}
							else if (slc.IssueDate > maxLiteSlc.IssueDate)
							{
								maxLiteSlc = slc;
							}
						}
						else
						{
							if (maxMainSlc == null)
							{
								maxMainSlc = slc;
							}
							else if (slc.IssueDate > maxMainSlc.IssueDate)
							{
								maxMainSlc = slc;
							}
							// This runs for every matching non-Lite record, even one that does not
							// become maxMainSlc.
							TotalMaxUsersFromAllValidCertificatesForThisSwProduct = slc.UpdateLevel;
						}
					}
				}

				// The checks run in this order and short-circuit. A null record fails the first
				// check without logging. An expired record logs the out-of-date message, the build
				// and computer checks are skipped, and the Lite record is used.
				if (IsLicenseCertificateEndDateNotPassed(maxMainSlc)
					&& IsLicenseCertificateDateValidForThisSoftwareBuild(maxMainSlc, pc)
					&& IsLicenseCertificateValidForThisComputer(maxMainSlc)
				)
				{
					SwLicenseCertif = maxMainSlc;
				}
				else
				{
					// This can be null when the registry holds no matching Lite record.
					SwLicenseCertif = maxLiteSlc;
				}
			}
			// The default is used both when nothing was selected and when the integrity flag is
			// false.
			if (SwLicenseCertif == null || !AssemblyIntegrityIsPreserved)
			{
				SwLicenseCertif = CreateNewDefaultLicenseCertificate();
			}
			return SwLicenseCertif;
		}

		/// <summary>
		/// A null record returns false without logging. A record counts as current when now is not
		/// after ExpiryDate, or it was issued before the configured cutoff date, or the perpetual
		/// hook accepts it. The error is logged only when all three fail.
		/// </summary>
		internal bool IsLicenseCertificateEndDateNotPassed(LicenseRecord slc)
		{
			if (slc == null)
				return false;

			bool isValid = DateTime.Now <= slc.ExpiryDate
				|| IsOldLicenseWhenAllLicensesWerePerpetual(slc)
				|| IsCustomerWithPerpetualLicense(slc);

			if (!isValid)
			{
				Logger.LogError(
					GetMessage_LicenseOutOfDate(slc.ExpiryDate) + "\r\n"
					+ Message_PleaseOrder
					, false
				);
			}

			return isValid;
		}

		/// <summary>
		/// The cutoff is parsed from configuration on each call. The test is strict, so a record
		/// issued exactly on the cutoff is not treated as old. The caller must pass a non-null
		/// record.
		/// </summary>
		internal bool IsOldLicenseWhenAllLicensesWerePerpetual(LicenseRecord slc)
		{
			DateTime dtBeginOfDynamicLicensesGeneration =
				Hierarchy.DateFormatter.ParseDate(
					ConfigKeys.ConfigNames.VLujfgonzSWr);

			if (slc.IssueDate < dtBeginOfDynamicLicensesGeneration)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The base version never matches; CustomerLicense overrides it to compare the customer
		/// name with a configured list.
		/// </summary>
		internal virtual bool IsCertificateForCustomerNorvimex(LicenseRecord slc)
		{
			return false;
		}

		/// <summary>
		/// Reads SwLicenseCertif, so a record must already be selected. The configured
		/// comma-separated list and CustomerName are both upper-cased, and any entry found anywhere
		/// inside the name gives true.
		/// </summary>
		internal bool IsLicenseForCustomerNorvimex()
		{
			var slc = SwLicenseCertif;

			foreach (var mail in ConfigKeys.ConfigNames.ZWqcYrPHhljR.ToUpper().Split(new char[] { ',' }))
			{
				if (slc.CustomerName.ToUpper().Contains(mail))
				{
					return true;
				}
			}

			return false;
		}

		internal virtual bool IsCustomerWithPerpetualLicense(LicenseRecord slc)
		{
			return false;
		}

		/// <summary>
		/// Expands environment variables in a folder and file name taken from configuration, joined
		/// with a backslash, and reports whether that file exists.
		/// </summary>
		bool FoundFileMakingLicenseValidForAnyBuildDate()
		{
			return
				File.Exists(
					System.Environment.ExpandEnvironmentVariables(
						ConfigKeys.ConfigNames.bzqBtHNqKprf + "\\"
						+ ConfigKeys.ConfigNames.ZGwwlOxtBbDI
					));
		}

		/// <summary>
		/// A null record returns false without logging. The test is strict: a build dated exactly
		/// on GraceEndDate fails. BuildDate is parsed lazily on first read.
		/// </summary>
		internal bool IsLicenseCertificateDateValidForThisSoftwareBuild(
			LicenseRecord slc, ProductComponent pc)
		{
			if (slc == null)
				return false;

			bool isValid = pc.BuildDate < slc.GraceEndDate;

			if (!isValid)
			{
				Logger.LogError(
					GetMessage_LicenseTooOldForSoftwareBuild(pc.BuildDate, slc.GraceEndDate) + "\r\n" + Message_PleaseOrder
					, false
				);
			}

			return isValid;
		}

		/// <summary>
		/// Only these four exact levels grant everything; for example edTeam, edAdministrator and
		/// edUltimate return false here. SwLicenseCertif must already be set.
		/// </summary>
		internal bool LicenseAuthorizesAllLanguageTransformations()
		{
			bool bAllLanguageTransformationsAreAuthorized = false;
			var lt = SwLicenseCertif.LicenseMode;
			if (    lt == ProductEdition.EditionLevel.edStandalone
				 || lt == ProductEdition.EditionLevel.edProfessional
				 || lt == ProductEdition.EditionLevel.edCorporate
				 || lt == ProductEdition.EditionLevel.edServer
			   )
			{
				bAllLanguageTransformationsAreAuthorized = true;
			}
			return bAllLanguageTransformationsAreAuthorized;
		}

		/// <summary>
		/// Without full authorization, only the target stereotype is tested, using the catalog's
		/// prefix check.
		/// </summary>
		internal bool LicenseAuthorizesThisElementOrConnectorTypeTransformation(
			string sFromSterotype, string sToStereotype = null)
		{
			// sFromSterotype is not used yet.
			if (LicenseAuthorizesAllLanguageTransformations())
				return true;
			return ConnectorCatalog.StereotypeName.HasNorvimexPrefix(sToStereotype);
		}

		/// <summary>
		/// Without full authorization, the target must contain the text below anywhere,
		/// case-sensitively; a null or empty target gives false.
		/// </summary>
		internal bool LicenseAuthorizesThisDiagramTypeTransformation(
			string sFromSterotype, string sToStereotype = null)
		{
			// sFromSterotype is not used yet.
			if (LicenseAuthorizesAllLanguageTransformations())
				return true;

			string sNorvimexDiagramTypePrefix = "Norvimex";
			bool bTargetDiagramTypeIsNorvimexDiagram =
				!string.IsNullOrEmpty(sToStereotype)
				&& sToStereotype.Contains(sNorvimexDiagramTypePrefix);
			return bTargetDiagramTypeIsNorvimexDiagram;
		}

		/// <summary>
		/// Fills the configured template, using the formatted end date as argument {0}.
		/// </summary>
		internal string GetMessage_LicenseOutOfDate(DateTime dtLicenseEndDateTime)
		{
			return
				string.Format(ConfigKeys.ConfigNames.FfadhoGoULda,
				   Hierarchy.DateFormatter.FormatDate(dtLicenseEndDateTime)
				);
		}

		/// <summary>
		/// Argument {0} is the license end date and {1} is the build date, the reverse of the
		/// parameter order.
		/// </summary>
		internal string GetMessage_LicenseTooOldForSoftwareBuild(
			DateTime dtBuildDateTime, DateTime dtLicenseEndDateTime)
		{
			return
				string.Format(ConfigKeys.ConfigNames.IRUYFbqMBqOo,
				   Hierarchy.DateFormatter.FormatDate(dtLicenseEndDateTime)
				   , Hierarchy.DateFormatter.FormatDate(dtBuildDateTime)
				);
		}

		/// <summary>
		/// Rebuilt from configuration on every read.
		/// </summary>
		internal string Message_PleaseOrder
		{
			get
			{
				return
					string.Format(ConfigKeys.ConfigNames.ohtOCwJgZPcZ,
						ConfigKeys.ConfigNames.msVOZzUvhvQc
					);
			}
		}

		/// <summary>
		/// The base accepts every computer; CustomerLicense checks the machine identity.
		/// </summary>
		internal virtual bool IsLicenseCertificateValidForThisComputer(LicenseRecord slc)
		{
			return true;
		}

		/// <summary>
		/// Returns false when the component or the record is missing. Otherwise the record's
		/// LicenseMode must be at least the component's Edition.Level as an enum number. For
		/// example, an edProfessional (1) record for an edTeam (5) component fails, and an edServer
		/// (30) record passes.
		/// </summary>
		internal virtual bool HasValidLicenseCertificate()
		{
			if (LicensedProductComponent != null
				&& SwLicenseCertif != null)
			{
				if (SwLicenseCertif.LicenseMode < LicensedProductComponent.Edition.Level)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Compares the component's Major with the record's MaxUsers, and on equality its Minor
		/// with MaxSeats; Patch is not compared. Example: version 3.2 against MaxUsers 3 and
		/// MaxSeats 1 gives true, and against MaxUsers 4 gives false.
		/// </summary>
		internal virtual bool ProductVersionNewerThanLicenseCertifVersion()
		{
			if (LicensedProductComponent.Version.Major > SwLicenseCertif.MaxUsers)
			{
				return true;
			}
			if (LicensedProductComponent.Version.Major < SwLicenseCertif.MaxUsers)
			{
				return false;
			}
			else if (LicensedProductComponent.Version.Minor > SwLicenseCertif.MaxSeats)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns 0 only for a record with SerialNumber 1 when today is before a configured date;
		/// every other case, including no record, returns 8012.
		/// </summary>
		internal int SplashScreenDuration()
		{
			if (SwLicenseCertif != null && SwLicenseCertif.SerialNumber == 1)
			{
				var dtBeginOfDynamicLicensesGeneration =
					Hierarchy.DateFormatter.ParseDate(ConfigKeys.ConfigNames.ITwnVAZoDQyy);
				if (DateTime.Today < dtBeginOfDynamicLicensesGeneration)
				{
					return 0;
				}
			}
			return 8012;
		}

		internal string Copyright
		{
			get
			{
				return ConfigKeys.ConfigNames.VEEFutInmXaS;
			}
		}

		string GetDescription(bool bVerbous = false)
		{
			var slc = SwLicenseCertif;

			var descLines = new System.Collections.Generic.List<string>();

			descLines.Add(ProductComponent.Current.FullProductName);

			descLines.Add(this.Copyright);

			if (slc.LicenseMode == ProductEdition.EditionLevel.edLite)
			{
			  descLines.Add(ConfigKeys.ConfigNames.eDErUNaWoqui + " 0");
			}
			else
			{
				var sdt = ConfigKeys.ConfigNames.iJbxGHqvgVLD + " "
					+ Hierarchy.DateFormatter.FormatDate(slc.IssueDate);
				descLines.Add(sdt);

				descLines.Add(ConfigKeys.ConfigNames.eDErUNaWoqui + " " + slc.UpdateLevel.ToString());

				var sa = ConfigKeys.ConfigNames.HGltTsadbRSI + " " + slc.CustomerName;
				descLines.Add(sa);

				if (bVerbous)
				{
					// Joined first and then trimmed, so a blank add-on name or version leaves no
					// stray space.
					var ssi = (slc.AddOnName + " " + slc.ProductVersion).Trim();
					if (slc.ProductLine.Trim() != "")
					{
						descLines.Add(slc.ProductLine.Trim());
					}
					if (slc.ContactInfo.Trim() != "")
					{
						descLines.Add(slc.ContactInfo.Trim());
					}
					if (ssi != "")
					{
						descLines.Add(ssi);
					}
					if (slc.AddOnDetails.Trim() != "")
					{
						descLines.Add(slc.AddOnDetails.Trim());
					}
				}
			}

			string sDescription = "";
			foreach (var str in descLines)
			{
				// Example: lines A and B give NewLine + A + NewLine + B.
				sDescription = sDescription + NewLine + str;
			}
			return sDescription;
		}

		internal string Description
		{
			get
			{
				return GetDescription(false);
			}
		}

		internal string VerbousDescription
		{
			get
			{
				return GetDescription(true);
			}
		}

		/// <summary>
		/// The base allows reports; subclasses may restrict them.
		/// </summary>
		internal virtual bool LicenseAuthorizesTabularReportGeneration()
		{
			return true;
		}

		/// <summary>
		/// The base ignores the row count and always allows another row.
		/// </summary>
		internal virtual bool CanCreateOneMoreTabularReportRowWithoutLicense(
			int NbTabularReportRowsReported)
		{
			return true;
		}
	}
}

namespace Norvimex.Menu
{
    /// <summary>
    /// License for the customer-facing component. It uses machine-bound records, a configured
    /// customer list and login counts, and it has no default record.
    /// </summary>
    class CustomerLicense : Norvimex.SoftwareProduct.NorvimexLicense
    {
        /// <summary>
        /// Added to the certificate total so that MaxAllowedUsers is at least 1 when the total is
        /// 0.
        /// </summary>
        internal const int SingleUserLimit = 1;
        internal const int DemoRowLimit = 65;

        /// <summary>
        /// Each read constructs a new object, runs the integrity check and replaces the shared
        /// static. Records selected through an earlier instance are not carried over, so callers
        /// should keep the returned reference.
        /// </summary>
        internal static CustomerLicense Instance
        {
            get
            {
                var produit = new CustomerLicense();
                Norvimex.SoftwareProduct.NorvimexLicense._instance = produit;
                return produit;
            }

        }

        internal CustomerLicense() : base()
        {
        }

		/// <summary>
		/// Returning null means FindMatchingSoftwareLicenseCertificate yields null when nothing is
		/// selected, and members that dereference SwLicenseCertif then cannot be used.
		/// </summary>
		internal override LicenseRecord CreateNewDefaultLicenseCertificate()
		{
            return null;
        }

        /// <summary>
        /// Same uppercase substring match as IsLicenseForCustomerNorvimex, but on the given record,
        /// and the matched entry is logged.
        /// </summary>
        internal override bool IsCertificateForCustomerNorvimex(LicenseRecord slc)
		{
            foreach (var mail in ConfigKeys.ConfigNames.ZWqcYrPHhljR.ToUpper().Split(new char[]{','}))
            {
                if (slc.CustomerName.ToUpper().Contains(mail))
                {
                    Logger.LogInfo(mail + " *****", true, false);
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Accepts every record, so for this subclass any non-null record passes the end-date check
        /// whatever its ExpiryDate.
        /// </summary>
        internal override bool IsCustomerWithPerpetualLicense(LicenseRecord slc)
		{
			return true;
		}

        /// <summary>
        /// Same existence test as FoundFileMakingLicenseValidForAnyBuildDate, using a different
        /// configured file name.
        /// </summary>
        bool FoundFileMakingLicenseValidForAnyComputer()
        {
            return
                System.IO.File.Exists(System.Environment.ExpandEnvironmentVariables(ConfigKeys.ConfigNames.bzqBtHNqKprf + "\\" + ConfigKeys.ConfigNames.cRsHaMOCRSSH));
        }

        /// <summary>
        /// A customer-list match skips the machine check. Otherwise ExtraNotes must match this
        /// computer's id; a mismatch logs a message containing the current ComputerId so a matching
        /// record can be requested.
        /// </summary>
        internal override bool IsLicenseCertificateValidForThisComputer(LicenseRecord slc)
        {
            if (IsCertificateForCustomerNorvimex(slc))
            {
                return true;
            }
		
            bool isValid = MachineIdentity.MachineIdentity2.Instance.MatchesComputerId(slc.ExtraNotes);
            if (!isValid)
            {
                var msg = string.Format(ConfigKeys.ConfigNames.ZhFLLIzUUYUP
                        , ConfigKeys.ConfigNames.msVOZzUvhvQc
						, MachineIdentity.MachineIdentity2.Instance.ComputerId);

                Logger.LogError(ConfigKeys.ConfigNames.UMCUMlUBwBzy + "\r\n" + msg, false);
            }

            return isValid;
        }

        /// <summary>
        /// The ratio is computed in float, scaled to a percentage and compared strictly. Example: 9
        /// recent logins with MaxAllowedUsers 10 gives 90, which exceeds 80 but not 90.
        /// </summary>
        internal bool UsageExceedsPercent(int iPctThreshold)
        {
            return ((float)Norvimex.Tasks.LoginStatistics.RecentLoginCount / (float)MaxAllowedUsers) * 100 > iPctThreshold;
        }

        /// <summary>
        /// Example: a total of 4 from the records gives 5.
        /// </summary>
        internal int MaxAllowedUsers
        {
            get
            {
                return TotalMaxUsersFromAllValidCertificatesForThisSwProduct + SingleUserLimit;
            }
        }

        /// <summary>
        /// Inclusive, so a login count equal to the limit is still within it.
        /// </summary>
        internal bool IsWithinUserLimit()
        {
            return Norvimex.Tasks.LoginStatistics.RecentLoginCount <= MaxAllowedUsers;
        }

        internal override bool LicenseAuthorizesTabularReportGeneration()
        {
            return true;
        }

        /// <summary>
        /// True only for exactly edProfessional; higher editions return false.
        /// </summary>
        internal bool IsProfessionalEdition()
        {
            bool bAuth_proc_custom_lang_prc_prog = false;
            var mpl = SwLicenseCertif.LicenseMode;
            if (mpl == ProductEdition.EditionLevel.edProfessional)
            {
                bAuth_proc_custom_lang_prc_prog = true;
            }
            return bAuth_proc_custom_lang_prc_prog;
        }

        /// <summary>
        /// Counts are read at call time, put into configured templates and joined with a configured
        /// label using CRLF. The mail then goes out through MailSender with the given sender and
        /// recipient.
        /// </summary>
        internal void SendUsageReport(string sSender, string sRecipient)
        {
            int iNbNonRenewedUsers = Norvimex.Tasks.LoginStatistics.RecentLoginCount;

            int iNbUsersAuthorized = MaxAllowedUsers;

            string sSubject = ConfigKeys.ConfigNames.uoxAyJScZZNn;

            string sNbUsers = string.Format(ConfigKeys.ConfigNames.CBaCQfpkKnpH, iNbNonRenewedUsers);

            string sAuthorized = string.Format(ConfigKeys.ConfigNames.MEwjBgXdGRFP, iNbUsersAuthorized);

            string sEtiquette = ConfigKeys.ConfigNames.QPdZssJJlETv;

            string sMessage = sNbUsers + "\r\n" + sAuthorized + "\r\n" + sEtiquette;

            Norvimex.Mail.MailSender.SendMail(sSender, sRecipient, sSubject, sMessage, false, true);
        }
    }

    /// <summary>
    /// License for the language transformer component. It overrides only the default record, so the
    /// base hooks accept every computer and reject the perpetual rule.
    /// </summary>
    class LanguageTransformerLicense : Norvimex.SoftwareProduct.NorvimexLicense
    {
        /// <summary>
        /// Like CustomerLicense.Instance, it replaces the shared static on every read, but it is
        /// typed as the base class.
        /// </summary>
        internal static Norvimex.SoftwareProduct.NorvimexLicense Instance
        {
            get
            {
                var produit = new LanguageTransformerLicense();
                Norvimex.SoftwareProduct.NorvimexLicense._instance = produit;
                return produit;
            }

        }

        internal LanguageTransformerLicense() : base()
        {
        }

        /// <summary>
        /// The fallback is a new record with only LicenseType set, so for this subclass
        /// FindMatchingSoftwareLicenseCertificate never returns null.
        /// </summary>
        internal override LicenseRecord CreateNewDefaultLicenseCertificate()
        {
            return new LicenseRecord()
            {
                LicenseType = ComponentType.ComponentKind.pctLanguageTransformer,
            };
        }
    }

    /// <summary>
    /// Describes the running component by its kind, edition and version; the build date comes from
    /// configuration.
    /// </summary>
    class ProductComponent
    {
        /// <summary>
        /// MaxValue marks the build date as not yet parsed.
        /// </summary>
        DateTime _buildDate = DateTime.MaxValue;

        internal ComponentType SoftwareComponent;
        internal ProductEdition Edition;
        internal ProductVersion Version;

        internal DateTime BuildDate
        {
            get
            {
                // After the first successful parse, the cached value is returned without reading
                // configuration again.
                if (_buildDate != DateTime.MaxValue) return _buildDate;

                return _buildDate =
                    Hierarchy.DateFormatter.ParseDate(ConfigKeys.ConfigNames.MvneOPisAvNY);
            }
        }

        /// <summary>
        /// Set by each constructor call, so it holds the most recently constructed component.
        /// </summary>
        static ProductComponent _current;

        internal static ProductComponent Current
        {
            get
            {
                return _current;
            }
        }

        /// <summary>
        /// Registers itself as Current before the fields are assigned, so code that reads Current
        /// must run after construction finishes.
        /// </summary>
        internal ProductComponent(ComponentType softwareComponentType, ProductEdition prodEdition, ProductVersion productVersion)
        {
            _current = this;
            SoftwareComponent = softwareComponentType;
            Edition = prodEdition;
            Version = productVersion;
        }

        internal bool IsAddIn
        {
            get
            {
                return SoftwareComponent.Kind == ComponentType.ComponentKind.pctEaAddIn;
            }
        }

        internal bool IsPowerShell
        {
            get
            {
                return SoftwareComponent.Kind == ComponentType.ComponentKind.pctPowerShell;
            }
        }

        internal bool IsNotAddIn
        {
            get
            {
                return !IsAddIn;
            }
        }

        /// <summary>
        /// Built from the kind and edition display names, the dotted version and a configured
        /// template filled with the legal notice.
        /// </summary>
        internal string FullProductName
        {
            get
            {
                return SoftwareComponent.DisplayName + " " + Edition.DisplayName + " Edition - Version "
                    + Version.VersionString + " "
                    + string.Format(ConfigKeys.ConfigNames.cUzTOMZQsDck
                        , ConfigKeys.ConfigNames.MOvKgHxMoNso
                    );
            }
        }
    }


    class ProductEdition
    {
        /// <summary>
        /// Explicit values: edLite -1, edStandalone 0, edProfessional 1, edTeam 5, edCorporate 6,
        /// edAdministrator 10, edUltimate 20, edServer 30. HasValidLicenseCertificate compares them
        /// numerically, so their order sets rank.
        /// </summary>
        internal enum EditionLevel
        {
            edLite = -1,
            edStandalone,
            edProfessional,
            edTeam = edProfessional + 4,
            edCorporate,
            edAdministrator = edTeam + 5,
            edUltimate = edAdministrator + 10,
            edServer = edUltimate + 10
        };

        internal ProductEdition.EditionLevel Level;

        internal ProductEdition(ProductEdition.EditionLevel id)
        {
            this.Level = id;
        }

        /// <summary>
        /// Throws OperationException when the name matches no configured edition name.
        /// </summary>
        internal ProductEdition(string name)
        {
            Level = ParseEdition(name);
        }

        internal string DisplayName
        {
            get
            {
                return GetDisplayName(Level);
            }
        }

        /// <summary>
        /// Returns null for any value outside the named members, such as an integer cast to the
        /// enum.
        /// </summary>
        internal static string GetDisplayName(ProductEdition.EditionLevel id)
        {
            switch (id)
            {
                case ProductEdition.EditionLevel.edLite: return ConfigKeys.ConfigNames.drYEBRdutCeA;
                case ProductEdition.EditionLevel.edStandalone: return ConfigKeys.ConfigNames.xKIJAWMnqeKy;
                case ProductEdition.EditionLevel.edProfessional: return ConfigKeys.ConfigNames.UFykpuSJmdYz;
                case ProductEdition.EditionLevel.edTeam: return ConfigKeys.ConfigNames.yKgWigBViwKu;
                case ProductEdition.EditionLevel.edCorporate: return ConfigKeys.ConfigNames.eSiFGXbWtrlN;
                case ProductEdition.EditionLevel.edAdministrator: return ConfigKeys.ConfigNames.JCXzuFzgvLAP;
                case ProductEdition.EditionLevel.edUltimate: return ConfigKeys.ConfigNames.hQozECfLjacA;
                case ProductEdition.EditionLevel.edServer: return ConfigKeys.ConfigNames.vRUHPHznyvNu;
            }
            return null;
        }

        /// <summary>
        /// The input is trimmed and compared case-insensitively with each configured name in turn.
        /// Null or an unmatched name throws, with the name appended to the message.
        /// </summary>
        internal static ProductEdition.EditionLevel ParseEdition(string name)
        {
            if (name != null)
            {
                name = name.Trim();
                if (string.Equals(name, ConfigKeys.ConfigNames.drYEBRdutCeA, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edLite;
                if (string.Equals(name, ConfigKeys.ConfigNames.xKIJAWMnqeKy, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edStandalone;
                if (string.Equals(name, ConfigKeys.ConfigNames.UFykpuSJmdYz, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edProfessional;
                if (string.Equals(name, ConfigKeys.ConfigNames.yKgWigBViwKu, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edTeam;
                if (string.Equals(name, ConfigKeys.ConfigNames.eSiFGXbWtrlN, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edCorporate;
                if (string.Equals(name, ConfigKeys.ConfigNames.JCXzuFzgvLAP, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edAdministrator;
                if (string.Equals(name, ConfigKeys.ConfigNames.hQozECfLjacA, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edUltimate;
                if (string.Equals(name, ConfigKeys.ConfigNames.vRUHPHznyvNu, System.StringComparison.OrdinalIgnoreCase)) 
                    return ProductEdition.EditionLevel.edServer;
            }
            throw new OperationException(ConfigKeys.ConfigNames.nVMHvPmhmUKh + " " + name);
        }
    }


    /// <summary>
    /// Identifies which component is running; LicenseRecord.LicenseType is matched against Kind.
    /// </summary>
    class ComponentType
    {
        internal enum ComponentKind
        {
            pctUnknown = -1,
            pctEaAddIn = 0,
            pctPowerShell,
            pctCustomizationWorkbench,
            pctLanguageTransformer
        };

        internal ComponentKind Kind;

        internal ComponentType(ComponentKind id)
        {
            this.Kind = id;
        }

        internal ComponentType(string name)
        {
            Kind = ParseKind(name);
        }

        internal string DisplayName
        {
            get
            {
                return GetDisplayName(Kind);
            }
        }

        /// <summary>
        /// Returns true for every value.
        /// </summary>
        internal static bool IsValid(ComponentKind id)
        {
            bool bProdOk = true;

            return bProdOk;
        }

        /// <summary>
        /// Returns null for values outside the four named components, including pctUnknown.
        /// </summary>
        internal static string GetDisplayName(ComponentKind id)
        {
            switch (id)
            {
                case ComponentKind.pctCustomizationWorkbench: return ConfigKeys.ConfigNames.WscLjYyceatI;
                case ComponentKind.pctEaAddIn: return ConfigKeys.ConfigNames.hjmOQcfsOSyi;
                case ComponentKind.pctPowerShell: return ConfigKeys.ConfigNames.pytooawGuweL;
                case ComponentKind.pctLanguageTransformer: return ConfigKeys.ConfigNames.dlGNOaRFiUlz;
            }
            return null;
        }

        /// <summary>
        /// Same trimmed, case-insensitive matching as ParseEdition, but it throws
        /// ProcessingException; pctUnknown is never returned.
        /// </summary>
        internal static ComponentKind ParseKind(string name)
        {
            if (name != null)
            {
                name = name.Trim();
                if (string.Equals(name, ConfigKeys.ConfigNames.WscLjYyceatI, System.StringComparison.OrdinalIgnoreCase)) 
                    return ComponentKind.pctCustomizationWorkbench;
                if (string.Equals(name, ConfigKeys.ConfigNames.hjmOQcfsOSyi, System.StringComparison.OrdinalIgnoreCase)) 
                    return ComponentKind.pctEaAddIn;
                if (string.Equals(name, ConfigKeys.ConfigNames.pytooawGuweL, System.StringComparison.OrdinalIgnoreCase)) 
                    return ComponentKind.pctPowerShell;
                if (string.Equals(name, ConfigKeys.ConfigNames.dlGNOaRFiUlz, System.StringComparison.OrdinalIgnoreCase)) 
                    return ComponentKind.pctLanguageTransformer;
            }
            throw new ProcessingException(ConfigKeys.ConfigNames.HDUuUXpvBRsZ + " " + name);
        }
    }


    /// <summary>
    /// Major, minor and patch numbers, taken from configuration or from dotted text.
    /// </summary>
    internal class ProductVersion
    {
        private const string Separator = " ";

        internal int Major;
        internal int Minor;
        internal int Patch;

        /// <summary>
        /// Reads all three numbers from configuration; int.Parse throws if a setting is not
        /// numeric.
        /// </summary>
        internal ProductVersion()
        {
            LoadFromSettings();
        }

        internal ProductVersion(int iMajor, int iMinor, int iPatch)
        {
            Major = iMajor;
            Minor = iMinor;
            Patch = iPatch;
        }

        /// <summary>
        /// Null or empty text falls back to the configured version; any other text must parse, or
        /// the constructor throws.
        /// </summary>
        internal ProductVersion(string name)
        {
            if ((name == null) || (name == ""))
            {
                LoadFromSettings();
            }
            else
            {
                ParseVersion(name, out Major, out Minor, out Patch);
            }
        }

        internal void LoadFromSettings()
        {
            Major = ParseMajorSetting();
            Minor = ParseMinorSetting();
            Patch = ParsePatchSetting();
        }

        internal static int ParseMajorSetting()
        {
            return int.Parse(ConfigKeys.ConfigNames.VAUGronrIlJh);
        }
        internal static int ParseMinorSetting()
        {
            return int.Parse(ConfigKeys.ConfigNames.lRsAcGkmfStP);
        }
        internal static int ParsePatchSetting()
        {
            return int.Parse(ConfigKeys.ConfigNames.zHABxalRJMfa);
        }

        internal string VersionString
        {
            get
            {
                return FormatVersion(Major, Minor, Patch);
            }
        }

        internal string FullVersionText
        {
            get
            {
                return ConfigKeys.ConfigNames.eWXWRAYGgIyF + " " + VersionString + " "
                    + string.Format(ConfigKeys.ConfigNames.cUzTOMZQsDck
                        , ConfigKeys.ConfigNames.MOvKgHxMoNso
                    );
            }
        }

        internal string LegalNotice
        {
            get
            {
                return ConfigKeys.ConfigNames.MOvKgHxMoNso;
            }
        }

        /// <summary>
        /// Example: 3, 2, 1 gives "3.2.1".
        /// </summary>
        internal static string FormatVersion(int iMajor, int iMinor, int iPatch)
        {
            return iMajor.ToString() + "." + iMinor.ToString() + "." + iPatch.ToString();
        }

        /// <summary>
        /// Splits trimmed text on dots. Missing parts stay 0 and parts after the third are ignored,
        /// so "4.1" gives 4, 1, 0. Null text, or any part that is not an integer as in "4.x",
        /// raises StorageException with the text appended.
        /// </summary>
        internal static void ParseVersion(string name, out int iMajor, out int iMinor, out int iPatch)
        {
            bool bVersionMayContainADotAsDecimalSeparator = true;
            // Out parameters must be assigned before the method can throw or return, so all three
            // start at 0.
            iMajor = iMinor = iPatch = 0;
            if (name == null)
            {
                bVersionMayContainADotAsDecimalSeparator = false;
            }
            else
            {
                try
                {
                    name = name.Trim();
                    var asVersString = name.Split('.');
                    iMajor = int.Parse(asVersString[0]);
                    if (asVersString.Count() > 1)
                    {
                        iMinor = int.Parse(asVersString[1]);
                    }
                    if (asVersString.Count() > 2)
                    {
                        iPatch = int.Parse(asVersString[2]);
                    }
                }
                catch (Exception)
                {
                    bVersionMayContainADotAsDecimalSeparator = false;
                }
            }
            if (!bVersionMayContainADotAsDecimalSeparator)
            {
                throw new StorageException(ConfigKeys.ConfigNames.QuTaxRbmWcSJ + " " + name);
            }
        }
    }
}
