/*
 * A time-series chart generator that passes the type name "TimeSeriesChart" to ChartGeneratorBase.
 * At construction it reads a ChartProperties tagged value from the generator's settings. On
 * request it builds a ChartGenerationContext for an element and can bring the result into view.
 */
using System.Windows.Forms;
using EA;
using UserMessaging;
using Norvimex.CoreTypeWrappers;
using EaProcesses;

namespace ChartGeneration
{
    class TimeSeriesChartGenerator : ChartGeneratorBase
    {
        #region Constants 
        internal const string ChartTypeName = "TimeSeriesChart";
        #endregion ////////////////////////////////////////////////////////////////

        #region Constants - PropertyTags
        internal const string ChartPropertiesKey = "ChartProperties";
        #endregion ///////////////////////////////////////////////////////////////

        #region Fields 
        /// <summary>
        /// Raw tagged-value text, stored as read and not parsed here.
        /// </summary>
        internal string ChartPropertiesValue;
        #endregion //////////////////////////////////////////////////////////////

        internal TimeSeriesChartGenerator(
            Element elementAsPrototype,
            Element elementAsChartGenerator) :
         base(elementAsPrototype, elementAsChartGenerator, ChartTypeName)
        {
            // Read once in the constructor, so later edits to the tagged value are not seen by
            // this instance.
            ChartPropertiesValue =
            TaggedValueHelper.GetTaggedValue(
                ChartGeneratorSettings,
                ChartPropertiesKey,
                false);            
        }

        internal override bool GenerateChart(
            Element element,
            bool bActivateDiagram)
        {
            // The context is built for the given element with this generator.
            ChartGenerationContext aTimeSeriesChart = new ChartGenerationContext(element, this);
                                                 
            // When activation is requested, the chart diagram is opened if there is one. Otherwise
            // the package holding the chart element is reloaded so the element shows in the
            // repository.
            if (bActivateDiagram && (aTimeSeriesChart != null))
            {
                if (aTimeSeriesChart.ChartDiagram != null)
                {
                    DiagramHelper.OpenDiagram(
                        aTimeSeriesChart.ChartDiagram);
                }
                else if (aTimeSeriesChart.ChartElement != null)
                {                    
                    EaSession.Current.
                        Repository.ReloadPackage(aTimeSeriesChart.ChartElement.PackageID);
                }
            }

            return (aTimeSeriesChart != null);
        }        
    }    
}
