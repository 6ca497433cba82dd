/*
 * Aligns element stereotypes with template elements kept in one package, covering default diagram
 * type, tag grouping and tag group state. Execute reads the repository path and the package GUID.
 * SynchronizeStereotypeGroupsAndDefaultSubDiagramType then opens the repository, hands the work to
 * StereotypeCatalog.SynchronizeTemplatePackage and closes the repository in a finally block.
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
    internal class CmdSynchronizeStereotypesExtended : CmdAbstractTransformLanguage
    {

        internal CmdSynchronizeStereotypesExtended()
            : base()
        {
            SetDescription(new CommandDescription(
                "Extended element stereotype synchronization following template elements store in a template package and which are used as reference.\r\n" +
                "What is being synchronized is: Default diagram type, tag grouping and default tag group state (open/closed)",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("SourceRepoPathName", "Path name of the source model repository where the diagrams must be changed.",true),
                    new ParameterDefinition("GuidOftemplateElementsPackage", "The GUID of a package containing well formed elements to be used as templates.", true)

                }
            ));

        }

        /// <summary>
        /// Needs at least three entries; extra arguments are ignored. No license check is made
        /// before the work starts.
        /// </summary>
        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";
            string sGuidOftemplateElementsPackage = "";

            if (Args.Count() >= 3)
            {
                sourceRepoPathName = Args[1];
                sGuidOftemplateElementsPackage = Args[2];
                bArgOk = true;
            }

            else
            {
                ShowCommandUsage();
                return false;
            }

            if (bArgOk)
            {
                return SynchronizeStereotypeGroupsAndDefaultSubDiagramType(sourceRepoPathName,
                    sGuidOftemplateElementsPackage);
            }
            else
            {
                ShowCommandUsage();
                return false;
            }


        }

        internal bool SynchronizeStereotypeGroupsAndDefaultSubDiagramType(string sourceRepoPathName, string sGuidOftemplateElementsPackage)
        {

            LicensedRepositoryManager cr = LicensedRepositoryManager.LicensedInstance;
            // If opening fails, the method returns before the try, so there is nothing to close.
            if (!cr.OpenLicensedRepository(sourceRepoPathName, true, true, false))
            {
                return false;
            }

            // Stays false if the catalog call throws; the exception message is logged and is not
            // rethrown.
            bool bOk = false;
            try
            {
                bOk = StereotypeCatalog.SynchronizeTemplatePackage(sourceRepoPathName,
                    sGuidOftemplateElementsPackage, true, true);
            }
            catch (Exception e)
            {Logger.LogError(e.Message, false);
            }
            finally
            {
                if(!(cr is null))cr.CloseFileAndShutdown();
            }
            return bOk;
        }



    }

}
