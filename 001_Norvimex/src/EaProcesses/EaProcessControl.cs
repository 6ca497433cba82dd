/*
 * Gets the running EA.App COM object, or kills processes named EA: every one of them, or only
 * those started after or before a given time. Each kill method reads the process list once and
 * kills the matching processes one at a time.
 */
using System;
using System.Diagnostics;

namespace EaProcesses
{
    internal static class EaProcessControl
    {
        internal static EA.App GetActiveEaApp()
        {
            return System.Runtime.InteropServices.Marshal.GetActiveObject("EA.App") as EA.App;
        }

        internal static void KillAllEaProcesses()
        {
            foreach (Process process in Process.GetProcessesByName("EA"))
            {
                process.Kill();
            }
        }

        internal static void KillEaProcessesStartedAfter(DateTime dateTime)
        {
            foreach (Process process in Process.GetProcessesByName("EA"))
            {
                // The comparison is strict, so a process started exactly at dateTime is spared
                // here and is also spared by KillEaProcessesStartedBefore.
                if (process.StartTime > dateTime)
                {
                    process.Kill();
                }
            }
        }

        internal static void KillEaProcessesStartedBefore(DateTime dateTime)
        {
            foreach (Process process in Process.GetProcessesByName("EA"))
            {
                if (process.StartTime < dateTime)
                {
                    process.Kill();
                }
            }
        }
    }
}
