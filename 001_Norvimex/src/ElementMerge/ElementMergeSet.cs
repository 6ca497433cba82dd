/*
 * Collects the elements currently selected in the EA repository into a list keyed and sorted by
 * name, then merges every one of them except a chosen target into that target. CreateFromSelection
 * builds and validates the set. The caller then sets TargetElement and calls MergeIntoTarget,
 * which fills SourceElements and runs ExecuteMerge. TryMerge is a shortcut for one source and one
 * target. ExecuteMerge runs six repository steps in a fixed order over the shared SourceElements
 * and TargetElement, and stops at the first step that fails.
 */
using System;
using System.Collections.Generic;
using EA;
using Element = EA.Element;

namespace ElementMerge
{
    /// <summary>
    /// Keys are element names, so names must be unique within one set, and enumeration yields
    /// elements in sorted name order.
    /// </summary>
    internal class ElementMergeSet : SortedList<string, Element>
    {
        /// <summary>
        /// The type and stereotype of the first selected element; every later element must match
        /// both.
        /// </summary>
        internal string ElementType;
        internal string ElementStereotype;
        internal Element TargetElement; // element to be preserved
        /// <summary>
        /// Filled by MergeIntoTarget or by TryMerge's initializer, never by CreateFromSelection.
        /// </summary>
        internal List<Element> SourceElements = new List<Element>(); // other elements to be removed

        // EA repository
        private readonly Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;

        // -----------------------------------------------------
        // Class constructor
        // -----------------------------------------------------
        internal ElementMergeSet()
        {

        }

        internal static ElementMergeSet CreateFromSelection()
        {
            var mergeLists = new ElementMergeSet();
            var m = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            var lbEaSelection = m.CurrentSelection;

            // Returns null after showing an error when an item is not an element, is locked,
            // repeats an earlier name or differs in type or stereotype; a selection with fewer
            // than two elements also yields null.
            for (short i = 0; i < lbEaSelection.List.Count; i++)
            {
                EAContext eaContext = lbEaSelection.List.GetAt(i);
                if (eaContext.ContextType != ObjectType.otElement)
                {
                    Utilities.MessageHelper.ShowError("Selected items must be elements", false);
                    return null;
                }
                var element = m.GetElementByGuid(eaContext.ElementGUID);
                if (RejectLocked(element)) return null;

                // The first element fixes the type and stereotype that the rest are checked
                // against; it needs no duplicate-name check because the set is still empty.
                if (mergeLists.Count == 0)
                {
                    mergeLists.ElementType = element.Type;
                    mergeLists.ElementStereotype = element.Stereotype;
                }
                else if(mergeLists.ContainsKey(element.Name))
                {
                    Utilities.MessageHelper.ShowError("Elements must have different names", false);
                    return null;
                }
                else if (mergeLists.ElementType != element.Type || mergeLists.ElementStereotype != element.Stereotype)
                {
                    Utilities.MessageHelper.ShowError("Elements must be of the same type", false);
                    return null;
                }

                // The ContainsKey check above keeps Add from throwing on a repeated name.
                mergeLists.Add(element.Name, element);
            }

            if (mergeLists.Count < 2)
            {
                Utilities.MessageHelper.ShowError("You need to select at least 2 elements", false);
                return null;
            }

            return mergeLists;
        }

        /// <summary>
        /// Returns true when the element is locked, and shows an error unless bShowError is false.
        /// </summary>
        internal static bool RejectLocked(Element element, bool bShowError = true)
        {
            if (element.Locked)
            {
                if(bShowError) Utilities.MessageHelper.ShowError("Locked element '" + element.Name + "' cannot be merged", false);
                return true;
            }

            return false;
        }

        internal static bool TryMerge(Element sourceElement, Element targetElement)
        {
            // CanMerge is checked first, then both elements for locks; any refusal returns false
            // before anything in the model changes.
            if (!App.DiagramMaintenance.ElementQueries.CanMerge(sourceElement, targetElement, true)
                || RejectLocked(sourceElement) || RejectLocked(targetElement)) return false;
            
            // The collection initializer adds sourceElement to the existing SourceElements list;
            // the sorted list itself stays empty, and ExecuteMerge only reads SourceElements and
            // TargetElement.
            return new ElementMergeSet { SourceElements = { sourceElement }, TargetElement = targetElement }.ExecuteMerge();
        }

        internal bool MergeIntoTarget()
        {
            // note that the merge list includes also the selected element to be preserved because the base
            // class is a sorted list, so we need to exclude it now
            foreach (var item in this)
            {
                // Matching by name is enough to exclude the target, because keys in the set are
                // unique.
                if (item.Key != TargetElement.Name)
                    SourceElements.Add(item.Value);
            }
            return ExecuteMerge();
        }

        private bool ExecuteMerge()
        {
            repository.SaveAllDiagrams();

            // the basic steps get done in exactly this order
            bool result = RedirectConnectors() && TransferChildren() && RefreshTarget() && RedirectReferences() && RepairNesting() && DeleteSourceElements();

            // The target's package is reloaded whether or not the steps succeeded; because &&
            // short-circuits, a failed step leaves all later steps unrun while earlier changes are
            // kept.
            repository.ReloadPackage(TargetElement.PackageID);

            return result;
        }

        /// <summary>
        /// Any connectors that were flowing into or out of any of the elements to be merged now need to flow into
        /// or out of that preserved element
        /// </summary>
        internal bool RedirectConnectors()
        {
            foreach (var element in SourceElements)
            {
                foreach (int connectorId in App.DiagramMaintenance.ConnectorQueries.GetConveyedConnectorIds(element))
                {
                    var connector = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetConnectorByID(connectorId);
                    // A connector id that does not resolve stops the whole step with false;
                    // connectors already redirected for this or earlier source elements stay
                    // redirected.
                    if (connector == null) return false;
                    App.DiagramMaintenance.ConnectorCreator.ReplaceConveyedItem(connector, element, TargetElement);
                }
            }
            return true;
        }

        internal bool TransferChildren()
        {
            try
            {
                // Any exception from reassigning connectors becomes false, so ExecuteMerge skips
                // the later steps.
                foreach (var mergedElement in SourceElements)
                    App.DiagramMaintenance.ConnectorQueries.ReassignConnectors(mergedElement, TargetElement);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        internal bool RefreshTarget()
        {
            // Runs once on the target, after the connectors from all sources have been moved onto
            // it.
            return App.DiagramMaintenance.ElementChangeService.RemoveDuplicateConnectors(TargetElement);
        }

        internal bool RedirectReferences()
        {
            foreach (var mergedElement in SourceElements)
            {
                // Stops at the first source whose diagram objects cannot be moved.
                if (!App.DiagramMaintenance.ElementChangeService.MoveDiagramObjects(mergedElement, TargetElement)) return false;
            }
            return true;
        }

        private bool RepairNesting()
        {
            foreach (var mergedElement in SourceElements)
            {
                // Stops at the first source whose children and diagrams cannot be moved.
                if (!App.DiagramMaintenance.ElementChangeService.MoveChildrenAndDiagrams(mergedElement, TargetElement)) return false;
            }
            return true;
        }

        private bool DeleteSourceElements()
        {
            // Deletes from the last source to the first; a null entry or a failed deletion stops
            // the loop, which leaves the sources before it undeleted.
            for (int i = SourceElements.Count - 1; i >= 0; i--)
            {
                var element = SourceElements[i];
                if (element == null || !App.DiagramMaintenance.ElementChangeService.DeleteElement(element)) return false;
            }

            return true;
        }
    }
}
