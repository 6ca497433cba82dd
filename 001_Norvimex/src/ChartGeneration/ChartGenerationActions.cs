/*
 * Runs chart generation for a single chosen element, for a batch selection, or for every group
 * matching an element's stereotype, and deletes generated charts. All paths use the shared
 * ChartGroupRegistry singleton, whose groups pair a prototype element with its chart generators.
 * GenerateChartForElement is the only method here that resets and reloads the registry; the batch
 * and stereotype methods read its Groups as they stand. Batch generation and deletion report
 * through nested progress trackers fed by the caller's IProgress callbacks.
 */
using App.DiagramMaintenance;
using App.Scopes;
using Hierarchy;
using Norvimex.CoreTypeWrappers;
using Norvimex.Utilities;
using System;
using System.Collections.Generic;
using Utilities;
using static Hierarchy.StereotypeMatcher;
using Forms = System.Windows.Forms;

namespace ChartGeneration
{
    /// <summary>
    /// This class holds chart generation functions that can 
    /// generate charts from various input conditions.
    /// </summary>
    internal class ChartGenerationActions
    {
        //-------------------------------------
        internal static bool GenerateChartForElement(EA.Element elmSelectedByUser)
        {
            bool bOutputGenerated = false;
            // Stays Undefined when no element is given or none of the checks below match, and is
            // passed to the form as is.
            ChartGenerationElementKind theRequestedUsecase = ChartGenerationElementKind.Undefined;
            try
            {
                ChartGroupRegistry chartConfig = ChartGroupRegistry.Instance;
                // The registry is cleared and loaded again on every call; a failed load returns
                // false before any generation or form.
                chartConfig.Reset();
                if (!chartConfig.EnsureLoaded(true))
                {
                    return false;
                }

                // determine what to do
                if (elmSelectedByUser != null)
                {
                    // The checks run in this order, so an element that is itself a registered
                    // prototype is treated as one even if it also passes the later checks.
                    if (chartConfig.ContainsElement(elmSelectedByUser))
                    {
                        theRequestedUsecase = ChartGenerationElementKind.ChartGenerationElementPrototype;
                    }
                    else if (ChartGenerator2.IsChartElement(elmSelectedByUser))
                    {
                        theRequestedUsecase = ChartGenerationElementKind.ChartGenerator;
                    }
                    else if (chartConfig.HasGroup(ModelingItemType2.GetStereotype(elmSelectedByUser)))
                    {
                        Forms.Cursor.Current = Forms.Cursors.WaitCursor; //this could take some time
                        theRequestedUsecase = ChartGenerationElementKind.UserElementThatHasChartGenerationElementPrototypeWithStereotype;
                        // Only this case generates directly and returns; the other cases fall
                        // through to the form with their kind set.
                        bOutputGenerated = GenerateChartsForStereotype(elmSelectedByUser);
                        // always refresh open diagrams as it is a cheap call 
                        RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
                        Forms.Cursor.Current = Forms.Cursors.Default;
                        return bOutputGenerated;
                    }
                }

                // deal with other tasks
                return Norvimex.ChartGeneration.ChartGenerationForm.ShowForElement(elmSelectedByUser, theRequestedUsecase);
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown; the result is false unless generation had
                // already succeeded before the exception.
                MessageHelper.ShowError(ex.Message, false);
            }
            return bOutputGenerated;
        }


        //-------------------------------------------
        internal static bool GenerateChartsForSelection(
            List<string> lselectedElementPrototypes,
            List<string> lselectedChartGenerators,
            IProgress<string> progressDescriptionUpdateProvider,
            IProgress<int> progressPercentageUpdateProvider,
            IProgress<int> progressLocalPositionUpdateProvider)
        {
            if (RepositoryHolder.Connection == null)
            {
                return false;
            }

            // The root tracker has one step per selected prototype name and advances once per
            // matching group.
            int nNumberOfSelected = lselectedElementPrototypes.Count;
            Norvimex.CoreTypeWrappers.LNProgressTracker rootProgTr = new ProgressTracker(
                progressDescriptionUpdateProvider,
                progressPercentageUpdateProvider,
                progressLocalPositionUpdateProvider,
                nNumberOfSelected);

            foreach (ElementChartGroup t1 in ChartGroupRegistry.Instance.Groups)
            {
                if (IsStringIncludedInListOfStrings(t1.PrototypeElement.Name, lselectedElementPrototypes) == false)
                {
                    continue;
                }

                rootProgTr.ReportProgressDescription("Processing Element Prototype: " + t1.PrototypeElement.Name);
                // An empty generator selection means every generator of the group runs, so the
                // step count is the group's generator count; for example, 0 selected and 3
                // generators gives 3 steps.
                int mMulti2 = lselectedChartGenerators.Count > 0
                                ? lselectedChartGenerators.Count
                                : t1.Generators.Count;
                Norvimex.CoreTypeWrappers.LNProgressTracker chartGenProgTr = new SubProgressTracker(rootProgTr, mMulti2, ReportPlacement.NoReport);

                foreach (ChartGenerator2 t2 in t1.Generators)
                {
                    if (IsStringIncludedInListOfStrings((t2).TemplateChart.Name, lselectedChartGenerators)
                        || lselectedChartGenerators.Count <= 0)
                    {
                        // Generators without a notes template are skipped.
                        if (string.IsNullOrEmpty(t2.NotesTemplate))
                        {
                            continue;
                        }

                        chartGenProgTr.ReportProgressDescription("- Running Chart Generator: " + t2.TemplateChartName);

                        // Each generator charts every element it returns, with one sub-step per
                        // element.
                        ScopeOfProcessingCollection relevantTreeObjects = t2.GetPrototypeElements();
                        Norvimex.CoreTypeWrappers.LNProgressTracker progressEstimationChartPerGenerator =
                            new SubProgressTracker(
                                chartGenProgTr,
                                relevantTreeObjects.Count,
                                ReportPlacement.ReportLocalPosition);

                        foreach (EA.Element e in relevantTreeObjects)
                        {
                            // Cancellation is checked before each element and returns false at
                            // once; charts already generated in this run are not undone here.
                            if (ProgressTracker.IsCancellationRequested)
                            {
                                return false;
                            }

                            // Passes false as the second argument, where the single-element path
                            // passes true, and ignores the return value.
                            t2.GenerateChart(e, false);
                            progressEstimationChartPerGenerator.IncrementLocalPositionAndReportProgress();
                        }

                        chartGenProgTr.IncrementLocalPositionAndReportProgress();
                    }
                }

                rootProgTr.IncrementLocalPositionAndReportProgress();
                rootProgTr.Report_Done();
            }

            // Also true when no group matched the selection.
            return true;
        }

        //---------------------------------------------
        //This method is not used for batch operation, only used for specific single selection.
        internal static bool GenerateChartsForStereotype(EA.Element elmSelectedByUser)
        {
            if (RepositoryHolder.Connection == null)
            {
                return false;
            }

            //for each element prototype
            foreach (ElementChartGroup t1 in ChartGroupRegistry.Instance.Groups)
            {
                // those element prototypes where this element stereotype matches 
                // should execute all of its ChartGenerator instances
                if (elmSelectedByUser.Stereotype == t1.PrototypeElement.Stereotype)
                {
                    // Stereotype strings are compared exactly, so every group with the same
                    // stereotype runs all its generators; the first generator returning false ends
                    // the whole call with false.
                    foreach (ChartGenerator2 chartGen in t1.Generators)
                    {
                        if (!chartGen.GenerateChart(elmSelectedByUser, true))
                        {
                            return false;
                        }
                    }
                }
            }
            // True when every matching generator succeeded, and also when no group matched.
            return true;
        }

        //-------------------------------------------
        internal static bool DeleteGeneratedCharts(
            bool bAskConfirmation,
            IProgress<string> progressDescriptionUpdateProvider,
            IProgress<int> progressPercentageUpdateProvider,
            IProgress<int> progressLocalPositionUpdateProvider)
        {
            // Declining the dialog returns false without touching any chart; the question is
            // skipped when bAskConfirmation is false.
            if (bAskConfirmation && ConfirmationDialog.Ask("Are you sure?", "Delete all generated charts") == false)
            {
                return false;
            }

            Forms.Cursor.Current = Forms.Cursors.WaitCursor;
            ProgressTracker rootProgressTracker = new ProgressTracker(
                progressDescriptionUpdateProvider,
                progressPercentageUpdateProvider,
                progressLocalPositionUpdateProvider,
                2);

            rootProgressTracker.ReportProgressDescription("Deletion of generated charts");
            // The root tracker is handed over so the deletion reports its own progress; its result
            // becomes this method's result.
            bool bChartsDeleted = TimeSeriesDiagramBuilder.DeleteGeneratedChartsWithProgress(rootProgressTracker);
            rootProgressTracker.IncrementLocalPositionAndReportProgress();

            rootProgressTracker.Report_Done();
            Forms.Cursor.Current = Forms.Cursors.Default;

            return bChartsDeleted;
        }
    }
}
