using EA;
using System.Collections.Generic;

namespace ChartGeneration
{
    /// <summary>
    /// Base class for classes wrapping a DiagramObject that will be used as a template for charts.
    /// </summary>
    abstract class ChartElementBuilder
    {
        /// <summary>
        /// Names are derived before the lookups because FindDiagram and FindElement match by those
        /// names.
        /// </summary>
        internal ChartElementBuilder(  EA.Element aParentElement
                            , ChartGenerator2 aChartGenerator
                            )
        {
            Repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;

            ParentElement = aParentElement; 
            Generator = aChartGenerator; 


            DiagramName = BuildDiagramName(ParentElement);           
            ElementName = BuildElementName(ParentElement);            

            Diagram = FindDiagram();
            ChartElement  = FindElement();           
        }

        internal bool RemoveDiagram()
        {
            if (this.Diagram == null)
            {
                return true;
            }
            try
            {
                // DiagramIndex comes from FindDiagram, so it is only valid while the parent's
                // diagram collection is unchanged since construction.
                this.ParentElement.Diagrams.Delete(this.DiagramIndex);
                this.ParentElement.Update();
                this.Diagram = null;
                DiagramIndex = -1;
                // Deletes every generated chart element no longer placed on any diagram,
                // repository-wide, not only this parent's.
                App.DiagramMaintenance.ElementQueries.DeleteElementsBySql("select * from t_object where version = 'GENERATED_TSC' and object_id not in (select distinct object_id from t_diagramobjects)", null);
                this.ChartElement = null;
                ElementIndex = -1;
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the chart element, creating it from the template element unless it is already cached.
        /// </summary>
        /// <returns></returns>
        internal EA.Element GetChartElement()
        {
            if (this.ChartElement == null)
            {
                this.ChartElement = App.DiagramMaintenance.ElementChangeService.CreateElementFromTemplate(this.Generator.TemplateElement,
                                                this.ElementName,
                                                this.ParentElement, false, "GENERATED_TSC");

                if (null != this.ChartElement)
                {
                    //Refresh the element afte the update...
                    this.ChartElement = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(ChartElement.ElementID);
                }
            }
            return ChartElement;
        }


        /// <summary>
        /// Returns the chart diagram, creating it when it does not exist yet, and applies the template diagram to it.
        /// </summary>
        /// <param name="bDiagramObjectShowingChartElementIsPresent"></param>
        /// <returns></returns>
        internal EA.Diagram EnsureDiagram(out bool bDiagramObjectShowingChartElementIsPresent)
        {
            bDiagramObjectShowingChartElementIsPresent = false;
            if (this.Diagram != null)
            {
                // The current chart element is excluded so its diagram object and the element
                // itself survive the clean-up.
                List<int> eaChrtelements2ExcludeInCleanUp = new List<int>();
                if (this.ChartElement != null)
                {
                    eaChrtelements2ExcludeInCleanUp.Add(this.ChartElement.ElementID);
                }
                int iCount = 0;
                App.DiagramMaintenance.DiagramElementLoader.CleanUpDiagramObjects(this.Diagram, eaChrtelements2ExcludeInCleanUp, out iCount);
                bDiagramObjectShowingChartElementIsPresent = iCount > 0;

                //Refresh the diagram after the update...
                this.Diagram = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetDiagramByID(Diagram.DiagramID); ;
                    
                //Clean up any EA Chart elements that are not showing in a diagram...
                App.DiagramMaintenance.ElementQueries.DeleteUnusedElements("select * from t_object where version = 'GENERATED_TSC' and object_id not in (select distinct object_id from t_diagramobjects)", eaChrtelements2ExcludeInCleanUp);
              
            }
            else
            {
                //Create a new diagram of the template diagram's type
                this.Diagram = this.ParentElement.Diagrams.AddNew(this.DiagramName, this.Generator.TemplateDiagram.Type);
            }
            // AddNew can yield null; the template is then not applied and null is returned.
            if (this.Diagram != null)
            {
                App.DiagramMaintenance.DiagramElementLoader.ApplyTemplateDiagram(this.Generator.TemplateDiagram, this.Diagram);
                // The version marker is what FindDiagram and the clean-up queries use to recognise
                // generated items.
                this.Diagram.Version = "GENERATED_TSC";
                this.Diagram.Update();
                this.Diagram = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetDiagramByID(Diagram.DiagramID); ;
            }
            return Diagram;
        }


        #region Private

        private string BuildDiagramName(Element parentElement)
        {
            // E.g. template name "Chart of #ElementName#" for element "Pump" gives "Chart of
            // Pump".
            return Generator.TemplateDiagram.Name.Replace("#ElementName#", parentElement.Name);
        }

        private string BuildElementName(Element parentElement)
        {
            return Generator.TemplateElement.Name.Replace("#ElementName#", parentElement.Name);
        }

        EA.Diagram FindDiagram()
        {          
            // Diagrams are matched by name and the generated marker, so a hand-made diagram with
            // the same name is never picked.
            for (short i = 0; i < this.ParentElement.Diagrams.Count; i++)
            {
                EA.Diagram diagram1 = this.ParentElement.Diagrams.GetAt(i);
                if (this.DiagramName.Equals(diagram1.Name)
                   && diagram1.Version == "GENERATED_TSC")
                {
                    this.Diagram = diagram1;
                    this.DiagramIndex = i;
                    return diagram1;
                }
            }
            //No diagram 
            return null;
        }

        EA.Element FindElement()
        {
            for (short i = 0; i < this.ParentElement.Elements.Count; i++)
            {
                EA.Element element = this.ParentElement.Elements.GetAt(i);
                if (this.ElementName.Equals(element.Name) && element.Version == "GENERATED_TSC")
                {
                    this.ChartElement = element;
                    this.ElementIndex = i;
                    return element;
                }   
            }
            //No element 
            return null;
        }
        #endregion

        #region Fields
        internal EA.Repository Repository;

        internal EA.Element ParentElement;    //The container of the Diagram
        internal ChartGenerator2 Generator; //The chart generator cntaining this DiagramObject configuration

        internal string DiagramName; //Name of the generated chart diagram

        internal string ElementName; //Name of element showing the chart

        internal EA.Diagram Diagram; //The generated Diagram containing or DiagramObject into which the instantiated chart is placed

        internal EA.Element ChartElement; //The generated element containing the instantiated DiagramObject
        internal short DiagramIndex = -1; //Zero based index into the collection of diagrams currently (temporarily) generated for the container designated by ParentElement
        internal short ElementIndex = -1; //Zero based index into the collection of elements currently (temporarily) generated in the container designated by ParentElement
        #endregion
    }
}
