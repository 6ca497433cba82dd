using System.Collections.Generic;
using DiagramConversion;
using Norvimex.ModelingLanguage;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Creates, opens and fills diagrams and finds their objects and elements, under the names the
    /// add-in uses.
    /// </summary>
    internal class DiagramElementLoader
    {
        /// <summary>
        /// Set while the add-in itself changes the model in an event handler.
        /// </summary>
        internal static bool IsInternalChange;

        /// <summary>
        /// The flag is a single static bool, so nested Begin and End calls do not stack: the first
        /// End clears it for every caller.
        /// </summary>
        internal static void BeginInternalChange()
        {
            IsInternalChange = true;
        }

        internal static void EndInternalChange()
        {
            IsInternalChange = false;
        }

        /// <summary>
        /// bRefresh defaults to true, so a caller that skips the argument always gets the refresh.
        /// </summary>
        internal static EA.Diagram CreateDiagram(string sDiagramName, EA.Element parentElement, string sDiagramType, bool bRefresh = true)
        {
            return DiagramHelper.AddDiagramToElement(sDiagramName, parentElement, sDiagramType, bRefresh);
        }

        internal static EA.Diagram CreateDiagram(string sDiagramName, EA.Package parentPackage, string sDiagramType, bool bRefresh = true)
        {
            return DiagramHelper.AddDiagramToPackage(sDiagramName, parentPackage, sDiagramType, bRefresh);
        }

        internal static EA.Diagram CreateDiagramFromTemplate(string diagramName, EA.Element parentElement, EA.Diagram templateDiagram)
        {
            return DiagramHelper.GetOrCreateDiagramFromTemplate(diagramName, parentElement, templateDiagram);
        }

        internal static void ApplyTemplateDiagram(EA.Diagram templateDiagram, EA.Diagram diagram)
        {
            DiagramHelper.CopyDiagramProperties(templateDiagram, diagram);
        }

        internal static EA.DiagramObject ApplyTemplateStyle(EA.DiagramObject templateDO, EA.DiagramObject recipientDO, int zOrder = 0)
        {
            return DiagramHelper.CopyDiagramObjectStyle(templateDO, recipientDO, zOrder);
        }

        internal static EA.DiagramObject CopyDiagramObjectStyle(EA.DiagramObject templateDO, EA.DiagramObject recipientDO, int zOrder = 0)
        {
            return DiagramHelper.CopyDiagramObjectStyle(templateDO, recipientDO, zOrder);
        }

        internal static EA.DiagramObject CopyDiagramObject(EA.Diagram diagram, EA.DiagramObject templateDO, int zOrder = 0)
        {
            return DiagramHelper.AddDiagramObjectFromTemplate(diagram, templateDO, zOrder);
        }

        /// <summary>
        /// liKeepElementIDs lists the elements whose objects stay on the diagram; the out count is
        /// reported alongside the result.
        /// </summary>
        internal static bool CleanUpDiagramObjects(EA.Diagram diagram, List<int> liKeepElementIDs, out int nbExceptionalElementIdsFound)
        {
            return DiagramHelper.RemoveDiagramObjectsExcept(diagram, liKeepElementIDs, out nbExceptionalElementIdsFound);
        }

        internal static EA.DiagramObject AddNote(EA.Diagram diagram, string sNoteElementName, string sNote, string sVersion, string sPositionInDiagram = null, int zOrder = 0)
        {
            return DiagramHelper.AddNoteToDiagram(diagram, sNoteElementName, sNote, sVersion, sPositionInDiagram, zOrder);
        }

        /// <summary>
        /// Saves the diagram and shows it again as stored.
        /// </summary>
        internal static void FinalizeDiagram(EA.Diagram diagram)
        {
            // Save first, then reload by id, so the diagram is shown as stored and not as held in
            // memory.
            diagram.Update();
            RepositoryHolder.Connection.ElementRepository.ReloadDiagram(diagram.DiagramID);
        }

        internal static void OpenDiagram(EA.Diagram diagram)
        {
            DiagramHelper.OpenDiagramInProject(diagram);
        }

        internal static void Reload()
        {
            DiagramHelper.ReloadCurrentDiagram();
        }

        /// <summary>
        /// Reloads only the current diagram, the same as Reload.
        /// </summary>
        internal static void RefreshEnvironment()
        {
            DiagramHelper.ReloadCurrentDiagram();
        }

        /// <summary>
        /// Reloads only the current diagram, the same as Reload.
        /// </summary>
        internal static void RefreshPluginMenus()
        {
            DiagramHelper.ReloadCurrentDiagram();
        }

        /// <summary>
        /// Saves the current diagram, the same as SetUndoPoint.
        /// </summary>
        internal static void ResetCache()
        {
            DiagramHelper.SaveCurrentDiagram();
        }

        /// <summary>
        /// Saves the current diagram, the same as ResetCache.
        /// </summary>
        internal static void SetUndoPoint()
        {
            DiagramHelper.SaveCurrentDiagram();
        }

        internal static EA.DiagramObject FindDiagramObject(EA.Element element, EA.Diagram diagram)
        {
            return DiagramHelper.FindDiagramObjectForElement(element, diagram);
        }

        /// <summary>
        /// Same lookup as FindDiagramObject, restricted to the given diagram.
        /// </summary>
        internal static EA.DiagramObject GetDiagramObjectForElement(EA.Element element, EA.Diagram diagram)
        {
            return DiagramHelper.FindDiagramObjectForElement(element, diagram);
        }

        /// <summary>
        /// The object of the element on the first diagram showing it.
        /// </summary>
        internal static EA.DiagramObject GetDiagramObjectForElement(EA.Element element)
        {
            return DiagramHelper.FindFirstDiagramObjectForElement(element);
        }

        /// <summary>
        /// Same lookup as the one-argument GetDiagramObjectForElement: the first diagram that shows
        /// the element.
        /// </summary>
        internal static EA.DiagramObject GetDiagramObjectForClientElementIfExists(EA.Element element)
        {
            return DiagramHelper.FindFirstDiagramObjectForElement(element);
        }

        internal static EA.DiagramObject GetDiagramObjectForClientElementOnParentDiagramIfExists(EA.Element element, EA.Element parentElementForDiagram)
        {
            return DiagramHelper.FindDiagramObjectInParentElement(element, parentElementForDiagram);
        }

        /// <summary>
        /// One entry per object of the diagram.
        /// </summary>
        internal static List<int> GetDiagramObjects(EA.Diagram diagram)
        {
            return DiagramHelper.GetDiagramObjectIds(diagram);
        }

        internal static List<EA.Element> GetDiagramElements(EA.Diagram diagram)
        {
            return DiagramHelper.GetSortedDiagramElements(diagram);
        }

        internal static EA.Collection GetDiagramElementsOfType(EA.Diagram diagram, ModelingItemType modelingItemType)
        {
            return DiagramHelper.GetElementsOfTypeInDiagram(diagram, modelingItemType);
        }

        internal static EA.Element[] GetScopeElements(EA.Diagram diagram, ModelingItemType modelingItemType)
        {
            return DiagramHelper.GetDiagramElementsOfType(diagram, modelingItemType);
        }

        internal static List<int> GetConnectorsFromActiveDiagram(EA.Diagram diagram, VisibilityFilter diagramLinkVisibility, ModelingItemType connectorModelingItemType, ModelingItemType startObjectModelingItemType, ModelingItemType endObjectModelingItemType)
        {
            // The cast between the two VisibilityFilter enums goes by underlying value, so both
            // must keep the same members with the same values.
            return DiagramHelper.GetConnectorIdsForDiagram(diagram, (DiagramConversion.VisibilityFilter)diagramLinkVisibility, connectorModelingItemType, startObjectModelingItemType, endObjectModelingItemType);
        }

        /// <summary>
        /// The part of a fully qualified diagram type after its qualifier, e.g. "Configuration::Scope".
        /// </summary>
        internal static string FindConfigurationValue(string sFullyQualifiedName, string sMandatoryDiagramQualifier)
        {
            return DiagramHelper.ExtractLocalName(sFullyQualifiedName, sMandatoryDiagramQualifier);
        }

        /// <summary>
        /// New diagrams of the Norvimex types get the standard treatment when created.
        /// </summary>
        internal static bool IsAutoDisplayDiagram(EA.Diagram diagram)
        {
            return DiagramHelper.IsNorvimexDiagram(diagram);
        }

        /// <summary>
        /// The template package prefilled for the type of the diagram; null when there is none or
        /// the diagram is itself a template.
        /// </summary>
        internal static EA.Package GetOwnerPackage(EA.Diagram diagram)
        {
            EA.Package templatesPackage = ConnectorCatalog.LanguageConfiguration.Instance.PrefilledDiagramTemplatesPackage;
            // The package is tested for null first because IsTemplateDiagram needs it; a template
            // diagram gets no template of its own.
            if (templatesPackage == null || DiagramHelper.IsTemplateDiagram(diagram, templatesPackage))
            {
                return null;
            }
            return DiagramHelper.FindTemplatePackageForDiagram(diagram, templatesPackage);
        }

        /// <summary>
        /// A diagram is writable when it is not locked, neither as a whole nor for the user.
        /// </summary>
        internal static bool CheckDiagramWritable(int iDiagramId)
        {
            EA.Diagram diagram = RepositoryHolder.Connection.ElementRepository.GetDiagramByID(iDiagramId);
            // An unknown id gives no diagram and counts as not writable.
            if (diagram == null || diagram.IsLocked)
            {
                return false;
            }
            // A null list of locked ids is taken as no lock at all, so the diagram counts as
            // writable.
            List<int> lockedDiagramIds = DiagramQueries.GetLockedDiagramIds();
            return lockedDiagramIds == null || !lockedDiagramIds.Contains(iDiagramId);
        }
    }
}
