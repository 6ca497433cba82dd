namespace CalculatedTaggedValues
{
    /// <summary>
    /// Names shared between calculation SQL and result parsing.
    /// </summary>
    class CalculationConstants
    {
        // Column name expected in the results of a calculation query
        internal const string CalculatedValueColumn = "CALCULATED_VALUE";

        // Keywords that can be used in calculation SQL query
        internal const string CurrentElementIdToken = "#CurrentElementID#";
        /// <summary>
        /// Replaced with the evaluated element's GUID before a calculation query runs.
        /// </summary>
        internal const string CurrentElementGuidToken = "#CurrentElementGUID#";

    }
}
