/*
 * Defines the feature group that lists plain properties as report columns, together with a
 * background colour taken from a diagram that shows its template element. The properties come
 * either from the attributes of a template element through LoadProperties, or from a list of names
 * passed to the custom-template constructor. Both paths end by resolving the background colour.
 * The two overrides supply the header and report writers used when the group is rendered.
 */
using System;
using System.Collections.Generic;

using EA;
using System.Windows.Forms;

using Norvimex.TabularReports.Report;
using Norvimex.TabularReports.Template;
using Norvimex.TabularReports.Export;
using App.DiagramMaintenance;
using Hierarchy;

namespace FeatureGroups
{
    class OverviewFeatureGroupTemplate : FeatureGroupTemplate
    {
        internal ColorValue BackgroundColor;
        private EA.DiagramObject elementDiagObject;
        internal string HeaderName;

        /// <summary>
        /// Kept in the order the source attributes or names are added.
        /// </summary>
        internal List<TemplateProperty> Properties = new List<TemplateProperty>();

        internal OverviewFeatureGroupTemplate(TabularReportTemplate tabularReportTemplate, EA.Element anElement) : base(tabularReportTemplate, anElement)
        {
            parentTabularReportTemplate = tabularReportTemplate;
            HeaderName = anElement.Name;
        }

        /// <summary>
        /// Builds the group without a backing template element; each name becomes a property with
        /// no flags set.
        /// </summary>
        internal OverviewFeatureGroupTemplate(CustomTabularReportTemplate tabularReportTemplate, string sHeader, List<string> lsProps)
           : base(tabularReportTemplate, sHeader)
        {
            parentTabularReportTemplate = tabularReportTemplate;
            HeaderName = sHeader;
            foreach (string sPropName in lsProps)
            {
                TemplateProperty propNode = new TemplateProperty(sPropName);
                Properties.Add(propNode);
            }
            LoadOverviewDiagramObject();
        }

        internal bool LoadProperties()
        {
            // Returns false only when there is no repository connection; a missing diagram object
            // still yields true.
            if (RepositoryHolder.Connection == null) return false;

            foreach (EA.Attribute attribute in elementAsFeatureGroupTemplate.Attributes)
            {
                TemplateProperty propNode = new TemplateProperty(attribute);
                Properties.Add(propNode);
            }
            LoadOverviewDiagramObject();

            return true;
        }


        /// <summary>
        /// Looks first for a diagram object on the parent report template element's diagram, then
        /// on any diagram, and falls back to light grey when neither exists; returns whether a
        /// diagram object was found.
        /// </summary>
        internal bool LoadOverviewDiagramObject()
        {
            // get the diagram object on the parent report diagram that shows this element
            elementDiagObject = DiagramElementLoader.GetDiagramObjectForClientElementOnParentDiagramIfExists(elementAsFeatureGroupTemplate, parentTabularReportTemplate.elementAsTabularReportTemplate);
            if(elementDiagObject == null)
            {
                elementDiagObject = DiagramElementLoader.GetDiagramObjectForClientElementIfExists(elementAsFeatureGroupTemplate);
            }

            if (elementDiagObject == null)
            {
                BackgroundColor = new ColorValue(System.Drawing.Color.LightGray);
                return false;
            }

            BackgroundColor = new ColorValue(elementDiagObject.BackgroundColor);
            return true;
        }

        internal override Norvimex.TabularReports.Report.FeatureGroupHeader GetNewFeatureGroupHeader(FeatureGroupTemplate fgt)
        {
            return new FeatureGroupHeaderWriter(fgt);
        }

        internal override Norvimex.TabularReports.Report.FeatureGroupReport GetNewFeatureGroupReport(EA.Element element,FeatureGroupTemplate fgt)
        {
            return new FeatureGroupReportWriter(element, fgt);
        }
    }
}
