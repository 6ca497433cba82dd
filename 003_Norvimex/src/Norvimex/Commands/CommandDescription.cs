/*
 * Holds a command's help content: the text description and the parameter definitions that
 * CmdAbstract prints in its usage output. It also provides a shared paragraph on CSV file-name
 * format options.
 */
using System.Collections.Generic;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    /// <summary>
    /// Arguments description
    /// </summary>
    class CommandDescription
    {
        internal const string const_Indentation = "\t";

        internal string Name;
        internal string TextualDescription;
        /// <summary>
        /// The constructor replaces this empty list with its argument, which may be null;
        /// CmdAbstract checks for null before listing arguments.
        /// </summary>
        internal List<ParameterDefinition> ArgDescriptions = new List<ParameterDefinition>();

        internal CommandDescription(string sDescription, List<ParameterDefinition> lArgDescriptions)
        {
            // CommandFactory.ExistingInstance is dereferenced directly, so the factory singleton
            // must be set before any command's description is built.
            Name = CommandFactory.ExistingInstance.CommandNameFromType(GetType());
            TextualDescription = sDescription;
            ArgDescriptions = lArgDescriptions;
        }


        internal const string const_FileFormatSpecification = "\tThe name of the CSV file can define the CSV character encoding and column delimiter.\r\n" +
                "\tThe syntax is: '...[CP={code page number or name};DELIM={COMMA|SEMICOLON|TAB|SPACE|a character code number}]...CSV\r\n" +
                "\tIf no format is specified in the file name, then the default values are '[CP=utf-8;DELIM=COMMA]'\r\n" +
                "\tFor further information, see 'Inbound/Outbound Content Formatting' on the Guidance Web Site.";
    }

}
