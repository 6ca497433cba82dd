using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Data.SQLite;
using System.Runtime;
using HtmlAgilityPack;
using Norvimex.SoftwareProduct;

namespace Norvimex.Startup
{
    internal class MdgLoader
    {
        internal static string ActiveMdgPath = null;
        internal static string MetamodelPath = null;

        /// <summary>
        /// Picks the MDG text for the current mode and sets the static ActiveMdgPath and
        /// MetamodelPath as a side effect. Despite the names, both hold XML content rather than
        /// file paths. Returns null when shared mode is called from add-in initialization or when
        /// the user-defined quick linkers fail to load.
        /// </summary>
        internal string ResolveMdgPath( bool bIsCalledByAddIn_OnInitializeAddIn )
        {
            string sDefaultMdgBaseName = null;
            string sDefaultMdgEmbedded = null;

            if (Norvimex.Settings.RegistrySettings.Instance.IsSharedMode) // This is the standalone version, which always imports once the MDG in the Repository
            {
                // In shared mode the MDG is read from the repository, so nothing is resolved
                // during add-in initialization.
                if (bIsCalledByAddIn_OnInitializeAddIn) return null;

                ActiveMdgPath = MdgXmlExporter.ReadMdgXml("NORVIMEX");

                // An empty or null repository read leaves MetamodelPath untouched, so a value from
                // an earlier call can survive.
                if (!string.IsNullOrEmpty(ActiveMdgPath))
                    MetamodelPath = QuickLinksExport.MdgQuickLinksExporter.ExportCsvText(ActiveMdgPath, true);

                return ActiveMdgPath;
            }

            bool bImportedMdgMissing = false;
            // Read before the mode checks so it serves both as the fallback inside LoadWithDefault
            // and as the text for the embedded branch further down.
            string sEmbeddedMdg = ResourceQuickLinks.ResourceText();
            if (Norvimex.Settings.RegistrySettings.Instance.IsLocalStorageMode) // ADD-IN or IMPORTER-ADD-IN: attempt to load a customized metamodel from a file, if one was imported
            {
                // Try to load the extern mdg for configuration
                AppSettings.Instance.GetPaths(out sDefaultMdgBaseName, out sDefaultMdgEmbedded);

                MdgProfileDocument mdgProfile = MdgProfileDocument.LoadWithDefault(sDefaultMdgBaseName, sEmbeddedMdg);
                // Stored even when null, so a failed load also clears any earlier profile
                // instance.
                MdgProfileDocument.Instance = mdgProfile;

                if (mdgProfile != null)
                {
                    ActiveMdgPath = mdgProfile.Document.ToString();

                    // Load the metamodel config from the user-defined quick linkers
                    Norvimex.Reporting.XmlDocumentFile quickLinks = new Norvimex.Reporting.XmlDocumentFile();
                    // Returning here leaves ActiveMdgPath set to the unmerged profile while
                    // MetamodelPath keeps its previous value.
                    if (!quickLinks.Load(sDefaultMdgEmbedded, "User-defined QuickLinkers")) return null;

                    MetamodelPath = quickLinks.Document.ToString();

                    // Options == 0 merges the quick links through the XML builder using the string
                    // form. Any other value applies the fragment object directly. In both cases
                    // ActiveMdgPath is rewritten only when the merge reports success.
                    if (ConnectorCatalog.LanguageConfiguration.Instance.Options == 0) // ADD-IN or IMPORTER-ADD-IN: if metamodel configs are normalized to be file accessible, for platform independence, we must normalize them to be usable
                    {
                        if (MetamodelBuilder.ApplyQuickLinksFromXml(mdgProfile.Document, MetamodelPath, true))
                            ActiveMdgPath = mdgProfile.Document.ToString();
                    }
                    else // API can use the unnormalized file accessible MDG configs
                        if (mdgProfile.ApplyQuickLinkFragment(quickLinks))
                            ActiveMdgPath = mdgProfile.Document.ToString();

                    Norvimex.Settings.LicenseLimit.currentMode = Norvimex.Settings.LicenseLimit.LicenseMode.Files;

                    if (!bIsCalledByAddIn_OnInitializeAddIn)
                        Norvimex.Logging.Logger.LogInfo("- Loading MDG and connection validation rules from files", true, false);
                }
                else
                {
                    // The flag routes execution into the embedded-default branch below, so a
                    // missing import still ends with a usable MDG.
                    bImportedMdgMissing = true;
                    Norvimex.Logging.Logger.WriteErrorToConsole(ConfigKeys.ConfigNames.MissingImportedMdg);
                }
            }

            // Non-short-circuit "|". Both operands are plain booleans, so evaluating both changes
            // nothing.
            if (!Norvimex.Settings.RegistrySettings.Instance.IsLocalStorageMode | bImportedMdgMissing) // ADD-IN or IMPORTER-ADD-IN, when no imported customized metamodel MDG was found
            {
                ActiveMdgPath = sEmbeddedMdg; // Set the config string to the embedded metamodel, which is always usable, if it is not normalized for file access

                // The result of the certificate's kind check is discarded.
                _ = NorvimexFeatures.SoftwareComponent.IsValidKind(NorvimexFeatures.LicenseManagerBase.Instance.CurrentCertificate.ProductEdition);

                if (Norvimex.Settings.RegistrySettings.Instance.IsDisabledMode) // IMPORTER-ADD-IN: attempt to load a metamodel customization which was imported
                {
                    MetamodelManager metamodel = MetamodelManager.Instance;

                    Norvimex.Reporting.XmlDocumentFile quickLinks = null;

                    // Only add-in initialization reads the metamodel file. Other callers skip this
                    // and end with the embedded config below.
                    if (bIsCalledByAddIn_OnInitializeAddIn)
                    {
                        if (System.IO.File.Exists(metamodel.MetamodelFilePath))
                        {
                            quickLinks = new Norvimex.Reporting.XmlDocumentFile();
                            if (!quickLinks.Load(metamodel.MetamodelFilePath, ConfigKeys.ConfigNames.UserDefinedQuickLinkers))
                                quickLinks = null; // Let us fall in error, which will default anyway to the embedded one
                        }
                    }

                    if (quickLinks != null)
                    {
                        MdgProfileDocument mdgProfile = new MdgProfileDocument(ActiveMdgPath);
                        MdgProfileDocument.Instance = mdgProfile;

                        if (ConnectorCatalog.LanguageConfiguration.Instance.Options == 0)
                        {
                            MetamodelPath = quickLinks.Document.ToString();

                            if (MetamodelBuilder.ApplyQuickLinksFromXml(mdgProfile.Document, MetamodelPath, true))
                                ActiveMdgPath = mdgProfile.Document.ToString();
                        }
                        else
                            if (mdgProfile.ApplyQuickLinkFragment(quickLinks))
                            {
                                ActiveMdgPath = mdgProfile.Document.ToString();
                                MetamodelPath = mdgProfile.QuickLinkData;
                            }
                    }
                }

                // Checks null only, so a MetamodelPath set by an earlier call or an earlier branch
                // is kept rather than replaced by the embedded one.
                if (MetamodelPath == null) // Default in none of the above situations, namely for ADD_IN without imported
                    MetamodelPath = QuickLinksExport.MdgQuickLinksExporter.ExportCsvText(sEmbeddedMdg, true);

                Norvimex.Settings.LicenseLimit.currentMode = Norvimex.Settings.LicenseLimit.LicenseMode.AddIn;
            }

            return ActiveMdgPath; // Not normalized for file access
        }

        /// <summary>
        /// Refreshes the metamodel when a repository file is opened and loads it into the connector
        /// catalog. Returns true only when the load succeeded and MetamodelPath is non-empty.
        /// </summary>
        internal bool LoadMetamodelOnFileOpen(bool bIsCalledByAddIn_OnFileOpen)
        {
            ConnectorCatalog.MetamodelManager metamodelManager = ConnectorCatalog.MetamodelManager.GetInstance();
            bool result = false;

            if (Norvimex.Settings.RegistrySettings.Instance.IsLocalStorageMode || Norvimex.Settings.RegistrySettings.Instance.IsDisabledMode) // ADD-IN or IMPORTER-ADD-IN which have to refresh the config file
            {
                // If the language configuration fails to load, the custom-metamodel checks are
                // skipped, but MetamodelPath is still loaded below when it is non-empty.
                if (ConnectorCatalog.LanguageConfiguration.Instance.LoadConfiguration(false, false))
                {
                    MetamodelManager metamodel = MetamodelManager.Instance;

                    if (Norvimex.Settings.RegistrySettings.Instance.IsDisabledMode) // For ADD-IN Import, we have to again double-check which is the actual MDG config
                    {                    // The installer may have imported an updated MDG with new customization rules while Sparx was opened
                                            // So we should reload these new rules now to avoid validation with  the outdated ones from the repository
                        if (bIsCalledByAddIn_OnFileOpen)
                        {
                            if (metamodel.IsCustomMetamodelActive)
                            {
                                // The rules are refreshed only when the sync returns text, so a
                                // failed sync keeps the rules already in use.
                                if (metamodel.NeedsRefresh)
                                {
                                    string sSyncedMetamodel = metamodel.SyncMetamodelToFile();
                                    if (sSyncedMetamodel != null)
                                    {
                                        MetamodelPath = sSyncedMetamodel;
                                        metamodel.RefreshValidationRules(bIsCalledByAddIn_OnFileOpen);
                                    }
                                }
                            }
                            else if (metamodel.FileExists())
                            {
                                metamodel.DeleteMetamodelFile();
                                metamodel.RefreshValidationRules(bIsCalledByAddIn_OnFileOpen);
                            }
                        }
                        else
                        {
                            Norvimex.Logging.Logger.LogInfo("- Loading connection metamodel", true, false);

                            Norvimex.Reporting.XmlDocumentFile quickLinks = null;

                            if (metamodel.IsCustomMetamodelActive)
                            {
                                Norvimex.Logging.Logger.LogInfo("- Loading connection validation rules from the last activated metamodel customizations stored in the repository", true, false);

                                string sStoredMetamodel = metamodel.StoredMetamodel;
                                if (!string.IsNullOrEmpty(sStoredMetamodel))
                                    quickLinks = new Norvimex.Reporting.XmlDocumentFile(sStoredMetamodel);
                            }
                            else  // We should ensure reloading the metamodel configs from the file (imported by the installer), because after the installer runs, Sparx was already opened
                            {     // so it has loaded the metamodel from the repository instead, which could be an outdated one
                                Norvimex.Logging.Logger.LogInfo("- Loading connection validation rules from the standard metamodel built in Norvimex", true, false);
                            }

                            if (quickLinks != null)
                            {
                                // Built from the current ActiveMdgPath, so ResolveMdgPath must
                                // have run first in this session.
                                MdgProfileDocument mdgProfile = new MdgProfileDocument(ActiveMdgPath);
                                MdgProfileDocument.Instance = mdgProfile;

                                if (mdgProfile.ApplyQuickLinkFragment(quickLinks))
                                {
                                    ActiveMdgPath = mdgProfile.Document.ToString();
                                    MetamodelPath = mdgProfile.QuickLinkData;
                                }
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(MetamodelPath))
                    result = metamodelManager.LoadFromFile(MetamodelPath, false);
            }
            else // For Stand-alone, we have to simply load the forced metamodel configuration
            {
                // When neither flag is set, result stays false and the method returns false.
                if (Norvimex.Settings.RegistrySettings.Instance.IsSharedMode)
                    if (!string.IsNullOrEmpty(MetamodelPath))
                        result = metamodelManager.LoadFromFile(MetamodelPath, false);
                    else
                        result = metamodelManager.LoadFromRepository(false);
            }

            return result && !string.IsNullOrEmpty(MetamodelPath);
        }

        /// <summary>
        /// Returns true only when the full Norvimex MDG is already in the repository, after
        /// switching to repository mode. Every other outcome returns false, including a successful
        /// import that needs an EA restart and any exception.
        /// </summary>
        internal static bool EnsureMdgInRepository()
        {
            try
            {
                if (ProfileChecker.HasNorvimexRepo()) // The strongest condition: Norvimex MDG in repository
                {
                    Norvimex.Settings.RegistrySettings.Instance.SwitchToRepositoryMode(true);
                    return true;
                }

                if (Norvimex.Settings.RegistrySettings.Instance.IsSharedMode) // Import-as-you-use MDG model, via EA.Repository queries
                {
                    // Connector-type tables without the full MDG count as partially present, so
                    // nothing is imported and no prompt is shown.
                    if (ProfileChecker.HasRequiredProfiles()) // The weaker condition: Norvimex MDG connector type table exists in repository
                    {
                        return false;
                    }

                    var product = Norvimex.Menu.ProductComponent.Current;
                    bool bImport = true;
                    
                    // Only the add-in asks the user. Other products import without asking, because
                    // bImport defaults to true.
                    if (!product.IsNotAddIn) 
                        bImport = Norvimex.Logging.DialogHelper.AskYesNoDefaultYes("Expected MDG not found in the repository" +
                                                               "\r\n\r\n" + "Shall we import the default MDG instead?",
                                                               "Missing MDG in the Repository");

                    if (bImport)  // Force loading from file (rather than just from repository) and logging of this operation
                    {
                        string sDefaultMdg = ResourceQuickLinks.ResourceText();
                        if (MdgImporter.InsertMdgRecord("NORVIMEX", sDefaultMdg))
                            Norvimex.Logging.Logger.LogInfo("MDG was missing in the repository."
                                                                + " "
                                                                + "The default MDG was imported in the repository instead." + "\r\n" +
                                                                "Please restart Sparx EA for the change to take effect.", true, false);
                        else
                            Norvimex.Logging.Logger.LogError("MDG is missing in the repository. Could NOT import the default MDG in the repository instead.", false);
                    }
                }
            }
            catch (Exception e)
            {
                Norvimex.Logging.Logger.LogError("Could not verify if MDG is loaded in repository: " + e.Message, false);
            }

            return false;
        }
    }
}
