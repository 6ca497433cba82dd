/*
 * Base class for calculations that merge date-time series values returned by SQL into one value.
 * GetCalculationResult parses each non-empty SQL row into a DateTimeSeriesValue and keeps those
 * that have entries. It then hands them to the subclass's ConsolidateValues, such as sum or
 * average.
 */
using Norvimex.Reporting;

namespace Norvimex.ControlledElements
{
    internal abstract class ConsolidateDateTime_Abstract : CalculationFunctionAbstract
    {

        internal ConsolidateDateTime_Abstract(CalculatedTaggedValues.CalculatedTaggedValue ctv, string sParameters)
            : base(ctv, sParameters)
        {
        }

        internal override string GetCalculationResult(EA.Element element)
        {
            // With no SQL to run, there is no result, and no query is attempted.
            if (string.IsNullOrEmpty(ParametersLine))
            {
                return null;
            }
            System.Collections.Generic.List<string> resultList = GetCalculationResultsUsingSql(element, ParametersLine);

            DateTimeSeries lDateTimeSeries = new DateTimeSeries();
            foreach (string s in resultList)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    DateTimeSeriesValue sampledDateTimeRange =
                        new DateTimeSeriesValue(s);

                    // Rows that parse to an empty value are dropped so they do not enter the
                    // consolidation.
                    if(sampledDateTimeRange.Count > 0)
                    {
                      lDateTimeSeries.Add(sampledDateTimeRange);
                    }

                }
            }

            // The consolidated value is turned into the result text through ModifyValueDirectional
            // with the Later key.
            return ConsolidateValues(lDateTimeSeries, Definition.Parent.OnMissingValue).ModifyValueDirectional
                (ConfigKeys.ConfigNames.Later); ;
        }

        internal abstract Norvimex.Reporting.DateTimeSeriesValue ConsolidateValues
          (Norvimex.Reporting.DateTimeSeries lDateTimeSeries,
          Norvimex.Reporting.DateTimeSeries.MissingValueAction actionOnMissingValue);
    }
}
