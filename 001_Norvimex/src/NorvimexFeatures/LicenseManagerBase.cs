/*
 * Holds the add-in's shared license state: the current product, the chosen license certificate,
 * and the checks made on that certificate. LoadCertificate scans LicenseRegistry for certificates
 * of the current component kind. It keeps the latest-expiring Lite certificate and the
 * latest-expiring non-Lite one, and takes the non-Lite one only if it passes the validity, build
 * and support checks; a failed check shows an error message. The edition, upgrade and description
 * members then read CurrentCertificate and CurrentProduct. Subclasses supply the default
 * certificate and may override the grace, blacklist, support and access hooks; a subclass assigns
 * the static _instance and Cleanup clears it.
 */
namespace NorvimexFeatures
{
    using App.DiagramMaintenance;
    using Configuration;
    using Utilities;
    using Norvimex.ModelingLanguage;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Hierarchy;
    using Integrity;

    internal abstract class LicenseManagerBase
    {
        /// <summary>
        /// Null until a subclass assigns it; Instance returns it as it is.
        /// </summary>
        protected static LicenseManagerBase _instance = null;
        ProductInfo _CurrentSpxProdInfo;
        LicenseInfo _CurrentSLC;

        /// <summary>
        /// LoadCertificate sets this to the MaxUsers of the last non-Lite certificate met in
        /// registry order, which need not be the certificate it chooses.
        /// </summary>
        internal int SeatCount;
        const string Separator = " ";

        internal abstract LicenseInfo CreateNewDefaultLicenseCertificate();
        
        
        /// <summary>
        /// True at start and after Initialize. LoadCertificate discards any stored certificate for
        /// the default one while this is false.
        /// </summary>
        internal bool IntegrityPreserved = true;
        /// <summary>
        /// BuildLicenseDescription puts this before every line it outputs.
        /// </summary>
        internal string NewLine = Environment.NewLine;

        /// <summary>
        /// Stays -1 unless a subclass sets it; EaLicenseManager reads its value from resources.
        /// </summary>
        internal int ReportRowLimit = -1;

        internal LicenseManagerBase()
        {
            // Initialize is virtual, so an override runs here, before the subclass constructor
            // body and its field assignments.
            Initialize();
        }

       

        public void Cleanup()
        {
            // Clears only the static reference; this object keeps its product and certificate.
            _instance = null; ;
        }

        internal static LicenseManagerBase Instance
        {
            get { return _instance; }
        }

        internal ProductInfo CurrentProduct
        {
            get { return _CurrentSpxProdInfo; }
            set { _CurrentSpxProdInfo = value; }
        }
        internal LicenseInfo CurrentCertificate
        {
            get { return _CurrentSLC; }
            set { _CurrentSLC = value; }
        }

        internal virtual void Initialize()
        {
            IntegrityPreserved = true;
        }

        internal LicenseInfo LoadCertificate(ProductInfo pc)
        {
            // The product is stored first, so CurrentProduct reflects pc even when the registry
            // fails to load.
            _CurrentSpxProdInfo = pc;

            LicenseInfo BestSLC = null;
            LicenseInfo BestObsoleteLegacySLC = null;
            // If loading fails, CurrentCertificate keeps whatever value it had before. It is
            // replaced below only if that value is null.
            if (LicenseRegistry.Instance.Load())
            {
                 foreach (LicenseInfo SLC in LicenseRegistry.Instance)
                {
                    // Certificates for other component kinds are ignored.
                    if (SLC.ProductEdition == _CurrentSpxProdInfo.Component.Kind)
                    {
                        if (SLC.LicenseType == ProductEdition.EditionLevel.edLite)
                        {
                            if (BestSLC == null)
                            {
                                BestSLC = SLC;
                            }
                            else if (SLC.ExpiryDate > BestSLC.ExpiryDate)
                            {
                                BestSLC = SLC;
                            }
                        }
                        else
                        {
                            if (BestObsoleteLegacySLC == null)
                            {
                                BestObsoleteLegacySLC = SLC;
                            }
                            else if (SLC.ExpiryDate > BestObsoleteLegacySLC.ExpiryDate)
                            {
                                BestObsoleteLegacySLC = SLC;
                            }
                            SeatCount = SLC.MaxUsers;
                        }
                    }
                }
                // The && conditions short-circuit, so the build check and its message run only
                // after the validity check passes. With no non-Lite certificate,
                // IsWithinValidity(null) returns false and the best Lite certificate is used,
                // which may be null.
                if ((IsWithinValidity(BestObsoleteLegacySLC)) &&
                    (IsBuildCompatible(BestObsoleteLegacySLC, pc)) &&
                    (IsCertificateSupported(BestObsoleteLegacySLC))
                )
                {
                    CurrentCertificate = BestObsoleteLegacySLC;
                }
                else
                {
                    CurrentCertificate = BestSLC;
                }
            }

            // Example: the registry holds only an expired Professional certificate and no Lite
            // one. The Professional certificate fails validity, BestSLC is null, and the default
            // certificate is created here.
            if ((CurrentCertificate == null) || (!IntegrityPreserved))
            {
                CurrentCertificate = CreateNewDefaultLicenseCertificate();
            }
            return CurrentCertificate;
        }








        /// <summary>
        /// Returns false for null without showing a message. Any other failure shows an error each
        /// time the method is called.
        /// </summary>
        internal bool IsWithinValidity(LicenseInfo slc)
        {
            if (slc == null)
            {
                return false;
            }
            // The certificate passes if now is on or before its IssueDate, or if its ExpiryDate is
            // before the legacy cutoff, or if it is in a grace period. The grace check always
            // fails in this class, because IsInGracePeriod returns false.
            bool bNotExpired = ((DateTime.Now <= slc.IssueDate) || (IsOlderThanRelease(slc))) || (IsInGracePeriod(slc));
            if (!bNotExpired)
            {
                MessageHelper.ShowError(FormatExpiryDate(slc.IssueDate) + "\r\n" + ContactMessage, false);
            }
            return bNotExpired;
        }





        internal bool IsOlderThanRelease(LicenseInfo slc)
        { 
            // The cutoff is parsed from resources on every call.
            DateTime releaseDate = DateFormatter.ParseDate(Strings.Resources2.LegacyLicenseCutoffDate);
            return ((slc.ExpiryDate < releaseDate) ? true : false);
        }

        internal virtual bool IsBlacklisted(LicenseInfo slc)
        { 
            return false;
        }

        /// <summary>
        /// Needs CurrentCertificate and its Company to be non-null.
        /// </summary>
        internal bool MatchesAllowedProduct()
        {
            LicenseInfo slc = CurrentCertificate;
            // Keywords are split on commas with no trimming, so "ACME, BETA" gives the keyword "
            // BETA", with its leading space. Example: with "ACME,BETA" and company "Beta Labs",
            // the upper-cased "BETA LABS" contains "BETA" and the method returns true.
            string[] NorvimexProfileKeyWords = Strings.Resources2.AllowedCompanyKeywords.ToUpper().Split(',');
            foreach(var word in NorvimexProfileKeyWords)
            {
                if (slc.Company.ToUpper().Contains(word))
                {
                    return true;
                }
            }
            return false;
        }

        internal virtual bool IsInGracePeriod(LicenseInfo slc)
        {  
            return false;
        }
        bool LicenseFileExists()
        {
            // Environment variables written as %NAME% in the folder resource are expanded before
            // the file is checked.
            string sSLCSavePath = Environment.ExpandEnvironmentVariables(Strings.Resources2.LicenseFolder + "\\" + Strings.Resources2.LicenseFileName);
            return File.Exists(sSLCSavePath);
        }

        internal bool IsBuildCompatible(LicenseInfo slc, ProductInfo pc)
        {
            if (slc == null)
            {
                return false;
            }
            // The build date must be strictly earlier than GraceEndDate; an equal date fails and
            // shows the build message.
            bool bLicenseNotOlderThanBuild = pc.BuildDate < slc.GraceEndDate;
            if (!bLicenseNotOlderThanBuild)
            {
                MessageHelper.ShowError(FormatBuildExpiryMessage(pc.BuildDate, slc.GraceEndDate) + "\r\n" + ContactMessage, false);
            }
            return bLicenseNotOlderThanBuild;
        }

        internal bool IsUnrestrictedEdition()
        {
            // Exactly Standalone, Professional, Corporate and Server count as unrestricted. Lite,
            // Team, Administrator and Ultimate do not.
            LicenseInfo currentSLC = CurrentCertificate;
            bool bUnconstrainedStereotypes = false;
            if (currentSLC.LicenseType == ProductEdition.EditionLevel.edStandalone ||
                currentSLC.LicenseType == ProductEdition.EditionLevel.edProfessional ||
                currentSLC.LicenseType == ProductEdition.EditionLevel.edCorporate ||
                currentSLC.LicenseType == ProductEdition.EditionLevel.edServer
                )
            {
                bUnconstrainedStereotypes = true;
            }
            return bUnconstrainedStereotypes;
        }
        /// <summary>
        /// The source argument is not used. Outside unrestricted editions, the answer depends only
        /// on whether the target, which may be null, is a free stereotype.
        /// </summary>
        internal bool IsStereotypeAllowed(string sFromSterotype, string sToStereotype = null)
        {
            if (IsUnrestrictedEdition()) { return true; }
            return Norvimex.Utilities.StereotypeNames.IsFreeStereotype(sToStereotype);   
        }

        /// <summary>
        /// Outside unrestricted editions, the target must be non-empty and contain "Norvimex"
        /// (case-sensitive). The source argument is not used.
        /// </summary>
        internal bool IsNorvimexStereotypeAllowed(string sFromSterotype, string sToStereotype = null)
        {
            if (IsUnrestrictedEdition()) { return true; }
            string norvimexPrefix = "Norvimex";
            return (!(string.IsNullOrEmpty(sToStereotype)) && (sToStereotype.Contains(norvimexPrefix)));
        }

        internal string FormatExpiryDate(DateTime dtLicenseEndDateTime)
        {
            // The message resource gets a single formatted date. IsWithinValidity passes the
            // certificate's IssueDate here.
            return string.Format(Strings.Resources2.LicenseExpiredMessage,
                                    DateFormatter.FormatDate(dtLicenseEndDateTime));
        }
        internal string FormatBuildExpiryMessage(DateTime dtBuildDateTime,
                                    DateTime dtLicenseEndDateTime)
        {
            // In the message format, the license end date is argument {0} and the build date is
            // {1}.
            return string.Format(Strings.Resources2.LicenseOlderThanBuildMessage,
                                    DateFormatter.FormatDate(dtLicenseEndDateTime), 
                                    DateFormatter.FormatDate(dtBuildDateTime));
        }

        internal string ContactMessage
        {
            get { return string.Format(Strings.Resources2.ContactMessageFormat, Strings.Resources2.SupportContact); }
        }
        virtual internal bool IsCertificateSupported(LicenseInfo slc)
        {
            return true;
        }

        /// <summary>
        /// A missing product or certificate returns false.
        /// </summary>
        internal virtual bool HasRequiredEdition()
        {
            if(CurrentProduct != null && CurrentCertificate != null)
            {
                // Levels compare by their enum numbers: Lite -1, Standalone 0, Professional 1,
                // Team 5, Corporate 6, Administrator 10, Ultimate 20, Server 30. Example: a
                // Professional certificate (1) with a Team product (5) returns false; a Corporate
                // certificate (6) with the same product returns true.
                if ((CurrentCertificate.LicenseType < CurrentProduct.Edition.Level))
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

        internal virtual bool IsUpgradeRequired()
        {
            // Major versions decide first. When the majors are equal, only a newer product minor
            // version requires an upgrade; equal minors return false. Needs both the product and
            // the certificate to be set.
            if (CurrentProduct.Version.Major > CurrentCertificate.MajorVersion) return true;
            if (CurrentProduct.Version.Major < CurrentCertificate.MajorVersion) return false;

            if (CurrentProduct.Version.Minor > CurrentCertificate.MinorVersion) return true;
            return false;
        }
        internal int GetLicenseStatusCode()
        {
            // Returns 0 only for certificate number 1 before the resource end date; every other
            // case returns 8012.
            if (CurrentCertificate != null && CurrentCertificate.LicenseNumber == 1)
            {
                var temporaryEndDate = DateFormatter.ParseDate(Strings.Resources2.TemporaryLicenseEndDate);
                if (DateTime.Today < temporaryEndDate)
                {
                    return 0;
                }
            }
            return 8012;
        }

        internal string CopyrightNotice
        {
            get { return Strings.Resources2.CopyrightNotice; }
        }

        /// <summary>
        /// Computes the description of the current license certificate.
        /// </summary>
        string BuildLicenseDescription(bool bVerbous = false)
        {
            // Needs CurrentCertificate and ProductInfo.Current to be set. The verbose branch also
            // needs Comments, Reference and AdditionalInfo to be non-null, because it calls Trim
            // on them.
            LicenseInfo slc = CurrentCertificate;
            List<string> Lines = new List<string>();
            Lines.Add(ProductInfo.Current.DisplayName);
            Lines.Add(CopyrightNotice);
            if (slc.LicenseType == ProductEdition.EditionLevel.edLite)
            {
                Lines.Add(Strings.Resources2.MaxUsersLabel + " 0");
            }
            else
            {
                string sExpString = Strings.Resources2.ExpiryDateLabel + " " + DateFormatter.FormatDate(slc.ExpiryDate);
                Lines.Add(sExpString);
                Lines.Add(Strings.Resources2.MaxUsersLabel + " " + slc.MaxUsers.ToString());
                string sProfileString = Strings.Resources2.CompanyLabel + " " + slc.Company;
                Lines.Add(sProfileString);

                if(bVerbous)
                {
                    // Show diagnostic info
                    string sAdminOrg = (slc.Vendor + " " + slc.ProductName).Trim();
                    // Verbose lines are added only when they are not blank, in this order:
                    // comments, reference, vendor with product name, additional info.
                    if (slc.Comments.Trim() != "")
                    {
                        Lines.Add(slc.Comments.Trim());
                    }
                    if (slc.Reference.Trim() != "")
                    {
                        Lines.Add(slc.Reference.Trim());
                    }
                    if (sAdminOrg != "")
                    {
                        Lines.Add(sAdminOrg);
                    }
                    if (slc.AdditionalInfo.Trim() != "")
                    {
                        Lines.Add(slc.AdditionalInfo.Trim());
                    }
                }


            }

            string sResult = "";
            foreach (var line in Lines)
            {
                // Every line is prefixed with NewLine, so the result starts with a line break and
                // has none at the end.
                sResult = sResult + NewLine + line;
            }
            return sResult;
        }

        /// <summary>
        /// Computes LicenseSummary
        /// This is the description of the current license certificate.
        /// </summary>
        internal string LicenseSummary
        {
            get { return BuildLicenseDescription(false); }
        }

        internal string LicenseDetails
        {
            get { return BuildLicenseDescription(true); }
        }


        /// <summary>
        /// Subclasses may override this to limit access; EaLicenseManager makes it follow
        /// HasFullModelingAccess.
        /// </summary>
        internal virtual bool AllowsModelingAccess()
        {  
            return true;  
        }

        internal virtual bool CanReportRows(int NbTabularReportRowsReported)
        {
            return true; 
        }

    }
}
