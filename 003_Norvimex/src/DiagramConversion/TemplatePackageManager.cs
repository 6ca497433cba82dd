/*
 * Keeps one process-wide manager for the package holding template elements, one per stereotype,
 * whose tag names are inserted into elements of the same stereotype. The package ID is stored as
 * the 'TemplatePkg' row of usys_system; Load reads that ID, or creates the package under the
 * configuration package and writes the row, then indexes the package's top-level elements by
 * stereotype. GetInstance caches the result in Instance, Reload discards it first, and Cleanup,
 * reachable through the singleton registry, clears it. The validation methods load a fresh manager
 * without creating the package and copy missing tag names from each template onto matching
 * elements outside the template package.
 */
using System.Collections.Generic;

namespace DiagramConversion
{
    internal class TemplatePackageManager : PackageHelper, Norvimex.Environment.ISingletonCleanup
    {
        
        /// <summary>
        /// Top-level elements of the target package as of the last LoadElements call; null when
        /// that call found none.
        /// </summary>
        internal List<EA.Element> Elements;
        /// <summary>
        /// Keys are exact stereotype strings, so lookups are case-sensitive.
        /// </summary>
        internal Dictionary<string, TemplateElement> ElementsByStereotype;

        /// <summary>
        /// The Update and Insert forms take the package ID through string.Format, so only integer
        /// IDs are placed into them.
        /// </summary>
        internal const string SelectTemplatePackageIdSql = "Select [Value] as RRRESULTTT from usys_system where [Property] = 'TemplatePkg'";
        internal const string UpdateTemplatePackageIdSql = "UPDATE usys_system SET [Value]={0} where [Property] = 'TemplatePkg'";
        internal const string InsertTemplatePackageIdSql = "INSERT INTO usys_system ([Property], [Value]) Values ('TemplatePkg',{0})";

        
        //UNIQUE SINGLETON METHODS       
        internal static TemplatePackageManager Instance;
        /// <summary>
        /// Instances come only from Load; each new one registers itself under its type name with
        /// the singleton registry.
        /// </summary>
        private TemplatePackageManager(int ID) : base (ID)
        {
            Norvimex.Settings.SingletonRegistry.RegisterSingleton(GetType().Name, this);
        }
        /// <summary>
        /// Clearing the static Instance makes the next GetInstance load again from the repository.
        /// </summary>
        public void Cleanup()
        {
            Elements = null;
            ElementsByStereotype = null;

            Instance = null;
        }

        /// <summary>
        /// Clearing Instance first matters because Load returns the old Instance when no package is
        /// found; without it a stale manager could be handed back.
        /// </summary>
        internal static TemplatePackageManager Reload(bool bCreateTemplatePackageIfItDoesNotExist = true)
        {
            Instance = null;
            return Instance = Load(bCreateTemplatePackageIfItDoesNotExist);
        }

        /// <summary>
        /// The flag takes effect only when no instance is cached; a cached instance is returned
        /// whatever the flag says.
        /// </summary>
        internal static TemplatePackageManager GetInstance(bool bCreateTemplatePackageIfItDoesNotExist = true)
        {
            if (Instance != null) return Instance;
            return Instance = Load(bCreateTemplatePackageIfItDoesNotExist);
        }

        /// <summary>
        /// Any failure is swallowed and leaves Instance null; when no package is found,
        /// whatever Instance held is returned.
        /// </summary>
        internal static TemplatePackageManager Load(bool bCreateTemplatePackageIfItDoesNotExist = false)
        {
            try
            {
                EA.Package templatePackage = GetOrCreateTemplatePackage(bCreateTemplatePackageIfItDoesNotExist);
                if (templatePackage != null)
                {
                    // Instance is assigned before LoadElements runs, so a throw during loading
                    // reaches the catch, which resets it to null.
                    Instance = new TemplatePackageManager(templatePackage.PackageID);
                    Instance.LoadElements();
                }
            }
            catch (System.Exception theException)
            {
                // Do not print error
                Instance = null;
            }

            return Instance;
        }

        /// <summary>
        /// Lookup comes first; a package is created only when no stored ID resolves to a package
        /// and the flag allows it. Any exception gives null.
        /// </summary>
        private static EA.Package GetOrCreateTemplatePackage(bool bCreateTemplatePackageIfItDoesNotExist = true)
        {
            try
            {
                EA.Package templatePackage = FindTemplatePackage();
                if (templatePackage != null) return templatePackage;
                if (bCreateTemplatePackageIfItDoesNotExist) return CreateTemplatePackage();
            }
            catch (System.Exception theException)
            {
                // Do not print error
            }

            return null;
        }

        private static EA.Package FindTemplatePackage()
        {
            EA.Package templatePackage = null;

            try
            {
                // A zero ID means no row or an unreadable value, because ReadTemplatePackageId
                // also returns 0 on any exception.
                int iTemplatePackageID = ReadTemplatePackageId();
                if (iTemplatePackageID != 0)
                {
                    templatePackage = RepositoryManager.Instance.Repository.GetPackageByID(iTemplatePackageID);
                }
            }
            catch (System.Exception theException)
            { 
            }
            return templatePackage;
        }
    		
        /// <summary>
        /// Callers treat 0 as "no template package stored".
        /// </summary>
        private static int ReadTemplatePackageId()
        {
            int iTemplatePackageID = 0;

            try
            {
                iTemplatePackageID = SqlHelper.SelectInt(SelectTemplatePackageIdSql);
            }
            catch (System.Exception theException)
            {
            }

            return iTemplatePackageID;
        }

        /// <summary>
        /// Two routes: add a child under the configuration package found by stereotype, or, when
        /// that package is not found, resolve the whole path with the true argument. Either way the
        /// new package's ID is written to usys_system and the package is read back by that ID.
        /// </summary>
        private static EA.Package CreateTemplatePackage()
        {
            // create the template package
            if (Norvimex.Menu.ProductComponent.Current.IsNotAddIn) return null;

            EA.Package wrkPackage = null;

            bool bCreatedOn;
            EA.Package configurationPackage = PackageHelper.FindUniquePackageByStereotype("LNCONT_Configuration", out bCreatedOn, false, true);
            if (configurationPackage != null)
            {

                try
                {
                    wrkPackage = PackageHelper.AddChildPackage(configurationPackage, "Template Package For Element And Diagram Types", "otPackage");
                    if (wrkPackage != null)
                    {
                        wrkPackage = StoreTemplatePackageId(wrkPackage);
                        if (wrkPackage != null) return wrkPackage;
                    }
                }
                catch (System.Exception theException)
                {
                }
                
                // Reached when adding the child package or storing its ID fails; the path-based
                // route below is then not tried.
                Norvimex.Logging.Logger.LogError("Could not create template package under configuration package 'Norvimex / Strategy & Architecture Framework / Configuration; Stereotype = LNCONT_Configuration'", false);
                return null;
            }

            // Used only when no configuration package with that stereotype was found.
            wrkPackage = PackageHelper.ResolvePackagePath(new ElementPath("Norvimex / Strategy & Architecture Framework / Configuration; Stereotype = LNCONT_Configuration / Template Package For Element And Diagram Types"), true);
            if (wrkPackage == null) return null;
            return StoreTemplatePackageId(wrkPackage);
        }

        /// <summary>
        /// Inserts the row when none is read, otherwise overwrites it; since a failed read also
        /// yields 0, a read error leads to an insert. After a successful write the current diagram
        /// is saved and the model view refreshed, then the package is fetched again by the stored
        /// ID, so null comes back if that ID does not resolve.
        /// </summary>
        private static EA.Package StoreTemplatePackageId(EA.Package package)
        {
            try
            {                            
                string sSQL = null;
                if (ReadTemplatePackageId() == 0)
                    sSQL = string.Format(InsertTemplatePackageIdSql, package.PackageID);
                else
                    sSQL = string.Format(UpdateTemplatePackageIdSql, package.PackageID); // Update the EA internal settings in the table

                if (SqlHelper.ExecuteNonQuery(sSQL))
                {
                    DiagramHelper.SaveCurrentDiagram();
                    RepositoryManager.Instance.Repository.RefreshModelView(0);
                    return FindTemplatePackage();
                }
            }
            catch (System.Exception theException)
            {
            }
                
            return null;
        }

        /// <summary>
        /// Only top-level elements with a stereotype are indexed; of several elements with the
        /// same stereotype the first one wins.
        /// </summary>
        private bool LoadElements()
        {
			Elements = PackageHelper.GetTopLevelElements(TargetPackage);
            // Reset before the null check so a failed load leaves no index from an earlier load.
            ElementsByStereotype = null;
            
			if (Elements == null) return false;


            ElementsByStereotype = new Dictionary<string, TemplateElement>();

			foreach (EA.Element element in Elements)
			{
				// Elements without a stereotype are never indexed.
				if (!string.IsNullOrEmpty(element.Stereotype) && !ElementsByStereotype.ContainsKey(element.Stereotype))
                {
					ElementsByStereotype.Add(element.Stereotype, new TemplateElement(element));
                }
			}

            return true;
        }


        /// <summary>
        /// Returns true on every path, so the result carries no failure information. A null or
        /// empty stereotype checks every indexed template element.
        /// </summary>
        internal bool RemoveEmptyTemplateElements(string stereotype)
        {
            EA.Package templatePackage = FindTemplatePackage();
            if (templatePackage == null) return true; // no point in showing the error ... too many

            // Reloading first makes the check see elements added or removed since the last load.
            if (!LoadElements()) return true;

            foreach (var kvp in ElementsByStereotype)
            {
                TemplateElement templateElement = kvp.Value;

                if (string.IsNullOrEmpty(stereotype) || (templateElement.Element.Stereotype == stereotype))
                {
                    // if template element has no custom property left and no diagram shows it, offer to delete it.
                    if ((templateElement.TaggedValues.Count == 0) && (templateElement.FindDiagram() == null))
                    {
                        // The element is selected in the browser before the question so the user
                        // can see which one is meant.
                        ElementHelper.ShowInProjectBrowser(templateElement.Element);
                        if (Norvimex.Logging.DialogHelper.AskYesNo("The template element " + templateElement.Element.Name + " hasn't any custom property left.\r\n\r\nDelete it from the list?\r\n\r\nYou will still be able to delete it later from the template package '" + templatePackage.Name + "'", "Template Element Has No Custom Property"))
                            ElementHelper.DeleteElement(templateElement.Element);
                    }
                }
            }
            // Rebuilt after possible deletions so the index no longer holds deleted elements.
            LoadElements();
            return true;
        }

        /// <summary>
        /// The stereotype must be non-null, since Dictionary.TryGetValue throws on a null key.
        /// </summary>
        internal TemplateElement GetTemplateElement(string stereotype)
        {
            TemplateElement templateElement = null;
            if (!ElementsByStereotype.TryGetValue(stereotype, out templateElement)) return null;

            return templateElement;
        }
        
        internal EA.Diagram GetElementDiagram(string elementStereotype)
        {
            TemplateElement templateElement = GetTemplateElement(elementStereotype);
            if (templateElement == null) return null;
            return templateElement.FindDiagram();
        }

        /// <summary>
        /// When no template exists for the stereotype, one is added to TargetPackage with a display
        /// name derived from the stereotype; if requested, the method then makes sure some template
        /// package diagram shows it.
        /// </summary>
        internal TemplateElement GetOrCreateTemplateElement(string stereotype, bool bAddDiagramContainingNewElement = true)
        {
            TemplateElement templateElement = GetTemplateElement(stereotype);
            if (templateElement == null)
            {
                EA.Element newElement = ElementHelper.AddElementToPackage(TargetPackage, ConnectorCatalog.StereotypeName.GetDisplayNameFromStereotype(stereotype), stereotype, true, null);
                if (newElement != null)
                {
					newElement.Refresh();
                    templateElement = new TemplateElement(newElement);
                    // Keyed by the stereotype read back after Refresh, which is the string later
                    // lookups will match.
                    if (templateElement != null) ElementsByStereotype.Add(newElement.Stereotype, templateElement);
                }
            }

            if (templateElement != null & bAddDiagramContainingNewElement)
            {
                EA.Diagram templateDiagram = templateElement.FindDiagram();
                if (templateDiagram == null)
                {
                    templateDiagram = templateElement.CreateDiagram();
                    if (templateDiagram != null)
                    {                        
                        // The object gets zero bounds and is bound to the template element through
                        // ElementID before both it and the diagram are saved.
                        EA.DiagramObject templateDiagObj = templateDiagram.DiagramObjects.AddNew(BoundsFormatter.FormatBounds(0, 0, 0, 0), "");                        
                        templateDiagObj.ElementID = templateElement.Element.ElementID;
                        templateDiagObj.Update();
                        templateDiagram.Update();
                    }
                }
            }
            return templateElement;
        }

        /// <summary>
        /// Returns true when no template exists for the stereotype, false only when the element
        /// query returns null. The template is used only as an existence check; the tag is
        /// inserted, unprotected, into every element of the stereotype.
        /// </summary>
        internal bool AddTaggedValueToElements(string stereotype, string sTvName)
        {
            TemplateElement templateElement;
            if (!ElementsByStereotype.TryGetValue(stereotype, out templateElement)) return true;

            EA.Collection applicableElements = ElementQueries.GetElementsByStereotype(stereotype);
            if (applicableElements == null) return false;

            foreach (EA.Element anElement in applicableElements)
            {
                TagProperty.InsertTagIfMissing(anElement, sTvName, false);
            }

            return true;
        }

        /// <summary>
        /// Iterates this instance's Elements but applies through the freshly loaded manager; Load
        /// also replaces the static Instance.
        /// </summary>
        internal bool IsTemplateValid()
        {
            TemplatePackageManager templ = Load(false);
            if (templ == null) return false;

            foreach (EA.Element oElem in Elements)
            {
                string sStereo = oElem.Stereotype;
                // Stops at the first stereotype whose application fails; a stereotype without a
                // template counts as valid.
                if (!templ.ApplyTemplate(sStereo, null))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// False when no template package exists, or, with an element given, when its stereotype
        /// differs from the one passed.
        /// </summary>
        internal bool IsValidStereotype(string stereotype, EA.Element element = null)
        {
            TemplatePackageManager templ = Load(false);
            if (templ == null) return false;

            return templ.ApplyTemplate(stereotype, element);
        }

        /// <summary>
        /// Example: stereotype "X" has a template and element is null; every element ID of
        /// stereotype X is fetched, each element receives the template's missing tags, and the
        /// first failure returns false.
        /// </summary>
        private bool ApplyTemplate(string stereotype, EA.Element element = null)
        {
            TemplateElement templateElement;
            if (!ElementsByStereotype.TryGetValue(stereotype, out templateElement)) return true;

            if (element == null)
            {
                List<int> applicableElementIds = ElementQueries.GetElementIdsByStereotype(stereotype);
                if (applicableElementIds == null) return false;

                foreach (int iID in applicableElementIds)
                {
                    if (!ApplyTemplateToElement(templateElement, stereotype, iID)) return false;
                }
            }
            else
            {
                if (element.Stereotype != stereotype) return false;

                if (!ApplyTemplateToElement(templateElement, stereotype, element.ElementID)) return false;
            }

            return true;
        }

        /// <summary>
        /// An exception from GetElementByID counts as success and a null element as failure;
        /// elements inside the template package are skipped so templates are not applied to
        /// themselves.
        /// </summary>
        private bool ApplyTemplateToElement(TemplateElement templateElement, string stereotype, int iElementId)
        {
            EA.Element anElement = null;
            try
            {
                anElement = RepositoryManager.Instance.Repository.GetElementByID(iElementId);
            }
            catch
            {
                return true; //let it pass needlessly EA does that
            }
            
            if (anElement == null) return false;

            // ignore elements in template package w following rule
            if (anElement.PackageID == TargetPackage.PackageID) return true;

            return templateElement.ApplyTaggedValues(anElement);
        }
	}
}
