using System.Linq;

using Norvimex.ControlledElements;
using Norvimex.Reporting;

namespace CalculatedTaggedValues
{
    /// <summary>Generates a date-time range averaging two or more date-time ranges</summary>
    internal class AverageValuesCalculation : ConsolidateDateTime_Abstract
    {
        internal AverageValuesCalculation(CalculatedTaggedValue ctv, string sParameters) : base(ctv, sParameters)
        {

        }

        /// <summary>
        /// Calculates Average from the component collection
        /// </summary>
        /// <param name="lDateTimeSeries"></param>
        internal override DateTimeSeriesValue ConsolidateValues
            (DateTimeSeries lDateTimeSeries,
            DateTimeSeries.MissingValueAction actionOnMissingValue)
        {
            // Uses the parent definition's missing-value rule, the same value the base class
            // passes in as actionOnMissingValue.
            return lDateTimeSeries.Consolidate(DateTimeSeries.ConsolidationMethod.Average,
                Definition.Parent.OnMissingValue);
        }

    }
}
