/*
 * Runs the calculation engine on small models and reads the written tagged values back. AddRule
 * builds the configuration element, a controlled values package, a prototype and a rule. The
 * rule's notes select the applications of model.Package, and its attributes pair a target tag with
 * an expression. AddApplication adds elements with Opex and Capex date series. Each test passes
 * either the rule or one element to RunCalculations, and expects series written latest date first
 * as "yyyy-MM-dd HH:mm:ss=value".
 */
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// "Calculate Values" behind the licence check: App.Calculations.CalculationRunner.RunCalculations on a
    /// model holding the configuration element, the controlled element values package, a prototype and
    /// a periodical calculation rule whose attributes are the calculated tags.
    /// </summary>
    public class CalculationTests
    {
        /// <summary>
        /// Returns the element's Opex and Capex tag texts as rows, so its two series are merged
        /// date by date. The per-element results below show that #CurrentElementID# stands for the
        /// element being calculated.
        /// </summary>
        private const string Series = "SELECT Value AS CALCULATED_VALUE FROM t_objectproperties WHERE Object_ID=#CurrentElementID# AND Property IN ('Opex','Capex')";

        // The configuration, the prototype of LABN_Application and its rule (name, tag => expression).
        internal static EA.Element AddRule(TestModel model, string name, params string[] tagsAndExpressions)
        {
            model.AddElement("(((ModelingLanguageConfiguration)))", "Class", "");
            EA.Package values = model.Root.Packages.AddNew("Controlled Element Values", "");
            values.Update();
            EA.Element packageElement = values.Element;
            packageElement.Stereotype = "LNCONT_ControlledElementValues";
            packageElement.Update();
            EA.Element prototype = model.AddElement("Application", "Class", "LABN_Application", values);
            EA.Element rule = prototype.Elements.AddNew(name, "Class");
            rule.Stereotype = "LABN_PeriodicalValueCalculationRule";
            // The notes are the scope query. The prototype sits in the values package, not in
            // model.Package, so it is not among the elements calculated.
            rule.Notes = "SELECT * FROM t_object WHERE Stereotype='LABN_Application' AND Package_ID=" + model.Package.PackageID;
            rule.Update();
            // Arguments come in pairs, taken in order: the attribute name is the tag written and
            // its notes are the expression for that tag.
            for (int i = 0; i < tagsAndExpressions.Length; i += 2)
            {
                EA.Attribute attribute = rule.Attributes.AddNew(tagsAndExpressions[i], "");
                attribute.Notes = tagsAndExpressions[i + 1];
                attribute.Update();
            }
            return rule;
        }

        private static EA.Element AddApplication(TestModel model, string name, string opex, string capex)
        {
            EA.Element element = model.AddElement(name, "Class", "LABN_Application");
            // A null series leaves that tag out, which the math test uses for an element with
            // neither Opex nor Capex.
            if (opex != null) model.SetTag(element, "Opex", opex);
            if (capex != null) model.SetTag(element, "Capex", capex);
            return element;
        }

        private static string Tag(TestModel model, EA.Element element, string name)
        {
            // The element is fetched again by ID because a held Collection keeps its items until
            // Refresh, so the test's own object could miss tags the runner wrote. Null means the
            // tag was never written.
            foreach (EA.TaggedValue tag in model.Repository.GetElementByID(element.ElementID).TaggedValues)
            {
                if (tag.Name == name) return tag.Value;
            }
            return null;
        }

        [Fact]
        public void SumAndAverageRulesWriteTheTaggedValuesOfEveryElementInScope()
        {
            using (var model = new TestModel())
            {
                EA.Element rule = AddRule(model, "Costs", "Total", "SumValuesInMatchingDateSeries " + Series, "Mean", "AverageValuesInMatchingDateSeries " + Series);
                EA.Element a = AddApplication(model, "A", "2024-01-01=10\r\n2024-02-01=20", "2024-01-01=2\r\n2024-02-01=4");
                EA.Element b = AddApplication(model, "B", "2024-01-01=1", "2024-01-01=3");
                EA.Element c = AddApplication(model, "C", "2024-01-01=5", "2024-01-01=5");

                Assert.True(App.Calculations.CalculationRunner.RunCalculations(rule));

                // For A, Opex 10 and Capex 2 in January give 12, and 20 and 4 in February give 24.
                // The average rule halves these to 6 and 12.
                Assert.Equal("2024-02-01 00:00:00=24\r\n2024-01-01 00:00:00=12", Tag(model, a, "Total"));
                Assert.Equal("2024-02-01 00:00:00=12\r\n2024-01-01 00:00:00=6", Tag(model, a, "Mean"));
                // B and C have one date each: 1+3=4 with mean 2, and 5+5=10.
                Assert.Equal("2024-01-01 00:00:00=4", Tag(model, b, "Total"));
                Assert.Equal("2024-01-01 00:00:00=2", Tag(model, b, "Mean"));
                Assert.Equal("2024-01-01 00:00:00=10", Tag(model, c, "Total"));
            }
        }
            [Fact]
        public void MathExpressionsUseTheElementsTagsAndTheValuesOfEarlierSteps()
        {
            using (var model = new TestModel())
            {
                // Budget*2 then Total+1: the second step sees the value the first one wrote; an
                // unknown name counts as 0; a name is replaced only where it stands whole.
                EA.Element rule = AddRule(model, "Math", "Total", "=Budget*2+Unknown", "Next", "=Total+1", "Root", "=sqrt(S)");
                EA.Element a = AddApplication(model, "A", null, null);
                model.SetTag(a, "Budget", "10");
                model.SetTag(a, "S", "16");

                // The return value is not asserted here; only the written tags are checked.
                App.Calculations.CalculationRunner.RunCalculations(rule);

                // Budget 10 times 2 plus 0 for Unknown gives 20. Next reads that 20 and gives 21,
                // and sqrt of S=16 gives 4.
                Assert.Equal("20", Tag(model, a, "Total"));
                Assert.Equal("21", Tag(model, a, "Next"));
                Assert.Equal("4", Tag(model, a, "Root"));
            }
        }

        /// <summary>
        /// A has Opex in both months but Capex only in January. With no tag, February keeps its
        /// lone 20 and January gives 12. Dropping the date for all elements removes February.
        /// Dropping the element's whole series leaves only Opex, 10 and 20.
        /// </summary>
        [Theory]
        [InlineData(null, "2024-02-01 00:00:00=20\r\n2024-01-01 00:00:00=12")]
        [InlineData("Discard This Date/Time For All Elements", "2024-01-01 00:00:00=12")]
        [InlineData("Discard All Dates/Times For This Element", "2024-02-01 00:00:00=20\r\n2024-01-01 00:00:00=10")]
        public void AMissingInputValueIsHandledAsTheRuleSays(string onMissingValue, string expected)
        {
            using (var model = new TestModel())
            {
                EA.Element rule = AddRule(model, "Costs", "Total", "SumValuesInMatchingDateSeries " + Series);
                // The rule's own tag chooses the missing-value action; without it, the behaviour
                // of the first case applies.
                if (onMissingValue != null) model.SetTag(rule, "TimeSeries_OnMissingValue", onMissingValue);
                EA.Element a = AddApplication(model, "A", "2024-01-01=10\r\n2024-02-01=20", "2024-01-01=2");

                App.Calculations.CalculationRunner.RunCalculations(rule);

                Assert.Equal(expected, Tag(model, a, "Total"));
            }
        }

        [Fact]
        public void ElementsOutOfScopeOrNotSelectedAreLeftAsTheyWere()
        {
            using (var model = new TestModel())
            {
                EA.Element rule = AddRule(model, "Costs", "Total", "SumValuesInMatchingDateSeries " + Series);
                EA.Element a = AddApplication(model, "A", "2024-01-01=1", "2024-01-01=2");
                EA.Element b = AddApplication(model, "B", "2024-01-01=3", "2024-01-01=4");
                EA.Package other = model.Root.Packages.AddNew("Other", "");
                other.Update();
                EA.Element outside = model.AddElement("Outside", "Class", "LABN_Application", other);
                model.SetTag(outside, "Opex", "2024-01-01=5");
                model.SetTag(outside, "Total", "old");

                // A controlled element selected: only it is recalculated.
                App.Calculations.CalculationRunner.RunCalculations(a);
                // With element A selected, only A gets its Total, 1+2=3, and B stays without one
                // until the rule runs.
                Assert.Equal("2024-01-01 00:00:00=3", Tag(model, a, "Total"));
                Assert.Null(Tag(model, b, "Total"));

                // The rule selected: every element its notes select, and no other.
                App.Calculations.CalculationRunner.RunCalculations(rule);
                // Running the rule reaches B, 3+4=7. Outside sits in package Other, which the
                // notes' Package_ID does not select, so its "old" Total stays.
                Assert.Equal("2024-01-01 00:00:00=7", Tag(model, b, "Total"));
                Assert.Equal("old", Tag(model, outside, "Total"));
            }
        }
    }
}
