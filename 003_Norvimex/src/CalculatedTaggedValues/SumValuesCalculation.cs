using System.Linq;

using Norvimex.ControlledElements;
using Norvimex.Reporting;

namespace CalculatedTaggedValues
{
    /// <summary>Generates a date-time range based on two or more date-time ranges</summary>
    internal class SumValuesCalculation : ConsolidateDateTime_Abstract
    {
        internal SumValuesCalculation(CalculatedTaggedValue ctv, string sParameters) : base(ctv, sParameters)
        {

        }

        /// <summary>
        /// Calculates Sum from the components
        /// </summary>
        /// <param name="lDateTimeSeries"></param>
        internal override DateTimeSeriesValue ConsolidateValues
            (DateTimeSeries lDateTimeSeries,
            DateTimeSeries.MissingValueAction actionOnMissingValue)
        {
            // Uses the parent definition's missing-value rule, matching the actionOnMissingValue
            // the base class supplies.
            return lDateTimeSeries.Consolidate(DateTimeSeries.ConsolidationMethod.Sum,
                Definition.Parent.OnMissingValue);
        }

    }
}
