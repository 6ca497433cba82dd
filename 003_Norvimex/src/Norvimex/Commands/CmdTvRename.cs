/*
 * Renames a tag on elements of a repository, and can limit the renaming by element type or
 * stereotype. Execute parses the arguments and treats a scope value containing LABN_ as a
 * stereotype. It checks the license for that stereotype and hands the rename to
 * TagPropertyList.RenameTagInRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiagramConversion;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    internal class CmdTvRename : CmdAbstractTransformLanguage
    {
        internal CmdTvRename()
            : base()
        {
            SetDescription(new CommandDescription(
                "Rename tag.\r\n",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("RepoPathName", "Model repository path name.",true),
                    new ParameterDefinition("FromTagName", "Name of the tag to be renamed.",true),
                    new ParameterDefinition("ToTagName", "New tag name.",true),
                    new ParameterDefinition("ElementType or ElementStereotype", "Restrict the scope to this element type or stereotype.",false),
                    new ParameterDefinition("ElementStereotype", "Restrict the scope to this element stereotype.",false)


                }
            ));

        }

        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";
            string sFromTagName = "";
            string sToTagName = "";
            string sElementType = "";
            string sElementStereotype = "";

            // Needs at least four entries: repository, old tag name and new tag name. The type and
            // stereotype scope arguments are optional and default to empty.
            if (Args.Count() >= 4)
            {
                sourceRepoPathName = Args[1];
                sFromTagName = Args[2];
                sToTagName = Args[3];
                if (Args.Count() > 4)
                {
                    sElementType = Args[4];
                }
                if (Args.Count() > 5)
                {
                    sElementStereotype = Args[5];
                }

                // A type argument containing 'LABN_' is moved into the stereotype, overriding
                // Args[5]. Example: 'repo.eap Owner Responsible LABN_Process' renames the tag only
                // where the stereotype is LABN_Process.
                if (sElementType.Contains("LABN_"))
                {
                    sElementStereotype = sElementType;
                    sElementType = "";
                }
                bArgOk = true;
            }

            if(bArgOk && LicenseAuthorizesThisLanguageTransformation(sElementStereotype))
            {
            // The stereotype is passed before the type, the reverse of the command-line order.
            return TagPropertyList.RenameTagInRepository(sourceRepoPathName
                    , sFromTagName, sToTagName, sElementStereotype, sElementType, true);

    }
            // Reached when parsing failed or the license refused; in the second case an error has
            // already been logged.
            ShowCommandUsage();
            return false;

        }

    }

}
