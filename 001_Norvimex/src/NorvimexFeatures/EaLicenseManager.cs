/*
 * Answers licensing questions for the EA add-in: which EA edition is running, and which add-in
 * features the loaded certificate and the repository connection allow. It extends
 * LicenseManagerBase, which holds CurrentCertificate. The edition checks here read that
 * certificate's LicenseType, so CurrentCertificate must be set, normally by LoadCertificate,
 * before they run. Trial, evaluation and core-license state come from RepositoryHolder.Connection.
 * Most CanUse and CanEdit methods reduce to HasFullModelingAccess. HasFeatureAccess keeps its
 * answer in CachedFeatureAccess until ResetFeatureCache clears it.
 */
namespace NorvimexFeatures
{
    using System;
    using EA;

    using Configuration;
    using App.DiagramMaintenance;
    using Hierarchy;
    using Integrity;
    using Norvimex.ModelingLanguage;

    internal class EaLicenseManager : LicenseManagerBase
    {
        /// <summary>
        /// Set to true only by MarkActivated; nothing here sets it back to false.
        /// </summary>
        internal bool IsActivated = false;

        /// <summary>
        /// Each read builds a new manager and stores it in the shared _instance, so
        /// LicenseManagerBase.Instance then returns this latest object. A certificate loaded into
        /// an earlier object is not carried over.
        /// </summary>
        internal static EaLicenseManager Default
        {
            get
            { 
                EaLicenseManager controller = new EaLicenseManager();
                _instance = controller;
                // Return the class instance
                return controller;
            }
        }
        internal EaLicenseManager()
        { 
            // The base constructor has already run Initialize by this point. int.Parse throws
            // FormatException if the resource text is not a whole number.
            ReportRowLimit = int.Parse(Strings.Resources2.DefaultReportRowLimit);
        }

        internal override LicenseInfo CreateNewDefaultLicenseCertificate()
        {
            // LoadCertificate uses this certificate when no stored certificate was chosen or when
            // IntegrityPreserved is false. It is tied to the add-in component kind, and its format
            // and user count come from resources.
            return new LicenseInfo
            {
                ProductEdition = SoftwareComponent.ComponentKind.pctEaAddIn,
                LicenseFormat = int.Parse(Strings.Resources2.DefaultLicenseFormat),
                MaxUsers = int.Parse(Strings.Resources2.DefaultMaxUsers)
            };
        }

        // Determine if active EA edition is lite (pure code vs. by license certificate)
        internal static bool IsLicensedEaInstance()
        {
            // Both cases count as not licensed: no running EA instance, and any exception while
            // reading the repository edition.
            try
            {
                EA.App ea = EaProcessHelper.GetActiveEaApp();
                if (ea == null)
                {
                    return false;
                }
                return IsLicensedEdition(ea.Repository.EAEdition);
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static bool IsLicensedEdition(EAEditionTypes edition)
        {
            // Only the five listed editions return true; piLite and every other value return
            // false.
            switch (edition)
            {
                case EAEditionTypes.piLite:
                    return false;
                case EAEditionTypes.piDesktop:
                case EAEditionTypes.piProfessional:
                case EAEditionTypes.piCorporate:
                case EAEditionTypes.piBusiness:
                case EAEditionTypes.piSystemEng:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The result goes into IntegrityPreserved, which LoadCertificate reads. This check must
        /// therefore run before LoadCertificate, or a failed check will not replace the loaded
        /// certificate.
        /// </summary>
        internal virtual void CheckAssemblyIntegrityIsPreserved()
        { 
            IntegrityChecker integrityChecker = new IntegrityChecker();
            IntegrityPreserved = integrityChecker.VerifyIntegrity();
        }


        internal bool IsLiteEdition()
        {
            return CurrentCertificate.LicenseType == ProductEdition.EditionLevel.edLite;
        }
        internal bool IsStandaloneEdition()
        {
            return CurrentCertificate.LicenseType == ProductEdition.EditionLevel.edStandalone;
        }
        /// <summary>
        /// Team is not included here, although HasFullModelingAccess and CanChangeModelingItemType
        /// do accept it.
        /// </summary>
        internal bool IsCorporateOrProfessional()
        {
            return
                CurrentCertificate.LicenseType == ProductEdition.EditionLevel.edCorporate ||
                CurrentCertificate.LicenseType == ProductEdition.EditionLevel.edProfessional;
        }

        internal bool IsEaTrialActive()
        {
           return RepositoryHolder.Connection.IsEaTrialActive();
        }

        internal bool IsEvaluationActive()
        {
            return RepositoryHolder.Connection.IsEvaluationActive();
        }

        internal bool IsCoreLicenseActive()
        {
            return RepositoryHolder.Connection.IsCoreLicenseActive();
        }


        internal void ClearCachedState()
        {

        }
        /// <summary>
        /// An active EA trial grants access whatever the certificate says. Otherwise the core
        /// license must be active and the level must be exactly Professional, Team or Corporate.
        /// For example, a core license with a Standalone, Administrator or Server certificate
        /// returns false, because the switch matches exact values and not a range.
        /// </summary>
        internal bool HasFullModelingAccess()
        {
            if (IsEaTrialActive())
            {
                return true;
            }
            bool bBurn = false;
            if (IsCoreLicenseActive())
            {
                switch (CurrentCertificate.LicenseType)
                {
                    case ProductEdition.EditionLevel.edProfessional:
                    case ProductEdition.EditionLevel.edTeam:
                    case ProductEdition.EditionLevel.edCorporate:
                        bBurn = true;
                        break;
                }
            }
            return bBurn;
        }

        /// <summary>
        /// Null means the answer has not been computed yet.
        /// </summary>
        internal bool? CachedFeatureAccess = null;   // caching.
        internal void ResetFeatureCache()
        {
            CachedFeatureAccess = null;
            // Clearing the cache and the usage counts together means the next HasFeatureAccess
            // call works from fresh counts.
            UsageLimiter.Instance.ResetCounts();
        }

        internal bool IsRestrictedStereotype(string stereotype)
        {
            // Only Lite certificates restrict stereotypes, and even then the free stereotypes stay
            // allowed.
            return (IsLiteEdition() && (!(Norvimex.Utilities.StereotypeNames.IsFreeStereotype(stereotype))));
        }

        internal bool HasFeatureAccess()
        {
            if (!CachedFeatureAccess.HasValue)
            {
                // Full modeling access is always needed; on top of it, either the required edition
                // or a usage limit not yet exceeded. Example: edition too low, limit not yet
                // reached, full access present gives true. That true stays cached after the limit
                // is exceeded, until ResetFeatureCache runs.
                CachedFeatureAccess = ((HasRequiredEdition() || !UsageLimiter.Instance.IsLimitExceeded()) && HasFullModelingAccess());
            }
            return CachedFeatureAccess.GetValueOrDefault();
        }

        /// <summary>
        /// Decides whether an item may change type and reports the governing policy through the out
        /// parameter. A Norvimex target is always allowed. A Norvimex source depends only on the
        /// company keyword match. All other changes need a Professional, Team or Corporate
        /// certificate.
        /// </summary>
        internal bool CanChangeModelingItemType(Norvimex.ModelingLanguage.ModelingItemType CurrentModelingItemType,
            Norvimex.ModelingLanguage.ModelingItemType NewModelingItemType,
            out FeatureAccessPolicy featureAvailabilityCondition)
        {
            // A missing type on either side gives NeverAllowed.
            if (CurrentModelingItemType==null || NewModelingItemType == null)
            {
                featureAvailabilityCondition = FeatureAccessPolicy.NeverAllowed;
                return false;
            }
            // The target is checked before the source, so a change from one Norvimex stereotype to
            // another is AlwaysAllowed.
            if(NewModelingItemType.IsNorvimexStereotype())
            {
                featureAvailabilityCondition = FeatureAccessPolicy.AlwaysAllowed;
                return true;
            }
            if (CurrentModelingItemType.IsNorvimexStereotype())
            {
                if (MatchesAllowedProduct())
                {
                    featureAvailabilityCondition = FeatureAccessPolicy.LicenseRequired;
                    return true;
                }
                else
                {
                    featureAvailabilityCondition = FeatureAccessPolicy.NeverAllowed;
                    return false;
                }
            }


            // The policy is set to LicenseRequired before the level check, so it is reported even
            // when the method returns false.
            featureAvailabilityCondition = FeatureAccessPolicy.LicenseRequired;

            switch (CurrentCertificate.LicenseType)
            {
                case ProductEdition.EditionLevel.edProfessional:
                case ProductEdition.EditionLevel.edTeam:
                case ProductEdition.EditionLevel.edCorporate:
                    return true;
            }
            return false;
        }

        internal bool CanEditCoreItem()
        {
            // The three CanEdit methods share this rule. An EA trial alone is not enough, because
            // the core license must also be active.
            bool bBurn = IsCoreLicenseActive() && HasFullModelingAccess();
            return bBurn;
        }

        internal bool CanEditExtendedItem()
        {
            bool bBurn = IsCoreLicenseActive() && HasFullModelingAccess();
            return bBurn;
        }

        internal bool CanEditSecureItem()
        {
            bool bBurn = IsCoreLicenseActive() && HasFullModelingAccess();
            return bBurn;
        }
        

        internal bool HasAnyCoreOrEvalLicense()
        {
            return (IsCoreLicenseActive() || IsEvaluationActive());
        }

        internal bool HasCoreLicense()
        {
            return IsCoreLicenseActive();
        }

        internal bool CanUseSharedFeatures()
        {
            // Evaluation counts here only together with HasFullModelingAccess, which without a
            // core license needs an active EA trial.
            bool bBurn = (IsCoreLicenseActive() || IsEvaluationActive() ) && HasFullModelingAccess();
            return bBurn;
        }

        /// <summary>
        /// This method and the CanUse methods below it depend only on HasFullModelingAccess;
        /// CanUseAdvancedModeling also requires a core or evaluation license.
        /// </summary>
        internal bool CanUseToolbox()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseSearch()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseCodeGeneration()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseScripting()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseReporting()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseImport()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseExport()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseSimulation()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseValidation()
        {
            return HasFullModelingAccess();
        }

        internal bool CanUseVersioning()
        {
            
            return HasFullModelingAccess();
        }

        internal bool CanUseAdvancedModeling()
        {
            var UpdateAvailable = HasAnyCoreOrEvalLicense();
            var licensed = HasFullModelingAccess();
            return UpdateAvailable && licensed;
        }

        internal bool CanUseProfiles()
        {
            return HasFullModelingAccess();
        }

        // Returns true if the license authorizes tabular report generation.
        internal override bool AllowsModelingAccess()
        {
            // Replaces the base default of true, so access now follows HasFullModelingAccess.
            return HasFullModelingAccess();
        }
        internal override bool CanReportRows(int NbTabularReportRowsReported)
        {
            // Accepts any row count, the same as the base implementation.
            return true;
        }

        internal int ReportRowCount;

        /// <summary>
        /// Called by outside code; this class only stores the flag in IsActivated.
        /// </summary>
        internal void MarkActivated()
        {
            IsActivated = true;
        }
    }
}
