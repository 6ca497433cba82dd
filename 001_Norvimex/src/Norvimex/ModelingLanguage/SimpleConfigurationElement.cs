/*
 * Locates and caches the single model element that holds one configuration, described by abstract
 * package, element and diagram properties that subclasses supply. Load chooses its lookup by
 * UsageLimiter scope: at scope 0 it builds a path string and resolves it without creating
 * anything; otherwise it searches by stereotype and accepts exactly one match.
 * ConfigurationElement loads lazily. Derived classes read and write Y/N tagged values through
 * protected helpers, and SaveElementAndRefresh writes changes before reloading.
 */
using System;
using Norvimex.Utilities;
using App.DiagramMaintenance;
using Configuration;
using Utilities;

namespace Norvimex.ModelingLanguage
{
    /// ========================================
    /// = Purpose
    /// =-------
    /// = 
    /// = This class encapsulates a configuration element that is stored in the model.
    /// =
    /// =---------
    /// = Usage
    /// =--------
    /// = It should NOT be instantiated - derive from it to provide the package, element and diagram
    /// = details that locate the configuration element.
    /// =******************************
    abstract class SimpleConfigurationElement
    {
        // ========================================================================
        // = Protected attributes
        // =***********************
        protected EA.Element _ConfigurationElement;

        // ============================================
        // = 
        // =*****************************
        internal abstract string PackageName { get; }

        internal abstract string PackageStereotype { get; }

        /// <summary>
        /// Every one of these values goes into the lookup path in Load; ElementStereotype is also
        /// the search key when the scope is not 0.
        /// </summary>
        internal abstract string ElementName { get; }

        internal abstract string ElementType { get; }

        internal abstract string ElementStereotype { get; }

        internal abstract string DiagramName { get; }

        internal abstract string DiagramType { get; }

        // ========================================================================
        // = Public methods & properties
        // =*********************(((((((****************

        // ==============================
        // = 
        // =************************
        internal bool Load()
        {
            // Scope 0 resolves by explicit path; any other scope searches the whole model by
            // stereotype.
            if (UsageLimiter.Instance.CurrentScope == 0)
            {

                // ===============================
                // = Specify path to the configuration element
                string sPathToSimpleConfigElement = LanguageConstants.ConfigurationDescription
                    + " / " + PackageName + "; Stereotype = " + PackageStereotype
                    + " / " + ElementName + "; Type = " + ElementType + " ; Stereotype = " + ElementStereotype
                    + "; DiagramName = " + DiagramName + "; DiagramType = " + DiagramType;

                // = Knowing the path, get a handle for the configuration element..
                DiagramConversion.ElementPath aConfigurationElementBuilder = new DiagramConversion.ElementPath(sPathToSimpleConfigElement);

                // With ElementCreateOptions.None nothing is created, so a path that does not
                // resolve leaves the result to depend on what ResolveElement returns.
                _ConfigurationElement = aConfigurationElementBuilder.ResolveElement(DiagramConversion.ElementPath.ElementCreateOptions.None);
            }
            else
            {
                // ==============================================
                // = Search the configuration element by its stereotype
                // =***********************
                EA.Collection aConfigurationElements = ElementQueries.GetElementsByStereotype(ElementStereotype);
                // Load never clears _ConfigurationElement: with no match, or with duplicates
                // (which also raise an error), any previously loaded element stays in place.
                if (aConfigurationElements.Count == 1)
                {
                    _ConfigurationElement = (EA.Element)aConfigurationElements.GetAt(0);
                }
                else if (aConfigurationElements.Count > 1)
                {
                    MessageHelper.ShowError("Duplicate configuration element with stereotype: " + ElementStereotype, false);
                }
            }
            // Success means only that some element is cached, whichever branch ran.
            return _ConfigurationElement != null;
        }
        internal EA.Element ConfigurationElement
        {
            get
            {
                // The || loads only while nothing is cached; after a failed Load every later read
                // tries loading again.
                if (_ConfigurationElement != null || Load())
                {
                    return _ConfigurationElement;
                }
                else
                {
                    return null;
                }
            }
        }

        internal EA.Diagram ConfigurationDiagram
        {
            get
            {
                // Reading ConfigurationElement here can trigger Load.
                if (ConfigurationElement == null)
                {
                    return null;
                }

                //------------------------------------------------------
                EA.DiagramObject aDOForElementDispositionConfiguration = DiagramElementLoader.GetDiagramObjectForElement(ConfigurationElement);
                // An element that does not appear on any diagram yields null.
                if (aDOForElementDispositionConfiguration == null)
                {
                    return null;
                }

                // The diagram is looked up through the DiagramID of the diagram object that the
                // loader returned.
                return RepositoryHolder.Connection.ElementRepository.GetDiagramByID(aDOForElementDispositionConfiguration.DiagramID);
            }
        }

        // = Define protected methods used in derived classes

        protected bool ConfigurationTaggedValueIsY(string sTagName)
        {
            // Tests the field, not the property, so no lazy load happens here; before a successful
            // Load this returns false.
            if (_ConfigurationElement == null) return false;
            return ElementPropertyWriter.TaggedValueIsY(ConfigurationElement, sTagName);
        }
        // ========================================================================
        // = 
        // =************************
        protected void SaveBooleanConfigurationTaggedValueIs(string sTagName, bool bValue)
        {
            if (_ConfigurationElement != null)
            {
                // Booleans are stored as "Y" or "N", the form that ConfigurationTaggedValueIsY
                // reads back; nothing is written while no element is loaded.
                ElementPropertyWriter.SetTaggedValue(ConfigurationElement, sTagName, bValue ? "Y" : "N", ElementPropertyWriter.PropertyTargetKind.Undefined);
            }
        }

        // ========================================================================
        // = 
        // =***********************
        internal bool SaveElementAndRefresh()
        {
            // Short-circuits: Update runs only when an element exists, and Load runs only when
            // Update returned true.
            return ConfigurationElement != null && ConfigurationElement.Update() && Load();
        }
        protected SimpleConfigurationElement()
        {
        }
    }
}
