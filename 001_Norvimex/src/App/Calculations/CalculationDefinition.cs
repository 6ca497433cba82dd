using System.Collections.Generic;

namespace App.Calculations
{
    /// <summary>
    /// A calculation rule element: each of its attributes is a step computing one tagged value.
    /// </summary>
    internal class CalculationDefinition : CalculatedTaggedValues.CalculatedValueSet
    {
        internal CalculationDefinition(EA.Element element) : base(element)
        {
        }

        internal EA.Element DefinitionElement
        {
            get { return Element; }
        }

        /// <summary>
        /// A rule whose name is marked as an operation comment ("--") runs only when the rule
        /// element itself is recalculated.
        /// </summary>
        internal bool IsReferentiallyTransparent
        {
            get { return IsPlainName; }
        }

        /// <summary>
        /// The steps in attribute order.
        /// </summary>
        internal IEnumerable<CalculationStep> Steps
        {
            get { return CalculatedValues.ConvertAll(value => new CalculationStep(value)); }
        }
    }

    /// <summary>
    /// A rule recalculating values periodically (LABN_PeriodicalValueCalculationRule).
    /// </summary>
    internal class ValueCalculationDefinition : CalculationDefinition
    {
        internal ValueCalculationDefinition(EA.Element element) : base(element)
        {
        }
    }

    /// <summary>
    /// A rule setting the initial tagged values (LABN_InitialValueCalculationRule).
    /// </summary>
    internal class TaggedValueCalculationDefinition : CalculationDefinition
    {
        internal TaggedValueCalculationDefinition(EA.Element element) : base(element)
        {
        }
    }
}
