/*
 * Decides whether the current license's connection limits are exceeded by counting connections in
 * the repository database. A lazily built singleton registers itself with SingletonRegistry, so
 * CleanupAll drops it. IsLimitExceeded compares the license's connection number with a cached
 * repository-wide count. For the lite EA add-in edition, it also compares a second cached count
 * with a configured limit. Each count is queried once and reused until ResetCounts.
 */
using App.DiagramMaintenance;
using Messages;
using Norvimex.Environment;
using NorvimexFeatures;
using Norvimex.Utilities;
using System;
using System.Xml;
using Utilities;

namespace Configuration
{
    class UsageLimiter : ISingletonCleanup
    {
        static UsageLimiter instance = null;

        /// <summary>
        /// -1 marks a count that has not been queried yet. These static caches are shared by every
        /// instance and are not reset by Cleanup.
        /// </summary>
        internal static int CachedRepositoryCount = -1;
        internal static int CachedAddInCount = -1;

        internal enum CountScope
        {
            Undefined,
            AddIn,
            Files,
            Repository
        }

        internal static CountScope CurrentCountScope = CountScope.Undefined;
        internal static bool IsLimitChecked = false;        

        /// <summary>
        /// Field initialisers run before the constructor body, so a non-numeric LiteMaxConnections
        /// throws here when the instance is first built.
        /// </summary>
        internal int configuredLimit = Int32.Parse(ReportMessages.LiteMaxConnections);

        internal UsageLimiter()
        {
            // The class name is the registration key, so an instance rebuilt after Cleanup
            // replaces the earlier entry.
            SingletonRegistry.Register(GetType().Name, this);

            repositoryHolder = RepositoryHolder.Connection;
            if (repositoryHolder == null)
            {
                throw new Exception(ReportMessages.ErrorNoRepository);
            }

            addinServices = IAddinServices.GetInstance();
            if (addinServices == null)
            {
                throw new Exception(ReportMessages.ErrorNoAddinServices);
            }
        }

        /// <summary>
        /// Only forgets the instance. The next Instance access builds a new one and reads the
        /// connection and add-in services again.
        /// </summary>
        public void Cleanup()
        {
            instance = null;
        }

        RepositoryHolder repositoryHolder;
        IAddinServices addinServices;

        internal static UsageLimiter Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }

                return (instance = new UsageLimiter());
            }
        }

        internal SoftwareComponent.ComponentKind CurrentScope
        {
            get
            {
                LicenseManagerBase norvimexPlatform = LicenseManagerBase.Instance;
                if (norvimexPlatform != null)
                {
                    LicenseInfo mdgInformation = norvimexPlatform.CurrentCertificate;
                    if(mdgInformation != null)
                    {
                        return mdgInformation.ProductEdition;
                    }
                }

                return SoftwareComponent.ComponentKind.pctUnknown;
            }
        }
        internal bool IsLimitExceeded()
        {
            LicenseInfo currentMdg = LicenseManagerBase.Instance.CurrentCertificate;

            // Zero means no connection limit, so neither count is queried.
            int iValriviaNbConnections = currentMdg.LicenseFormat;
            if (iValriviaNbConnections == 0)
            {
                return false;
            }

            // The test is strictly greater: with a limit of 5, five connections pass and six
            // exceed it.
            if (GetRepositoryCount() > iValriviaNbConnections)
            {
                return true;
            }

            // The add-in count is checked only for the lite EA add-in license, and only after the
            // repository count stayed within its limit.
            if (currentMdg.ProductEdition == SoftwareComponent.ComponentKind.pctEaAddIn && currentMdg.LicenseType == ProductEdition.EditionLevel.edLite)
            {
                if (GetAddInCount() > configuredLimit)
                {
                    return true;
                }
            }

            return false;
        }

        internal void ResetCounts()
        {
            CachedAddInCount = -1;
            CachedRepositoryCount = -1;
        }

        internal int GetAddInCount()
        {
            if (CachedAddInCount == -1)
            {
                CachedAddInCount = QueryAddInCount();
            }

            return CachedAddInCount;
        }
        internal int GetRepositoryCount()
        {
            if (CachedRepositoryCount == -1)
            {
                CachedRepositoryCount = QueryRepositoryCount();
            }

            return CachedRepositoryCount;
        }

        internal int QueryAddInCount()
        {
            string sQuery = ReportMessages.SqlCountMyConnections;
            return ExecuteCountQuery(sQuery);
        }

        internal int QueryRepositoryCount()
        {
            string sQuery = ReportMessages.SqlCountConnections;
            return ExecuteCountQuery(sQuery);
        }

        internal int ExecuteCountQuery(string sSelectCountFormat)
        {
            string APPLICATION_NAME_PREFIX_VALUE = "LABN_";
            // Single quotes are doubled for the SQL string literal, so a host name O'X becomes
            // O''X; a null host name becomes empty.
            string HOST_NAME_VALUE = (RepositoryHolder.Connection.HostName ?? string.Empty).Replace("'", "''");

            // The prefix and the escaped host name fill placeholders {0} and {1} of the format
            // string.
            string sqlQueryText = string.Format(sSelectCountFormat, APPLICATION_NAME_PREFIX_VALUE, HOST_NAME_VALUE);

            string resultXML = repositoryHolder.ElementRepository.SQLQuery(sqlQueryText);

            XmlDocument result = new XmlDocument();
            result.LoadXml(resultXML);

            // Reads the count column of the first result row only. A result with no rows makes
            // Item(0) null, and the column indexer then throws.
            return (Convert.ToInt32(result.DocumentElement.SelectNodes(ReportMessages.XPathResultRow).Item(0)[ReportMessages.CountColumnName].InnerText));           
        }
    }
}
