using System;
using System.Collections.Generic;
using PortfolioDiagrams;

namespace Norvimex.DiagramGeneration
{
    /// <summary>
    /// A portfolio diagram template: the first diagram of a template package, its content objects
    /// arranged by nesting level and its decoration objects (top-level objects of no known
    /// stereotype).
    /// </summary>
    internal abstract class TemplatePortfolioDiagramAbstract
    {
        /// <summary>
        /// Vertical gap between two generated objects.
        /// </summary>
        internal const int diagramObjectInterspace = 10;

        internal string templateType;
        internal EA.Diagram templateDiagram;
        internal TemplateDiagramEntryList diagramObjects = new TemplateDiagramEntryList();
        internal List<EA.DiagramObject> decorationDiagramObjects = new List<EA.DiagramObject>();
        protected EA.Repository repo = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;

        internal TemplatePortfolioDiagramAbstract(string templatePackageGuid)
            : this(App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetPackageByGuid(templatePackageGuid))
        {
        }

        internal TemplatePortfolioDiagramAbstract(EA.Package templatePackage)
        {
            templateDiagram = templatePackage.Diagrams.GetAt(0);
            foreach (EA.DiagramObject diagramObject in templateDiagram.DiagramObjects)
            {
                TemplateDiagramEntry entry = new TemplateDiagramEntry(diagramObject);
                if (entry.Level == Int16.MaxValue)
                {
                    decorationDiagramObjects.Add(diagramObject);
                }
                diagramObjects.Add(entry);
            }
            diagramObjects.SortAndAssignLevels();
        }

        internal abstract List<string> GetOrderedStereotypeList();
    }
}
