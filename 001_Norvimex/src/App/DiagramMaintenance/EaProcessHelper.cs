/*
 * Gets the running EA.App automation object through COM, and ends processes named EA: either all
 * of them, or only those that started strictly after or strictly before a given moment. Each kill
 * helper enumerates the processes by name, optionally tests the start time, then calls Kill.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace App.DiagramMaintenance
{
    static class EaProcessHelper
    {
        internal static EA.App GetActiveEaApp()
        {
            // The `as` cast yields null when the registered active object is not an EA.App.
            return Marshal.GetActiveObject("EA.App") as EA.App;
        }

        internal static void KillAllEaProcesses()
        {
            foreach (var process in Process.GetProcessesByName("EA"))
            {
                process.Kill();
            }
        }

        internal static void KillEaProcessesStartedAfter(DateTime dateTime)
        {
            foreach (var process in Process.GetProcessesByName("EA"))
            {
                // The comparison is strict, so a process started exactly at dateTime survives both
                // this and the Before variant.
                if (process.StartTime > dateTime)
                {
                    process.Kill();
                }
            }
        }

        internal static void KillEaProcessesStartedBefore(DateTime dateTime)
        {
            foreach (var process in Process.GetProcessesByName("EA"))
            {
                if (process.StartTime < dateTime)
                {
                    process.Kill();
                }
            }
        }
    }
}
