/*
 * Builds generated portfolio diagrams in the EA repository by copying the layout of template
 * diagrams kept in a portfolio templates package. TemplateRegistry is a lazily created singleton
 * list that, on its first successful LoadTemplates call, turns each child package with a known
 * name into a template object tagged with a type code. A template's diagram objects sit in a
 * DiagramObjectNodeList, where each node gets a nesting level, a position within that level and an
 * offset from its parent's top. PortfolioDiagramBuilder then creates one diagram per ElementNode
 * and walks the node's children and connected elements recursively, stacking objects downward;
 * each call returns the bottom coordinate that the next placement starts from. Substitute elements
 * and hyperlink text the builder adds are stamped with version GENERATED, and
 * DeleteGeneratedDiagrams removes elements and diagrams carrying that version by query.
 */
using System;
using System.Collections.Generic;
using EA;
using System.Linq;
using Norvimex.DiagramGeneration;

namespace ApplicationPortfolio
{
    /// <summary>
    /// Registers itself by type name with SettingsStorage.SingletonRegistry on construction;
    /// Cleanup clears the static reference, after which the next Instance access builds a new,
    /// empty registry whose templates must be loaded again.
    /// </summary>
    class TemplateRegistry : List<TemplatePortfolioDiagramAbstract>, Norvimex.Environment.ISingletonCleanup
    {
        
        /// <summary>
        /// Each type code and package name pair goes together: LoadTemplates matches the package
        /// name exactly and stamps the matching code on the template it builds.
        /// </summary>
        internal const string FunctionalDomainType = "FAL_FD";
        internal const string FunctionalDomainPackageName = "Applications Supporting Functional Domain";
        
        internal const string FunctionalAreaType = "FAL_FAorFB";
        internal const string FunctionalAreaPackageName = "Applications Supporting Functional Area";
        
        internal const string OwnedByOrganizationType = "APP_OBO";
        internal const string OwnedByOrganizationPackageName = "Applications Owned By Organization";

        internal const string TimeSeriesType = "TimeSeries";
        /// <summary>
        /// The trailing comments pair each prefixed name with a type code; the Functional Area and
        /// Functional Block names share the FAL_FAorFB code.
        /// </summary>
        internal const string FunctionalDomainPrefixedName = "FAL - Applications Supporting Functional Domain"; /// "FAL_FD"
        internal const string FunctionalAreaPrefixedName = "FAL - Applications Supporting Functional Area"; /// "FAL_FAorFB"
        internal const string FunctionalBlockPrefixedName = "FAL - Applications Supporting Functional Block"; /// "FAL_FAorFB"
        internal const string OwnedByOrganizationPrefixedName = "OBO - Applications Owned By Organization"; /// "APP_OBO"

        private static TemplateRegistry instance = null;

        internal TemplateRegistry()
        {
            SettingsStorage.SingletonRegistry.Register(GetType().Name, this);
        }
        public void Cleanup()
        {
            instance = null;
        }
        internal static TemplateRegistry Instance { 
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                instance = new TemplateRegistry();
                return instance;
            }
        }

        private bool templatesLoaded = false;

        internal bool LoadTemplates()
        {

            // The flag is set whatever the outcome, so the package walk runs at most once per
            // registry instance, and later calls return true without checking the list.
            if(templatesLoaded)
            {
                return true;
            }

            bool ret = false;
            //Load all templates
            EA.Package verPack = MetamodelSupport.MetamodelPackages.Instance.PortfolioTemplatesPackage;
            if (verPack != null)
            {
                try
                {
                    foreach (Package pack in verPack.Packages)
                    {
                        TemplatePortfolioDiagramAbstract templ = null;
                        switch (pack.Name)
                        {
                            case FunctionalDomainPackageName:
                                templ = new FunctionalDomainTemplate(pack.PackageGUID);
                                templ.templateType = FunctionalDomainType;
                                break;
                            case FunctionalAreaPackageName:
                                templ = new FunctionalAreaTemplate(pack.PackageGUID);
                                templ.templateType = FunctionalAreaType;
                                break;
                            case OwnedByOrganizationPackageName:
                                // Owned-by-organization templates reuse FunctionalAreaTemplate, so
                                // they get its stereotype ordering, which leaves out the innermost
                                // level.
                                templ = new FunctionalAreaTemplate(pack.PackageGUID);
                                templ.templateType = OwnedByOrganizationType;
                                break;
                        }
                        if (templ != null)
                        {
                            Add(templ);
                        }
                        // Set for every child package visited, including ones with unmatched
                        // names, so the result is false only when the templates package is
                        // missing, has no child packages, or the walk throws.
                        ret = true;
                    }
                }
                catch (Exception)
                {
                    // Templates added before the exception stay in the list.
                    ret = false;
                }
            }

            if (!ret)
            {
                UserMessaging.Messages.WriteError("Could not load diagram templates.", false);
            }

            templatesLoaded = true;
            return ret;
        }
    }

    internal class PortfolioDiagramBuilder
    {
        /// <summary>
        /// Set only by the public constructor; it stays null when a subclass uses the protected
        /// constructor or when diagram creation fails, and AddDecorationDataObjects copies into
        /// this field rather than into a parameter.
        /// </summary>
        internal Diagram diagram;

        internal static bool DeleteGeneratedDiagrams()
        {
            if (MenuCommands.CommandRunner.Current.IsBatchMode)
            {
                UserMessaging.Messages.Write(@"- Deleting all generated portfolio diagram decoration elements", true, false);
            }
            // Elements are deleted first; the diagram query runs only if that step succeeded, and
            // its result becomes the return value.
            bool ret = EaProcesses.ElementDeletion.DeleteByQuery(@"select * from t_object where version = 'GENERATED'", null);

            if (ret)
            {
                if (MenuCommands.CommandRunner.Current.IsBatchMode)
                {
                    UserMessaging.Messages.Write(@"- Deleting all generated portfolio diagrams", true, false);
                }
                ret = EaProcesses.DiagramDeletion.DeleteByQuery(@"select Diagram_ID AS RRRESULTTT from t_diagram where version = 'GENERATED'", null);
            }
            // The project reload happens whatever the deletion results were.
            if (!MenuCommands.CommandRunner.Current.IsBatchMode)
            {
                EaProcesses.EaSession.Instance.Repository.GetProjectInterface().ReloadProject();
            }
            return ret;
        }


        protected PortfolioDiagramBuilder()
        {

        }

        internal PortfolioDiagramBuilder(ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template)
        {

            // The new diagram takes the template diagram's name and is created under the portfolio
            // element.
            diagram = EaProcesses.DiagramOperations.CreateDiagramFromTemplate(template.templateDiagram.Name, NorvimexElement.Element, template.templateDiagram);

            if (diagram != null)
            {
                // Content goes in first, then the app-list hook, then the template decorations,
                // and only then is the diagram saved and refreshed.
                AddContentDataObjects(diagram, NorvimexElement, template);
                AddAppListObject(NorvimexElement, template);
                AddDecorationDataObjects(template);

                diagram.Update();
                EaProcesses.DiagramOperations.RefreshDiagram(diagram);
            }
        }

        protected virtual void AddContentDataObjects(Diagram diagram, ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template)
        {
            // Starts the recursion at level 0 at the template root object's top; a lastObjBottom
            // of 0 means nothing is placed yet, and one GUID set is shared by the whole walk so
            // repeats are caught across branches.
            AddContentDataObjects(diagram, NorvimexElement, template, 0, template.diagramObjects.GetObjectAt(0, 0).DiagramObject.top, 0, new HashSet<string>());

            //Insert diagram hyperlinks
            var diagObj = template.diagramObjects.FindDiagramLinkObject();
            if (diagObj != null)
            {
                DiagramObject templateDiagramObject = diagObj.DiagramObject;
                AddDiagramHyperlinks(diagram, NorvimexElement, templateDiagramObject);
            }   

            // The composite link is cleared before being set to the new diagram's GUID.
            NorvimexElement.Element.SetCompositeDiagram("");
            NorvimexElement.Element.SetCompositeDiagram(diagram.DiagramGUID);
            NorvimexElement.Element.Update();
            diagram.Update();
        }
        
        /// <summary>
        /// Places this node, then its children, then its connected elements, and returns the bottom
        /// of the node's box so the caller can stack the next sibling below it. Returns 1 when the
        /// node is not placed, either because its stereotype does not match the template object at
        /// position 0 of its level or because the diagram is null. Coordinates run negative
        /// downward, so a lower object has a smaller top.
        /// </summary>
        protected virtual int AddContentDataObjects(Diagram diagram, ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template, short level, int top, int lastObjBottom, ISet<string> existingAppInDiagram)
        {
            DiagramObject dobj = AddDiagramObject(diagram, NorvimexElement, template, level, top, 0, false);

            if (dobj != null)
            {
                if(NorvimexElement.Children != null)
                {
                    short childLevelOfEmbedding = (short)(level + 1);
                    bool first = true; 

                    foreach (var son in NorvimexElement.Children)
                    {
                        // When something is already placed (lastObjBottom below 0), the first
                        // child goes below it by the interspace plus the template's parent offset,
                        // and later children by the interspace alone. With lastObjBottom -200 and
                        // ParentOffset 30, the first child's top is -230 minus the interspace.
                        // Otherwise the child uses the template's own top for that level.
                        lastObjBottom = AddContentDataObjects(
                            diagram, son, template, 
                            childLevelOfEmbedding,
                            lastObjBottom < 0 ? (first ?
                                lastObjBottom - TemplatePortfolioDiagramAbstract.diagramObjectInterspace - template.diagramObjects.GetObjectAt(childLevelOfEmbedding, 0).ParentOffset : 
                                lastObjBottom - TemplatePortfolioDiagramAbstract.diagramObjectInterspace) : 
                                template.diagramObjects.GetObjectAt(childLevelOfEmbedding, 0).DiagramObject.top,
                            lastObjBottom,
                            existingAppInDiagram);
                        first = false;
                    }
                }

                // Only the first connected element's stereotype is checked against the position-0
                // stereotypes. Connected elements use position 0 when the next level is the
                // template's deepest and position 1 otherwise.
                if (NorvimexElement.ConnectedElements != null && template.diagramObjects.GetTopLevelStereotypes().Contains(NorvimexElement.ConnectedElements[0].Stereotype))
                {
                    lastObjBottom = AddConnectedElements(diagram, template, NorvimexElement, existingAppInDiagram,
                        dobj.top,
                            NorvimexElement.Children == null,
                        (short)(level + 1),
                        (short)(level + 1 == template.diagramObjects.MaxLevel ? 0 : 1),
                        lastObjBottom);
                }

                // With nothing placed below this object's top, the box takes the template height,
                // capped at 25: a top of -100 with height 40 gives -125. Otherwise the box
                // stretches to the interspace below the last placed bottom, so a parent encloses
                // its children.
                if (dobj.top < lastObjBottom || lastObjBottom == 0)
                {
                    dobj.bottom = dobj.top - (template.diagramObjects.GetObjectAt(level, 0).Height < 25 ?
                        template.diagramObjects.GetObjectAt(level, 0).Height :
                        25);
                }
                else
                {
                    dobj.bottom = lastObjBottom - TemplatePortfolioDiagramAbstract.diagramObjectInterspace;
                }
                dobj.Update();

                return dobj.bottom;
            }
            // 1 is not below 0, so a caller treats it as nothing placed.
            return 1; 
        }

        /// <summary>
        /// Hook for subclasses; the base builder adds no application list.
        /// </summary>
        protected virtual void AddAppListObject(ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template)
        {
            return;
        }

        /// <summary>
        /// Adds one text element per non-generated diagram owned by the element and stacks them
        /// downward from the template link object, each as tall as that object.
        /// </summary>
        protected void AddDiagramHyperlinks(Diagram diagram, ElementNode NorvimexElement, DiagramObject templateDiagramObject)
        {
            int bottom = 0;
            foreach (Diagram childDiag in NorvimexElement.Element.Diagrams)
            {
                if (childDiag.Version.Equals("GENERATED"))
                {
                    continue;
                }
                // 0 marks that no link is placed yet, so the first link starts at the template
                // object's top.
                if (bottom == 0)
                {
                    //first diagram object from the BODY level of the current diagram
                    bottom = templateDiagramObject.top;
                }
                // The element name carries the target diagram's GUID, and the GENERATED version
                // lets DeleteGeneratedDiagrams remove it later.
                Element item = NorvimexElement.Element.Elements.AddNew("$diagram://" + childDiag.DiagramGUID, "Text");
                item.Notes = @"<font color=""#4169e1""><u>" + childDiag.Name + "</u></font>";
                item.Version = "GENERATED";
                item.Subtype = 0;
                item.Update();
                // Stores the target diagram's numeric ID in PDATA1 through a direct SQL update on
                // the new element's row.
                EaProcesses.EaSession.Instance.Repository.Execute(@"UPDATE t_object SET PDATA1='" + childDiag.DiagramID.ToString() + "' where object_ID = " + item.ElementID.ToString());

                // The bottom works out to bottom plus (template bottom minus template top), one
                // template height lower: with a template from -50 to -70, links span -50..-70,
                // then -70..-90, with no gap between them.
                String coords = EaProcesses.DiagramCoordinates.Format(templateDiagramObject.left, templateDiagramObject.right, bottom, bottom - -1 * (templateDiagramObject.bottom - templateDiagramObject.top));
                DiagramObject dobj = diagram.DiagramObjects.AddNew(coords, "");
                dobj.ElementID = item.ElementID;
                EaProcesses.DiagramOperations.ApplyTemplateStyle(templateDiagramObject, dobj, 1);
                dobj.Update();

                bottom = dobj.bottom;
            }
        }

        /// <summary>
        /// Returns the lowest bottom, the most negative value, among objects whose element has the
        /// given stereotype, or 1 when none match.
        /// </summary>
        protected int GetLastDiagramObjectBottom(Diagram diagram, string stereotype)
        {
            DiagramObject last_dobj = null;
            foreach (DiagramObject dobj in diagram.DiagramObjects)
            {
                Element element = EaProcesses.EaSession.Instance.Repository.GetElementByID(dobj.ElementID);
                if (element != null && stereotype.Equals(element.Stereotype))
                {
                    if (last_dobj == null || last_dobj.bottom > dobj.bottom)
                    {
                        last_dobj = dobj;
                    }
                }
            }
            if (last_dobj == null)
            {
                return 1;
            }
            return last_dobj.bottom;
        }

        /// <summary>
        /// Copies the template object's left and right edges, takes the given top and bottom, links
        /// the element and applies the template style with the given z level.
        /// </summary>
        protected DiagramObject AddDiagramObject(Diagram diagram, DiagramObject templateDiagramObject, int top, int bottom, int zLevel, EA.Element element)
        {
            String coords = EaProcesses.DiagramCoordinates.Format(templateDiagramObject.left, templateDiagramObject.right, top, bottom);      
            DiagramObject dobj = diagram.DiagramObjects.AddNew(coords, "");
            dobj.ElementID = element.ElementID;
            EaProcesses.DiagramOperations.ApplyTemplateStyle(templateDiagramObject, dobj, zLevel);
            dobj.Update();
            return dobj;
        }

        /// <summary>
        /// Returns null when the diagram is null or the node's stereotype differs from the template
        /// object at the given level and position; only a match is drawn.
        /// </summary>
        protected virtual DiagramObject AddDiagramObject(Diagram diagram, ElementNode NorvimexElement, TemplatePortfolioDiagramAbstract template, short level, int top, short levelPosition, bool alreadyExistingElement)
        {
            if (diagram == null)
            {
                return null;
            }

            DiagramObjectNode diaObjEncap = template.diagramObjects.GetObjectAt(level, levelPosition);

            if (NorvimexElement.Stereotype == diaObjEncap.Element.Stereotype)
            {
                EA.Element mydiagramElement = null;
                // An element already on this diagram gets a GENERATED Boundary child named with a
                // " (bis)" suffix to stand in for it, because the same element cannot appear twice
                // on one diagram.
                if (alreadyExistingElement)
                {
                    mydiagramElement = NorvimexElement.Element.Elements.AddNew(NorvimexElement.Element.Name + " (bis)", "Boundary");
                    mydiagramElement.Notes = "This element is a replacement of an orginal element since the same element cannot apperal more than once on the same diagram.\r\n\r\nTo get the element details, se the original element in the diagram.";
                    mydiagramElement.Version = "GENERATED";
                    mydiagramElement.Update();
                }
                else
                {
                    mydiagramElement = NorvimexElement.Element;
                }

                // The box keeps the template height, and the z level falls with depth: with
                // MaxLevel 3, level 0 gets 4 and level 3 gets 1.
                return AddDiagramObject(diagram, diaObjEncap.DiagramObject, top, top - diaObjEncap.Height,
                    template.diagramObjects.MaxLevel + 1 - level, mydiagramElement);
            }
            return null;
        }

        /// <summary>
        /// Places each connected element whose package stereotype matches the one StereotypeMatch
        /// derives from the element's stereotype, and returns the bottom of the last one placed, or
        /// the given lastObjBottom if none are placed.
        /// </summary>
        protected int AddConnectedElements(Diagram diagram, TemplatePortfolioDiagramAbstract template, ElementNode NorvimexElement, ISet<string> existingAppInDiagram, int parentTop, bool isParentEmpty, short level, short levelPosition, int lastObjBottom)
        {
            if (NorvimexElement.ConnectedElements != null)
            {
                foreach (Element conn in NorvimexElement.ConnectedElements)
                {
                    Package pack = EaProcesses.EaSession.Instance.Repository.GetPackageByID(conn.PackageID);

                    EaProcesses.StereotypeMatch tst = new EaProcesses.StereotypeMatch(conn.Stereotype, null);

                    if (pack.Element.Stereotype == tst.PackageStereotype)
                    {
                        int sst = 1;
                        // Once something sits below the parent's top, the next element goes one
                        // interspace below it. Otherwise it goes at the parent's top minus the
                        // template's parent offset; with parentTop -100 and offset 20 it starts at
                        // -120, and a bottom of -160 puts the next one at -160 minus the
                        // interspace.
                        if (lastObjBottom < parentTop)
                        {
                            sst = lastObjBottom - TemplatePortfolioDiagramAbstract.diagramObjectInterspace;
                        }
                        else
                        {
                            // For a parent with no children and a position above 0, the offset
                            // comes from the template object one position earlier in the level.
                            sst = (parentTop - template.diagramObjects.GetObjectAt(level, (isParentEmpty && levelPosition > 0) ? (short)(levelPosition - 1) : levelPosition).ParentOffset);
                        }
                        DiagramObject dobj = AddDiagramObject(
                            diagram,
                            new ElementNode(conn),
                            template,
                            level,
                            sst, 
                            levelPosition,
                            existingAppInDiagram.Contains(conn.ElementGUID));

                        // The GUID is recorded after the check, so only the second and later
                        // occurrences get a substitute.
                        existingAppInDiagram.Add(conn.ElementGUID);
                        lastObjBottom = (dobj != null) ? dobj.bottom : lastObjBottom;

                    }
                }
            }

            return lastObjBottom;
        }

        protected void AddDecorationDataObjects(TemplatePortfolioDiagramAbstract template)
        {
            foreach (DiagramObject dobj in template.decorationDiagramObjects)
            {
                // ModelView decorations are skipped; all others are copied at z level 0.
                if (EaProcesses.EaSession.Instance.Repository.GetElementByID(dobj.ElementID).Stereotype != "ModelView")
                {
                    EaProcesses.DiagramOperations.CopyDiagramObject(diagram, dobj, 0);
                }
            }
        }
    }

    /// <summary>
    /// Holds a template's diagram objects and gives each one a nesting level, a position within its
    /// level and an offset from its parent level's first object.
    /// </summary>
    internal class DiagramObjectNodeList : List<DiagramObjectNode>
    {
        /// <summary>
        /// The deepest level reached by AssignEmbeddingLevels; it stays 0 if the root has no nested
        /// objects.
        /// </summary>
        private int maxLevel = 0;

        internal int MaxLevel 
        {
            get
            {
                return maxLevel;
            }
            set
            {
                maxLevel = value;
            }
        }

        /// <summary>
        /// The order matters: positions need levels and level-sorted order, and offsets look up
        /// position 0 of the parent level.
        /// </summary>
        internal void SortAndAssignLevels()
        {
            AssignEmbeddingLevels(null);
            Sort(delegate(DiagramObjectNode x, DiagramObjectNode y)
            {
                return x.EmbeddingLevel.CompareTo(y.EmbeddingLevel);
            });
            AssignLevelPositions();
            ComputeParentOffsets();
        }

        /// <summary>
        /// Collects the stereotype of every position-0 node, one per level, in list order
        /// (outermost first once sorted); nodes left without a position (-1) are left out.
        /// </summary>
        internal List<string> GetTopLevelStereotypes()
        {
            List<string> ret = new List<string>();

            foreach (DiagramObjectNode yz in this)
            {
                if (yz.LevelPosition == 0)
                {
                    ret.Add(yz.Element.Stereotype);
                }
            }

            return ret;
        }
    

        /// <summary>
        /// Walks down from the root, giving each node whose parent element is refObj's element the
        /// level one below refObj, and raising MaxLevel as it goes.
        /// </summary>
        private  void AssignEmbeddingLevels(DiagramObjectNode refObj)
        {
            if (refObj == null)
            {
                // If several nodes start at level 0, the last one in the list becomes the root.
                foreach (DiagramObjectNode yz in this)
                {
                    if (yz.EmbeddingLevel == 0)
                    {
                        refObj = yz;
                    }
                }
            }
            foreach (DiagramObjectNode yz in this)
            {
                if (yz.EmbeddingLevel < Int16.MaxValue && yz.Element.ParentID == refObj.Element.ElementID)
                {
                    yz.EmbeddingLevel = (short)(refObj.EmbeddingLevel + 1);
                    if (MaxLevel < yz.EmbeddingLevel)
                    {
                        MaxLevel = yz.EmbeddingLevel;
                    }
                    AssignEmbeddingLevels(yz);
                }
            }
        }

        private void AssignLevelPositions()
        {
            List<ISet<DiagramObjectNode>> levels = new List<ISet<DiagramObjectNode>>();
            foreach (DiagramObjectNode yz in this)
            {
                if (yz.EmbeddingLevel < Int16.MaxValue)
                {
                    ISet<DiagramObjectNode> levelSet = null;
                    // A new set is appended only when the level equals the current count; this
                    // relies on the sort. Nodes still at level -1 sort first, while no set exists,
                    // so they get no position.
                    if (yz.EmbeddingLevel >= levels.Count) 
                    {
                        // Within a level, objects are ordered by descending top, so position 0 is
                        // the topmost. Objects with equal tops are ordered from left to right.
                        levelSet = new SortedSet<DiagramObjectNode>(Comparer<DiagramObjectNode>.Create(delegate(DiagramObjectNode x, DiagramObjectNode y)
                            {
                                int c = y.DiagramObject.top.CompareTo(x.DiagramObject.top);
                                if (c == 0)
                                {
                                    c = x.DiagramObject.left.CompareTo(y.DiagramObject.left);
                                }
                                if (c == 0)
                                {
                                    // Breaking ties by element ID keeps distinct nodes at the same
                                    // spot from comparing equal, since SortedSet ignores an Add of
                                    // an item equal to one it holds.
                                    c = x.Element.ElementID.CompareTo(y.Element.ElementID);
                                }
                                return c;
                            }));
                        levels.Add(levelSet); 
                    }
                    else if(levels.Count > 0)
                    {
                        levelSet = levels.ElementAt(yz.EmbeddingLevel);
                    }
                    if (levelSet != null)
                    {
                        levelSet.Add(yz);
                    }
                }
            }
            // Each node's position is its index in its level's sorted set, so position 0 is the
            // topmost, leftmost object.
            foreach (ISet<DiagramObjectNode> levelSet in levels)
            {
                if (levelSet.Count > 1)
                {
                    for (int k = 0; k < levelSet.Count; k++)
                    {
                        levelSet.ElementAt(k).LevelPosition = (short)k;
                    }
                }
                else
                {
                    levelSet.ElementAt(0).LevelPosition = 0;
                }
            }
        }

        /// <summary>
        /// Linear search returning the first node at that level and position, or null.
        /// </summary>
        internal DiagramObjectNode GetObjectAt(short LevelOfEmbedding, short LevelPosition)
        {
            foreach (DiagramObjectNode e in this)
            {
                if (e.EmbeddingLevel == LevelOfEmbedding && e.LevelPosition == LevelPosition)
                {
                    return e;
                }
            }
            return null;
        }

        internal DiagramObjectNode FindDiagramLinkObject()
        {
            foreach (DiagramObjectNode e in this)
            {
                if (e.Element.Name.StartsWith("$diagram://") || e.Element.Name.StartsWith("$diagram:"))
                {
                    return e;
                }
            }
            return null;
        }
        private void ComputeParentOffsets()
        {
            foreach (DiagramObjectNode e in this)
            {
                if (e.EmbeddingLevel > 0 && e.EmbeddingLevel < Int16.MaxValue)
                {
                    // The offset is the parent level's first top minus this node's top: a parent
                    // top of -40 and a node top of -70 give 30. Level 0, unplaced and excluded
                    // nodes get 0.
                    e.ParentOffset = -1 * (e.DiagramObject.top - GetObjectAt((short)(e.EmbeddingLevel - 1), 0).DiagramObject.top);
                }
                else
                {
                    e.ParentOffset = 0;
                }
            }
        }
    }

    /// <summary>
    /// Wraps one template diagram object and its element with the layout data the node list
    /// computes.
    /// </summary>
    internal class DiagramObjectNode
    {
        internal DiagramObject DiagramObject;
        internal Element Element;
        /// <summary>
        /// -1 means not yet assigned.
        /// </summary>
        private short embeddingLevel = -1;
        private short levelPosition = -1;

        internal short EmbeddingLevel
        {
            get
            {
                return embeddingLevel;
            }
            set
            {
                embeddingLevel = value;
            }
        }

        internal short LevelPosition
        {
            get
            {
                return levelPosition;
            }
            set
            {
                levelPosition = value;
            }
        }

        internal int Height = -1;
        internal int ParentOffset = -1;

        internal DiagramObjectNode(DiagramObject diagramObject)
        {
            DiagramObject = diagramObject;
            Element = EaProcesses.EaSession.Instance.Repository.GetElementByID(diagramObject.ElementID);

            // Only unnested elements can be roots: those with a known connector stereotype start
            // at level 0, and the rest get Int16.MaxValue, which keeps them out of level, position
            // and offset assignment.
            if (Element.ParentID == 0)
            {
                if (MetamodelSupport.ConnectorStereotypeSpec.IsKnownStereotype(Element.Stereotype))
                {
                    EmbeddingLevel = 0;
                }
                else
                {
                    EmbeddingLevel = Int16.MaxValue;
                }
            }
            else
            {
                // Nested elements wait at -1 until AssignEmbeddingLevels reaches them from the
                // root.
                EmbeddingLevel = -1;
            }
            LevelPosition = -1;
            // Top minus bottom, a positive height, since bottom lies below top.
            Height = -1 * (diagramObject.bottom - diagramObject.top);
        }
    }

    class FunctionalDomainTemplate : TemplatePortfolioDiagramAbstract
    {
       

        /// <summary>
        /// Wraps the first decoration whose element is of type Text with subtype 76; it stays null
        /// if there is none.
        /// </summary>
        internal EaProcesses.ModelViewWrapper DecorationWrapper;
    
        internal FunctionalDomainTemplate(string templatePackageGuid) : base(templatePackageGuid)
        {
           
            foreach (DiagramObject dobj in decorationDiagramObjects)
            {
                Element element = EaProcesses.EaSession.Instance.Repository.GetElementByID(dobj.ElementID);
                if (element.Type == "Text" && element.Subtype == 76)
                {
                    DecorationWrapper = new EaProcesses.ModelViewWrapper(element);
                    return;
                }
            }
        }

        /// <summary>
        /// Uses every position-0 stereotype, the innermost level included.
        /// </summary>
        internal override List<string> GetOrderedStereotypeList()
        {
            return diagramObjects.GetTopLevelStereotypes();
        }

        /// <summary>
        /// Returns the last decoration object whose element has the ModelView stereotype, or null.
        /// </summary>
        internal DiagramObject FindModelViewObject()
        {
            DiagramObject ret = null;
                foreach (DiagramObject dobj in decorationDiagramObjects)
                {
                    if (repo.GetElementByID(dobj.ElementID).Stereotype == "ModelView")
                    {
                        ret = dobj;
                    }
                }
                return ret;
        }
    }

    class FunctionalAreaTemplate : TemplatePortfolioDiagramAbstract
    {
        internal FunctionalAreaTemplate(EA.Package templatePackage) : base(templatePackage)
        {

        }

        internal FunctionalAreaTemplate(string templatePackageGUID) : base(templatePackageGUID)
        {

        }

        /// <summary>
        /// Only position-0 stereotypes from levels above MaxLevel are kept, so the innermost level
        /// is dropped: with levels 0 to 2 the list holds the stereotypes of levels 0 and 1.
        /// </summary>
        internal override List<string> GetOrderedStereotypeList()
        {
            List<string> ret = new List<string>();

            foreach (DiagramObjectNode yz in diagramObjects)
            {
                if (yz.EmbeddingLevel < diagramObjects.MaxLevel && yz.LevelPosition == 0)
                {
                    ret.Add(yz.Element.Stereotype);
                }
            }
            return ret;
        }


    }
}
