/*
 * Sets up a script's stop-on-error behaviour. Execute reads optional key=value arguments that name
 * an email sender, the recipients and an SMTP configuration file. It checks that these are given
 * all together or not at all, then stores them in static fields of CommandPipeline. The pipeline
 * runs this command differently from the others. When Execute returns true, it turns on its
 * exit-on-error flag, so a later failing command ends the run and mails the last error using the
 * stored values. When Execute returns false, the pipeline stops running the remaining commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    /// <summary>
    /// When an error is encountered, exit the current script and optionally send an error email.
    /// Applicable to Norvimex PowerScripts only.
    /// </summary>
    internal class CmdExitOnError : CmdAbstract
    {
        internal static bool bSilentMode = false;

        internal CmdExitOnError()
        {
            SetDescription(new CommandDescription(
                    "When an error is encountered, exit the current script, and optionally send an error email.\r\n" +
                    "Either all email parameters or no email parameter need to be provided.\r\n" +
                    "This command is applicable to Norvimex PowerScripts only.",
            new List<ParameterDefinition>
                {
                    new ParameterDefinition("ErrorMessageSender={ErrorMessageSender}",
                        "On error, a message will be sent from this sender email.",
                        false),
                    new ParameterDefinition("ErrorMessageSendTo={ErrorMessageSendTo}",
                        "On error, a message will be sent to these email recipients.",
                        false),
                    new ParameterDefinition("SmtpServerConfigFile={SmtpServerConfigFile}",
                        "Path name of the SMTP Server configuration file.",
                        false)
                }));
        }

        /// <summary>
        /// Member names are the argument keys; CommandArgumentParser matches them
        /// case-insensitively against the text before '='. Unknown = 0 is the value kept when no
        /// key matches.
        /// </summary>
        internal enum ExitOnErrorArgument
        {
            Unknown = 0,
            ErrorMessageSender = 1,
            ErrorMessageSendTo = 2,
            SmtpServerConfigFile = 3
        }

        internal override bool Execute()
        {
            // With no arguments at all, the command succeeds without changing the pipeline's
            // stored messaging values.
            if (Args.Count() == 0)
            {
                return true;
            }

            bool bIsArgsValid = false;
            string sErrorMessageSender = "";
            string sErrorMessageSendTo = "";
            string sSmtpServerConfigFile = "";
            bool bHasUnknownArgument = false;

            if (Args.Count() >= 3)
            {
                // Starts at index 1 because Args[0] holds the command name set by
                // CommandFactory.CreateCommand.
                for (int iArg = 1; iArg < Args.Count(); iArg++)
                {
                    string sArgument = Args[iArg];
                    ExitOnErrorArgument argument = ExitOnErrorArgument.Unknown;
                    string sKey;
                    string sValue;
                    // On success sKey is the enum member's own spelling, so Enum.Parse below
                    // accepts it. Only the text between the first and second '=' becomes sValue:
                    // "ErrorMessageSendTo=a=b" yields "a".
                    CommandArgumentParser.TryParseArgument(sArgument, typeof(ExitOnErrorArgument), out sKey, out sValue, false);
                    if (!string.IsNullOrEmpty(sKey))
                    {
                        argument = (ExitOnErrorArgument)Enum.Parse(typeof(ExitOnErrorArgument), sKey);
                    }

                    switch (argument)
                    {
                        case ExitOnErrorArgument.ErrorMessageSender:
                            // A repeated key overwrites the earlier value.
                            sErrorMessageSender = sValue;
                            break;
                        case ExitOnErrorArgument.ErrorMessageSendTo:
                            sErrorMessageSendTo = sValue;
                            break;
                        case ExitOnErrorArgument.SmtpServerConfigFile:
                            sSmtpServerConfigFile = sValue;
                            // The SMTP configuration is loaded as soon as its argument is read,
                            // before the all-or-none check below, and again each time the key
                            // repeats.
                            Norvimex.Mail.SmtpServerConfiguration.Load(sSmtpServerConfigFile);
                            break;
                        default:
                            Logging.Logger.LogError("Unknown argument: " + sArgument, false);
                            bHasUnknownArgument = true;
                            break;
                    }

                    // Parsing stops at the first unrecognised argument, after it has been logged.
                    if (bHasUnknownArgument)
                    {
                        break;
                    }
                }
                bIsArgsValid = !bHasUnknownArgument;
            }

            // Either all messaging arguments or none
            if (string.IsNullOrWhiteSpace(sErrorMessageSender) &&
                string.IsNullOrWhiteSpace(sErrorMessageSendTo) &&
                string.IsNullOrWhiteSpace(sSmtpServerConfigFile))
            {
                bIsArgsValid = true;
            }
            else if (string.IsNullOrWhiteSpace(sErrorMessageSender) ||
                     string.IsNullOrWhiteSpace(sErrorMessageSendTo) ||
                     string.IsNullOrWhiteSpace(sSmtpServerConfigFile))
            {
                Logging.Logger.LogError("Incomplete messaging arguments - Either specify all messaging arguments or none", false);
                bIsArgsValid = false;
            }

            if (bIsArgsValid)
            {
                // These statics are read by CommandPipeline.Execute when a later command fails and
                // an error email is sent.
                CommandPipeline.sExitScript_ErrorMessageSender = sErrorMessageSender;
                CommandPipeline.sExitScript_ErrorMessageSendTo = sErrorMessageSendTo;
                CommandPipeline.sSmtpServerConfigFile = sSmtpServerConfigFile;
                return true;
            }

            ShowCommandUsage();
            return false;
        }
    }
}
