/*
 * Parses a calculated value's query text and picks the calculation class that will evaluate it.
 * Text starting with = is a math expression; otherwise the first space-delimited word names a
 * function or starts a SELECT.
 */
using Norvimex.ControlledElements;

namespace CalculatedTaggedValues
{
    class CalculationFunctionFactory
    {
        internal const string EqualsPrefix = "=";
        internal const string SelectKeyword = "Select"; // as in [SELECT ...] SQL SELECT Statement

        internal const string SumFunctionName = "SumValuesInMatchingDateSeries";
        internal const string AverageFunctionName = "AverageValuesInMatchingDateSeries";

        internal static CalculationFunctionAbstract Create(CalculatedTaggedValue ctv)
        {
            string theCalculationAsIs = ctv.CalculationQuery;

            if (theCalculationAsIs == null)
                return null;

            // Null, empty or all-blank text yields null, so the caller gets no calculation.
            theCalculationAsIs = theCalculationAsIs.Trim();
            if (string.IsNullOrEmpty(theCalculationAsIs))
                return null;

            string theCalculationMethod = null;
            string theCalculationParameters = null;

            // Check first for math calculation
            if (theCalculationAsIs.StartsWith(EqualsPrefix))
            {
                theCalculationMethod = EqualsPrefix;
                // For "=A+B" the method is "=" and the parameters are "A+B".
                theCalculationParameters = theCalculationAsIs.Substring(1);
            }
            else
            {
                char[] delimiter = { ' ' };
                // TextHelper splits at the space: "sumvaluesinmatchingdateseries X Y" gives that
                // word as method and "X Y" as parameters, and the case-insensitive check below
                // still selects SumValuesCalculation.
                theCalculationMethod = Norvimex.Reporting.TextHelper.TruncateAtAny(theCalculationAsIs, delimiter);
                theCalculationParameters = Norvimex.Reporting.TextHelper.AfterFirstAny(theCalculationAsIs, delimiter);
            }

            if (theCalculationMethod.Equals(SumFunctionName, System.StringComparison.OrdinalIgnoreCase))
            {
                return new SumValuesCalculation(ctv, theCalculationParameters);
            }
            else if (theCalculationMethod.Equals(AverageFunctionName, System.StringComparison.OrdinalIgnoreCase))
            {
                return new AverageValuesCalculation(ctv, theCalculationParameters);
            }
            else if (theCalculationMethod.Equals(EqualsPrefix))
            {
                return new MathExpressionCalculation(ctv, theCalculationParameters);
            }
            else if (Norvimex.Reporting.TextHelper.StartsWithIgnoreCase(theCalculationMethod, SelectKeyword))
            {
                // SELECT queries receive the whole trimmed text, since the keyword is part of the
                // SQL itself.
                return new SelectCalculation(ctv, theCalculationAsIs);
            }
            else
            {
                // Unknown methods are logged and answered with null rather than an exception.
                Norvimex.Logging.Logger.LogError("Invalid calculation function: " + theCalculationMethod , false);
                return null;
            }
        }
    }
}
