/*
 * Turns a report template element from the repository into an ordered list of feature group
 * templates. The constructor derives the display name, the scheduled flag and the reported item
 * type from the template element and its prototype. Load with bDeepLoad clears earlier content and
 * builds the scope query from the template's notes. It then reads the child elements ordered by
 * TPos and adds one feature group template for each recognized stereotype. ExcelReport iterates
 * this list in that order to lay out its column groups.
 */
using System;
using System.Linq;
using EA;
using Norvimex.Utilities;
using App.DiagramMaintenance;
using FeatureGroups;
using Hierarchy;
using System.Windows;

namespace Norvimex.TabularReports.Template
{
    /// <summary>
    /// Represents a tabular report template element and its feature group templates.
    /// </summary>
    class TabularReportTemplate : TabularReportTemplateAbstract
    {
        /// <summary>
        /// Cleared when the template name carries the comment prefix.
        /// </summary>
        internal bool isScheduled = true;
        /// <summary>
        /// Becomes true only after a deep load has added every feature group without failure.
        /// </summary>
        internal bool bFullyLoaded = false;

        internal ElementPrototypeForReportTemplates parentElementPrototypeForReportTemplates;

        internal TabularReportTemplate(Element anElement, ElementPrototypeForReportTemplates elmProto)
        {
            elementAsTabularReportTemplate = anElement;
            parentElementPrototypeForReportTemplates = elmProto;

            // Without a prototype, modelingItemType stays null, and ExcelReport then names the
            // worksheet 'Any'.
            if (parentElementPrototypeForReportTemplates != null)
                modelingItemType = new ModelingItemType2(parentElementPrototypeForReportTemplates.elementAsPrototype.Type, parentElementPrototypeForReportTemplates.elementAsPrototype.Stereotype);
            sName = elementAsTabularReportTemplate.Name;

            if (LanguageConstants.HasCommentPrefix(sName))
            {
                isScheduled = false;
                sName = LanguageConstants.StripCommentPrefix(sName);
            }
        }

        internal void Reset()
        {
            Clear();
            querySelectingElementsInScope = null;
        }

        internal override bool Load(bool bDeepLoad = false)
        {
            RepositoryHolder qdb = RepositoryHolder.Connection;
            if (qdb == null)
                return false;

            if (!bDeepLoad)
                return true;

            // Clearing first keeps repeated deep loads from appending the feature groups twice.
            Reset();

            if (!LoadQuerySelectingElementsInScope())
                return false;

            // Load the feature group templates
            string sQueryForChildren = $"select * from t_object where ParentID = {elementAsTabularReportTemplate.ElementID} ORDER BY TPos";
            EA.Collection FeatureGroupTemplates = qdb.ElementRepository.GetElementSet(sQueryForChildren, 2);
            // A template with no child elements fails to load.
            if (FeatureGroupTemplates.Count == 0)
                return false;

            // Children of other stereotypes are skipped. The first child template that fails to
            // load stops the loop; the groups added so far stay in the list and bFullyLoaded stays
            // false.
            foreach (EA.Element featureGroupElement in FeatureGroupTemplates)
            {
                // Load the properties templates
                if (string.Equals(featureGroupElement.Stereotype, "LABN_TabularPropertiesTemplate", StringComparison.OrdinalIgnoreCase))
                {
                    OverviewFeatureGroupTemplate reportTemplatePropertyGroup = new OverviewFeatureGroupTemplate(this, featureGroupElement);
                    if (!reportTemplatePropertyGroup.LoadProperties())
                        return false;

                    Add(reportTemplatePropertyGroup);
                }
                else if (string.Equals(featureGroupElement.Stereotype, "LABN_TabularConnectionsTemplate", StringComparison.OrdinalIgnoreCase))
                {
                    // Load the connections templates
                    ConnectionFeatureGroupTemplate ct = new ConnectionFeatureGroupTemplate(this, featureGroupElement);
                    if (!ct.LoadConnections())
                        return false;

                    Add(ct);
                }
            }
            bFullyLoaded = true;
            return true;
        }

        internal static bool IsTabularReportTemplateElement(EA.Element element)
        {
            if (element == null)
                return false;

            return StereotypeMatcher.IsMatch(element.Stereotype, LanguageConstants.TabularReportTemplateStereotypes);
        }

        /// <summary>
        /// Builds the query selecting the elements in scope from the template's notes.
        /// </summary>
        internal override bool LoadQuerySelectingElementsInScope()
        {
            // A null query makes Load fail before any feature group is read.
            querySelectingElementsInScope = NoteQueryParser.BuildQuery(elementAsTabularReportTemplate.Notes, new ModelingItemType2(parentElementPrototypeForReportTemplates.elementAsPrototype), elementAsTabularReportTemplate, true);
            return querySelectingElementsInScope != null;
        }
    }
}
