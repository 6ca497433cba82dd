/*
 * Reads login records through configured SQL queries. Each count is the size of the returned list,
 * or 0 when the query yields null, and every call runs the query again.
 */
namespace Norvimex.Tasks
{
	using System;
	using System.Collections.Generic;
	using DiagramConversion;
	using ConfigKeys;
	using Norvimex.Reporting;
	
    internal class LoginHistory
    {
        internal static List<string> LoadAllLogins()
        {
            return SqlHelper.SelectResultValues(ConfigNames.AllLoginsQuery);
        }

        internal static int AllLoginCount
        {
            get
            {
                List<string> list = LoadAllLogins();
                if (list == null)
                {
                    return 0;
                }
                return list.Count;
            }
        }

        /// <summary>
        /// The cut-off is now minus iMonths months, so 12 gives the date one year back; it is
        /// formatted by Hierarchy.DateFormatter and inserted as {0} into LoginsSinceQuery. JET and
        /// ACCESS2007 repositories skip the date filter and run the all-logins query, so their
        /// count covers every login.
        /// </summary>
        internal static List<string> LoadLoginsSince(int iMonths)
        {
            string query;
            RepositoryManager manager = RepositoryManager.Instance;
            DateTime now = DateTime.Now;
            string sinceDate = Hierarchy.DateFormatter.FormatDate(now.AddMonths(iMonths * -1));
            string repositoryType = manager.Repository.RepositoryType();
            if ((repositoryType == "JET") || (repositoryType == "ACCESS2007"))
            {
                query = ConfigNames.AllLoginsQuery;
            }
            else
            {
                query = ConfigNames.LoginsSinceQuery;
                query = string.Format(query, sinceDate);
            }
            return SqlHelper.SelectResultValues(query);
        }

        internal static int CountLoginsSince(int iMonths)
        {
            List<string> list = LoadLoginsSince(iMonths);
            if (list == null)
            {
                return 0;
            }
            return list.Count;
        }
    }
}
