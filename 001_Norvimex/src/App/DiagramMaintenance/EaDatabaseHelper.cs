using EA;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// The SQL dialect of a repository's database, under the names the add-in uses.
    /// </summary>
    internal class EaDatabaseHelper : DiagramConversion.SqlDialect
    {
        internal EaDatabaseHelper(Repository aRepo) : base(aRepo)
        {
        }

        /// <summary>
        /// The t_object column holding the package ID of a package's element.
        /// </summary>
        internal string PackageIdColumn
        {
            get { return PdataColumn; }
        }

        internal string WildcardChar
        {
            get { return WildcardCharacter; }
        }

        internal string LikeWildcard
        {
            get { return WildcardCharacter; }
        }

        internal string Adapt(string sqlQuery)
        {
            return AdaptQuery(sqlQuery);
        }
    }
}
