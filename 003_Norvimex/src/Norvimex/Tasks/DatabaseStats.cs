/*
 * Reports a row count by running the configured query ConfigNames.DatabaseRowCountQuery on every
 * read of DatabaseRowCount.
 */
namespace Norvimex.Tasks
{
	using DiagramConversion;
	using ConfigKeys;

    internal class DatabaseStats
    {
        internal DatabaseStats()
        {
        }

        internal static int DatabaseRowCount
        {
            get
            {
                return SqlHelper.SelectInt(ConfigNames.DatabaseRowCountQuery);
            }
        }
    }
}
