/*
 * A portfolio template whose constructor, after the base constructor has run, looks for the first
 * decoration whose element is a Text of subtype 76 and wraps it in a LegendBuilder held in
 * titleDecoration. That field stays null if no decoration matches. Its stereotype order is the one
 * stored in its diagram objects.
 */
using System.Collections.Generic;

namespace PortfolioDiagrams
{
    internal class DefaultPortfolioTemplate : Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract
    {
        internal App.DiagramMaintenance.LegendBuilder titleDecoration;
        internal DefaultPortfolioTemplate(string templatePackageGuid) : base(templatePackageGuid)
        {
            foreach (var diagramObject in decorationDiagramObjects)
            {
                var element = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(diagramObject.ElementID);
                if (element.Type == "Text" && element.Subtype == 76)
                {
                    titleDecoration = new App.DiagramMaintenance.LegendBuilder(element);
                    break;
                }
            }
        }

        internal override List<string> GetOrderedStereotypeList()
        {
            return diagramObjects.GetStereotypes();
        }

        internal EA.DiagramObject FindModelViewObject()
        {
            // The loop keeps scanning after a match, so the last ModelView decoration wins, and
            // null comes back when there is none.
            EA.DiagramObject modelViewLevels = null;
            foreach (var diagramObject in decorationDiagramObjects)
            {
                if (repo.GetElementByID(diagramObject.ElementID).Stereotype == "ModelView")
                {
                    modelViewLevels = diagramObject;
                }
            }
            return modelViewLevels;
        }
    }
}
