using System;
using System.Linq;

namespace Norvimex.Commands
{
    /// <summary>
    /// Abstract class that defines the contract for any command as implemented from command framework.
    /// </summary>
    internal abstract class CmdAbstract
    {
        internal const string CMD_WILD_CARD = "*";

        internal const string LOAD_ARGS_FROM_CSV_FILE = "/f";

        internal bool bCondensedCommandUsage = false;
        
        internal string Name{ get;set;}

        internal string[] Args{get;set;}

        internal CommandDescription Description;

        internal CmdAbstract()
        {
        }

        internal void SetDescription(CommandDescription cmdDescription)
        {
            Description = cmdDescription;
        }

        /// <summary>
        /// Output the canonical syntax for the specific command
        /// </summary>
        internal virtual void ShowCommandUsage()
        {
            Logging.Logger.LogInfo("", true, false);
            Logging.Logger.LogInfo("Command: " + Name, true, false);
            Logging.Logger.LogInfo("", true, false);
            Console.Write("Description: ");
            ShowCommandDescription();
            Logging.Logger.LogInfo("Usage : \"" + Logging.ProcessHelper.ExecutablePath +
                              "\" " + Name + " [arguments]", true, false);

            Logging.Logger.LogInfo("", true, false);
            Logging.Logger.LogInfo("Arguments:", true, false);
            if (!bCondensedCommandUsage)
            {
                Logging.Logger.LogInfo("", true, false);
            }
            ShowArgumentsDescription();
            Logging.Logger.LogInfo("", true, false);
        }

        internal virtual void ShowCommandDescription()
        {
            if (Description != null)
            {
                Logging.Logger.LogInfo(Description.TextualDescription, true, false);
                if (!bCondensedCommandUsage)
                {
                    Logging.Logger.LogInfo("", true, false);
                }
            }
        }

        internal virtual void ShowArgumentsDescription()
        {
            if (Description != null)
            {
                if (Description.ArgDescriptions != null)
                {
                    int iOrdinal = 0;
                    foreach (var arg in Description.ArgDescriptions)
                    {
                        string sOptionalPrefix = "";
                        string sOptionalSuffix = "";
                        if (!arg.IsMandatory)
                        {
                            sOptionalPrefix = "[";
                            sOptionalSuffix = "]";
                        }

                        // Optional arguments are shown in brackets, for example "   [Name]: text".
                        string sArgDescription = "   " + sOptionalPrefix + arg.Name + sOptionalSuffix + ": " + arg.Description;

                        // Append message about the main repo db argument
                        if (iOrdinal == 0 && (arg.Name.ToUpper().Contains("REPO")))
                        {
                            sArgDescription += " ** NOT NEEDED IN A NORVIMEX POWERSCRIPT FILE (.lpsc) **";
                        }

                        Logging.Logger.LogInfo(sArgDescription, true, false);
                        if (!bCondensedCommandUsage)
                        {
                            Logging.Logger.LogInfo("", true, false);
                        }

                        iOrdinal ++; // To announce the main repo db file arg is not needed when the command is in a powerscript
                    }
                }
            }
        }

        /// <summary>
        /// Prevent the command from being executed in a Norvimex powerscript file if it does not make sense.
        /// </summary>
        /// <returns></returns>
        internal bool ShowErrorIfNorvimexScriptTriesToRunThisCommand()
        {
            // This reads the repository manager's offline-mode flag, which doubles as the
            // script-running flag.
            if (CommandPipeline.NorvimexScriptIsRunning)
            {
                string sMessage = Name + " cannot be included in a Norvimex PowerScript file (.lpsc).\r\nIt can be executed from a Windows command (.cmd).";
                Logging.Logger.LogError(sMessage, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set bSilentMode = false when a command needs to log out its actions
        /// </summary>
        internal virtual void SetSilentModeForThisCommand()
        {
            // Runs before every pipeline command and turns silent logging off. An override can
            // keep a command quiet.
            Logging.Logger.IsSilentMode = false; 
        }

        /// <summary>
        /// Contract member to be supplied by all derived classes
        /// </summary>
        /// <returns></returns>
        internal abstract bool Execute();

        /// <summary>
        /// Lets comands parse their own arguments.
        /// </summary>
        /// <param name="asArgs">The string array of command line arguments. 
        /// When called, the first command line argument (the command name) has been stripped.
        /// </param>
        /// <returns>A Boolean value.  'True' means that the arguments 
        /// were valid, and the command can execute.
        /// 'False' means that at least one argument was invalid, 
        /// and the command should not execute.
        /// </returns>
        internal bool Parse(string[] asArgs)
        {
            bool bIsValid = false;

            if (Description != null)
            {
                if (Description.ArgDescriptions != null)
                {
                    // Only counts the definitions. The result is true whenever a description list
                    // exists, whatever the arguments are.
                    int iEnumOrdinal = 0;
                    foreach (var arg in Description.ArgDescriptions)
                    {
                        iEnumOrdinal++;
                    }
                    bIsValid = true;
                }
            }
            // Everything ok?  Let's go...
            return bIsValid;
        }
    }
}
