/*
 * Gathers the calculation rules nested directly under one controlled element in the repository.
 * LoadCalculations queries the element's child objects and skips rules meant for another database
 * type. It sorts the rest by stereotype: periodical sets must match this element as prototype,
 * while initial sets are loaded without that check.
 */
using EA;
using DiagramConversion;
using System.Collections.Generic;

namespace CalculatedTaggedValues
{
    class ControlledElementEntry
    {
        // DICTIONARY of source tables for periodic values 
        internal List<CalculatedValueSet> PeriodicalCalculations;

        // DICTIONARY of source tables for initial values
        internal List<CalculatedValueSet> InitialCalculations;

        // Link to original element from repository
        internal EA.Element Element;

        internal ControlledElementEntry(EA.Element anElement)
        {
            Element = anElement;

            PeriodicalCalculations = new List<CalculatedValueSet>();
            InitialCalculations = new List<CalculatedValueSet>();
        }

        internal bool LoadCalculations()
        {
            RepositoryManager thisIsTheRepository = RepositoryManager.Instance;
            if (thisIsTheRepository == null)
                return false;

            // The repository's database type decides below whether rules named for SQL Server are
            // kept.
            DatabaseProvider currentCommonMetaModel = new SqlDialect(thisIsTheRepository.Repository).DatabaseType;
            // Nested in "Controlled Elements" package, get Calculated Taggeg Definitions
            string sql = "select * from t_object where ParentID = " + this.Element.ElementID;
            EA.Collection calculationCollection = thisIsTheRepository.Repository.GetElementSet(sql, 2);
            if (calculationCollection.Count == 0)
            {
                // False means no child objects at all; true can still leave both lists empty when
                // no child has a recognised stereotype or passes loading.
                return false;
            } else
            {
                foreach (EA.Element element in calculationCollection)
                {
                    // A rule whose upper-cased name contains the SQL Server type name is skipped
                    // on any other database; the skip is logged only when running as the
                    // PowerShell component.
                    if (element.Name.ToUpper().Contains(DatabaseTypeNames.GetDatabaseTypeName(DatabaseProvider.SQLSVR))
                           && (currentCommonMetaModel != DatabaseProvider.SQLSVR))
                    {
                        if (Norvimex.Menu.ProductComponent.Current.IsPowerShell)
                        {
                            Norvimex.Logging.Logger.LogInfo("\r\nCalculation ignored based on current database type: " + element.Name, true, false);
                        }
                        continue;
                    }
                    CalculatedValueSet ctvd; //CalculatedTaggedValueDictionary
                    switch (element.Stereotype)
                    {
                        case "LABN_PeriodicalValueCalculationRule":
                            ctvd = new ElementControl(element);
                            // Periodical sets are kept only when the rule's Notes query resolves
                            // against this element and attribute loading succeeds.
                            if (ctvd.MatchPrototype(this.Element))
                                if (ctvd.LoadAttributes())
                                    this.PeriodicalCalculations.Add(ctvd);
                            break;
                        case "LABN_InitialValueCalculationRule":
                            ctvd = new PackageControl(element);
                            if (ctvd.LoadAttributes())
                                this.InitialCalculations.Add(ctvd);
                            break;
                        default:
                            break;
                    }
                }
            }

            return true;
        }
    }
}
