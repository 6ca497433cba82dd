using EA;
using Norvimex.Environment;
using System.Collections.Generic;

namespace ChartGeneration
{
    /// <summary>
    /// For all the chart templates applicable on a EA element that is a possible "prototye element", this class maintains
    /// the relevant chart template generators (objects of type ChartGenerator) and provides methods for the generation of charts from those templates.
    /// </summary>
    internal class ElementChartGroup
    {
        internal List<ChartGenerator2> Generators;                    //Holds all the chart generators.
        internal EA.Element PrototypeElement;                           //Hold the element as a prototype to be used as key values in the dictionary.

        internal ElementChartGroup(EA.Element anElement)
        {
            PrototypeElement = anElement;
            Generators = new List<ChartGenerator2>();
        }

        /// <summary>
        /// Loads the time series chart generators owned by the prototype element.
        /// </summary>
        /// <returns></returns>
        internal bool LoadGenerators()
        {
            // Returns false when there is no connection, the prototype owns no elements, or any
            // generator fails validation; generators failing only at notes or properties are
            // dropped without counting as faults.
            App.DiagramMaintenance.RepositoryHolder holder = App.DiagramMaintenance.RepositoryHolder.Connection;
            if (holder == null)
            {
                return false;
            }

            // Direct children only; nested elements are not searched.
            string sql = "select * from t_object where ParentID = " + this.PrototypeElement.ElementID.ToString(); ;

            EA.Collection ofElements = holder.ElementRepository.GetElementSet(sql, 2);
            if (ofElements.Count == 0)
            {
                return false;
            }
            int iFaults = 0;
            foreach (EA.Element element in ofElements)
            {
                if (element.Stereotype == "LABN_TimeSeriesChartGenerator")
                {
                    TimeSeriesChartTemplate generator = new TimeSeriesChartTemplate(this.PrototypeElement, element);
                    if (generator.Validate(true))
                    {
                        if (true == generator.LoadNotes(this.PrototypeElement))
                        {
                            if (true == generator.LoadTemplateProperties())
                            {   
                                this.Generators.Add(generator);                               
                            }
                        }
                    }
                    else
                    {
                        iFaults++;
                    }
                }
            }
            return iFaults == 0;
        }

        /// <summary>
        /// Generates the charts of all valid generators, or only of those with the given template chart name.
        /// </summary>
        /// <param name="sTemplateChartName"></param>
        /// <returns></returns>
        internal bool GenerateCharts(string sTemplateChartName)
        {
            // Returns false when no generator matches, and stops at the first failed generation.
            bool bSuccess = false;
            foreach (ChartGenerator2 item in this.Generators)
            {
                if (item.IsValid)
                {
                    if (string.IsNullOrEmpty(sTemplateChartName)
                        || string.Equals(sTemplateChartName, item.TemplateChartName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        bSuccess = item.GenerateForElements();
                        if (!bSuccess)
                        {
                            break;
                        }
                    }
                }
            }
            return bSuccess;
        }
    }
}
