using System;
using System.Collections.Generic;
using System.Linq;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    /// <summary>
    /// Process to set a Windows environment variable.
    /// The variable can be used in the script and in the SQL statements that are
    /// referenced by commands used in the script.
    /// The variable will be available only to the current process and its child processes.
    /// </summary>
    internal class CmdSet : CmdAbstract
    {
        internal CmdSet()
        {
            SetDescription(new CommandDescription(
                    "Set a Windows environment variable." +
                    "\tThe variable can be used in the script and in the SQL statements that are referenced by commands used in the script." +
                    "\tThe variable will be available only to the current process and its child processes.",
            new List<ParameterDefinition> 
                {
                    new ParameterDefinition("Variable=String", 
                        "Name and value of the new or existing variable."
                        ,true)
                }));
        }

        internal static bool bSilentMode = false;

        internal override bool Execute()
        {
            bool bIsArgsValid = false;
            string key = "";
            string value = "";

            if (Args.Count() >= 2)
            {
                string sArgumentValue = Args[1]; // "Variable=NORVIMEX_DIR" or "Variable="
                // Everything after a second '=' is dropped. "X=a=b" sets X to "a".
                var split = sArgumentValue.Trim().Split('=');

                if (split.Length > 0)
                {
                    key = split[0].Trim();
                    if (!string.IsNullOrEmpty(key))
                    {
                        if (split.Length > 1)
                        {
                            value = split[1].Trim();
                        }
                        bIsArgsValid = true;
                    }
                }
            }

            if (bIsArgsValid)
            {
                Logging.ProcessHelper.SetProcessEnvironmentVariable(key, value);

                return true;
            }
            else
            {
                ShowCommandUsage();
                return false ;
            }
        }
    }
}
