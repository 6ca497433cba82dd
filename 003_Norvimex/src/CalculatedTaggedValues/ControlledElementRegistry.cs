/*
 * Keeps a lazily built, process-wide map from stereotype to ControlledElementEntry for the
 * controlled-values package. Instance creates the registry on first use and registers it with
 * SingletonRegistry, whose Cleanup drops it. LoadFromRepository or LoadFromPackage fill it once;
 * isLoaded then short-circuits reloads until Reset. ContainsElement and ContainsStereotype trigger
 * the repository load themselves. RenameProperty reloads and rewrites property names inside
 * periodical rule notes.
 */
using EA;
using Norvimex.Environment;
using DiagramConversion;
using Norvimex.Settings;
using System;
using System.Collections.Generic;
using Norvimex.Reporting;
using ConnectorCatalog;

namespace CalculatedTaggedValues
{
    class ControlledElementRegistry : Dictionary<string /* stereotype */, ControlledElementEntry>, ISingletonCleanup
    {
        /// <summary>
        /// Once true, both load methods return immediately; Reset clears it along with the entries.
        /// </summary>
        internal bool isLoaded = false; // generated/loaded

        // Singleton Pattern 
        internal static ControlledElementRegistry instance = null;
        
        // this is the package were we expect to find our meta-model definitions
        internal EA.Package package = null;

        internal ControlledElementRegistry()
        {
            // Registration lets a global cleanup call Cleanup, after which Instance builds a fresh
            // registry.
            SingletonRegistry.RegisterSingleton(this.GetType().Name, this);
        }

        /// <summary>
        /// Used in conjunction with the Global Cleanup method
        /// </summary>
        public void Cleanup()
        {
            instance = null;
        }

        internal static ControlledElementRegistry Instance
        {
            get
            {
                if (null != instance)
                    return instance;
                else
                    return instance = new ControlledElementRegistry();
            }
        }
        internal void Reset()
        {
            isLoaded = false;
            this.Clear();
        }
        internal bool LoadFromRepository(bool bControlledElementPrototypeDictionaryPackageMustExists = true)
        {
            if (isLoaded)
                return true;

            LanguageConfiguration languageConfiguration = LanguageConfiguration.Instance;
            // Configuration must load first; when it fails the method returns false without
            // logging and leaves isLoaded false.
            if (languageConfiguration.LoadConfiguration(false, false) == true)
            {
                package = languageConfiguration.GetControlledValuesPackage(false);
            }
            else
            {
                return false;
            }

            bool success = false;
            try
            {
                // A null package still ends as a loaded, empty registry and a true result.
                if (package != null)
                {
                    // Shallow Copy Content of Package into Element List
                    List<EA.Element> ekoOr = PackageHelper.GetTopLevelElements(package);
                
                    if (ekoOr != null)
                    {
                        // Each top-level element is registered under its stereotype even when
                        // LoadCalculations finds no rules. Two elements with the same stereotype
                        // make Add throw, which the catch below turns into an empty registry and a
                        // false result.
                        foreach (EA.Element current in ekoOr)
                        {
                            // 1- Preprocessed Element -- Note: This Strips out stereotype name 
                            ControlledElementEntry csc = new ControlledElementEntry(current);

                            // 2- Get equivalent calc definitions with current state
                            csc.LoadCalculations();

                            // 3- Add all these calc tvds to dictionary for access
                            Add(current.Stereotype, csc);
                        
                        }
                    }
                }
                isLoaded = true;
                return true;
            }
            catch (Exception)
            {
                // Any exception discards partial entries; isLoaded stays false, so the next call
                // retries.
                this.Clear();
            }

            // Reached only after an exception, with success still false; the error is logged only
            // if the caller requires the package.
            if (!success & bControlledElementPrototypeDictionaryPackageMustExists)
            {
                Norvimex.Logging.Logger.LogError("Could not load controlled elements configuration from repository.\r\n", false);
            }

            return success;
        }
        /// <summary>
        /// Fills the registry from a given package with no configuration check or exception
        /// handling; if it runs first, later LoadFromRepository calls return true without touching
        /// the repository.
        /// </summary>
        internal bool LoadFromPackage(EA.Package package)
        {
            if (isLoaded)
                return true;

            this.package = package;

            foreach (EA.Element element in PackageHelper.GetTopLevelElements(package))
            {
                // 1- Pre-Process Element with current element prototypes -- Note: This Strips out stereotype name 
                ControlledElementEntry cs = new ControlledElementEntry(element);

                // 2- Get equivalent calc definitions with current state
                cs.LoadCalculations();

                // 3- Add all these calc tvds to dictionary for access
                Add(element.Stereotype, cs);
            }

            isLoaded = true;
            return true;
        }

        internal bool ContainsElement(EA.Element element)
        {           
            // Loads on demand, then compares ElementID against every entry in a linear scan.
            if (LoadFromRepository(true))
            {
                foreach (KeyValuePair<string, ControlledElementEntry> kvp in this)
                {
                    if (kvp.Value.Element.ElementID == element.ElementID)
                        return true;
                }
            }

            return false;
        }

        internal bool ContainsStereotype(string sStereotype)
        {
            if (LoadFromRepository(true))
                if (this.ContainsKey(sStereotype))
                    return true;

            return false;
        }

        internal bool IsPeriodicalRule(EA.Element element)
        {
            if (element == null)
                return false;
            if (element.Stereotype == "LABN_PeriodicalValueCalculationRule")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only PackageControl and ElementControl are accepted, selecting the initial or the
        /// periodical list; the first set whose runtime type equals the requested type exactly is
        /// returned. Any other type, an unknown stereotype or a missing repository gives null, and
        /// unlike the Contains methods this does not load the registry.
        /// </summary>
        internal CalculatedValueSet FindCalculation(string elementStereotype, Type typeOfCalculatedTaggedValueDefDictionary)
        {
            RepositoryManager thisIsTheRepository = RepositoryManager.Instance;
            if ((elementStereotype == null) || (thisIsTheRepository == null))
                return null;

            ControlledElementEntry aCsc; 
            if (!this.TryGetValue(elementStereotype, out aCsc))
                return null;

            List<CalculatedValueSet> calculatedTaggedValueDictionaryPertinentList = null; 

            if (typeOfCalculatedTaggedValueDefDictionary == typeof(PackageControl))
            {
                calculatedTaggedValueDictionaryPertinentList = aCsc.InitialCalculations;
            }
            else if (typeOfCalculatedTaggedValueDefDictionary == typeof(ElementControl))
            {
                calculatedTaggedValueDictionaryPertinentList = aCsc.PeriodicalCalculations;
            }
            else
            {
                return null;
            }

            foreach (CalculatedValueSet currentCTVD in calculatedTaggedValueDictionaryPertinentList)
            {
                if (currentCTVD.GetType() == typeOfCalculatedTaggedValueDefDictionary)
                    return currentCTVD;
            }

            return null;
        }

        internal static bool RenameProperty(string sExistingPropertyName, string sNewPropertyName)
        {
            ControlledElementRegistry aGlobalDictionary = ControlledElementRegistry.Instance;
            // Reset forces a reload, so the rename works on the repository's current rules.
            aGlobalDictionary.Reset();
            if (!aGlobalDictionary.LoadFromRepository(true))
                return false;

            foreach (KeyValuePair<string, ControlledElementEntry> kvp in aGlobalDictionary)
            {
                ControlledElementEntry ctsd = kvp.Value;
                foreach (CalculatedValueSet ctvd in ctsd.PeriodicalCalculations)
                {
                    // Only periodical rule attributes are rewritten; initial rules keep their
                    // notes.
                    foreach (EA.Attribute attribute in ctvd.Element.Attributes)
                    {
                        string aQuery = attribute.Notes;
                        if (!string.IsNullOrWhiteSpace(aQuery))
                        {
                            string newQuery = TextHelper.ReplaceWord(aQuery, sExistingPropertyName, sNewPropertyName);
                            try
                            {
                                // Locked elements are logged and skipped, and update failures are
                                // logged; in both cases the loop moves on to the next attribute.
                                if (ctvd.Element.Locked)
                                {
                                    Norvimex.Logging.Logger.LogError("Could not replace property name in Calculation definition '" + attribute.Name + "'", false);
                                }
                                else
                                {
                                    attribute.Notes = newQuery;
                                    attribute.Update();
                                }
                            }
                            catch (Exception x)
                            {
                                Norvimex.Logging.Logger.LogError(x.Message, false);
                            }
                        }
                    }
                }
            }
            // True once loading succeeded, however many individual updates failed.
            return true;
        }
    }
}
