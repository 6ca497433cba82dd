using System.Collections.Generic;

namespace ElementHierarchy
{
    /// <summary>
    /// The enterprise functions the connector validation maps elements to; Current keeps the last
    /// collection loaded by LoadRoot or LoadCategory.
    /// </summary>
    internal class ValidationEngine : ElementList
    {
        internal static ValidationEngine Current;

        private static readonly string[] FunctionStereotypes = {
            "LABN_FunctionalDomain",
            "LABN_FunctionalArea",
            "LABN_FunctionalBlock",
            "LABN_FunctionalCategory",
            "LABN_FunctionalService" };

        internal ValidationEngine()
        {
        }

        /// <summary>
        /// Only enterprise functions are loaded, at the top and among the children.
        /// </summary>
        internal override string[] GetStereotypeFilter()
        {
            return FunctionStereotypes;
        }

        /// <summary>
        /// Loads the functional domains; null when none is found.
        /// </summary>
        internal static ValidationEngine LoadRoot(bool bIncludeChildElements)
        {
            ValidationEngine functions = new ValidationEngine();
            if (!functions.LoadByStereotype("LABN_FunctionalDomain", bIncludeChildElements) || functions.Count == 0)
            {
                return null;
            }
            return Current = functions;
        }

        /// <summary>
        /// Loads the functions of a category; null when it holds none.
        /// </summary>
        internal static ValidationEngine LoadCategory(App.DiagramMaintenance.CategoryDefinition category, bool bIncludeChildElements)
        {
            ValidationEngine functions = new ValidationEngine();
            if (!functions.AddFromCollection(category.ScopedElements, bIncludeChildElements) || functions.Count == 0)
            {
                return null;
            }
            return Current = functions;
        }

        /// <summary>
        /// Gives every function the individuals assigned to it; a function without its own
        /// assignments takes those of its parent function.
        /// </summary>
        internal bool BuildHierarchy()
        {
            foreach (HierarchyElement function in this)
            {
                AssignIndividuals(function, null);
            }
            return true;
        }

        private static void AssignIndividuals(HierarchyElement function, IndividualList inheritedIndividuals)
        {
            function.SetAssignedIndividuals(new IndividualList(), false);
            function.LoadAssignedIndividuals();
            if (function.AssignedIndividuals.Count == 0 && inheritedIndividuals != null)
            {
                function.SetAssignedIndividuals(inheritedIndividuals, false);
            }
            foreach (HierarchyElement child in function.Children)
            {
                AssignIndividuals(child, function.AssignedIndividuals);
            }
        }

        /// <summary>
        /// Returns "sourceID,functionID" strings, one for each realization of an enterprise
        /// function, ordered by source, e.g. "12,40"; only functions of the package when one is
        /// given.
        /// </summary>
        internal static List<string> GetConnectorTypeMappings(EA.Package pckgOptionalScope)
        {
            EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            string sql;
            switch (repository.RepositoryType())
            {
                case "JET":
                case "ACCESS2007":
                    sql = "SELECT oFrom.Object_ID & ',' & oTo.Object_ID ";
                    break;
                case "SL3":
                    sql = "SELECT oFrom.Object_ID || ',' || oTo.Object_ID ";
                    break;
                default:
                    sql = "SELECT CONCAT(oFrom.Object_ID, ',', oTo.Object_ID) ";
                    break;
            }
            sql += "AS RRRESULTTT FROM t_object oFrom, t_object oTo, t_connector c WHERE c.Stereotype = 'LABN_Realization' AND ";
            if (pckgOptionalScope != null)
            {
                sql += "oTo.Package_ID = " + pckgOptionalScope.PackageID.ToString() + " AND ";
            }
            sql += "c.Start_Object_ID = oFrom.Object_ID AND oTo.Object_ID = c.End_Object_ID AND oTo.Stereotype IN ('"
                + string.Join("', '", FunctionStereotypes) + "') ORDER BY oFrom.Object_ID";
            return App.DiagramMaintenance.NoteQueryParser.GetFieldlistOfDataViaSql(sql);
        }
    }
}
