/*
 * Answers who the current repository user is and what they may do. When repository security is
 * off, every check passes and the user counts as administrator. Otherwise the user's permission
 * IDs are fetched once with a configured query and cached, and group names are read for the
 * administrator test. The account name comes from the login user when security is on, else from a
 * registry value, else from the Windows identity, cut to the part after the last backslash.
 */
namespace Norvimex.Tasks
{
	using System;
	using System.Collections.Generic;
	using System.Security.Principal;
	using Norvimex.Logging;
	using Norvimex.Menu;
	using DiagramConversion;
	using ConfigKeys;

    internal class PermissionService
    {
        /// <summary>
        /// Null until first decided; set to true by any check that finds security disabled, and
        /// then reused by IsAdministrator.
        /// </summary>
        private static bool? cachedIsAdministrator;
        /// <summary>
        /// Filled on first use by GetUserPermissionIds; nothing in this class clears it, so later
        /// calls reuse the first result.
        /// </summary>
        private static List<int> cachedPermissionIds;

        internal PermissionService()
        {
        }

        internal static string GetLoginUserFullName()
        {
            EA.Repository repository = RepositoryManager.Instance.Repository;
            return repository.GetCurrentLoginUser(true);
        }

        internal static string GetLoginUserName()
        {
            EA.Repository repository = RepositoryManager.Instance.Repository;
            return repository.GetCurrentLoginUser(false);
        }

        /// <summary>
        /// Every task listed for the command must be among the user's permission IDs; the first
        /// missing one returns false.
        /// </summary>
        internal static bool HasFeaturePermissions(MenuCommand featureID)
        {
            EA.Repository repository = RepositoryManager.Instance.Repository;
            if (!repository.IsSecurityEnabled)
            {
                cachedIsAdministrator = true;
                return true;
            }
            RepositoryTask[] requiredPermissions = FeaturePermissionMap.GetRequiredPermissions(featureID);
            foreach (RepositoryTask permission in requiredPermissions)
            {
                if (!GetUserPermissionIds().Contains((int)permission))
                {
                    return false;
                }
            }
            return true;
        }

        internal static bool HasPermission(RepositoryTask iPermission)
        {
            EA.Repository repository = RepositoryManager.Instance.Repository;
            if (!repository.IsSecurityEnabled)
            {
                cachedIsAdministrator = true;
                return true;
            }
            return GetUserPermissionIds().Contains((int)iPermission);
        }

        internal static List<int> GetUserPermissionIds()
        {
            if (cachedPermissionIds != null)
            {
                return cachedPermissionIds;
            }
            // Single quotes in the user name are doubled before it goes into the SQL literal, so
            // a'b becomes a''b, and a null name becomes empty. Only the PermissionID column is
            // read.
            cachedPermissionIds = SqlHelper.SelectIntColumn(string.Format(ConfigNames.UserPermissionsQuery, (GetLoginUserFullName() ?? "").Replace("'", "''")), "PermissionID", false);
            return cachedPermissionIds;
        }

        internal static string GetAccountName(string sFullName)
        {
            try
            {
                if (string.IsNullOrEmpty(sFullName))
                {
                    return null;
                }
                int index = sFullName.LastIndexOf(@"\");
                if (index == -1)
                {
                    return sFullName;
                }
                int startIndex = index + (@"\").Length;
                return sFullName.Substring(startIndex);
            }
            catch
            {
                return null;
            }
        }

        internal static string GetWindowsIdentityName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        internal static string GetCurrentAccountName()
        {
            if (RepositoryManager.Instance.Repository.IsSecurityEnabled)
            {
                return GetAccountName(RepositoryManager.Instance.Repository.GetCurrentLoginUser(false));
            }
            // Without repository security, the registry value takes precedence; the Windows
            // identity is used only when that value is missing or empty.
            string accountName = RegistryHelper.GetStringValue(ConfigNames.UserRegistryKey, ConfigNames.UserNameValueName);
            if (string.IsNullOrEmpty(accountName))
            {
                return GetAccountName(GetWindowsIdentityName());
            }
            return accountName;
        }

        internal static bool IsUserInConfiguredList()
        {
            string accountName = GetCurrentAccountName();
            // Entries are split on commas without trimming, so "a, b" holds " b", which will not
            // match b; the match ignores case.
            string[] configuredUsers = ConfigNames.ConfiguredUserList.Split(',');
            foreach (string configuredUser in configuredUsers)
            {
                if (configuredUser.Equals(accountName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsAdministrator()
        {
            if (cachedIsAdministrator.HasValue)
            {
                return cachedIsAdministrator.GetValueOrDefault();
            }
            if (!RepositoryManager.Instance.Repository.IsSecurityEnabled)
            {
                cachedIsAdministrator = true;
                return true;
            }
            List<string> groups = PermissionService.CurrentUserGroups;
            if (groups == null)
            {
                cachedIsAdministrator = false;
                return false;
            }
            // Only a group named Administrators, in any case, makes the user an administrator; the
            // result is cached either way.
            foreach (string group in groups)
            {
                if (group.Equals("Administrators", StringComparison.OrdinalIgnoreCase))
                {
                    cachedIsAdministrator = true;
                    return true;
                }
            }
            cachedIsAdministrator = false;
            return false;
        }

        internal static List<string> CurrentUserGroups
        {
            get
            {
                EA.Repository repository = RepositoryManager.Instance.Repository;
                if (!repository.IsSecurityEnabled)
                {
                    return null;
                }
                string userName = repository.GetCurrentLoginUser(true);
                return SqlHelper.SelectResultValues(string.Format(ConfigNames.UserGroupsQuery, (userName ?? "").Replace("'", "''")));
            }
        }
    }
}
