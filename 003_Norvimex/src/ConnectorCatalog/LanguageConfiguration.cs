/*
 * Caches one modeling language's configuration, read from a repository reached through
 * DiagramConversion.RepositoryManager, behind a lazily created singleton. LoadConfiguration finds
 * the single element named '(((ModelingLanguageConfiguration)))', importing it from an embedded
 * XMI resource if the user agrees. It records the attribute IDs, parsed flags and package GUIDs it
 * finds there, and later properties re-read live attribute values by those IDs. Package and
 * diagram getters search by stereotype first, then fall back to stored or fixed GUIDs, and some
 * create the package under a parent, caching the result in fields that the Reset and Release
 * methods clear. SaveConfiguration writes two attributes and then forces a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Norvimex.Properties;
using Norvimex.Environment;
using Norvimex.ModelingLanguage;

namespace ConnectorCatalog
{
    /// <summary>
    /// cachea la informacion de la transversales del framework.
    /// </summary>
    internal class LanguageConfiguration : ISingletonCleanup
    {
        /// <summary>
        /// Stays null until Instance is first read; Cleanup sets it back to null so that the next
        /// read builds a new object.
        /// </summary>
        private static LanguageConfiguration instance = null;


        /// <summary>
        /// Builds the object on the first read and returns the same one afterwards; the constructor
        /// registers each new object with the singleton registry.
        /// </summary>
        internal static LanguageConfiguration Instance
        {
            get
            {
                return instance != null ? instance : instance = new LanguageConfiguration();
            }
        }

        /// <summary>
        /// Replaces the singleton with a fresh object, which discards every cached package, parsed
        /// value, attribute ID and the loaded flag; the new object registers itself again under the
        /// same type name.
        /// </summary>
        internal static LanguageConfiguration ResetInstance()
        {
            instance = new LanguageConfiguration();
            return instance;
        }

        /// <summary>
        /// Shutdown hook for ISingletonCleanup: clears the package caches first, then drops the
        /// static reference so the next Instance read starts from scratch.
        /// </summary>
        public void Cleanup()
        {
            ResetCache();
            instance = null;
        }

        /// <summary>
        /// Three states: null means not yet checked, otherwise it holds the cached answer.
        /// ResetCache returns it to null so the next read checks again.
        /// </summary>
        private bool?   isModelingProfileEnabled = null;

        /// <summary>
        /// The first read asks ProfileChecker.HasNorvimexRepo and caches the result; later reads
        /// return the cached value without touching the repository.
        /// </summary>
        internal bool IsModelingProfileEnabled
        {
            get
            {
                if (!isModelingProfileEnabled.HasValue)
                {
                    isModelingProfileEnabled = Norvimex.Startup.ProfileChecker.HasNorvimexRepo();
                    this.isModelingProfileEnabled = isModelingProfileEnabled;
                    return isModelingProfileEnabled.Value;
                }

                return isModelingProfileEnabled.Value;
            }
        }

        /// <summary>
        /// Set only after a LoadConfiguration pass finishes without error; while it is true, later
        /// calls return at once unless bForceReload is passed.
        /// </summary>
        private bool configurationLoaded;
        /// <summary>
        /// The configuration element found by LoadConfiguration; SaveConfiguration refetches it by
        /// ConfigElementId and AreLoadSettingsPresent works on it directly.
        /// </summary>
        private EA.Element configElement;
        
        /// <summary>
        /// Package GUIDs copied from the configuration attributes; they stay null when an attribute
        /// is absent and serve only as fallbacks when a stereotype search finds nothing.
        /// </summary>
        private string  controlledElementValuesPackageGuid;
        private string  diagramGenerationTemplatePackageGuid;
        private string  languageMetamodelPackageGuid;
        private string tabularReportTemplatesPackageGuid;
        private string validationTestDataPackageGuid;

        /// <summary>
        /// Attribute names compared in LoadConfiguration's switch; the comparison is exact and
        /// case-sensitive, so a differently cased attribute is only added as a token and otherwise
        /// ignored.
        /// </summary>
        internal const string LoadMdgFrom = "LoadMdgFrom";
        internal const string ProdFolder = "ProdFolder";
        internal const string ActiveFolder = "ActiveFolder";
        internal const string LoadMetamodelFromRepository = "LoadMetamodelFromRepository";
        internal const string LastGeneratedMetamodelCacheUTC = "LastGeneratedMetamodelCache_UTC";
        internal const string ConnectorValidationEnabled = "ConnectorValidationEnabled";
        internal const string PropertyAndTagValidationEnabled = "PropertyAndTagValidationEnabled";
        internal const string TaggedValueNamingPatterns = "YYYY-MM-DD_TaggedValueNamingPatterns";
        internal const string GuidanceWebSiteUrl = "GuidanceWebSiteUrl";

        /// <summary>
        /// Cached framework and configuration packages; null means not yet resolved, and ResetCache
        /// nulls both so the next getter call searches again.
        /// </summary>
        internal EA.Package FrameworkPackage;
        internal EA.Package ConfigurationPackage;
        private EA.Package  diagramTemplatesPackage;
        private EA.Package  metamodelElementsPackage;
        private bool        metamodelElementsPackageLookedUp;   // set it to true after the first access to metamodelElementsPackage
        private EA.Package  disabledElementsPackage;
        private bool        disabledElementsPackageLookedUp;   // set it to true after the first access to disabledElementsPackage
        private EA.Package  languageMetamodelPackage;
        private EA.Package  standardMetamodelPackage;
        private EA.Package  customizedMetamodelPackage;
        private EA.Package  userDefinedMetamodelPackage;
        private EA.Diagram  metamodelDiagram;
        private EA.Diagram  elementPrototypesDiagram;
        private EA.Package tabularReportTemplatesPackage;
        private EA.Package prefilledDiagramTemplatesPackage;
        private EA.Package validationTestDataPackage;

        /// <summary>
        /// Named defaults for enabled and disabled flags.
        /// </summary>
        internal const bool DefaultEnabled = true;
        internal const bool DefaultDisabled = false;

        /// <summary>
        /// Filled from outside this file; nothing here reads or writes it.
        /// </summary>
        internal MetamodelSource Options;
        /// <summary>
        /// Static, so it outlives ResetInstance; FindConfigElement sets it to true when no
        /// configuration element exists and to false once one is returned.
        /// </summary>
        internal static bool IsConfigMissing;
        internal bool ConfigChanged;

        /// <summary>
        /// Each locator is created on the first call of its getter and then reused; ResetCache and
        /// ReleaseCachedPackages leave them in place.
        /// </summary>
        internal PackageLocator ControlledValuesLocator;
        internal PackageLocator PropertySourcesLocator;
        internal PackageLocator ChartTemplatesLocator;

        /// <summary>
        /// Stays true unless LoadConfiguration parses a ConnectorValidationEnabled attribute; the
        /// same holds for the property and tag flag below.
        /// </summary>
        private bool connectorValidationEnabled = true;

        private bool propertyAndTagValidationEnabled = true;

        /// <summary>
        /// Default patterns used until LoadConfiguration meets the naming-patterns attribute, which
        /// replaces the whole array.
        /// </summary>
        private string[]    taggedValueNamingPatterns    = new string[]{"dat", "fecha"};
        private string      guidanceWebSiteUrl = ConfigKeys.ConfigNames.DefaultGuidanceWebSiteUrl;
        /// <summary>
        /// -1 means the attribute was not seen; SaveConfiguration then adds the attribute and
        /// stores its new ID here.
        /// </summary>
        private int loadMetamodelFromRepositoryAttributeId = -1;
       
        /// <summary>
        /// Stores the AttributeID of the last generated metamodel cache attribute
        /// </summary>
        private int lastGeneratedCacheAttributeId = -1;

        /// <summary>
        /// -1 until LoadConfiguration finds the element or the matching attribute; the getters that
        /// read by these IDs return null on any failure, including an ID of -1.
        /// </summary>
        internal int ConfigElementId = -1;
        internal int LoadMdgFromAttributeId = -1;
        internal int ProdFolderAttributeId = -1;
        internal int ActiveFolderAttributeId = -1;


        /// <summary>
        /// Private, so objects come only from Instance or ResetInstance; registering by
        /// GetType().Name lets shutdown reach Cleanup.
        /// </summary>
        private LanguageConfiguration()
        {
            // por shutdown cleanup
            Norvimex.Settings.SingletonRegistry.RegisterSingleton(GetType().Name, this);


        }

        /// <summary>
        /// Clears every cached package, the framework and configuration packages, and the profile
        /// flag. It leaves the attribute IDs, the GUID strings, the locators, the two lookup flags
        /// and configurationLoaded unchanged.
        /// </summary>
        internal void ResetCache()
        {
            ReleaseCachedPackages();
            FrameworkPackage = null;
            ConfigurationPackage = null;
            diagramTemplatesPackage = null;
            tabularReportTemplatesPackage = null;
            prefilledDiagramTemplatesPackage = null;
            validationTestDataPackage = null;

            this.isModelingProfileEnabled = null;
        }
        /// <summary>
        /// Clears only the metamodel packages and diagrams; their next read goes back through the
        /// getters, which may search, recreate or re-stereotype them.
        /// </summary>
        internal void ReleaseCachedPackages()
        {
            languageMetamodelPackage = null;
            standardMetamodelPackage = null;
            customizedMetamodelPackage = null;
            metamodelElementsPackage = null;
            userDefinedMetamodelPackage = null;
            disabledElementsPackage = null;
            metamodelDiagram = null;
            elementPrototypesDiagram = null;
        }

        /// <summary>
        /// Drops only the language package cache; the next LanguageMetamodelPackage read runs
        /// EnsurePackage again.
        /// </summary>
        internal void ReleaseLanguageMetamodel()
        {
            this.languageMetamodelPackage = null;
        }

        internal void ReleaseStandardMetamodel()
        {
            standardMetamodelPackage = null;
        }

        /// <summary>
        /// Drops the customized, element and disabled-element caches together, since the
        /// disabled-package lookup depends on MetamodelElementsPackage.
        /// </summary>
        internal void ReleaseElementMetamodels()
        {
            customizedMetamodelPackage = null;
            metamodelElementsPackage = null;
            disabledElementsPackage = null;
        }
        /// <summary>
        /// Forces both diagram getters to look up or create their diagrams again on the next call.
        /// </summary>
        internal void ReleaseDiagrams()
        {
            metamodelDiagram = null;
            elementPrototypesDiagram = null;
        }




        /// <summary>
        /// Resolves or creates all six metamodel packages in dependency order: the language package
        /// first, because the standard, customized and user-defined getters use it as parent; then
        /// the standard package, under which the elements package may be created. Every getter runs
        /// even after one fails, and success is false if any of them returns null.
        /// </summary>
        internal bool EnsureMetamodelPackages(out bool bNewPackageCreated, out bool bNewStereotypeSet)
        {
            bool success = true;

            bool bNewPackageCreated_1 = false;
            bool bNewStereotypeSet_1 = false;
            if (GetLanguageMetamodelPackage(out bNewPackageCreated_1, out bNewStereotypeSet_1) == null)
            {
                success = false;
            }

            bool bNewPackageCreated_2 = false;
            bool bNewStereotypeSet_2 = false;
            if (GetStandardMetamodelPackage(out bNewPackageCreated_2, out bNewStereotypeSet_2) == null)
            {
                success = false;
            }

            bool bNewPackageCreated_3 = false;
            bool bNewStereotypeSet_3 = false;
            if (GetOrCreateMetamodelElementsPackage(out bNewPackageCreated_3, out bNewStereotypeSet_3) == null)
            {
                success = false;
            }

            bool bNewPackageCreated_4 = false;
            bool bNewStereotypeSet_4 = false;
            if (GetCustomizedMetamodelPackage(out bNewPackageCreated_4, out bNewStereotypeSet_4) == null)
            {
                success = false;
            }

            bool bNewPackageCreated_5 = false;
            bool bNewStereotypeSet_5 = false;
            if (GetUserDefinedMetamodelPackage(out bNewPackageCreated_5, out bNewStereotypeSet_5) == null)
            {
                success = false;
            }

            bool bNewPackageCreated_6 = false;
            bool bNewStereotypeSet_6 = false;
            if (GetOrCreateDisabledMetamodelElementsPackage(out bNewPackageCreated_6, out bNewStereotypeSet_6) == null)
            {
                success = false;
            }

            // The non-short-circuit OR merges the six flags; if only the customized package was
            // created, bNewPackageCreated is true and the other five flags do not matter.
            bNewPackageCreated = bNewPackageCreated_1 | bNewPackageCreated_2 | bNewPackageCreated_3 | bNewPackageCreated_4 | bNewPackageCreated_5 | bNewPackageCreated_6;
            bNewStereotypeSet = bNewStereotypeSet_1 | bNewStereotypeSet_2 | bNewStereotypeSet_3 | bNewStereotypeSet_4 | bNewStereotypeSet_5 | bNewStereotypeSet_6;

            return success;
        }

        /// <summary>
        /// Reads the configuration element once per object and fills the IDs, flags, patterns, URL
        /// and GUIDs from its attributes. It returns true when already loaded, false if the element
        /// is not found or any step throws. The error is logged, and values already applied by
        /// earlier attributes remain.
        /// </summary>
        internal bool LoadConfiguration(bool bConfigMustExistsInRepo, bool bForceReload = false)
        {
            // A forced reload clears the flag so the whole pass runs again; SaveConfiguration
            // relies on this to pick up the attributes it has just written.
            if (bForceReload) configurationLoaded = false;
            if (configurationLoaded) return true;

            try
            {
                #region Verify connection

                // Thrown so that the outer catch logs the message and the method returns false.
                if (DiagramConversion.RepositoryManager.Instance == null) { throw new Exception("Repository not found"); }
                #endregion

                // May show a dialog and import the configuration package when
                // bConfigMustExistsInRepo is true; a null result leaves configurationLoaded false.
                configElement = FindConfigElement(bConfigMustExistsInRepo);
                if (configElement == null) return false;
                ConfigElementId = configElement.ElementID;

                // Each attribute, recognized or not, is added as a token from its name and default
                // before the switch looks at it.
                foreach (EA.Attribute at in configElement.Attributes)
                {
                    TokenReplacementList.Instance.Add(new TokenReplacement(at.Name, at.Default));
                    try
                    {
                        switch (at.Name)
                        {
                            case LoadMdgFrom:                              // sAttribName = "LoadMdgFrom"
                            {
                                LoadMdgFromAttributeId = at.AttributeID;
                                break;
                            }

                            case ProdFolder:                                      // sAttribName = "ProdFolder"
                            {
                                ProdFolderAttributeId = at.AttributeID;
                                break;
                            }

                            case ActiveFolder:                // sAttribName = "ActiveFolder"
                            {
                                ActiveFolderAttributeId = at.AttributeID;
                                break;
                            }


                            case LoadMetamodelFromRepository:           // sAttribName = "LoadMetamodelFromRepository"
                            {
                                loadMetamodelFromRepositoryAttributeId = at.AttributeID;
                                break;
                            }

                            case LastGeneratedMetamodelCacheUTC:         // sAttribName = "LastGeneratedMetamodelCache_UTC"
                            {
                                lastGeneratedCacheAttributeId = at.AttributeID;
                                break;
                            }

                            case ConnectorValidationEnabled:      // sAttribName = "ConnectorValidationEnabled"
                            {
                                // Boolean.Parse accepts only "true" or "false" (any case,
                                // surrounding spaces allowed); anything else raises a
                                // FormatException, which is rethrown below with the attribute name
                                // and then logged by the outer catch.
                                IsConnectorValidationEnabled = Boolean.Parse(at.Default);
                                break;
                            }

                            case PropertyAndTagValidationEnabled:      // sAttribName = "PropertyAndTagValidationEnabled"
                            {
                                PropertyValidation = Boolean.Parse(at.Default);
                                break;
                            }


                        case TaggedValueNamingPatterns:  // sAttribName = "YYYY-MM-DD_TaggedValueNamingPatterns"
                            {
                                // A null default makes Split throw a NullReferenceException, which
                                // skips the FormatException handler and reaches the outer catch,
                                // so the load returns false.
                                SetTaggedValueNamingPatterns(at.Default);
                                break;
                            }





                        case GuidanceWebSiteUrl:  // sAttribName = "GuidanceWebSiteUrl"
                            {
                                string url = at.Default;

                                Uri validatedUri;
                                if (!Uri.TryCreate(url, UriKind.Absolute, out validatedUri)) break;  // it is not a valid url => ignore it

                                if (validatedUri.Scheme != Uri.UriSchemeHttp && validatedUri.Scheme != Uri.UriSchemeHttps) break;       // not a valid scheme for a web site => ignore it
                                // it is a valid url
                                guidanceWebSiteUrl = url;
                                break;
                            }


                            case "LanguageMetamodelPackageGUID":  // sAttribName = "LanguageMetamodelPackageGUID"
                            {
                                languageMetamodelPackageGuid = at.Default;
                                break;
                            }

                            case "ValidationTestDataPackageGUID":  // sAttribName = "ValidationTestDataPackageGUID"
                            {
                                validationTestDataPackageGuid = at.Default;
                                break;
                            }

                            case "DiagramGenerationTemplatePackageGUID":  // sAttribName = "DiagramGenerationTemplatePackageGUID"
                            {
                                diagramGenerationTemplatePackageGuid = at.Default;
                                break;
                            }

                            // Three attribute spellings feed the same field; if several are
                            // present, the last one in attribute order wins.
                            case "ContolledElementsPackageGUID":
                            case "ControlledElementsPackageGUID":   // sAttribName = "ControlledElementsPackageGUID"
                            case "ControlledElementValuesPackageGUID":  // sAttribName = "ControlledElementValuesPackageGUID"
                                {
                                    controlledElementValuesPackageGuid = at.Default;
                                    break;
                                }

                                case "TabularReportTemplatesPackageGUID":  // sAttribName = "TabularReportTemplatesPackageGUID"
                                {
                                    tabularReportTemplatesPackageGuid = at.Default;
                                    break;
                                }

                        }
                    }
                    catch (FormatException fex)
                    {
                        // Adds the attribute name to the parser's message so the logged error
                        // points at the bad configuration item.
                        throw new FormatException(fex.Message + "\r\n\r\nInvalid language configuration value for item " + at.Name);
                    }
                }

                // Reached only when every attribute was handled without an exception.
                this.configurationLoaded = true;
                return true;
            }
            catch (Exception e)
            {
                Norvimex.Logging.Logger.LogError(e.Message, false);

                return false;
            }
        }

        /// <summary>
        /// Returns the one element with the fixed configuration name, or null when there are
        /// several, when there are none and none may be created, or when the import fails. When it
        /// is missing, an add-in run asks the user and imports the packaged XMI into the
        /// configuration package.
        /// </summary>
        internal EA.Element FindConfigElement(bool bConfigMustExistsInRepo)
        {
            var repositoryManager = DiagramConversion.RepositoryManager.Instance;
            var query             = "select * from t_object where Name='(((ModelingLanguageConfiguration)))'";
            var coll              = repositoryManager.Repository.GetElementSet(query, 2);   // 2 = the query is given as SQL

            // Duplicates are refused rather than picking one: the error is logged and null
            // returned, and IsConfigMissing is left unchanged.
            if (coll.Count > 1)
            {
                Norvimex.Logging.Logger.LogError("No more than one single modeling language configuration element named '(((ModelingLanguageConfiguration)))' is expected", false);
                return null;
            }

            if (coll.Count == 0)
            {
                // No hay configuración en el repositorio => importarla del AddIn
                IsConfigMissing = true;
                // When the configuration is optional, the element is just reported missing through
                // IsConfigMissing, with no log entry.
                if (!bConfigMustExistsInRepo) return null;
                // Only the add-in component may create the element; other components log an error
                // and return null.
                if (!Norvimex.Menu.ProductComponent.Current.IsAddIn)
                {
                    Norvimex.Logging.Logger.LogError("The required configuration element called '(((ModelingLanguageConfiguration)))' was not found", false);
                    return null;
                }

                if (!Norvimex.Logging.DialogHelper.AskYesNoDefaultYes("The required configuration element called '(((ModelingLanguageConfiguration)))' was not found\r\n\r\nShall we create it?", "Missing Core Norvimex Configuration"))
                {
                    return null;
                }


                try
                {
                    // GetConfigurationPackage can itself create the configuration package path
                    // when no stereotyped package exists.
                    var pPackage = GetConfigurationPackage();
                    if (pPackage == null) return null;

                    var readFromNewFile = Resources.CoreConfigPackage;

                    // Imports the XMI held in Resources.CoreConfigPackage into the configuration
                    // package, then runs the same query again; anything but exactly one match
                    // gives null.
                    DiagramConversion.RepositoryManager.Instance.Repository.GetProjectInterface().ImportPackageXMI(pPackage.PackageGUID, readFromNewFile, 1, 0);
                    coll = repositoryManager.Repository.GetElementSet(query, 2);
                    if (coll.Count != 1) return null;
                }
                catch (Exception ex)
                {
                    Norvimex.Logging.Logger.LogError(ex.Message, false);
                    return null;
                }
            }

            // Exactly one element is in the collection at this point, either found directly or
            // after the import.
            EA.Element element = coll.GetAt(0);
            IsConfigMissing = element == null; 
            return element;
        }



    /// <summary>
    /// Splits on commas and trims each entry: " dat , fecha,x " becomes ["dat", "fecha", "x"].
    /// Empty entries are kept, so "a,,b" yields ["a", "", "b"].
    /// </summary>
    private void SetTaggedValueNamingPatterns(string sYYYY_MM_DD_TaggedValueNamingPatterns)
    {
        taggedValueNamingPatterns = sYYYY_MM_DD_TaggedValueNamingPatterns.Split(new[] {','});
        for (int i = 0; i < taggedValueNamingPatterns.Length; ++i)  taggedValueNamingPatterns[i] = taggedValueNamingPatterns[i].Trim();
    }

    /// <summary>
    /// Maps a load source to its display name; Undefined and any value not listed give "Undefined".
    /// </summary>
    internal static string DescribeLoadSource(EnumLoadMdgFrom loadMdgFrom)
    {
        switch (loadMdgFrom)
        {
            case (EnumLoadMdgFrom.Files):    return "Files";
            case (EnumLoadMdgFrom.Repository): return "Repository";
            case (EnumLoadMdgFrom.AddIn): return "AddIn";
            default: return "Undefined";
        }
    }

    /// <summary>
    /// Derived from the registry settings, not from the repository. Local storage mode is checked
    /// first, so it wins if both modes report true; with neither, the result is AddIn, so this
    /// never yields Undefined.
    /// </summary>
    internal EnumLoadMdgFrom CurrentLoadSource
    {
        get
        {
            if (Norvimex.Settings.RegistrySettings.Instance.IsLocalStorageMode) return EnumLoadMdgFrom.Files;
            if (Norvimex.Settings.RegistrySettings.Instance.IsSharedMode) return EnumLoadMdgFrom.Repository;
            return EnumLoadMdgFrom.AddIn;
        }
    }

    /// <summary>
    /// Display name of the registry-based load source.
    /// </summary>
    internal string CurrentLoadSourceName
    {
        get
        {
            return DescribeLoadSource(CurrentLoadSource);
        }
    }

    /// <summary>
    /// Compares the live LoadMdgFrom attribute with the three storage-mode names; a null value, for
    /// example when the attribute ID is -1, maps to Undefined.
    /// </summary>
    internal EnumLoadMdgFrom ConfiguredLoadSource
    {
        get
        {
            string configuredValue = ConfiguredLoadSourceValue;
            if (configuredValue == ConfigKeys.ConfigNames.StorageModeFiles) return EnumLoadMdgFrom.Files;
            if (configuredValue == ConfigKeys.ConfigNames.StorageModeRepository) return EnumLoadMdgFrom.Repository;
            if (configuredValue == ConfigKeys.ConfigNames.StorageModeAddIn) return EnumLoadMdgFrom.AddIn;
            return EnumLoadMdgFrom.Undefined;
        }
    }

    // ===== Com Configuration =====

    // LoadMdgFrom = "LoadMdgFrom"
    internal string ConfiguredLoadSourceValue
    {
        // Reads the attribute by its stored ID on every call, so edits made since loading are
        // seen; any exception, such as no repository or an unknown ID, is swallowed and gives
        // null.
        get
        {
            try
            {
                EA.Attribute at = DiagramConversion.RepositoryManager.Instance.Repository.GetAttributeByID(LoadMdgFromAttributeId);
                if (at != null) return at.Default;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }

    // ProdFolder = "ProdFolder"
    internal string ProdFolderPath
    {
        // Same lookup pattern for the ProdFolder attribute; SyncLoadSourceSetting copies this
        // value into SharedModelDirectory.
        get
        {
            try
            {
                EA.Attribute at = DiagramConversion.RepositoryManager.Instance.Repository.GetAttributeByID(ProdFolderAttributeId);
                if (at != null) return at.Default;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }

    // ActiveFolder = "ActiveFolder"
    internal string ActiveFolderPath
    {
        // Same lookup pattern for the ActiveFolder attribute; SyncLoadSourceSetting copies this
        // value into LocalModelDirectory.
        get
        {
            try
            {
                EA.Attribute at = DiagramConversion.RepositoryManager.Instance.Repository.GetAttributeByID(ActiveFolderAttributeId);
                if (at != null) return at.Default;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }

    // ConnectorValidationEnabled = "ConnectorValidationEnabled"
    internal bool IsConnectorValidationEnabled
    {
        // Holds the value parsed by LoadConfiguration, or true if that attribute was never seen.
        get
        {
            return connectorValidationEnabled;
        }
        set
        {
            connectorValidationEnabled = value;
        }
    }

    // PropertyAndTagValidationEnabled = "PropertyAndTagValidationEnabled"
    internal bool PropertyValidation
    {
        get
        {
            return propertyAndTagValidationEnabled;
        }
        set
        {
            propertyAndTagValidationEnabled = value;
        }
    }

    /// <summary>
    /// Returns the cached array itself, so a change made by a caller also changes what later
    /// callers see.
    /// </summary>
    internal string[] TaggedValueNaming // TaggedValueNamingPatterns:  // sAttribName = "YYYY-MM-DD_TaggedValueNamingPatterns"
    {
        get
        {
            return taggedValueNamingPatterns;
        }
    }

    /// <summary>
    /// The configured URL once it passed the http or https check, otherwise the default from
    /// ConfigKeys.
    /// </summary>
    internal string GuidanceUrl  // GuidanceWebSiteUrl:  // sAttribName = "GuidanceWebSiteUrl"
    {
        get
        {
            return this.guidanceWebSiteUrl;
        }
    }

    // LoadMetamodelFromRepository = "LoadMetamodelFromRepository"
    internal bool LoadFromRepository
    {
        // Gated on lastGeneratedCacheAttributeId being set, then reads and parses the
        // LoadMetamodelFromRepository attribute by its own ID; a missing attribute or a value
        // other than true or false gives false.
        get
        {
            if (lastGeneratedCacheAttributeId != -1)
            {
                try
                {
                    EA.Attribute at = DiagramConversion.RepositoryManager.Instance.Repository.GetAttributeByID(loadMetamodelFromRepositoryAttributeId);
                    if (at != null) return bool.Parse(at.Default);
                }
                catch (Exception)
                {
                }
            }
            return false;
        }
    }

    // LastGeneratedMetamodelCacheUTC = "LastGeneratedMetamodelCache_UTC"
    internal string GeneratedQuickLinks
    {
        // Returns the trimmed notes of the cache attribute; that is where SaveConfiguration writes
        // the generated quick links.
        get
        {
            if (lastGeneratedCacheAttributeId != -1)
            {
                try
                {
                    EA.Attribute at = DiagramConversion.RepositoryManager.Instance.Repository.GetAttributeByID(lastGeneratedCacheAttributeId);
                    if (at != null) return at.Notes == null ? null : at.Notes.Trim();
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
    }

    // LastGeneratedMetamodelCacheUTC = "LastGeneratedMetamodelCache_UTC"
    internal DateTime LastGeneratedCacheUtc
    {
        // Parses the cache attribute's default as a timestamp only when its notes are not empty.
        // Any failure leaves default(DateTime), and the result always passes through ToLocalTime.
        get
        {
            var lastCache_utc = default(DateTime);
            if (lastGeneratedCacheAttributeId != -1)
            {
                try
                {
                    EA.Attribute at = DiagramConversion.RepositoryManager.Instance.Repository.GetAttributeByID(lastGeneratedCacheAttributeId);
                    // A value ending in "Z" parses as UTC and comes back as local time; the
                    // ToLocalTime call below then keeps it as it is.
                    if (at != null && !String.IsNullOrEmpty(at.Notes)) lastCache_utc = DateTime.Parse(at.Default); // "YYYY-MM-DD HH:MM:SS.SSSSZ"    "Z" indica hora UTC
                }
                catch (Exception)
                {
                }
            }

            return lastCache_utc.ToLocalTime();
        }
    }

    /// <summary>
    /// Length of the trimmed quick links, or 0 when there are none.
    /// </summary>
    internal int GeneratedQuickLinksLength
    {
        get
        {
            var s = GeneratedQuickLinks;
            return s == null ? 0 : s.Length;
        }
    }
    /// <summary>
    /// Not cached: each call searches by stereotype and, failing that, resolves the fixed path spec
    /// through ResolvePackagePath.
    /// </summary>
    internal EA.Package GetArchitectureManagementPackage()
    {
        EA.Package pk = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_ArchitectureManagement", out bool bThereIsNoPackageWithTheSpecifiedStereotype, false, true);
        if (pk != null) return pk;
        pk = DiagramConversion.PackageHelper.ResolvePackagePath(new DiagramConversion.ElementPath("Norvimex / Architecture Management; Stereotype = LNCONT_ArchitectureManagement"), true);
        return pk;
    }

    /// <summary>
    /// Caches the framework package, found by stereotype or else as the parent of a unique
    /// configuration package, and creates it only when bCreatePackageIfItDoesNotExist is set. More
    /// than one stereotyped framework package gives null with the flag raised. Each call, cached or
    /// not, gives an unstereotyped result its stereotype.
    /// </summary>
    internal EA.Package GetFrameworkPackage(out bool bFrameworkPackageIsNotUnique, bool bCreatePackageIfItDoesNotExist = false, bool bShowErrorIfMoreThanOnePackageFound = true)
    {
        bFrameworkPackageIsNotUnique = false;
        if (this.FrameworkPackage == null)
        {
            this.FrameworkPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_Framework", out bFrameworkPackageIsNotUnique, false, bShowErrorIfMoreThanOnePackageFound);

            if (bFrameworkPackageIsNotUnique)
            {
                // there are more than one stereotyped package => no single framework package return
                return null;
            }


        
            if (FrameworkPackage == null)
            {
                bool bConfigurationPackageIsNotUnique;
                var configuracionPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_Configuration", out bConfigurationPackageIsNotUnique, false, false);


                // the stereotyped framework package could not be found
                // this means that we simulatenously check whether the generated metamodel should be loaded from the repository

                if (configuracionPackage != null && !bConfigurationPackageIsNotUnique)
                {
                    // A configuration package with the right stereotype identifies its parent as
                    // the framework package even if that parent lacks its own stereotype; the
                    // stereotype is added below.
                    this.FrameworkPackage = DiagramConversion.PackageHelper.GetParentPackage(configuracionPackage);
                }

                // if the stereotyped framework package has not been found and a framework package should be created
                if (this.FrameworkPackage == null && bCreatePackageIfItDoesNotExist)
                {
                    var packageSpec = new DiagramConversion.ElementPath("Norvimex / Strategy & Architecture Framework; Stereotype = LNCONT_Framework");
                    this.FrameworkPackage = DiagramConversion.PackageHelper.ResolvePackagePath(packageSpec, true);
                }
            }
        }


        // Runs on cached results too, so a package whose stereotype was cleared gets it back on
        // the next call.
        if (FrameworkPackage != null && string.IsNullOrEmpty(FrameworkPackage.Element.Stereotype))
        {
            DiagramConversion.PackageHelper.SetPackageStereotype(FrameworkPackage, "LNCONT_Framework", true);      // Actualizar el estereotipo de ese paquete
        }

        return FrameworkPackage;
    }

    /// <summary>
    /// Stereotype search first, ignoring ambiguity; if nothing is found, the fixed path is resolved
    /// with creation enabled, so this getter can create packages.
    /// </summary>
    internal EA.Package GetConfigurationPackage()
    {
        if (ConfigurationPackage != null) return ConfigurationPackage;

        ConfigurationPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_Configuration", out bool _, false, true);
        if (ConfigurationPackage != null) return ConfigurationPackage;

        var packageSpec = new DiagramConversion.ElementPath("Norvimex / Strategy & Architecture Framework / Configuration; Stereotype = LNCONT_Configuration");
        ConfigurationPackage    = DiagramConversion.PackageHelper.ResolvePackagePath(packageSpec, true);

        return ConfigurationPackage;
    }

    // "ControlledElementValues"
    internal EA.Package GetControlledValuesPackage(bool bShowErrorIfPackageNotFound = true)
    {
        // objeto encargado de localizar el paquete
        if (this.ControlledValuesLocator == null) this.ControlledValuesLocator = new PackageLocator("LNCONT_ControlledElementValues", this.controlledElementValuesPackageGuid);

        // The locator captures controlledElementValuesPackageGuid when it is first created, so a
        // call made before LoadConfiguration keeps a null GUID until the locator is replaced.
        return this.ControlledValuesLocator.GetPackage(false, bShowErrorIfPackageNotFound);
    }

    /// <summary>
    /// Shorthand for the getter with errors shown.
    /// </summary>
    internal EA.Package ControlledValuesPackage
    {
        get
        {
            return GetControlledValuesPackage(true);
        }
    }


    // "DiagramGenerationTemplates"
    internal EA.Package DiagramTemplatesPackage
    {
        // Stereotype search first, then the GUID from the configuration; a null result is not
        // cached, so each read while the package is missing searches again.
        get
        {
            if (diagramTemplatesPackage == null)
            {
                diagramTemplatesPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_DiagramGenerationTemplates", out bool _, true, true);
                if (diagramTemplatesPackage == null && diagramGenerationTemplatePackageGuid != null)
                    diagramTemplatesPackage = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByGuid(diagramGenerationTemplatePackageGuid);
            }

            return diagramTemplatesPackage;
        }
    }

    /// <summary>
    /// Same lookup and caching rule as the diagram templates, with the error display controlled by
    /// the caller.
    /// </summary>
    internal EA.Package GetTabularReportTemplatesPackage(bool bShowErrorIfPackageNotFound = true)
    {
        if (tabularReportTemplatesPackage == null)
        {
            tabularReportTemplatesPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_TabularReportTemplates", out bool targetPackageIsAmbiguous, bShowErrorIfPackageNotFound, true);
            if (tabularReportTemplatesPackage == null && tabularReportTemplatesPackageGuid != null)
                tabularReportTemplatesPackage = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByGuid(tabularReportTemplatesPackageGuid);
        }

        return tabularReportTemplatesPackage;
    }
    internal EA.Package TabularReportTemplatesPackage
    {
        get
        {
            return GetTabularReportTemplatesPackage(true);
        }
    }

    /// <summary>
    /// This locator has no GUID fallback, so only the stereotype can find the package.
    /// </summary>
    internal EA.Package GetPropertySourcesPackage(bool bShowErrorIfPackageNotFound = true)
    {
        // objeto encargado de localizar el paquete
        if (this.PropertySourcesLocator == null) this.PropertySourcesLocator = new PackageLocator("LNCONT_SourcesOfPropertyValues", null);

        return this.PropertySourcesLocator.GetPackage(false, bShowErrorIfPackageNotFound);
    }

    internal EA.Package PropertySourcesPackage
    {
        get
        {
            return GetPropertySourcesPackage(true);
        }
    }


    #region Package to save the chart templates
    /// <summary>
    /// Chart templates are found only by stereotype, through a locator created on first use.
    /// </summary>
    internal EA.Package GetChartTemplatesPackage(bool bShowErrorIfPackageNotFound = true)
    {
        // objeto encargado de localizar el paquete
        if (this.ChartTemplatesLocator == null) this.ChartTemplatesLocator = new PackageLocator("LNCONT_ChartGenerationTemplates", null);

        return this.ChartTemplatesLocator.GetPackage(false, bShowErrorIfPackageNotFound);
    }

    internal EA.Package ChartTemplatesPackage
    {
        get
        {
            return GetChartTemplatesPackage(true);
        }
    }
    #endregion








    /// <summary>
    /// Stereotype search only; a null result is retried on every read.
    /// </summary>
    internal EA.Package PrefilledDiagramTemplatesPackage // TemplatePackagesForPrefilledDiagramTypes
    {
        get
        {
            if (this.prefilledDiagramTemplatesPackage == null)
            {
                this.prefilledDiagramTemplatesPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_TemplatePackagesForPrefilledDiagramTypes", out bool _, false, true);
            }

            return this.prefilledDiagramTemplatesPackage;
        }
    }


    /// <summary>
    /// Stereotype search, then the validation test data GUID from the configuration; cached once
    /// found.
    /// </summary>
    internal EA.Package ValidationTestDataPackage
    {
        get
        {
            if (validationTestDataPackage == null)
            {
                validationTestDataPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_ValidationTestData", out bool _, true, true);

                if (validationTestDataPackage == null && validationTestDataPackageGuid != null)
                    validationTestDataPackage = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByGuid(validationTestDataPackageGuid);
            }

            return validationTestDataPackage;
        }
    }


    // "Language Metamodels"
    internal EA.Package GetLanguageMetamodelPackage( out bool bNewPackageCreated, out bool bNewStereotypeSet, bool bShowErrorIfPackageNotFound = true )
    {
        // EnsurePackage fills the cached field through ref; the parent argument,
        // GetConfigurationPackage(), is evaluated on every call, even when the field is already
        // set.
        EA.Package package = DiagramConversion.PackageHelper.EnsurePackage(ref this.languageMetamodelPackage, out bNewPackageCreated, out bNewStereotypeSet, "LNCONT_Metamodels", "{59922607-BA30-44eb-8BAD-85EB05B664C5}", "Language Metamodels", true, GetConfigurationPackage(), bShowErrorIfPackageNotFound);

        return package;
    }

    /// <summary>
    /// The two flags are discarded; the setter overwrites the cache directly without any repository
    /// change.
    /// </summary>
    internal EA.Package LanguageMetamodelPackage
    {
        get
        {
            bool n1, n2;
            return GetLanguageMetamodelPackage(out n1, out n2);
        }
        set
        {
            languageMetamodelPackage = value;
        }
    }

    // "StandardMetamodel"
    internal EA.Package GetStandardMetamodelPackage( out bool bNewPackageCreated, out bool bNewStereotypeSet, bool bShowErrorIfPackageNotFound = true )
    {
        // Its parent comes from the LanguageMetamodelPackage property, so reading the standard
        // package also ensures the language package first.
        EA.Package package = DiagramConversion.PackageHelper.EnsurePackage(ref this.standardMetamodelPackage, out bNewPackageCreated, out bNewStereotypeSet, "LNCONT_StandardMetamodel", "{1BE32EC6-33B3-4305-A155-79FAE376F4B5}", "Standard Metamodel", true, LanguageMetamodelPackage, bShowErrorIfPackageNotFound);

        return package;
    }

    internal EA.Package StandardMetamodelPackage
    {
        get
        {
            bool n1, n2;
            return GetStandardMetamodelPackage(out n1, out n2);
        }
        set
        {
            standardMetamodelPackage = value;
        }
    }


    // "MetamodelElements"
    internal EA.Package GetMetamodelElementsPackage()
    {
        // Searches only once: the flag remembers that a search ran, so a null result is kept
        // without another search, and neither Release method clears the flag.
        if (metamodelElementsPackage == null && !metamodelElementsPackageLookedUp)
        {
            metamodelElementsPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_MetamodelElements", out bool _, false, true);
            metamodelElementsPackageLookedUp = true;
        }

        return metamodelElementsPackage;
    }

    // "MetamodelElements"
    internal EA.Package GetOrCreateMetamodelElementsPackage(out bool bNewPackageCreated, out bool bNewStereotypeSet, bool bShowErrorIfPackageNotFound = true)
    {
        // Cache, then stereotype search (an ambiguous match gives null), then the package named by
        // the LanguageMetamodelPackageGUID attribute, then EnsurePackage under the standard
        // package. The two flags can become true only in that last step.
        bNewPackageCreated = false;
        bNewStereotypeSet  = false;

        if (metamodelElementsPackage == null)
        {
            metamodelElementsPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_MetamodelElements", out bool theTargetPackageIsAmbiguous, bShowErrorIfPackageNotFound, true);
          
            if (theTargetPackageIsAmbiguous)
            {
                // there are more than one stereotyped package => ambiguity error
                return null;
            }


            if (metamodelElementsPackage == null)
            {
                if (languageMetamodelPackageGuid != null)
                    metamodelElementsPackage = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByGuid(languageMetamodelPackageGuid);

                // Reading StandardMetamodelPackage here may itself create the language and
                // standard packages.
                if (metamodelElementsPackage == null && StandardMetamodelPackage != null) // Buscarlo bajo el paquete "Standard Metamodel"
                    metamodelElementsPackage = DiagramConversion.PackageHelper.EnsurePackage(ref metamodelElementsPackage, out bNewPackageCreated, out bNewStereotypeSet, "LNCONT_MetamodelElements", null, "Elements & Connectors in Standard Language Metamodel", true, StandardMetamodelPackage, bShowErrorIfPackageNotFound);
            }
        }

        return metamodelElementsPackage;
    }
    
    internal EA.Package MetamodelElementsPackage
    {
        get
        {
            bool n1, n2;
            return GetOrCreateMetamodelElementsPackage(out n1, out n2);
        }
        set
        {
            metamodelElementsPackage = value;
        }
    }


    // "CustomizedStandardMetamodel"
    internal EA.Package GetCustomizedMetamodelPackage( out bool bNewPackageCreated, out bool bNewStereotypeSet, bool bShowErrorIfPackageNotFound = true )
    {
        // Its parent is the languageMetamodelPackage field, not the property, so it should run
        // after the language package has been cached, as EnsureMetamodelPackages does.
        EA.Package package = DiagramConversion.PackageHelper.EnsurePackage(ref this.customizedMetamodelPackage, out bNewPackageCreated, out bNewStereotypeSet, "LNCONT_CustomizedStandardMetamodel", "{68A58241-FF51-4126-AAEF-9EA60C867E7E}", "Customized Standard Metamodel", true, languageMetamodelPackage, bShowErrorIfPackageNotFound);

        return package;
    }

    internal EA.Package CustomizedMetamodelPackage
    {
        get
        {
            bool n1, n2;
            return GetCustomizedMetamodelPackage(out n1, out n2);
        }
        set
        {
            customizedMetamodelPackage = value;
        }
    }





    // "UserDefinedMetamodel"
    internal EA.Package GetUserDefinedMetamodelPackage( out bool bNewPackageCreated, out bool bNewStereotypeSet, bool bShowErrorIfPackageNotFound = true )
    {
        // Like the customized package, this takes the cached language field as parent, so the
        // language package must be resolved first.
        EA.Package package = DiagramConversion.PackageHelper.EnsurePackage(ref userDefinedMetamodelPackage, out bNewPackageCreated, out bNewStereotypeSet, "LNCONT_UserDefinedMetamodel", "{EFC7954B-1225-478f-9081-C7AC3DDFDEF5}", "User-Defined Metamodel", true, languageMetamodelPackage, bShowErrorIfPackageNotFound);

        return package;
    }

    internal EA.Package UserDefinedMetamodelPackage
    {
        get
        {
            bool n1, n2;
            return GetUserDefinedMetamodelPackage(out n1, out n2);
        }
        set
        {
            userDefinedMetamodelPackage = value;
        }
    }



    /// <summary>
    /// Searches only once, like GetMetamodelElementsPackage; the lookup flag keeps a null result
    /// without a new search.
    /// </summary>
    internal EA.Package GetDisabledMetamodelElementsPackage()
    {
        if (disabledElementsPackage == null && !disabledElementsPackageLookedUp)
        {
            disabledElementsPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_DisabledMetamodelElements", out bool _, false, true);
            disabledElementsPackageLookedUp = true;
        }

        return disabledElementsPackage;
    }


    // "DisabledMetamodelElements"
    internal EA.Package GetOrCreateDisabledMetamodelElementsPackage(out bool bNewPackageCreated, out bool bNewStereotypeSet, bool bShowErrorIfPackageNotFound = true)
    {
        // Tries, in order: the cache, the stereotype, a fixed-GUID package that is not the
        // elements package, and a second fixed-GUID package when the elements package sits under
        // the user-defined one. Last, it creates the package there with EnsurePackage. The first
        // two fallbacks count only if setting the stereotype succeeds, and each raises
        // bNewStereotypeSet.
        bNewPackageCreated = false;
        bNewStereotypeSet = false;

        if (disabledElementsPackage == null)
        {
            disabledElementsPackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_DisabledMetamodelElements", out bool _, false, true);
            if (disabledElementsPackage == null)
            {
                var disabledMetamodelElementsPackage = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByGuid("{F0136F1D-C007-487b-818C-C3FBD5810A6D}"); // MetamodelElements (olvidado!) bajo el Customized Standard Metamodel
                // Reading MetamodelElementsPackage here can resolve or create that package too;
                // the ID check stops the same package from being used for both roles.
                if (disabledMetamodelElementsPackage != null && MetamodelElementsPackage != null && disabledMetamodelElementsPackage.PackageID!=MetamodelElementsPackage.PackageID)
                {
                    if (DiagramConversion.PackageHelper.SetPackageStereotype(disabledMetamodelElementsPackage, "LNCONT_DisabledMetamodelElements", true))
                    {
                        bNewStereotypeSet = true;
                        disabledElementsPackage      = disabledMetamodelElementsPackage;
                        return            disabledElementsPackage;
                    }
                }
            }
        }

        if (disabledElementsPackage == null && (MetamodelElementsPackage != null && (MetamodelElementsPackage.PackageGUID != "{86464AE1-A59E-4093-8540-5BDF7C377A7E}" && MetamodelElementsPackage.ParentID == UserDefinedMetamodelPackage.PackageID)))
        {
            // The field keeps this package even if the stereotype update fails; the create step
            // below is then skipped, since the field is no longer null.
            disabledElementsPackage = DiagramConversion.RepositoryManager.Instance.Repository.GetPackageByGuid("{86464AE1-A59E-4093-8540-5BDF7C377A7E}");   // Disabled Metamodel Elements (olvidado!) bajo el User-Defined Metamodel
            if (disabledElementsPackage != null)
            {
                if (DiagramConversion.PackageHelper.SetPackageStereotype(disabledElementsPackage, "LNCONT_DisabledMetamodelElements", true))
                {
                    bNewStereotypeSet = true;
                    return disabledElementsPackage;
                }
            }
        }

        if (disabledElementsPackage == null)
        {
            // Creates the package under the user-defined package, which the
            // UserDefinedMetamodelPackage read resolves first.
            disabledElementsPackage = DiagramConversion.PackageHelper.EnsurePackage(ref disabledElementsPackage, out bNewPackageCreated, out bNewStereotypeSet, "LNCONT_DisabledMetamodelElements", null, "Elements & Connectors in User-Defined Language Metamodel", true, UserDefinedMetamodelPackage, bShowErrorIfPackageNotFound);
        }

        if (disabledElementsPackage == null)
        {
            // Reached only when every step above left the field null; the error is logged and null
            // returned.
            Norvimex.Logging.Logger.LogError("Could not identify a unique package for the stereotype '{F0136F1D-C007-487b-818C-C3FBD5810A6D}'", false);
        }

        return disabledElementsPackage;
    }

    /// <summary>
    /// The setter replaces the cache only and leaves the lookup flag as it is.
    /// </summary>
    internal EA.Package DisabledMetamodelElementsPackage
    {
        get
        {
            bool n1, n2;
            return GetOrCreateDisabledMetamodelElementsPackage(out n1, out n2);
        }
        set
        {
            disabledElementsPackage = value;
        }
    }


    /// <summary>
    /// Reads the standard, user-defined, elements and disabled packages in that order, so each is
    /// resolved or created. With elements ParentID 12 and standard PackageID 12, it returns the
    /// elements package; with ParentID 30, it returns the disabled package, which may be null.
    /// </summary>
    internal EA.Package ResolveElementsPackage                 // determines whether the definitions of elements are in StandardMetamodel or in UserDefinedMetamodel
    {
        get
        {
            EA.Package package1 = StandardMetamodelPackage;
            _ = UserDefinedMetamodelPackage;
            EA.Package package2 = MetamodelElementsPackage;
            EA.Package package3 = DisabledMetamodelElementsPackage;
            if (package2 == null || package1 == null) return null;

            if (package2.ParentID == package1.PackageID)
                return package2;
            return package3;
        }
    }


    /// <summary>
    /// Same resolution as above, but compares the elements package's parent with the user-defined
    /// package: a match returns the elements package, otherwise the disabled package.
    /// </summary>
    internal EA.Package ResolveElementsPackageAlt                 // determines whether the disabled elements are in UserDefinedMetamodel or elsewhere
    {
        get
        {
            _ = StandardMetamodelPackage;
            EA.Package package1 = UserDefinedMetamodelPackage;
            EA.Package package2 = MetamodelElementsPackage;
            EA.Package package3 = DisabledMetamodelElementsPackage;
            if (package2 == null || package1 == null) return null;
            if (package2.ParentID == package1.PackageID) return package2;
            return package3;
        }
    }

    /// <summary>
    /// Takes the first diagram of the customized package; if it has none, fetches a diagram by
    /// fixed GUID and moves it into that package, then reloads the package. Failures are swallowed,
    /// and a null result stays uncached, so the next call tries again.
    /// </summary>
    internal EA.Diagram GetMetamodelDiagram( bool bShowErrorIfPackageNotFound = true )
    {

        if ( metamodelDiagram == null )
        {
            if ( CustomizedMetamodelPackage == null ) return null;

            if ( CustomizedMetamodelPackage.Diagrams.Count > 0 )
            {
                metamodelDiagram = CustomizedMetamodelPackage.Diagrams.GetAt( 0 );
                return metamodelDiagram;
            }

            try
            {
                metamodelDiagram = DiagramConversion.RepositoryManager.Instance.Repository.GetDiagramByGuid( "{C8108396-C43A-413d-8F62-78C835CBB11B}" );
            }
            catch ( Exception ) { }
            // The move changes only PackageID; Update saves it and ReloadPackage refreshes the
            // repository's view of the package.
            if ( metamodelDiagram != null && metamodelDiagram.PackageID != CustomizedMetamodelPackage.PackageID )    // move diagram to the proper package
            {
                try
                {
                    metamodelDiagram.PackageID = CustomizedMetamodelPackage.PackageID;    // move diagram to the proper package
                    metamodelDiagram.Update();
                    DiagramConversion.RepositoryManager.Instance.Repository.ReloadPackage( CustomizedMetamodelPackage.PackageID );
                }
                catch ( Exception ) { }
            }
        }

        return metamodelDiagram;
    }



    /// <summary>
    /// Takes the first diagram of the user-defined package, or adds one with the given name and
    /// type there; an exception leaves the field null so the next call tries again.
    /// </summary>
    internal EA.Diagram GetElementPrototypesDiagram( bool bShowErrorIfPackageNotFound = true )
    {

        if ( elementPrototypesDiagram == null )
        {
            if ( UserDefinedMetamodelPackage == null ) return null;

            if ( UserDefinedMetamodelPackage.Diagrams.Count > 0 )
            {
                elementPrototypesDiagram = UserDefinedMetamodelPackage.Diagrams.GetAt( 0 );
                return elementPrototypesDiagram;
            }

            try
            {
                elementPrototypesDiagram = DiagramConversion.DiagramHelper.AddDiagramToPackage("ELP User-Defined Metamodel Specification Diagram", UserDefinedMetamodelPackage, "Norvimex - Configuration::Element Prototypes", true);
            }
            catch ( Exception ) { }
        }

        return elementPrototypesDiagram;
    }




    /// <summary>
    /// Aligns the registry storage mode with the profile and the configured attribute, and returns
    /// true in the early exits. With the profile on, a Files mode becomes Repository, and the
    /// method logs a restart notice if notifying is requested and returns false. With the profile
    /// off, a configured Files source copies ProdFolder and ActiveFolder into the registry
    /// directories.
    /// </summary>
    internal bool SyncLoadSourceSetting( bool bNotifyAndRestartInCaseOfValueChange = true )
    {

        // Saved before any change so the end can tell whether this call switched the mode.
        EnumLoadMdgFrom previousLoadSource = CurrentLoadSource;      // cache value for comparing

        if ( CurrentLoadSource == EnumLoadMdgFrom.Undefined ) { Norvimex.Settings.RegistrySettings.Instance.StorageMode = ConfigKeys.ConfigNames.StorageModeAddIn; }

        if (this.IsModelingProfileEnabled)
        {
            if (CurrentLoadSource != EnumLoadMdgFrom.Repository) { Norvimex.Settings.RegistrySettings.Instance.StorageMode = ConfigKeys.ConfigNames.StorageModeRepository; }
            // Pushes the language configuration into the repository when the attribute does not
            // already say Repository.
            if (ConfiguredLoadSource != EnumLoadMdgFrom.Repository) { SettingsPersistence.ApplyLanguageConfig(); }
            if (CurrentLoadSource == previousLoadSource) { return true; }
        }
        else
        {
            if (CurrentLoadSource != ConfiguredLoadSource)
            {
                // When the configured source is Undefined or Repository, the current registry mode
                // is left as it is and the method returns true.
                if (ConfiguredLoadSource == EnumLoadMdgFrom.Undefined || ConfiguredLoadSource == EnumLoadMdgFrom.Repository) { return true; }

                if (ConfiguredLoadSource == EnumLoadMdgFrom.Files)
                {
                    Norvimex.Settings.RegistrySettings.Instance.StorageMode = ConfigKeys.ConfigNames.StorageModeFiles;
                    Norvimex.Settings.RegistrySettings.Instance.SharedModelDirectory = ProdFolderPath;
                    Norvimex.Settings.RegistrySettings.Instance.LocalModelDirectory = ActiveFolderPath;
                }
                else if (ConfiguredLoadSource == EnumLoadMdgFrom.AddIn) { Norvimex.Settings.RegistrySettings.Instance.StorageMode = ConfigKeys.ConfigNames.StorageModeAddIn; }
                else if (ConfiguredLoadSource == EnumLoadMdgFrom.Repository) { Norvimex.Settings.RegistrySettings.Instance.StorageMode = ConfigKeys.ConfigNames.StorageModeRepository; }
            }

            // Without the profile, Repository mode is not kept: the mode is switched to AddIn and
            // the language configuration applied.
            if (CurrentLoadSource == EnumLoadMdgFrom.Repository)
            {
                Norvimex.Settings.RegistrySettings.Instance.StorageMode = ConfigKeys.ConfigNames.StorageModeAddIn; SettingsPersistence.ApplyLanguageConfig();
            }
        }

        // The restart notice goes out only if this call changed the mode and the caller asked for
        // notification; the return value is false either way.
        if (CurrentLoadSource != previousLoadSource && bNotifyAndRestartInCaseOfValueChange)
        {
            Norvimex.Logging.Logger.LogInfo("The global language configuration was changed\n\nPlease restart Enterprise Architect for this change to take effect.", true, false);
        }

        return false;

    }


    /// <summary>
    /// Passes the LoadMdgFrom, ProdFolder and ActiveFolder names to DeleteAttributes on the cached
    /// element and returns that helper's result; configElement must have been set by
    /// LoadConfiguration.
    /// </summary>
    internal bool AreLoadSettingsPresent()
    {
        List<String> attributeNames = new List<string> { LoadMdgFrom, ProdFolder, ActiveFolder };
        return DiagramConversion.AttributeHelper.DeleteAttributes(configElement, attributeNames);
    }





    /// <summary>
    /// Needs ConfigElementId from an earlier load. It finds or adds the two cache attributes and
    /// writes the flag, the trimmed quick links and, when loading from the repository with
    /// non-empty links, a new UTC timestamp. It then forces a reload and returns its result; any
    /// exception gives false.
    /// </summary>
    internal bool SaveConfiguration( bool bLoadMetamodelFromRepository, string sGeneratedQuickLinks = null )
    {
        if ( ConfigElementId == -1 ) return false;
        var repo = DiagramConversion.RepositoryManager.Instance.Repository;
        configElement = repo.GetElementByID( ConfigElementId );

        var colAttributes = configElement.Attributes;

        EA.Attribute atLastGeneratedCache   = null;
        EA.Attribute atLoadMetamodelFromRepository = null;
        try
        {
            // we need the attribute 'LoadMdgFrom' to be present
            if ( LoadMdgFromAttributeId != -1 ) repo.GetAttributeByID( LoadMdgFromAttributeId );
            if ( this.loadMetamodelFromRepositoryAttributeId != -1 ) atLoadMetamodelFromRepository = repo.GetAttributeByID( this.loadMetamodelFromRepositoryAttributeId );
            if ( atLoadMetamodelFromRepository == null )
            {
                // Added with an empty type when the stored ID was -1 or the lookup returned null;
                // its new ID is kept below for later reads.
                atLoadMetamodelFromRepository = colAttributes.AddNew( LoadMetamodelFromRepository, "" );   // sAttribName
            }
            if ( atLoadMetamodelFromRepository != null )
            {
                this.loadMetamodelFromRepositoryAttributeId    = atLoadMetamodelFromRepository.AttributeID;
                atLoadMetamodelFromRepository.Default = bLoadMetamodelFromRepository ? "true" : "false";
                atLoadMetamodelFromRepository.Update();
            }

            if ( lastGeneratedCacheAttributeId != -1 ) atLastGeneratedCache = repo.GetAttributeByID( lastGeneratedCacheAttributeId );
            if ( atLastGeneratedCache == null )
            {
                atLastGeneratedCache = colAttributes.AddNew( LastGeneratedMetamodelCacheUTC, "" );       // sAttribName
            }
            if ( atLastGeneratedCache != null )
            {
                lastGeneratedCacheAttributeId = atLastGeneratedCache.AttributeID;
                // Null becomes an empty string, so the notes are cleared and the timestamp below
                // is skipped.
                if ( sGeneratedQuickLinks == null ) sGeneratedQuickLinks = "";
                atLastGeneratedCache.Notes = sGeneratedQuickLinks.Trim();

                if (bLoadMetamodelFromRepository && !String.IsNullOrEmpty(sGeneratedQuickLinks))
                    atLastGeneratedCache.Default = Hierarchy.DateFormatter.FormatUtcTimestamp( DateTime.UtcNow ); // "YYYY-MM-DD HH:MM:SS.SSSSZ"    "Z" indica hora UTC
                atLastGeneratedCache.Update();
            }

            // Saves the element after both attribute updates.
            configElement.Update();

            // The forced reload re-reads every attribute, including those just written.
            return LoadConfiguration(true, true);        // y cargar la configuración del repositorio
        }
        catch ( Exception )
        {
            return false;
        }
    }

    /// <summary>
    /// Passes the language, standard, elements and disabled packages, each read through its getter
    /// and so possibly created, to WarnIfPackageLocked in turn. It returns true at the first one
    /// that reports a problem and skips the rest.
    /// </summary>
    internal bool HasDuplicatePackages( string sAdditionalMessage )
    {

        if ( DiagramConversion.PackageHelper.WarnIfPackageLocked( LanguageMetamodelPackage, sAdditionalMessage, 10 ) ) return true;
        if ( DiagramConversion.PackageHelper.WarnIfPackageLocked( StandardMetamodelPackage, sAdditionalMessage, 10 ) ) return true;
        if ( DiagramConversion.PackageHelper.WarnIfPackageLocked( MetamodelElementsPackage, sAdditionalMessage, 10 ) ) return true;
        if ( DiagramConversion.PackageHelper.WarnIfPackageLocked( DisabledMetamodelElementsPackage, sAdditionalMessage, 10 ) ) return true;

        return false;

    }
    }
}
