using System;
using System.Data;
using System.Data.SqlClient;
using Norvimex.Data;

namespace Providers
{
    /// <summary>
    /// Repository reached through a shortcut file holding a SQL Server connection string; mirrors
    /// the SQLite variant.
    /// </summary>
    internal class SqlServerRepository : SqlRepository
    {
        internal SqlServerRepository(string sRepoFileName, string sConnectionString) : base(sRepoFileName)
        {
            _bDBFileIsRepositoryShorcut = true;
            _sConnectionStringFromEapFile = sConnectionString;
        }

        internal override DiagramConversion.DatabaseProvider GetDatabaseTypeID()
        {
            return DiagramConversion.DatabaseProvider.SQLSVR;
        }

        /// <summary>
        /// The SqlConnection constructor throws on a malformed connection string; that is logged
        /// and null returned, so callers must check for null.
        /// </summary>
        internal override RepoConnection GetNewConnection()
        {
            try
            {
                return new SqlServerRepoConnection(this, new SqlConnection(_sConnectionStringFromEapFile));
            }
            catch (Exception)
            {
                Norvimex.Logging.Logger.LogError("Invalid connection string in repository shortcut file: " + _sRepoFilePath, false);
            }
            return null;
        }

        /// <summary>
        /// Opens and closes the connection on every call; the finally closes it even when Open
        /// failed. A null binContent fails inside the try and is reported as a SQL Server error,
        /// with false returned.
        /// </summary>
        internal override bool SqlImportMdgAsBase64EncodedZip(RepoConnection sqlRepoCon, string sBase64, string sMdgName, string sDocID, byte[] binContent)
        {
            SqlConnection connection = ((SqlServerRepoConnection)sqlRepoCon).Connection;
            try
            {
                SqlCommand sqlCommand = new SqlCommand(ConfigKeys.ConfigNames.InsertDocumentSql, connection);
                sqlCommand.Parameters.AddWithValue("@DocID", sDocID);
                sqlCommand.Parameters.AddWithValue("@DocName", sMdgName);
                sqlCommand.Parameters.AddWithValue("@ElementID", "TECHNOLOGY");
                sqlCommand.Parameters.AddWithValue("@ElementType", "TECHNOLOGY");
                // Sized to the content length so the whole content is sent.
                sqlCommand.Parameters.Add("@BinContent", SqlDbType.VarBinary, binContent.Length).Value = binContent;
                sqlCommand.Parameters.AddWithValue("@DocType", "TECHNOLOGY");
                sqlCommand.Parameters.AddWithValue("@IsActive", 1);
                sqlCommand.Parameters.AddWithValue("@Sequence", 0);
                connection.Open();
                sqlCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                Norvimex.Logging.Logger.LogError("SQL Server error (" + connection.DataSource + ")", false);
                return false;
            }
            finally
            {
                connection.Close();
            }
            return true;
        }

        /// <summary>
        /// Gives 0 both when no row matches and when the query fails, so a failure reads as "not
        /// loaded".
        /// </summary>
        internal override long CountInstancesOfSameMdgLoadedInRepo(RepoConnection sqlRepoCon, string sMdgName)
        {
            object o = null;
            SqlConnection connection = ((SqlServerRepoConnection)sqlRepoCon).Connection;
            try
            {
                var sqlCommand = new SqlCommand("select COUNT(*) from t_document where ElementType = 'TECHNOLOGY' and DocName = @DocName", connection);
                sqlCommand.Parameters.AddWithValue("@DocName", sMdgName);
                connection.Open();
                o = sqlCommand.ExecuteScalar();
            }
            catch (Exception)
            {
                Norvimex.Logging.Logger.LogError("SQL Server error (" + connection.DataSource + ")", false);
            }
            finally
            {
                connection.Close();
            }
            return (o != null && o != DBNull.Value) ? Convert.ToInt64(o) : 0;
        }
    }
}
