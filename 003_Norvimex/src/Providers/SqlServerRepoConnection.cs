/*
 * Pairs a SQL Server connection with its repository; the base constructor and this one both set
 * Repository to the same object.
 */
using System.Data.SqlClient;

namespace Providers
{
    internal class SqlServerRepoConnection : RepoConnection
    {
        internal SqlConnection Connection;

        internal SqlServerRepoConnection(SqlServerRepository someSqlRepository, SqlConnection someSqlConnection) : base(someSqlRepository)
        {
            Repository = someSqlRepository;
            Connection = someSqlConnection;
        }
    }
}
