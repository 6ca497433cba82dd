using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace Norvimex.Commands
{
    /// <summary>
    /// Class to build and process the command pipeline.
    /// Uses the Chain Of Responsibility Design Pattern
    /// </summary>
    internal class CommandPipeline : List<CmdAbstract>, Norvimex.Environment.ISingletonCleanup
    {
        /// <summary>
        /// Commands running in quiet mode
        /// </summary>
        internal HashSet<string> CommmandsRunningInQuietMode = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "Set", "ExitOnError" };

        /// <summary>
        /// Commands not using the repository
        /// </summary>
        internal HashSet<string> CommmandsNotUsingRepository = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "ScheduleCommand", "Set", "ExitOnError" };

        /// <summary>
        /// Commands requiring SQL Server
        /// </summary>
        internal HashSet<string> CommmandsRequiringSqlServer = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "AutoConnectorsDelete", "AutoConnectorsGenerate", "GenerateDiagrams", "GenerateDoc", "GenerateHTML", "GenerateImplicitData", "ImportConnections", "ImportTabularReport" };

        // Commands requiring a language loaded in the repository
        // (to avoid EA error "NForeign class must be defined for this language environment")
        // ExportConnectors not included - Tested successful
        internal HashSet<string> CommmandsRequiringLanguageLoaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "AutoConnectorsGenerate", "GenerateDoc", "GenerateHTML", "GenerateImplicitData", "ImportConnections", "ImportTabularReport", "ChangeConnectorType", "ChangeDiagramType", "ChangeDiagramTypesDefinedInCsv", "ChangeElementType", "CmdSynchronizeStereotype", "SynchronizeStereotypesExtended", "TemplateMetamodelFromActiveMetamodel" };

        #region Scripting Members

        // Extended backup & restore members (To run batch scripts)
        internal string sNorvimexScriptFileAsArg = "";
        /// <summary>
        /// Full path of the script after validation. It stays empty when the first argument is
        /// missing.
        /// </summary>
        internal string sNorvimexScriptFilePath = "";
        internal string sNorvimexScriptFileName = "";

        /// <summary>
        /// Every script command that uses the repository gets this path inserted as its second
        /// argument.
        /// </summary>
        internal string singleSourceRepoPathNameForNorvimexScripMode = "";
        /// <summary>
        /// -1 means run once. Any parsed value is at least 1, so 0 on the command line becomes a 1
        /// second wait.
        /// </summary>
        internal int iSecondsBeforeRestart = -1;
        /// <summary>
        /// -1 means no deadline. 0 stops the loop after the first pass that ends with a wait
        /// pending.
        /// </summary>
        internal int iMaxMinutesRestartAfterFirstRun = -1;

        #endregion

        #region Constructors and cleanup

        /// <summary>
        /// Internal constructor
        /// </summary>
        internal CommandPipeline()
        {
            // Register object as Singleton
            Settings.SingletonRegistry.RegisterSingleton(this.GetType().Name, this);

            // Register the process shutdown handlers
            Logging.ProcessHelper.RegisterShutdownHandlers();
        }

        /// <summary>
        /// Required by interface ISingletonCleanup
        /// </summary>
        public void Cleanup()
        {
            // Drops only the static reference. The next Instance access builds and registers a
            // fresh pipeline.
            _instance = null;
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Singleton instance
        /// </summary>
        protected static CommandPipeline _instance = null;

        /// <summary>
        ///  Indicates whether a Norvimex script is running
        /// </summary>
        internal static bool NorvimexScriptIsRunning
        {
            // The script-running flag shares its storage with the repository manager's offline
            // mode, so setting one sets the other.
            get { return DiagramConversion.RepositoryManager.IsOfflineMode; }
            set { DiagramConversion.RepositoryManager.IsOfflineMode = value; }

        }
        
        /// <summary>
        /// Singleton instance
        /// </summary>
        internal static CommandPipeline Instance
        {
            get
            {
                // Lazily created on first access. The constructor registers the new object with
                // the singleton registry.
                return _instance ?? (_instance = new CommandPipeline());
            }
        }

        #endregion

        internal static bool IsNorvimexScriptMode = false;

        /// <summary>
        /// Norvimex script run as batch : Load the call params, and prepare the scripting members
        /// CL Args supplied are :
        /// [0] The Norvimex script file name (.lpsc) that will be run
        /// [1] The Repository path name
        /// Optional
        /// [2] Restart the script every 'SecondsBeforeRestart'
        /// [3] If specified, exit after '[MaxMinutesRestartAfterFirstRun]' after the 1st execution
        /// </summary>
        /// <param name="Args"></param>
        private bool LoadNorvimexScriptCallArguments(string[] Args)
        {
            // Set before validation, so Execute opens the repository even if a later argument
            // check fails.
            IsNorvimexScriptMode = true;
            bool bCommandLineIsValid = false;

            // .lpsc file
            if (Args.Count() > 0)
            {
                sNorvimexScriptFileAsArg = Args[0];
                sNorvimexScriptFilePath = Logging.FileHelper.ValidateOutputPath(
                    sNorvimexScriptFileAsArg,
                    true);

                if (string.IsNullOrEmpty(sNorvimexScriptFilePath))
                {
                    ShowScriptCommandUsage();
                    return false;
                }

                sNorvimexScriptFileName = Path.GetFileName(sNorvimexScriptFilePath);
            }

            // Repo path
            if (Args.Count() > 1)
            {
                singleSourceRepoPathNameForNorvimexScripMode = Args[1];
            }

            if (Args.Count() > 2)
            {
                // Wait 'iSecondsBeforeRestart' between each script execution, possible infinite loop.
                UInt32 uintSecondsBeforeRestart;
                // TryParse on UInt32 rejects negative and non-numeric text. Values above
                // int.MaxValue wrap negative in the cast below.
                if (!UInt32.TryParse(Args[2], out uintSecondsBeforeRestart))
                {
                    Logging.Logger.LogError("Argument SecondsBeforeRestart must be a positive integer", false);
                    ShowScriptCommandUsage();
                    return false;
                }
                iSecondsBeforeRestart = (int)uintSecondsBeforeRestart;
                if (iSecondsBeforeRestart < 1)
                {
                    iSecondsBeforeRestart = 1;
                }
            }

            if (Args.Count() > 3)
            {
                // Option to break iterations after 'MaxMinutesRestartAfterFirstRun'
                UInt32 uintMaxMinutesRestartAfterFirstRun;
                if (!UInt32.TryParse(Args[3], out uintMaxMinutesRestartAfterFirstRun))
                {
                    Logging.Logger.LogError("Argument MaxMinutesRestartAfterFirstRun must be a positive integer", false);
                    ShowScriptCommandUsage();
                    return false;
                }
                // No lower clamp here. 0 means the deadline equals the start time.
                iMaxMinutesRestartAfterFirstRun = (int)uintMaxMinutesRestartAfterFirstRun;               
            }

            bCommandLineIsValid = true;
            return bCommandLineIsValid;
        }

        /// <summary>
        /// Repository argument needs to be inserted in the .lpsc commands as repository argument is optional on the .scr command line
        /// </summary>
        /// <param name="cmdArgs"></param>
        private string[] InsertRepositoryArgumentIntoCommandLine(string[] cmdArgs)
        {
            // Example: "GenerateDoc X" becomes "GenerateDoc {repo} X". "Set A=1" is left unchanged
            // because Set is in CommmandsNotUsingRepository.
            List<string> args = new List<string>();
            for (int i = 0; i < cmdArgs.Length; i++)
            {
                args.Add(cmdArgs[i]);
                // 1st arg is the command
                if (i == 0 && !CommmandsNotUsingRepository.Contains(cmdArgs[0]))
                {
                    args.Add(singleSourceRepoPathNameForNorvimexScripMode);
                }
            }
            return args.ToArray();
        }

        /// <summary>
        /// Load the commands from the supplied script file into the object itself
        /// </summary>
        private bool LoadCommandsFromFile(string sFilePath)
        {
            try
            {
                if (!File.Exists(sFilePath))
                {
                    Logging.Logger.LogError("File not found: " + sFilePath, false);
                    ShowScriptCommandUsage();
                    return false;
                }

                // Lines are split on Environment.NewLine after comments are stripped, so a file
                // with bare LF line ends reads as a single line.
                string sNorvimexScript = File.ReadAllText(sFilePath);
                // Remove comments
                sNorvimexScript = Reporting.TextHelper.StripComments(sNorvimexScript, true, true);

                foreach (var line in sNorvimexScript.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None))
                {
                    var command = line.Trim();
                    if (!string.IsNullOrEmpty(command))
                    {
                        string[] cmdArgs = Reporting.TextHelper.CommandLineToArgs(command); // Handles args with embedded quoted & double quoted strings

                        // Insert the repository arg when missing
                        cmdArgs = InsertRepositoryArgumentIntoCommandLine(cmdArgs);

                        // Re-enters AddCommand, so a line naming an existing .lpsc file would load
                        // that script too and overwrite the script members.
                        AddCommand(cmdArgs);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Logging.Logger.LogError(ex.Message, false);
                return false;
            }
        }

        /// <summary>
        /// Add a command from the supplied CL args
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        internal bool AddCommand(string[] args)
        {
            // An empty argument array adds nothing and reports failure.
            if (args.Count() == 0)
                return false;

            // Check if the supplied argument is a file (.lpsc) with Norvimex instructions
            FileInfo fi = null;
            try
            {
                // FileInfo throws on malformed paths. Such input is then treated as a command
                // name.
                fi = new System.IO.FileInfo(args[0]);
            }
            catch (Exception)
            {

            }

            // Only an existing file with a .lpsc extension, in any letter case, is read as a
            // script.
            if (fi != null && fi.Exists && fi.Extension.ToLower().Equals(".lpsc"))
            {
                if (LoadNorvimexScriptCallArguments(args))
                {
                    if (!LoadCommandsFromFile(args[0]))
                    {
                        ShowScriptCommandUsage();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // No, just a command
                CmdAbstract command = CommandFactory.ExistingInstance.CreateCommand(args);
                if (command == null)
                {
                    return false;
                }
                Add(command);

                // Flags are set after the command is added and never cleared. One matching command
                // marks the whole pipeline.
                if (CommmandsRequiringSqlServer.Contains(command.Name))
                {
                    RequiresSqlServer = true;
                }
                if (CommmandsRequiringLanguageLoaded.Contains(command.Name))
                {
                    IsMdgRequiredInRepo = true;
                }
            }
            return true;
        }

        internal virtual bool OpenRepository()
        {
            // The repository is opened only in script mode. Single commands receive the path in
            // their own arguments.
            return DiagramConversion.RepositoryManager.Instance.OpenRepositoryFile(singleSourceRepoPathNameForNorvimexScripMode, true, false);
        }

        internal bool Execute()
        {
            bool hasSucceeded = false;

            if (IsNorvimexScriptMode)
            {
                if (!OpenRepository())
                {
                    return false;
                }
                // This flag keeps the do/while loop going. It must be set after a successful open
                // and before the loop starts.
                NorvimexScriptIsRunning = true;
                // Start the log session of the script
                Logging.Logger.StartLogSession(Settings.OutputLocations.EnvironmentLogDirectory, sNorvimexScriptFileName);

                // The single script log session gets no renaming. In non-script mode a new session
                // starts for each command.
                Logging.Logger.IsRenameEnabled = false;                    
            }

            string sMdgSource = "MDG source: " + Settings.RegistrySettings.Instance.StorageMode;
            if (Settings.RegistrySettings.Instance.IsDisabledMode)
            {
                sMdgSource += "/Program";
            }
            else if (Settings.RegistrySettings.Instance.IsLocalStorageMode)
            {
                string sMdgFilePath = Settings.RegistrySettings.Instance.LocalModelDirectory;
                if (string.IsNullOrWhiteSpace(sMdgFilePath))
                {
                    sMdgFilePath = "UDEFINED";
                }
                sMdgSource += " in folder " + sMdgFilePath;
            }

            Logging.Logger.LogInfo(sMdgSource, true, false);

            // dtEnd equals dtStart when there is no deadline. It is only compared when
            // iMaxMinutesRestartAfterFirstRun > -1.
            DateTime dtStart = DateTime.Now; // To calculate iMaxMinutesRestartAfterFirstRun
            DateTime dtEnd = DateTime.Now;    
            if (iMaxMinutesRestartAfterFirstRun > -1)
            {
                // Example: 30 minutes from 10:00 gives 10:30. A pass that ends after 10:30 stops
                // the loop.
                dtEnd = dtStart.AddMinutes(iMaxMinutesRestartAfterFirstRun);
            }

            //Start Pipeline
            do
            {
                // Arguments are expanded in place below, so on a restart the already expanded text
                // is expanded again, not the original.
                foreach (var command in this)
                {
                    DateTime commandStartDateTime = DateTime.Now;
                    string sCommandStart = Hierarchy.DateFormatter.FormatDateTime(commandStartDateTime);
                    string sCommandName = command.Name;

                    command.SetSilentModeForThisCommand();

                    if (!IsNorvimexScriptMode)
                    {
                        Logging.Logger.StartLogSession(Settings.OutputLocations.EnvironmentLogDirectory, sCommandName);
                    }

                    // Command with script file name as arg?
                    if (command.Name.Equals("ScheduleCommand", StringComparison.OrdinalIgnoreCase) &&
                        command.Args.Count() > 1)
                    {
                        string scriptFilePath = command.Args[1];

                        try
                        {
                            FileInfo fi = new System.IO.FileInfo(scriptFilePath);
                            // Appends the script file name to the display text, for example
                            // "ScheduleCommand job.lpsc". After this sCommandName no longer
                            // matches the quiet-mode set.
                            sCommandName += " " + fi.Name; // For text message
                        }
                        catch (Exception)
                        {
                            Logging.Logger.LogError("Invalid command path: " + scriptFilePath, false);
                            NorvimexScriptIsRunning = false;
                            // Clears the loop flag before rethrowing, so the exception leaves the
                            // pipeline with script mode off.
                            throw;
                        }
                    }

                    // Resolve arg for this run
                    if (command.Args.Count() > 1)
                    {
                        for (int iArg = 1; iArg < command.Args.Length; iArg++)
                        {
                            // Args[0] is the command name and is never expanded. Variables set by
                            // an earlier Set command are visible here.
                            command.Args[iArg] = Logging.ProcessHelper.ExpandEnvironment( command.Args[iArg] );
                        }
                    }

                    // Log concise command info to more easily follow the progress of a script execution
                    // Commands from CommmandsRunningInQuietMode don't log their start and the log directory.
                    if (CommmandsRunningInQuietMode.Contains(sCommandName))
                    {
                        // Concise detail text
                        if (command.Args.Count() > 1)
                        {
                            Logging.Logger.LogInfo("\r\n" + sCommandName + " " + command.Args[1], true, false); // arg[0] is the command
                        }
                        else
                        {
                            Logging.Logger.LogInfo("\r\n" + sCommandName, true, false);
                        }
                    }
                    else
                    {
                        // Start command
                        Logging.Logger.LogInfo("\r\n" + sCommandName + ": Start (" + sCommandStart + ")", true, false);
                        Logging.Logger.LogInfo("Norvimex commands log dir: " + Settings.OutputLocations.EnvironmentLogDirectory, true, false);
                    }

                    // Exec command
                    if (command.GetType() == typeof(CmdExitOnError))
                    {
                        // A failed ExitOnError ends this pass without turning on stop-on-error. A
                        // restart can still follow.
                        if (!command.Execute())
                        {
                            // Leaves only the foreach loop. The restart checks below still run.
                            break;
                        }
                        // Any later command error exits the script
                        bExitScriptOnError = true;
                    }
                    else if(command.Execute())
                    {
                        if (!CommmandsRunningInQuietMode.Contains(sCommandName))
                        {
                            DateTime commandEndDateTime = DateTime.Now;
                            string sCommandEnd = Hierarchy.DateFormatter.FormatDateTime(commandEndDateTime);

                            TimeSpan commandExecutionDuration = commandEndDateTime - commandStartDateTime;
                            string sExecTime = commandExecutionDuration.ToString();

                            // Completion text
                            Logging.Logger.LogInfo(sCommandName + ": Done (" + sCommandEnd + ") - Elapsed time: " + sExecTime, true, false);
                        }

                        // The pipeline reports success if any single command succeeded, not only
                        // if all did.
                        hasSucceeded = true;
                    }
                    else if (bExitScriptOnError)
                    {
                        // Normal message
                        string sBodyText = "Last encountered error: " + Logging.Logger.LastError;

                        // Log file path
                        if ( !string.IsNullOrEmpty(Logging.Logger.GetLogFilePath()))
                        {
                            sBodyText += "\r\n\r\nLog file: " + Logging.Logger.GetLogFilePath();
                        }

                        // Send a message to the recipient
                        Norvimex.Mail.MailSender.SendMail(sExitScript_ErrorMessageSender,
                            sExitScript_ErrorMessageSendTo,
                            "Error from Norvimex Power Script",
                            sBodyText,
                            false,
                            true);

                        //Break iterations
                        break;
                    }
                } // next command of Norvimex script

                // Restart mechanism only if arg iSecondsBeforeRestart is provided
                if (iSecondsBeforeRestart == -1)
                {
                    // Without a restart interval the pipeline runs exactly once.
                    NorvimexScriptIsRunning = false;
                }
                // Specific prompt to exit after 'iMaxMinutesRestartAfterFirstRun' minutes
                if (NorvimexScriptIsRunning && iMaxMinutesRestartAfterFirstRun > -1 && DateTime.Now > dtEnd)
                {
                    // The deadline is checked only between passes. A pass started just before
                    // dtEnd still runs to completion.
                    NorvimexScriptIsRunning = false;
                }

                // Still running ? Wait before restarting
                if (NorvimexScriptIsRunning && iSecondsBeforeRestart > 0)
                {
                    string sEnd = dtEnd.ToString("yyyy-MM-dd");
                    string sStop = dtEnd.ToString("HH:mm:ss");
                    Console.Write("\r\nThe script will restart in " + iSecondsBeforeRestart.ToString() + " seconds");
                    if (iMaxMinutesRestartAfterFirstRun > -1)
                    {
                        Console.WriteLine(", and then continue restarting until " + sStop + " on " + sEnd + ".");
                    }
                    else
                    {
                        Console.WriteLine(".");
                    }

                    // WaitForEscape returns true when Escape is pressed during the wait. That ends
                    // the loop.
                    if (Logging.ProcessHelper.WaitForEscape(iSecondsBeforeRestart, "Press ESC to stop..."))
                    {
                        Console.WriteLine("Process stopped");
                        NorvimexScriptIsRunning = false;
                    }
                }


            } while (NorvimexScriptIsRunning);

            return hasSucceeded;
        }

        internal static string sExitScript_ErrorMessageSender = "";
        internal static string sExitScript_ErrorMessageSendTo = "";
        internal static string sSmtpServerConfigFile = "";

        /// <summary>
        /// Summary text displayed for Windows command files
        /// </summary>
        internal static void ShowScriptCommandUsage()
        {
            Logging.Logger.LogInfo("", true, false);
            Logging.Logger.LogInfo("NORVIMEX SCRIPT FILE USAGE : " + Path.GetFileNameWithoutExtension(Logging.ProcessHelper.ExecutablePath) + " {NorvimexPowerScriptFileName}.lpsc {RepoPathName} [SecondsBeforeRestart] [MaxMinutesRestartAfterFirstRun]", true, false);
            Logging.Logger.LogInfo("", true, false);
            Console.Write( // WriteLine truncates the displayed description
            @"DESCRIPTION: This executes commands from a '{NorvimexScriptFileName}.lpsc' file within a single Sparx EA session.
All commands refer to the same repository {RepoPathName} specified in the Windows command line,
so there's no need to include a repository argument inside the Norvimex script file itself.
If specified, the script will run iteratively:
- Resumes after {SecondsBeforeRestart}
- Concludes after {MaxMinutesRestartAfterFirstRun}
If only {SecondsBeforeRestart} is provided, the script continues until halted by the admin via the ESC key in the console window.");
            Logging.Logger.LogInfo("", true, false);
            Logging.Logger.LogInfo("", true, false);
        }

        internal bool RequiresSqlServer;

        internal bool IsMdgRequiredInRepo;

        internal bool bExitScriptOnError;
    }

    /// <summary>
    /// CommandPipelineForLicensedSoftware is the same as CommandPipeline except when opening the passed in repository.
    /// </summary>
    internal class CommandPipelineForLicensedSoftware : CommandPipeline
    {
        internal static CommandPipelineForLicensedSoftware InstanceForLicensedSoftware
        {
            get
            {
                // When an instance exists it is cast to the licensed subtype. A plain
                // CommandPipeline stored first would make this cast throw. A new licensed pipeline
                // registers itself in its constructor but is not stored in _instance.
                return (CommandPipeline._instance == null) ? new CommandPipelineForLicensedSoftware() : (CommandPipelineForLicensedSoftware)CommandPipeline._instance;
            }
        }

        internal override bool OpenRepository()
        {
            // Commands that need a loaded language turn on the timeout reporter for the licensed
            // open.
            bool hActivateTimeoutReporter = this.IsMdgRequiredInRepo;
            return DiagramConversion.LicensedRepositoryManager.LicensedInstance.OpenLicensedRepository(singleSourceRepoPathNameForNorvimexScripMode,
                    true,
                    true,
                    hActivateTimeoutReporter);
        }
    }
}
