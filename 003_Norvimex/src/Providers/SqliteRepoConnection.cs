/*
 * Pairs a SQLite connection with its repository, so provider methods can cast back and use the
 * typed connection.
 */
using System.Data.SQLite;

namespace Providers
{
    internal class SqliteRepoConnection : RepoConnection
    {
        internal SQLiteConnection Connection;

        internal SqliteRepoConnection(SqliteRepository someSqlRepository, SQLiteConnection someSqlConnection) : base (someSqlRepository)
        {
            Repository = someSqlRepository;
            Connection = someSqlConnection;
        }
    }
}
