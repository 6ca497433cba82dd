/*
 * Maps a DatabaseProvider value to the repository type name that SqlDialect.DatabaseType parses,
 * such as SQLite3 to SL3. Unmatched values give UNDEFINED, whereas SqlDialect.DatabaseTypeToName
 * gives SL3.
 */
namespace DiagramConversion
{
	internal class DatabaseTypeNames
	{
		internal static string GetDatabaseTypeName(DatabaseProvider eaDatabaseTypeID)
		{
			string result;
			switch (eaDatabaseTypeID)
			{
			case DatabaseProvider.SQLSVR:
				result = "SQLSVR";
				break;
			case DatabaseProvider.SQLite3:
				result = "SL3";
				break;
			case DatabaseProvider.ACCESS2007:
				result = "ACCESS2007";
				break;
			case DatabaseProvider.FIREBIRD:
				result = "FIREBIRD";
				break;
			case DatabaseProvider.ASA:
				result = "ASA";
				break;
			case DatabaseProvider.MYSQL:
				result = "MYSQL";
				break;
			case DatabaseProvider.ORACLE:
				result = "ORACLE";
				break;
			case DatabaseProvider.POSTGRES:
				result = "POSTGRES";
				break;
			case DatabaseProvider.JET:
				result = "JET";
				break;
			// Any value outside the nine listed providers lands here.
			default:
				result = "UNDEFINED";
				break;
			}
			return result;
		}
	}
}
