/*
 * Produces a tagged value by running the parameter line as SQL for an element and returning the
 * value from a single row. The base class's GetCalculationResultsUsingSql supplies the rows.
 * Exactly one row gives a result. Zero rows, several rows or a null list all yield null, and
 * several rows are also logged when running as the PowerShell component.
 */
using System.Collections.Generic;
using System.Linq;

using Norvimex.ControlledElements;

namespace CalculatedTaggedValues
{
    ///<summary>Returns SQL calculation output</summary>
    internal class SelectCalculation : CalculationFunctionAbstract
    {
        /// <summary>Returns SQL calculation output</summary>
        internal SelectCalculation(CalculatedTaggedValue ctv, string sParameters)
            : base(ctv, sParameters)
        {
        }

        /// <summary>Returns SQL calculation output</summary>
        internal override string GetCalculationResult(EA.Element element)
        {
            // ParametersLine is used as the SQL statement run against this element.
            List<string> resultList = GetCalculationResultsUsingSql(element, ParametersLine);

            if (resultList != null)
            {
                // Only a one-row result is accepted; for example, two rows fall through to the log
                // below and then return null.
                if (resultList.Count == 1)
                {
                    return resultList.ElementAt(0);
                }
                else if (resultList.Count > 1)
                {
                    // More than one row is returned, log a warning when running as the PowerShell component
                    if (Norvimex.Menu.ProductComponent.Current.SoftwareComponent.Kind == Norvimex.Menu.ComponentType.ComponentKind.pctPowerShell)
                    {
                        Norvimex.Logging.Logger.LogError("SQL calculation statement returns more than single row with a signle column called " +
                                     "CALCULATED_VALUE" +
                                     "\r\n" +
                                     "  SQL SELECT was: " +
                                     "\r\n" +
                                     ParametersLine +
                                     "\r\n", false);
                    }
                }
            }

            // No output found
            return null;
        }
    }
}
