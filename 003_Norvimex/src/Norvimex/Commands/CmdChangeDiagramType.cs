/*
 * Changes the type and stereotype of diagrams in a model repository. Execute reads five positional
 * arguments and passes them unchanged to ChangeDiagramTypeInRepo. That method opens the
 * repository, hands the work to DiagramTypeConverter and closes the repository in a finally block.
 * Any exception is swallowed and shows up only as a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiagramConversion;
using ParameterDefinitions;

namespace Norvimex.Commands
{
    internal class CmdChangeDiagramType : CmdAbstractTransformLanguage
    {
        internal CmdChangeDiagramType()
            : base()
        {
            SetDescription(new CommandDescription(
                "Change diagram types in a model repository.",
                new List<ParameterDefinition>
                {
                    new ParameterDefinition("SourceRepoPathName", "Path name of the source model repository where the diagrams must be changed.",true),
                    new ParameterDefinition("FromType", "The diagram type to be selected OR '*' if the type is not a selection criteria.", true),
                    new ParameterDefinition("FromStereotype","The diagram stereotype to be selected.", true),
                    new ParameterDefinition("ToType", "The new diagram type to be set for each selected diagram.", true),
                    new ParameterDefinition("ToStereotype", "The new diagram stereotype to be set for each selected diagram.", true)

                }
            ));

        }

        /// <summary>
        /// Needs at least six entries because index 0 is not read; extra arguments are ignored.
        /// Here no license check is made and no dash or derived-type mapping is applied.
        /// </summary>
        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";
            string sFromDiagramStereotypeName = "";
            string sFromDiagramTypeName = "";
            string sToDiagramTypeName = "";
            string sToStereotypeName = "";

            if (Args.Count() >= 6)
            {
                sourceRepoPathName = Args[1];

                sFromDiagramTypeName = Args[2];
                sFromDiagramStereotypeName = Args[3];

                sToDiagramTypeName = Args[4];
                sToStereotypeName = Args[5];

                bArgOk = true;
            }
            if (bArgOk)
            {
                return ChangeDiagramTypeInRepo(sourceRepoPathName,
                    sFromDiagramTypeName, sFromDiagramStereotypeName,
                    sToDiagramTypeName, sToStereotypeName);
            }

            else
            {
                ShowCommandUsage();
                return false;
            }


        }


        internal bool ChangeDiagramTypeInRepo(string sourceRepoPathName,
            string sFromDiagramTypeName, string sFromDiagramStereotypeName,
            string sToDiagramTypeName, string sToDiagramStereotypeName)
        {

            LicensedRepositoryManager cr = LicensedRepositoryManager.LicensedInstance;
            // If opening fails, the method returns before the try, so the finally block only ever
            // closes a repository that was opened.
            if (!cr.OpenLicensedRepository(sourceRepoPathName, true, true, false))
            {
                return false;
            }

            bool bOk = false;
            try
            {
                // Wildcards such as '*' for FromType are not interpreted here; they reach the
                // converter exactly as typed.
                bOk = DiagramTypeConverter.ChangeDiagramsTypeAndStereotype(
                   sFromDiagramTypeName, sFromDiagramStereotypeName,
                   sToDiagramTypeName, sToDiagramStereotypeName);
            }
          catch (Exception)
            {
                // The exception is discarded without logging, so callers see only false.
                bOk = false;
            }
            finally
            {
                if(!(cr is null))cr.CloseFileAndShutdown();
            }
            return bOk;
        }



    }

}
