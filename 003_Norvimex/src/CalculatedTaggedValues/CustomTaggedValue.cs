/*
 * Defines a calculated tagged value whose CalculateTaggedValue returns the same fixed text for any
 * element unless a subclass overrides it.
 */
using System.Windows.Forms;

using Norvimex.ControlledElements;

namespace CalculatedTaggedValues
{
	///<summary>Custom calculation function</summary>
    internal class CustomTaggedValue : CalculatedTaggedValue
    {
        /// <summary>Custom calculation function</summary>
        internal CustomTaggedValue(CalculatedValueSet parentCtvd,
                                      string aName)
            : base(parentCtvd,
                   aName)
        {

        }

        /// <summary>Custom calculation function</summary>
        internal virtual string CalculateTaggedValue(EA.Element element)
        {
            // The element argument is not read, so every element yields this placeholder text.
            return "Custom Calculated Value";
        }
    }
}
