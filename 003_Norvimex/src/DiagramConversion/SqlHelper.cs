/*
 * Runs SQL against the repository through RepositoryManager.Instance.Repository, whose SQLQuery
 * returns the result as XML. Reader methods turn that XML into tables, single values, lists or
 * integers by selecting /EADATA/Dataset_0/Data/Row. Single-value readers expect the query to name
 * its result column RRRESULTTT. The preparation methods clean query text, apply token replacements
 * and swap the wildcard token for the database's own character. The scope-selection path also
 * checks the shape of the SELECT clause. Most readers return null when SQLQuery returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using Norvimex.Reporting;

namespace DiagramConversion
{
    class SqlHelper
    {
        /// <summary>
        /// Query text may contain these tokens in place of database-specific syntax.
        /// ReplaceWildcards swaps WildcardToken for the dialect's wildcard character, and
        /// ReplacePlusTokens swaps PlusToken for its concatenation operator.
        /// </summary>
        internal const string WildcardToken = "#WC#";    // Wildcard 
        internal const string PlusToken = "#+#";


        /// <summary>
        /// Column names come from the field names of the first row only, and every row keeps its
        /// fields in document order. Two rows with fields A and B give Columns [A, B] and Rows
        /// [[a1, b1], [a2, b2]]. No rows gives empty Columns and Rows. XML parse errors are not
        /// caught here.
        /// </summary>
        internal static QueryResult SelectRows (string sql, bool bNormalizeQuery = false)
        {
            if (bNormalizeQuery)
            {
                sql = PrepareNormalizedQuery (sql); // normalize
            }

            string sXml = RepositoryManager.Instance.Repository.SQLQuery (sql);   // use EA DAO for SQL-Execution
            if (sXml == null)
            {
                return null;
            }
            XmlDocument xmlDoc = new XmlDocument ();
            xmlDoc.LoadXml (sXml);

            XmlNodeList xmlRows = xmlDoc.DocumentElement.SelectNodes ("/EADATA/Dataset_0/Data/Row");

            QueryResult sqlResult = new QueryResult ();
            int iRow = 0;

            foreach (XmlNode xmlRow in xmlRows)
            {
                List<string> lstRowValues = new List<string> ();

                foreach (XmlNode xmlField in xmlRow)    // all row fields
                {
                    string sFieldName = xmlField.LocalName;
                    string sFieldValue = xmlField.InnerText;

                    // column names are taken from the first row only
                    if (iRow == 0)
                    {
                        sqlResult.Columns.Add (sFieldName);
                    }
                    lstRowValues.Add (sFieldValue);
                }

                sqlResult.Rows.Add (lstRowValues);

                ++iRow;
            }

            return sqlResult;
        }



        /// <summary>
        /// Decodes the single RRRESULTTT value as Base64. No row, several rows, a missing column or
        /// invalid Base64 all give null, so an empty result cannot be told apart from a failure.
        /// </summary>
        internal static byte[] SelectBytes (string sql)
        {
            try
            {
                string sEncoded = SelectSingleResult (sql);
                if (sEncoded == null)
                {
                    return null;    // empty
                }
                return System.Convert.FromBase64String (sEncoded);
            }
            catch (Exception)
            {
                return null;    // error
            }
        }


        /// <summary>
        /// Succeeds only for exactly one row. A row without a RRRESULTTT child makes the indexer
        /// yield null. The resulting exception is caught, so the method returns null.
        /// </summary>
        internal static string SelectSingleResult (string sql)
        {
            string sXml = RepositoryManager.Instance.Repository.SQLQuery (sql);   // use EA DAO for SQL-Execution
            if (sXml == null)
            {
                return null;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument ();
                xmlDoc.LoadXml (sXml);
                XmlNodeList xmlRows = xmlDoc.DocumentElement.SelectNodes ("/EADATA/Dataset_0/Data/Row");

                if (xmlRows.Count != 1) // 0 or multiple rows not allowed...
                {
                    return null;
                }
                return xmlRows [0] ["RRRESULTTT"].InnerText;
            }
            catch (Exception)
            {
                return null;    // error
            }
        }

        /// <summary>
        /// Cuts the text between the RRRESULTTT tags out of the raw XML string with
        /// TextHelper.SubstringBetween. No XML is parsed, so the number of rows is not checked.
        /// </summary>
        internal static string SelectRawResult (string sql)
        {
            string sXml = RepositoryManager.Instance.Repository.SQLQuery (sql);   // use EA DAO for SQL-Execution
            if (sXml == null)
            {
                return null;
            }
            return TextHelper.SubstringBetween (sXml, "<RRRESULTTT>", "</RRRESULTTT>");
        }


        #region Query helpers

        /// <summary>
        /// All or nothing: a single value that Convert.ToInt32 rejects, such as "x" or an empty
        /// string, discards the whole list and returns null. An error is logged only when
        /// bShowErrorMessage is set. No rows gives an empty list, not null.
        /// </summary>
        internal static List<int> SelectIntColumn (string sqlSelectStatement, string sColName = null, bool bShowErrorMessage = true)
        {
            List<string> lstStrings = SelectColumnValues (sqlSelectStatement, sColName);
            if (lstStrings == null)
            {
                return null;
            }

            List<int> lstReturn = new List<int> ();
            foreach (string sText in lstStrings)
            {
                try
                {
                    int iValue = System.Convert.ToInt32 (sText);
                    lstReturn.Add (iValue);
                }
                catch (Exception)
                {
                    if (bShowErrorMessage)
                    {
                        Norvimex.Logging.Logger.LogError (
                            "Invalid select statement:\r\n" + sqlSelectStatement, false);
                    }
                    return null;
                }
            }

            return lstReturn;   //  may be empty

        }




        /// <summary>
        /// Without a column name, the first field of each row is taken. Otherwise the named field
        /// is used, and rows lacking it are silently skipped, so the list can be shorter than the
        /// row count.
        /// </summary>
        internal static List<string> SelectColumnValues (string sqlSelectStatement, string sColName = null)
        {
            List<string> lstReturn = new List<string>();
            string sXml = RepositoryManager.Instance.Repository.SQLQuery (sqlSelectStatement);
            if (sXml == null)
            {
                return null;
            }

            XmlDocument xmlDoc = new XmlDocument ();
            xmlDoc.LoadXml (sXml);
            XmlNodeList xmlRows = xmlDoc.DocumentElement.SelectNodes ("/EADATA/Dataset_0/Data/Row");

            foreach (XmlNode xmlRow in xmlRows)
            {
                try
                {
                    string sTxt;
                    if (string.IsNullOrEmpty (sColName))
                    {
                        sTxt = xmlRow.FirstChild.InnerText;
                    }
                    else
                    {
                        sTxt = xmlRow [sColName].InnerText;
                    }
                    lstReturn.Add (sTxt);
                }
                catch (Exception)
                {
                }
            }

            return lstReturn;
        }

        /// <summary>
        /// Collects the RRRESULTTT field of every row. Rows without that field are skipped without
        /// notice.
        /// </summary>
        internal static List<string> SelectResultValues (string sql)
        {
            List<string> lstReturn = new List<string>();
            string sXml = RepositoryManager.Instance.Repository.SQLQuery (sql);   // use EA DAO for SQL-Execution
            if (sXml == null)
            {
                return null;
            }
            XmlDocument xmlDoc = new XmlDocument ();
            xmlDoc.LoadXml (sXml);
            XmlNodeList xmlRows = xmlDoc.DocumentElement.SelectNodes ("/EADATA/Dataset_0/Data/Row");

            foreach (XmlNode xmlRow in xmlRows)
            {
                try
                {
                    string sTxt = xmlRow ["RRRESULTTT"].InnerText;
                    lstReturn.Add (sTxt);
                }
                catch (Exception)
                {
                }
            }
            return lstReturn;
        }

        /// <summary>
        /// Returns 0 for no result, an empty value or a non-numeric value, so a stored 0 looks the
        /// same as a failure.
        /// </summary>
        internal static int SelectInt (string sql)
        {
            string sText = SelectRawResult (sql);
            if (!string.IsNullOrEmpty (sText))
            {
                try
                {
                    return System.Convert.ToInt32 (sText);
                }
                catch (Exception)
                {
                }
            }
            return 0;
        }

        /// <summary>
        /// Unlike SelectIntColumn, values that fail to convert are dropped one by one and the
        /// remaining numbers are still returned. ["1", "x", "3"] gives [1, 3].
        /// </summary>
        internal static List<int> SelectIntValues (string sql)
        {
            List<int> lst = new List<int> ();
            List<string> lstResult = SelectResultValues (sql);
            foreach (string sText in lstResult)
            {
                try
                {
                    int iInt = System.Convert.ToInt32 (sText);
                    lst.Add (iInt);
                }
                catch (Exception)
                {
                    continue;
                }
            }
            return lst;
        }

        /// <summary>
        /// Any exception from Execute is logged with its full text and turned into false.
        /// </summary>
        internal static bool ExecuteNonQuery (string sSqlInsertUpdateOrDeleteStatement)
        {
            try
            {
                RepositoryManager.Instance.Repository.Execute (sSqlInsertUpdateOrDeleteStatement);   // use EA DAO for SQL-Execution
            }
            catch (Exception eAd)
            {
                Norvimex.Logging.Logger.LogError(eAd.ToString (), false);
                return false;
            }
            return true;
        }


        /// <summary>
        /// When the flag is set, the file text is passed through TextHelper.ToSanitizedText before
        /// it is returned. Otherwise the file content comes back unchanged.
        /// </summary>
        internal static string LoadSqlFile (string sFileName, bool bUncommmentedUnformattedSingleLineVariablesReplaced = true)
        {
            string sQuery = Norvimex.Logging.FileHelper.ReadFileText(sFileName);
            if (bUncommmentedUnformattedSingleLineVariablesReplaced)
            {
                sQuery = TextHelper.ToSanitizedText (sQuery);
            }
            return sQuery;
        }


        /// <summary>
        /// Cleans and trims the text, then replaces wildcard tokens, without applying the token
        /// replacement list. An empty result logs an error when requested and returns null.
        /// </summary>
        internal static string PrepareQuery (string sQuery, bool bShowErrorMessage = true)
        {
            string sQueryTrm = TextHelper.ToCleanText (sQuery).Trim ();

            sQueryTrm = ReplaceWildcards (sQueryTrm);

            if (string.IsNullOrEmpty (sQueryTrm))
            {
                if (bShowErrorMessage)
                {
                    Norvimex.Logging.Logger.LogError ("Invalid query:\r\n" + sQueryTrm, false);
                }
                return null;
            }
            return sQueryTrm;
        }

        /// <summary>
        /// Token replacements run before the wildcard step, so any wildcard token they introduce is
        /// converted as well.
        /// </summary>
        internal static string PrepareNormalizedQuery (string sQuery, bool bShowErrorMessage = true)
        {
            string sQueryTrm = TextHelper.ToCleanText (sQuery).Trim ();

            sQueryTrm = ConnectorCatalog.TokenReplacementList.Instance.ApplyReplacements (sQueryTrm);

            sQueryTrm = ReplaceWildcards (sQueryTrm);

            if (string.IsNullOrEmpty (sQueryTrm))
            {
                if (bShowErrorMessage)
                {
                    Norvimex.Logging.Logger.LogError ("Invalid query:\r\n" + sQueryTrm, false);
                }
                return null;
            }
            return sQueryTrm;
        }


        /// <summary>
        /// A null or empty query falls back to a generated default. BuildItemTypeQuery is used when
        /// no package carries the item type's stereotype name. Otherwise the query is scoped to
        /// those packages through StereotypedPackageScope.
        /// </summary>
        internal static string ResolveSelectionQuery (string sQuery, Norvimex.ModelingLanguage.ModelingItemType modelingItemType, EA.Element elementContainingSQLStatement = null, bool bShowErrorMessage = true)
        {
            bool bDefaultSql = false;
            string sSql = sQuery == null ? "" : TextHelper.ToCleanText (sQuery).Trim ();

            if (string.IsNullOrEmpty (sSql)) //    no sql: use the default query
            {


                RepositoryManager configuration = RepositoryManager.Instance;
                string sConfigurationQuery = ConnectorCatalog.StereotypeNameConverter.GetModelingItemTypeName (modelingItemType);

                if (configuration.CountPackagesWithStereotype (sConfigurationQuery) == 0)
                {
                    sSql = StereotypedPackageScope.BuildItemTypeQuery(modelingItemType);
                }
                else
                {
                    StereotypedPackageScope packageScope = new StereotypedPackageScope (modelingItemType, null);
                    sSql = packageScope.ScopedElementQuery;
                }

                // Generated defaults bypass ValidateScopeQuery. Only query text passed in by the
                // caller has to pass the SELECT-clause check.
                bDefaultSql = true; // skip behind check...
            }

            sSql = ConnectorCatalog.TokenReplacementList.Instance.ApplyReplacements (sSql);

            sSql = ReplaceWildcards (sSql);

            if (false == bDefaultSql
                && false == ValidateScopeQuery (sSql, elementContainingSQLStatement))
            {
                if (bShowErrorMessage)
                {
                    Norvimex.Logging.Logger.LogError ("Invalid selection of elements in scope:\r\n" + sSql, false);
                }
                return null;
            }
            return sSql;
        }





        /// <summary>
        /// Builds a new SqlDialect from the current repository on every call, so the character
        /// always matches the repository open at that moment.
        /// </summary>
        internal static string ReplaceWildcards (string sql)
        {
            return sql.Replace (WildcardToken, new SqlDialect (RepositoryManager.Instance.Repository).WildcardCharacter);
        }

        internal static string ReplacePlusTokens (string sql)
        {
            return sql.Replace (PlusToken, new SqlDialect (RepositoryManager.Instance.Repository).ConcatOperator);
        }

        /// <summary>
        /// Checks only the first two space-separated words: SELECT in any case, followed by *, TOP
        /// or DISTINCT. "select distinct o.* from t_object o" passes. "SELECT o.* FROM t_object o"
        /// fails because its second word is "o.*", and so does "SELECT *FROM t_object". Tabs are
        /// not separators here. Failures are logged, with the element's name and ID when one is
        /// given.
        /// </summary>
        internal static bool ValidateScopeQuery (string sql, EA.Element elementContainingSQLStatement) // Validate select clause
        {
            string[] arrAllowedSelTopStrings = new string[] { "*", "TOP", "DISTINCT" };
            string[] arrSep = new string[] { " " };

            string[] arrWords = sql.Trim ().Split (arrSep, StringSplitOptions.RemoveEmptyEntries);
            if (arrWords.Length == 0)
            {
                return false;    // empty
            }

            if (arrWords.Length > 1 &&
                arrWords [0].Equals ("SELECT", StringComparison.OrdinalIgnoreCase) &&
                arrAllowedSelTopStrings.Contains (arrWords [1].ToUpper ()))
            {
                return true;
            }

            string sErrPrefix = "";
            if (elementContainingSQLStatement != null)
            {
                sErrPrefix += "In element '" + elementContainingSQLStatement.Name + "' (ID=" + elementContainingSQLStatement.ElementID.ToString () + "):\r\n";
            }
            string sErrText = sErrPrefix +
                "Error in SQL statement used for setting the elements in scope.\r\n" +
                "  Statement should be in the form 'SELECT * FROM t_object WHERE ...'\r\n" +
                "  or any other form of SELECT statement returning all columns of the t_object table, and nothing more.\r\n" +
                "  Erroneous SQL statement was: " + sql;

            Norvimex.Logging.Logger.LogError (sErrText, false);

            return false;
        }


        /// <summary>
        /// Text containing SELECT, DELETE or UPDATE, as tested by TextHelper.ContainsText, is
        /// returned unchanged. Anything else is passed through
        /// SecurityUtilities.BMBYiZmrlNuC.EncryptDecrypt with a constant key string. Null or empty
        /// input returns null.
        /// </summary>
        internal static string EnsureDecryptedQuery (string sPotentiallyEncryptedSqlSelectStatement)
        {
            if (string.IsNullOrEmpty (sPotentiallyEncryptedSqlSelectStatement))
            {
                return null;
            }

            if (TextHelper.ContainsText (sPotentiallyEncryptedSqlSelectStatement, "SELECT", true) ||
                TextHelper.ContainsText (sPotentiallyEncryptedSqlSelectStatement, "DELETE", true) ||
                TextHelper.ContainsText (sPotentiallyEncryptedSqlSelectStatement, "UPDATE", true))
            {
                return sPotentiallyEncryptedSqlSelectStatement; // just plain text
            }
            else
            {
                return SecurityUtilities.BMBYiZmrlNuC.EncryptDecrypt (sPotentiallyEncryptedSqlSelectStatement, "QUERY_KEY_PLACEHOLDER");
            }
        }
        #endregion



    }

}
