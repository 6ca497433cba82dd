/*
 * Represents a report template defined by a name, a modelling item type and a list of property
 * names rather than read from the model, and creates the matching persistent elements. The
 * constructor wraps the property names in a single Overview feature group. The static creation
 * method builds the template element, a child properties element carrying one attribute per name,
 * and a design diagram showing that child. It then places the template in the package tree. The
 * scope query is parsed from the notes of the template element.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EA;
using Norvimex.Utilities;
using App.DiagramMaintenance;
using App.Scopes;
using FeatureGroups;


namespace Norvimex.TabularReports.Template
{
    class CustomTabularReportTemplate : TabularReportTemplateAbstract
    {
        List<string> lsProperties;
        internal CustomTabularReportTemplate(string sTemplateName, ModelingItemType2 aModelingElementType, List<string> lsProps)
        {
            sName = sTemplateName;
            modelingItemType = aModelingElementType;
            lsProperties = lsProps;
            OverviewFeatureGroupTemplate tmpp = new OverviewFeatureGroupTemplate(this, "Overview", lsProperties);
            this.Add(tmpp);
        }

        /// <summary>
        /// Returns null when no prototype is given or the properties element cannot be created;
        /// otherwise returns the template element, and the out diagram is set once the diagram has
        /// been added.
        /// </summary>
        internal static EA.Element CreatePersistentTabularReportTemplateElement(EA.Element elementAsPrototype, string sTemplateName,
                    string sElmStereotype, List<String> lsProperties, out EA.Diagram tabularReportTemplateDiagram)
        {
            tabularReportTemplateDiagram = null;

            if (elementAsPrototype == null) return null;

            //
            // Create the tabular report template element
            //
            EA.Element tabularReportTemplateElm = ElementChangeService.AddElementToModel(elementAsPrototype, sTemplateName, "LABN_TabularReportTemplate", true);

            if (tabularReportTemplateElm != null)
            {
                //
                // Create the properties template element that will be used as the layout for the report
                //
                EA.Element propertiesTabularReportTemplateElm = ElementChangeService.AddElementToModel(tabularReportTemplateElm, StereotypeNames.FriendlyStereotype(sElmStereotype), "LABN_TabularPropertiesTemplate", true);
                if (propertiesTabularReportTemplateElm == null) return null;

                ElementAttributeHelper.AddAttributesToElement(propertiesTabularReportTemplateElm, lsProperties);

                propertiesTabularReportTemplateElm.Update();
                tabularReportTemplateElm.Update();
                //
                // Create a tabular report template design diagram
                //
                tabularReportTemplateDiagram = tabularReportTemplateElm.Diagrams.AddNew(tabularReportTemplateElm.Name, "Norvimex - Configuration::Tabular Report Template Design");
                tabularReportTemplateDiagram.ExtendedStyle = "HideEStereo=1";
                tabularReportTemplateDiagram.Update();
                tabularReportTemplateElm.Refresh();

                //
                // Create a DiagramObject for the properties template element so that we have a starting point to start designing the report
                //
                if (tabularReportTemplateDiagram != null)
                {
                    // A zero-sized rectangle at the origin puts the properties element on the
                    // diagram, so design can start from it.
                    EA.DiagramObject diagObj = tabularReportTemplateDiagram.DiagramObjects.AddNew(DiagramRects.MkRct(0, 0, 0, 0), "");
                    diagObj.ElementID = propertiesTabularReportTemplateElm.ElementID;
                    diagObj.Update();
                    tabularReportTemplateDiagram.Update();
                }
                //
                // Put the new element in its proper spot in the Package Tree
                //
                ScopeDiagramFactory.CreateScopeDiagram(tabularReportTemplateElm, false);
                RepositoryHolder.Connection.ElementRepository.ReloadPackage(tabularReportTemplateElm.PackageID);
            }

            return tabularReportTemplateElm;
        }

        /// <summary>
        /// Reads the query from the template element's notes; loading fails when no query can be
        /// parsed.
        /// </summary>
        internal override bool LoadQuerySelectingElementsInScope()
        {
            querySelectingElementsInScope = NoteQueryParser.GetContextTabularReportTemplatesOKQuery(elementAsTabularReportTemplate.Notes, modelingItemType, elementAsTabularReportTemplate, true);
            return querySelectingElementsInScope != null;
        }
    }
}
