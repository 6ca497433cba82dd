/*
 * Retypes elements in a model repository and can also set a tagged value on each of them. Execute
 * parses the positional arguments, maps the dash constant to an empty stereotype and checks the
 * license for the from and to stereotypes. ChangeElementType then resolves the target type, opens
 * the repository, selects elements with SQL over t_object and logs a summary. It moves each
 * element through ElementHelper.MoveElementToAnotherKind before writing the optional tag. Once
 * opened, the repository is closed in a finally block.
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
    internal class CmdChangeElementType : CmdAbstractTransformLanguage
    {
        internal CmdChangeElementType()
            : base()
        {
            SetDescription(new CommandDescription(
                "Change element types and stereotypes in a model repository.",

                new List<ParameterDefinition>
                {
                    new ParameterDefinition("SourceRepoPathName", "Path name of the source model repository where the elements must be changed.",true),
                    new ParameterDefinition("FromType", "The element type to be changed OR '*' if the type is not a selection criteria.", true),
                    new ParameterDefinition("FromStereotype","The element stereotype to be changed OR '"+ReportTextConstants.SeparatorDash+"' for changing elements without a stereotype.", true),
                    new ParameterDefinition("ToType", "The new element type to be set for each element OR '"+ReportTextConstants.DerivedTypeName+"' to derive the type from the following stereotype", true),
                    new ParameterDefinition("ToStereotype", "The new element stereotype to be set for each element OR '" + ReportTextConstants.SeparatorDash+ "' for removing the stereotype (if any).", true),
                    new ParameterDefinition("ToTagName", "The name of the tag to be added to each element.", false),
                    new ParameterDefinition("ToTagValue", "The tag value for that named tag.", false)

                }
            ));


        }

        /// <summary>
        /// Only five entries are required. ToStereotype, ToTagName and ToTagValue are optional and
        /// default to empty strings, so an omitted ToStereotype means no stereotype. FromType is
        /// not mapped, so '*' reaches ChangeElementType as a wildcard.
        /// </summary>
        internal override bool Execute()
        {
            bool bArgOk = false;
            string sourceRepoPathName = "";
            string sFromElmType = "";
            string sFromElmStereotype = "";
            string sToElmType = "";
            string sToElmStereotype = "";
            string sToTagName = "";
            string sToTagValue = "";

            if (Args.Count() >= 5)
            {
                sourceRepoPathName = Args[1];
                sFromElmType = Args[2];
                sFromElmStereotype = Args[3];
                sToElmType = Args[4];

                if (Args.Count() > 5)
                { sToElmStereotype = Args[5]; }
                if (Args.Count() > 6)
                { sToTagName = Args[6]; }
                if (Args.Count() > 7)
                { sToTagValue = Args[7]; }

                // The dash constant in either stereotype means no stereotype. The mapping is done
                // before the license check, so the check sees the mapped values.
                if (sFromElmStereotype.Equals(ReportTextConstants.SeparatorDash, System.StringComparison.OrdinalIgnoreCase))
                {
                    sFromElmStereotype = "";
                }

                if (sToElmStereotype.Equals(ReportTextConstants.SeparatorDash, System.StringComparison.OrdinalIgnoreCase))
                {
                    sToElmStereotype = "";
                }

                bArgOk = true;
            }

            if(bArgOk && LicenseAuthorizesThisLanguageTransformation(sFromElmStereotype,sToElmStereotype))
            {
                return ChangeElementType(sourceRepoPathName,
                    sFromElmType, sFromElmStereotype, sToElmType, sToElmStereotype, sToTagName, sToTagValue);

            }
            
            else
            {
                ShowCommandUsage();
                return false;
            }

        }

        internal static bool ChangeElementType(string sourceRepoPathName,
            string sFromElmType, string sFromElmStereotype, string sToElmType, string sToElmStereotype, string sToTagName, string sToTagValue)
        {

            bool bOk = false;
            // Built from the To stereotype as given; its BareName is compared with the From
            // stereotype below to decide whether a stereotype change is reported.
            StereotypeName toStereotypeName = new StereotypeName(sToElmStereotype);

            // Resolved before the repository is opened, so a target type that cannot be resolved
            // returns false without opening it.
            sToElmType = ElementHelper.ResolveElementType(sToElmType, sToElmStereotype);
            if (string.IsNullOrEmpty(sToElmType))
            {
                return false;
            }

            LicensedRepositoryManager cr = LicensedRepositoryManager.LicensedInstance;

            if (!cr.OpenLicensedRepository(sourceRepoPathName, true, true, false))
            {
                return false;
            }


            try
            {

                // Example: FromType 'Class' with an empty FromStereotype builds SELECT * FROM
                // t_object WHERE Object_Type = 'Class' AND Stereotype is null. With '*', the type
                // condition is left out.
                string sSql = "SELECT * FROM t_object WHERE ";
                if (sFromElmType != "*")
                {
                    sSql += "Object_Type = '" + EscapeSql(sFromElmType) + "' AND ";
                }

                if (string.IsNullOrEmpty(sFromElmStereotype))
                {
                    sSql += "Stereotype is null";
                }
                else
                {
                    sSql += "Stereotype = '" + EscapeSql(sFromElmStereotype) + "'";
                }

                EA.Collection elements = cr.Repository.GetElementSet(sSql, 2);

                // These two flags only shape the log message; the move below runs for every
                // selected element whatever they hold.
                bool bTypeChange = sFromElmType != sToElmType;
                bool bStereotypeChange = sFromElmStereotype != toStereotypeName.BareName;

                string sInfo1 = "";

                string sInfo2 = "";

                sInfo1 = "Changing ";

                // For Class -> Component with the stereotype unchanged, the log reads 'Changing
                // type of N element(s).' followed by the requested type change line.
                if (bTypeChange )
                {
                    sInfo1 += "type";
                    sInfo2+=string.Join("", "\r\n  Requested type change: ", sFromElmType, " -> ", sToElmType);
                }
                if (bTypeChange && bStereotypeChange)
                    sInfo1 += " and ";
                if(bStereotypeChange)
                {
                    sInfo1+="stereotype";

                    sInfo2 += string.Join("", "\r\n  Requested stereotype change: ", sFromElmStereotype, " -> ", sToElmStereotype);
                }
                sInfo1 += " of " + elements.Count.ToString() + " element(s).";

                Logger.LogInfo(sInfo1+sInfo2, true, false);

                sToElmType = ElementHelper.ResolveElementType(sToElmType, sToElmStereotype);

                foreach (EA.Element element in elements)
                {
                    // Locked elements are skipped with an error and do not change bOk.
                    if (element.Locked)
                    {
                        Logger.LogError("Could not change type of locked element '" + element.Name + "'", false);
                        continue;
                    }

                    // A failed move stops the loop at that element, leaves the remaining elements
                    // unprocessed and makes the method return false.
                    bOk = ElementHelper.MoveElementToAnotherKind(cr.Repository, element, new ElementItemType(sToElmType, sToElmStereotype), true);

                    if (!bOk)
                    {
                        break;
                    }

                    // The tag is written only after a successful move. An existing tag of that
                    // name is reused; otherwise one is created. An empty ToTagValue leaves the
                    // value unchanged, but Update is still called.
                    if (!String.IsNullOrEmpty(sToTagName))
                    {
                        EA.TaggedValue tv = element.TaggedValues.GetByName(sToTagName);
                        if (tv is null)
                        {
                            tv = TagProperty.GetOrCreateTaggedValue(element, sToTagName);
                        }
                        if (!String.IsNullOrEmpty(sToTagValue))
                        {
                            tv.Value = sToTagValue;
                        }
                        tv.Update();
                    }

                }

            }
            catch (Exception e)
            {
                // Only the exception message is logged, not the stack trace.
                Logger.LogError(e.Message, false);
                bOk = false;
            }
            finally
            {
                if(!(cr is null))cr.CloseFileAndShutdown();
            }
            return bOk;
        }

        /// <summary>
        /// Doubles single quotes so a name like Actor's stays inside its SQL literal; null stays
        /// null.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue?.Replace("'", "''");
        }

    }
}
