/*
 * Creates a template metamodel package in a repository. Execute reads only the repository path.
 * TemplateMetamodelFromActiveMetamodel then opens the repository, builds the package through
 * MetamodelPackageBuilder.CreateTemplatePackage, logs the new package's GUID and closes the
 * repository in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConnectorCatalog;
using DiagramConversion;
using Norvimex.Logging;
using ParameterDefinitions;


namespace Norvimex.Commands
{
    internal class CmdTemplateMetamodelFromActiveMetamodel : CmdAbstractTransformLanguage
    {

        internal CmdTemplateMetamodelFromActiveMetamodel()
            : base()
        {
            SetDescription(new CommandDescription(
                "Create a template metamodel package for building you own metamodel from scratch.\r\n",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("RepoPathName", "Model repository path name.",true)
                }
            ));

        }

        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";

            // Only Args[1] is used, and extra arguments are ignored. No license check is made for
            // this command.
            if (Args.Count() >= 2)
            {
                sourceRepoPathName = Args[1];
                bArgOk = true;
            }

            else
            {
                ShowCommandUsage();
                return false;
            }

            if (bArgOk)
            {
                return TemplateMetamodelFromActiveMetamodel(sourceRepoPathName);

            }
            else
            {
                ShowCommandUsage();
                return false;
            }

        }

        internal static bool TemplateMetamodelFromActiveMetamodel(string sourceRepoPathName)
        {

            bool bReturn = false;
            LicensedRepositoryManager cr = LicensedRepositoryManager.LicensedInstance;
            if (!cr.OpenLicensedRepository(sourceRepoPathName, true, true, false))
            {
                return false;
            }

            EA.Package result = null;
            try
            {
                // A null package counts as failure with nothing logged; only a non-null result
                // logs its GUID and sets bReturn.
                result = MetamodelPackageBuilder.CreateTemplatePackage();
                if (!(result is null))
                {
                    Logger.LogInfo(result.PackageGUID, true, false);
                    bReturn = true;
                }
            }

            catch (Exception)
            {
                // Any exception leaves bReturn false, because it is set only after the GUID has
                // been logged; the exception itself is discarded.
                result = null;
            }
            finally
            {
                if (!(cr is null)) cr.CloseFileAndShutdown();

            }

            return bReturn;

        }

    }

}
