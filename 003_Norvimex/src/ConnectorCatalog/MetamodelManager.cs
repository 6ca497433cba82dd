/*
 * Keeps one lazily created manager that holds the loaded language metamodel and the
 * controlled-element prototypes, and uses them to check connectors and tidy the repository.
 * LoadFromFile and LoadFromRepository fill the shared metamodel and record its source in
 * metamodelSource. Once that source is set, both return at once unless a reload is asked for. The
 * static loaders and LoadApplicationMetamodel build separate MetamodelManager2 objects and leave
 * the shared state alone. Both validation entry points wrap their endpoints in MetamodelElement
 * and pass them to ValidateConnection. Cleanup drops the static instance, so the next GetInstance
 * builds a fresh one.
 */
using System;
using System.Collections.Generic;
using EA;
using CalculatedTaggedValues;

namespace ConnectorCatalog
{
    /// <summary>
    /// MetamodelManager provides immediate access to
    /// the basic metamodel surface.  MetamodelManager is
    /// a singleton object.
    /// </summary>
    internal class MetamodelManager : Norvimex.Environment.ISingletonCleanup
    {
        /// <summary>
        /// Shared instance: null until the first GetInstance call and again after Cleanup.
        /// </summary>
        private static MetamodelManager instance;

        /// <summary>
        /// Stays Undefined (the enum's zero value) until a load records where the metamodel came
        /// from; both instance loaders treat any other value as "already loaded".
        /// </summary>
        internal MetamodelManager.MetamodelSource metamodelSource;   //where the current metamodel is loaded from

        /// <summary>
        /// Replaced by a new object before each load attempt, so a failed load leaves an
        /// incompletely populated object here while metamodelSource keeps its previous value.
        /// </summary>
        protected MetamodelManager2 languageMetamodel;
        /// <summary>
        /// Built only by EnsurePrototypesLoaded; null before that and after a failed prototype
        /// load.
        /// </summary>
        protected ControlledElementRegistry controlledElementPrototypeDictionary;

        /// <summary>
        /// Set once RemoveObsoleteStereotypes has run to the end, so the stereotype purge happens
        /// at most once per manager instance.
        /// </summary>
        private bool obsoleteStereotypesRemoved = false;
        /// <summary>
        /// Set only after a successful prototype load; while it is false, every
        /// EnsurePrototypesLoaded call tries the load again.
        /// </summary>
        private bool prototypesLoaded = false;

        /// <summary>
        /// Default MetamodelManager constructor registers
        /// the instance for cleanup.
        /// </summary>
        internal MetamodelManager()
            : base()
        {
            // Registering under the type name lets the registry call Cleanup when the environment
            // is reloaded.
            Norvimex.Settings.SingletonRegistry.RegisterSingleton(GetType().Name, this);
        }

        /// <summary>
        /// Clean up our cached memory for the environment reload
        /// </summary>
        public void Cleanup()  //interface Norvimex.Environment.ISingletonCleanup
        {
            // Only the static reference is cleared; callers still holding the old manager keep its
            // loaded metamodel and flags.
            instance = null;
        }

        /// <summary>
        /// Invoke to instantiate, or to access the current
        /// and only one instantiated MetamodelManager
        /// </summary>
        internal static MetamodelManager GetInstance()
        {
            // Lazy creation: the constructor, and so the cleanup registration, runs only when no
            // instance is cached.
            if (instance != null)
                return instance;

            instance = new MetamodelManager();
            return instance;
        }

        internal bool IsModelingEnabled
        {
            get
            {
                // Modeling counts as enabled exactly when the language configuration says to load
                // from the repository.
                return LanguageConfiguration.Instance.LoadFromRepository;
            }
        }

        internal MetamodelManager2 LanguageMetamodel
        {
            get { return languageMetamodel; }
        }

        internal ControlledElementRegistry ControlledElementPrototypes
        {
            get { return controlledElementPrototypeDictionary; }
        }

        internal bool LoadFromFile(string sQuickLinks, bool bReload = false)
        {
            try
            {
                // A previously recorded source short-circuits the load; bReload forces the text to
                // be parsed again.
                if (!bReload && metamodelSource != MetamodelSource.Undefined)
                    return true;

                LanguageConfiguration.Instance.LoadConfiguration(false, false);

                languageMetamodel = new MetamodelManager2();
                if (languageMetamodel.LoadFromText(sQuickLinks) == false)
                    return false;

                // The source is taken from the license mode, not from the text itself. For a mode
                // other than these three, metamodelSource keeps its old value, so after a first
                // load it can stay Undefined and the next call loads again.
                switch (Norvimex.Settings.LicenseLimit.currentMode)
                {
                    case Norvimex.Settings.LicenseLimit.LicenseMode.AddIn:
                        metamodelSource = MetamodelSource.AddIn;
                        break;
                    case Norvimex.Settings.LicenseLimit.LicenseMode.Files:
                        metamodelSource = MetamodelSource.Files;
                        break;
                    case Norvimex.Settings.LicenseLimit.LicenseMode.Repository:
                        metamodelSource = MetamodelSource.Repository_MDG;
                        break;
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception is written to the console and reported to the caller as a plain
                // false.
                Norvimex.Logging.Logger.WriteErrorToConsole("Error loading metamodel(QL)\r\n\r\n" + ex.Message);
                return false;
            }
        }

        internal bool SaveToRepositoryMdg(bool bAskToRestart = true)
        {
            try
            {
                // Null or empty export data means the connection metamodel has not been imported,
                // and nothing is written to the MDG.
                DiagramConversion.ElementRuleList mmPackages = ModelExportService.LoadCurrentExportData(true); //the connection metamodel(s) in the repository
                if (mmPackages == null || mmPackages.Count == 0)
                {
                    Norvimex.Logging.Logger.LogError("Could not find the connection metamodel in the repository.\r\n\r\n" +
                        "The standard metamodel must be imported into the repository before you can make and commit metamodel changes.\r\n\r\n" +
                        "Use the Metamodel Upgrade button to import the standard metamodel.", false);
                    return false;
                }

                    //convert them to a canonical XML string
                Norvimex.Logging.Logger.SetVerbose(true);

                // Verbose logging is on from here through the import. The document starts from the
                // active MDG path, is then filled from the exported packages, and is imported only
                // if that fill succeeds.
                Norvimex.Startup.MdgProfileDocument mdgDocument = new Norvimex.Startup.MdgProfileDocument(Norvimex.Startup.MdgLoader.ActiveMdgPath);
                if (mdgDocument.LoadFromSource(mmPackages))
                {
                    // The MDG is imported under the name NORVIMEX, which must match the package
                    // stereotype.
                    Norvimex.Startup.MdgImporter.ImportMdgDocument("NORVIMEX", mdgDocument.Document);   //package stereotype = mdg name
                }
                else
                {
                    Norvimex.Logging.Logger.SetVerbose(false);
                    Norvimex.Logging.Logger.LogError("Could not save the metamodel into the MDG stored in the repository.", false);
                    return false;
                }

                Norvimex.Logging.Logger.SetVerbose(false);
            }
            catch
            {
                Norvimex.Logging.Logger.LogError("Could not save the metamodel into the MDG stored in the repository.", false);
                return false;
            }

            // The restart prompt is shown only after a successful import, and only when
            // bAskToRestart is true.
            if (bAskToRestart)
            {
                Norvimex.Logging.Logger.LogInfo("Please restart Sparx EA to activate your metamodel changes.", true, false);
            }
            return true;
        }

        /// <summary>
        /// Unlike LoadFromFile, this stops when the configuration fails to load. It fills the
        /// metamodel from the configured metamodel elements package and records the source as
        /// Repository_Connectors.
        /// </summary>
        internal bool LoadFromRepository(bool bReload = false)
        {
            try
            {
                if (!bReload && metamodelSource != MetamodelSource.Undefined)
                    return true;

                if (! LanguageConfiguration.Instance.LoadConfiguration(false, false))
                    return false;

                languageMetamodel = new MetamodelManager2();
                if (!languageMetamodel.PopulateFromPackage(LanguageConfiguration.Instance.MetamodelElementsPackage))
                    return false;

                metamodelSource = MetamodelSource.Repository_Connectors;
                return true;
            }
            catch (System.Exception ex)
            {
                Norvimex.Logging.Logger.WriteErrorToConsole("Error loading metamodel from Repository\r\n\r\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns a separate metamodel parsed from the text, or null on parse failure or
        /// exception; the shared metamodel and metamodelSource are left untouched.
        /// </summary>
        internal MetamodelManager2 LoadApplicationMetamodel(string sQuickLinks)
        {
            try
            {
                var mm = new MetamodelManager2();
                if (mm.LoadFromText(sQuickLinks) == false)
                    return null;
                return mm;
            }
            catch (System.Exception ex)
            {
                Norvimex.Logging.Logger.WriteErrorToConsole("Error loading metamodel from application\r\n\r\n" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Static, so it needs no instance. It builds the metamodel from the configured metamodel
        /// elements package with the given expansion state, returning null on any failure.
        /// </summary>
        internal static MetamodelManager2 LoadCurrentRepositoryMetamodel(ExpansionState mmConnectionExpansionType = ExpansionState.Expanded)
        {
            try
            {
                if (!LanguageConfiguration.Instance.LoadConfiguration(false, false))
                    return null;

                var mm = new MetamodelManager2();
                if (!mm.PopulateFromPackage(LanguageConfiguration.Instance.MetamodelElementsPackage, mmConnectionExpansionType))
                    return null;

                return mm;
            }
            catch (System.Exception ex)
            {
                Norvimex.Logging.Logger.WriteErrorToConsole("Error loading current metamodel from repository\r\n\r\n" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same steps as LoadCurrentRepositoryMetamodel, except that it populates from
        /// ResolveElementsPackage instead of the metamodel elements package.
        /// </summary>
        internal static MetamodelManager2 LoadStandardRepositoryMetamodel(ExpansionState mmConnectionExpansionType = ExpansionState.Expanded)
        {
            try
            {
                if (!LanguageConfiguration.Instance.LoadConfiguration(false, false))
                    return null;

                var mm = new MetamodelManager2();
                if (!mm.PopulateFromPackage(LanguageConfiguration.Instance.ResolveElementsPackage, mmConnectionExpansionType))
                    return null;

                return mm;
            }
            catch (System.Exception ex)
            {
                Norvimex.Logging.Logger.WriteErrorToConsole("Error loading standard metamodel from repository\r\n\r\n" + ex.Message);
                return null;
            }
        }

        internal bool EnsurePrototypesLoaded()
        {
            if (prototypesLoaded)
                return true;

            bool bOK = false;
            // If no controlled values package is returned, bOK stays false and the registry is not
            // created.
            EA.Package _CMProfileMasterPackage = LanguageConfiguration.Instance.GetControlledValuesPackage(false);
            if (_CMProfileMasterPackage != null)
            {
                controlledElementPrototypeDictionary = new ControlledElementRegistry();
                bOK = controlledElementPrototypeDictionary.LoadFromPackage(_CMProfileMasterPackage);
            }

            // On failure the registry is reset to null, so ControlledElementPrototypes never
            // exposes a partly loaded registry.
            if (bOK == false)
                controlledElementPrototypeDictionary = null;
            else
                prototypesLoaded = true;

            return bOK;
        }

        /// <summary>
        /// A null request or a missing endpoint is reported as not found. A target of type
        /// ProxyConnector is accepted without consulting the metamodel.
        /// </summary>
        internal ConnectorResult ValidateConnectionRequest(ModelConnection theConnectionRequest)
        {
            if (theConnectionRequest == null || theConnectionRequest.SourceElement == null || theConnectionRequest.TargetElement == null)
                return ConnectorResult.ErrorNotFoundInMetamodel;

            if (theConnectionRequest.TargetElement.Type == "ProxyConnector")
                return ConnectorResult.OK;

            MetamodelElement canSourceEl = new MetamodelElement(theConnectionRequest.SourceElement);
            MetamodelElement canTargetEl = new MetamodelElement(theConnectionRequest.TargetElement);

            return ValidateConnection(theConnectionRequest, canSourceEl, canTargetEl, false);
        }

        /// <summary>
        /// Passes true so that the uniqueness check allows for this connector already being in the
        /// repository.
        /// </summary>
        internal ConnectorResult ValidateExistingConnector(EA.Connector connector)
        {
            ConnectorLink conRequest = new ConnectorLink(connector);

            MetamodelElement canSourceEl = new MetamodelElement(conRequest.SourceElement);
            MetamodelElement canTargetEl = new MetamodelElement(conRequest.TargetElement);

            return ValidateConnection(conRequest, canSourceEl, canTargetEl, true);
        }

        private ConnectorResult ValidateConnection(Norvimex.ModelingLanguage.AbstractConnection theAbstractConnection, MetamodelElement theSourceCanonicalElement, MetamodelElement theTargetCanonicalElement, bool bValidatingExistingConnection)
        {
            // With no metamodel loaded, or with validation switched off in the configuration,
            // every connection is accepted.
            if (languageMetamodel == null)
                return ConnectorResult.OK;

            if (!LanguageConfiguration.Instance.IsConnectorValidationEnabled)
                return ConnectorResult.OK;

            ConnectorResult result = ConnectorResult.OK;
            // Connectors whose stereotype carries the product prefix are looked up in the
            // metamodel's connector table. Connectors without it are judged by whether their
            // endpoints belong to the metamodel.
            if (StereotypeName.HasNorvimexPrefix(theAbstractConnection.StereotypeString))
            {
                try
                {
                    // The lookup key is the connection's short comma-delimited form; no entry
                    // means the connector is not allowed between these endpoints.
                    if (!languageMetamodel.Connectors.ContainsKey(theAbstractConnection.AsShortCommaDelimitedString()))
                        result = ConnectorResult.ErrorNotFoundInMetamodel;

                    if (result == ConnectorResult.OK)
                    {
                        if (LanguageConfiguration.Instance.GetMetamodelElementsPackage() != null && UniqueConnectorTypeSet.Instance.ContainsKey(theAbstractConnection.StereotypeString))
                        {
                            System.Collections.Generic.List<int> iConnIDs = DiagramConversion.ConnectorQueries.GetConnectorIdsBetween(theAbstractConnection.SourceElement, theAbstractConnection.TargetElement, theAbstractConnection.StereotypeString);
                            // Existing connectors are counted between the same endpoints with the
                            // same stereotype. When validating an existing connector, that
                            // connector is in the count: 1 passes and 2 fails. For a new request,
                            // any count of 1 or more fails.
                            if ((bValidatingExistingConnection && iConnIDs.Count > 1) || (!bValidatingExistingConnection && iConnIDs.Count > 0))
                                result = ConnectorResult.ErrorConnectorMustBeUnique;
                        }
                    }
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    result = ConnectorResult.ErrorNotFoundInMetamodel;
                }

                // Any failure is turned back into OK when either endpoint is a Package.
                if (result != ConnectorResult.OK)
                {
                    //allow us to create elements (MDG Addin case)
                    if (theSourceCanonicalElement.TypeString == "Package" || theTargetCanonicalElement.TypeString == "Package")
                    {
                        result = ConnectorResult.OK;
                    }
                }
            }
            else
            {
                // An endpoint outside the metamodel elements makes the connection count as outside
                // the metamodel.
                bool isOutsideMetamodel = !languageMetamodel.MetamodelElements.ContainsElement(theSourceCanonicalElement) || 
                                    !languageMetamodel.MetamodelElements.ContainsElement(theTargetCanonicalElement);
                bool bothPrefixed = StereotypeName.HasNorvimexPrefix(theSourceCanonicalElement.StereotypeString) &&
                                    StereotypeName.HasNorvimexPrefix(theTargetCanonicalElement.StereotypeString);

                // An unprefixed connector passes only when an endpoint lies outside the metamodel
                // and the endpoints are not both prefixed. If both endpoints are metamodel
                // elements it fails; if one is outside but both are prefixed, it also fails.
                if (isOutsideMetamodel && !bothPrefixed)
                    result = ConnectorResult.OK;
                else
                    result = ConnectorResult.ErrorNotFoundInMetamodel;
            }

            return result;
        }

        internal bool ApplyPrototypeToElement(EA.Element element)
        {
            // Nothing is applied, and false is returned, when the element is null or the
            // prototypes cannot be loaded.
            if (element != null && EnsurePrototypesLoaded())
            {
                // The calculation is found by the element's stereotype together with the
                // PackageControl type; no match returns false without changing the element.
                CalculatedValueSet propertyType = ControlledElementPrototypes.FindCalculation(element.Stereotype, typeof(PackageControl));
                if (propertyType != null)
                {
                    propertyType.ApplyToElement(element);
                    return true;
                }
            }
            return false;
        }

        internal void FillUnnamedElements(EA.Repository repo)
        {
            try
            {
                // The #WC# token in the LIKE pattern is rewritten by SqlHelper.ReplaceWildcards
                // before the query runs.
                string ssql = "select * from t_object where stereotype like 'LABN_#WC#' and NAME is null and Object_Type <> 'Decision'";

                ssql = DiagramConversion.SqlHelper.ReplaceWildcards(ssql);
                // The selected elements are used only to decide whether the update is needed;
                // their contents are not read.
                EA.Collection matches = repo.GetElementSet(ssql, 2);
                if (matches != null && matches.Count > 0)
                {

                    // Uses the same filter as the select, so only the unnamed elements just found
                    // get the literal name '?'.
                    string updateSQL = "Update t_object set Name ='?' where stereotype like 'LABN_#WC#' and NAME is null and Object_Type <> 'Decision'";

                    updateSQL = DiagramConversion.SqlHelper.ReplaceWildcards(updateSQL);
                    repo.Execute(updateSQL);
                    // The model view is refreshed only after the direct SQL update.
                    repo.RefreshModelView(0);
                }
            }
            catch (System.Exception )
            {
            }
        }

        /// <summary>
        /// Returns the number of prefixed stereotypes deleted. It returns 0 when the purge already
        /// ran, when no metamodel is loaded, or when an exception occurs.
        /// </summary>
        internal int RemoveObsoleteStereotypes(EA.Repository repo)
        {
            if (obsoleteStereotypesRemoved || languageMetamodel == null)
                return 0;

            try
            {
                // Counts each stereotype's position in repo.Stereotypes, so the indexes collected
                // match the ones Delete expects.
                short counter = 0;
                ISet<short> stereotypesToRemove = new HashSet<short>();

                foreach (EA.Stereotype stereotype in repo.Stereotypes)
                {
                    if (stereotype.Name.StartsWith(StereotypeName.NorvimexPrefix))
                    {
                        stereotypesToRemove.Add(counter);
                    }
                    counter += 1;
                }

                if (stereotypesToRemove.Count > 0)
                {
                    // Indexes are deleted from highest to lowest so each deletion leaves the lower
                    // indexes still pending unchanged. For indexes 2 and 5, deleting 2 first would
                    // shift the target at 5 down to 4.
                    List<short> orderedIndexes = new List<short>(stereotypesToRemove);
                    orderedIndexes.Sort();
                    orderedIndexes.Reverse();
                    foreach (short index in orderedIndexes)
                    {
                        repo.Stereotypes.Delete(index);
                    }
                }

                // Reached only when no exception was thrown; after a failure the flag stays false
                // and a later call tries again.
                obsoleteStereotypesRemoved = true;
                return stereotypesToRemove.Count;
            }
            catch (System.Exception )
            {
                return 0;
            }
        }

        #region Types

        /// <summary>
        /// Records where the shared metamodel was loaded from. Undefined is the field's default
        /// value, and the loaders treat it as "nothing loaded yet".
        /// </summary>
        internal enum MetamodelSource
        {
            /// <summary>
            /// Indicates that the current metamodel has not been loaded(=0).
            /// </summary>
            Undefined = 0,

            /// <summary>
            /// Indicates that the current metamodel was loaded from the Add-In Assembly.
            /// </summary>
            AddIn = 1,

            /// <summary>
            /// Indicates that the current metamodel was loaded from the file system.
            /// </summary>
            Files = 2,

            /// <summary>
            /// Indicates that the current metamodel was loaded from the repository's MDG.
            /// </summary>
            Repository_MDG = 3,

            /// <summary>
            /// Indicates that the current metamodel was loaded from Model Family MDG connectors.
            /// </summary>
            Repository_Connectors = 4
        }
        #endregion
    }
}
