using System;
using EA;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Holds the repository the host hands to the add-in (EA_Connect, EA_FileOpen and the events).
    /// The holder attached last is also the shared DiagramConversion.RepositoryManager instance, so
    /// the DiagramConversion helpers work on the same repository.
    /// </summary>
    internal class RepositoryHolder : DiagramConversion.RepositoryManager
    {
        /// <summary>
        /// The holder of the repository attached last; null before the first Attach and after
        /// Invalidate.
        /// </summary>
        internal static RepositoryHolder Connection;

        private RepositoryHolder(EA.Repository repo) : base(repo)
        {
        }

        internal EA.Repository ElementRepository
        {
            get { return Repository; }
        }

        /// <summary>
        /// Attaches the repository given by the host; a new holder is made each time, so the
        /// database type is read again for the file now open.
        /// </summary>
        internal static RepositoryHolder Attach(EA.Repository repo)
        {
            Connection = new RepositoryHolder(repo);
            _instance = Connection;
            return Connection;
        }

        /// <summary>
        /// Returns the current holder when it holds this repository, otherwise attaches it.
        /// </summary>
        internal static RepositoryHolder Load(EA.Repository repo)
        {
            if (Connection == null || !ReferenceEquals(Connection.Repository, repo))
            {
                return Attach(repo);
            }
            return Connection;
        }

        internal static void Invalidate()
        {
            if (ReferenceEquals(_instance, Connection))
            {
                _instance = null;
            }
            Connection = null;
        }

        internal EaDatabaseHelper SqlDialect
        {
            get { return new EaDatabaseHelper(Repository); }
        }

        internal string HostName
        {
            get { return System.Environment.MachineName; }
        }

        internal bool IsMicrosoftAccessDatabase()
        {
            return IsJetOrAccess();
        }

        /// <summary>
        /// True between BeginBatchUpdate and EndBatchUpdate.
        /// </summary>
        internal bool IsInBatchUpdate()
        {
            return Repository.BatchAppend;
        }

        /// <summary>
        /// A user without the permission to update elements works read-only; without security every
        /// user may update.
        /// </summary>
        internal bool IsReadOnly()
        {
            return !Security.PermissionChecker.HasPermission(Menus.MenuCommandId.UPDATE_ELEMENTS);
        }

        /// <summary>
        /// The host's licence: a paid edition of the host.
        /// </summary>
        internal bool IsCoreLicenseActive()
        {
            return NorvimexFeatures.EaLicenseManager.IsLicensedEdition(Repository.EAEdition);
        }

        /// <summary>
        /// The host's interop reports no trial period, so none is active.
        /// </summary>
        internal bool IsEaTrialActive()
        {
            return false;
        }

        /// <summary>
        /// The host's interop reports no evaluation period, so none is active.
        /// </summary>
        internal bool IsEvaluationActive()
        {
            return false;
        }
    }
}
