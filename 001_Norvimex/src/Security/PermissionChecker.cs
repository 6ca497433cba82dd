using EA;
using System;
using System.Collections.Generic;
using Menus;

namespace Security
{
    internal class PermissionChecker
    {
        /// <summary>
        /// Cached result of IsAdministrator; null means not yet determined. It is also set to true
        /// by HasFeatureAccess, HasPermission and IsAdministrator when security is disabled, and is
        /// never reset afterwards.
        /// </summary>
        static bool? isAdministrator = null;

        // Returns the current EA login user
        internal static string GetLoginUserFull()
        {
            Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            return repository.GetCurrentLoginUser(true);
        }

        // Returns the current EA login user NOT incuding domain prefix
        internal static string GetLoginUserShort()
        {
            Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            return repository.GetCurrentLoginUser(false);
        }

        // Returns TRUE if the given feature can be executed by the current login user
        internal static bool HasFeatureAccess(NorvimexFeatures.NorvimexCommand featureID)
        {
            // With security disabled the permission table is not consulted at all, so every
            // feature is allowed regardless of FeaturePermissionMap.
            if (!App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.IsSecurityEnabled)
            {   // no security -> all features allowed
                isAdministrator = true;
                return true;
            }
            // return TRUE only if ALL feature permissions are fulfilled
            foreach (MenuCommandId requiredPermission in FeaturePermissionMap.GetRequiredPermissions(featureID))
            {
                // GetRequiredPermissions returns null for a feature with no rule, and foreach over
                // null throws, so every feature checked here needs an entry in
                // FeaturePermissionMap. A rule listing no permissions grants access.
                if (!GetPermissionIds().Contains((int)requiredPermission))
                {
                    return false;
                }
            }
            return true;
        }

        // Returns TRUE if the current (EA) user has the given permission for the current project
        internal static bool HasPermission(MenuCommandId iPermission)
        {
            if (!App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.IsSecurityEnabled)
            {   // no security -> all features allowed
                isAdministrator = true;
                return true;
            }
            // get user permissions
            return GetPermissionIds().Contains((int)iPermission);
        }

        // Returns the EA permissions {PermissionID} for the current EA login user
        static List<int> permissionIds = null;
        /// <summary>
        /// The list is loaded once and cached for the lifetime of the process, so permission
        /// changes made after the first call are not seen. A null query result is not cached and is
        /// queried again next time.
        /// </summary>
        internal static List<int> GetPermissionIds()
        {
            if (permissionIds != null)
            {
                return permissionIds;
            }

            string sCurrentUser = GetLoginUserFull();
            // Single quotes in the login name are doubled so the name stays one SQL string literal
            // when inserted into the query template.
            permissionIds = App.DiagramMaintenance.NoteQueryParser.QueryIntColumn(string.Format(Messages.ReportMessages.UserPermissionsQuery, sCurrentUser?.Replace("'", "''")), "PermissionID", false);
            return permissionIds;
        }

        // Returns the user name without domain prefix
        internal static string StripDomain(string sFullName)
        {
            try
            {
                if (string.IsNullOrEmpty(sFullName))
                    return null;

                // Only the part after the last backslash is kept, e.g. "CORP\\jdoe" gives "jdoe"
                // and "A\\B\\c" gives "c".
                int iBackSlashPos = sFullName.LastIndexOf("\\");
                if (iBackSlashPos == -1)
                {   // no "\" found
                    return sFullName;
                }

                // A trailing backslash gives an empty string, not null, e.g. "CORP\\" gives "".
                int iDomainNameLength = iBackSlashPos + 1;
                return sFullName.Substring(iDomainNameLength);
            }
            catch
            {
                return null;
            }
        }

        // Returns the Windows user which has started EA
        internal static string GetWindowsUserName()
        {
            return System.Security.Principal.WindowsIdentity.GetCurrent().Name;
        }

        // Returns the currently connected user
        internal static string GetCurrentUserName()
        {
            if (App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.IsSecurityEnabled)
            {
                // The name is stripped of its domain here although GetCurrentLoginUser(false) is
                // asked for the short form.
                return StripDomain(App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetCurrentLoginUser(false));
            }
            else
            {
                // Without security: read the user name from the registry
                string sCloudUser = Utilities.RegistryReader.ReadValue(Messages.ReportMessages.CloudUserRegistryKey, Messages.ReportMessages.CloudUserRegistryValue);
                // An empty registry value counts as absent, so the Windows account name is used
                // instead.
                if (string.IsNullOrEmpty(sCloudUser))
                {   // Fallback: Use OS user name
                    return StripDomain(GetWindowsUserName());
                }

                // The registry value is returned as read, without StripDomain.
                return sCloudUser;
            }
        }

        // Is the current user listed in the configured administrator list?
        internal static bool IsUserInAllowedList()
        {
            string sUser = GetCurrentUserName();
            // Entries are compared whole and case-insensitively, so spaces around a comma in the
            // administrator list stop that entry from matching.
            foreach (string sSecAdmin in Messages.ReportMessages.SecurityAdministrators.Split(new char[] { ',' }))
            {
                if (sSecAdmin.Equals(sUser, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        // Does the current {EA User} belong to group "Administrators"
        internal static bool IsAdministrator()
        {
            // After the first call the answer never changes for the rest of the process.
            if (isAdministrator.HasValue)
            {
                return isAdministrator.Value;
            }

            if (!App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.IsSecurityEnabled)
            {   // no security -> all features allowed
                isAdministrator = true;
                return true;
            }

            List<string> groups = CurrentUserGroups;
            // A null group list, from a null query result, is treated as not an administrator.
            if (groups == null)
            {
                isAdministrator = false;
                return false;
            }

            foreach (string sGroupName in groups)
            {
                // Only the group name "Administrators" counts, in any letter case.
                if (sGroupName.Equals("Administrators", StringComparison.OrdinalIgnoreCase))
                {
                    isAdministrator = true;
                    return true;
                }
            }

            isAdministrator = false;
            return false;
        }
        
        // Returns a list of the groups to which the current {EA User} belongs, or null if security is disabled
        internal static List<string> CurrentUserGroups
        {
            get
            {
                EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
                if (repository.IsSecurityEnabled)
                {   // Security enabled
                    // The login user name is preceded by the domain name if applicable
                    string sCurrentUser = repository.GetCurrentLoginUser(true);
                    // The full login name, including the domain, is used here, the same form as
                    // GetPermissionIds uses. Quotes are doubled as there.
                    return App.DiagramMaintenance.NoteQueryParser.QueryStringList(string.Format(Messages.ReportMessages.UserGroupsQuery, sCurrentUser?.Replace("'", "''")));
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
