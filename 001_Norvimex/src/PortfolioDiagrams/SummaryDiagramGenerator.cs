using System.Collections.Generic;
using Norvimex.DiagramGeneration;

namespace PortfolioDiagrams
{
    /// <summary>
    /// Generates the portfolio diagram of a functional domain: its nested elements coloured by the
    /// number of applications realizing them, plus a model view listing those applications.
    /// </summary>
    internal class SummaryDiagramGenerator : PortfolioDiagramBuilder
    {
        internal SummaryDiagramGenerator(ElementNode NorvimexElement, DefaultPortfolioTemplate template) : base(NorvimexElement, template)
        {
        }

        protected override void AddAppListObject(ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template)
        {
            EA.DiagramObject appListObject = ((DefaultPortfolioTemplate)template).FindModelViewObject();
            if (appListObject == null)
            {
                return;
            }
            EA.Element appListElement = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(appListObject.ElementID);

            EA.Element modelViewElement = NorvimexElement.SourceElement.Elements.AddNew(appListElement.Name, "ModelView");
            modelViewElement.Version = "GENERATED";
            modelViewElement.Update();

            // The placeholders (1) and (2) are replaced textually below, so the query must contain
            // each of them exactly once.
            string sql = "select distinct o.name as 'Application Name' from t_object o, t_connector t " +
                "where o.stereotype = 'LABN_Application' and " +
                "t.start_object_id = o.object_id and t.end_object_id in (1) and o.Package_ID in (2) " +
                "order by o.name";

            // (1): this element and every element nested in it.
            string elementIds = "";
            foreach (int id in NorvimexElement.CollectIds())
            {
                if (elementIds.Length > 0) elementIds += ",";
                elementIds += id.ToString();
            }
            // (2): the packages of the application catalog.
            string catalogPackageIds = new App.DiagramMaintenance.CategoryDefinition("LNCAT_Application", null).GetPackageIdsCsv(true);

            // An empty id list would give "in ()", which is invalid SQL; "0" matches nothing.
            if (string.IsNullOrEmpty(elementIds)) elementIds = "0";
            if (string.IsNullOrEmpty(catalogPackageIds)) catalogPackageIds = "0";
            sql = sql.Replace("(1)", "(" + elementIds + ")").Replace("(2)", "(" + catalogPackageIds + ")");

            // Only the first ViewProperties tag is rewritten; "<memo>" marks that the content is
            // held in Notes.
            foreach (EA.TaggedValue tag in modelViewElement.TaggedValues)
            {
                if (tag.Name == "ViewProperties")
                {
                    tag.Notes = "<modelview><source customSQL=\"" + sql + "\"/></modelview>";
                    tag.Value = "<memo>";
                    tag.Update();
                    break;
                }
            }

            // The list object takes the template object's place.
            string position = App.DiagramMaintenance.DiagramRects.ToPositionString(appListObject.left, appListObject.right, appListObject.top, appListObject.bottom);
            EA.DiagramObject newObject = generatedDiagram.DiagramObjects.AddNew(position, "");
            newObject.ElementID = modelViewElement.ElementID;
            newObject.Update();
        }

        protected override EA.DiagramObject AddDiagramObject(EA.Diagram diagram, ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template, short level, int top, short levelPosition, bool alreadyExistingElement)
        {
            if (diagram == null)
            {
                return null;
            }
            TemplateDiagramEntry entry = template.diagramObjects.GetEntry(level, levelPosition);
            EA.DiagramObject diagramObject = null;
            // When the stereotypes differ, nothing is drawn and null is returned.
            if (NorvimexElement.Stereotype == entry.Element.Stereotype)
            {
                diagramObject = AddDiagramObject(diagram, entry.TemplateObject, top, top - entry.Height, template.diagramObjects.LevelCount + 1 - level, NorvimexElement.SourceElement);

                // The innermost elements are coloured after the legend entry "0", "1" or
                // "2 or more" that matches the number of applications realizing them (the
                // larger of the preloaded matches and a fresh count, which both hold them).
                if (level == 2 || (level == 1 && NorvimexElement.ChildNodes == null))
                {
                    EA.Collection realizing = App.DiagramMaintenance.ConnectorQueries.GetConnectedElements(NorvimexElement.SourceElement, false, Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Realization", Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Application", null);
                    int applicationCount = System.Math.Max(NorvimexElement.MatchingElements != null ? NorvimexElement.MatchingElements.Count : 0, realizing != null ? realizing.Count : 0);

                    App.DiagramMaintenance.LegendBuilder legend = ((DefaultPortfolioTemplate)template).titleDecoration;
                    if (legend != null && legend.PropertyStyles != null)
                    {
                        // The indexer throws when a key is absent, so the legend must define "0",
                        // "1" and "2 or more".
                        Dictionary<string, App.DiagramMaintenance.LegendProperty> styles = legend.PropertyStyles;
                        App.DiagramMaintenance.LegendProperty style = styles[applicationCount == 0 ? "0" : applicationCount == 1 ? "1" : "2 or more"];
                        diagramObject.BackgroundColor = style.GetBackgroundColor();
                        diagramObject.BorderColor = style.GetPenColor();
                    }
                }
                diagramObject.Update();
            }
            return diagramObject;
        }
    }
}
