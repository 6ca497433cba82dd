/*
 * Starts, waits for and terminates processes named EA, and opens files and folders through
 * Explorer or their associated programs. RegisterExitHandlers hooks process exit and Ctrl-C to
 * TerminateEaProcesses. That method picks an EA process by comparing its start time with
 * MinimumDate, the shared static reference. The open helpers check existence through FileUtilities
 * first and show a message box when launching fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Windows.Forms;

namespace Utilities
{
    static internal class ProcessControl
    {
        /// <summary>
        /// Despite the name, this value is in milliseconds: it is the Escape polling interval and
        /// the width of the start-time window in TerminateEaProcesses.
        /// </summary>
        const int WAIT_FOR_EA_SECONDS_EXIT = 100; // msec
        const int MDG_TIMEOUT_EA_SECONDS_EXIT = 100; //msec
        /// <summary>
        /// Exit and kill timeout used on normal process exit: 10000 ms, ten seconds.
        /// </summary>
        const int PRJ_TIMEOUT_EA_SECONDS_EXIT = 10000; //msec


        /// <summary>
        /// Index 0 of the command-line arguments is the running executable's path.
        /// </summary>
        internal static string CommandLinePath => Environment.GetCommandLineArgs()[0]; // The complete path, name and extension of the executable file that is running. This is command line arg 0

        /// <summary>
        /// %ProgramFiles(x86)% is expanded from the current environment each time the property is
        /// read.
        /// </summary>
        internal static string EaExecutablePath => Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%\\Sparx Systems\\EA\\EA.EXE");

        /// <summary>
        /// TerminateEaProcesses acts only on an EA process that started at or within 100 ms after
        /// this value. While it stays at DateTime.MinValue, any real start time lies far outside
        /// that window.
        /// </summary>
        internal static DateTime MinimumDate = DateTime.MinValue;

        internal static bool StartEa()
        {
            string sEaExePathName = EaExecutablePath;
            if (FileUtilities.CheckFileExists(sEaExePathName))
            {
                try
                {
                    // Started with the "-Embedding" argument; the method returns as soon as the
                    // process is launched, without waiting for it.
                    Process.Start(sEaExePathName, "-Embedding");
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not start process: " + sEaExePathName, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }


        // Subscribe the GC.Collect when the AppDomain terminates in order to remove the whole reference tree to the EA instance 
        internal static void RegisterExitHandlers()
        {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            // Ctrl-C runs OnCancelKeyPress, which terminates with a zero timeout instead of the
            // ten-second one used on exit.
            Console.CancelKeyPress += OnCancelKeyPress;
        }

        internal static void OnProcessExit(Object sender, EventArgs e)
        {
            GC.Collect();
            // Finalizers are drained after the collection, so pending releases finish before the
            // process search and wait begin.
            GC.WaitForPendingFinalizers();
            TerminateEaProcesses(PRJ_TIMEOUT_EA_SECONDS_EXIT);
        }


        internal static bool WaitUnlessEscape(int nbSeconds, string sWaitMessage = null)
        {
            // Zero returns false at once without printing the message; a negative value prints it
            // and then skips the loop.
            if (nbSeconds == 0)
                return false;

            if (!string.IsNullOrEmpty(sWaitMessage))
                Console.WriteLine(sWaitMessage);

            DateTime start = DateTime.Now;
            DateTime requestedTime = start.AddSeconds(nbSeconds);

            // Polls every 100 ms, so a 3-second wait checks the keyboard about 30 times. Keys
            // other than Escape are consumed and ignored.
            while (DateTime.Now < requestedTime)
            {
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo key = Console.ReadKey(true);
                    if (key.Key == ConsoleKey.Escape)
                    {
                        return true;
                    }
                }
                System.Threading.Thread.Sleep(WAIT_FOR_EA_SECONDS_EXIT);
            }

            return false;
        }

        internal static void OnCancelKeyPress(object sender, ConsoleCancelEventArgs e)
        {
            Console.WriteLine("CTRL-C pressed");
            // A zero timeout makes WaitForExit return at once, and a still-running match is killed
            // without waiting. e.Cancel stays false, so the Ctrl-C still ends the program after
            // this handler.
            TerminateEaProcesses(0);
        }

        internal static void TerminateEaProcesses(int iTimeoutMilliseconds)
        {
            // Detect the process by its start time
            Process[] processes = Process.GetProcessesByName("EA");
            foreach (Process process in processes)
            {
                try
                {
                    TimeSpan ts = process.StartTime - MinimumDate;
                    // Matches only a start time from 0 up to just under 100 ms after MinimumDate.
                    // The first match is handled and the loop stops, so at most one process is
                    // terminated.
                    if (ts >= TimeSpan.Zero && ts < TimeSpan.FromMilliseconds(WAIT_FOR_EA_SECONDS_EXIT))
                    {
                        // The process first gets the full timeout to exit by itself, and is killed
                        // only if it is still running afterwards.
                        if (!process.WaitForExit(iTimeoutMilliseconds))
                            KillProcessWithTimeout(process, iTimeoutMilliseconds);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Errors such as denied access to StartTime are logged per process, and the
                    // loop moves on to the next one.
                    Console.WriteLine("Error terminating process: " + ex.Message);
                }
            }
        }


        internal static bool KillProcessWithTimeout(Process process, int iTimeoutMilliseconds)
        {
            try
            {
                Console.WriteLine("Terminating process: " + process.ProcessName);
                process.Kill();
                // Returns true only if the process is seen to exit within the timeout after Kill;
                // with a zero timeout this check happens immediately.
                if (process.WaitForExit(iTimeoutMilliseconds))
                {
                    Console.WriteLine("Process terminated: " + process.ProcessName);
                    return true;
                }
                else
                {
                    Console.WriteLine("Failed to terminate process within the " + iTimeoutMilliseconds + " millisecond(s) timeout: " + process.ProcessName);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Kills only the direct children found by GetChildProcesses, not the given process nor
        /// grandchildren. An exception from Kill propagates; otherwise the result is true.
        /// </summary>
        internal static bool KillProcessTree(Process process)
        {
            List<Process> childs = GetChildProcesses(process.Id);
            foreach (Process child in childs)
                child.Kill();

            return true;
        }


        internal static List<Process> GetChildProcesses(int parentId)
        {
            List<Process> processes = new List<Process>();
            // Queries WMI's Win32_Process class for processes whose ParentProcessId equals
            // parentId.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE ParentProcessId=" + parentId);
            foreach (ManagementObject obj in searcher.Get())
            {
                int childId = Convert.ToInt32(obj["ProcessId"]);
                try
                {
                    // A child can exit between the query and this lookup; GetProcessById then
                    // throws, and that child is skipped.
                    Process childProcess = Process.GetProcessById(childId);
                    processes.Add(childProcess);
                }
                catch
                {
                    // Ignore processes that may have already terminated or don't exist.
                }
            }
            return processes;
        }


        internal static bool OpenFolderInExplorer(string sFolderPath)
        {
            // CheckDirectoryExists logs and blocks a missing or empty path before Explorer is
            // started.
            if (FileUtilities.CheckDirectoryExists(sFolderPath))
            {
                try
                {
                    Process.Start("explorer.exe", sFolderPath);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open folder: " + sFolderPath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static bool RevealInExplorer(string sFolderPath)
        {
            if (FileUtilities.CheckDirectoryExists(sFolderPath))
            {
                try
                {
                    // "/select," makes Explorer open the parent folder with the item selected. The
                    // directory check means only existing folders get this far.
                    Process.Start("explorer.exe", "/select," + sFolderPath);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open folder: " + sFolderPath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static bool OpenFile(string sFilePath)
        {
            if (FileUtilities.CheckFileExists(sFilePath))
            {
                try
                {
                    // Passing only the file path launches it with the program associated with its
                    // type.
                    Process.Start(sFilePath);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open file: " + sFilePath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static bool OpenFileWithProgram(string sFilePath, string sProgramPath)
        {
            if (FileUtilities.CheckFileExists(sFilePath) && FileUtilities.CheckFileExists(sProgramPath))
            {
                try
                {
                    // The file path is wrapped in quotes, so a path with spaces reaches the
                    // program as one argument.
                    Process.Start(sProgramPath, "\"" + sFilePath + "\"");
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open file: " + sFilePath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changes only the current process's environment, which processes started from it
        /// afterwards inherit.
        /// </summary>
        internal static void SetProcessEnvironmentVariable(string name, string value) => Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.Process);

        internal static string ExpandEnvironmentPath(string s)
        {
            // Null or empty input is returned unchanged instead of being passed to
            // ExpandEnvironmentVariables.
            if (!(string.IsNullOrEmpty(s)))
                return Environment.ExpandEnvironmentVariables(s);

            return s;
        }

    }
}
