using DiagramConversion;

namespace Norvimex.Utilities
{
    /// <summary>
    /// Model-wide definitions looked up by the forms and the tabular report import.
    /// </summary>
    internal static class ModelAccess
    {
        /// <summary>
        /// The property types defined in the model, by name; each one configures the source of its
        /// property's values.
        /// </summary>
        internal static PropertyTypeCache ElementKindQuery => PropertyTypeCache.Instance;

        internal static void Load(this PropertyTypeCache propertyTypes) => propertyTypes.Reload();

        internal static void EnsureLoaded(this PropertyTypeCache propertyTypes)
        {
            if (propertyTypes.Count == 0) propertyTypes.Reload();
        }

        internal static void ClearCache(this PropertyTypeCache propertyTypes) => propertyTypes.Clear();

        /// <summary>
        /// A name of a defined property type is written as a property value, any other name as a
        /// plain tagged value.
        /// </summary>
        internal static bool IsElementProperty(this PropertyTypeCache propertyTypes, string sName) => propertyTypes.ContainsKey(sName);
    }
}
