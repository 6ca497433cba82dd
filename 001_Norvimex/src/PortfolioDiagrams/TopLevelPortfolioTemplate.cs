/*
 * A portfolio template built from a package or a package GUID, which derives its stereotype order
 * from its entries. It collects, in enumeration order, the stereotype of each entry at level
 * position 0.
 */
using System.Collections.Generic;

namespace PortfolioDiagrams
{
    internal class TopLevelPortfolioTemplate : Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract
    {
        internal TopLevelPortfolioTemplate(EA.Package templatePackage) : base(templatePackage)
        {
        }

        internal TopLevelPortfolioTemplate(string templatePackageGUID) : base(templatePackageGUID)
        {
        }

        internal override List<string> GetOrderedStereotypeList()
        {
            List<string> NorvimexElementTypes = new List<string>();
            foreach (TemplateDiagramEntry entry in diagramObjects)
            {
                // Entries whose Level is LevelCount or above are left out.
                if (entry.Level < diagramObjects.LevelCount && entry.LevelPosition == 0)
                {
                    NorvimexElementTypes.Add(entry.Element.Stereotype);
                }
            }
            return NorvimexElementTypes;
        }
    }
}
