/*
 * Keeps every element prototype that groups tabular report templates in a process-wide instance,
 * keyed and sorted by the prototype's stereotype. Load locates the configuration package, reads
 * each element directly inside the templates package as a prototype and loads its templates. Most
 * lookups call Load first, so loading happens on demand, and a successful load is not repeated
 * until Unload. The instance also creates new persistent report templates, adding a prototype when
 * a stereotype has none. It also runs scheduled reports in batch mode across the matching
 * prototypes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using EA;
using Configuration;
using Norvimex.Utilities;
using App.DiagramMaintenance;
using Utilities;
using Hierarchy;

namespace Norvimex.TabularReports.Template
{
    class AllTabularReportTemplates : SortedDictionary<string, ElementPrototypeForReportTemplates>, Norvimex.Environment.ISingletonCleanup
    {
        /// <summary>
        /// Set only after LoadElementPrototypes finishes; while it is true, both load methods
        /// return immediately.
        /// </summary>
        internal bool bLoaded = false;
        /// <summary>
        /// Replaced by NewInstance and cleared by Cleanup, after which Instance builds a fresh
        /// object.
        /// </summary>
        internal static AllTabularReportTemplates _instance;
        internal EA.Package TabularReportTemplatesPackage = null;

        internal AllTabularReportTemplates()
        {
            // Every instance registers itself under its type name, which lets the registry call
            // Cleanup on it.
            SingletonRegistry.Register(GetType().Name, this);
        }

        public void Cleanup()
        {
            _instance = null;
        }

        internal static AllTabularReportTemplates Instance
        {
            get
            {
                if(_instance != null)
                {
                    return _instance;
                }
                else
                {
                    return _instance = new AllTabularReportTemplates();
                }
            }
        }

        /// <summary>
        /// Unlike Instance, this always creates and installs a new, empty object, even when one
        /// already exists.
        /// </summary>
        internal static AllTabularReportTemplates NewInstance()
        {
            return _instance = new AllTabularReportTemplates();
        }
        
        internal bool Load(bool bTabularReportTemplatesPackageMustExists = true)
        {
            if (bLoaded) return true;

            Norvimex.Utilities.PackageLocator locator = Norvimex.Utilities.PackageLocator.StartupService;

            // If the configuration package cannot be found, the method returns false without an
            // error message.
            if (locator.GetNorvimexConfigurationPackage(false, false))
            {
                TabularReportTemplatesPackage = locator.GetNorvimexTabularReportTemplatesPackage(false);
            }
            else return false;

            bool isLoaded = false;
            // Any exception during loading is swallowed here and leaves the result false; this
            // includes a second prototype whose stereotype is already a key, which
            // SortedDictionary.Add rejects.
            try
            {
                if (TabularReportTemplatesPackage != null)
                    isLoaded = LoadElementPrototypes(TabularReportTemplatesPackage);
            }
            catch (Exception)
            {
                // do nothing
            }
            // The error is shown only when the caller requires the package; callers passing false
            // get a silent false.
            if (!isLoaded & bTabularReportTemplatesPackageMustExists)
            {
                MessageHelper.ShowError($"Could not load tabular report templates configuration from repository.\r\n", false);
            }

            return isLoaded;
        }

        /// <summary>
        /// Can be called directly with a package, which bypasses the configuration lookup.
        /// </summary>
        internal bool LoadElementPrototypes(EA.Package package)
        {
            if (bLoaded) return true;

            TabularReportTemplatesPackage = package;

            // Only elements placed directly in the package are read, not those in nested packages,
            // and a prototype is added even when loading its templates returns false.
            foreach (EA.Element anElement in App.DiagramMaintenance.PackageLocator.GetElementsRightAt(package))
            {
                ElementPrototypeForReportTemplates currEtfrs = new ElementPrototypeForReportTemplates(anElement);
                currEtfrs.Load();
                this.Add(anElement.Stereotype, currEtfrs);
            }

            bLoaded = true;
            return true;
        }
        /// <summary>
        /// Clears the loaded flag and the contents, so the next lookup reloads from the repository.
        /// </summary>
        internal void Unload()
        {
            bLoaded = false;
            this.Clear();
        }

        /// <summary>
        /// Linear scan comparing element IDs; returns false when loading fails.
        /// </summary>
        internal bool IsElementPrototypeForReportTemplates(EA.Element element)
        {
            if (Load())
            {
                foreach (var kvp in this)
                {
                    if (kvp.Value.elementAsPrototype.ElementID == element.ElementID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal bool ContainsTabularReportElementPrototypeWithStereotype(string sStereotype)
        {
            if (Load() && ContainsKey(sStereotype))
            {
                return true;
            }

            return false;
        }

        internal EA.Element SparxEAElementPrototypeWithStereotype(string sStereotype)
        {
            ElementPrototypeForReportTemplates etfrs = ElementPrototypeWithStereotype(sStereotype);
            if (etfrs != null)
            {
                return etfrs.elementAsPrototype;
            }

            return null;
        }

        internal ElementPrototypeForReportTemplates ElementPrototypeWithStereotype(string sStereotype)
        {
            if (!Load())
            {
                return null;
            }

            ElementPrototypeForReportTemplates etfrs;
            if (!TryGetValue(sStereotype, out etfrs))
                return null;

            return etfrs;
        }

        /// <summary>
        /// Builds a two-level tree from the current contents without loading: one node per
        /// stereotype, named by its friendly form, with one child per template name.
        /// </summary>
        internal ElementRepository AsStringHierarchy()
        {
            ElementRepository hierarchy = new ElementRepository();
        
            foreach (KeyValuePair<string, ElementPrototypeForReportTemplates> kv in this)
            {
                ElementPrototypeForReportTemplates etfrs = kv.Value;

                ElementRepository stereotypeHierarchy = new ElementRepository(StereotypeNames.FriendlyStereotype(kv.Key), (List<ElementRepository>)null);

                foreach (TabularReportTemplate tabularReportTemplate in etfrs)
                {
                    ElementRepository customSourceOfTheReportHierarchy = new ElementRepository(tabularReportTemplate.elementAsTabularReportTemplate.Name, (List<ElementRepository>)null);
                    stereotypeHierarchy.Add(customSourceOfTheReportHierarchy);
                }

                hierarchy.Add(stereotypeHierarchy);
            }

            return hierarchy;
        }

        /// <summary>
        /// Returns the new template element, or null on any failure; the out name is set only on
        /// success, and the out diagram is set once the template has been created.
        /// </summary>
        internal EA.Element CreatePersistentTabularReportTemplateElement(string sTemplateName, string sElementStereotype,
                                    List<String> lsProperties, out string sCreatedReportTemplateName, out EA.Diagram TabularReportTemplateDiagram)
        {
            bool mustCreateElmPrototype = false;
            TabularReportTemplateDiagram = null;
            sCreatedReportTemplateName = null;

            if (!Load()) return null;

            EA.Element createdReportPrototype = null;
            try
            {
                string elementPrototypeNameInModelTree = null;
                EA.Element elementAsPrototype = SparxEAElementPrototypeWithStereotype(sElementStereotype);

                // No prototype exists for this stereotype yet, so one named with the friendly
                // stereotype followed by " Report Templates" is created in the templates package.
                if (elementAsPrototype == null)
                {
                    mustCreateElmPrototype = true;
                    if (TabularReportTemplatesPackage == null)
                    {
                        return null;
                    }

                    elementPrototypeNameInModelTree = StereotypeNames.FriendlyStereotype(sElementStereotype) + $" Report Templates";
                    elementAsPrototype = ElementChangeService.AddElementToModel(TabularReportTemplatesPackage, elementPrototypeNameInModelTree, sElementStereotype, true, null);
                }
                else
                {
                    elementPrototypeNameInModelTree = elementAsPrototype.Name;
                }

                if (elementAsPrototype != null)
                {
                    // The name is made unique among existing templates under the prototype before
                    // the element is created.
                    string uniqueTemplateName = CreateUniqueUnscheduledTemplateName(sTemplateName, elementAsPrototype);

                    EA.Diagram newTabularReportDiagram;
                    createdReportPrototype = CustomTabularReportTemplate.CreatePersistentTabularReportTemplateElement(elementAsPrototype, uniqueTemplateName, sElementStereotype,
                                                     lsProperties, out newTabularReportDiagram);

                    if (createdReportPrototype == null) return null;

                    TabularReportTemplateDiagram = newTabularReportDiagram;

                    // A newly created prototype also gets its own design diagram holding a
                    // zero-sized object for the new template, and the package is reloaded so the
                    // tree shows it.
                    if (mustCreateElmPrototype)
                    {
                        EA.Diagram tabularTemplateDiag = elementAsPrototype.Diagrams.AddNew(elementPrototypeNameInModelTree, "Norvimex - Configuration::Tabular Report Template Design");
                        tabularTemplateDiag.Update();
                        TabularReportTemplatesPackage.Element.Refresh();
                        RepositoryHolder.Connection.ElementRepository.ReloadPackage(TabularReportTemplatesPackage.PackageID);

                        if (tabularTemplateDiag != null)
                        {
                            EA.DiagramObject diagObj = tabularTemplateDiag.DiagramObjects.AddNew(DiagramRects.MkRct(0, 0, 0, 0), "");
                            diagObj.ElementID = createdReportPrototype.ElementID;
                            diagObj.Update();

                            tabularTemplateDiag.Update();
                        }
                    }
                    sCreatedReportTemplateName = uniqueTemplateName;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the model changes are shown to the user and turned into a null
                // result.
                MessageHelper.ShowError(e.Message, false);
                return null;
            }

            return createdReportPrototype;
        }

        /// <summary>
        /// Prefixes the name with two dashes, and appends the current time when a template of that
        /// name already exists under the prototype: "Costs" becomes "--Costs", or "--Costs_"
        /// followed by the time stamp when that name is taken.
        /// </summary>
        internal string CreateUniqueUnscheduledTemplateName(string sTemplateName, EA.Element elementAsPrototype)
        {
            string reportName = "--" + sTemplateName;
            if (ElementQueries.GetElementsFromModelByTypeStereotypeMetatypeAndParentID(reportName, "LABN_TabularReportTemplate", elementAsPrototype.ElementID).Count > 0)
            {
                reportName += "_" + DateFormatter.StringNoWhiteSpace(DateTime.Now);
            }
            return reportName;
        }

        /// <summary>
        /// Matches prototypes by element name, stereotype or friendly stereotype, ignoring case, or
        /// matches all of them when the name is empty. The result is that of the last matched
        /// prototype, false when nothing matched, and the loop stops at the first failed batch run.
        /// Iterates the current contents without calling Load.
        /// </summary>
        internal bool GenerateReportsInBatchMode(string sTargetFolderPath, string sElementPrototypeName, string sTabularReportTemplate, bool bVerbose)
        {
            bool bSucceeded = false;
            foreach (KeyValuePair<string, ElementPrototypeForReportTemplates> kvp in this)
            {
                ElementPrototypeForReportTemplates etfrs = kvp.Value;
                string sFriendlyStereotype = StereotypeNames.FriendlyStereotype(kvp.Key);
                if (string.IsNullOrEmpty(sElementPrototypeName) ||
                    String.Equals(sElementPrototypeName, etfrs.elementAsPrototype.Name, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(sElementPrototypeName, kvp.Key, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(sElementPrototypeName, sFriendlyStereotype, StringComparison.OrdinalIgnoreCase))
                {
                    if(bVerbose)
                    {
                        MessageHelper.ShowInfo($"\r\n{sFriendlyStereotype.ToUpper()} reports (from element prototype '{etfrs.elementAsPrototype.Name}')", true, false);
                    }

                    bSucceeded = etfrs.GenerateReportsInBatchMode(sTargetFolderPath, sTabularReportTemplate, bVerbose);
                    if (!bSucceeded) break;
                }
            }
            return bSucceeded;
        }
    }
}
