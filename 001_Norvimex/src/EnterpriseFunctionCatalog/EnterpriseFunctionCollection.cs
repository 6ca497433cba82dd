/*
 * Holds the functional hierarchy, whose elements are stereotyped domain, area, block, category or
 * service. A static Current refers to the most recently created collection. CreateFromCatalog and
 * CreateDefault both set Current before returning it, so UpdateFlaggedFunctions acts on whichever
 * of them ran last. Static helpers build SQL over t_object and t_connector to find
 * LABN_Realization links into functional elements. They return these links as id pairs, as the
 * realizing elements, or as the realized block, area and domain containers. Each helper can
 * optionally be limited to one package.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EnterpriseFunctionCatalog
{
    using EaProcesses;
    using PritaNia;

    internal class EnterpriseFunctionCollection : ElementCollection
    {
        /// <summary>
        /// Shared by all instances and null until a Create method or the setter assigns it.
        /// </summary>
        static EnterpriseFunctionCollection current = null;

        internal virtual string[] ItemsStereotypesAsFilter()
        {
            return new string[] {
          "LABN_FunctionalDomain",
          "LABN_FunctionalArea",
          "LABN_FunctionalBlock",
          "LABN_FunctionalCategory",
          "LABN_FunctionalService"};
        }

        internal static EnterpriseFunctionCollection Current
        {
            get
            {
                return current;
            }

            set
            {
                current = value;
            }
        }

        internal EnterpriseFunctionCollection()
        {
        }

        /// <summary>
        /// Loads the elements stereotyped LABN_FunctionalDomain.
        /// </summary>
        internal EnterpriseFunctionCollection(bool bIncludeChildElements)
          : base("LABN_FunctionalDomain", bIncludeChildElements)
        {
        }

        /// <summary>
        /// The stereotype to load is taken from the catalog's ItemType.ItemStereotype.
        /// </summary>
        internal EnterpriseFunctionCollection(EaProcesses.StereotypeMatch catalog, bool bIncludeChildElements)
          : base(catalog.ItemType.ItemStereotype, bIncludeChildElements)
        {
        }

        internal EnterpriseFunctionCollection(EA.Collection elements, bool bIncludeChildElements)
          : base(elements, bIncludeChildElements)
        {
        }

        internal static EnterpriseFunctionCollection CreateFromCatalog(EaProcesses.StereotypeMatch catalogOfEnterpriseFunctions, bool bIncludeChildElements)
        {
            Current = new EnterpriseFunctionCollection(catalogOfEnterpriseFunctions, bIncludeChildElements);
            return Current;
        }

        internal static EnterpriseFunctionCollection CreateDefault(bool bIncludeChildElements)
        {
            Current = new EnterpriseFunctionCollection(bIncludeChildElements);
            return Current;
        }

        /// <summary>
        /// Iterates the static Current, not this instance, and throws if Current is null. The
        /// foreach casts each item to EnterpriseFunction. It calls the second method only on items
        /// for which the first returns true, and it always returns true.
        /// </summary>
        internal bool UpdateFlaggedFunctions()
        {
            foreach (EnterpriseFunction enterpriseFunction in Current)
            {
                if (enterpriseFunction.rdBNzaltNxdM())
                {
                    enterpriseFunction.glGBBnWtkJoO();
                }
            }
            return true;
        }

        /// <summary>
        /// Returns one string per LABN_Realization connector into a functional element, in the form
        /// "sourceId,targetId" and ordered by source id. For example, source 12 and target 40 give
        /// "12,40".
        /// </summary>
        internal static List<string> GetRealizationPairs(EA.Package pckgOptionalEFScope = null)
        {

            {
                EA.Repository repository = EaProcesses.RepositoryHolder.Connection.ElementRepository;

                string sStatement = "";

                // Work out string that concatenates iIDs with a comma between

                switch (repository.RepositoryType())
                {
                    // Access databases join strings with &, SQLite (SL3) with ||, and any other
                    // repository type uses CONCAT.
                    case "JET":
                    case "ACCESS2007":
                        sStatement = "SELECT oFrom.Object_ID & ',' & oTo.Object_ID ";
                        break;
                    case "SL3":
                        sStatement = "SELECT oFrom.Object_ID || ',' || oTo.Object_ID ";
                        break;
                    default:
                        sStatement = "SELECT CONCAT(oFrom.Object_ID, ',', oTo.Object_ID) ";
                        break;
                }

                sStatement = sStatement + "AS RRRESULTTT FROM t_object oFrom, t_object oTo, t_connector c WHERE c.Stereotype = 'LABN_Realization' AND ";

                // When no LABN_FunctionalDomain element is found, targets can only be limited to
                // the optional package, and with no package they are not limited at all. Otherwise
                // targets must lie in packages matched through PdataColumn to
                // LNCAT_FunctionalDomain package objects, and the package argument is not used.
                StereotypeMatch loCatalogOfEnterpriseFunctions = new EaProcesses.StereotypeMatch("LABN_FunctionalDomain");
                if (loCatalogOfEnterpriseFunctions.Count < 1)
                {
                    if (pckgOptionalEFScope != null)
                    {
                        sStatement = sStatement + "oTo.Package_ID = " + pckgOptionalEFScope.PackageID.ToString() + " AND ";
                    }
                }
                else
                {
                    SqlDialect repositorySyntax = new SqlDialect(repository);
                    sStatement = sStatement + "oTo.Package_ID IN (SELECT " + repositorySyntax.PdataColumn + " from t_object po where Object_Type='Package' and Stereotype = 'LNCAT_FunctionalDomain') AND ";
                }

                // Joins each connector to its source and target and keeps only targets with one of
                // the five functional stereotypes.
                sStatement = sStatement + "c.Start_Object_ID = oFrom.Object_ID AND oTo.Object_ID = c.End_Object_ID AND (oTo.Stereotype = 'LABN_FunctionalService' OR oTo.Stereotype = 'LABN_FunctionalCategory' OR oTo.Stereotype = 'LABN_FunctionalBlock' OR oTo.stereotype = 'LABN_FunctionalArea' OR oTo.stereotype = 'LABN_FunctionalDomain') ORDER BY oFrom.Object_ID";

                return SqlQueryRunner.GetFieldlistOfDataViaSql(sStatement);
            }
        }

        /// <summary>
        /// Selects elements that start a LABN_Realization connector whose target has one of the
        /// five functional stereotypes. If a package is given, the target must be in that package.
        /// </summary>
        internal static EA.Collection GetRealizingElementSet(EA.Package pckgOptionalEFScope = null)
        {

            EA.Repository repository = EaProcesses.RepositoryHolder.Connection.ElementRepository;

            string sQuerySelectingEnterpriseFunctions = "SELECT * FROM t_object oFrom WHERE oFrom.Object_ID IN (SELECT Start_Object_ID FROM t_connector WHERE t_Connector.Stereotype = 'LABN_Realization' AND t_connector.End_Object_ID IN (SELECT Object_ID from t_object oTo WHERE ";

            if (pckgOptionalEFScope != null)
            {
                sQuerySelectingEnterpriseFunctions = sQuerySelectingEnterpriseFunctions + "oTo.Package_ID = " + pckgOptionalEFScope.PackageID.ToString() + " AND ";
            }

            sQuerySelectingEnterpriseFunctions = sQuerySelectingEnterpriseFunctions + "(oTo.Stereotype = 'LABN_FunctionalService' OR oTo.Stereotype = 'LABN_FunctionalCategory' OR oTo.stereotype = 'LABN_FunctionalBlock' OR oTo.stereotype = 'LABN_FunctionalArea' OR oTo.stereotype = 'LABN_FunctionalDomain')))";

            return repository.GetElementSet(sQuerySelectingEnterpriseFunctions, 2);
        }

        /// <summary>
        /// Selects blocks, areas and domains that are the target of any LABN_Realization connector.
        /// Categories and services are left out. If a package is given, the elements must be in
        /// that package.
        /// </summary>
        internal static EA.Collection GetRealizedContainers(EA.Package pckgOptionalEFScope = null)
        {

            EA.Repository repository = EaProcesses.RepositoryHolder.Connection.ElementRepository;

            string sQuerySelectingEffectuators = "SELECT * FROM t_object osrc WHERE ";

            if (pckgOptionalEFScope != null)
            {
                sQuerySelectingEffectuators = sQuerySelectingEffectuators + "osrc.Package_ID = " + pckgOptionalEFScope.PackageID.ToString() + " AND ";
            }

            sQuerySelectingEffectuators = sQuerySelectingEffectuators + "(osrc.stereotype='LABN_FunctionalBlock' OR osrc.stereotype='LABN_FunctionalArea' OR osrc.stereotype='LABN_FunctionalDomain') AND osrc.Object_ID IN (SELECT End_Object_ID FROM t_connector WHERE t_Connector.Stereotype = 'LABN_Realization')";

            return repository.GetElementSet(sQuerySelectingEffectuators, 2);
        }

        /// <summary>
        /// Queries the realized containers without a package scope and returns false only when that
        /// query yields null.
        /// </summary>
        internal bool LoadContainers()
        {
            EA.Collection loElements = EnterpriseFunctionCollection.GetRealizedContainers();
            if (loElements == null)
            {
                return false;
            }
            new EnterpriseFunctionCollection(loElements, true);
            return true;
        }


    }

}
