/*
 * Builds and removes generated time-series charts in an EA repository. TimeSeriesChartTemplate
 * reads the template's ChartProperties once, and its GenerateChart hands each element to a
 * TimeSeriesDiagramBuilder, whose constructor does all the work. The builder collects the
 * element's tagged values that map to template properties and hold date-time series data, writes
 * the resulting chart XML into the chart element, and copies the template diagram's objects into
 * the element's diagram. The static deletion methods remove objects and diagrams whose version is
 * 'GENERATED_TSC', then reload the project.
 */
namespace ChartGeneration
{
	using System;
	using System.Collections.Generic;
	using EA;
	using App = global::App;
	using Norvimex.CoreTypeWrappers;

	internal class PropertyMapping
	{
		internal ChartGenerator2 ParentTemplate;

		internal string PropertyName;

		internal string Alias;

		/// <summary>
		/// Splits the spec on ':'. "Price : Cost" gives PropertyName "Price" and Alias "Cost",
		/// while "Price" alone uses "Price" for both. Any segments after the second are ignored.
		/// </summary>
		internal PropertyMapping(ChartGenerator2 parentTemplateChart, string sElementPropertyNameAndAliasSeparatedBySemiColumn)
		{
			this.ParentTemplate = parentTemplateChart;
			string[] array = sElementPropertyNameAndAliasSeparatedBySemiColumn.Trim().Split(':');
			this.PropertyName = array[0].Trim();
			this.Alias = ((array.Length > 1) ? array[1].Trim() : this.PropertyName);
		}
	}

	internal class TimeSeriesDiagramBuilder : ChartElementBuilder
	{
		private const string DeletingElementsMessage = "- Deleting all generated Time Series chart elements ...";

		private const string DeletingDiagramsMessage = "- Deleting all generated Time Series chart diagrams";

		/// <summary>
		/// Diagrams are deleted only if element deletion succeeded, and each stage advances the
		/// tracker once.
		/// </summary>
		internal static bool DeleteGeneratedChartsWithProgress(LNProgressTracker progressTrackerL1)
		{
			progressTrackerL1.ReportProgressDescription("- Deleting all generated Time Series chart elements ...");
			bool flag = App.DiagramMaintenance.ElementQueries.DeleteElementsByQuery("select * from t_object where version = 'GENERATED_TSC'", progressTrackerL1);
			progressTrackerL1.IncrementLocalPositionAndReportProgress();
			if (flag)
			{
				progressTrackerL1.ReportProgressDescription("- Deleting all generated Time Series chart diagrams");
				flag = EaProcesses.DiagramDeletion.DeleteByQuery("select Diagram_ID AS RRRESULTTT from t_diagram where version = 'GENERATED_TSC'", progressTrackerL1);
				progressTrackerL1.IncrementLocalPositionAndReportProgress();
			}
			// The project is reloaded whatever the deletion outcome, and the combined result is
			// then returned.
			App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetProjectInterface().ReloadProject();
			return flag;
		}

		/// <summary>
		/// Runs the same steps as the tracker variant, but reports through info messages and passes
		/// null in place of a tracker.
		/// </summary>
		internal static bool DeleteGeneratedCharts()
		{
			Utilities.MessageHelper.ShowInfo("- Deleting all generated Time Series chart elements ...", true, false);
			bool flag = App.DiagramMaintenance.ElementQueries.DeleteElementsByQuery("select * from t_object where version = 'GENERATED_TSC'", null);
			if (flag)
			{
				Utilities.MessageHelper.ShowInfo("- Deleting all generated Time Series chart diagrams", true, false);
				flag = EaProcesses.DiagramDeletion.DeleteByQuery("select Diagram_ID AS RRRESULTTT from t_diagram where version = 'GENERATED_TSC'", null);
			}
			App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetProjectInterface().ReloadProject();
			return flag;
		}

		internal TimeSeriesDiagramBuilder(Element aParentElement, ChartGenerator2 aTemplateChart) : base(aParentElement, aTemplateChart)
		{
			TimeSeriesChartTemplate timeSeriesTemplate = (TimeSeriesChartTemplate)aTemplateChart;
			List<TaggedValueBinding> list = new List<TaggedValueBinding>();
			foreach (TaggedValue taggedValue in this.ParentElement.TaggedValues)
			{
				PropertyMapping propertyMapping;
				// A tag qualifies only if its name is found in Generator and its value parses to a
				// series with values. Every other tag is skipped.
				if (Generator.TryGetValue(taggedValue.Name, out propertyMapping) && new Hierarchy.DateTimeSeries(taggedValue.Value).HasValues())
				{
					TaggedValueBinding item = new TaggedValueBinding(taggedValue, propertyMapping);
					list.Add(item);
				}
			}
			// With no qualifying tags, any existing diagram or chart element is removed and both
			// fields are cleared, so a stale chart does not remain.
			if (list.Count < 1)
			{
				if (this.Diagram != null || this.ChartElement != null)
				{
					this.RemoveDiagram();
					this.Diagram = null;
					this.ChartElement = null;
				}
				return;
			}
			// If GetChartElement yields null, nothing is written and no diagram is built.
			if (this.GetChartElement() == null)
			{
				return;
			}
			// The template's stored properties serve as the base XML, and each qualifying series
			// is added to it as a dataset.
			ChartXmlBuilder chartXmlBuilder = new ChartXmlBuilder(timeSeriesTemplate.PropertiesValue);
			foreach (TaggedValueBinding binding in list)
			{
				Hierarchy.DateTimeSeries dateTimeSeries = new Hierarchy.DateTimeSeries(binding.TaggedValue.Value);
				if (dateTimeSeries.HasValues())
				{
					chartXmlBuilder.AddDataset(dateTimeSeries, binding.TemplateProperty);
				}
			}
			string data = chartXmlBuilder.ToXmlString();
			App.DiagramMaintenance.ElementPropertyWriter.SetElementProperty(this.ChartElement, "ChartProperties", data, App.DiagramMaintenance.ElementPropertyWriter.PropertyTargetKind.Memo);
			this.ChartElement.Update();
			// The element is fetched again by ID after Update, so the later steps use the copy
			// held by the repository.
			this.ChartElement = this.Repository.GetElementByID(this.ChartElement.ElementID);
			bool flag;
			if (this.EnsureDiagram(out flag) != null)
			{
				DiagramObject templateDiagramObject = Generator.TemplateDiagramObject;
				foreach (DiagramObject diagramObject in Generator.TemplateDiagram.DiagramObjects)
				{
					string spec = App.DiagramMaintenance.DiagramRects.BuildPositionSpec(diagramObject.left, diagramObject.right, diagramObject.top, diagramObject.bottom);
					DiagramObject newDiagramObject = this.Diagram.DiagramObjects.AddNew(spec, "");
					// The template chart object is bound to this chart element, the prototype
					// object to the parent element, and every other object keeps its original
					// element. Positions come from the template rectangle.
					if (diagramObject.ElementID == templateDiagramObject.ElementID)
					{
						if (flag)
						{
							continue;
						}
						newDiagramObject.ElementID = this.ChartElement.ElementID;
					}
					else if (diagramObject.ElementID == Generator.Prototype.ElementID)
					{
						newDiagramObject.ElementID = this.ParentElement.ElementID;
					}
					else
					{
						newDiagramObject.ElementID = diagramObject.ElementID;
					}
					// Style is copied using the template object's sequence, so the new object
					// keeps the template's stacking order.
					App.DiagramMaintenance.DiagramElementLoader.CopyDiagramObjectStyle(diagramObject, newDiagramObject, diagramObject.Sequence);
					newDiagramObject.Update();
				}
				if (this.Diagram != null)
				{
					this.Diagram.Update();
				}
			}
		}
	}

	internal class TimeSeriesChartTemplate : ChartGenerator2
	{
		internal const string ChartTypeName = "TimeSeriesChart";

		internal const string ChartPropertiesTag = "ChartProperties";

		internal string PropertiesValue;

		internal TimeSeriesChartTemplate(Element elementAsPrototype, Element elementAsChartGenerator) : base(elementAsPrototype, elementAsChartGenerator, "TimeSeriesChart")
		{
			// Read once when the template is constructed. Every chart built from this template
			// starts from this value.
			this.PropertiesValue = App.DiagramMaintenance.ElementPropertyWriter.GetElementProperty(this.TemplateElement, "ChartProperties", false);
		}

		/// <summary>
		/// Once construction completes without an exception, the result is always true. Activation
		/// opens the diagram if one exists; otherwise it reloads the parent element's package.
		/// </summary>
		internal override bool GenerateChart(Element element, bool bActivateDiagram)
		{
			TimeSeriesDiagramBuilder tSCDiagramGenerator = new TimeSeriesDiagramBuilder(element, this);
			if (bActivateDiagram && tSCDiagramGenerator != null)
			{
				if (tSCDiagramGenerator.Diagram != null)
				{
					App.DiagramMaintenance.DiagramElementLoader.OpenDiagram(tSCDiagramGenerator.Diagram);
				}
				else if (tSCDiagramGenerator.ParentElement != null)
				{
					App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.ReloadPackage(tSCDiagramGenerator.ParentElement.PackageID);
				}
			}
			return tSCDiagramGenerator != null;
		}
	}
}
