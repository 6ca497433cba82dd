/*
 * Holds a tabular SQL result as column names and rows of string values.
 */
using System.Collections.Generic;

namespace DiagramConversion
{
    class QueryResult // EA_UnifiedSQLQuery_Result

    {
        internal List<string> Columns = new List<string>();

        internal List<List<string>> Rows = new List<List<string>>();

    }
}
