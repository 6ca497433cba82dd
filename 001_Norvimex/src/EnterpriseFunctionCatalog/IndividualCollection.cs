/*
 * Collects Individual items, loaded by the LABN_Individual stereotype, from a package, or from an
 * element collection. Static helpers also find individuals by element id, by name, or by the roles
 * they realize. GetEmailAddresses joins the collected Email values into one comma-separated
 * string.
 */
using System.Collections.Generic;
using System;
using System.Linq;


namespace EnterpriseFunctionCatalog
{
    using UserMessaging;
    using PritaNia;

    internal class IndividualCollection : ElementCollection
    {
        internal virtual string[] ItemsStereotypesAsFilter()
        {
            return new string[] { "LABN_Individual" };
        }

        internal IndividualCollection()
        {
        }

        internal IndividualCollection(bool bIncludeChildElements)
          : base("LABN_Individual", bIncludeChildElements)
        {
        }

        internal IndividualCollection(EA.Package package, bool bIncludeChildPackages, bool bIncludeChildElements)
          : base(package, bIncludeChildPackages, bIncludeChildElements)
        {
        }

        internal IndividualCollection(EA.Collection elements, bool bIncludeChildElements)
          : base(elements, bIncludeChildElements)
        {
        }

        /// <summary>
        /// Returns null when the element's stereotype is anything other than exactly
        /// LABN_Individual.
        /// </summary>
        internal static Individual GetById(int id)
        {
            EA.Element elementByID = EaProcesses.RepositoryHolder.Connection.ElementRepository.GetElementByID(id);
            if (elementByID.Stereotype == "LABN_Individual")
            {
                return new Individual(elementByID);
            }
            return null;
        }

        /// <summary>
        /// Wraps every element given, without checking its stereotype.
        /// </summary>
        internal static IndividualCollection FromElements(EA.Collection elements)
        {
            IndividualCollection individuals = new IndividualCollection();
            foreach (EA.Element element in elements)
            {
                individuals.Add(new Individual(element));
            }
            return individuals;
        }

        /// <summary>
        /// The name is trimmed, and a blank result returns null. Single quotes are doubled for the
        /// SQL literal, so O'Neil is sent as 'O''Neil'. If several individuals share the name, the
        /// first row is used.
        /// </summary>
        internal static Individual FindByName(string sIndividualName)
        {
            string str = sIndividualName.Trim();
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            string sqlStatement = "select * from t_object where stereotype='LABN_Individual' and name='" + str.Replace("'", "''") + "'";
            EA.Collection elementSet = EaProcesses.RepositoryHolder.Connection.ElementRepository.GetElementSet(sqlStatement, 2);
            if (elementSet.Count == 0)
            {
                return null;
            }
            return new Individual(elementSet.GetAt(0));
        }

        /// <summary>
        /// A null array gives an empty collection. Results of each role are appended, so an
        /// individual who plays two listed roles appears twice.
        /// </summary>
        internal static IndividualCollection FromRoles(
          string[] saRoles)
        {
            IndividualCollection individuals = new IndividualCollection();
            if (saRoles != null)
            {
                foreach (string sRole in saRoles)
                {
                    individuals.AddRange(FromRole(sRole));
                }
            }
            return individuals;
        }

        internal static IndividualCollection FromRole(string sRole)
        {
            IndividualCollection individuals = new IndividualCollection();
            if (!string.IsNullOrEmpty(sRole))
            {
                // Looks up the role by name only and uses the first result; an unknown role
                // name yields an empty collection.
                string sqlStatement = "select * from t_object role where role.name = '" + sRole.Replace("'", "''") + "'";
                EA.Collection roleSet = EaProcesses.RepositoryHolder.Connection.ElementRepository.GetElementSet(sqlStatement, 2);
                if (roleSet.Count == 0)
                {
                    return individuals;
                }
                // Takes elements linked to the role through LABN_Realization connectors and
                // stereotyped LABN_Individual.
                foreach (EA.Element unrelatedClient in EaProcesses.ConnectorQueries.GetConnectedElements(roleSet.GetAt(0), false, "LABN_Realization", "LABN_Individual"))
                {
                    individuals.Add(new Individual(unrelatedClient));
                }
            }
            return individuals;
        }

        /// <summary>
        /// Joins non-empty emails with a comma and no space, and skips empty ones. For example, A,
        /// empty and B give "A,B".
        /// </summary>
        internal string GetEmailAddresses()
        {
            string str = "";
            foreach (Individual individual in this)
            {
                if (!string.IsNullOrEmpty(individual.Email))
                {
                    if (str != "")
                    {
                        str += ",";
                    }
                    str += individual.Email;
                }
            }
            return str;
        }
    }
}
