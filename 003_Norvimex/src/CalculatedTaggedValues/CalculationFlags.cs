/*
 * Holds one process-wide switch forwarded as the strict flag to math evaluation.
 */
using Norvimex.ControlledElements;

namespace CalculatedTaggedValues
{
    class CalculationFlags 
    {
        internal static bool IsStrictEvaluation = false;
    }
}
