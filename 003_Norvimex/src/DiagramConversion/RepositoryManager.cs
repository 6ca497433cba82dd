/*
 * Holds the process-wide EA repository as a lazily created singleton and wraps opening, closing
 * and shutting down that repository. It also provides database-type checks, SQL execution and CSV
 * export. The static _instance is shared with derived managers; Instance, InstanceFromRepository
 * and AttachToRunningApp create it only when none exists, and ShutdownEaApplication clears it so
 * the next Instance call builds a fresh repository. The three Open methods and both Close methods
 * return at once in offline mode. The static SQL helpers follow a fixed order: open through the
 * singleton, do the work, then CloseFileAndShutdown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EA;
using System.Windows.Forms;

namespace DiagramConversion
{
    class RepositoryManager
    {
        /// <summary>
        /// Whichever accessor runs first decides the concrete type stored here, including for
        /// subclasses.
        /// </summary>
        protected static RepositoryManager _instance;

        internal const bool EnabledFlagOne = true;

        internal const bool DisabledFlagOne = false;

        /// <summary>
        /// Set only by the constructor that wraps an existing repository, not by the parameterless
        /// one.
        /// </summary>
        internal static bool IsInitialized;

        internal const bool EnabledFlagTwo = true;

        internal const bool DisabledFlagTwo = false;

        internal const bool EnabledFlagThree = true;

        internal const bool DisabledFlagThree = false;

        internal static bool IsOfflineMode;

        /// <summary>
        /// The close methods call CloseFile only while this is true, and they reset it afterwards.
        /// </summary>
        internal bool IsRepositoryOpen;

        internal EA.Repository Repository;

        /// <summary>
        /// Created on first access through DatabaseTypeInfo; stays null while Repository is null.
        /// </summary>
        protected SqlDialect eaCurrentDatabaseType;

        /// <summary>
        /// When true, CloseRepositoryFile also exits EA after closing the file.
        /// </summary>
        internal bool ShutdownWhenClosed;

        /// <summary>
        /// Set by AttachToRunningApp to the EA application it attached to.
        /// </summary>
        internal static EA.App RunningApp;

        internal SqlDialect DatabaseTypeInfo
        {
            get
            {
                if ((eaCurrentDatabaseType == null) && (Repository != null))
                {
                    eaCurrentDatabaseType = new SqlDialect(Repository);
                }
                return eaCurrentDatabaseType;
            }
        }

        /// <summary>
        /// Returns UNDEFINED when there is no repository and therefore no dialect.
        /// </summary>
        internal DatabaseProvider DatabaseKind
        {
            get
            {
                if (DatabaseTypeInfo != null)
                {
                    return DatabaseTypeInfo.DatabaseType;
                }
                return DatabaseProvider.UNDEFINED;
            }
        }

        /// <summary>
        /// True for Access 2007, SQL Server and SQLite; Access 2007 and SQLite also count as
        /// file-based below.
        /// </summary>
        internal bool IsAccessSqlServerOrSqlite()
        {
            DatabaseProvider dbType = DatabaseKind;
            return ((dbType == DatabaseProvider.ACCESS2007) || (dbType == DatabaseProvider.SQLSVR) || (dbType == DatabaseProvider.SQLite3));
        }

        internal bool IsFileBasedDatabase()
        {
            DatabaseProvider dbType = DatabaseKind;
            return ((dbType == DatabaseProvider.SQLite3) || (dbType == DatabaseProvider.ACCESS2007) || (dbType == DatabaseProvider.FIREBIRD) || (dbType == DatabaseProvider.JET));
        }

        internal bool IsSqliteDatabase()
        {
            return (DatabaseKind == DatabaseProvider.SQLite3);
        }

        internal bool IsJetOrAccess()
        {
            DatabaseProvider dbType = DatabaseKind;
            return ((dbType == DatabaseProvider.JET) || (dbType == DatabaseProvider.ACCESS2007));
        }

        /// <summary>
        /// Covers the special type and both secondary types, so it is true whenever
        /// IsSecondaryRepositoryType is true.
        /// </summary>
        internal bool IsSpecialRepositoryType()
        {
            string repoType = Repository.RepositoryType();

            if ((repoType == ConfigKeys.ConfigNames.SpecialRepositoryType) || (repoType == ConfigKeys.ConfigNames.SecondaryRepositoryTypeOne) || (repoType == ConfigKeys.ConfigNames.SecondaryRepositoryTypeTwo))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool IsPrimaryRepositoryType()
        {
            if (Repository.RepositoryType() == ConfigKeys.ConfigNames.PrimaryRepositoryType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool IsSecondaryRepositoryType()
        {
            string repoType = Repository.RepositoryType();

            if ((repoType == ConfigKeys.ConfigNames.SecondaryRepositoryTypeOne) || (repoType == ConfigKeys.ConfigNames.SecondaryRepositoryTypeTwo))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps a repository obtained elsewhere, such as from a running EA application, without
        /// opening any file.
        /// </summary>
        internal RepositoryManager(EA.Repository theRepo)
        {
            Repository = theRepo;
            IsInitialized = true;
        }

        /// <summary>
        /// The process baseline time is recorded only once, by the first manager; after that a new
        /// EA.Repository object is created for a standalone session.
        /// </summary>
        protected RepositoryManager()
        {
            if (Norvimex.Logging.ProcessHelper.ProcessBaselineTime == DateTime.MinValue)
            {
                Norvimex.Logging.ProcessHelper.ProcessBaselineTime = DateTime.Now;
            }
            Repository = new EA.Repository();
        }

        /// <summary>
        /// On first use, creates a manager with its own new repository.
        /// </summary>
        internal static RepositoryManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RepositoryManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// When a singleton already exists it is returned and theRepo is ignored.
        /// </summary>
        internal static RepositoryManager InstanceFromRepository(EA.Repository theRepo)
        {
            if (_instance == null)
            {
                _instance = new RepositoryManager(theRepo);
            }
            return _instance;
        }

        /// <summary>
        /// Tries the fixed CLSID first and falls back to the "EA.Repository" ProgID; if that ProgID
        /// is not registered, the original exception is rethrown.
        /// </summary>
        private static EA.Repository CreateRepositoryInstance()
        {
            try
            {
                return (EA.Repository)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("67F4E0FA-46A7-4255-B084-69A9433D08C3")));
            }
            catch
            {
                Type theType = Type.GetTypeFromProgID("EA.Repository");
                if (theType == null)
                {
                    throw;
                }
                else
                {
                    return (EA.Repository)Activator.CreateInstance(theType);
                }
            }
        }

        /// <summary>
        /// Counts package rows in t_object with the given stereotype. Single quotes are doubled so
        /// the value stays one SQL string literal, for example "a'b" becomes 'a''b'. A null
        /// stereotype is treated as empty. Errors are logged and counted as 0.
        /// </summary>
        internal int CountPackagesWithStereotype(string sPackageStereotype)
        {
            string sql = "SELECT * FROM t_object WHERE stereotype = '" + (sPackageStereotype ?? string.Empty).Replace("'", "''") + "' AND Object_Type='Package'";
            try
            {
                Collection theColl = Instance.Repository.GetElementSet(sql, 2);
                if (theColl == null)
                {
                    return 0;
                }
                else
                {
                    return theColl.Count;
                }
            }
            catch (Exception e)
            {
                Norvimex.Logging.Logger.LogError(e.Message, false);
                return 0;
            }

        }

        /// <summary>
        /// JET and Access 2007 use '*' as the LIKE wildcard; all other repository types use '%'.
        /// </summary>
        internal string LikeWildcard
        {
            get
            {
                string t = Repository.RepositoryType();
                if (t == "JET" || t == "ACCESS2007")
                {
                    return "*";
                }
                else
                {
                    return "%";
                }
            }
        }

        /// <summary>
        /// Returns null without attaching when a singleton already exists, when no EA application
        /// is running, or on any exception; otherwise the new manager becomes the singleton.
        /// </summary>
        internal static RepositoryManager AttachToRunningApp()
        {
            if (HasInstance())
            {
                return null;
            }
            try
            {
                RunningApp = EaProcessHelper.GetActiveEaApp();
                if (RunningApp == null)
                {
                    return null;
                }
                _instance = new RepositoryManager(RunningApp.Repository);
                return _instance;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike AttachToRunningApp, this does not touch the singleton or RunningApp.
        /// </summary>
        internal static EA.Repository GetRunningRepository()
        {
            EA.App anewEA = EaProcessHelper.GetActiveEaApp();
            if (anewEA == null)
            {
                return null;
            }
            return anewEA.Repository;
        }

        internal static bool HasInstance()
        {
            return (_instance != null);
        }

        /// <summary>
        /// Resolves the path to a full path and opens it only if the file exists; add-ins are
        /// loaded only after a successful open. Any exception leaves the result false, which is
        /// logged when bShowErrorIfCannotOpenRepo is set.
        /// </summary>
        internal bool OpenRepositoryFile(string eapFile, bool bShowErrorIfCannotOpenRepo, bool bLoadAddins = false)
        {
            if (RepositoryManager.IsOfflineMode)
            {
                return true;
            }

            bool bIsOpen = false;
            try
            {
                string sInputFile = System.IO.Path.GetFullPath(eapFile);
                if (sInputFile != null)
                {
                    if ((!string.IsNullOrEmpty(sInputFile)) && (System.IO.File.Exists(sInputFile)))
                    {
                        bIsOpen = RepositoryManager.Instance.Repository.OpenFile(sInputFile);
                    }
                    if (bIsOpen && bLoadAddins)
                    {
                        Repository.LoadAddins();
                    }
                }
            }
            catch (Exception e)
            {
            }

            if (!bIsOpen && bShowErrorIfCannotOpenRepo)
            {
                ShowOpenRepositoryError(eapFile);
            }

            if (bIsOpen)
            {
                IsRepositoryOpen = true;
            }

            return bIsOpen;
        }

        /// <summary>
        /// Same flow as OpenRepositoryFile, but it opens with credentials through OpenFile2, does
        /// not check first that the file exists, and never loads add-ins.
        /// </summary>
        internal bool OpenRepositoryFileWithLogin(string eapFile, string sUserName, string sPassword, bool bShowErrorIfCannotOpenRepo)
        {
            if (RepositoryManager.IsOfflineMode)
            {
                return true;
            }

            bool bIsOpen = false;
            try
            {
                string sInputFile = System.IO.Path.GetFullPath(eapFile);
                if (sInputFile != null)
                {
                    bIsOpen = Instance.Repository.OpenFile2(sInputFile, sUserName, sPassword);
                }
            }
            catch (Exception e)
            {
            }

            if (!bIsOpen && bShowErrorIfCannotOpenRepo)
            {
                ShowOpenRepositoryError(eapFile);
            }

            if (bIsOpen)
            {
                IsRepositoryOpen = true;
            }

            return bIsOpen;
        }

        /// <summary>
        /// Returns false on any failure without logging and without setting IsRepositoryOpen.
        /// </summary>
        internal bool OpenRepositoryAndLoadAddins(string eapFile)
        {
            if (RepositoryManager.IsOfflineMode)
            {
                return true;
            }

            try
            {
                string sInputFile = System.IO.Path.GetFullPath(eapFile);
                if ((sInputFile != null) && (Repository.OpenFile(sInputFile)))
                {
                    Repository.LoadAddins();
                    return true;
                }
            }
            catch (Exception e)
            {
            }
            return false;
        }

        internal static void ShowOpenRepositoryError(string sFile)
        {
            Norvimex.Logging.Logger.LogError("Cannot open repository: "+sFile, false);
        }

        /// <summary>
        /// Registered singletons are cleaned up first; the repository is then closed and EA shut
        /// down only if a manager exists.
        /// </summary>
        internal static void CloseCurrentRepository()
        {
            Norvimex.Settings.SingletonRegistry.CleanupSingletons();
            if (HasInstance())
            {
                RepositoryManager eaRepositoryDriver = RepositoryManager.Instance;
                if (eaRepositoryDriver != null)
                {
                    eaRepositoryDriver.CloseFileAndShutdown();
                    return;
                }
                ShutdownEaApplication();
            }
        }

        /// <summary>
        /// Close EA repo and release resource. The system is kept running so that the next 
        /// request for the EA repository still works fast.
        /// </summary>
        internal void CloseRepositoryFile()
        {
            if (RepositoryManager.IsOfflineMode)
            {
                return;
            }

            // Keeps the EA process running unless ShutdownWhenClosed is set; does nothing when no
            // file is open.
            if (_instance != null)
            {
                try
                {
                    if (IsRepositoryOpen)
                    {
                        _instance.Repository.CloseFile();
                        IsRepositoryOpen = false;

                        if (ShutdownWhenClosed)
                        {
                            ShutdownEaApplication();
                        }
                    }
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Close EA repo and release resource. Also terminate EA application. Not recommended because 
        /// Need to create new EA repo for further works
        /// </summary>
        internal void CloseFileAndShutdown()
        {
            if (RepositoryManager.IsOfflineMode)
            {
                return;
            }

            // As long as a singleton exists, EA is shut down even when no file was open;
            // exceptions are swallowed.
            if (_instance != null)
            {
                try
                {
                    if (IsRepositoryOpen)
                    {
                        _instance.Repository.CloseFile();
                        IsRepositoryOpen = false;
                    }
                    ShutdownEaApplication();
                }
                catch (Exception e)
                {
                }
            }
        }

        internal static void ShutdownEaApplication()
        {
            // A registry value of 1 keeps EA running and leaves the singleton intact.
            if (Norvimex.Settings.RegistrySettings.Instance.ReadRegistryInt(ConfigKeys.ConfigNames.KeepApplicationRunning) == 1)
            {
                return;
            }
            if ((_instance != null) && (_instance.Repository != null))
            {
                try
                {
                    // Add-ins are closed before Exit. Clearing _instance makes the next Instance
                    // call build a new repository. The method waits 100 ms before returning.
                    _instance.Repository.CloseAddins();
                    _instance.Repository.Exit();
                    _instance.Repository = null;
                    _instance = null;
                    System.Threading.Thread.Sleep(100);
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Pair each call with EndBatchUpdate. Between the two, appends are batched and UI updates
        /// are off, and EndBatchUpdate turns UI updates back on unconditionally.
        /// </summary>
        internal void BeginBatchUpdate()
        {
            Repository.BatchAppend = true;
            Repository.EnableUIUpdates = false;
        }

        internal void EndBatchUpdate()
        {
            Repository.BatchAppend = false;
            Repository.EnableUIUpdates = true;
        }

        /// <summary>
        /// The SQL file name goes through StripComments and Trim, and an empty result is rejected
        /// before any open. A user name selects the login open. On success, the file's text is
        /// executed and EA is shut down; any exception is logged and gives false.
        /// </summary>
        internal static bool ExecuteSqlScriptOnRepository(string sRepoPathName, string sSqlStatementFileName, string sUserName, string sPassword, bool bShowErrorIfCannotOpenRepo)
        {
            RepositoryManager eaRepositoryDriver = RepositoryManager.Instance;
            sSqlStatementFileName = Norvimex.Reporting.TextHelper.StripComments(sSqlStatementFileName, true, true).Trim();

            if (string.IsNullOrEmpty(sSqlStatementFileName))
            {
                Norvimex.Logging.Logger.LogError("Empty string", false);
                return false;
            }

            bool bOpen = false;
            try
            {
                if (string.IsNullOrEmpty(sUserName))
                {
                    bOpen = eaRepositoryDriver.OpenRepositoryFile(sRepoPathName, bShowErrorIfCannotOpenRepo);
                }
                else
                {
                    bOpen = eaRepositoryDriver.OpenRepositoryFileWithLogin(sRepoPathName, sUserName, sPassword, bShowErrorIfCannotOpenRepo);
                }

                if (bOpen)
                {
                    string sql = System.IO.File.ReadAllText(sSqlStatementFileName);
                    // The whole file content is passed to Execute as one string.
                    eaRepositoryDriver.Repository.Execute(sql);
                    eaRepositoryDriver.CloseFileAndShutdown();

                }
                else
                {
                    Norvimex.Logging.Logger.LogError("Cannot open repository", false);
                    return false;
                }
            }
            catch (Exception e)
            {
                Norvimex.Logging.Logger.LogError(e.Message, false);
                return false;
            }

            return bOpen;
        }

        /// <summary>
        /// Opens the repository, reads the SQL from file, normalizes it and expands environment
        /// variables. It reads encoding and delimiter settings for the output file, writes an
        /// optional header and every result row, then closes and shuts EA down. Any exception is
        /// logged and returns false.
        /// </summary>
        internal static bool ExportSqlQueryToCsv(string sRepoPathName, string sSqlStatementFileName, string sOutputCsvFileName, bool bNoHeader, string sUserName, string sPassword, bool bShowErrorIfCannotOpenRepo)
        {
            RepositoryManager eaRepositoryDriver = RepositoryManager.Instance;
            sSqlStatementFileName = Norvimex.Reporting.TextHelper.StripComments(sSqlStatementFileName, true, true).Trim();


            if (string.IsNullOrEmpty(sSqlStatementFileName))
            {
                Norvimex.Logging.Logger.LogError("Empty Sql statement file name", false);
                return false;
            }


            bool bOpen = false;
            try
            {
                if (string.IsNullOrEmpty(sUserName))
                {
                    bOpen = eaRepositoryDriver.OpenRepositoryFile(sRepoPathName, bShowErrorIfCannotOpenRepo);
                }
                else
                {
                    bOpen = eaRepositoryDriver.OpenRepositoryFileWithLogin(sRepoPathName, sUserName, sPassword, bShowErrorIfCannotOpenRepo);
                }

                if (bOpen)
                {
                    string sql = System.IO.File.ReadAllText(sSqlStatementFileName);

                    string sCheckedSql = SqlHelper.PrepareNormalizedQuery(sql, true);
                    sCheckedSql = Norvimex.Logging.ProcessHelper.ExpandEnvironment(sCheckedSql);

                    // An empty result after normalization and expansion is treated as an invalid
                    // statement.
                    if (string.IsNullOrEmpty(sCheckedSql))
                    {
                        Norvimex.Logging.Logger.LogError("Invalid SQL statement:\r\n"+sql, false);
                        return false;
                    }

                    Encoding encoding = null;
                    string sCsvDelimiter = ",";
                    string sCsvEncodingWarning = null;
                    string sCsvDelimiterError = null;

                    // The reader is built on the output file name only to parse the encoding and
                    // delimiter settings; a parse failure logs the delimiter error and aborts,
                    // while an encoding warning is logged only as information.
                    Csv.CsvFileReader csi = new Csv.CsvFileReader(sOutputCsvFileName);
                    if (!csi.TryParseSettings(out encoding, out sCsvDelimiter, out sCsvEncodingWarning, out sCsvDelimiterError))
                    {
                        Norvimex.Logging.Logger.LogError(sCsvDelimiterError, false);
                        return false;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(sCsvEncodingWarning))
                        {
                            Norvimex.Logging.Logger.LogInfo(sCsvEncodingWarning, true, false);
                        }
                    }

                    QueryResult returnedElements = SqlHelper.SelectRows(sCheckedSql, false);
                    // A null encoding uses the StreamWriter default; either constructor overwrites
                    // any existing output file.
                    System.IO.StreamWriter sw = (encoding == null)? new System.IO.StreamWriter(sOutputCsvFileName) : new System.IO.StreamWriter(sOutputCsvFileName, false, encoding);
                    if (sw != null)
                    {
                        if (returnedElements != null)
                        {
                            // The header comes from the column names and is written unless
                            // bNoHeader is set or there are no columns.
                            if ((!bNoHeader) && (returnedElements.Columns.Count > 0))
                            {
                                WriteCsvRow(returnedElements.Columns, sw, csi == null? null : sCsvDelimiter);
                            }
                            if (returnedElements.Rows.Count > 0)
                            {
                                Norvimex.Logging.Logger.LogInfo("Number of rows selected: " + returnedElements.Rows.Count.ToString(), true, false);
                                Norvimex.Logging.Logger.LogInfo("Generating document: " + sOutputCsvFileName, true, false);
                                foreach (List<string> row in returnedElements.Rows)
                                {
                                    WriteCsvRow(row, sw, csi == null ? null : sCsvDelimiter);
                                }
                            }
                        }
                        sw.Close();
                    }
                    eaRepositoryDriver.CloseFileAndShutdown();

                }
                else
                {
                    Norvimex.Logging.Logger.LogError("Cannot open repository", false);
                    return false;
                }
            }
            catch (Exception e)
            {
                Norvimex.Logging.Logger.LogError(e.Message, false);
                return false;
            }

            return bOpen;
        }

        /// <summary>
        /// Joins the values with the delimiter, or with ',' when none is given, and ends the line
        /// with CRLF; values are not quoted. Example: ["a","b","c"] with ";" writes "a;b;c"
        /// followed by CRLF, and an empty row writes only CRLF.
        /// </summary>
        internal static void WriteCsvRow(List<string> row, System.IO.TextWriter sw, string sDelim = null)
        {
            int i = 1;
            foreach (string col in row)
            {
                sw.Write(col);
                if (i++ < row.Count)
                {
                    sw.Write(string.IsNullOrEmpty(sDelim) ? "," : sDelim);
                }
            }
            sw.Write("\r\n");
        }

        /// <summary>
        /// Tries the GUID as a package, then as an element, then as a diagram, and renames and
        /// saves the first match. With no match it throws to reach the catch, which logs and
        /// returns false; any other EA error gets the same not-found message.
        /// </summary>
        internal bool RenameItemByGuid(string sGUID, string sNewName)
        {
            bool retVal = false;
            string sOldName = null;
            try
            {
                EA.Package p = null;
                EA.Element e = null;
                EA.Diagram d = null;

                p = Repository.GetPackageByGuid(sGUID);
                if (p != null)
                {
                    sOldName = p.Name;
                    p.Name = sNewName;
                    p.Update();
                    Norvimex.Logging.Logger.LogInfo("  Package renamed: " + sOldName + " -> " + sNewName, true, false);
                    return true;
                }
                else
                {
                    e = Repository.GetElementByGuid(sGUID);
                    if (e != null)
                    {
                        sOldName = e.Name;
                        e.Name = sNewName;
                        e.Update();
                        Norvimex.Logging.Logger.LogInfo("  Element renamed: " + sOldName + " -> " + sNewName, true, false);
                        return true;
                    }
                    else
                    {
                        d = Repository.GetDiagramByGuid(sGUID);
                        if (d != null)
                        {
                            sOldName = d.Name;
                            d.Name = sNewName;
                            d.Update();
                            Norvimex.Logging.Logger.LogInfo("  Diagram renamed: " + sOldName + " -> " + sNewName, true, false);
                            return true;
                        }
                        else
                        {
                            throw (new Exception());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError("No package, element or diagram found for GUID " + sGUID, false);
            }
            return retVal;
        }
    }
}
