/*
 * Repository backed by a SQLite database file. GetNewConnection wraps a connection to the file
 * without opening it; the insert and count methods take that wrapper, cast it back to the SQLite
 * type, and open and close the connection inside each call, so one wrapper can serve several calls
 * made one after another.
 */
using System;
using System.Data;
using System.Data.SQLite;
using Norvimex.Data;

namespace Providers
{
    internal class SqliteRepository : SqlRepository
    {
        internal SqliteRepository(string sRepoFileName) : base(sRepoFileName)
        {
        }

        internal override DiagramConversion.DatabaseProvider GetDatabaseTypeID()
        {
            return DiagramConversion.DatabaseProvider.SQLite3;
        }

        /// <summary>
        /// Returns null if building the connection throws; nothing is opened here.
        /// </summary>
        internal override RepoConnection GetNewConnection()
        {
            try
            {
                SQLiteConnection connection = new SQLiteConnection("Data Source=" + _sRepoFilePath + ";Version=3;");
                if (connection == null)
                {
                    Norvimex.Logging.Logger.LogError("Invalid connection string: " + "Data Source=" + _sRepoFilePath + ";Version=3;", false);
                    return null;
                }

                return new SqliteRepoConnection(this, connection);
            }
            catch (System.Exception theException)
            {
            }
            return null;
        }

        /// <summary>
        /// Stores the binary content as an active technology document with sequence 0. sBase64 is
        /// not used here. It returns false when the insert fails; the failure is also logged.
        /// </summary>
        internal override bool SqlImportMdgAsBase64EncodedZip(RepoConnection sqlRepoCon, string sBase64, string sMdgName, string sDocID, byte[] binContent)
        {
            // The wrapper must be a SqliteRepoConnection; any other RepoConnection type throws
            // InvalidCastException before the try block.
            SQLiteConnection connection = ((SqliteRepoConnection)(sqlRepoCon)).Connection;
            try
            {
                SQLiteCommand sqlCommand = new SQLiteCommand(ConfigKeys.ConfigNames.InsertDocumentSql, connection);
                sqlCommand.Parameters.AddWithValue("@DocID", sDocID);
                sqlCommand.Parameters.AddWithValue("@DocName", sMdgName);
                sqlCommand.Parameters.AddWithValue("@ElementID", "TECHNOLOGY");
                sqlCommand.Parameters.AddWithValue("@ElementType", "TECHNOLOGY");
                // The binary parameter is sized to the content length so the whole byte array is
                // stored.
                sqlCommand.Parameters.Add("@BinContent", DbType.Binary, binContent.Length).Value = binContent;
                sqlCommand.Parameters.AddWithValue("@DocType", "TECHNOLOGY");
                sqlCommand.Parameters.AddWithValue("@IsActive", 1);
                sqlCommand.Parameters.AddWithValue("@Sequence", 0);
                connection.Open();
                sqlCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // log
                Norvimex.Logging.Logger.LogError("SQLite error (" + connection.ConnectionString + ")", false);
                return false;
            }
            finally
            {
                // Closing in finally releases the database file for the next call even when the
                // insert fails.
                if (connection != null)
                    connection.Close();
            }

            return true;
        }

        /// <summary>
        /// Counts technology documents with the given name; errors are logged and reported as 0, so
        /// 0 does not tell "none stored" from "query failed".
        /// </summary>
        internal override long CountInstancesOfSameMdgLoadedInRepo(RepoConnection sqlRepoCon, string sMdgName)
        {
            object o = null;
            SQLiteConnection connection = ((SqliteRepoConnection)(sqlRepoCon)).Connection;
            try
            {
                string sSQL = "select COUNT(*) from t_document where ElementType = 'TECHNOLOGY' and DocName = @DocName";

                var sqlCommand = new SQLiteCommand(sSQL, connection);
                sqlCommand.Parameters.AddWithValue("@DocName", sMdgName);
                connection.Open();
                o = sqlCommand.ExecuteScalar();
            }
            catch (Exception e)
            {
                // log
                Norvimex.Logging.Logger.LogError("SQLite error (" + connection.ConnectionString + ")", false);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }

            // COUNT(*) comes back boxed; Convert.ToInt64 widens it, and a null or DBNull result
            // maps to 0.
            if (o != null && o != DBNull.Value)
                return Convert.ToInt64(o);
            else
                return 0;
        }
    }
}
