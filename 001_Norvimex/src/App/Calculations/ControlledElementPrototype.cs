using System.Collections.Generic;
using DiagramConversion;
using App.DiagramMaintenance;

namespace App.Calculations
{
    /// <summary>
    /// A controlled element prototype of the configuration package and the calculation rules
    /// nested under it.
    /// </summary>
    internal class ControlledElementPrototype
    {
        internal EA.Element PrototypeElement;

        internal List<CalculationDefinition> ValueCalculationDefinitions = new List<CalculationDefinition>();

        internal List<CalculationDefinition> TaggedValueDefinitions = new List<CalculationDefinition>();

        internal ControlledElementPrototype(EA.Element element)
        {
            PrototypeElement = element;
        }

        /// <summary>
        /// Returns false when there is no repository or no nested rule. Rules for SQL Server are
        /// left out on other databases, periodical rules whose selection query does not resolve
        /// are left out.
        /// </summary>
        internal bool LoadCalculationDefinitions()
        {
            RepositoryHolder holder = RepositoryHolder.Connection;
            if (holder == null)
            {
                return false;
            }

            EA.Collection rules = holder.ElementRepository.GetElementSet("select * from t_object where ParentID = " + PrototypeElement.ElementID, 2);
            if (rules.Count == 0)
            {
                return false;
            }

            foreach (EA.Element rule in rules)
            {
                if (rule.Name.ToUpper().Contains(DatabaseTypeNames.GetDatabaseTypeName(DiagramConversion.DatabaseProvider.SQLSVR))
                    && holder.DatabaseKind != DiagramConversion.DatabaseProvider.SQLSVR)
                {
                    continue;
                }
                CalculationDefinition definition;
                switch (rule.Stereotype)
                {
                    case "LABN_PeriodicalValueCalculationRule":
                        definition = new ValueCalculationDefinition(rule);
                        if (definition.MatchPrototype(PrototypeElement) && definition.LoadAttributes())
                        {
                            ValueCalculationDefinitions.Add(definition);
                        }
                        break;
                    case "LABN_InitialValueCalculationRule":
                        definition = new TaggedValueCalculationDefinition(rule);
                        if (definition.LoadAttributes())
                        {
                            TaggedValueDefinitions.Add(definition);
                        }
                        break;
                }
            }
            return true;
        }
    }
}
