/*
 * Counts rows of t_secuser with a fresh query on each read when repository security is enabled,
 * and reports 0 otherwise.
 */
namespace Norvimex.Tasks
{
	using DiagramConversion;
	
    internal class SecureUserCounter
    {
        internal static int SecureUserCount
        {
            get
            {
                if (RepositoryManager.Instance.Repository.IsSecurityEnabled)
                {
                    return SqlHelper.SelectInt("select count (*) from t_secuser");
                }
                return 0;
            }
        }
    }
}
