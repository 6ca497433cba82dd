using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// "Generate Charts" behind the licence check: ChartGeneration.ChartGenerationActions on a model holding
    /// the configuration element and the chart generation templates package with one chart group.
    /// </summary>
    public class ChartTests
    {
        /// <summary>
        /// The template's one dataset row and its series name "old" must not survive generation:
        /// the first test expects only the element's own rows and the series caption "Operating".
        /// </summary>
        private const string ChartXml = "<chart type=\"line\"><title>Costs</title><dataset series=\"old\"><row date=\"2000-01-01\" value=\"1\"/></dataset></chart>";

        // The chart group of LABN_Application: a generator charting the tagged values Opex (as
        // "Operating") and Capex, with its template chart element on its template diagram.
        private static EA.Element AddChartGroup(TestModel model)
        {
            model.AddElement("(((ModelingLanguageConfiguration)))", "Class", "");
            EA.Package templates = model.Root.Packages.AddNew("Chart Generation Templates", "");
            templates.Update();
            EA.Element templatesElement = templates.Element;
            templatesElement.Stereotype = "LNCONT_ChartGenerationTemplates";
            templatesElement.Update();
            EA.Element prototype = model.AddElement("Application", "Class", "LABN_Application", templates);
            EA.Element generator = prototype.Elements.AddNew("Costs", "Class");
            generator.Stereotype = "LABN_TimeSeriesChartGenerator";
            // These notes are the generator's scope query. It selects only applications in the
            // test's own package, which is why an application in another package gets no chart.
            generator.Notes = "SELECT * FROM t_object WHERE Stereotype='LABN_Application' AND Package_ID=" + model.Package.PackageID;
            generator.Update();
            // A tag is given as "name:caption". The caption after the colon becomes the series
            // name, so Opex is charted as "Operating".
            generator.Attributes.AddNew("Opex:Operating", "").Update();
            generator.Attributes.AddNew("Capex", "").Update();
            // "#ElementName#" is replaced by the charted element's name, so Pump gets "Pump
            // costs". The diagram name at the next AddNew follows the same rule and gives "Costs
            // of Pump".
            EA.Element chart = generator.Elements.AddNew("#ElementName# costs", "Class");
            chart.Stereotype = "TimeSeriesChart";
            chart.Update();
            EA.TaggedValue properties = chart.TaggedValues.AddNew("ChartProperties", "<memo>");
            properties.Notes = ChartXml;
            properties.Update();
            EA.Diagram diagram = generator.Diagrams.AddNew("Costs of #ElementName#", "Logical");
            diagram.Update();
            // The template chart sits on the template diagram, and the generated diagram must hold
            // the generated chart in its place. The first test checks this through the chart's
            // Object_ID.
            EA.DiagramObject chartObject = diagram.DiagramObjects.AddNew("l=10;r=410;t=-10;b=-310;", "");
            chartObject.ElementID = chart.ElementID;
            chartObject.Update();
            return generator;
        }

        /// <summary>
        /// A null opex leaves the element with no Opex tag at all.
        /// </summary>
        private static EA.Element AddApplication(TestModel model, string name, string opex)
        {
            EA.Element element = model.AddElement(name, "Class", "LABN_Application");
            if (opex != null) model.SetTag(element, "Opex", opex);
            return element;
        }

        /// <summary>
        /// Counts the records a query returned, because the query XML has one "&lt;Row&gt;" per
        /// record. The match is case-sensitive, so the lowercase dataset rows inside chart notes
        /// are never counted.
        /// </summary>
        private static int Count(string xml) => Regex.Matches(xml, "<Row>").Count;

        [Fact]
        public void TheChartOfAnElementShowsItsTimeSeriesOnItsDiagram()
        {
            using (var model = new TestModel())
            {
                AddChartGroup(model);
                EA.Element pump = AddApplication(model, "Pump", "2024-01-01=10\r\n2024-02-01=20\r\n2024-03-01=30");

                Assert.True(global::ChartGeneration.ChartGenerationActions.GenerateChartForElement(pump));

                // Generated charts are children of the charted element and are marked with Version
                // 'GENERATED_TSC'. Their data is kept in the ChartProperties memo.
                string chart = model.Query("select o.Object_ID, t.Notes from t_object o, t_objectproperties t where o.ParentID=" + pump.ElementID +
                    " and o.Name='Pump costs' and o.Version='GENERATED_TSC' and t.Object_ID=o.Object_ID and t.Property='ChartProperties'");
                Assert.Equal(1, Count(chart));
                // The notes come back HTML-encoded inside the query XML, so they are decoded
                // before the rows are matched.
                string points = string.Join(" ", Regex.Matches(System.Net.WebUtility.HtmlDecode(chart), "<row [^>]*>").Cast<Match>().Select(m => m.Value));
                // Each "date=value" line of the tag becomes one row, in tag order. The date is
                // written with a time of "00:00:00".
                Assert.Equal("<row date=\"2024-01-01 00:00:00\" value=\"10\" /> <row date=\"2024-02-01 00:00:00\" value=\"20\" /> <row date=\"2024-03-01 00:00:00\" value=\"30\" />", points);
                Assert.Contains("series=\"Operating\"", System.Net.WebUtility.HtmlDecode(chart));
                string chartId = Regex.Match(chart, "<Object_ID>(\\d+)</Object_ID>").Groups[1].Value;
                Assert.Equal(1, Count(model.Query("select d.Diagram_ID from t_diagram d, t_diagramobjects do where d.ParentID=" + pump.ElementID +
                    " and d.Name='Costs of Pump' and d.Version='GENERATED_TSC' and do.Diagram_ID=d.Diagram_ID and do.Object_ID=" + chartId)));
            }
        }
            [Fact]
        public void DeleteAllRemovesOnlyTheGeneratedChartsAndTheirDiagrams()
        {
            using (var model = new TestModel())
            {
                AddChartGroup(model);
                EA.Element pump = AddApplication(model, "Pump", "2024-01-01=10");
                // A hand-made diagram on the same element, which deletion must leave alone.
                pump.Diagrams.AddNew("Pump overview", "Logical").Update();
                global::ChartGeneration.ChartGenerationActions.GenerateChartForElement(pump);
                Assert.Equal(1, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED_TSC'")));

                Assert.True(global::ChartGeneration.ChartGenerationActions.DeleteGeneratedCharts(false, null, null, null));

                Assert.Equal(0, Count(model.Query("select Object_ID from t_object where Version='GENERATED_TSC'")));
                Assert.Equal(0, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED_TSC'")));
                Assert.Equal(1, Count(model.Query("select Diagram_ID from t_diagram where ParentID=" + pump.ElementID)));
                // The template chart in the templates package is not generated, so it survives the
                // deletion.
                Assert.Equal(1, Count(model.Query("select Object_ID from t_object where Name='#ElementName# costs'")));
            }
        }

        [Fact]
        public void ARunAgainReplacesTheChartAndAnElementWithoutSeriesLosesIt()
        {
            using (var model = new TestModel())
            {
                AddChartGroup(model);
                EA.Element pump = AddApplication(model, "Pump", "2024-01-01=10");
                global::ChartGeneration.ChartGenerationActions.GenerateChartForElement(pump);
                // Pump has only its Opex tag, so this replaces the whole series with a single new
                // point.
                foreach (EA.TaggedValue tag in pump.TaggedValues) { tag.Value = "2024-05-01=7"; tag.Update(); }

                global::ChartGeneration.ChartGenerationActions.GenerateChartForElement(pump);
                string charts = model.Query("select t.Notes from t_object o, t_objectproperties t where o.Version='GENERATED_TSC' and t.Object_ID=o.Object_ID and t.Property='ChartProperties'");
                // A second run replaces the chart instead of adding a second one, and no old point
                // is left.
                Assert.Equal(1, Count(charts));
                Assert.Contains("2024-05-01", charts);
                Assert.DoesNotContain("2024-01-01", charts);
                Assert.Equal(1, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED_TSC'")));

                // A value with no dated lines gives no series, so the next run deletes the
                // existing chart and its diagram.
                foreach (EA.TaggedValue tag in pump.TaggedValues) { tag.Value = "no dates"; tag.Update(); }
                global::ChartGeneration.ChartGenerationActions.GenerateChartForElement(pump);
                Assert.Equal(0, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED_TSC'")));
                Assert.Equal(0, Count(model.Query("select Object_ID from t_object where Version='GENERATED_TSC'")));
            }
        }

        [Fact]
        public void AGenerationForAChartGroupChartsTheElementsInTheGeneratorsScopeOnly()
        {
            using (var model = new TestModel())
            {
                AddChartGroup(model);
                EA.Element pump = AddApplication(model, "Pump", "2024-01-01=10");
                EA.Element valve = AddApplication(model, "Valve", "2024-01-01=5");
                EA.Package other = model.Root.Packages.AddNew("Other", "");
                other.Update();
                EA.Element outside = model.AddElement("Outside", "Class", "LABN_Application", other);
                model.SetTag(outside, "Opex", "2024-01-01=1");
                // The group registry is loaded before charting by group. The group is named after
                // the prototype element, "Application".
                Assert.True(global::ChartGeneration.ChartGroupRegistry.Instance.EnsureLoaded(true));

                Assert.True(global::ChartGeneration.ChartGenerationActions.GenerateChartsForSelection(
                    new System.Collections.Generic.List<string> { "Application" }, new System.Collections.Generic.List<string>(), null, null, null));

                string charts = model.Query("select Name from t_object where Version='GENERATED_TSC' order by Name");
                // Pump and Valve are charted; Outside lies outside the generator's Package_ID
                // scope.
                Assert.Equal(2, Count(charts));
                Assert.Contains("<Name>Pump costs</Name>", charts);
                Assert.Contains("<Name>Valve costs</Name>", charts);
            }
        }
    }
}
