/*
 * Collects the tabular report templates under one prototype element and generates their reports in
 * batch. Load queries the repository for the prototype's child elements with the template
 * stereotype, in tree order, and loads each one before adding it. GenerateReportsInBatchMode then
 * writes one Excel workbook per matching scheduled template to a folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using EA;
using Norvimex.Utilities;
using Norvimex.TabularReports.Export;
using App.DiagramMaintenance;
using Utilities;

namespace Norvimex.TabularReports.Template
{
    class ElementPrototypeForReportTemplates : List<TabularReportTemplate>
    {
        internal EA.Element elementAsPrototype = null;
        internal string sElementStereotype;

        internal ElementPrototypeForReportTemplates(EA.Element anElement)
        {
            elementAsPrototype = anElement;
            sElementStereotype = elementAsPrototype.Stereotype;
        }

        /// <summary>
        /// Builds a prototype holder with only a stereotype and no element, while Load reads
        /// elementAsPrototype and so needs the other constructor.
        /// </summary>
        internal ElementPrototypeForReportTemplates(string sElmStereotype)
        {
            sElementStereotype = sElmStereotype;
        }

        internal bool Load()
        {
            RepositoryHolder dbm = RepositoryHolder.Connection;
            if (dbm == null)
            {
                return false;
            }

            // Selects the prototype's children by ParentID and stereotype, ordered by TPos so the
            // templates keep their position in the model tree.
            string sQuery = "select * from t_object where ParentID = " + elementAsPrototype.ElementID.ToString() +
                            " and stereotype = 'LABN_TabularReportTemplate' ORDER BY TPos";

            EA.Collection coll = dbm.ElementRepository.GetElementSet(sQuery, 2);

            // A prototype without templates counts as not loaded.
            if (coll.Count == 0) return false;

            foreach (var item in coll)
            {
                TabularReportTemplate tmpR = new TabularReportTemplate((EA.Element)item, this);
                // Stops at the first template that fails to load; templates added before it stay
                // in the list.
                if (!tmpR.Load(false))
                {
                    return false;
                }
                this.Add(tmpR);
            }

            return true;
        }

        internal string FriendlyStereotypeName
        {
            get
            {
                return StereotypeNames.FriendlyStereotype(sElementStereotype);
            }
        }

        /// <summary>
        /// Returns false if the folder check fails or no scheduled template matches. Unscheduled
        /// templates are skipped, an empty name selects every scheduled template, and otherwise
        /// names are compared ignoring case. The first failure to populate or save ends the run.
        /// </summary>
        internal bool GenerateReportsInBatchMode(string sTargetFolderPath, string sTabularReportTemplate, bool bVerbose)
        {
            bool bSucceeded = false;

            if (!FileChecker.TestTargetDirectory(sTargetFolderPath))
            {
                return false;
            }

            foreach (TabularReportTemplate tabularReportTemplate in this)
            {
                if (!tabularReportTemplate.isScheduled) continue;

                if (string.IsNullOrEmpty(sTabularReportTemplate) || String.Equals(sTabularReportTemplate, tabularReportTemplate.sName, StringComparison.OrdinalIgnoreCase))
                {
                    if(bVerbose)
                    {
                        MessageHelper.ShowInfo($"- {tabularReportTemplate.sName}", true, false);
                    }

                    ExcelReport currReport = new ExcelReport(tabularReportTemplate);
                    bSucceeded = currReport.PopulateWorkbook(false, null);
                    // Exit, if there is any failure
                    if (!bSucceeded) break;

                    // The file path is the folder plus the template name, with no extension added
                    // here: "C:\Out" and "Costs" give "C:\Out\Costs".
                    string sOutReportPathNameAndExtension = sTargetFolderPath + @"\" + tabularReportTemplate.sName;

                    bSucceeded = currReport.SaveReport(sOutReportPathNameAndExtension);
                    if (!bSucceeded) break;
                }
            }
            return bSucceeded;
        }
    }
}
