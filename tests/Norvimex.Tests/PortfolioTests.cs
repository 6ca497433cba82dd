using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace Norvimex.Tests
{
    /// <summary>
    /// "Generate Application Portfolio Diagram" and "Delete ALL Generated Application Portfolio Diagrams"
    /// behind the licence check (unlicensed here, as the host stand-in answers), on a model holding the
    /// diagram generation templates package.
    /// </summary>
    public class PortfolioTests
    {
        // A template package below the templates package, with a diagram showing the elements given (each
        // nested in the one at index parent, or top-level for -1) at their positions.
        private static EA.Package AddTemplate(TestModel model, string templateName, string diagramName, params (string stereotype, int parent, string position)[] objects)
        {
            // The host's start makes the add-in the running product.
            new NorvimexFeatures.ProductInfo(new NorvimexFeatures.SoftwareComponent(NorvimexFeatures.SoftwareComponent.ComponentKind.pctEaAddIn),
                new NorvimexFeatures.ProductEdition(NorvimexFeatures.ProductEdition.EditionLevel.edServer), new NorvimexFeatures.AppVersion());
            // The templates package is marked by the stereotype of its own element.
            EA.Package templates = model.Root.Packages.AddNew("Diagram Generation Templates", "");
            templates.Update();
            EA.Element templatesElement = templates.Element;
            templatesElement.Stereotype = "LNCONT_DiagramGenerationTemplates";
            templatesElement.Update();
            EA.Package template = templates.Packages.AddNew(templateName, "");
            template.Update();
            EA.Diagram diagram = template.Diagrams.AddNew(diagramName, "Logical");
            diagram.Update();
            var elements = new System.Collections.Generic.List<EA.Element>();
            foreach (var o in objects)
            {
                // parent must index an earlier tuple, because elements fills in order. A value of
                // -1 puts the element directly in the template package.
                EA.Element element = o.parent < 0 ? model.AddElement("T", "Class", "", template) : elements[o.parent].Elements.AddNew("T", "Class");
                element.Stereotype = o.stereotype;
                element.Update();
                AddObject(diagram, element, o.position);
                elements.Add(element);
            }
            return template;
        }

        private static EA.Package AddDomainTemplate(TestModel model)
        {
            // Positions are given as l/r/t/b with top and bottom negative. The application box
            // (20..200, -40..-80) lies inside the domain box (10..400, -10..-300), matching its
            // nesting.
            return AddTemplate(model, "Applications Supporting Functional Domain", "Functional Domain",
                ("LABN_FunctionalDomain", -1, "l=10;r=400;t=-10;b=-300;"), ("LABN_Application", 0, "l=20;r=200;t=-40;b=-80;"));
        }

        private static void AddObject(EA.Diagram diagram, EA.Element element, string position)
        {
            // The position string is passed as the name argument of AddNew.
            EA.DiagramObject diagramObject = diagram.DiagramObjects.AddNew(position, "");
            diagramObject.ElementID = element.ElementID;
            diagramObject.Update();
        }

        private static EA.Element AddApplication(TestModel model, string name, EA.Element realised)
        {
            // A single Applications catalog package is used: created on first use, then found by
            // name.
            EA.Package catalog = model.Root.Packages.GetByName("Applications");
            if (catalog == null)
            {
                catalog = model.Root.Packages.AddNew("Applications", "");
                catalog.Update();
                EA.Element catalogElement = catalog.Element;
                catalogElement.Stereotype = "LNCAT_Application";
                catalogElement.Update();
            }
            EA.Element application = model.AddElement(name, "Class", "LABN_Application", catalog);
            // The realisation runs from the application to the element it realises.
            model.Connect(application, realised, "Realisation", "LABN_Realization");
            return application;
        }

        // The menu's own steps after its licence check, in a new session (a new licence manager).
        private static void Generate(EA.Element element, NorvimexFeatures.EaLicenseManager session = null)
        {
            if (session == null) session = NorvimexFeatures.EaLicenseManager.Default;
            // The menu method is non-public, so it is called by reflection with the command and
            // the element.
            typeof(EaIntegration.NorvimexMenu).GetMethod("GenerateApplicationPortfolioDiagram", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new EaIntegration.NorvimexMenu(), new object[] { NorvimexFeatures.NorvimexCommand.GenerateApplicationPortfolioDiagram, element });
        }

        // The names of the elements on the generated diagrams of an element.
        private static string GeneratedDiagramContent(TestModel model, EA.Element owner)
        {
            // Query returns XML rows. Version 'GENERATED' marks what the generation made, and
            // names are returned sorted.
            return model.Query("select o.Name from t_diagram d, t_diagramobjects do, t_object o where d.ParentID=" + owner.ElementID +
                " and d.Version='GENERATED' and do.Diagram_ID=d.Diagram_ID and o.Object_ID=do.Object_ID order by o.Name");
        }

        /// <summary>
        /// Counts one &lt;Row&gt; per result row in the XML query result.
        /// </summary>
        private static int Count(string xml) => Regex.Matches(xml, "<Row>").Count;

        [Fact]
        public void TheDiagramOfAFunctionalDomainShowsTheApplicationsRealisingIt()
        {
            using (var model = new TestModel())
            {
                AddDomainTemplate(model);
                EA.Element domain = model.AddElement("Sales", "Class", "LABN_FunctionalDomain");
                AddApplication(model, "CRM", domain);
                AddApplication(model, "Shop", domain);

                Generate(domain);

                Assert.Equal(1, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED'")));
                // Sales sorts between the two applications because the domain itself is shown on
                // the diagram.
                Assert.Equal("<Name>CRM</Name></Row><Row><Name>Sales</Name></Row><Row><Name>Shop</Name>",
                    Regex.Match(GeneratedDiagramContent(model, domain), "<Name>CRM.*Shop</Name>").Value);
            }
        }

        [Fact]
        public void AFunctionalAreaShowsItsBlocksAndABlockGetsADiagramWithItsArea()
        {
            using (var model = new TestModel())
            {
                // Level 1 holds the blocks and, below them, the applications realising the area itself.
                AddTemplate(model, "Applications Supporting Functional Area", "Functional Area",
                    ("LABN_FunctionalArea", -1, "l=10;r=500;t=-10;b=-400;"), ("LABN_FunctionalBlock", 0, "l=20;r=300;t=-40;b=-200;"),
                    ("LABN_Application", 1, "l=30;r=200;t=-70;b=-100;"), ("LABN_Application", 0, "l=20;r=200;t=-220;b=-250;"));
                EA.Element area = model.AddElement("Finance", "Class", "LABN_FunctionalArea");
                EA.Element block = area.Elements.AddNew("Billing", "Class");
                block.Stereotype = "LABN_FunctionalBlock";
                block.Update();
                EA.Element payments = area.Elements.AddNew("Payments", "Class");
                payments.Stereotype = "LABN_FunctionalBlock";
                payments.Update();
                EA.Element invoicer = AddApplication(model, "Invoicer", block);
                model.Connect(invoicer, payments, "Realisation", "LABN_Realization");
                AddApplication(model, "Ledger", area);

                Generate(area);
                Generate(block);

                // An application shown twice on a diagram appears the second time as a generated stand-in.
                Assert.Contains("<Name>Billing</Name></Row><Row><Name>Finance</Name></Row><Row><Name>Invoicer</Name></Row><Row><Name>Invoicer (bis)</Name></Row><Row><Name>Ledger</Name></Row><Row><Name>Payments</Name>",
                    GeneratedDiagramContent(model, area));
                Assert.Contains("<Name>Functional Block</Name>", model.Query("select Name from t_diagram where ParentID=" + block.ElementID));
                string blockDiagram = GeneratedDiagramContent(model, block);
                Assert.Contains("<Name>Finance</Name>", blockDiagram);
                Assert.Contains("<Name>Invoicer</Name>", blockDiagram);
                Assert.Contains("<Name>Ledger</Name>", blockDiagram);
            }
        }

        [Fact]
        public void LinksToTheElementsOwnDiagramsAreAddedAndARunAgainReplacesTheDiagram()
        {
            using (var model = new TestModel())
            {
                EA.Package template = AddDomainTemplate(model);
                EA.Element link = model.AddElement("$diagram://", "Text", "", template);
                AddObject(template.Diagrams.GetAt(0), link, "l=500;r=600;t=-10;b=-30;");
                EA.Element domain = model.AddElement("Sales", "Class", "LABN_FunctionalDomain");
                EA.Diagram own = domain.Diagrams.AddNew("Sales overview", "Logical");
                own.Update();

                Generate(domain);
                // A second run replaces the first, leaving one generated diagram and one link.
                Generate(domain);

                Assert.Equal(1, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED'")));
                string links = model.Query("select Name, PDATA1 from t_object where Version='GENERATED'");
                Assert.Equal(1, Count(links));
                Assert.Contains("<Name>$diagram://" + own.DiagramGUID + "</Name><PDATA1>" + own.DiagramID + "</PDATA1>", links);
                Assert.Contains("<Name>$diagram://" + own.DiagramGUID + "</Name>", GeneratedDiagramContent(model, domain));
            }
        }

        [Fact]
        public void DeleteAllRemovesOnlyTheGeneratedDiagramsAndElements()
        {
            using (var model = new TestModel())
            {
                EA.Package template = AddDomainTemplate(model);
                EA.Element link = model.AddElement("$diagram://", "Text", "", template);
                AddObject(template.Diagrams.GetAt(0), link, "l=500;r=600;t=-10;b=-30;");
                EA.Element domain = model.AddElement("Sales", "Class", "LABN_FunctionalDomain");
                AddApplication(model, "CRM", domain);
                domain.Diagrams.AddNew("Sales overview", "Logical").Update();
                Generate(domain);
                Assert.Equal(1, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED'")));

                Assert.True(PortfolioDiagrams.PortfolioDiagramActions.deletePortfolioDiagrams(false));

                Assert.Equal(0, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED'")));
                Assert.Equal(0, Count(model.Query("select Object_ID from t_object where Version='GENERATED'")));
                // The diagrams left are the template's diagram and Sales overview.
                Assert.Equal(2, Count(model.Query("select Diagram_ID from t_diagram")));
                Assert.Contains("<Name>CRM</Name>", model.Query("select Name from t_object"));
            }
        }

        [Fact]
        public void WithoutTheSearchLicenceOnlyOnePortfolioRunIsAllowedPerSession()
        {
            using (var model = new TestModel())
            {
                AddDomainTemplate(model);
                EA.Element sales = model.AddElement("Sales", "Class", "LABN_FunctionalDomain");
                EA.Element hr = model.AddElement("HR", "Class", "LABN_FunctionalDomain");
                NorvimexFeatures.EaLicenseManager session = NorvimexFeatures.EaLicenseManager.Default;
                // The default manager has no search licence here.
                Assert.False(session.CanUseSearch());

                Generate(sales, session);
                // The second run in the same session makes nothing, so HR gets no diagram at all.
                Generate(hr, session);

                Assert.Equal(1, Count(model.Query("select Diagram_ID from t_diagram where Version='GENERATED' and ParentID=" + sales.ElementID)));
                Assert.Equal(0, Count(model.Query("select Diagram_ID from t_diagram where ParentID=" + hr.ElementID)));
            }
        }
    }
}
