/*
 * Keeps one lazily built map loaded from the embedded ChildParentMappings CSV resource and
 * registered with the singleton registry. Cleanup drops the static instance, so the next Instance
 * access rebuilds and reloads it.
 */
using Norvimex.Environment;

namespace ConnectorCatalog
{
    class StereotypeMappingCache : CsvMapping.CsvKeyValueMap, ISingletonCleanup
    {
        private static StereotypeMappingCache instance;

        internal StereotypeMappingCache()
            : base()
        {
            Norvimex.Settings.SingletonRegistry.RegisterSingleton(this.GetType().Name, this);
            // A failed load logs and throws from the constructor. Instance assigns the field only
            // after construction returns, so no half-loaded map is stored and the next access
            // tries again.
            if (!this.LoadFromCsvString(Norvimex.Properties.Resources.ChildParentMappings, false, true))
            {
                Norvimex.Logging.Logger.LogError("Cannot load Child-Parent Element Stereotype Mappings", false);
                throw new System.Exception();
            }
        }

        public void Cleanup()
        {
            StereotypeMappingCache.instance = null;
        }

        internal static StereotypeMappingCache Instance
        {
            get
            {
                if (StereotypeMappingCache.instance != null)
                    return StereotypeMappingCache.instance;
                return StereotypeMappingCache.instance = new StereotypeMappingCache();
            }
        }

        internal string GetChildKey(string sKey)
        {
            // Returns the text before the first comma, so "A,B" gives "A", and a key with no comma
            // comes back whole.
            return sKey.Split(',')[0];
        }
    }
}
