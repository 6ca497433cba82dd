/*
 * Gets the running EA.App through Marshal.GetActiveObject, and kills processes named "EA", either
 * all of them or those filtered by start time. The time comparisons are strict, so a process
 * started exactly at the given time survives both filters.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DiagramConversion
{
	internal static class EaProcessHelper
	{
		internal static EA.App GetActiveEaApp()
		{
			return Marshal.GetActiveObject("EA.App") as EA.App;
		}

		internal static void KillEaProcesses()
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
				bool flag = process.StartTime > dateTime;
				if (flag)
				{
					process.Kill();
				}
			}
		}

		internal static void KillEaProcessesStartedBefore(DateTime dateTime)
		{
			foreach (Process process in Process.GetProcessesByName("EA"))
			{
				bool flag = process.StartTime < dateTime;
				if (flag)
				{
					process.Kill();
				}
			}
		}
	}
}
