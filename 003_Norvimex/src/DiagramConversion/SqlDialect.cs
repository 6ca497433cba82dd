/*
 * Adapts SQL text to the database behind an EA repository and runs it. DatabaseType reads
 * RepositoryType() on first use and caches it, and every rewrite and fragment keys off that value.
 * QueryAsXml passes a query through AdaptQuery, which converts like-pattern wildcards, rewrites
 * select top, swaps function names and uppercases for Jet and Access, in that order, and then
 * loads the returned XML. The remaining members supply dialect pieces such as the wildcard, the
 * concatenation operator, the PDATA1 column and binary literals. Built without a repository, the
 * type stays at its default and QueryAsXml returns null.
 */
using EA;
using System;
using System.Text;
using System.Xml;

namespace DiagramConversion
{
	internal class SqlDialect
	{
		internal Repository repository;
		protected DatabaseProvider databaseTypeId;
		internal SqlDialect(Repository aRepo)
		{
			this.repository = aRepo;
		}
		internal SqlDialect()
		{
			this.repository = null;
		}
		/// <summary>
		/// A value equal to the enum default means the type is not yet resolved, and names outside
		/// the list fall back to SQLite3. With no repository, the default is returned every time.
		/// </summary>
		internal DatabaseProvider DatabaseType
		{
			get
			{
				if (this.databaseTypeId == default(DatabaseProvider) && this.repository != null)
				{
					string a;
					switch (a = this.repository.RepositoryType())
					{
					case "SQLSVR":
						this.databaseTypeId = DatabaseProvider.SQLSVR;
						break;
					case "SL3":
						this.databaseTypeId = DatabaseProvider.SQLite3;
						break;
					case "ACCESS2007":
						this.databaseTypeId = DatabaseProvider.ACCESS2007;
						break;
					case "FIREBIRD":
						this.databaseTypeId = DatabaseProvider.FIREBIRD;
						break;
					case "ASA":
						this.databaseTypeId = DatabaseProvider.ASA;
						break;
					case "MYSQL":
						this.databaseTypeId = DatabaseProvider.MYSQL;
						break;
					case "ORACLE":
						this.databaseTypeId = DatabaseProvider.ORACLE;
						break;
					case "POSTGRES":
						this.databaseTypeId = DatabaseProvider.POSTGRES;
						break;
					case "JET":
						this.databaseTypeId = DatabaseProvider.JET;
						break;
					default:
						this.databaseTypeId = DatabaseProvider.SQLite3;
						break;
					}
				}
				return this.databaseTypeId;
			}
		}
		/// <summary>
		/// Inverts DatabaseType's mapping; unmatched values give SL3, matching DatabaseType's
		/// fallback.
		/// </summary>
		internal static string DatabaseTypeToName(DatabaseProvider eaDatabaseTypeID)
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
			default:
				result = "SL3";
				break;
			}
			return result;
		}
		/// <summary>
		/// Jet and Access wrap PDATA1 in Cint, converting it to an integer; other databases use the
		/// column as is.
		/// </summary>
		internal string PdataColumn
		{
			get
			{
				DatabaseProvider databaseType = this.DatabaseType;
				string result;
				if (databaseType != DatabaseProvider.JET && databaseType != DatabaseProvider.ACCESS2007)
				{
					result = "PDATA1";
				}
				else
				{
					result = "Cint(PDATA1)";
				}
				return result;
			}
		}
	    /// <summary>
	    /// LoadXml throws if the repository returns text that is not XML.
	    /// </summary>
	    internal XmlDocument QueryAsXml(string sqlQuery)
		{
			XmlDocument result;
			if (this.repository == null)
			{
				result = null;
			}
			else
			{
				sqlQuery = this.AdaptQuery(sqlQuery);
				var xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(this.repository.SQLQuery(sqlQuery));
				result = xmlDocument;
			}
			return result;
		}
		/// <summary>
		/// Oracle and Firebird get uppercase, Postgres lowercase and the others no change, matching
		/// the case these databases give unquoted identifiers.
		/// </summary>
		internal string NormalizeXPathCase(string sXpath)
		{
			string result;
			switch (this.DatabaseType)
			{
			case DatabaseProvider.ORACLE:
			case DatabaseProvider.FIREBIRD:
				result = sXpath.ToUpper();
				break;
			case DatabaseProvider.POSTGRES:
				result = sXpath.ToLower();
				break;
			default:
				result = sXpath;
				break;
			}
			return result;
		}
		/// <summary>
		/// Runs the conversions in a fixed order, with uppercasing for Jet and Access last, so it
		/// also covers text that the earlier steps add.
		/// </summary>
		internal string AdaptQuery(string sqlQuery)
		{
			sqlQuery = this.ConvertLikePatterns(sqlQuery);
			sqlQuery = this.ConvertTopClause(sqlQuery);
			sqlQuery = this.ApplyFunctionAliases(sqlQuery);
			sqlQuery = this.UppercaseForJet(sqlQuery);
			return sqlQuery;
		}
		/// <summary>
		/// Replacements are case-sensitive, so only a lowercase lcase( and a lowercase like with a
		/// space on each side are rewritten; ilike makes the Postgres match ignore case.
		/// </summary>
		internal string ApplyFunctionAliases(string sqlQuery)
		{
			string text = sqlQuery;
			if (this.DatabaseType == DatabaseProvider.SQLSVR || this.DatabaseType == DatabaseProvider.ASA || this.DatabaseType == DatabaseProvider.ORACLE || this.DatabaseType == DatabaseProvider.FIREBIRD || this.DatabaseType == DatabaseProvider.POSTGRES)
			{
				text = text.Replace("lcase(", "lower(");
			}
			if (this.DatabaseType == DatabaseProvider.POSTGRES)
			{
				text = text.Replace(" like ", " ilike ");
			}
			return text;
		}
		/// <summary>
		/// Jet and Access use * as the multi-character wildcard; all others use %.
		/// </summary>
		internal string WildcardCharacter
		{
			get
			{
				DatabaseProvider databaseType = this.DatabaseType;
				string result;
				if (databaseType != DatabaseProvider.JET && databaseType != DatabaseProvider.ACCESS2007)
				{
					result = "%";
				}
				else
				{
					result = "*";
				}
				return result;
			}
		}
		/// <summary>
		/// Only SQLite3 gets ||; every other type gets +.
		/// </summary>
		internal string ConcatOperator
		{
			get
			{
				string result;
				if (this.DatabaseType == DatabaseProvider.SQLite3)
				{
					result = "||";
				}
				else
				{
					result = "+";
				}
				return result;
			}
		}
		/// <summary>
		/// Rewrites only the first "select top N". For example, "select top 5 x from t" becomes
		/// "select x from t limit 5" on MySQL, Postgres and SQLite. SQL Server and Jet keep top, and
		/// Firebird uses first.
		/// </summary>
		internal string ConvertTopClause(string sqlQuery)
		{
			string text = sqlQuery;
			string text2 = "select top ";
			int num = sqlQuery.ToLower().IndexOf(text2);
			if (num >= 0)
			{
				int num2 = num + text2.Length;
				// num3 is the index just past the first space after the count. With no such space,
				// IndexOf gives -1, num3 becomes 0, and the query is left unchanged.
				int num3 = sqlQuery.ToLower().IndexOf(" ", num2) + 1;
				if (num3 > num2)
				{
					// The count keeps its trailing space: for select top 5 x it is '5 ', and text4
					// is the original-case span select top 5 followed by a space.
					string text3 = sqlQuery.ToLower().Substring(num2, num3 - num2);
					string text4 = sqlQuery.Substring(num, num3 - num);
					DatabaseProvider databaseType = this.DatabaseType;
					if (databaseType != DatabaseProvider.SQLSVR && databaseType != DatabaseProvider.JET)
					{
						if (databaseType != DatabaseProvider.FIREBIRD)
						{
							switch (databaseType)
							{
							case DatabaseProvider.MYSQL:
							case DatabaseProvider.POSTGRES:
							case DatabaseProvider.SQLite3:
								text = text.Replace(text4, "select ");
								text += " limit " + text3;
								break;
							case DatabaseProvider.ORACLE:
							{
								text = text.Replace(text4, "select ");
								string text5 = "where ";
								// A query without a where clause is wrapped, so that rownum can limit it.
								int num4 = text.ToLower().IndexOf(text5);
								if (num4 < 0)
								{
									text = "select * from (" + text + ") where rownum <= " + text3;
									break;
								}
								// With a where clause, the limit goes right after its first
								// occurrence, so ... where a = 1 becomes ... where rownum <= 5 and
								// a = 1.
								string text6 = "rownum <= " + text3 + " and ";
								text = text.Insert(num4 + text5.Length, text6);
								break;
							}
							}
						}
						else
						{
							text = text.Replace(text4, "select first " + text3);
						}
					}
				}
			}
			return text;
		}
		/// <summary>
		/// Rewrites the wildcards of the first quoted literal after each like, recursing on the
		/// text after its closing quote. Jet and Access get % to *, _ to ?; the others get * to %,
		/// ? and # to _. A like found at index 0 or 1 is not converted.
		/// </summary>
		internal string ConvertLikePatterns(string sqlQuery)
		{
			bool flag = this.DatabaseType == DatabaseProvider.JET || this.DatabaseType == DatabaseProvider.ACCESS2007;
			int num = sqlQuery.IndexOf("like", StringComparison.InvariantCultureIgnoreCase);
			if (num > 1)
			{
				int num2 = sqlQuery.IndexOf("'", num + "like".Length);
				if (num2 > 0)
				{
					int num3 = sqlQuery.IndexOf("'", num2 + 1);
					if (num3 > num2)
					{
						// The extracted text runs from after the opening quote up to and including
						// the closing quote, so the quote survives when the pieces are rejoined.
						string text = sqlQuery.Substring(num2 + 1, num3 - num2);
						if (flag)
						{
							text = text.Replace('%', '*');
							text = text.Replace('_', '?');
							text = text.Replace('^', '!');
						}
						else
						{
							text = text.Replace('*', '%');
							text = text.Replace('?', '_');
							text = text.Replace('#', '_');
							text = text.Replace('^', '!');
						}
						string text2 = string.Empty;
						if (num3 < sqlQuery.Length)
						{
							text2 = this.ConvertLikePatterns(sqlQuery.Substring(num3 + 1));
						}
						sqlQuery = sqlQuery.Substring(0, num2 + 1) + text + text2;
					}
				}
			}
			return sqlQuery;
		}
		/// <summary>
		/// For Jet and Access, the whole query is uppercased, literals included, and every PDATA1
		/// is wrapped in CINT.
		/// </summary>
		internal string UppercaseForJet(string sqlQuery)
		{
			string result;
			if (string.IsNullOrEmpty(sqlQuery))
			{
				result = sqlQuery;
			}
			else
			{
				if (this.DatabaseType == DatabaseProvider.JET || this.DatabaseType == DatabaseProvider.ACCESS2007)
				{
					sqlQuery = sqlQuery.ToUpper();
					sqlQuery = sqlQuery.Replace("PDATA1", "CINT(PDATA1)");
				}
				result = sqlQuery;
			}
			return result;
		}
		/// <summary>
		/// Hex-encodes each byte as two uppercase digits and wraps them per database. Bytes 0x0A
		/// and 0xFF become 0AFF, written 0x0AFF on SQL Server and MySQL and X'0AFF' on SQLite and
		/// Firebird. Unlisted types use the 0x form.
		/// </summary>
		internal string FormatBinaryLiteral(byte[] bytes)
		{
			var stringBuilder = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
			{
				stringBuilder.Append(b.ToString("X2"));
			}
			string result;
			switch (this.DatabaseType)
			{
			case DatabaseProvider.SQLSVR:
				result = string.Format("0x{0}", stringBuilder);
				break;
			case DatabaseProvider.SQLite3:
				result = string.Format("X'{0}'", stringBuilder);
				break;
			case DatabaseProvider.MYSQL:
				result = string.Format("0x{0}", stringBuilder);
				break;
			case DatabaseProvider.ORACLE:
				result = string.Format("TO_BLOB(HEXTORAW('{0}'))", stringBuilder);
				break;
			case DatabaseProvider.POSTGRES:
				result = string.Format("decode('{0}', 'hex')", stringBuilder);
				break;
			case DatabaseProvider.FIREBIRD:
				result = string.Format("X'{0}'", stringBuilder);
				break;
			default:
				result = string.Format("0x{0}", stringBuilder);
				break;
			}
			return result;
		}
	}
}
