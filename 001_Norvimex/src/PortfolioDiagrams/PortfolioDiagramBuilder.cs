/*
 * Builds a generated portfolio diagram from a template, and deletes such diagrams again. The
 * constructor creates the diagram under a node's source element, then fills it in a fixed order:
 * first content objects laid out by a recursive walk of the node tree, then an overridable
 * app-list hook, then the template's decoration objects, before saving and finalizing it. Layout
 * threads a running lastObjBottom through the recursion, so siblings stack beneath each other and
 * parents stretch to enclose what was placed under them. The hyperlink and replacement elements
 * created here carry version GENERATED, the marker DeleteGeneratedDiagrams queries on.
 */
using System.Collections.Generic;

namespace PortfolioDiagrams
{
    internal class PortfolioDiagramBuilder
    {
        /// <summary>
        /// Stays null when CreateDiagramFromTemplate returns null, and the constructor then skips
        /// all filling.
        /// </summary>
        internal EA.Diagram generatedDiagram;
        /// <summary>
        /// Removes every t_object row and then every t_diagram row whose version is GENERATED. The
        /// diagram query runs only if element deletion reported success, and the returned flag is
        /// the result of the last step that ran.
        /// </summary>
        internal static bool DeleteGeneratedDiagrams()
        {
            if (NorvimexFeatures.ProductInfo.Current.IsPowerShell)
            {
                Utilities.MessageHelper.ShowInfo("- Deleting all generated portfolio diagram decoration elements", true, false);
            }
            var flag = App.DiagramMaintenance.ElementQueries.DeleteElements("select * from t_object where version = 'GENERATED'", null);
            if (flag)
            {
                if (NorvimexFeatures.ProductInfo.Current.IsPowerShell)
                {
                    Utilities.MessageHelper.ShowInfo("- Deleting all generated portfolio diagrams", true, false);
                }
                flag = EaProcesses.DiagramDeletion.DeleteByQuery("select Diagram_ID AS RRRESULTTT from t_diagram where version = 'GENERATED'", null);
            }
            // The project is reloaded only when not running under PowerShell, whatever the
            // deletion result.
            if (!NorvimexFeatures.ProductInfo.Current.IsPowerShell)
            {
                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetProjectInterface().ReloadProject();
            }
            return flag;
        }

        protected PortfolioDiagramBuilder()
        {
        }

        internal PortfolioDiagramBuilder(ElementNode NorvimexElement, Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract template)
        {
            // The new diagram takes the template diagram's name and is created under the node's
            // source element.
            generatedDiagram = App.DiagramMaintenance.DiagramElementLoader.CreateDiagramFromTemplate(template.templateDiagram.Name, NorvimexElement.SourceElement, template.templateDiagram);
            if (generatedDiagram != null)
            {
                // Content is placed first; decorations are copied and finalization runs on the
                // populated diagram. AddAppListObject does nothing here unless a subclass
                // overrides it.
                AddContentDataObjects(generatedDiagram, NorvimexElement, template);
                AddAppListObject(NorvimexElement, template);
                AddDecorationDataObjects(template);
                generatedDiagram.Update();
                App.DiagramMaintenance.DiagramElementLoader.FinalizeDiagram(generatedDiagram);
            }
        }

        protected virtual void AddContentDataObjects(EA.Diagram diagram, ElementNode NorvimexElement, Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract template)
        {
            // Starts the recursion at level 0, at the top of the template's first-level,
            // first-position object. lastObjBottom is 0, meaning nothing is placed yet, and an
            // empty set of element GUIDs is used to detect repeated elements.
            AddContentDataObjects(diagram, NorvimexElement, template, 0, template.diagramObjects.GetEntry(0, 0).TemplateObject.top, 0, new HashSet<string>());
            var hyperlinkEntry = template.diagramObjects.GetHyperlinkEntry();
            if (hyperlinkEntry != null)
            {
                var diagramObject = hyperlinkEntry.TemplateObject;
                AddDiagramHyperlinks(diagram, NorvimexElement, diagramObject);
            }
            // The composite diagram is first cleared and then set to the generated diagram's GUID,
            // so the source element ends up linked to this diagram.
            NorvimexElement.SourceElement.SetCompositeDiagram("");
            NorvimexElement.SourceElement.SetCompositeDiagram(diagram.DiagramGUID);
            NorvimexElement.SourceElement.Update();
            diagram.Update();
        }

        /// <summary>
        /// Places one node and its subtree, returning the bottom of the node's object so the caller
        /// can stack the next sibling beneath it. It returns 1 when the node gets no object, and
        /// then neither its children nor its connected elements are placed.
        /// </summary>
        protected virtual int AddContentDataObjects(EA.Diagram diagram, ElementNode NorvimexElement, Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract template, short level, int top, int lastObjBottom, ISet<string> existingAppInDiagram)
        {
            var diagramObject = AddDiagramObject(diagram, NorvimexElement, template, level, top, 0, false);
            if (diagramObject != null)
            {
                if (NorvimexElement.ChildNodes != null)
                {
                    var childLevel = (short)(level + 1);
                    var first = true;
                    foreach (ElementNode childNode in NorvimexElement.ChildNodes)
                    {
                        // While lastObjBottom is 0 or positive, the child uses the template top
                        // for its level; otherwise it goes interspace below the last bottom, and
                        // the first child also drops by the entry's TopOffset. E.g. with
                        // lastObjBottom -200, interspace 10 and TopOffset 20, the first child
                        // starts at -230; if it ends at -260, the next starts at -270.
                        lastObjBottom = AddContentDataObjects(diagram, childNode, template, childLevel, lastObjBottom < 0 ? first ? lastObjBottom - Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract.diagramObjectInterspace - template.diagramObjects.GetEntry((int)childLevel, 0).TopOffset : lastObjBottom - Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract.diagramObjectInterspace : template.diagramObjects.GetEntry((int)childLevel, 0).TemplateObject.top, lastObjBottom, existingAppInDiagram);
                        first = false;
                    }
                }

                // Only the first matching element's stereotype decides whether matches are placed.
                // They go one level down, at level position 1 unless that level equals LevelCount,
                // where position 0 is used.
                if (NorvimexElement.MatchingElements != null && template.diagramObjects.GetStereotypes().Contains(NorvimexElement.MatchingElements[0].Stereotype))
                {
                    lastObjBottom = AddConnectedElements(diagram, template, NorvimexElement, existingAppInDiagram, diagramObject.top, NorvimexElement.ChildNodes == null, (short)(level + 1), (short)((level + 1 != template.diagramObjects.LevelCount) ? 1 : 0), lastObjBottom);
                }

                // The object keeps a short height, its entry height capped at 25, when
                // lastObjBottom is 0 or lies above its top. Otherwise it stretches down to sit
                // interspace below the lowest placed object, e.g. top -100 and last bottom -300
                // with interspace 10 give a bottom of -310.
                if (diagramObject.top < lastObjBottom || lastObjBottom == 0)
                {
                    diagramObject.bottom = diagramObject.top - (template.diagramObjects.GetEntry(level, 0).Height < 25 ? template.diagramObjects.GetEntry(level, 0).Height : 25);
                }
                else
                {
                    diagramObject.bottom = lastObjBottom - Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract.diagramObjectInterspace;
                }
                diagramObject.Update();
                return diagramObject.bottom;
            }
            return 1;
        }

        /// <summary>
        /// Hook for subclasses, called after content and before decorations; it does nothing here.
        /// </summary>
        protected virtual void AddAppListObject(ElementNode NorvimexElement, Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract template)
        {
        }

        protected void AddDiagramHyperlinks(EA.Diagram diagram, ElementNode NorvimexElement, EA.DiagramObject templateDiagramObject)
        {
            // Zero marks that no link is placed yet: the first link takes the template object's
            // top, and each later one starts at the previous link's bottom.
            var top = 0;
            foreach (EA.Diagram diagram2 in NorvimexElement.SourceElement.Diagrams)
            {
                // Diagrams with version GENERATED are skipped, so links point only at the
                // element's other diagrams.
                if (!diagram2.Version.Equals("GENERATED"))
                {
                    if (top == 0)
                    {
                        top = templateDiagramObject.top;
                    }
                    EA.Element hyperlinkElement = NorvimexElement.SourceElement.Elements.AddNew("$diagram://" + diagram2.DiagramGUID, "Text");
                    hyperlinkElement.Notes = ("<font color=\"#4169e1\"><u>" + diagram2.Name + "</u></font>");
                    hyperlinkElement.Version = "GENERATED";
                    hyperlinkElement.Subtype = 0;
                    hyperlinkElement.Update();
                    // PDATA1 is set by direct SQL to the target diagram's numeric ID, after Update
                    // has given the element its ID.
                    App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.Execute("UPDATE t_object SET PDATA1='" + diagram2.DiagramID.ToString() + "' where object_ID = " + hyperlinkElement.ElementID.ToString());
                    // Each link copies the template object's left and right edges and its height.
                    var str = App.DiagramMaintenance.DiagramRects.ToPositionString(templateDiagramObject.left, templateDiagramObject.right, top, top + (templateDiagramObject.bottom - templateDiagramObject.top));
                    EA.DiagramObject object2 = diagram.DiagramObjects.AddNew(str, "");
                    object2.ElementID = hyperlinkElement.ElementID;
                    App.DiagramMaintenance.DiagramElementLoader.ApplyTemplateStyle(templateDiagramObject, object2, 1);
                    object2.Update();
                    top = object2.bottom;
                }
            }
        }

        /// <summary>
        /// Returns the lowest bottom, meaning the smallest value, among objects whose element has
        /// the given stereotype, or 1 when none match. Objects whose element lookup gives null are
        /// skipped.
        /// </summary>
        protected int GetLastDiagramObjectBottom(EA.Diagram diagram, string stereotype)
        {
            EA.DiagramObject o = null;
            foreach (EA.DiagramObject o2 in diagram.DiagramObjects)
            {
                var element = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(o2.ElementID);
                if (element != null && stereotype.Equals(element.Stereotype) && (o == null || o.bottom > o2.bottom))
                {
                    o = o2;
                }
            }
            if (o == null)
            {
                return 1;
            }
            return o.bottom;
        }

        protected EA.DiagramObject AddDiagramObject(EA.Diagram diagram, EA.DiagramObject templateDiagramObject, int top, int bottom, int zLevel, EA.Element element)
        {
            // The template object fixes left and right, while the caller's top and bottom fix the
            // vertical extent; the template's style is then applied at the given z level.
            var str = App.DiagramMaintenance.DiagramRects.ToPositionString(templateDiagramObject.left, templateDiagramObject.right, top, bottom);
            EA.DiagramObject object2 = diagram.DiagramObjects.AddNew(str, "");
            object2.ElementID = element.ElementID;
            App.DiagramMaintenance.DiagramElementLoader.ApplyTemplateStyle(templateDiagramObject, object2, zLevel);
            object2.Update();
            return object2;
        }

        protected virtual EA.DiagramObject AddDiagramObject(EA.Diagram diagram, ElementNode NorvimexElement, Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract template, short level, int top, short levelPosition, bool alreadyExistingElement)
        {
            if (diagram == null)
            {
                return null;
            }
            var entry = template.diagramObjects.GetEntry((int)level, levelPosition);
            // A node is placed only if its stereotype equals that of the template entry for its
            // level and position; otherwise null is returned and callers treat the node as absent.
            if (NorvimexElement.Stereotype == entry.Element.Stereotype)
            {
                EA.Element ele = null;
                // An element already on the diagram is shown as a new Boundary child with a (bis)
                // suffix, marked GENERATED, because the same element cannot appear twice on one
                // diagram.
                if (alreadyExistingElement)
                {
                    ele = NorvimexElement.SourceElement.Elements.AddNew(NorvimexElement.SourceElement.Name + " (bis)", "Boundary");
                    ele.Notes = "This element is a replacement of an orginal element since the same element cannot apperal more than once on the same diagram.\r\n\r\nTo get the element details, se the original element in the diagram.";
                    ele.Version = "GENERATED";
                    ele.Update();
                }
                else
                {
                    ele = NorvimexElement.SourceElement;
                }
                // Height comes from the entry, and the z level is LevelCount + 1 - level, so with
                // three levels level 0 gets 4 and level 2 gets 2.
                return AddDiagramObject(diagram, entry.TemplateObject, top, top - entry.Height, template.diagramObjects.LevelCount + 1 - (int)level, ele);
            }
            return null;
        }

        /// <summary>
        /// Places each matching element whose package element stereotype equals its category's
        /// package stereotype, stacking them and returning the updated lastObjBottom.
        /// </summary>
        protected int AddConnectedElements(EA.Diagram diagram, Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract template, ElementNode NorvimexElement, ISet<string> existingAppInDiagram, int parentTop, bool isParentEmpty, short level, short levelPosition, int lastObjBottom)
        {
            if (NorvimexElement.MatchingElements != null)
            {
                foreach (var element in NorvimexElement.MatchingElements)
                {
                    var package = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetPackageByID(element.PackageID);
                    var category = new App.DiagramMaintenance.CategoryDefinition(element.Stereotype, null);
                    if (package.Element.Stereotype == category.PackageStereotype)
                    {
                        var top = 1;
                        // If something already ended below the parent's top, the element stacks
                        // interspace under it. Otherwise it starts TopOffset below the parent's
                        // top, using the previous position's offset when the parent has no
                        // children and the position is above 0.
                        if (lastObjBottom < parentTop)
                        {
                            top = lastObjBottom - Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract.diagramObjectInterspace;
                        }
                        else
                        {
                            top = parentTop - template.diagramObjects.GetEntry((int)level, isParentEmpty && levelPosition > 0 ? (short)(levelPosition - 1) : levelPosition).TopOffset;
                        }
                        // The duplicate check runs before the GUID is recorded, so only second and
                        // later occurrences get a replacement element.
                        var diagramObject2 = AddDiagramObject(diagram, new ElementNode(element), template, level, top, levelPosition, existingAppInDiagram.Contains(element.ElementGUID));
                        existingAppInDiagram.Add(element.ElementGUID);
                        // An element that gets no object leaves lastObjBottom unchanged.
                        lastObjBottom = diagramObject2 != null ? diagramObject2.bottom : lastObjBottom;
                    }
                }
            }
            return lastObjBottom;
        }

        protected void AddDecorationDataObjects(Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract template)
        {
            foreach (var object2 in template.decorationDiagramObjects)
            {
                // Don't copy the model view from the template
                if (App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementByID(object2.ElementID).Stereotype != "ModelView")
                {
                    App.DiagramMaintenance.DiagramElementLoader.CopyDiagramObject(generatedDiagram, object2, 0);
                }
            }
        }
    }
}
