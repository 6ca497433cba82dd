/*
 * Windows process helpers: starting EA and ending it again, handling console exit and Ctrl-C,
 * waiting on the keyboard, finding child processes through WMI, and opening files or folders with
 * the shell. EaStartTime is state shared between whoever sets it and TerminateEaProcesses, which
 * ends only an EA process started just after that time. RegisterExitHandlers must be called for
 * the exit and Ctrl-C cleanup to run. Most launch helpers first validate the path through
 * FileHelper, then report a start failure in a message box and return false.
 */
namespace Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Management;       // System.Management.dll - explicitly added to the project references
    using System.Windows.Forms;


    internal static class ProcessHelper   // Windows system related
    {
        // Command line parameters, command line object

        internal static String ExecutablePath { get { return Environment.GetCommandLineArgs()[0]; } }


        // Executables

        internal static String EaExecutablePath { get { return Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%\\Sparx Systems\\EA\\EA.EXE"); } }

        /// <summary>
        /// The executable's existence is checked (and logged) before starting it with the
        /// "-Embedding" argument; a start failure shows a modal message box even in a console run.
        /// </summary>
        internal static bool StartEa()
        {
            string sProcessPath = EaExecutablePath;
            if (FileHelper.ValidateFileExists(sProcessPath))
            {
                try
                {
                    Process.Start(sProcessPath, "-Embedding");
                }
                catch (Exception)
                {
                    MessageBox.Show("Could not start process: " + sProcessPath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static DateTime EaStartTime = DateTime.MinValue;

        
        private const int PollIntervalMilliseconds = 100;
        private const int DefaultDelayMilliseconds = 100;
        private const int ExitTimeoutMilliseconds = 10000;
         

        // Handle application exit

        internal static void RegisterExitHandlers()
        {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            Console.CancelKeyPress += new ConsoleCancelEventHandler(OnCancelKeyPress);
        }

        /// <summary>
        /// Forcing a collection and waiting for finalizers runs pending finalizers before the EA
        /// process is given up to 10 seconds to exit.
        /// </summary>
        internal static void OnProcessExit(object sender, EventArgs e)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            TerminateEaProcesses(ExitTimeoutMilliseconds);
        }

        /// <summary>
        /// Polls the keyboard every 100 ms, so 5 seconds means about 50 checks. Keys other than
        /// Escape are read and discarded, and zero or negative seconds returns false at once.
        /// </summary>
        internal static bool WaitForKeyOrTimeout(int nbSeconds, string sWaitMessage = null) // true when Escape is pressed; false on timeout
        {
            if (nbSeconds == 0) return false;
            if (!String.IsNullOrEmpty(sWaitMessage)) Console.WriteLine(sWaitMessage);
            for (DateTime dtStart = DateTime.Now.AddSeconds(nbSeconds),
                    dtEnd = DateTime.Now; dtEnd < dtStart; dtEnd = DateTime.Now)
            {
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo k = Console.ReadKey(true);
                    if (k.Key == ConsoleKey.Escape) return true;
                }
                System.Threading.Thread.Sleep(PollIntervalMilliseconds);
            }
            return false;
        }

        internal static void OnCancelKeyPress(object sender, ConsoleCancelEventArgs e)
        {
            Console.WriteLine("CTRL-C pressed");
            // A zero timeout means an EA process that is still running is killed at once; the
            // handler does not cancel the Ctrl-C, so the process still ends afterwards.
            TerminateEaProcesses(0);
        }

        internal static void TerminateEaProcesses(int iTimeoutMilliseconds)
        {
            Process[] processesByName = Process.GetProcessesByName("EA");
            foreach (Process process in processesByName)
            {
                try
                {
                    // A process matches only if it started in the 100 ms window from EaStartTime:
                    // 50 ms after matches, while 150 ms after or any time before does not.
                    if ((process.StartTime - EaStartTime) >= TimeSpan.Zero && (process.StartTime - EaStartTime) < TimeSpan.FromMilliseconds(PollIntervalMilliseconds))
                    {
                        if (!process.WaitForExit(iTimeoutMilliseconds)) TerminateProcess(process, iTimeoutMilliseconds);
                        // The loop stops after the first match, so at most one process is waited
                        // on or killed.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // StartTime can throw for a process that has exited or cannot be accessed; the
                    // error is printed and the remaining processes are still checked.
                    Console.WriteLine("Error terminating process: " + ex.Message);
                }
            }
        }

        internal static bool TerminateProcess(Process process, int iTimeoutMilliseconds)
        {
            try
            {
                Console.WriteLine("Terminating process: " + process.ProcessName);
                process.Kill();
                bool haveExited = process.WaitForExit(iTimeoutMilliseconds);
                if (haveExited)
                {
                    Console.WriteLine("Process terminated: " + process.ProcessName);
                    return true;
                }
                else
                    Console.WriteLine("Failed to terminate process within the " + iTimeoutMilliseconds + " millisecond(s) timeout: " + process.ProcessName);
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Kills only the direct children found by GetChildProcesses, not the process itself or
        /// deeper descendants; an exception from Kill propagates to the caller.
        /// </summary>
        internal static bool TerminateProcessTree(Process process)
        {
            foreach (var childProcess in GetChildProcesses(process.Id))
            {
                childProcess.Kill();
            }
            return true;
        }

        internal static List<Process> GetChildProcesses(int parentId)
        {
            var result = new List<Process>();
            // The WMI query selects processes whose ParentProcessId equals parentId; ids whose
            // process has exited before GetProcessById are skipped.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE ParentProcessId=" + parentId);
            foreach (ManagementObject process in searcher.Get())
            {
                int id = Convert.ToInt32(process["ProcessId"]);
                try
                {
                    var childProcess = Process.GetProcessById(id);
                    result.Add(childProcess);
                }
                catch { }
            }
            return result;
        }


        internal static bool OpenFolder(string sFolderPath) // opens an existing folder in Windows Explorer
        {
            if (FileHelper.ValidateDirectoryExists(sFolderPath))
            {
                try
                {
                    Process.Start("explorer.exe", sFolderPath);
                }
                catch (Exception)
                {
                    MessageBox.Show("Could not open folder: " + sFolderPath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The "/select," switch makes Explorer open the parent folder with the item highlighted;
        /// the argument is checked as a directory, not a file.
        /// </summary>
        internal static bool SelectFileInFolder(string sFolderPath) // opens and selects an existing folder in Windows Explorer
        {
            if (FileHelper.ValidateDirectoryExists(sFolderPath))
            {
                try
                {
                    Process.Start("explorer.exe", "/select," + sFolderPath);
                }
                catch (Exception)
                {
                    MessageBox.Show("Could not open folder: " + sFolderPath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static bool OpenFile(string sFilePath) // opens an existing file using the file's default program
        {                                      //  or Windows Explorer if no program is associated to the file extension
            if (FileHelper.ValidateFileExists(sFilePath))
            {
                try
                {
                    // Starting a document path relies on the shell's file association to choose
                    // the program.
                    Process.Start(sFilePath);
                }
                catch (Exception)
                {
                    MessageBox.Show("Could not open file: " + sFilePath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static bool OpenFileWithProgram(string sFilePath, string sProgramPath) // opens an existing file using a program - 'sFilePath' overrides program arguments
        {
            if (FileHelper.ValidateFileExists(sFilePath) && FileHelper.ValidateFileExists(sProgramPath))
            {
                try
                {
                    // sFilePath is passed quoted, so a path containing spaces reaches the
                    // program as a single argument.
                    Process.Start(sProgramPath, "\"" + sFilePath + "\"");
                }
                catch (Exception)
                {
                    MessageBox.Show("Could not open file: " + sFilePath, "Error");
                    return false;
                }
                return true;
            }
            return false;
        }

        internal static void SetProcessEnvironmentVariable(string name, string value)
        {
            // The change is visible only to this process and to processes it starts afterwards.
            Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.Process);
        }

        internal static string ExpandEnvironmentVariables(string s)
        {
            // Null or empty input is returned as is, because the framework method throws on null;
            // unknown variables are left unexpanded.
            return String.IsNullOrEmpty(s) ? s : Environment.ExpandEnvironmentVariables(s);
        }
    }
}
