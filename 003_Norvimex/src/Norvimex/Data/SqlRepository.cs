/*
 * Base for repositories reached through a database file or a shortcut file, used to import
 * technology documents and count those already stored. CreateInstance decides by file content, not
 * extension: a file with the shortcut marker in its first bytes yields a SqlServerRepository built
 * from a connection string taken from its first line, and a file starting with the SQLite header
 * yields a SqliteRepository. Subclasses supply the database type, a fresh connection wrapper, and
 * the insert and count queries; the base keeps the resolved file path.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

using DiagramConversion;
using Providers;

namespace Norvimex.Data
{
    internal abstract class SqlRepository
    {
        /// <summary>
        /// Collapsing this text to one token lets GetValue read the provider under a single key
        /// with no equals sign inside it.
        /// </summary>
        private const string CONSTR_PROVIDER_ORIGINAL = "Connect=Provider";
        private const string CONSTR_PROVIDER_NORMALIZED = "ConnectProvider";
        private const string CONSTR_PROVIDER_NATIVE_SSDB = "SSDB";
        private const string CONSTR_SSDB_PROP_PWD = "PWD";
        private const string CONSTR_SSDB_PROP_UID = "UID";
        private const string CONSTR_SSDB_PROP_SRC = "SRC";

        // Permitted Providers:
        private const string CONSTR_PROVIDER_SQLOLEDB = "SQLOLEDB.1";
        private const string CONSTR_PROVIDER_OraOLEDB = "OraOLEDB.Oracle.1";

        // Valid shortcut files will be identified by the first characters in the file content
        private const string CONSTR_FIRST_CHARACTERS_IN_ANY_EA_SHORTCUT_FILE = "EAConnectString";

        // DBFileIsSQLiteDB: SQLite database files start with this header
        private const string CONSTR_SQLiteHeader = "SQLite format 3" + "\0";

        /// <summary>
        /// Trailing option cut from SQLOLEDB connection strings.
        /// </summary>
        private const string CONSTR_OPTIONAL_LAST_PARAM = "LazyLoad";
        

        /// <summary>
        /// Stays null when the constructor's path did not name an existing file.
        /// </summary>
        protected string _sRepoFilePath;
        protected bool _bDBFileIsSQLiteFile;
        protected bool _bDBFileIsRepositoryShorcut;
        protected string _sConnectionStringFromEapFile;

        // SqlRepository abstract methods
        internal abstract DatabaseProvider GetDatabaseTypeID();
        /// <summary>
        /// In SqliteRepository the returned connection is not opened; the insert and count methods
        /// open and close it themselves.
        /// </summary>
        internal abstract RepoConnection GetNewConnection();
        internal abstract bool SqlImportMdgAsBase64EncodedZip(RepoConnection sqlRepoCon, string sBase64, string sMdgName, string sDocID, byte[] binContent);
        internal abstract long CountInstancesOfSameMdgLoadedInRepo(RepoConnection sqlRepoCon, string sMdgName);

        /// <summary>
        /// Path.GetFullPath throws on an invalid path; a missing file leaves _sRepoFilePath null,
        /// and FileInfo then throws on construction.
        /// </summary>
        internal SqlRepository(string sRepoFileName)
        {
            string sRepoFullFileName = Path.GetFullPath(sRepoFileName);
            if (sRepoFullFileName != null && System.IO.File.Exists(sRepoFullFileName))
            {
                _sRepoFilePath = sRepoFullFileName;
            }
        }

        /// <summary>
        /// Returns null for a missing file or unrecognized content, logging the latter. The
        /// shortcut test runs before the SQLite test, and the subclasses receive the path as passed
        /// in, not the full path.
        /// </summary>
        internal static SqlRepository CreateInstance(string sRepoFileName)
        {
            string sRepoFullFileName = Path.GetFullPath(sRepoFileName);
            if (sRepoFullFileName != null && !System.IO.File.Exists(sRepoFullFileName))
            {
                return null;
            }

            // The file content is a connection string to a SQL Server database
            if (DBFileIsRepositoryShorcut(sRepoFullFileName))
            {
                string sSqlConString = GetSqlServerConnectionStringFromRepoShortcutFile(sRepoFullFileName);
                if (string.IsNullOrEmpty(sSqlConString)) {
                    Norvimex.Logging.Logger.LogError("Could not read SQL Server connection string from repository shortcut file.\r\nNote that encrypted EAP shortcut files are not supported for this feature.", false);
                    return null;
                }
                return new SqlServerRepository(sRepoFileName, sSqlConString);
            }
            
            // Regardless of the file name extension: the file is a SQLite database (sqlite or qea file)
            if (DBFileIsSQLiteDB(sRepoFileName)) return new SqliteRepository(sRepoFileName);


            Norvimex.Logging.Logger.LogError("The database file must be either a SQL Lite/QEA repository or some EA shorcut to a SQL Server database:\r\nUnrecognized file content: " + sRepoFileName, false);

            return null;
        }

        internal string RepoFileFilePath { get { return _sRepoFilePath; } }
        internal FileInfo FileInfo { get { return new FileInfo(_sRepoFilePath); } }

        /// <summary>
        /// Reads 16 bytes as ASCII and compares them to the 15-character header plus its trailing
        /// NUL; a shorter file yields fewer bytes and never matches.
        /// </summary>
        public static bool DBFileIsSQLiteDB(string sRepoFilePath)
        {
            if (sRepoFilePath == null || !System.IO.File.Exists(sRepoFilePath)) return false;

            // Check the assumption that this is a SQLite database
            try
            {                
                using (FileStream fs = new FileStream(sRepoFilePath, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader reader = new BinaryReader(fs))
                    {
                        byte[] headerBytes = reader.ReadBytes(CONSTR_SQLiteHeader.Length);
                        return System.Text.Encoding.ASCII.GetString(headerBytes).Equals(CONSTR_SQLiteHeader);
                    }
                }
            }
            catch (System.Exception theException)
            {
                Norvimex.Logging.Logger.LogError("Cannot open file: " + sRepoFilePath + "\r\n" + theException.Message, false);
                // no access to file !?
                return false;
            }
        }

        /// <summary>
        /// Reads up to 25 bytes (the 15-character marker plus 10) and searches them for the marker
        /// ignoring case, so up to ten leading bytes before it are tolerated. Any I/O exception
        /// gives false.
        /// </summary>
        internal static bool DBFileIsRepositoryShorcut(string sRepoFilePath)
        {
            if (sRepoFilePath == null || !System.IO.File.Exists(sRepoFilePath)) return false;
            byte[] bytes = new byte[CONSTR_FIRST_CHARACTERS_IN_ANY_EA_SHORTCUT_FILE.Length + 10];
            try
            {
                System.IO.FileStream fs = new System.IO.FileStream(sRepoFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                string result = null;

                if (fs.Read(bytes, 0, bytes.Length) > 0)
                {
                    result = Encoding.Default.GetString(bytes);
                }

                fs.Close();
                if (result == null) return false;
                result = result.Trim();
                
                if (result.ToUpper().Contains(CONSTR_FIRST_CHARACTERS_IN_ANY_EA_SHORTCUT_FILE.ToUpper()))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Only the file's first line is parsed. Two provider forms are converted: SSDB with
        /// SRC=server@database plus UID and PWD becomes a SQL Server connection string, and
        /// SQLOLEDB.1 keeps everything after the provider token. Any other provider, a missing
        /// field or an exception gives null.
        /// </summary>
        internal static string GetSqlServerConnectionStringFromRepoShortcutFile(string sRepoFilePath)
        {
            try
            {
                string strWithFlags = System.Linq.Enumerable.First(System.IO.File.ReadLines(sRepoFilePath));

                if (string.IsNullOrEmpty(strWithFlags))
                    return null;

                // Replace Connect=Provider with ConnectProvider
                strWithFlags = strWithFlags.Replace(CONSTR_PROVIDER_ORIGINAL, CONSTR_PROVIDER_NORMALIZED);

                PropertyValueList properties = new PropertyValueList(strWithFlags);
                // A missing provider key makes the Equals call below throw, which the catch turns
                // into null.
                string sProvider = properties.GetValue(CONSTR_PROVIDER_NORMALIZED);
                string sConString = "";

                if (sProvider.Equals(CONSTR_PROVIDER_NATIVE_SSDB, System.StringComparison.OrdinalIgnoreCase))
                {
                    //Convert SSDB user+pwd string to SQLOLEDB one ...
                    string sServer = null;
                    string sDBName = null;

                    // A. Process: read "SourceInfo" (server@database)
                    string sSrcInfo = properties.GetValue(CONSTR_SSDB_PROP_SRC);
                    if (string.IsNullOrEmpty(sSrcInfo))
                        return null; // string parsing error

                    // B. Process: extract server name and database name from "SourceInfo"
                    string[] sParts = sSrcInfo.Split(new char[] { '@' });
                    // Example: SRC "host@db" gives server "host" and catalog "db"; without an '@'
                    // both stay null and are appended as empty text.
                    if (sParts.Length >= 2)
                    {
                        sServer = sParts[0];
                        sDBName = sParts[1];
                    }

                    // C. Process: Convert to provider OLEDB with server name, user id, password and catalog stuff
                    string sUsername = properties.GetValue(CONSTR_SSDB_PROP_UID);
                    string sPassword = properties.GetValue(CONSTR_SSDB_PROP_PWD);

                    // Both user ID and password are required; otherwise control falls through to
                    // return null.
                    if (!(string.IsNullOrEmpty(sUsername) || string.IsNullOrEmpty(sPassword)))
                    {
                        return "Password=" + sPassword + ";Persist Security Info=True;User ID=" + sUsername + ";Initial Catalog=" + sDBName + ";Data Source=" + sServer;
                    }
                }
                else if (sProvider.Equals(CONSTR_PROVIDER_SQLOLEDB, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Drop shortcut flags, The remainder should be the connectstring:
                    string sProviderWithSemiColon = sProvider + ";";
                    // Example: "...ConnectProvider=SQLOLEDB.1;Data Source=s;LazyLoad=1" is cut
                    // after "SQLOLEDB.1;" to "Data Source=s;LazyLoad=1", and the last-parameter
                    // cut below reduces it to "Data Source=s".
                    sConString = strWithFlags.Substring(strWithFlags.IndexOf(sProviderWithSemiColon) + sProviderWithSemiColon.Length).Trim();

                    if (!string.IsNullOrEmpty(sConString))
                    {
                        int iLastParam = sConString.LastIndexOf(";" + CONSTR_OPTIONAL_LAST_PARAM);
                        if (iLastParam < 0) return sConString;
                        return sConString.Substring(0, iLastParam).Trim();
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        private static string[] CONSTR_PROVIDERS = new string[] { CONSTR_PROVIDER_NATIVE_SSDB, CONSTR_PROVIDER_SQLOLEDB, CONSTR_PROVIDER_OraOLEDB };
    }
}
