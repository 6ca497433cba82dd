using System;

namespace PortfolioDiagrams
{
    /// <summary>
    /// One object of a portfolio template diagram with its nesting level, its position within the
    /// level (0 = topmost), its height and its offset below the topmost object of the parent level.
    /// </summary>
    internal class TemplateDiagramEntry
    {
        internal EA.DiagramObject TemplateObject;
        internal EA.DiagramObject Bounds => TemplateObject;
        internal EA.Element Element;
        internal short Level = -1;
        internal short LevelPosition = -1;
        internal int Height;
        internal int TopOffset = -1;

        internal TemplateDiagramEntry(EA.DiagramObject templateObject)
        {
            TemplateObject = templateObject;
            Element = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(templateObject.ElementID);
            // A top-level element of a known stereotype is the root (level 0), any other top-level
            // one a decoration (Int16.MaxValue); nested ones keep -1 until
            // TemplateDiagramEntryList assigns their level.
            if (Element.ParentID == 0)
            {
                Level = Norvimex.Utilities.StereotypeNames.IsNorvimexStereotype(Element.Stereotype) ? (short)0 : Int16.MaxValue;
            }
            // Positive height, because bottom is below top and therefore numerically smaller.
            Height = templateObject.top - templateObject.bottom;
        }
    }
}
