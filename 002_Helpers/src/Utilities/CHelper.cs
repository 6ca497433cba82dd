/*
 * Writes info and error lines to standard output, prefixing errors with "Error: ", and turns the
 * running assembly's code-base URI into a local file path.
 */
using System;

namespace Utilities
{
    internal class ConsoleLog
    {

        internal static void WriteInfo(string sInfo) => Console.WriteLine(sInfo);
        internal static void WriteError(string sError) => Console.WriteLine("Error: " + sError);
    }

    internal class ExecutablePath
    {
        internal static string GetExecutablePath() => new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;  
    }        
}
