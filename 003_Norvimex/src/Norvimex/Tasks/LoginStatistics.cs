/*
 * Caches the number of logins within the last MonthsWindow months, taken from
 * LoginHistory.CountLoginsSince.
 */
namespace Norvimex.Tasks
{
	using DiagramConversion;

    internal class LoginStatistics
    {
        internal const int MonthsWindow = 12;

        internal static int RecentLoginCount
        {
            get
            {
                // Any value above -1 counts as already computed and is returned without a query.
                if (recentLoginCount > -1)
                {
                    return recentLoginCount;
                }
                EA.Repository repository = RepositoryManager.Instance.Repository;
                recentLoginCount = LoginHistory.CountLoginsSince(12);
                return recentLoginCount;
            }
        }

        private static int recentLoginCount = 1;
    }
}
