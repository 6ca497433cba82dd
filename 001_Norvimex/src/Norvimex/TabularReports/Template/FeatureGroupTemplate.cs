/*
 * Abstract base of a report feature group: it links the group to its report template and name, and
 * subclasses supply the header and report objects used to render it. The model-element constructor
 * takes the name from the element, while the name-only constructor used for custom templates
 * leaves the element unset.
 */
using EA;
using EADiagram = EA.Diagram;
using EAElement = EA.Element;

namespace Norvimex.TabularReports.Template
{
    abstract class FeatureGroupTemplate
    {
        internal TabularReportTemplateAbstract parentTabularReportTemplate;
        internal EAElement elementAsFeatureGroupTemplate;
        internal string sName;

        internal abstract Norvimex.TabularReports.Report.FeatureGroupHeader GetNewFeatureGroupHeader(FeatureGroupTemplate fgt);
        internal abstract Norvimex.TabularReports.Report.FeatureGroupReport GetNewFeatureGroupReport(EA.Element element, FeatureGroupTemplate fgt);

        internal FeatureGroupTemplate(TabularReportTemplate tabularReportTemplate, EAElement anElement)
        {
            parentTabularReportTemplate = tabularReportTemplate;
            elementAsFeatureGroupTemplate = anElement;
            sName = elementAsFeatureGroupTemplate.Name;
        }

        internal FeatureGroupTemplate(CustomTabularReportTemplate tabularReportTemplate, string someName)
        {
            parentTabularReportTemplate = tabularReportTemplate;
            sName = someName;
        }
    }
}
