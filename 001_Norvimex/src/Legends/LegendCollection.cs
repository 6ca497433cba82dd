/*
 * Loads the legend elements of a legend library package into a collection of LegendBuilder objects
 * sorted by name. LoadLegends asks LegendLookup to locate the package by GUID or stereotype and
 * turns the result into a package-ID filter. It then runs an SQL query for text objects in those
 * packages and wraps each distinct name. A failed lookup returns null. A failed or empty query
 * shows an error and also returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Legends
{
    /// <summary>
    /// Ordinal, case-insensitive comparison, so "Legend A" and "legend a" count as one key and the
    /// SortedList orders its names without regard to case.
    /// </summary>
    internal class LegendNameComparer : Comparer<string>
    {
        public override int Compare(string sLegendName1, string sLegendName2)
        {
            return string.Compare(sLegendName1, sLegendName2, System.StringComparison.OrdinalIgnoreCase);
        }
    }

    class LegendCollection : SortedList<string, App.DiagramMaintenance.LegendBuilder>
    {
        internal string PackageStereotype;
        internal string PackageGuid;
        EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;

        internal LegendCollection()
            : base(new LegendNameComparer())
        {

        }

        internal static LegendCollection LoadLegends(string sPackageStereotype, string sPackageGUID = null)
        {
            LegendCollection legends = null;

            EA.Repository r = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            string sPackageID = null;
            App.DiagramMaintenance.LookupResult res = App.DiagramMaintenance.LookupResult.NotFound;
            res = App.DiagramMaintenance.LegendLookup.FindLegendPackage(sPackageGUID, sPackageStereotype, true);

            switch (res)
            {
                case App.DiagramMaintenance.LookupResult.FoundUsingStereotype:
                    // When matched by stereotype, the filter becomes a subquery returning PDATA1
                    // for every package with that stereotype, so legends from all such packages
                    // are included. Single quotes are doubled to keep the SQL literal valid; for
                    // example, O'Neil becomes O''Neil.
                    sPackageID = "SELECT PDATA1 FROM t_object WHERE Object_Type = 'Package' AND Stereotype = '" + (sPackageStereotype ?? "").Replace("'", "''") + "'";
                    break;
                case App.DiagramMaintenance.LookupResult.FoundUsingGUID:
                    EA.Package pkg = r.GetPackageByGuid(sPackageGUID);
                    if (pkg == null)
                        return null;

                    // When matched by GUID, the filter is the single numeric ID of that package.
                    sPackageID = pkg.PackageID.ToString();
                    break;
                default:
                    return null;
            }

            EA.Collection elements = null;
            // Both forms fit inside IN (…), giving either "IN (42)" or "IN (SELECT PDATA1 …)".
            string sSQL = @"SELECT * FROM t_object WHERE Object_Type = 'Text' AND NType = 76"
            + " AND Package_ID IN (" + sPackageID + ") ORDER BY Name";
            sSQL = App.DiagramMaintenance.RepositoryHolder.Connection.SqlDialect.Adapt(sSQL);

            try
            {
                // Adapt can yield null; that case leaves with null before any query is run.
                if (sSQL == null)
                    return null;

                // Any exception here is swallowed and leaves elements null, which then falls
                // through to the error message below.
                elements = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementSet(sSQL, 2);
            }
            catch (System.Exception)
            {

            }

            if (elements != null)
            {
                legends = new LegendCollection();
                foreach (EA.Element element in elements)
                {
                    // A repeated name, judged case-insensitively by the comparer, is skipped, so
                    // the first element returned under that name is the one kept.
                    if (legends.ContainsKey(element.Name))
                        continue;

                    legends.Add(element.Name, new App.DiagramMaintenance.LegendBuilder(element));
                }
            }

            // A null collection and an empty one are handled alike: the error is shown and null is
            // returned.
            if (legends == null || legends.Count < 1)
            {
                Utilities.MessageHelper.ShowError("Could not find any legend in the libary of legends", false);
                return null;
            }

            return legends;
        }
    }
}
