/*
 * Keeps a process-wide map from name to cleanup object so that every registered singleton can be
 * torn down in one call. Register creates the map lazily and overwrites any earlier entry with the
 * same name. CleanupAll calls each Cleanup and ignores its exceptions, then drops the map, so
 * later registrations start with a new one.
 */
using Utilities;
using System;
using System.Collections.Generic;

namespace Configuration
{
    class SingletonRegistry
    {
        static Dictionary<string, Norvimex.Environment.ISingletonCleanup> singletons;

        internal static void Register(string sName, Norvimex.Environment.ISingletonCleanup singleton)
        {
            if (singletons == null)
            {
                singletons = new Dictionary<string, Norvimex.Environment.ISingletonCleanup>();
            }
            singletons[sName] = singleton;
        }

        internal static void CleanupAll()
        {
            if (singletons != null)
            {
                foreach (KeyValuePair<string, Norvimex.Environment.ISingletonCleanup> el in singletons)
                {
                    Norvimex.Environment.ISingletonCleanup singleton = el.Value;
                    try
                    {
                        singleton.Cleanup();
                    }
                    catch { }
                }
                singletons.Clear();
                singletons = null;
            }
        }
    }
}
