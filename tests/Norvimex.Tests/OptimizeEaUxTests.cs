using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace Norvimex.Tests
{
    public class OptimizeEaUxTests
    {
        /// <summary>
        /// The tool assembly is loaded by name. Its Program.Main is non-public and static, hence
        /// the binding flags.
        /// </summary>
        private static readonly Assembly Tool = Assembly.Load("OptimizeEaUxForNorvimex");

        private static string RunMain(params string[] args)
        {
            var output = new StringWriter();
            TextWriter previous = Console.Out;
            // Console output is captured, and the previous writer is restored even when Main
            // throws.
            Console.SetOut(output);
            try
            {
                Tool.GetType("EaOptimizer.Program")
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { args });
            }
            finally { Console.SetOut(previous); }
            return output.ToString();
        }

        [Fact]
        public void NoArgumentWritesRegistryOptionsAndUserFolderFiles()
        {
            string appData = Path.Combine(Path.GetTempPath(), "norvimex-appdata-" + Guid.NewGuid().ToString("N"));
            // APPDATA points at a fresh folder that does not exist yet. Written files can then be
            // found there, and the help run can be shown to write nothing.
            System.Environment.SetEnvironmentVariable("APPDATA", appData);

            RunMain();

            // The value is read back from the current user's registry hive.
            Assert.Equal("Norvimex", Registry.GetValue(@"HKEY_CURRENT_USER\Software\Sparx Systems\EA64\EA\OPTIONS", "CURRENT_PERSPECTIVE", null));
            string ribbon = Directory.GetFiles(appData, "UserRibbon.xml", SearchOption.AllDirectories)[0];
            Assert.StartsWith("<?xml", File.ReadAllText(ribbon));
        }

        [Fact]
        public void HelpSwitchPrintsUsageOnly()
        {
            string appData = Path.Combine(Path.GetTempPath(), "norvimex-appdata-" + Guid.NewGuid().ToString("N"));
            System.Environment.SetEnvironmentVariable("APPDATA", appData);

            Assert.Contains("Usage: OptimizeEaUxForNorvimex", RunMain("/?"));
            // The folder must still not exist, because the help run writes nothing.
            Assert.False(Directory.Exists(appData));
        }
    }
}
