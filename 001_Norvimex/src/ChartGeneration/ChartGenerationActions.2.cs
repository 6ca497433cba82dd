/*
 * Entry points for generating and deleting charts on repository diagrams.
 * ShowChartGenerationDialog reloads the shared ChartGenerationInfoContainer and classifies the
 * selected element. It then either generates charts at once or opens ChartGenerationForm with the
 * detected target. GenerateChartsForPrototypes walks the container's prototypes and their
 * generators as a batch, with nested progress trackers and cancellation.
 * GenerateChartsForStereotype runs all generators for one element. Both generation methods read
 * ElementPrototypes from the container, which in this code is cleared and loaded only by
 * ShowChartGenerationDialog.
 */
using System;
using System.Collections.Generic; 
using System.Windows.Forms;
using EA;
using ProgressReporting;
using UserMessaging;
using TabularReports;
using Norvimex.CoreTypeWrappers;
using Norvimex.ChartGeneration;
using EaProcesses;
using ElementIterators;
using ProjectTasks;

namespace ChartGeneration
{
    class ChartGenerationActions
    {
        internal static bool ShowChartGenerationDialog(
            Element elmSelectedByUser)
        {
            bool bResult = false;
            // Stays Undefined when nothing is selected or the selection matches none of the cases
            // below, and the form then opens without a detected target.
            ChartGenerationTarget aSelectionAsciGenerationItemType = ChartGenerationTarget.Undefined;

            try
            {
                ChartGenerationInfoContainer aChartGenerationInfoContainer = ChartGenerationInfoContainer.Instance;
                // Clear comes before Load so prototypes from an earlier run are dropped. A failed
                // load returns false before any dialog appears.
                aChartGenerationInfoContainer.Clear();

                if (!aChartGenerationInfoContainer.Load(true))
                {
                    return false;
                }

                // The checks run in this order: a prototype element wins over a generator element,
                // and the stereotype lookup happens only when neither applies.
                if (elmSelectedByUser != null)
                {
                    if (aChartGenerationInfoContainer.IsChartGenerationElementPrototype(elmSelectedByUser))
                    {
                        aSelectionAsciGenerationItemType = ChartGenerationTarget.ChartGenerationElementPrototype;
                    }
                    else if (ChartGeneratorBase.IsChartGenerator(elmSelectedByUser))
                    {
                        aSelectionAsciGenerationItemType = ChartGenerationTarget.ChartGenerator;
                    }
                    else if (
                                aChartGenerationInfoContainer.HasElementPrototypeWithStereotype(
                                    MetamodelSupport.StereotypeHelper.GetStereotype(elmSelectedByUser)))
                    {
                        // Direct path: the element's stereotype has a prototype, so charts are
                        // built at once without the form. Open diagrams are then refreshed and the
                        // cursor is reset.
                        Cursor.Current = Cursors.WaitCursor;
                        aSelectionAsciGenerationItemType = ChartGenerationTarget.UserElementThatHasChartGenerationElementPrototypeWithStereotype;                        
                        bResult = GenerateChartsForStereotype(elmSelectedByUser);
                        EaSession.Current.Repository.RefreshOpenDiagrams(true);
                        Cursor.Current = Cursors.Default;
                        return bResult;                        
                    }
                }

                return ChartGenerationForm.OpenForSelection(
                    elmSelectedByUser,
                    aSelectionAsciGenerationItemType);
            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user instead of being rethrown, and the method then
                // returns bResult.
                ErrorReporter.ShowError(ex.Message, false);
            }

            return bResult;
        }

        internal static bool GenerateChartsForPrototypes(
          List<string> lselectedElementPrototypes,
          List<string> lselectedChartGenerators,
          IProgress<string> progressDescriptionUpdateProvider,
          IProgress<int> progressPercentageUpdateProvider,
          IProgress<int> progressLocalPositionUpdateProvider)
        {
            if (EaSession.Current == null)
            {
                return false;
            }

            // The outer tracker is sized by the number of selected prototype names, not by the
            // container's prototype count, and it advances one step per matched prototype.
            int numberOfElementPrototypesToProcess = lselectedElementPrototypes.Count;
            LNProgressTracker aProgressTracker = new ProgressTracker(
                progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider,
                numberOfElementPrototypesToProcess);

            foreach (ChartGenerationElementPrototype aChartGenerationElementPrototype in ChartGenerationInfoContainer.Instance.ElementPrototypes)
            {
                if (SelectionHelper.IsSelected(
                        aChartGenerationElementPrototype.PrototypeElement.Name,
                        lselectedElementPrototypes))
                {
                    aProgressTracker.ReportProgressDescription("Processing Element Prototype: " + aChartGenerationElementPrototype.PrototypeElement.Name);

                    // An empty generator selection means every generator of the prototype. For
                    // example, selecting none for a prototype with 3 generators sizes the sub
                    // tracker at 3.
                    int numberOfChartGeneratorsToProcess = 
                        lselectedChartGenerators.Count > 0 ?  lselectedChartGenerators.Count : aChartGenerationElementPrototype.ChartGenerators.Count;

                    LNProgressTracker aChartGeneratorProgressTracker =
                        new SubProgressTracker(
                            aProgressTracker,
                            numberOfChartGeneratorsToProcess,
                            ProgressReportMode.NoReport);

                    foreach (ChartGeneratorBase aChartGenerator in
                                    aChartGenerationElementPrototype.ChartGenerators)
                    {
                        // Same rule as the count above: a generator runs if it is named in the
                        // selection or if the selection is empty.
                        if ((SelectionHelper.IsSelected(
                                aChartGenerator.ChartGeneratorElement.Name,
                                lselectedChartGenerators))
                            || (lselectedChartGenerators.Count <= 0))
                        {
                            // A generator without an InstanceQuery is skipped and does not advance
                            // its tracker.
                            if (!string.IsNullOrEmpty(aChartGenerator.InstanceQuery))
                            {
                                aChartGeneratorProgressTracker.ReportProgressDescription(
                                    "- Running Chart Generator: " + aChartGenerator.DisplayName);

                                HierarchyIteratorAsPackage aPrototypeElementIterator =
                                        aChartGenerator.CreatePrototypeInstanceIterator();

                                // The innermost tracker is sized by the iterator's element count
                                // and reports its local position once per instance.
                                LNProgressTracker aPrototypeElementIteratorProgressTracker =
                                new SubProgressTracker(
                                    aChartGeneratorProgressTracker,
                                    aPrototypeElementIterator.ElementCount,
                                    ProgressReportMode.ReportLocalPosition);

                                foreach (Element aChartGenerationElementPrototypeInstance in
                                    aPrototypeElementIterator)
                                {
                                    // Cancellation is checked before each instance. Returning
                                    // false here does not undo charts already generated earlier in
                                    // this run.
                                    if(ProgressTracker.CancellationRequested)
                                    {
                                        return false;
                                    }

                                    // Passing false keeps diagrams from being opened during the
                                    // batch.
                                    aChartGenerator.GenerateChart(
                                        aChartGenerationElementPrototypeInstance, false);

                                    aPrototypeElementIteratorProgressTracker.IncrementLocalPositionAndReportProgress();
                                }

                                aChartGeneratorProgressTracker.IncrementLocalPositionAndReportProgress();
                            }
                        }
                    }

                    aProgressTracker.IncrementLocalPositionAndReportProgress();
                    // Report_Done is called once per matched prototype, after that prototype's
                    // step has been counted.
                    aProgressTracker.Report_Done();
                }
            }

            return true;
        }

        /// <summary>
        /// Matches prototypes by exact, case-sensitive stereotype string equality and runs every
        /// generator of each match with diagram activation. It returns false at the first generator
        /// that fails, and also when there is no EA session. It does not refresh diagrams itself;
        /// ShowChartGenerationDialog does that afterwards.
        /// </summary>
        internal static bool GenerateChartsForStereotype(
           Element elmSelectedByUser)
        {
            if (EaSession.Current == null)
            {
                return false;
            }

            foreach (ChartGenerationElementPrototype aChartGenerationElementPrototype in ChartGenerationInfoContainer.Instance.ElementPrototypes)
            {
                if (elmSelectedByUser.Stereotype == 
                    aChartGenerationElementPrototype.PrototypeElement.Stereotype)
                {
                    foreach(ChartGeneratorBase aChartGenerator in 
                        aChartGenerationElementPrototype.ChartGenerators)
                    {
                        if (!aChartGenerator.GenerateChart(
                            elmSelectedByUser,
                            true))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        internal static bool DeleteGeneratedCharts(
           bool bAskConfirmation, 
           IProgress<string> progressDescriptionUpdateProvider,
           IProgress<int> progressPercentageUpdateProvider,
           IProgress<int> progressLocalPositionUpdateProvider)
        {
            // When bAskConfirmation is false there is no prompt. A declined confirmation returns
            // false before anything is deleted.
            if (bAskConfirmation)
            {
                if (!UserDialogs.Confirm(
                    "Are you sure?",
                    "Delete all generated charts"))
                {
                    return false;
                }
            }            

            Cursor.Current = Cursors.WaitCursor;

            // The total is 2 steps. This method advances one of them after
            // DeleteChartsFromDiagrams returns, and that routine receives the tracker for its own
            // reporting.
            ProgressTracker aDeletionProgressTracker = new ProgressTracker(
                progressDescriptionUpdateProvider, progressPercentageUpdateProvider, progressLocalPositionUpdateProvider, 2);

            aDeletionProgressTracker.ReportProgressDescription("Deletion of generated charts");

            bool bResult = 
                ChartGenerationContext.DeleteChartsFromDiagrams(
                    aDeletionProgressTracker);

            aDeletionProgressTracker.IncrementLocalPositionAndReportProgress();

            aDeletionProgressTracker.Report_Done();
            
            // The deletion routine's result is returned unchanged.
            Cursor.Current = Cursors.Default;

            return bResult;
        }      
    }
}
