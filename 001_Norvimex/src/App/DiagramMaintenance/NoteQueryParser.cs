using System.Collections.Generic;
using DiagramConversion;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Runs the SQL of the add-in and turns the queries written in the notes of configuration
    /// elements into element selections, under the names the add-in uses.
    /// </summary>
    internal class NoteQueryParser : SqlHelper
    {
        /// <summary>
        /// The query in the notes (or the default scope of the item type when they hold none),
        /// checked and with its wildcards replaced; null when it is not a valid selection.
        /// </summary>
        internal static string BuildElementQuery(string sNotes, Norvimex.ModelingLanguage.ModelingItemType modelingItemType, EA.Element elementContainingSQLStatement, bool bShowErrorMessage = true)
        {
            return ResolveSelectionQuery(sNotes, modelingItemType, elementContainingSQLStatement, bShowErrorMessage);
        }

        internal static string BuildQuery(string sNotes, Norvimex.ModelingLanguage.ModelingItemType modelingItemType, EA.Element elementContainingSQLStatement, bool bShowErrorMessage = true)
        {
            return ResolveSelectionQuery(sNotes, modelingItemType, elementContainingSQLStatement, bShowErrorMessage);
        }

        internal static string GetContextTabularReportTemplatesOKQuery(string sNotes, Norvimex.ModelingLanguage.ModelingItemType modelingItemType, EA.Element elementContainingSQLStatement, bool bShowErrorMessage = true)
        {
            return ResolveSelectionQuery(sNotes, modelingItemType, elementContainingSQLStatement, bShowErrorMessage);
        }

        internal static string Parse(string sNotes, Norvimex.ModelingLanguage.ModelingItemType modelingItemType, EA.Element elementContainingSQLStatement, bool bShowErrorMessage = true)
        {
            return ResolveSelectionQuery(sNotes, modelingItemType, elementContainingSQLStatement, bShowErrorMessage);
        }

        internal static string ResolveQuery(string sQuery, Norvimex.ModelingLanguage.ModelingItemType modelingItemType, EA.Element elementContainingSQLStatement, bool bShowErrorMessage = true)
        {
            return ResolveSelectionQuery(sQuery, modelingItemType, elementContainingSQLStatement, bShowErrorMessage);
        }

        internal static string DecryptSql(string sPotentiallyEncryptedSqlStatement)
        {
            return EnsureDecryptedQuery(sPotentiallyEncryptedSqlStatement);
        }

        /// <summary>
        /// A stored statement made ready to run: decrypted, with its wildcards replaced.
        /// </summary>
        internal static string PrepareStoredQuery(string sPotentiallyEncryptedSqlStatement)
        {
            string sql = EnsureDecryptedQuery(sPotentiallyEncryptedSqlStatement);
            return sql == null ? null : PrepareQuery(sql, true);
        }

        internal static bool ExecuteSql(string sql)
        {
            return ExecuteNonQuery(sql);
        }

        internal static int ExecuteScalarInt(string sql)
        {
            return SelectInt(sql);
        }

        internal static int ExecuteScalarInteger(string sql)
        {
            return SelectInt(sql);
        }

        internal static List<int> QueryIntColumn(string sql, string sColName = null, bool bShowErrorMessage = true)
        {
            return SelectIntColumn(sql, sColName, bShowErrorMessage);
        }

        internal static List<int> SelectIntegerColumn(string sql, string sColName = null, bool bShowErrorMessage = true)
        {
            return SelectIntColumn(sql, sColName, bShowErrorMessage);
        }

        internal static List<string> QueryStringList(string sql)
        {
            return SelectColumnValues(sql);
        }

        /// <summary>
        /// The values of the RRRESULTTT column.
        /// </summary>
        internal static List<string> GetFieldlistOfDataViaSql(string sql)
        {
            return SelectResultValues(sql);
        }

        /// <summary>
        /// The values of one column, one a line.
        /// </summary>
        internal static string GetColumnListing(string sql, string sColName)
        {
            List<string> values = SelectColumnValues(sql, sColName);
            return values == null ? null : string.Join("\r\n", values);
        }

        internal static QueryResult RunQuery(string sql, bool bNormalizeQuery = false)
        {
            return SelectRows(sql, bNormalizeQuery);
        }
    }
}
