/*
 * Computes a value for an EA element and either writes it into a tagged value of that element or
 * prints it to the console. A tag name that starts with "*" selects console output. A calculation
 * object comes from CalculationFunctionFactory only when a query is given; without one, Calculate
 * yields null and an empty string is stored.
 */
using System;

namespace CalculatedTaggedValues
{
    internal class CalculatedTaggedValue
    {
        internal CalculatedValueSet Parent;
        internal Norvimex.ControlledElements.CalculationFunctionAbstract Calculation;

        internal const string CalculatedValueTag = "CALCULATED_VALUE";

        internal const string CurrentElementIdToken = "#CurrentElementID#";
        internal const string CurrentElementGuidToken = "#CurrentElementGUID#";

        internal const string CustomToken = "(CUSTOM)";

        private bool bLogsToConsole = false;
        internal string TagNameText;
        internal string CalculationQuery;


        internal bool LogsToConsole
        {
            get
            {
                return bLogsToConsole;
            }
            set
            {
                bLogsToConsole = value;
            }
        }


        /// <summary>
        /// Leaves Calculation null, so Calculate returns null and EvaluateAndStore stores an empty
        /// string.
        /// </summary>
        internal CalculatedTaggedValue(CalculatedValueSet parentCtvd, string aName)
        {
            TagName = aName;

            Parent = parentCtvd;
        }

        internal CalculatedTaggedValue(CalculatedValueSet parentCtvd, string aName, string aCalculationQuery)
        {
            TagName = aName;
            CalculationQuery = aCalculationQuery;

            Parent = parentCtvd;

            // Runs last, so TagName, CalculationQuery and Parent are already set on the instance
            // handed to the factory.
            Calculation = CalculationFunctionFactory.Create(this);
        }


        internal string TagName
        {
            get
            {
                return TagNameText;
            }

            set
            {
                // Example: "*Cost" becomes tag name "Cost" with console logging on. Any other name
                // turns logging off, which overrides an earlier LogsToConsole setting.
                if (value.StartsWith("*"))
                {
                    TagNameText = value.Substring(1, value.Length - 1);
                    LogsToConsole = true;
                }
                else
                {
                    TagNameText = value;
                    LogsToConsole = false;
                }
            }
        }


        /// <summary>
        /// Virtual, so derived types can replace the delegation to Calculation.
        /// </summary>
        internal virtual string Calculate(EA.Element element)
        {
            if (Calculation != null)
            {
                return Calculation.GetCalculationResult(element);
            }

            return null;
        }



        internal string EvaluateAndStore(EA.Element element)
        {
            string sCalculatedResult = Calculate(element);


            if (sCalculatedResult == null)
            {
                sCalculatedResult = "";
            }

            // In console mode the element's tagged values are left untouched.
            if (LogsToConsole)
            {
                Console.WriteLine(element.Name + "." + TagName + "=" + sCalculatedResult);
            }
            else
            {
                EA.TaggedValue tvCalculated = element.TaggedValues.GetByName(TagName);


                // Lookup by name comes first; the helper is only called when the element has no
                // tag of that name.
                if (tvCalculated == null)
                {
                    tvCalculated = DiagramConversion.TagProperty.GetOrCreateTaggedValue(element, TagName);
                }


                // If no tagged value could be obtained, the result is still returned but not
                // stored.
                if (tvCalculated != null)
                {
                    tvCalculated.Value = sCalculatedResult == null ? "" : sCalculatedResult;
                    tvCalculated.Update();
                }
            }

            return sCalculatedResult;
        }


    }
}
