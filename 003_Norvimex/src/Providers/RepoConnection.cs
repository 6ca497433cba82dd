/*
 * Base wrapper tying a provider connection to the repository that produced it.
 */
namespace Providers
{
    internal class RepoConnection
    {
        internal Norvimex.Data.SqlRepository Repository;

        internal RepoConnection(Norvimex.Data.SqlRepository SomeSqlRepository)
        {
            Repository = SomeSqlRepository;
        }
    }
}
