/*
 * Maps command names to command classes and builds command objects from command-line arguments. A
 * derived factory fills the registry in RegisterCommandTypes. ExistingInstance returns whatever
 * derived code stored in the protected static _instance and is null until then. CreateCommand
 * looks up args[0] case-insensitively, instantiates the class, and stamps the registered spelling
 * and the full argument array onto the command. The usage methods list each registered name not
 * starting with '_'. ShowDetailedUsage adds one command per name to the CommandPipeline singleton
 * so each can print its own usage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norvimex.Commands
{
    /// <summary>
    /// Factory pattern for Norvimex Commands
    /// </summary>
    internal abstract class CommandFactory
    {
        #region Abstract Members

        /// <summary>
        /// The registry stays empty until a derived factory registers its commands here.
        /// </summary>
        internal abstract void RegisterCommandTypes();

        #endregion

        #region Singleton

        /// <summary>
        /// Singleton instance
        /// </summary>
        protected static CommandFactory _instance = null;

        /// <summary>
        /// Singleton instance
        /// </summary>
        internal static CommandFactory ExistingInstance
        {
            get
            {
                return _instance;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Prefix of the hidden commands
        /// </summary>
        protected const char HIDDEN_COMMAND_PREFIX = '_';

        /// <summary>
        /// Case insensitive comparer to handle case insensitive matching between command args and command names
        /// </summary>
        private static StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        #endregion

        #region Properties

        /// <summary>
        /// Created lazily with the case-insensitive comparer, so "set" and "Set" are the same key.
        /// </summary>
        Dictionary<string, Type> _RegisteredTypeDictionary;

        internal Dictionary<string, Type> RegisteredTypeDictionary
        {
            get
            {
                if (_RegisteredTypeDictionary != null)
                {
                    return _RegisteredTypeDictionary;
                }
                return _RegisteredTypeDictionary = new Dictionary<string, Type>(comparer);
            }
        }

        #endregion

        /// <summary>
        /// Protected, so only derived factories can be instantiated.
        /// </summary>
        protected CommandFactory()
        {
        }

        #region Class methods

        #region Factory

        /// <summary>
        /// Add a Type name for the command name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        internal void RegisterCommandType<T>(string name)
        {
            Type t = typeof(T);

            // Activator cannot create abstract types or interfaces, so these are rejected at
            // registration rather than at CreateCommand.
            if (t.IsAbstract || t.IsInterface)
            {
                throw new ArgumentException("Cannot create instance of interface or abstract class");
            }

            // Dictionary.Add throws ArgumentException on a duplicate name, including one that
            // differs only in case. One type may still be registered under several names.
            RegisteredTypeDictionary.Add(name, t);
        }

        /// <summary>
        /// Performs a linear search by type and returns the first matching key in enumeration
        /// order, or null when the type is not registered.
        /// </summary>
        internal string CommandNameFromType(Type type)
        {
            foreach (var v in RegisteredTypeDictionary)
            {
                if (v.Value == type)
                {
                    return v.Key;
                }
            }
            return null;
        }

        internal CmdAbstract CreateCommand(string[] args)
        {
            bool hNonVerbousMode = true;

            Type type;
            // args must have at least one element; an empty array throws IndexOutOfRangeException
            // here. An unregistered name throws ArgumentException.
            if (!RegisteredTypeDictionary.TryGetValue(args[0], out type))
            {
                throw new ArgumentException("Unsupported command : " + args[0]);
            }
            // The bool argument selects CreateInstance(Type, bool nonPublic), so the command's
            // internal parameterless constructor is used.
            var hNewCommandObject = (CmdAbstract)Activator.CreateInstance(type, hNonVerbousMode);
            if (hNewCommandObject != null)
            {
                // The command name is expressed with the registered key and not with typeof type name
                string argCommand = args[0];
                // Always finds an entry because TryGetValue already succeeded. It recovers the
                // registered spelling, so typing "SET" for a command registered as "Set" sets Name
                // to "Set".
                var v = RegisteredTypeDictionary.First((p) => RegisteredTypeDictionary.Comparer.Equals(p.Key, argCommand));
                hNewCommandObject.Name = v.Key;
                // Args keeps the command name at index 0; commands read their own arguments from
                // index 1.
                hNewCommandObject.Args = args;
            }
            return hNewCommandObject;
        }
        #endregion

        internal static string NONVERBOUS_COMMAND_PREFIX = "-";

        internal void ShowGeneralUsage()
        {
            // The license description is printed only when both the license singleton and its
            // Description exist.
            if (Norvimex.SoftwareProduct.NorvimexLicense.ExistingInstance != null &&
                Norvimex.SoftwareProduct.NorvimexLicense.ExistingInstance.Description != null)
            {
                Console.WriteLine(Norvimex.SoftwareProduct.NorvimexLicense.ExistingInstance.Description);
            }

            Console.WriteLine();
            Console.WriteLine("Usage : \"" + Logging.ProcessHelper.ExecutablePath +
                              "\" [-]Command_or_NorvimexScriptFile [arguments]");
            Console.WriteLine();
            Console.WriteLine("Available Commands: (Prefix the command name with '" + NONVERBOUS_COMMAND_PREFIX + "' to run in non verbose mode)\r\n");

            // Available commands
            foreach (var k in RegisteredTypeDictionary.Keys)
            {
                // Names beginning with '_' are hidden from the listing; an empty key would throw
                // on k[0].
                if (k[0] != '_')
                    Console.WriteLine("   " + k + "\r\n");
            }  
            
            // "?" is not a registered key, so it is listed separately.
            Console.WriteLine("   ? => Show details for all commands\r\n");

            // Scripting feature
            Console.WriteLine("\r\nYou can execute multiple commands from a Norvimex script file (.lpsc) as detailed below.");
            CommandPipeline.ShowScriptCommandUsage();
        }

        /// <summary>
        /// Show the general usage and the usage of every command.
        /// </summary>
        internal void ShowDetailedUsage()
        {
            ShowGeneralUsage();

            // Commands are appended to whatever the shared pipeline already holds, so any commands
            // already in it also print their usage.
            var pipeline = CommandPipeline.Instance;
            foreach (var k in RegisteredTypeDictionary.Keys)
            {
                if (k[0] != '_')
                {
                    pipeline.AddCommand(new string[] { k });
                }
            }

            foreach (var cmd in pipeline)
            {
                // Condensed mode drops the blank lines after the description and after each
                // argument.
                cmd.bCondensedCommandUsage = true;
                cmd.ShowCommandUsage();
            }
        }

        #endregion
    }
}
