/*
 * Deletes a named tag from elements of a repository, and can limit the deletion by element type or
 * stereotype. Execute parses the arguments and treats a scope value containing LABN_ as a
 * stereotype. It checks the license for that stereotype and hands everything to
 * TagPropertyList.DeleteTagInRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiagramConversion;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    internal class CmdTvDelete : CmdAbstractTransformLanguage
    {
        internal CmdTvDelete()
            : base()
        {
            SetDescription(new CommandDescription(
                "Delete tag.\r\n",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("RepoPathName", "Model repository path name.",true),
                    new ParameterDefinition("TagName", "Name of the tag to be deleted.",true),
                    new ParameterDefinition("ElementType or ElementStereotype", "Restrict the scope to this element type or stereotype.",false),
                    new ParameterDefinition("ElementStereotype", "Restrict the scope to this element stereotype.",false)


                }
            ));

        }

        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";
            string sTagName = "";
            string sElementType = "";
            string sElementStereotype = "";

            if (Args.Count() >= 3)
            {
                sourceRepoPathName = Args[1];
                sTagName = Args[2];
                if (Args.Count() > 3)
                {
                    sElementType = Args[3];
                }
                if (Args.Count() > 4)
                {
                    sElementStereotype = Args[4];
                }

                // A scope argument containing 'LABN_' is taken as a stereotype and replaces any
                // stereotype given in Args[4]. Example: 'repo.eap Owner LABN_Process' deletes
                // Owner only where the stereotype is LABN_Process, with no type filter.
                if (sElementType.Contains("LABN_"))
                {
                    sElementStereotype = sElementType;
                    sElementType = "";
                }

                bArgOk = true;
            }
            // The license is checked against the stereotype, which may be empty. Note that the
            // stereotype comes before the type in the call below.
            if (bArgOk && LicenseAuthorizesThisLanguageTransformation(sElementStereotype))
            {
                return TagPropertyList.DeleteTagInRepository(sourceRepoPathName, sTagName, sElementStereotype, sElementType, true);

            }
            ShowCommandUsage();
            return false;

        }

    }

}
