/*
 * Console entry point that writes the default registry options and then writes every resource of
 * an embedded resource class as an XML file into the EA configuration folder. A first argument of
 * "/?" prints usage instead and changes nothing.
 */
namespace EaOptimizer
{
    using System;
    using System.Linq;
    using System.Resources;
    using System.Globalization;
    using Norvimex;
    using EaConfiguration;

    class Program
    {
        private static void Main(string[] args)
        {
            if (args.Count() > 0 && args[0] == "/?")
            {
                PrintUsage();
                return;
            }

            EaRegistrySettings.ApplyDefaultSettings();

            // With createIfNotExists and tryParents both true, a culture without its own resources
            // falls back to the neutral set; each value is cast to string, so the resources must
            // be strings.
            foreach (System.Collections.DictionaryEntry entry in new ResourceManager(typeof(Resources_AppDataFiles)).GetResourceSet(CultureInfo.CurrentUICulture, true, true))
            {
                string sKey = entry.Key.ToString();
                // The resource key becomes the file name, so a key named Foo is written as
                // Foo.xml; the success flag is not checked.
                EaFileDeployer.WriteFileToEaFolder((string)entry.Value, sKey + ".xml");
            }
        }

        internal static void PrintUsage()
        {
            Console.WriteLine();
            Console.WriteLine("Usage: OptimizeEaUxForNorvimex [/?]");
            Console.WriteLine();
            Console.WriteLine("  Optimizes Enterprise Architect user experience for Norvimex users.");
            Console.WriteLine("  That includes EA's registry configuration, ribbons and technology sets.");
        }
    }
}
