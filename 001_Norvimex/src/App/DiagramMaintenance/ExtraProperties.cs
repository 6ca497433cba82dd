namespace App.DiagramMaintenance
{
    internal class ExtraProperties
    {
        /// <summary>
        /// The extra (computed) properties of an element, such as its parent packages path.
        /// </summary>
        internal static class PropertyNameRules
        {
            internal static bool IsExtraProperty(string sPropertyName)
            {
                return DiagramConversion.ExtraFieldNames.Instance.ContainsName(sPropertyName);
            }

            internal static string[] GetExtraPropertyNames()
            {
                return DiagramConversion.ExtraFieldNames.Instance.GetValueArray();
            }

            /// <summary>
            /// The computed paths are long texts.
            /// </summary>
            internal static bool IsLongTextProperty(string sPropertyName)
            {
                return DiagramConversion.ExtraFieldNames.Instance.FindTypeByName(sPropertyName) != null;
            }
        }
    }
}
