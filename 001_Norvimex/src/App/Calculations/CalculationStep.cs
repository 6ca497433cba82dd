namespace App.Calculations
{
    /// <summary>
    /// One step of a calculation rule: computes a tagged value of an element and stores it.
    /// </summary>
    internal class CalculationStep
    {
        internal CalculatedTaggedValues.CalculatedTaggedValue Value;

        internal CalculationStep(CalculatedTaggedValues.CalculatedTaggedValue value)
        {
            Value = value;
        }

        internal string Apply(EA.Element element)
        {
            return Value.EvaluateAndStore(element);
        }
    }
}
