using EA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ChartGeneration
{
    /// <summary>
    /// Base class for a chart generator in respect of the time series transformation applied to the
    /// Sparx Systems EA element that is the target for chart generation. 
    /// Implements a dictionary of EA properties that musrt be mapped in the time series transformation.
    /// KEY:
    /// The name of the Sparx Systems EA tagged value on the chart element
    /// - which also serves as the name of the chart property in the time series transformation 
    /// and 
    /// VALUE:
    /// An wrapper object.
    /// </summary>
    internal abstract class ChartGenerator2 : Dictionary<string, PropertyMapping>
    {
        /// <summary>
        /// Replaced by the source element's name when diagram and element names are built.
        /// </summary>
        internal const string PlaceholderToken = "#ElementName#";         //The place holder in the title of a cloned chart which is replaced by the name of the source element

        internal EA.Element Prototype; //The element as a prototype used as key values in the dictionary.
        internal EA.Element TemplateChart; //The template chart element owning the chart element and its diagram.
        internal string TemplateChartName; //The name of the template chart.
        internal string ChartStereotype; //The stereotype of the chart element owned by the template chart.

        internal EA.Element TemplateElement;
        internal EA.Diagram TemplateDiagram;
        internal EA.DiagramObject TemplateDiagramObject; 
        internal string NotesTemplate; // Contains template time series configuration

        /// <summary>
        /// Generates the chart for a specific element.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="bActivateDiagram"></param>
        /// <returns></returns>
        abstract internal bool GenerateChart( EA.Element element, bool bActivateDiagram);

        /// <summary>
        /// False when the template chart's name is commented out; such generators are skipped by
        /// ElementChartGroup.GenerateCharts.
        /// </summary>
        internal bool IsValid = true;

        internal ChartGenerator2(EA.Element elementAsPrototype,
                             EA.Element lnElementAsTemplateChart, 
                             string sEAChartElementStereotype)
        {        
            this.Prototype = elementAsPrototype;
            this.TemplateChart = lnElementAsTemplateChart;
            this.ChartStereotype = sEAChartElementStereotype;

            //A template chart whose name is commented out is disabled
            this.TemplateChartName = this.TemplateChart.Name;
            if (Norvimex.Utilities.LanguageConstants.IsCommentedOut(this.TemplateChartName))
            {
                IsValid = false;
                this.TemplateChartName = Norvimex.Utilities.LanguageConstants.StripCommentPrefix(this.TemplateChartName);
            }
            //Find the Sparx Systems 'EA element' owned by the template element that has the stereotype sought (the last match is taken).
            //The template element containing the EA element is referred to as the 'enclosing' element.
            //The EA element as referred to the 'enclosed' element or just 'element'
            foreach (EA.Element enclosed in lnElementAsTemplateChart.Elements)
            {
                // Every match overwrites the previous one, so the last enclosed element with the
                // stereotype is used.
                if (enclosed.Stereotype.Equals(this.ChartStereotype))
                {
                    this.TemplateElement = enclosed;
                }
            }
            //Find the first diagram owned by the enclosing element that owns a DiagramObject that links to the enclosed element in question.
            if (this.TemplateElement != null)
            {
                foreach (EA.Diagram diagram in lnElementAsTemplateChart.Diagrams)
                {
                    EA.DiagramObject diagramObject = App.DiagramMaintenance.DiagramElementLoader.FindDiagramObject(this.TemplateElement, diagram);
                    if (diagramObject != null)
                    {
                        this.TemplateDiagram = diagram;
                        this.TemplateDiagramObject = diagramObject;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a property mapping for each attribute of the template chart.
        /// </summary>
        /// <returns></returns>
        internal bool LoadTemplateProperties()
        {
            // The attribute collection is copied to a list before the loop; a duplicate attribute
            // name makes Add throw.
            List<EA.Attribute> attributes = (from EA.Attribute attr in this.TemplateChart.Attributes select attr).ToList();
            foreach (EA.Attribute attr in attributes)
            {
                PropertyMapping templChartedProperty = new PropertyMapping(this, attr.Name);
                if (templChartedProperty != null)
                {
                    Add(templChartedProperty.PropertyName, templChartedProperty);
                }
            }

            return true;
        } 

        /// <summary>
        /// Parses the notes of the template chart for the given element.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        internal bool LoadNotes(EA.Element element)
        {
            // A null parse result makes the generator unusable; LoadGenerators then drops it.
            this.NotesTemplate = App.DiagramMaintenance.NoteQueryParser.Parse(this.TemplateChart.Notes, new Norvimex.Utilities.ModelingItemType2(element), this.TemplateChart, true);
            return this.NotesTemplate != null;
        }


        static internal bool IsChartElement(EA.Element element)
        {
            if (element == null)
            {
                return false;
            }
            return Hierarchy.StereotypeMatcher.Matches(element.Stereotype, Norvimex.Utilities.LanguageConstants.TimeSeriesChartGeneratorStereotypes);
        }

        /// <summary>
        /// Checks that the template chart has a chart stereotype and a template diagram.
        /// </summary>
        /// <param name="bShowErrorMessageOnError"></param>
        /// <returns></returns>
        internal bool Validate(bool bShowErrorMessageOnError=true)
        {
            bool bValid = true;

            string sMessage = "In template char " + this.TemplateChartName + ":\r\n";
            // Only a null stereotype is caught here; a missing stereotyped element shows up as a
            // missing template diagram.
            if (this.ChartStereotype == null)
            {
                bValid = false;
                sMessage = sMessage + "Missing Sparx Systems'EA chart element with stereotype '" + this.ChartStereotype + "'";
            }

            if (this.TemplateDiagram == null)
            {
                bValid = false;
                sMessage = sMessage + "Missing template diagram containing element with stereotype '" + this.ChartStereotype + "'";
            }

            if (!bValid)
            {
                if (bShowErrorMessageOnError)
                {
                    Utilities.MessageHelper.ShowError(sMessage, false);
                }
            }

            return bValid;
        }

        /// <summary>
        /// Generates a chart for each element in the scope of the prototype element.
        /// </summary>
        /// <returns></returns>
        internal bool GenerateForElements()
        {
            // Returns false for a null or empty scope; stops at the first element whose chart
            // fails.
            bool bSuccess= false;

            App.Scopes.ScopeOfProcessingCollection scope = this.GetPrototypeElements();
            if (scope != null)
            {
                foreach (Element element in scope)
                {
                    bSuccess = this.GenerateChart(element, false);
                    if (!bSuccess)
                    {
                        break;
                    }
                }
            }
            return bSuccess;
        }

        internal App.Scopes.ScopeOfProcessingCollection GetPrototypeElements()
        {
            return new App.Scopes.ScopeOfProcessingCollection(new Norvimex.Utilities.ModelingItemType2(this.Prototype), this.TemplateChart, false);
        }
    }
}
