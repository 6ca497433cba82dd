/*
 * Dispatches portfolio diagram generation by template type and element stereotype, and builds a
 * domain diagram whose application list is a model view driven by custom SQL. GeneratePortfolio
 * tries the template as a FunctionalAreaTemplate and then as a FunctionalDomainTemplate, and
 * constructs the matching builder. It keeps none of the builders it creates, so any generation
 * happens while they are being constructed. ApplicationListGenerator overrides two hooks of
 * PortfolioDiagramBuilder: one adds a ModelView element at the position of the template's
 * model-view object, and the other places a node and styles it by how many applications are
 * connected to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EA;

using EaProcesses;
using MetamodelSupport;
using Norvimex.DiagramGeneration;

namespace ApplicationPortfolio
{
    internal class PortfolioDiagramService
	{
        /// <summary>
        /// Calls GetInstance on every access instead of caching the manager in a field.
        /// </summary>
        internal static MetamodelManager PortfolioSettings
        {
            get
            {
                return MetamodelManager.GetInstance();
            }
        }
        /// <summary>
        /// Generate the portfolio diagrams of the given template.
        /// </summary>
        /// <param name="NorvimexElement"></param>
        /// <param name="template"></param>
        internal static void GeneratePortfolio(ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template)
        {
            // Both casts are tried, and the area template wins. A template of neither type
            // generates nothing.
            FunctionalAreaTemplate portfolioTemplate = template as FunctionalAreaTemplate;
            FunctionalDomainTemplate portfolioIntersectionTemplate = template as FunctionalDomainTemplate;

            if (portfolioTemplate != null)
            {
                // For area templates, templateType chooses the generator. An unknown templateType
                // generates nothing, and so does a FAL_FAorFB element whose stereotype is neither
                // of the two prefixed ones.
                if (template.templateType == "APP_OBO")
                {
                    // APP_OBO uses the base builder directly and passes it the untyped template.
                    new PortfolioDiagramBuilder(NorvimexElement, template);
                }
                else if (template.templateType == "FAL_FAorFB")
                {
                    if (NorvimexElement.Stereotype == ConnectorStereotypeSpec.Prefix + "FunctionalArea")
                    {
                        new FunctionalAreaGenerator(NorvimexElement, portfolioTemplate, false);
                    }
                    else if (NorvimexElement.Stereotype == ConnectorStereotypeSpec.Prefix + "FunctionalBlock")
                    {
                        // A functional block is generated inside the area that owns it. The parent
                        // element is wrapped, and its Realization-connected Application elements
                        // are loaded with startRefElement false, before both nodes go to the block
                        // generator.
                        ElementNode containerFunctionalArea = new ElementNode(AddinContext.Instance.Repository.GetElementByID(NorvimexElement.Element.ParentID));
                        containerFunctionalArea.LoadConnectedElements(ConnectorStereotypeSpec.Prefix + "Realization", ConnectorStereotypeSpec.Prefix + "Application", false);

                        new FunctionalBlockGenerator(containerFunctionalArea, NorvimexElement, portfolioTemplate);   // new with FALBlock reference
                    }
                }
            }
            else if (portfolioIntersectionTemplate != null)
            {
                    // Domain templates do not look at templateType.
                    new ApplicationListGenerator(NorvimexElement, portfolioIntersectionTemplate);
            }

        }
        /// <summary>
        /// Returns false without deleting anything when confirmation is requested and the user
        /// declines. Otherwise it returns the result of the builder's bulk delete.
        /// </summary>
        internal static bool DeleteGeneratedDiagrams(bool bAskConfirmation)
		{
            if (bAskConfirmation)
            {
                if (!UserMessaging.UserDialogs.AskYesNo("Are you sure?", "Delete all generated application portfolio diagrams"))
                {
                    return false;
                }
            }
            return PortfolioDiagramBuilder.DeleteGeneratedDiagrams();
        }
    }
    /// <summary>
    /// Generates a portfolio diagram that lists the applications of a functional domain.
    /// </summary>
    internal class ApplicationListGenerator : PortfolioDiagramBuilder
    {
        internal ApplicationListGenerator(ElementNode NorvimexElement, FunctionalDomainTemplate template) : base(NorvimexElement, template)
        {
        }
        /// <summary>
        /// Adds a new ModelView child to the node's element, marked GENERATED and named after the
        /// template's model-view element. Its ViewProperties tag is set to a custom SQL query, and
        /// the element is placed at the template object's rectangle. Returns silently when the
        /// template has no model-view object.
        /// </summary>
        protected override void AddAppListObject(ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template)
        {
            DiagramObject appListDO = ((FunctionalDomainTemplate)template).FindModelViewObject();
            if (appListDO == null) return;
            EA.Element appListEL = AddinContext.Instance.Repository.GetElementByID(appListDO.ElementID);
            string vp = ((EA.TaggedValue)appListEL.TaggedValues.GetByName("ViewProperties")).Notes;

            // Update saves the new element, which gives it the ElementID used for the diagram
            // object at the end.
            EA.Element modelViewElement = NorvimexElement.Element.Elements.AddNew(appListEL.Name, "ModelView");
            modelViewElement.Version = "GENERATED";
            modelViewElement.Update();

            // The placeholders (1) and (2) are replaced below. (1) becomes the ids of the node and
            // all its descendants, and (2) becomes the list from the LNCAT_Application match. A
            // row is kept only when its connector ends inside the tree and its Package_ID is in
            // that list.
            string SQL = "select distinct o.name as 'Application Name' from t_object o, t_connector t " +
                "where o.stereotype = 'LABN_Application' and " +
                "t.start_object_id = o.object_id and t.end_object_id in (1) and o.Package_ID in (2) " +
                "order by o.name";

            // -- 1 -- application list included (lista intersezione)
            string appListIDs = "";
            // Example: a node with id 10 whose children are 11 and 12 yields "10,11,12".
            foreach (int s__ in NorvimexElement.GetIdTree())
            {
                if (appListIDs.Length > 0) appListIDs += ",";
                appListIDs += s__.ToString();
            }

            // -- 2 -- application list excluded (LNCAT)
            string appListIDexclusion = "";

            StereotypeMatch lncat = new StereotypeMatch("LNCAT_Application", (string)null);
            appListIDexclusion = lncat.GetIdList(true);


            // An empty list becomes "0", so the IN clause never ends up as "in ()", which is not
            // valid SQL.
            if (string.IsNullOrEmpty(appListIDs)) appListIDs = "0";
            if (string.IsNullOrEmpty(appListIDexclusion)) appListIDexclusion = "0";

            // Both ids lists hold only digits and commas, so the second Replace cannot match text
            // inserted by the first.
            SQL = SQL.Replace("(1)", "(" + appListIDs + ")"); // intersezione
            SQL = SQL.Replace("(2)", "(" + appListIDexclusion + ")");

            // The view definition is XML stored in the tag's Notes, with Value set to <memo>. Only
            // the first ViewProperties tag found is changed.
            string newVP = "<modelview><source customSQL=\"" + SQL + "\"/></modelview>";
            foreach (EA.TaggedValue tag in modelViewElement.TaggedValues)
            {
                if (tag.Name == "ViewProperties")
                {
                    tag.Notes = newVP;
                    tag.Value = "<memo>";
                    tag.Update();
                    break;
                }
            }

            // Copies the template object's rectangle, so the list appears where the template put
            // it. diagram here is the inherited member, not a parameter of this method.
            string objectGeometry = DiagramLayout.BuildPositionString(appListDO.left, appListDO.right, appListDO.top, appListDO.bottom);

            EA.DiagramObject newObject = diagram.DiagramObjects.AddNew(objectGeometry, "");
            newObject.ElementID = modelViewElement.ElementID;
            newObject.Update();
        }
        /// <summary>
        /// Places the node only when its stereotype matches the template node at (level,
        /// levelPosition), and returns null otherwise. The object spans from top down by the
        /// template node's height. The short argument is LevelCount + 1 - level, so with three
        /// levels, level 1 gets 4 and level 3 gets 2.
        /// </summary>
        protected override EA.DiagramObject AddDiagramObject(EA.Diagram diagram, ElementNode NorvimexElement,
            TemplatePortfolioDiagramAbstract template, short level, int top, short levelPosition, bool alreadyExistingElement)
        {
            if (diagram == null)
            {
                return null;
            }

            DiagramObjectNode diagramData = template.diagramObjects.GetNode(level, levelPosition);
            DiagramObject diagramObject = null;

            if (NorvimexElement.Stereotype == diagramData.Element.Stereotype)
            {
                // Process 
                diagramObject = AddDiagramObject(diagram, diagramData.DiagramObject, top, top - diagramData.Height,
                    (short)(template.diagramObjects.LevelCount + 1 - level), NorvimexElement.Element);

                // subprocessi

                if (level == 2 || (level == 1 && NorvimexElement.Children == null))
                {
                    int elRet = ConnectorQueries.CountConnectedElements(NorvimexElement.Element, false, ConnectorStereotypeSpec.Qualify("Realization"), ConnectorStereotypeSpec.Qualify("Application"), null);
                    // The total takes the larger of the preloaded connected elements and a fresh
                    // count, so an application held in both sources is counted once.
                    int currentTotApps = Math.Max(NorvimexElement.ConnectedElements != null ? NorvimexElement.ConnectedElements.Count : 0, elRet);

                    FunctionalDomainTemplate domainTemplate = (FunctionalDomainTemplate)template;
                    if (domainTemplate.DecorationWrapper != null && domainTemplate.DecorationWrapper.Decorations != null)
                    {

                        Dictionary<string, DecorationStyle> d = domainTemplate.DecorationWrapper.Decorations;
                        // The count chooses the decoration key: 0 uses "0", 1 uses "1", and any
                        // larger count uses "2 or more". For example, 3 connected applications get
                        // the "2 or more" style.
                        switch (currentTotApps)
                        {

                            case 0:
                                if (d["0"] != null)
                                    DiagramObjectStyler.ApplyStyle(diagramObject, d["0"].ToStyleString());
                                break;

                            case 1:
                                if (d["1"] != null)
                                    DiagramObjectStyler.ApplyStyle(diagramObject, d["1"].ToStyleString());
                                break;

                            default:
                                if (d["2 or more"] != null)
                                    DiagramObjectStyler.ApplyStyle(diagramObject, d["2 or more"].ToStyleString());
                                break;
                        }
                    }
                }
                diagramObject.Update();
            }
            return (diagramObject);
        }
    }
}
