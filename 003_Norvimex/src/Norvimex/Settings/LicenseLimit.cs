/*
 * Decides whether the loaded license's limits are exceeded, by counting repository rows with SQL
 * queries whose text comes from configuration constants. The constructor registers the object with
 * SingletonRegistry and needs both the repository manager and the metamodel manager, throwing if
 * either is missing. IsLimitExceeded compares the remote count with the certificate's EditionLevel
 * and, for one license kind and mode, the local count with freeLimit. Both counts are cached in
 * static fields that all instances share until ResetCounts clears them.
 */
using System;
using Norvimex.Environment;

namespace Norvimex.Settings
{
    class LicenseLimit : ISingletonCleanup
    {
        private DiagramConversion.RepositoryManager repositoryManager;
        private ConnectorCatalog.MetamodelManager metamodelManager;
        /// <summary>
        /// Parsed from a configuration constant each time an instance is created; a value that is
        /// not an integer makes the constructor throw.
        /// </summary>
        internal int freeLimit = Int32.Parse(ConfigKeys.ConfigNames.yxDjmNIYRizS);

        internal LicenseLimit()
        {
            // Registration happens before the manager checks, so a constructor that then throws
            // has still registered this object.
            SingletonRegistry.RegisterSingleton(this.GetType().Name, this);
            this.repositoryManager = DiagramConversion.RepositoryManager.Instance;
            if (this.repositoryManager == null)
            {
                throw new Exception(ConfigKeys.ConfigNames.lNHBgzFeuVqp);
            }

            this.metamodelManager = ConnectorCatalog.MetamodelManager.GetInstance();
            if (this.metamodelManager == null)
            {
                throw new Exception(ConfigKeys.ConfigNames.kQzdfIMVfrQg);
            }
        }

        /// <summary>
        /// Clears the stored instance so the next Instance access builds a new object; the static
        /// count caches are left as they are.
        /// </summary>
        public void Cleanup()
        {
            instance = null;
        }

        /// <summary>
        /// Returns the stored instance when one is set; otherwise it constructs a new one, which
        /// throws if either manager is unavailable.
        /// </summary>
        internal static LicenseLimit Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                else
                {
                    return new LicenseLimit();
                }
            }
        }

        /// <summary>
        /// Falls back to pctUnknown when no license or no certificate is loaded.
        /// </summary>
        internal Norvimex.Menu.ComponentType.ComponentKind CurrentLicenseType
        {
            get
            {
                Norvimex.Menu.ComponentType.ComponentKind licenseType = Norvimex.Menu.ComponentType.ComponentKind.pctUnknown;
                Norvimex.SoftwareProduct.NorvimexLicense norvimexLicense = Norvimex.SoftwareProduct.NorvimexLicense.ExistingInstance;
                if (norvimexLicense != null)
                {
                    Norvimex.Menu.LicenseRecord swlCert = norvimexLicense.SwLicenseCertif;
                    if (swlCert != null)
                    {
                        licenseType = swlCert.LicenseType;
                    }
                }
                return licenseType;
            }
        }

        internal bool IsLimitExceeded()
        {
            Norvimex.SoftwareProduct.NorvimexLicense norvimexLicense = Norvimex.SoftwareProduct.NorvimexLicense.ExistingInstance;
            Norvimex.Menu.LicenseRecord swlCert = norvimexLicense.SwLicenseCertif;
            int nProfessionalLimitPartCount = swlCert.EditionLevel;
            // An EditionLevel of 0 ends the check before either count is queried.
            if (nProfessionalLimitPartCount == 0)
            {
                // no part count restriction
                return false;
            }

            int nCurrSign = GetRemoteCount();
            // The comparison is strict: with EditionLevel 50, a count of 50 passes and 51 exceeds
            // the limit.
            if (nCurrSign > nProfessionalLimitPartCount)
            {
                return true;
            }

            // Only lite add-in licences also cap the total file count, against freeLimit.
            if (swlCert.LicenseType == Norvimex.Menu.ComponentType.ComponentKind.pctEaAddIn 
                && swlCert.LicenseMode == Norvimex.Menu.ProductEdition.EditionLevel.edLite)
            {
                // With a lite add-in licence, the total file count is limited as well
                int nTotalFileCount = GetLocalCount();
                if (nTotalFileCount > freeLimit)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets both caches back to -1, so the next Get call runs its query again.
        /// </summary>
        internal void ResetCounts()
        {
            cachedLocalCount = -1;
            cachedRemoteCount = -1;
        }

        /// <summary>
        /// -1 means not yet counted, so the query runs at most once until ResetCounts, and
        /// repository changes made after that are not seen.
        /// </summary>
        internal int GetLocalCount()
        {
            if (cachedLocalCount == -1)
            {
                cachedLocalCount = CountLocalRecords();
            }
            return cachedLocalCount;
        }

        internal int GetRemoteCount()
        {
            if (cachedRemoteCount == -1)
            {
                cachedRemoteCount = CountRemoteRecords();
            }

            return cachedRemoteCount;
        }

        internal int CountLocalRecords()
        {
            string sAssociatedDocsQuery = ConfigKeys.ConfigNames.bFREezbEYSkF;
            return CountRecords(sAssociatedDocsQuery);
        }

        internal int CountRemoteRecords()
        {
            string sFilesQuery = ConfigKeys.ConfigNames.CjRjaenUAkeb;
            return CountRecords(sFilesQuery);
        }

        /// <summary>
        /// The format gets the table prefix as {0} and the repository manager's LikeWildcard as
        /// {1}. The query result is XML: the first node matching a configured path supplies a child
        /// element, and its text is converted to an int.
        /// </summary>
        internal int CountRecords(string sSelectCountFormat)
        {
            string sNorvimexTablePrefix = "LABN_";
            string sFileType = DiagramConversion.RepositoryManager.Instance.LikeWildcard;
            string sEventQuery = string.Format(sSelectCountFormat, sNorvimexTablePrefix, sFileType);
            
            string sResult = this.repositoryManager.Repository.SQLQuery(sEventQuery);
            System.Xml.XmlDocument myReportResultDocument = new System.Xml.XmlDocument();
            myReportResultDocument.LoadXml(sResult);

            return Convert.ToInt32(myReportResultDocument.DocumentElement.SelectNodes(ConfigKeys.ConfigNames.rCKdiRweREmO).Item(0)[ConfigKeys.ConfigNames.ycrUbmEXBdCp].InnerText);
        }

        // caching and tracking signed parts count and total files count
        internal static int cachedRemoteCount = -1;
        /// <summary>
        /// Shared across instances, so a new LicenseLimit created after Cleanup still sees the
        /// earlier counts.
        /// </summary>
        internal static int cachedLocalCount = -1;

        internal static LicenseMode currentMode = LicenseMode.Undefined;
        internal static bool isCheckDisabled = false;

        private static LicenseLimit instance = null;

        internal enum LicenseMode
        {
            Undefined,
            AddIn,
            Files,
            Repository
        }
    }
}
