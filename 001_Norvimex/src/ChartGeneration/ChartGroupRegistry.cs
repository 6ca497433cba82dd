/*
 * Holds chart generator groups, one per type-and-stereotype key of a prototype element found in
 * the chart generation package, as a shared instance reached through Instance. EnsureLoaded
 * locates the package, and LoadFromPackage builds an ElementChartGroup for each prototype and
 * loads its generators. IsLoaded then short-circuits later loads until Reset or Cleanup. The
 * dictionary serves key lookups for HasGroup and FindGenerator, while Groups keeps the same groups
 * in load order for BuildTree and GenerateCharts.
 */
using EA;
using Norvimex.Environment;
using System.Collections.Generic;

namespace ChartGeneration
{
    /// <summary>
    /// This is the data structure for the singleton.
    /// The generators (template charts) holding the Sparx Systems'EA configuration (diagram)
    /// and time series data transformation configuration are stored in a dictionary,
    /// grouped by the type or stereotype of the Sparx Systems'EA element to be incorporated
    /// into a chart after the transformation.
    /// </summary>
    internal class ChartGroupRegistry : Dictionary<string, ElementChartGroup>, ISingletonCleanup
    {
        /// <summary>
        /// Set only by LoadFromPackage after it has walked all prototypes, and cleared by Reset.
        /// While it is true, both loaders return true without touching the repository.
        /// </summary>
        internal bool IsLoaded = false; //False == not initialized
        /// <summary>
        /// Holds the same group objects as the dictionary values, in the order they were added. A
        /// prototype skipped as a duplicate key is absent from both.
        /// </summary>
        internal List<ElementChartGroup> Groups = new List<ElementChartGroup>(); //Holds all the alement prototypes.

        /// <summary>
        /// Created lazily by Instance. Cleanup sets it back to null, so the next Instance call
        /// builds and registers a fresh registry.
        /// </summary>
        internal static ChartGroupRegistry SharedInstance = null;
        internal ChartGroupRegistry()
        {
            // Registers under the class name so the singleton registry can later call Cleanup on
            // this instance.
            Configuration.SingletonRegistry.Register(GetType().Name, this);
        }

        public void Cleanup()
        {
            SharedInstance = null;
        }

        internal static ChartGroupRegistry Instance
        {
            get
            {
                if (null != ChartGroupRegistry.SharedInstance)
                {
                    return ChartGroupRegistry.SharedInstance;
                }
                return ChartGroupRegistry.SharedInstance = new ChartGroupRegistry();
            }
        }

        internal void Reset()
        {
            // Clears the loaded data but keeps the instance and ConfigPackage. The next
            // EnsureLoaded or LoadFromPackage call reloads everything.
            this.IsLoaded = false;
            this.Clear();
            this.Groups.Clear();
        }

        internal bool EnsureLoaded(bool bChartGenereationPackageMustExists=true)
        {
            if (this.IsLoaded)
            {
                return true;
            }
            Norvimex.Utilities.PackageLocator locator = Norvimex.Utilities.PackageLocator.StartupService;
            // If the locator is unavailable, this returns false at once with no message, whatever
            // bChartGenereationPackageMustExists says.
            if (locator.IsAvailable(false, false))
            {
                this.ConfigPackage = locator.GetChartGenerationPackage(false);
            }
            else
            {
                return false;
            }
            bool bSuccess = false;
            try
            {
                // A null package leaves bSuccess false, and an exception thrown while loading is
                // swallowed and also ends as false. IsLoaded then stays false, so a later call
                // tries again.
                if (this.ConfigPackage != null)
                {
                    bSuccess = LoadFromPackage(this.ConfigPackage);
                }
            }
            catch (System.Exception)
            {
            }

            if (!bSuccess)
            {
                if (bChartGenereationPackageMustExists)
                {
                    // ContainsElement and HasGroup call EnsureLoaded with the default true, so
                    // they can show this message too.
                    Utilities.MessageHelper.ShowError("Could not load chart generation configuration from repository.\r\n", false);

                }
            }
            return bSuccess;
        }

        internal bool LoadFromPackage(Package package)
        {
            if (this.IsLoaded)
            {
                return true;
            }
            this.ConfigPackage = package;
            // Each prototype's generators are loaded before the key check. The result of
            // LoadGenerators does not decide registration, so a group with faulty or no generators
            // is still added.
            IEnumerable<Element> prototypeElements = App.DiagramMaintenance.PackageLocator.GetPrototypeElements(package);
            foreach (Element element in prototypeElements)
            {
                ElementChartGroup oChartGenerItemsForElementPrototype = new ElementChartGroup(element);
                oChartGenerItemsForElementPrototype.LoadGenerators();
                string sElementKey = Norvimex.Utilities.ModelingItemType2.GetTypeAndStereotypeKey(element);
                // A later prototype with an already present type and stereotype key is skipped,
                // so the first one wins.
                if (this.ContainsKey(sElementKey))
                {
                    continue;
                }
                this.Add(sElementKey, oChartGenerItemsForElementPrototype);
                this.Groups.Add(oChartGenerItemsForElementPrototype);
            }
            // Set even when the package has no prototypes, so an empty registry counts as loaded.
            IsLoaded = true;
            return true;
        }

        #region Get value from configutaion
        internal Hierarchy.ElementRepository BuildTree()
        {
            // Reads the groups of the shared Instance and does not call EnsureLoaded, so the root
            // stays empty until a load has run. For example, two groups holding three generators
            // give two children and three grandchildren.
            Hierarchy.ElementRepository root = new Hierarchy.ElementRepository();
            foreach (ElementChartGroup group in ChartGroupRegistry.Instance.Groups)
            {
                Hierarchy.ElementRepository groupNode = new  Hierarchy.ElementRepository(group.PrototypeElement.Name, null);
                foreach (ChartGenerator2 generator in group.Generators)
                {
                    Hierarchy.ElementRepository chartNode = new Hierarchy.ElementRepository(generator.TemplateChart.Name, null);
                    groupNode.AddChild(chartNode);
                }
                root.AddChild(groupNode);
            }
            return root;
        }

        internal bool ContainsElement(EA.Element element)
        {
            if (this.EnsureLoaded())
            {
                foreach (KeyValuePair<string, ElementChartGroup> entry in this)
                {
                    // Matches by ElementID against the prototype kept for each key.
                    if (entry.Value.PrototypeElement.ElementID == element.ElementID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal bool HasGroup(string sCombinedTypeAndStereotype)
        {
            if (this.EnsureLoaded())
            {
                return this.ContainsKey(sCombinedTypeAndStereotype);
            }
            return false;
        }

        internal ChartGenerator2 FindGenerator(string elementTypeOrStereotype, System.Type typeOfTemplateChart)
        {  
            App.DiagramMaintenance.RepositoryHolder holder = App.DiagramMaintenance.RepositoryHolder.Connection;
            // FindGenerator does not load the registry itself, so it returns null for every key
            // until a load has run.
            if (elementTypeOrStereotype == null
                || holder == null)
            {
                return null;
            }
            ElementChartGroup group;
            if (false == this.TryGetValue(elementTypeOrStereotype, out group))
            {
                return null;
            }

            List<ChartGenerator2> chartGenerators;
            // Only TimeSeriesChartTemplate is accepted, and any other type returns null.
            if (typeOfTemplateChart == typeof(TimeSeriesChartTemplate))
            {
                chartGenerators = group.Generators;
            }
            else
            {
                return null;
            }   

            foreach (ChartGenerator2 item in chartGenerators)
            {
                // The runtime type must be exactly the requested type, so a subclass does not
                // match. The first match in load order wins.
                if (item.GetType() == typeOfTemplateChart)
                {
                    return item;
                }
            }

            return null;
        }
        #endregion

        #region Generate chart
        /// <summary>
        /// Generates the charts for all element prototypes, or only for the one with the given name.
        /// </summary>
        /// <param name="sElementPrototypeName"></param>
        /// <param name="sTemplateChartName"></param>
        /// <param name="bVerbose"></param>
        /// <returns></returns>
        internal bool GenerateCharts(string sElementPrototypeName, string sTemplateChartName,  bool bVerbose)
        {
            bool bSuccess = false;
            foreach (ElementChartGroup group in this.Groups)
            {
                // A null or empty name selects every group. Otherwise the prototype name is
                // compared ignoring case.
                if (string.IsNullOrEmpty(sElementPrototypeName)
                    || string.Equals(sElementPrototypeName, group.PrototypeElement.Name, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (bVerbose)
                    {
                        Utilities.MessageHelper.ShowInfo("- Generating charts based on '" + group.PrototypeElement.Name + "'", true, false);
                    }
                    // ElementChartGroup.GenerateCharts also starts from false, so a group with no
                    // valid matching generator returns false and stops this loop.
                    bSuccess = group.GenerateCharts(sTemplateChartName);
                    if (!bSuccess)
                    {
                        break;
                    }
                }
            }
            // False when no group matched. Otherwise this is the result of the last group
            // processed.
            return bSuccess;
        }
        #endregion
        /// <summary>
        /// Set by EnsureLoaded from the locator and by LoadFromPackage from its argument. Reset
        /// does not clear it.
        /// </summary>
        internal Package ConfigPackage;
    }      
}
