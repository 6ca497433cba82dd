using System;
using System.Linq;
using System.Collections.Generic;

using EA;

namespace App.Calculations
{
    using Norvimex.Utilities;
    using Utilities;

    /// <summary>
    /// The dictionary of NORVIMEX controlled element indexed by their Stereotype found in model.
    /// In other words since every prototype (component, class or ...) of a controlled element has a stereotype stereotype
    /// that determeins what is the controlled eleme,nt type per se this dictionary maps the element type stereotype 
    /// to the enclosing element class itself.
    /// </summary>
    internal class ControlledElementRegistry : Dictionary<string, ControlledElementPrototype> , Norvimex.Environment.ISingletonCleanup
    {
        /// <summary>
        /// Set only after a complete load; while true, both load methods return at once without
        /// touching the repository, so Reset is the only way to pick up configuration changes.
        /// </summary>
        internal bool  isLoaded;
        /// <summary>
        /// This is the singleton element dictionary of the "LABN_ControlledElementPrototype archetype group stereotype. 
        /// </summary>
        internal static ControlledElementRegistry instance;

        internal EA.Package package;

        /// <summary>
        /// Registration lets the central cleanup drop this singleton through Cleanup, so the next
        /// Instance access builds a fresh, unloaded registry.
        /// </summary>
        internal ControlledElementRegistry()
        {
            // Register for model navigation cleaning
            global::Configuration.SingletonRegistry.Register(this.GetType().Name, this);
        }
        /// <summary>
        /// Implementation of <see cref="Norvimex.Environment.ISingletonCleanup"/>
        /// </summary>
        public void Cleanup()
        {
            // Only the static reference is cleared; the entries and isLoaded flag stay on the old
            // object, so code still holding it keeps seeing the old contents.
            ControlledElementRegistry.instance = null;
        }

        /// <summary>
        /// The singleton static accessor fpr the prototype element dictionary.
        /// </summary>
        internal static ControlledElementRegistry Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                // Lazy creation with no locking; two threads reaching this at once could each
                // construct and register a separate registry.
                return instance = new ControlledElementRegistry();
            }
        }
        /// <summary>
        /// Resets the dictionary content.
        /// </summary>
        internal void Reset()
        {
            // Clearing the flag first makes the next TryLoadFromRepository or Load rebuild the
            // entries instead of returning the stale cache.
            this.isLoaded = false;
            this.Clear();
        }

        /// <summary>
        /// Loads the contents of the prototype element dictionary.
        /// </summary>
        internal bool TryLoadFromRepository(bool bControlledElementPrototypeDictionaryPackageMustExists = true)
        {
            if (this.isLoaded)
            {
                return true;
            }

            Norvimex.Utilities.PackageLocator norvimexPackage = Norvimex.Utilities.PackageLocator.StartupService;

            // Without the configuration package the method returns false before the error message
            // below, so a missing package is never reported here.
            if (norvimexPackage.Exists(false, false))
            {
                this.package = norvimexPackage.GetPackage(false);
            }
            else
            {
                return false;
            }

            bool loaded = false;
            try
            {
                if (this.package != null)
                {
                    var els = App.DiagramMaintenance.PackageLocator.GetPackageElements(this.package);
                    if (els != null)
                    {
                        foreach (var element in els)
                        {
                            // Each prototype loads its calculation definitions on creation, so a
                            // whole registry load also reads every rule in the package.
                            var ctvdd = new ControlledElementPrototype(element);
                            ctvdd.LoadCalculationDefinitions();

                            // Keyed by stereotype through Add, so two prototype elements sharing a
                            // stereotype throw; the catch below then clears the earlier entries
                            // and leaves isLoaded false.
                            this.Add(element.Stereotype, ctvdd);
                        }
                    }
                }

                // Reached even when the package or its element list is null, which counts as a
                // successful empty load.
                this.isLoaded = true;
                return true;
            }
            catch (Exception) { this.Clear(); }

            // loaded is never set to true, so every path reaching here after an exception returns
            // false, showing the message only when the caller requires the package.
            if (!loaded && bControlledElementPrototypeDictionaryPackageMustExists)
            {
                MessageHelper.ShowError("Could not load controlled elements configuration from repository.\r\n", false);
            }

            return loaded;
        }

        /// <summary>
        /// Loads the contents of the prototype element dictionary from an EA::Package.
        /// </summary>
        internal bool Load(EA.Package package)
        {
            // Unlike TryLoadFromRepository there is no try/catch here: a duplicate stereotype or a
            // null element list throws to the caller.
            if (this.isLoaded)
            {
                return true;
            }

            this.package = package;

            foreach (var element in App.DiagramMaintenance.PackageLocator.GetPackageElements(package))
            {
                var ctvdd = new ControlledElementPrototype(element);
                ctvdd.LoadCalculationDefinitions();

                this.Add(element.Stereotype, ctvdd);
            }

            this.isLoaded = true;
            return true;
        }

        /// <summary>
        /// Computes and determines if the input element is a LABN_ControlledElementPrototype element.
        /// </summary>
        internal bool ContainsElement(EA.Element element)
        {
            // Triggers a repository load on first use, so a lookup can show the load error message
            // as a side effect.
            if ( this.TryLoadFromRepository() )
            {
                foreach( KeyValuePair<String, ControlledElementPrototype> kvp in this )
                {
                    // Matches by ElementID rather than stereotype, so only the prototype element
                    // itself counts, not instances of it.
                    if ( kvp.Value.PrototypeElement.ElementID == element.ElementID )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Computes and determines if the input element is a LABN_PeriodicalValueCalculationRule element.
        /// </summary>
        internal bool IsPeriodicalValueCalculationRule(EA.Element element)
        {
            if (element == null)
            {
                return false;
            }

            if ( element.Stereotype == "LABN_PeriodicalValueCalculationRule" )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the stereotype of the prototype is governed by this dictionary.
        /// </summary>
        internal bool ContainsStereotype(string sStereotype)
        {
            // Returns false rather than throwing when configuration cannot be loaded, so callers
            // treat that as an ungoverned stereotype.
            if ( this.TryLoadFromRepository() )
            {
                if (this.ContainsKey(sStereotype))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the cached or loaded, singleton instance of the taggged value definition 
        /// (TaggedValueCalculationDefinition or ValueCalculationDefinition) of <paramref name="typeOfCalculatedTaggedValueDefDictionary"/> and 
        /// <paramref name="elementStereotype"/>
        ///  ControlledElementPrototype.
        /// </summary>
        internal CalculationDefinition GetCalculationDefinition(string elementStereotype, Type typeOfCalculatedTaggedValueDefDictionary)
        {
            App.DiagramMaintenance.RepositoryHolder repositoryHolder = App.DiagramMaintenance.RepositoryHolder.Connection;
            if (elementStereotype == null
                || repositoryHolder == null )
            {
                return null;
            }

            ControlledElementPrototype currentPrototypeTypeDictionary = null;
            // Unlike the other lookups this one does not load the registry first; before a load
            // every stereotype returns null.
            if (!this.TryGetValue(elementStereotype, out currentPrototypeTypeDictionary))
            {
                return null;
            }

            var targetDict = (typeOfCalculatedTaggedValueDefDictionary == typeof(TaggedValueCalculationDefinition)
                ? currentPrototypeTypeDictionary.TaggedValueDefinitions
                : (typeOfCalculatedTaggedValueDefDictionary == typeof(ValueCalculationDefinition)
                    ? currentPrototypeTypeDictionary.ValueCalculationDefinitions
                    : null));

            if (targetDict == null)
            {
                return null;
            }

            foreach (var kvp in targetDict)
            {
                // The exact runtime type must match; a subclass of the requested type is not
                // returned, and only the first match is.
                if (kvp.GetType() == typeOfCalculatedTaggedValueDefDictionary)
                {
                    return kvp;
                }
            }

            return null;
        }

        /// <summary>
        /// In each of the value calculations in the model replaces the element prototype property <paramref name="sExistingPropertyName"/>
        /// with a new property name <paramref name="sNewPropertyName"/>.
        /// </summary>
        /// <param name="sExistingPropertyName">Existing property name in EA meta model</param>
        /// <param name="sNewPropertyName">New Property name to replace existing name</param>
        internal static bool RenamePropertyInCalculations(string sExistingPropertyName, string sNewPropertyName)
        {
            ControlledElementRegistry controlledElementPrototypeDictionary = Instance;  // This will read the controlled element configuration in model.
            // Forces a fresh read so renames apply to the rules currently in the model, not a
            // cached copy.
            controlledElementPrototypeDictionary.Reset(); // Relaod all configuration of controlled elements.
            if (!controlledElementPrototypeDictionary.TryLoadFromRepository()) // Not able to load controlled element configuration in model.
            {
                return false;
            }

            foreach (KeyValuePair<String, ControlledElementPrototype> ctvddWrapper in controlledElementPrototypeDictionary)
            {
                foreach (CalculationDefinition ctvdd in ctvddWrapper.Value.ValueCalculationDefinitions)
                {
                    foreach (EA.Attribute attr in ctvdd.DefinitionElement.Attributes)
                    {
                        var oldExpression = attr.Notes;
                        if (string.IsNullOrWhiteSpace(oldExpression))
                        {
                            continue;
                        }

                        // Word-level replacement in the notes, which hold each step's expression,
                        // so longer names merely containing the old name are left untouched.
                        var updatedExpression = Hierarchy.StereotypeMatcher.ReplaceWord(oldExpression, sExistingPropertyName, sNewPropertyName);
                        try
                        {
                            // A locked definition is reported once per attribute and skipped; the
                            // method still returns true.
                            if (ctvdd.DefinitionElement.Locked)
                            {
                                MessageHelper.ShowError("Could not replace property name in Calculation definition '" + attr.Name + "'", false);
                            }
                            else
                            {
                                attr.Notes = updatedExpression;
                                attr.Update();
                            }
                        }
                        catch (Exception excep)
                        {
                            MessageHelper.ShowError(excep.Message, false);
                            // One failing attribute does not stop the rename of the remaining
                            // expressions.
                            continue;
                        }
                    }
                }
            }

            return true;
        }
    }
}
