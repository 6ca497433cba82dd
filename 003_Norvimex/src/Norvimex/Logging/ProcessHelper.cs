using System;
using System.Diagnostics;
using System.Threading;

namespace Norvimex.Logging
{
    /**
    <summary>
    This class shares utilities that aim at simplifying process control manipulation.
    </summary>
    */
    static class ProcessHelper
    {
        /// <summary>
        /// Console key polling interval while waiting for Escape.
        /// </summary>
        private const int PollIntervalMilliseconds = 100;
        /// <summary>
        /// Only an EA process started within this window after the baseline time counts as the one
        /// launched by this program.
        /// </summary>
        private const int EaStartToleranceMilliseconds = 100;
        /// <summary>
        /// On process exit EA gets up to 10 seconds to close by itself before being killed.
        /// </summary>
        private const int ExitWaitMilliseconds = 10000;

        /**
        <summary>
        Gets program full path of executing .NET program.
        */
        internal static string ExecutablePath
        {
            get
            {
                // Element 0 of the command-line arguments is the program path.
                string sExecutingFilePath = System.Environment.GetCommandLineArgs()[0];
                return sExecutingFilePath;
            }
        }

        /**
        <summary>
        Gets the path to the Sparx Enterprise Architect standalone executable, i.e. EA.EXE.
        */
        internal static string EaExecutablePath
        {
            get
            {
                // Only the 32-bit Program Files location is tried.
                return System.Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%\\Sparx Systems\\EA\\EA.EXE");
            }
        }

        /**
         <summary>
         Starts EA.exe as a COM server as per http://www.sparxsystems.com/enterprise_architect_user_guide/12.1/automation_and_scripting/starting_ea_from_code.html .
         */
        internal static bool StartEnterpriseArchitect()
        {
            System.Diagnostics.Process process;
            string sPotentialEAPath = EaExecutablePath;

            /*
            Attempt EA launch.
            */
            if (FileHelper.ValidateFileExists(sPotentialEAPath))
            {
                try
                {
                    // The -Embedding argument starts EA as a COM server without its user
                    // interface.
                    process = System.Diagnostics.Process.Start(sPotentialEAPath, "-Embedding");
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not start process: " + sPotentialEAPath, "Error");

                    return false;
                }

                return true;
            }

            return false;
        }

        internal static void RegisterShutdownHandlers()
        {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            Console.CancelKeyPress += new ConsoleCancelEventHandler(OnCancelKeyPress);
        }

        internal static void OnProcessExit(object sender, EventArgs e)
        {
            // Collecting and finalising first releases COM references, giving EA a chance to exit
            // on its own before the wait.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            TerminateEaProcesses(ExitWaitMilliseconds);
        }

        /**
        <summary>
        Waits for the specified period, returning true if the user pressed Escape meanwhile.
        </summary>
        <param name="nbSeconds">
        The number of seconds to wait. Zero means no wait at all.
        </param>
        <param name="sWaitMessage">
        The message to pass to the application user, signaling the upcoming wait period must start.
        </param>
        */
        internal static bool WaitForEscape(int nbSeconds, string sWaitMessage = null)
        {
            if (nbSeconds == 0)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(sWaitMessage))
            {
                Console.WriteLine(sWaitMessage);
            }

            // The deadline is fixed at entry; the loop checks the clock every 100 ms, so the wait
            // can overrun by about one interval.
            for (DateTime end = DateTime.Now.AddSeconds(nbSeconds),
                 current = DateTime.Now; current < end; current = DateTime.Now)
            {
                if (Console.KeyAvailable)
                {
                    // Keys other than Escape are consumed and ignored.
                    if (Console.ReadKey(true).Key == ConsoleKey.Escape)
                    {
                        return true;
                    }
                }
                Thread.Sleep(PollIntervalMilliseconds);
            }

            return false;
        }

        /**
        <summary>
        Handles CTRL-C by terminating the EA process without waiting.
        </summary>
        */
        internal static void OnCancelKeyPress(object sender, ConsoleCancelEventArgs e)
        {
            System.Console.WriteLine("CTRL-C pressed");
            // A zero timeout means EA is killed at once if it has not already exited.
            TerminateEaProcesses(0);
        }

        /**
         <summary>
         Makes sure the EA process started right after this process's baseline time gets terminated.
         </summary>
         */
        internal static void TerminateEaProcesses(int iTimeoutMilliseconds)
        {
            foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName("EA"))
            {
                try
                {
                    // StartTime can throw for processes of other users; the catch logs and moves
                    // on to the next one.
                    TimeSpan diff = process.StartTime - ProcessBaselineTime;
                    if (diff >= TimeSpan.Zero && diff < TimeSpan.FromMilliseconds(EaStartToleranceMilliseconds))
                    {
                        if (!process.WaitForExit(iTimeoutMilliseconds))
                        {
                            KillProcess(process, iTimeoutMilliseconds);
                        }

                        // At most one EA process is handled: the first one that matches the start
                        // window.
                        break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error terminating process: "+e.Message);
                }
            }
        }

        /**
        <summary>
        Kills the specified process and waits for its termination.
        </summary>
        <param name="process">
        Process being terminated.
        </param>
        <param name="iTimeoutMilliseconds">
        Time to allow for the process to exit once killed.
        </param>
        */
        internal static bool KillProcess(Process process, int iTimeoutMilliseconds)
        {
            try
            {
                Console.WriteLine("Terminating process: " + process.ProcessName);
                // Kill is asynchronous, so the wait below confirms the exit.
                process.Kill();

                // Wait for the process to exit with a timeout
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

        /**
        <summary>
        Ties up loose ends with eventual processes the passed process would have triggered, by killing its child processes.
        </summary>
        */
        internal static bool KillProcessTree(Process process)
        {
            // Only direct children are killed, not grandchildren; the process itself is left
            // running.
            foreach (var processes in GetChildProcesses(process.Id))
            {
                processes.Kill();
            }

            return true;
        }

        /**
        <summary>
        Gets the child processes of the specified process.
        </summary>
        <param name="parentId">
        Identifier of the parent process.
        </param>
        */
        internal static System.Collections.Generic.List<Process> GetChildProcesses(int parentId)
        {
            System.Collections.Generic.List<Process> oProcessIDs = new System.Collections.Generic.List<Process>();

            // WMI is used because Process exposes no parent identifier.
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE ParentProcessId=" + parentId);

            foreach (System.Management.ManagementObject managementObject in searcher.Get())
            {
                int id = Convert.ToInt32(managementObject["ProcessId"]);

                try
                {
                    // A child that exits between the query and this call throws and is skipped.
                    Process process = Process.GetProcessById(id);
                    oProcessIDs.Add(process);
                }
                catch (Exception) { }
            }

            return oProcessIDs;
        }

        /**
        <summary>
        Opens the specified folder in Explorer.
        </summary>
        <param name="sFolderPath">
        Path to the folder being opened.
        </param>
        */
        internal static bool OpenFolder(string sFolderPath)
        {
            if (FileHelper.ValidateDirectoryExists(sFolderPath))
            {
                try
                {
                    System.Diagnostics.Process.Start("explorer.exe", sFolderPath);
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open folder: " + sFolderPath, "Error");

                    return false;
                }
                return true;
            }
            return false;
        }

        /**
        <summary>
        Opens Explorer with the specified path selected.
        </summary>
        <param name="sFolderPath">
        Path to select.
        </param>
        */
        internal static bool SelectFileInFolder(string sFolderPath)
        {
            if (FileHelper.ValidateDirectoryExists(sFolderPath))
            {
                try
                {
                    // "/select," makes Explorer open the parent folder with the given item
                    // highlighted; the path must still be an existing directory.
                    System.Diagnostics.Process.Start("explorer.exe", "/select," + sFolderPath);
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open folder: " + sFolderPath, "Error");

                    return false;
                }
                return true;
            }
            return false;
        }

        /**
        <summary>
        Opens the specified file with its associated program.
        </summary>
        <param name="sFilePath">
        Path to the file to launch.
        </param>
        */
        internal static bool OpenFile(string sFilePath)
        {
            if (FileHelper.ValidateFileExists(sFilePath))
            {
                try
                {
                    // Opening through the shell uses the file's associated program.
                    System.Diagnostics.Process.Start(sFilePath);
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open file: " + sFilePath, "Error");

                    return false;
                }
                return true;
            }
            return false;
        }

        /**
        <summary>
        Opens the specified file with the specified program.
        </summary>
        <param name="sFilePath">
        Path to the file to launch.
        </param>
        <param name="sProgramPath">
        Path to the program to launch the file with.
        </param>
        */
        internal static bool OpenFileWithProgram(string sFilePath, string sProgramPath)
        {
            if (FileHelper.ValidateFileExists(sFilePath) && FileHelper.ValidateFileExists(sProgramPath))
            {
                try
                {
                    System.Diagnostics.Process.Start(sProgramPath, "\"" + sFilePath + "\"");
                }
                catch (System.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Could not open file: " + sFilePath, "Error");

                    return false;
                }
                return true;
            }

            return false;
        }

        /**
        <summary>
        Sets an environment variable for the current process.
        </summary>
        */
        internal static void SetProcessEnvironmentVariable(string name, string value)
        {
            System.Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.Process);
        }

        /**
        <summary>
        Replaces any environment variable by its value.
        Turns, for example, "A %windir% B" into "A C:\Windows B".
        </summary>
        */
        internal static string ExpandEnvironment(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // Unknown variables are left as written, for example "%nope%" stays unchanged.
                return System.Environment.ExpandEnvironmentVariables(s);
            }

            return s;
        }

        /**
        <summary>
        Start time reference used later to detect if EA.exe should be terminated.
        */
        internal static DateTime ProcessBaselineTime = DateTime.MinValue;
    }
}
