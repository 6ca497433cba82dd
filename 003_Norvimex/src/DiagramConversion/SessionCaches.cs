/*
 * Keeps package, element and diagram lookup maps for a session in a lazily created static
 * instance. ResetCurrent swaps in a new instance with empty maps. ClearAll empties the maps of the
 * current instance, so holders of existing references also see them cleared.
 */
using EA;


namespace DiagramConversion
{
    class SessionCaches
    {
	    static SessionCaches currentInstance;

        internal static SessionCaches Current
        {
            get
            {
	            if (currentInstance != null)
	            {
		            return currentInstance;
	            }
	            else
	            {
		            return (currentInstance = new SessionCaches());
	            }
            }
        }

        internal static SessionCaches ResetCurrent()
        {
            return (currentInstance = new SessionCaches());
        }

        internal void ClearAll()
        {
            PackageCache.Clear();
            ElementCache.Clear();
            DiagramCache.Clear();
        }

        internal CsvMapping.IntValueMap PackageCache = new CsvMapping.IntValueMap();

        internal CsvMapping.IntValueMap ElementCache = new CsvMapping.IntValueMap();

        internal CsvMapping.IntValueMap DiagramCache = new CsvMapping.IntValueMap();
    }
}
