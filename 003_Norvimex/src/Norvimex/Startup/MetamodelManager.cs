using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using EA;
using Attribute = EA.Attribute;
using DiagramConversion;
using Norvimex.Logging;
using ConnectorCatalog;
using Norvimex.Menu;
using Norvimex.Environment;
using Norvimex.Settings;
using ConfigKeys;


namespace Norvimex.Startup
{
    /// <summary>
    /// Metamodel persistency class: xml file for metamodel in .zgrepo
    /// </summary>
    class MetamodelManager : ISingletonCleanup
    {
        private static MetamodelManager instance;
        private string XmlText;

        /// <summary>
        /// Constructor for the metamodel persistency class. 
        /// Registers the instance so that the singleton can be cleaned up.
        /// </summary>
        internal MetamodelManager()
        {
            SingletonRegistry.RegisterSingleton(GetType().Name, this);
        }

        /// <summary>
        /// This method sets the singleton to null.
        /// </summary>
        public void Cleanup()
        {
            instance = null;
        }

        /// <summary>
        /// Allows to instatiate the persistency class through a singleton pattern
        /// </summary>
        internal static MetamodelManager Instance
        {
            get
            {
                if (instance != null) return instance;

                // Lazily creates the instance. The constructor registers it so that Cleanup can
                // reset this field.
                return instance = new MetamodelManager();
            }
        }

        internal static MetamodelManager CreateInstance()
        {
            // Always replaces the current instance. The older instance stays registered under the
            // same type name.
            return instance = new MetamodelManager();
        }

        /// <summary>
        /// Gets the directory where the .grepo metamodel .xml file is stored
        /// </summary>
        internal string MetamodelRepositoryFilesDirectory_Root
        {
            // The configured directory may contain environment variables such as %APPDATA%, which
            // are expanded on each read.
            get { return System.Environment.ExpandEnvironmentVariables(ConfigNames.MetamodelRepositoryFilesDirectory_Relative); }
        }

        /// <summary>
        /// Gets the full path of the .grepo metamodel .xml file
        /// </summary>
        internal string MetamodelFilePath
        {
            get { return MetamodelRepositoryFilesDirectory_Root + "\\" + ConfigNames.MetamodelRepositoryFileName; }
        }

        /// <summary>
        /// Returns True if the metamodel .xml file such as read/written by this class is not up to date with 
        /// the stored custom metamodel definition
        /// </summary>
        internal bool NeedsRefresh
        {
            get
            {
                // The file counts as out of date when it is older than the stored generation time
                // or its length differs from the stored length. A missing file gives
                // DateTime.MinValue and size 0, so it needs a refresh whenever something has ever
                // been stored.
                return (FileLastWriteTime < StoredFileTime) || (FileSize != StoredFileSize);
            }
        }

        internal string StoredMetamodel
        {
            get {
                XmlText = LanguageConfiguration.Instance.GeneratedQuickLinks;

                // An empty stored text is treated as no stored metamodel. Reading it also
                // overwrites XmlText, which WriteMetamodelFile later writes out.
                return string.IsNullOrEmpty(XmlText) ? null : XmlText;
            }
        }

        /// <summary>
        /// Returns the size of the custom metamodel in .grepo file, in bytes
        /// </summary>
        internal int FileSize
        {
            get
            {
                FileInfo fileInfo = GetFileInfo();

                // Lengths above int.MaxValue (about 2 GB) would wrap when cast, so a huge file
                // would show the wrong size.
                return (fileInfo != null) ? (int)fileInfo.Length : 0;
            }
        }


        /// <summary>
        /// Returns the most recent date and time at which the custom metamodel .xml file was modified
        /// </summary>
        internal DateTime FileLastWriteTime
        {
            get
            {
                FileInfo fileInfo = GetFileInfo();

                return (fileInfo != null) ? fileInfo.LastWriteTime : DateTime.MinValue;
            }
        }


        /// <summary>
        /// Returns the date and time at which the stored custom metamodel was last generated
        /// </summary>
        internal DateTime StoredFileTime
        {
            get { return LanguageConfiguration.Instance.LastGeneratedCacheUtc;}
        }

        /// <summary>
        /// Returns the size of the stored custom metamodel, in bytes
        /// </summary>
        internal int StoredFileSize
        {
            get { return LanguageConfiguration.Instance.GeneratedQuickLinksLength;}
        }

        /// <summary>
        /// Returns True if the local metamodel repository .grepo file exists
        /// </summary>
        internal bool FileExists()
        {
            try
            {
                if (!string.IsNullOrEmpty(MetamodelFilePath))
                {
                    return System.IO.File.Exists(MetamodelFilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }
            return false;
        }

        /// <summary>
        /// Gets a FileInfo object for the metamodel file, or null if it does not exist
        /// </summary>
        internal FileInfo GetFileInfo()
        {
            try
            {
                if (!string.IsNullOrEmpty(MetamodelFilePath))
                {
                    string filePath = MetamodelFilePath;
                    if(System.IO.File.Exists(filePath))
                    {
                        return new FileInfo(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            return null;
        }


        /// <summary>
        /// Returns True if a custom metamodel is currently active in the repository model
        /// </summary>
        internal bool IsCustomMetamodelActive
        {
            get { return LanguageConfiguration.Instance.LoadFromRepository; }
        }

        internal void RefreshValidationRules(bool bIsCalledByAddIn_OnFileOpen)
        {
            // Only the add-in host shows the notice and releases cached packages. In other hosts
            // this call does nothing.
            if (ProductComponent.Current.IsAddIn)
            {
                //Inform admin user about the way users will be notified when local copy of custom metamodel gets out of synch
                if (!bIsCalledByAddIn_OnFileOpen)
                {
                    ShowRestartNotice();
                }

                //Release cached metamodel packages
                LanguageConfiguration.Instance.ReleaseCachedPackages();
            }
        }

        internal bool ConfigureMetamodel(MenuCommand featureID, Package newCustomMetamodelPackage = null)
        {
            string actionName, actionQuestion;
            var bIsRepoModelInMetamodelMode = LanguageConfiguration.Instance.LoadFromRepository;

            switch (featureID)
            {
                case MenuCommand.Configure_Metamodel_ActivateStandard:
                    if (!IsCustomMetamodelActive)
                    {
                        Logger.LogInfo("The standard metamodel is already active", true, false);
                        return false;
                    }
                    actionName = "Activate Standard Metamodel";
                    actionQuestion = "Are you sure you want to activate the standard metamodel?";
                    break;

                case MenuCommand.Configure_Metamodel_ActivateLastCustomizations:
                    bool defaultMetamodelElementsPackagePresent, customMetamodelElementsPackagePresent;
                    // Passes false, so nothing is created. A null result means no custom elements
                    // package has been defined yet.
                    if (LanguageConfiguration.Instance.GetOrCreateMetamodelElementsPackage(out defaultMetamodelElementsPackagePresent, out customMetamodelElementsPackagePresent, false) == null)
                    {
                        Logger.LogError("No custom metamodel elements package has been defined yet", false);
                        return false;
                    }
                    actionName = "Activate Last Metamodel Customizations";
                    actionQuestion = "Are you sure you want to activate the last version of your custom metamodel?";
                    break;

                case MenuCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage:
                    if (newCustomMetamodelPackage == null) return false;

                    // Rejects a package that already carries the metamodel elements stereotype,
                    // compared case-insensitively.
                    if (string.Equals(newCustomMetamodelPackage.Element.Stereotype, "LNCONT_MetamodelElements", StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.LogError("This package is already a metamodel elements package", false);
                        return false;
                    }
                    // Depth is counted from 1, so the package must sit at least two levels below a
                    // root.
                    if (PackageHelper.GetPackageDepth(newCustomMetamodelPackage, 1) < 3)
                    {
                        Logger.LogError("Metamodel Elements Package must be level 3 minimum", false);
                        return false;
                    }

                    actionName = "Set Custom Metamodel Elements Package";
                    actionQuestion = "Is the selected package '" + newCustomMetamodelPackage.Name + "' really the new container for metamodel elements?";

                    var elements = PackageHelper.GetTopLevelElements(newCustomMetamodelPackage);
                    // An empty package is allowed only after the user confirms. That confirmation
                    // stands in for the general question, which is skipped for this command.
                    if(elements == null || elements.Count == 0)
                    {
                        if (!DialogHelper.AskYesNo("This package does not yet contain any element that can be used in a metamodel.\r\n\r\n" + actionQuestion, actionName)) return false;
                    }
                    break;

                default: return false;
            }

            // The confirmation below is asked only when the repository already runs a custom
            // metamodel and the command is ActivateStandard or ActivateLastCustomizations.
            // Otherwise bAnswer stays true and the action runs without asking.
            bool bResult = false;
            bool bAnswer = true;
            if (bIsRepoModelInMetamodelMode && new[] { MenuCommand.Configure_Metamodel_ActivateStandard, MenuCommand.Configure_Metamodel_ActivateLastCustomizations }.Contains(featureID))
                bAnswer = DialogHelper.AskYesNo(actionQuestion + "\r\n\r\nNew connector validation rules will apply to all users of this model repository.", actionName);
            if (bAnswer)
            {
                // Verbose logging is on only while the action runs. It is switched off before the
                // refresh, so the restart notice is not logged verbosely.
                Logger.SetVerbose(true);
                bool bMetamodelChanged = false;
                switch (featureID)
                {
                    case MenuCommand.Configure_Metamodel_ActivateStandard: 
                        bResult = ActivateStandardMetamodel(out bMetamodelChanged); 
                        break;
                    case MenuCommand.Configure_Metamodel_ActivateLastCustomizations: 
                        bResult = ActivateLastCustomizations(out bMetamodelChanged); 
                        break;
                    case MenuCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage: 
                        bResult = SetCustomMetamodelPackage(newCustomMetamodelPackage, out bMetamodelChanged); 
                        break;
                }
                // The result is read again here, but the value is not used after this point.
                bIsRepoModelInMetamodelMode = LanguageConfiguration.Instance.LoadFromRepository;
                Logger.SetVerbose(false);

                //If metamodel has been changed, need to update local copy in Workspace (must occur after verbose logging is switched off)
                if (bMetamodelChanged && new[] { MenuCommand.Configure_Metamodel_ActivateStandard, MenuCommand.Configure_Metamodel_ActivateLastCustomizations }.Contains(featureID)) 
                {
                    Instance.RefreshValidationRules(false);
                }
            }
            return bResult;
        }

        /// <summary>
        /// Activates standard metamodel for all users, by clearing the .zmetamodel file
        /// </summary>
        internal bool ActivateStandardMetamodel(out bool bChanged)
        {
            // The file is deleted first, and a failed delete stops the configuration from being
            // saved. A missing file counts as success, so a second activation still saves and
            // reloads.
            bChanged = false;
            bool bResult = DeleteMetamodelFile();
            if (bResult)
            {
                bChanged = true;
                bResult = LanguageConfiguration.Instance.SaveConfiguration(false,null);
            }

            // Reloads the connector catalog from the built-in quick links only when both the
            // delete and the save succeeded.
            if(bResult) global::ConnectorCatalog.MetamodelManager.GetInstance().LoadFromFile(ResourceQuickLinks.GetQuickLinks(), true);

            return bResult;
        }

        /// <summary>
        /// Activates XML exchange of last customizations
        /// </summary>
        internal bool ActivateLastCustomizations(out bool bChanged)
        {
            // Short-circuit: the file is written only when the customizations were generated and
            // saved. WriteMetamodelFile writes the XmlText that LoadLastCustomizations has just
            // set. bChanged can be true even when the write then fails.
            bool success = LoadLastCustomizations(out bChanged) && WriteMetamodelFile() != null;

            return success;
        }

        /// <summary>
        /// Activates XML exchange of customizations
        /// </summary>
        internal bool SetCustomMetamodelPackage(Package newCustomMetamodelPackage, out bool bChanged)
        {
            bChanged = false;
            if(newCustomMetamodelPackage == null) return false;

            //Flag previous custom metamodel package as disabled metamodel elements package if not null
            bool bResult = true;
            bool prevDefMMPackagePresent; bool prevCustomMMPackagePresent;
            // Passes false, so no package is created here. A null result means there was no
            // previous custom package to disable.
            var previousCustomMetamodelPackage = LanguageConfiguration.Instance.GetOrCreateMetamodelElementsPackage(out prevDefMMPackagePresent, out prevCustomMMPackagePresent, false);
            if(previousCustomMetamodelPackage != null)
            {
                // The old package is flagged disabled before the new one is flagged, so two
                // packages never hold the elements stereotype at once. If disabling fails, the new
                // package is left untouched.
                bResult = PackageHelper.SetPackageStereotype(previousCustomMetamodelPackage, "LNCONT_DisabledMetamodelElements", false);
                bChanged = bResult;
                if (bChanged) LanguageConfiguration.Instance.DisabledMetamodelElementsPackage = previousCustomMetamodelPackage;
                // The parent is reloaded even when the stereotype change failed, so the browser
                // shows the package's current state.
                RepositoryManager.Instance.Repository.ReloadPackage(previousCustomMetamodelPackage.ParentID);
            }

            //Flag new custom metamodel package as metamodel elements package
            if(bResult)
            {
                bResult = PackageHelper.SetPackageStereotype(newCustomMetamodelPackage, "LNCONT_MetamodelElements", false);
                // Non-short-circuit OR keeps bChanged true if the old package was already changed,
                // even when flagging the new one fails.
                bChanged = bChanged | bResult;
                // This assignment runs when either step changed something, so it can point at the
                // new package even if its own stereotype update failed.
                if (bChanged) LanguageConfiguration.Instance.MetamodelElementsPackage = newCustomMetamodelPackage;

                RepositoryManager.Instance.Repository.ReloadPackage(newCustomMetamodelPackage.ParentID);
                DiagramHelper.ReloadCurrentDiagram();
            }
            return bResult;
        }

        /// <summary>
        /// Writes the stored custom metamodel to the metamodel .xml persistency file in the working directory
        /// </summary>
        internal string SyncMetamodelToFile()
        {
            XmlText = LanguageConfiguration.Instance.GeneratedQuickLinks;

            // Nothing is written, and the file keeps its old content, when there is no stored
            // metamodel.
            return string.IsNullOrEmpty(XmlText) ? null : WriteMetamodelFile();
        }

        /// <summary>
        /// Imports custom metamodel from the metamodel .xml persistency file in the working directory
        /// </summary>
        internal string ReadMetamodelFile()
        {
            try
            {
                if (FileExists())
                {
                    XmlText = System.IO.File.ReadAllText(MetamodelFilePath);
                    return XmlText;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            return null;
        }

        /// <summary>
        /// Exports the local metamodel to the metamodel .xml persistency file in the local  working directory
        /// </summary>
        /// <returns>Returns the full .XML for the list of metamodel elements and connectors</returns>
        internal string WriteMetamodelFile()
        {
            try
            {
                // An empty XmlText returns null without touching the file.
                if (!string.IsNullOrEmpty(XmlText))
                {
                    //Make sure the metamodel persistency directory exists
                    if(!Directory.Exists(MetamodelRepositoryFilesDirectory_Root)) Directory.CreateDirectory(MetamodelRepositoryFilesDirectory_Root);

                    System.IO.File.WriteAllText(MetamodelFilePath, XmlText);

                    //Make sure the file date is more than one second above the package to avoid round up confusion errors
                    System.IO.File.SetLastWriteTime(MetamodelFilePath, StoredFileTime.AddSeconds(1));

                    return XmlText;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            return null;
        }

        /// <summary>
        /// Remove metamodel repo file if it exists 
        /// </summary>
        internal bool DeleteMetamodelFile()
        {
            try
            {
                if (!string.IsNullOrEmpty(MetamodelFilePath))
                {
                    string filePath = MetamodelFilePath;
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                }
                // Returns true also when the path is empty or the file is absent. Only an
                // exception gives false.
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            return false;
        }


        /// <summary>
        /// Generates the XML text of the current custom metamodel and saves it in the language configuration
        /// </summary>
        /// <returns>Returns True if the configuration was saved</returns>
        internal bool LoadLastCustomizations(out bool bChanged)
        {
            bChanged = false;
            //Export the XML text of the metamodel .zmetamodel file
            try
            {
                var singleton = LanguageConfiguration.Instance;
                // Generates the export text and keeps it in XmlText for the following
                // WriteMetamodelFile call.
                XmlText = ModelExportService.GetExportText(ExportFormat.XML, true);

                if (string.IsNullOrEmpty(XmlText))
                {
                    Logger.LogError("No element or no connection found in the current customized metamodel package.\r\n\r\nLast metamodel changes will not be activated.", false);
                    return false;
                }

                //Save last custom metamodel .XML text
                if(singleton.SaveConfiguration(true,XmlText))
                {
                    bChanged = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            return false;
        }

        internal void ShowRestartNotice()
        {
            Logger.LogInfo("Metamodel and connector validation rules have been updated for all users of this repository.\r\n\r\nIf you want these changes to be effective for you, you will need to restart the application.", true, false);
        }

    }
}
