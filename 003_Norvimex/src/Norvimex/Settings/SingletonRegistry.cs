/*
 * Keeps named singletons so that their Cleanup methods can be run together. Registering a name
 * again replaces the earlier entry. CleanupSingletons ignores exceptions so that one failure
 * doesn't stop the rest, then drops the dictionary so later registrations start fresh.
 */
using Norvimex.Environment;
using System.Collections.Generic;

namespace Norvimex.Settings
{
	internal class SingletonRegistry
	{
		private static Dictionary<string, ISingletonCleanup> singletons;

		internal static void RegisterSingleton(string sName, ISingletonCleanup singleton)
		{
			if (SingletonRegistry.singletons == null)
			{
				SingletonRegistry.singletons = new Dictionary<string, ISingletonCleanup>();
			}
			SingletonRegistry.singletons[sName] = singleton;
		}

		internal static void CleanupSingletons()
		{
			bool flag = SingletonRegistry.singletons != null;
			if (flag)
			{
				foreach (KeyValuePair<string, ISingletonCleanup> keyValuePair in SingletonRegistry.singletons)
				{
					ISingletonCleanup value = keyValuePair.Value;
					try
					{
						value.Cleanup();
					}
					catch
					{
					}
				}
				SingletonRegistry.singletons.Clear();
				SingletonRegistry.singletons = null;
			}
		}
	}
}
