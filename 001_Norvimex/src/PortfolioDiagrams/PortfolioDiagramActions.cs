/*
 * Sends portfolio diagram generation for one element node to a generator, chosen by template
 * class, template type and node stereotype. It also deletes generated diagrams, with optional
 * confirmation. Each generator is constructed only for its side effects, and any other combination
 * produces nothing.
 */
using EA;
using Norvimex;
using Norvimex.DiagramGeneration;


namespace PortfolioDiagrams
{
    internal class PortfolioDiagramActions
    {
        internal static Norvimex.Utilities.IAddinServices CurrentServices
        { get { return Norvimex.Utilities.IAddinServices.GetInstance(); } }

        /// <summary>
        /// Generates the OBO diagrams
        /// </summary>
        internal static void GenerateForTemplate(ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template)
        {
            if (template is TopLevelPortfolioTemplate)
            {
                TopLevelPortfolioTemplate pTemplate = template as TopLevelPortfolioTemplate;

                if (template.templateType == "APP_OBO")
                {
                    new PortfolioDiagramBuilder(NorvimexElement, template);
                }
                else if (template.templateType == "FAL_FAorFB")
                {
                    // For "FAL_FAorFB", a FunctionalArea gets its own diagram, while a
                    // FunctionalBlock is drawn together with its parent; other stereotypes do
                    // nothing.
                    if (NorvimexElement.Stereotype == Norvimex.Utilities.StereotypeNames.LanguagePrefix + "FunctionalArea")
                        new PortfolioDiagram(NorvimexElement, pTemplate, false);
                    else if (NorvimexElement.Stereotype == Norvimex.Utilities.StereotypeNames.LanguagePrefix + "FunctionalBlock")
                    {
                        // The parent is built without a hierarchy, so it has no child nodes. Only
                        // its Realization-connected Application elements are loaded before the
                        // block diagram is created.
                        ElementNode parentFA = new ElementNode(App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(NorvimexElement.SourceElement.ParentID));
                        parentFA.LoadMatchingElements(Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Realization", Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Application", false);
                        new ComponentBlockDiagram(parentFA, NorvimexElement, pTemplate);
                    }
                }
            }
            else if (template is DefaultPortfolioTemplate)
            {
                new SummaryDiagramGenerator(NorvimexElement, template as DefaultPortfolioTemplate);
            }
        }

        internal static bool deletePortfolioDiagrams(bool bAskConfirmation)
        {
            // Declining the dialog returns false without deleting anything; passing false skips
            // the question entirely.
            if (bAskConfirmation)
                if (!Utilities.ConfirmationDialog.AskYesNo("Are you sure?", "Delete all generated application portfolio diagrams"))
                    return false;
            return PortfolioDiagramBuilder.DeleteGeneratedDiagrams();
        }
    }
}
