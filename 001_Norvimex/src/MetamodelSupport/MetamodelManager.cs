/*
 * Keeps one shared metamodel manager that loads the modeling-language metamodel, either from
 * quick-link text or from the repository's metamodel package, and remembers where the loaded copy
 * came from. It then uses that metamodel to check connectors. GetInstance creates the instance
 * lazily, and the constructor registers it with the singleton registry; Cleanup drops it, so the
 * next GetInstance builds and registers a fresh one. Connection checks pass from
 * ValidateConnectionRequest or ValidateConnector into ValidateConnection, which accepts everything
 * until a metamodel is loaded. Other members export the definition as XML or CSV, save it into the
 * repository MDG, apply element prototypes, and tidy stereotypes and unnamed elements.
 */
using System.Security.Permissions;
using System;
using System.Collections.Generic;
using System.IO;
using EA;
using System.Windows.Forms;
using System.Security.AccessControl;
using Norvimex.Environment;
namespace MetamodelSupport
{
   internal class MetamodelManager : ISingletonCleanup
   {
      /// <summary>
      /// Shared instance returned by GetInstance. It is null until first use and again after
      /// Cleanup.
      /// </summary>
      private static MetamodelManager instance;
      /// <summary>
      /// Called through the singleton registry. Clearing the static reference discards all cached
      /// state, including the loaded metamodel and the stereotype and prototype flags, so later
      /// calls start over.
      /// </summary>
      public void Cleanup()
      {
         instance = null;
      }
      internal enum MetamodelSource
      {
         Undefined, AddIn, Files, Repository_MDG, Repository_Connectors
      }
      internal MetamodelManager()
      {
         SettingsStorage.SingletonRegistry.Register(GetType().Name, this);
      }
      internal static MetamodelManager GetInstance()
      {
         return (instance == null) ? (instance = new MetamodelManager()) : instance;
      }
      /// <summary>
      /// Undefined means no metamodel has been loaded yet. LoadFromQuickLinks and
      /// LoadFromRepository skip loading whenever this holds any other value, unless they are asked
      /// to reload.
      /// </summary>
      internal MetamodelManager.MetamodelSource loadSource;
      internal bool IsModelValidationEnabled
      {
         get { return RepositoryAccess.RepositoryService.ModelValidationEnabled; }
      }
      protected MetamodelDocument languageMetamodel;
      internal MetamodelDocument Metamodel
      {
         get { return languageMetamodel; }
      }
      protected PrototypeRegistry.PrototypeDictionary controlledElementPrototypeDictionary;
      internal PrototypeRegistry.PrototypeDictionary ElementPrototypes
      {
         get { return controlledElementPrototypeDictionary; }
      }
      /// <summary>
      /// Loads the shared metamodel from quick-link text and returns true at once if one is already
      /// loaded and bReload is false. Any exception is shown to the user and gives false.
      /// </summary>
      internal bool LoadFromQuickLinks(String sQuickLinks, bool bReload = false)
      {
         try
         {
            if (!bReload && loadSource != MetamodelManager.MetamodelSource.Undefined)
            {
               return true;
            }
            // The connection result is not checked here; loading goes ahead whatever it returns.
            RepositoryAccess.RepositoryService.EnsureConnected(false, false);
            languageMetamodel = new MetamodelDocument();
            if (!languageMetamodel.LoadFromQuickLinks(sQuickLinks))
            {
               return false;
            }
            // Records the source from the MDG setting. A setting outside these three cases leaves
            // loadSource unchanged, so if it was Undefined the next call loads again.
            switch (SettingsStorage.ModelingLanguageSettings.MdgSourceSetting)
            {
               case SettingsStorage.ModelingLanguageSettings.MdgSource.AddIn:
                  loadSource = MetamodelManager.MetamodelSource.AddIn;
                  break;
               case SettingsStorage.ModelingLanguageSettings.MdgSource.Files:
                  loadSource = MetamodelManager.MetamodelSource.Files;
                  break;
               case SettingsStorage.ModelingLanguageSettings.MdgSource.Repository:
                  loadSource = MetamodelManager.MetamodelSource.Repository_MDG;
                  break;
            }
            return true;
         }
         catch (Exception e)
         {
            UserMessaging.UserMessages.ShowError("Error loading metamodel(QL)\r\n\r\n" + e.Message);
         }
         return false;
      }
      /// <summary>
      /// Rebuilds the metamodel definition from the repository, exports it into the MDG and stores
      /// that MDG in the repository. Returns false, after a warning, if any step fails.
      /// </summary>
      internal bool SaveMetamodelToRepositoryMdg(bool bAskToRestart = true)
      {
         try
         {
            // Passing true forces a fresh load from the repository, so the saved XML reflects the
            // current package rather than a cached copy. Null means the load failed or no
            // definition writer was available.
            String metamodelXML = MetamodelManager.GetInstance().GetMetamodelDefinition("XML", true);
            if (metamodelXML == null)
            {
               UserMessaging.UserMessages.ShowWarning("Could not find the metamodel in the repository.\r\n\r\nThe standard metamodel must be imported into the repository before you can make and commit metamodel changes.\r\n\r\nUse the Metamodel Upgrade button to import the standard metamodel.");
               return false;
            }
            UserMessaging.UserMessages.SetWaitCursor(true);
            App.MdgLoading.ExportContext eaMdgController = new App.MdgLoading.ExportContext(App.MdgLoading.MdgLoader.MdgPath);
            ProgressReporting.RuleSet extensionElement = null;
            extensionElement = new ProgressReporting.RuleSet(metamodelXML);
            if (eaMdgController.Export(extensionElement))
            {
               // The MDG XML is stored only when the export reports success. Otherwise the method
               // returns false.
               App.MdgLoading.RepositoryMdgStore.Save("NORVIMEX", eaMdgController.MdgXml);
            }
            else
            {
               // The wait cursor is switched off before the warning so the message is not shown
               // under a busy cursor.
               UserMessaging.UserMessages.SetWaitCursor(false);
               UserMessaging.UserMessages.ShowWarning("Could not save the metamodel into the MDG stored in the repository.");
               return false;
            }
            UserMessaging.UserMessages.SetWaitCursor(false);
         }
         catch
         {
            UserMessaging.UserMessages.ShowWarning("Could not save the metamodel into the MDG stored in the repository.");
            return false;
         }
         // The restart prompt appears only after a successful save, and callers can suppress it by
         // passing false.
         if (bAskToRestart)
         {
            UserMessaging.UserMessages.ShowInformation("Please restart Sparx EA to activate your metamodel changes.");
         }
         return true;
      }
      /// <summary>
      /// Loads the shared metamodel from the repository's current metamodel package and marks the
      /// source as Repository_Connectors. Like the quick-link loader, it returns early when
      /// something is already loaded and bReload is false.
      /// </summary>
      internal bool LoadFromRepository(bool bReload = false)
      {
         try
         {
            if (!bReload && loadSource != MetamodelManager.MetamodelSource.Undefined)
            {
               return true;
            }
            if (!RepositoryAccess.RepositoryService.EnsureConnected())
            {
               return false;
            }
            languageMetamodel = new MetamodelDocument();
            if (!languageMetamodel.LoadFromPackage(RepositoryAccess.RepositoryService.CurrentMetamodelPackage))
            {
               return false;
            }            
            loadSource = MetamodelManager.MetamodelSource.Repository_Connectors;
            return true;
         }
         catch (Exception e)
         {
            UserMessaging.UserMessages.ShowError("Error loading metamodel from Repository\r\n\r\n" + e.Message);
         }
         return false;
      }
      /// <summary>
      /// Builds a separate metamodel from quick-link text without touching the shared one. The load
      /// result is ignored, so a document comes back even if loading reported failure; null comes
      /// only from an exception.
      /// </summary>
      internal MetamodelDocument LoadMetamodelFromQuickLinks(String sQuickLinks)
      {
         try
         {
            MetamodelDocument metamodel = new MetamodelDocument();
            metamodel.LoadFromQuickLinks(sQuickLinks);
            return metamodel;
         }
         catch (Exception e)
         {
            UserMessaging.UserMessages.ShowError("Error loading metamodel from application\r\n\r\n" + e.Message);
         }
         return null;
      }
      /// <summary>
      /// Returns a new metamodel read from the current metamodel package, leaving the manager's
      /// state alone. Null means no connection, a failed load, or an exception, and only the
      /// exception case shows a message.
      /// </summary>
      internal static MetamodelDocument LoadCurrentMetamodelFromRepository(ExpansionState mmConnectionExpansionType = ExpansionState.Expanded)
      {
         try
         {
            if (!RepositoryAccess.RepositoryService.EnsureConnected())
            {
               return null;
            }
            MetamodelDocument metamodel = new MetamodelDocument();
            if (!metamodel.LoadFromPackage(RepositoryAccess.RepositoryService.CurrentMetamodelPackage, mmConnectionExpansionType))
            {
               return null;
            }
            return metamodel;
         }
         catch (Exception e)
         {
            UserMessaging.UserMessages.ShowError("Error loading current metamodel from repository\r\n\r\n" + e.Message);
         }
         return null;
      }
      /// <summary>
      /// Same as LoadCurrentMetamodelFromRepository but reads the standard metamodel package, so
      /// the two can be loaded side by side.
      /// </summary>
      internal static MetamodelDocument LoadStandardMetamodelFromRepository(ExpansionState mmConnectionExpansionType = ExpansionState.Expanded)
      {
         try
         {
            if (!RepositoryAccess.RepositoryService.EnsureConnected())
            {
               return null;
            }
            MetamodelDocument metamodel = new MetamodelDocument();
            if (!metamodel.LoadFromPackage(RepositoryAccess.RepositoryService.StandardMetamodelPackage, mmConnectionExpansionType))
            {
               return null;
            }
            return metamodel;
         }
         catch (Exception e)
         {
            UserMessaging.UserMessages.ShowError("Error loading standard metamodel from repository\r\n\r\n" + e.Message);
         }
         return null;
      }
      /// <summary>
      /// Loads the prototype dictionary once and caches it. A missing prototypes package or a
      /// failed load clears the dictionary and leaves the flag false, so the next call tries again.
      /// </summary>
      internal bool LoadElementPrototypes()
      {
         if (prototypesLoaded)
         {
            return true;
         }
         bool success = false;
         Package cp = RepositoryAccess.RepositoryService.GetPrototypesPackage(false);
         if (cp != null)
         {
            controlledElementPrototypeDictionary = new PrototypeRegistry.PrototypeDictionary();
            success = controlledElementPrototypeDictionary.Load(cp);
         }
         if (!success)
         {
            controlledElementPrototypeDictionary = null;
         }
         else
         {
            prototypesLoaded = true;
         }
         return success;
      }
      /// <summary>
      /// Set once DeleteObsoleteStereotypes has run successfully, so the deletion happens at most
      /// once per manager instance.
      /// </summary>
      private bool stereotypesCleaned = false;
      /// <summary>
      /// Maps the user's MDG source option to a load location. Files is checked first, so it wins
      /// if both flags are set, and AddIn is the fallback when neither is.
      /// </summary>
      internal Norvimex.ModelingLanguage.EnumLoadMdgFrom MdgLoadLocation
      {
         get
         {
            if (SettingsStorage.UserSettings.MdgSourceOption.IsFiles)
            {
               return Norvimex.ModelingLanguage.EnumLoadMdgFrom.Files;
            }
            if (SettingsStorage.UserSettings.MdgSourceOption.IsRepository)
            {
               return Norvimex.ModelingLanguage.EnumLoadMdgFrom.Repository;
            }
            return Norvimex.ModelingLanguage.EnumLoadMdgFrom.AddIn;
         }
      }
      /// <summary>
      /// Validates a connection the user is about to create. A missing request or a missing end
      /// counts as not found in the metamodel, while a target of type ProxyConnector is accepted
      /// without any metamodel check.
      /// </summary>
      internal ValidationResult ValidateConnectionRequest(ConnectionRequest theConnectionRequest)
      {
         if (theConnectionRequest == null || theConnectionRequest.SourceElement == null || theConnectionRequest.TargetElement == null)
         {
            return ValidationResult.ErrorNotFoundInMetamodel;
         }
         if (theConnectionRequest.TargetElement.Type == "ProxyConnector")
         {
            return ValidationResult.OK;
         }
         var sourceCanonicalElement = new CanonicalElement(theConnectionRequest.SourceElement);
         var targetCanonicalElement = new CanonicalElement(theConnectionRequest.TargetElement);
         return ValidateConnection(theConnectionRequest, sourceCanonicalElement, targetCanonicalElement, false);
      }
      /// <summary>
      /// Validates a connector that already exists, so the uniqueness check in ValidateConnection
      /// allows for the connector itself being counted.
      /// </summary>
      internal ValidationResult ValidateConnector(Connector connector)
      {
         ConnectorConnection cConnectorRequest = new ConnectorConnection(connector);
         var sourceCanonicalElement = new CanonicalElement(cConnectorRequest.SourceElement);
         var targetCanonicalElement = new CanonicalElement(cConnectorRequest.TargetElement);
         return ValidateConnection(cConnectorRequest, sourceCanonicalElement, targetCanonicalElement, true);
      }
      /// <summary>
      /// Returns OK when no metamodel is loaded or connector validation is turned off. Otherwise it
      /// checks language-stereotyped connectors against AllowedConnections and applies uniqueness
      /// rules. Any other connector is allowed only between elements that are not both inside the
      /// language.
      /// </summary>
      private ValidationResult ValidateConnection(
         Norvimex.ModelingLanguage.AbstractConnection theAbstractConnection,
         CanonicalElement theSourceCanonicalElement,
         CanonicalElement theTargetCanonicalElement, bool bValidatingExistingConnection)
      {
         if (languageMetamodel == null)
         {
            return ValidationResult.OK;
         }
         if (!(RepositoryAccess.RepositoryService.ConnectorValidationEnabled))
         {
            return ValidationResult.OK;
         }

         ValidationResult result = ValidationResult.OK;
         if (StereotypeNames.IsLanguageStereotype(theAbstractConnection.StereotypeString))
         {
            try
            {
               // The lookup key is the connection's short comma-delimited string, so a source,
               // target and stereotype combination must appear exactly in AllowedConnections.
               if (!languageMetamodel.AllowedConnections.ContainsKey(theAbstractConnection.AsShortCommaDelimitedString()))
               {
                  result = ValidationResult.ErrorNotFoundInMetamodel;
               }
               if (result == ValidationResult.OK && RepositoryAccess.RepositoryService.GetRepository() != null)
               {
                  if (UniqueConnectorRules.Stereotypes.ContainsKey(theAbstractConnection.StereotypeString))
                  {
                     List<int> list = EaProcesses.ConnectorQueries.FindConnectorIds(theAbstractConnection.SourceElement, theAbstractConnection.TargetElement, theAbstractConnection.StereotypeString);
                     // An existing connector finds itself, so one match is fine and two or more is
                     // a duplicate. For a new request, even one match is a duplicate: for example,
                     // a count of 1 passes when validating an existing connector but fails for a
                     // new request.
                     if (bValidatingExistingConnection && list.Count > 1)
                     {
                        result = ValidationResult.ErrorConnectorMustBeUnique;
                     }
                     else if (!bValidatingExistingConnection && list.Count > 0)
                     {
                        result = ValidationResult.ErrorConnectorMustBeUnique;
                     }
                  }
               }
            }
            catch (KeyNotFoundException)
            {
               result = ValidationResult.ErrorNotFoundInMetamodel;
            }
            if (result != ValidationResult.OK)
            {
               // Any failure is overridden when either end is a Package, so connectors to or from
               // packages are never rejected in this branch.
               if (theSourceCanonicalElement.TypeString == "Package" || theTargetCanonicalElement.TypeString == "Package")
               {
                  result = ValidationResult.OK;
               }
            }
         }
         else
         {
            // True when at least one end's element type is absent from the metamodel's element
            // types.
            bool isTraceAllowedInMetamodel = (!languageMetamodel.ElementTypes.Contains(theSourceCanonicalElement) || !languageMetamodel.ElementTypes.Contains(theTargetCanonicalElement));
            bool isTraceAllowedInNorvimexMetamodel = (StereotypeNames.IsLanguageStereotype(theSourceCanonicalElement.StereotypeString) && StereotypeNames.IsLanguageStereotype(theTargetCanonicalElement.StereotypeString));
            // A non-language connector passes only if at least one end lies outside the metamodel
            // and the two ends do not both carry language stereotypes. For example, when both ends
            // are metamodel element types, the first test is false and the result is an error.
            if (isTraceAllowedInMetamodel && !isTraceAllowedInNorvimexMetamodel)
            {
               result = ValidationResult.OK;
            }
            else
            {
               result = ValidationResult.ErrorNotFoundInMetamodel;
            }
         }
         return result;         
      }

      private bool prototypesLoaded = false;
      /// <summary>
      /// Loads prototypes on first use, finds the prototype registered for the element's
      /// stereotype, and applies it. Returns true only when such a prototype was found and applied.
      /// </summary>
      internal bool ApplyPrototype(EA.Element element)
      {
         if (element != null && LoadElementPrototypes())
         {
            var cControlledElementPrototype = ElementPrototypes.Find(element.Stereotype, typeof(PrototypeRegistry.PrototypeStereotypeAttribute));
            if (cControlledElementPrototype != null)
            {
               cControlledElementPrototype.ApplyTo(element);
               return true;
            }
         }
         return false;
      }
      /// <summary>
      /// Opens the given repository through the shared reader, writes the metamodel definition to
      /// the output file, and closes the reader in finally. The reader is closed even when Open
      /// fails or an exception is shown as a warning.
      /// </summary>
      internal static bool ExportMetamodelDefinition(String SourceRepoPathName, String sXmlOrCsvOutputFile, String sXMLorCSV)
      {
         EaProcesses.RepositoryReader repositoryReaderRequest = EaProcesses.RepositoryReader.Instance;
         bool success = false;
         try
         {
            if (!repositoryReaderRequest.Open(SourceRepoPathName))
            {
               return false;
            }
            // Forces a reload so the definition comes from the repository that was just opened,
            // not from a previously cached metamodel.
            var linkedDocumentText = MetamodelManager.GetInstance().GetMetamodelDefinition(sXMLorCSV, true);
            if (linkedDocumentText != null)
            {
               System.IO.File.WriteAllText(sXmlOrCsvOutputFile, linkedDocumentText);
               success = true;
            }
         }
         catch (Exception e)
         {
            UserMessaging.UserMessages.ShowWarning(e.Message);
         }
         finally
         {
            if (repositoryReaderRequest != null)
            {
               repositoryReaderRequest.Close();
            }
         }
         return success;
      }
      /// <summary>
      /// Ensures a metamodel is loaded from the repository and then asks the allowed-connections
      /// writer for text. Null results when loading fails or no writer exists.
      /// </summary>
      internal String GetMetamodelDefinition(String sXMLorCSV, bool bReload = false)
      {
         if (!LoadFromRepository(bReload))
         {
            return null;
         }

         String result = null;
         EaProcesses.MetamodelWriter ordinalConstantsElement = Metamodel.AllowedConnections.GetDefinitionWriter();
         if (ordinalConstantsElement != null)
         {
            // The format match ignores case, and every other value, null included, produces CSV.
            // For example, "xml" gives XML, while "csv" or null gives CSV.
            if (String.Equals(sXMLorCSV, "XML", StringComparison.CurrentCultureIgnoreCase))
            {
               result = ordinalConstantsElement.ToXml();
            }
            else
            {
               result = ordinalConstantsElement.ToCsv();
            }
         }
         return result;
      }
      /// <summary>
      /// Gives a placeholder name to nameless elements matching the stereotype filter, excluding
      /// decisions. Both statements use the same filter text, expanded by ExpandWildcards before
      /// use.
      /// </summary>
      internal void FixUnnamedElements(Repository repo)
      {
         try
         {
            string DynamicQuery = "select * from t_object where stereotype like 'LABN_#WC#' and NAME is null and Object_Type <> 'Decision'";
            DynamicQuery = EaProcesses.SqlQueryRunner.ExpandWildcards(DynamicQuery);
            EA.Collection elementsRaw = repo.GetElementSet(DynamicQuery, 2);
            // The update runs and the model view is refreshed only when the select found at least
            // one matching element.
            if (elementsRaw != null && elementsRaw.Count > 0)
            {
               string DynamicUpdateStatement = "Update t_object set Name ='?' where stereotype like 'LABN_#WC#' and NAME is null and Object_Type <> 'Decision'";
               DynamicUpdateStatement = EaProcesses.SqlQueryRunner.ExpandWildcards(DynamicUpdateStatement);
               repo.Execute(DynamicUpdateStatement);
               repo.RefreshModelView(0);
            }
         }
         catch (Exception e)
         {
            // Ignore - this should not fail    
         }
      }
      /// <summary>
      /// Deletes every repository stereotype whose name starts with the language prefix and returns
      /// how many were deleted. Returns 0 without doing anything if this already ran or no
      /// metamodel is loaded.
      /// </summary>
      internal int DeleteObsoleteStereotypes(Repository repo)
      {
         if (stereotypesCleaned || languageMetamodel == null)
         {
            return 0;
         }

         try
         {
            // Tracks each stereotype's position in the collection during enumeration, since
            // deletion is by index.
            short currentIndex = 0;
            ISet<short> stereotypesToDelete = new HashSet<short>();
            foreach (object stereotypeRaw in repo.Stereotypes)
            {
               if ((stereotypeRaw as EA.Stereotype).Name.StartsWith(StereotypeNames.LanguagePrefix))
               {
                  stereotypesToDelete.Add(currentIndex);
               }
               currentIndex++;
            }

            if (stereotypesToDelete.Count > 0)
            {
               // Indexes are deleted from highest to lowest so each removal does not shift the
               // positions still waiting. With indexes 1 and 3, deleting 3 first keeps 1 valid,
               // whereas deleting 1 first would move the other stereotype to index 2.
               List<short> orderedIndexes = new List<short>(stereotypesToDelete);
               orderedIndexes.Sort();
               orderedIndexes.Reverse();
               foreach (short index in orderedIndexes)
               {
                  repo.Stereotypes.Delete(index);
               }
            }

            stereotypesCleaned = true;
            return stereotypesToDelete.Count;
         }
         catch (Exception)
         {
            // On an exception the flag stays false, so a later call tries the cleanup again.
            return 0;
         }

      }

   }
}
