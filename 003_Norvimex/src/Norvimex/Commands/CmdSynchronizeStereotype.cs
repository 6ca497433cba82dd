/*
 * Resynchronizes the tagged values and constraints of one stereotype from a named UML profile
 * across a repository. Execute reads three positional arguments and checks the license against the
 * stereotype alone. SynchronizeStereotype then opens the repository, logs the action, calls the
 * repository's SynchProfile and closes the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiagramConversion;
using Norvimex.Logging;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    internal class CmdSynchronizeStereotype : CmdAbstractTransformLanguage
    {
        internal CmdSynchronizeStereotype()
            : base()
        {
            SetDescription(new CommandDescription(
                "Synchronizes an element or conector stereotype for a specific UML profile.\r\n" +
                "What is being synchronized is: Tagged values and constraints for all elements or connectors that have that stereotype",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("SourceRepoPathName", "Path name of the source model repository that must be changed.",true),
                    new ParameterDefinition("Profile", "The name of the profile that contains the stereotype.", true),
                    new ParameterDefinition("Stereotype", "The name of the stereotype for which the default tags and constraints are to be synchronized.", true)


                }
            ));

        }

        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";
            string sProfile = "";
            string sStereotype = "";

            // Fewer than four entries shows usage and returns at once; index 0 is not read.
            if (Args.Count() >= 4)
            {
                sourceRepoPathName = Args[1];
                sProfile = Args[2];
                sStereotype = Args[3];

                bArgOk = true;
            }

            else
            {
                ShowCommandUsage();
                return false;
            }

            // Only the stereotype is given to the license check, so the to-stereotype parameter
            // takes its null default.
            if (bArgOk && LicenseAuthorizesThisLanguageTransformation(sStereotype))
            {
                return SynchronizeStereotype(sourceRepoPathName, sProfile, sStereotype);
            }
                else
            {
                ShowCommandUsage();
                return false;
            }

        }


        /// <summary>
        /// Returns false only when the repository cannot be opened. Otherwise it returns true once
        /// SynchProfile has been called, without reading any result from that call.
        /// </summary>
        internal static bool SynchronizeStereotype(string sRepoPathName, string sProfile, string sStereotype)
        {

            LicensedRepositoryManager cr = LicensedRepositoryManager.LicensedInstance;
            if (!cr.OpenLicensedRepository(sRepoPathName, true, true, false))
            {
                return false;
            }

            Logger.LogInfo("Synchronizing stereotype '" + sStereotype + "' from profile '" + sProfile + "'\r\n", true, false);

            // Profile and stereotype names are passed exactly as typed, with no dash mapping.
            cr.Repository.SynchProfile(sProfile, sStereotype);

            cr.CloseFileAndShutdown();
            return true;
        }

      }


}
