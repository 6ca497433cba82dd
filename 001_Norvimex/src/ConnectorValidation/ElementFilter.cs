/*
 * Decides whether an element may be validated. Null elements are excluded, and so is any element
 * whose lowercased StereotypeEx contains "invalid", so "Invalid" and "INVALID" match too.
 */
using EA;
using Norvimex;
using System;
using System.Linq;

namespace ConnectorValidation
{
    class ElementFilter
    {
        internal static bool IsNotInvalidStereotype(Element element, bool bIgnoreTemporaryTraceConnections)
        {
            if (element == null)
            {
                return false;
            }

            if (element.StereotypeEx != null && element.StereotypeEx.ToLower().Contains("invalid"))
            {
                return false;
            }
            return true;    // ALL ELEMENTS CAN BE CHECKED FOR THIS VALIDATION RULE.
        }
    }
}
