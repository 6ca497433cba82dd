/*
 * Holds the metamodel connection state as a lazily created singleton and drives upgrades of the
 * standard metamodel package. LoadConnections reads connection lines from the expanded language
 * metamodel and compares each line with the standard connection list. It fills CustomConnections
 * and the connector, element and object ID sets. The diagram methods read those sets to place
 * elements and to show only custom connectors. Custom connections round-trip through a tagged
 * value on the current elements package. An import-ongoing tag on that package makes
 * SaveCustomConnections skip writing during an XMI upgrade until ValidateCustomConnections clears
 * the tag.
 */
using Norvimex;
using Norvimex.ModelingLanguage;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Norvimex.Utilities
{
    /// <summary>
    /// Registers itself with the singleton registry when constructed. Cleanup drops the static
    /// instance, so the next access to Instance builds a fresh manager.
    /// </summary>
    internal class MetamodelManager: Norvimex.Environment.ISingletonCleanup
    {
        // Elements
        internal bool HasImportErrors = false;
        
        // Connectors
        internal StandardConnectionList StandardConnections = null;
        /// <summary>
        /// One line per language-metamodel connector, with nine comma-separated fields indexed by
        /// the constants in MetamodelConnectionList.
        /// </summary>
        internal MetamodelConnectionList MetamodelConnections = null;

        /// <summary>
        /// Maps the first six fields of a line (stereotypes and native types, without IDs) to the
        /// full nine-field line. Dictionary.Add throws when two lines share the same six fields.
        /// </summary>
        internal Dictionary<string, string> ConnectionLookup = null;

        /// <summary>
        /// Holds full lines whose six-field key is missing from the standard list. It can also hold
        /// lines read back from the tagged value by LoadCustomConnections.
        /// </summary>
        internal List<string> CustomConnections = new List<string>();
        internal Dictionary<string, int> ConnectionIds = null;
        /// <summary>
        /// LoadConnections clears the connector, element and object sets once the metamodel has been read.
        /// </summary>
        internal HashSet<int> ConnectorIds = new HashSet<int>();
        internal HashSet<int> ElementIds = new HashSet<int>();
        internal HashSet<int> ReservedIds = new HashSet<int>();
        internal HashSet<int> ObjectIds = new HashSet<int>();
        /// <summary>
        /// True when the language metamodel produced at least one connection line.
        /// </summary>
        internal bool HasMetamodelConnections;

        /// <summary>
        /// The standard metamodel upgrade updates the active metamodel by itself (so a restart
        /// activates it) only when the active elements belong to the customized standard
        /// metamodel.
        /// </summary>
        internal static class FileUpgradeRunType
        {
            internal const MetamodelSource AUTOMATIC = MetamodelSource.CustomizedStandard;
        }

        internal MetamodelManager() { Configuration.SingletonRegistry.Register(GetType().Name, this); }
        public void Cleanup() { oInstance = null; }

        /// <summary>
        /// The XMI text that UpgradeStandardMetamodel imports.
        /// </summary>
        internal string StandardMetamodelXmi { get {return Norvimex.Properties.Resources.StandartdMetamodelPackage;} }

        static protected string[] LINE_SEPARATORS = { "\r\n" };

        // --------------------------------------------------------------------
        // --- BEGIN: Singleton Retrieval

        private static MetamodelManager oInstance = null;

        /// <summary>
        /// Created on first access. ResetInstance replaces the instance unconditionally, discarding
        /// all collected state.
        /// </summary>
        internal static MetamodelManager Instance { get { return oInstance ?? (oInstance = new MetamodelManager()); }}
        internal static MetamodelManager ResetInstance() { return oInstance = new MetamodelManager();}

        // --------------------------------------------------------------------

        internal bool LoadConnections()
        {
            bool bCorePackageWasValidated;
            bool bPublicPackageWasDuplicated;
            // Returns false as soon as package validation fails. If the core package was validated
            // or the public package was duplicated, the locator refreshes its packages before the
            // metamodel is read.
            if(!PackageLocator.StartupService.ValidatePackages(out bCorePackageWasValidated, out bPublicPackageWasDuplicated)) return false;
            if (bCorePackageWasValidated || bPublicPackageWasDuplicated) 
                PackageLocator.StartupService.RefreshPackages();

            var languageMetamodel = IAddinServices.LoadLanguageMetamodel(ExpansionState.Expanded);

            // On a null list the field is left null and false is returned, while the lookup, the
            // custom list and the ID sets keep their previous contents.
            this.MetamodelConnections = this.BuildMetamodelConnections(languageMetamodel); if (this.MetamodelConnections == null) return false;
            this.HasMetamodelConnections = this.MetamodelConnections.GetLines().Count > 0;

            // The standard list, the lookup and the custom list are rebuilt on every load, so a
            // repeated call starts from empty collections rather than adding duplicates.
            this.StandardConnections = new StandardConnectionList(Norvimex.Properties.Resources.StandardMetamodelConnections);
            this.ConnectionLookup = new Dictionary<string, string>();
            CustomConnections = new List<string>();
            ConnectorIds.Clear();
            ElementIds.Clear();
            ObjectIds.Clear();

            this.HasImportErrors = false;

            // The loop variable is one full nine-field line from the metamodel connections.
            foreach (string sConnectorcSrcStereotypecDestStereotype in this.MetamodelConnections.GetLines())
            {
                // ConnectorStereotype,ConnectorType,SourceStereotype,SourceType,DestStereotype,DestType,ConnectorID,SourceElementID,DestElementID
                string[] clsArr = sConnectorcSrcStereotypecDestStereotype.Split(new[] {','});
                // Builds the key from fields 0 to 5 only. For example,
                // "A,Assoc,S,Class,D,Class,10,20,30" gives "A,Assoc,S,Class,D,Class". A line with
                // fewer than six fields throws IndexOutOfRangeException here, outside the try
                // block.
                string sKeys = "";
                for(int i = 0; i < 6; i++)
                {
                    if (i > 0) sKeys += ",";
                    sKeys += clsArr[i];
                }

                ConnectionLookup.Add(sKeys, sConnectorcSrcStereotypecDestStereotype);
                // Only lines missing from the standard list count as custom. Standard connections
                // end up in the lookup alone and add no IDs.
                if (!this.StandardConnections.ContainsLine(sKeys))
                {
                    this.CustomConnections.Add(sConnectorcSrcStereotypecDestStereotype);

                    // Special treatment of abstract elements
                    string[] arrTokensElementType = clsArr;
                    try
                    {
                        int iConnectorID;
                        int iSrcElementID;
                        int iDestElementID;

                        // The lookup takes type before stereotype for the connector, the source
                        // and the destination, so fields 0 to 5 are passed in the order
                        // 1,0,3,2,5,4.
                        if (!ConnectorCatalog.CanonicalConnectorDictionary.FindConnectorIds(
                            PackageLocator.StartupService.MetamodelElementsPackage.PackageID, arrTokensElementType[1], arrTokensElementType[0],
                            arrTokensElementType[3], arrTokensElementType[2], arrTokensElementType[5], arrTokensElementType[4],
                            out iConnectorID, out iSrcElementID, out iDestElementID))
                        {
                            // An unresolved connection sets the error flag and is skipped. Its IDs
                            // are not collected, but the line stays in CustomConnections.
                            // CreateMetamodelDiagram then shows a list note instead of placing
                            // elements.
                            HasImportErrors = true;
                            continue;
                        }
                        
                        // Source and destination IDs go into both ElementIds and ObjectIds. The
                        // hash sets drop repeats, so an element shared by several custom
                        // connections is stored once.
                        ConnectorIds.Add(iConnectorID);
                        ElementIds.Add(iSrcElementID);
                        ElementIds.Add(iDestElementID);
                        ObjectIds.Add(iSrcElementID);
                        ObjectIds.Add(iDestElementID);
                    }
                    catch (Exception oErr)
                    {
                        // Any exception from the lookup shows its message and stops the whole load
                        // with false, leaving the collections partly filled.
                        global::Utilities.MessageHelper.ShowError(oErr.Message, false);
                        return false;
                    }
                }

            } // foreach

            // Returns true even when HasImportErrors was set; callers that care check the flag
            // separately.
            return true;
        }
        
        // ----------------------------------------------------------------------
        private MetamodelConnectionList BuildMetamodelConnections(ConnectorCatalog.MetamodelManager2 languageMetamodel)
        {
            // Returns null when the metamodel or its connector dictionary is null. An empty
            // dictionary instead yields an empty list, and HasMetamodelConnections becomes false.
            if (languageMetamodel == null) return null;

            var dctElementStereotypecConnectorsInfo = languageMetamodel.Connectors;
            if (dctElementStereotypecConnectorsInfo == null) return null;

            List<string> metaModelConnectionsListing = new List<string>();
            foreach(KeyValuePair<string, ConnectorCatalog.ConnectorLink> record in dctElementStereotypecConnectorsInfo)
            {
                ConnectorCatalog.ConnectorLink itemInfo = record.Value;
                // Each ConnectorLink becomes one comma-separated line, in the dictionary's
                // enumeration order.
                metaModelConnectionsListing.Add(itemInfo.ToExportString());
            } // foreach

            return new MetamodelConnectionList(metaModelConnectionsListing);
        }
        // ----------------------------------------------------------------------
        private MetamodelConnectionList QueryMetamodelConnections()
        {
            string sMetaModelItemClauses =
            "select c.Stereotype + ',' + c.Connector_Type " +
            "+ ',' + osrc.stereotype + ',' + osrc.object_type + ',' + odest.stereotype + ',' + odest.object_type + ',' + LTRIM(c.Connector_ID) + ',' + LTRIM(osrc.Object_ID) + ',' + LTRIM(odest.Object_ID) " +
            "AS MetamodelConnections from t_connector c, t_object osrc, t_object odest " +
            "where osrc.object_id = c.start_object_id and odest.object_id = c.end_object_id " +
            "and NOT c.stereotype is null and NOT osrc.stereotype is null and NOT odest.stereotype is null " +
            "and osrc.Package_ID = (SELECT MIN(PDATA1) from t_object where Object_Type= 'Package' and Stereotype = 'LNCONT_MetamodelElements') " +
            "order by c.Stereotype, osrc.stereotype, odest.stereotype";

            string sMetaModelItemListing = App.DiagramMaintenance.NoteQueryParser.GetColumnListing(sMetaModelItemClauses, "MetamodelConnections");

            return new MetamodelConnectionList(sMetaModelItemListing);
        }

        /// <summary>
        /// Reads the settings on each access, so the mode follows later changes to the IsCustomized
        /// setting.
        /// </summary>
        internal MetamodelKind CurrentMode { get { return IAddinServices.GetSettings().IsCustomized ? MetamodelKind.Customized : MetamodelKind.Standard; } }

        internal MetamodelSource PackageCustomization
        {
            get
            {
                // Without an active elements package the source is undefined. Otherwise the
                // LNCONT_StandardMetamodel stereotype tells the customized standard metamodel
                // apart from a user-defined one.
                if (ActiveElementsPackage == null) return MetamodelSource.UndefinedMetamodelELementsPackage;
                return App.DiagramMaintenance.PackageLocator.HasStereotype(ActiveElementsPackage, "LNCONT_StandardMetamodel") ? MetamodelSource.CustomizedStandard : MetamodelSource.UserDefined;
            }
        }

        internal EA.Package StandardPackage { get { return PackageLocator.StartupService.StandardMetamodelPackage; } }
        internal EA.Package MetamodelElementsPackage { get { return PackageLocator.StartupService.MetamodelElementsPackage; } }
        internal EA.Package UserMetamodelPackage { get { return PackageLocator.StartupService.UserMetamodelPackage; } }
        internal EA.Package ActiveElementsPackage { get { return PackageLocator.StartupService.ActiveElementsPackage; } }

        internal string PackageBuild
        {
            get
            {
                // The upgrade hook runs on each read of this property, before the Build tag is
                // looked up.
                PackageLocator.StartupService.RunUpgradeHook();
                string sCurrentMMBuild = "";
                var currentPackage = MetamodelElementsPackage;
                if (currentPackage != null)
                {
                    // A missing tag returns null, which leaves the empty string.
                    string sValue = App.DiagramMaintenance.ElementPropertyWriter.GetPackageTag(currentPackage, "Build");
                    if (sValue != null)
                        sCurrentMMBuild = sValue;
                }

                return sCurrentMMBuild;
            }
        }

        internal int PackageBuildNumber
        {
            get
            {
                try
                {
                    // An empty or non-numeric Build tag makes int.Parse throw; the exception is
                    // caught and 0 is returned.
                    return int.Parse(PackageBuild);
                }
                catch (Exception) {}
                return 0; // Very low version number to force an update.
            }
        }

        internal string StandardVersionText { get { return NorvimexFeatures.ProductInfo.Current.Version.Build; } }
        
        internal int StandardVersion
        {
            get
            {
                try
                {
                    return int.Parse(StandardVersionText);
                }
                catch (Exception) { }
                return 0; // Very low version number to force an update: should never happen.
            }
        }

        internal bool IsUpgradeAvailable()
        {
            int iStandardVersion = StandardVersion;
            int iPackageBuild = PackageBuildNumber;

            // For example, a standard version of 120 and a package build of 118 report an upgrade,
            // while equal numbers or a newer package do not. A missing or unparsable build counts
            // as 0, so any positive standard version reports an upgrade.
            if (iStandardVersion > iPackageBuild) return true;

            return false;
        }

        internal bool HasCustomConnections { get { return this.CustomConnections.Count() > 0; } }

        internal void SetCustomizationMode(MetamodelSource customizationModeType)
        {
            PackageLocator.StartupService.ActiveMetamodelPackage = null;  // force recalculation of package associated with current metamodel since it changed.
            PackageLocator.StartupService.ActiveElementsPackage  = null;  // force recalculation of package associated with current metamodel since it changed.
            // CustomizedStandard points the custom elements package at the metamodel elements
            // package, and UserDefined points it at the user metamodel package. Any other value,
            // including UndefinedMetamodelELementsPackage, activates the standard metamodel.
            switch (customizationModeType)
            {
                case MetamodelSource.CustomizedStandard:
                {
                    QuickLinksExport.CommandRouter.Instance.Execute(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, PackageLocator.StartupService.MetamodelElementsPackage);
                    break;
                }
                
                case MetamodelSource.UserDefined:
                {
                    QuickLinksExport.CommandRouter.Instance.Execute(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, PackageLocator.StartupService.UserMetamodelPackage);
                    break;
                }
                
                default:
                {
                    QuickLinksExport.CommandRouter.Instance.Execute(NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateStandard, null);
                    break;
                }
            }
        }

        // ---------------------------------------------------------------------------------------------
        internal bool CreateBaseline2()
        {
            // Without a standard package no baseline is attempted and false is returned.
            if (StandardPackage == null) return false;
            
            try
            {
                // The baseline is named after the current timestamp, and its note mentions the
                // running product version.
                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetProjectInterface().CreateBaseline(StandardPackage.PackageGUID, Hierarchy.DateFormatter.FormatTimestamp(DateTime.Now), "Baseline created before updating standard metamodel to version " + NorvimexFeatures.ProductInfo.Current.Version?.ToString());
            }
            catch (Exception oErr)
            {
                global::Utilities.MessageHelper.ShowError("Could not create new baseline for standard metamodel package '" + StandardPackage.Name + "'\r\n<r\n" + oErr.Message, false);
                return false;
            }

            return true;
        }

        internal bool UpgradeStandardMetamodel()
        {
            try
            {
                if (StandardPackage == null)
                {
                    global::Utilities.MessageHelper.ShowError("Could not find any standard metamodel package to upgrade", false);
                    return false;
                }

                // Compares the standard package's GUID with a fixed GUID to decide whether the XMI
                // is imported into that package itself or into its parent.
                bool bTargetIsStdMetaModelPackage = (StandardPackage.PackageGUID == "{1BE32EC6-33B3-4305-A155-79FAE376F4B5}");
                string sPackageGuidOfElementToUpdate = "";
                if (bTargetIsStdMetaModelPackage)
                {
                    sPackageGuidOfElementToUpdate = StandardPackage.PackageGUID;
                }
                else
                {
                    // Update must be applied as if we were updating the standard metamodel package itself.
                    var parentMetamodelPackage1 = StandardPackage;
                    EA.Package parentMetaModelPackage;
                    parentMetaModelPackage = App.DiagramMaintenance.PackageLocator.GetParentPackage(parentMetamodelPackage1);
                    // With no parent package the method returns false before the import flag is
                    // set.
                    if (parentMetaModelPackage == null) return false;
                    sPackageGuidOfElementToUpdate = parentMetaModelPackage.PackageGUID; // Metamodels package.
                }
                
                // The flag is written before the import so that SaveCustomConnections skips
                // writing while it runs; ValidateCustomConnections later resets it to false.
                SetImportOngoing(true);
                
                // Imports the StandartdMetamodelPackage resource XMI under the package chosen
                // above.
                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetProjectInterface().ImportPackageXMI(sPackageGuidOfElementToUpdate, StandardMetamodelXmi, 1, 0);
                
                if (!bTargetIsStdMetaModelPackage)
                {
                    // When the import went into the parent package, naming conventions are applied
                    // again to the standard package and the elements package.
                    App.DiagramMaintenance.PackageLocator.ApplyNamingConvention(StandardPackage, "", true);
                    App.DiagramMaintenance.PackageLocator.ApplyNamingConvention(MetamodelElementsPackage, "", true);
                }
                
                // This loads the new metamodel.
                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetProjectInterface().ReloadProject();
                // After the project reload, the package locator reloads and the command router
                // refreshes, so package references cached before the import are resolved again.
                PackageLocator.GetInstance().Reload(true, true);
                QuickLinksExport.CommandRouter.RefreshAll();
            }
            catch (Exception oErr)
            {
                global::Utilities.MessageHelper.ShowError("Could not import new version of standard metamodel package '" + StandardPackage.Name + "'\r\n<r\n" + oErr.Message, false);
                return false;
            }

            return true;
        }

        internal bool SaveCustomConnections()
        {
            // While an import is ongoing nothing is written and true is returned, so the list
            // stored before the upgrade survives until it is validated.
            if (IsImportOngoing()) return true;

            // Save the custom connector information in a Tagged Value.
            EA.Package CurMMELePackage = PackageLocator.StartupService.CurrentElementsPackage;
            if (CurMMELePackage == null) return false;

            // Writes the list into the StdMM_AddedCustomConnections tagged value, which
            // LoadCustomConnections reads back.
            if(!App.DiagramMaintenance.ElementPropertyWriter.WriteStringList(this.CustomConnections, CurMMELePackage, "StdMM_AddedCustomConnections", true)) return false;

            return true;
        }

        internal bool LoadCustomConnections()
        {
            EA.Package CurMMELePackage = PackageLocator.StartupService.CurrentElementsPackage;
            if (CurMMELePackage == null) return false;

            // Replaces the in-memory list with the stored one, discarding whatever LoadConnections
            // computed.
            this.CustomConnections = App.DiagramMaintenance.ElementPropertyWriter.ReadStringList(CurMMELePackage, "StdMM_AddedCustomConnections");

            return true;
        }

        internal bool SetImportOngoing(bool bOngoing)
        {
            // Calls EnsureActive before reading the current elements package; IsImportOngoing does
            // the same, so both touch the same package.
            PackageLocator.StartupService.EnsureActive();

            EA.Package CurMMELePackage = PackageLocator.StartupService.CurrentElementsPackage;
            if (CurMMELePackage == null) return false;

            string sOngoing = bOngoing ? "true" : "false";
            // A null result means the tag was not written, and the package is updated only on
            // success.
            if (App.DiagramMaintenance.ElementPropertyWriter.SetTaggedValue(CurMMELePackage.Element, "StdMetamodelImportOngoing", sOngoing, App.DiagramMaintenance.ElementPropertyWriter.PropertyTargetKind.Undefined) != null)
            {
                CurMMELePackage.Update();
                return true;
            }

            return false;
        }

        internal bool IsImportOngoing()
        {
            PackageLocator.StartupService.EnsureActive();

            EA.Package StandardMetamodelPackage;
            // Reads the flag from the same elements package written by SetImportOngoing.
            StandardMetamodelPackage = PackageLocator.StartupService.CurrentElementsPackage;
            if (StandardMetamodelPackage == null) return false;

            EA.Element pkgMMItems = StandardMetamodelPackage.Element;
            // Only the exact string "true" counts as ongoing; any other value reads as not
            // ongoing.
            return (App.DiagramMaintenance.ElementPropertyWriter.GetElementTag(pkgMMItems, "StdMetamodelImportOngoing", false) == "true");
        }

        internal bool ValidateCustomConnections()
        {
            foreach (string sCustomConnection in this.CustomConnections)
            {
                string[] arrSubTokens = sCustomConnection.Split(new[] { ',' });
                // Lines with fewer than six fields are skipped rather than checked.
                if (arrSubTokens.Length > 5)
                {
                    bool bRestored = ConnectorCatalog.MetamodelManager2.IsConnectorAllowed(arrSubTokens[0],
                                    arrSubTokens[1],
                                    arrSubTokens[2],
                                    arrSubTokens[3],
                                    arrSubTokens[4],
                                    arrSubTokens[5]);
                    // The first connection that is not allowed returns false at once, which leaves
                    // the import flag set.
                    if (!bRestored) return false;
                }
            }

            // The flag is cleared only after every stored connection has passed the check, or when
            // the list is empty.
            SetImportOngoing(false);
            return true;
        }

        internal EA.Diagram CreateConnectionsDiagram(string sContextForDiagramName = "", bool bLoadElementsAndConnectors = true)
        {
            // When loading is requested and fails, no diagram is created and null is returned.
            if (bLoadElementsAndConnectors && !MetamodelManager.Instance.LoadConnections()) return null;

            // The timestamp and the context are joined before the fixed title. For example, a
            // timestamp T and a context " (upgrade)" give "T (upgrade) Your added custom
            // connections to the standard metamodel".
            string sDiagramName = string.Format("{0} Your added custom connections to the standard metamodel", (Hierarchy.DateFormatter.FormatTimestamp(DateTime.Now) + sContextForDiagramName));
            // Fetches the standard package again by its ID from the repository, to serve as the
            // diagram's parent.
            var parentPackage = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetPackageByID(this.StandardPackage.PackageID);
            return this.CreateMetamodelDiagram(sDiagramName, parentPackage, bLoadElementsAndConnectors);
        }

        internal EA.Diagram CreateCustomizedDocDiagram(bool bLoadElementsAndConnectors = true)
        {
            if (bLoadElementsAndConnectors && !MetamodelManager.Instance.LoadConnections()) return null;

            string sDiagramName = "ELP My Personal Doc of the Customized Standard Metamodel";
            var parentPackage = PackageLocator.StartupService.DocumentationPackage;
            if (parentPackage == null) return null;

            return this.CreateMetamodelDiagram(sDiagramName, parentPackage, bLoadElementsAndConnectors);
        }

        internal EA.Diagram CreateMetamodelDiagram(string sDiagramName, EA.Package parentPackage, bool bLoadElementsAndConnectors = true)
        {
            EA.Diagram newDiagram = null;
            string sAnchorForDiagramPlacement = "Norvimex - Configuration::Element Prototypes";
            newDiagram = App.DiagramMaintenance.DiagramElementLoader.CreateDiagram(sDiagramName, parentPackage, sAnchorForDiagramPlacement, true);
            if (newDiagram == null) return null;
            try
            {
                // Deletes earlier generated notes in the diagram's package, so a rerun does not
                // pile up old notes.
                App.DiagramMaintenance.ElementQueries.DeleteElements("GENERATED_METAMODEL_NOTE", "Note", newDiagram.PackageID);

                // Generating a diagram when custom connections involve abstract elements is meaningless.
                // We rather show a list of custom connections.
                WriteCustomConnectionsToNotes(newDiagram, bCommit: false);

                // The diagram's Notes, filled in just above without a commit, are copied into a
                // note element when any connection could not be resolved.
                if (HasImportErrors)
                {
                    App.DiagramMaintenance.DiagramElementLoader.AddNote(newDiagram, "List of custom connections (Generated Note Element)", "Custom connections involve abstract elements. Therefore, a diagram of custom connections cannot be generated.\r\nShowing a list of custom connections instead...\r\n\r\n" + newDiagram.Notes, "GENERATED_METAMODEL_NOTE", null, 0);
                }
                else
                {
                    // Each collected element is added with an empty rectangle, and the layout call
                    // below positions them.
                    foreach (int iElt in ElementIds)
                    {
                        string sRectangleDefinition = App.DiagramMaintenance.DiagramRects.Format(0, 0, 0, 0);
                        EA.DiagramObject oNewElt = (EA.DiagramObject)newDiagram.DiagramObjects.AddNew(sRectangleDefinition, "");
                        oNewElt.ElementID = iElt;
                        oNewElt.Update();
                    }
                    newDiagram.Update(); // commit elements before updating links

                    // Links between the placed elements can include standard connectors; only
                    // links whose connector ID is in ConnectorIds stay visible.
                    foreach (EA.DiagramLink dLink in newDiagram.DiagramLinks)
                    {
                        dLink.IsHidden = !ConnectorIds.Contains(dLink.ConnectorID);
                        dLink.Update();
                    }
                }

                newDiagram.Update();

                // Pretty print
                App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetProjectInterface().LayoutDiagramEx(
                    newDiagram.DiagramGUID, (int)EA.ConstLayoutStyles.lsCrossReduceAggressive,
                    4,
                    20, 20, 
                    true
                    );
                
                // The diagram is fetched again after the layout and after each note, so later
                // steps work on the stored state rather than a stale object.
                newDiagram = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetDiagramByID(newDiagram.DiagramID);

                // Add documentation to customization diagram after pretty print.
                App.DiagramMaintenance.DiagramElementLoader.AddNote(
                    newDiagram, "About the Customization Diagram (Generated Note Element)",
                    "The present diagram shows the connectors that were added to the standard metamodel along with the customizable lists of unique connector types and quick linker verbs.\r\nThese lists are stored in tagged values of the package that contains the metamodel elements and connectors.",
                    "GENERATED_METAMODEL_NOTE", null, 3);
                newDiagram.Update();
                newDiagram = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetDiagramByID(newDiagram.DiagramID);

                // PUBLISH UNIQUE CONNECTORS BETWEEN ELEMENTS...
                string sUniqueConnectors = ConnectorCatalog.UniqueConnectorTypeSet.Instance.UniqueConnectorsCsv;
                if (!string.IsNullOrEmpty(sUniqueConnectors))
                {
                    App.DiagramMaintenance.DiagramElementLoader.AddNote(
                        newDiagram, "Unique Connectors (Generated Note Element)",
                        "LIST OF CONNECTOR TYPES THAT MUST BE UNIQUE BETWEEN TWO SAME ELEMENTS\r\n\r\n" + sUniqueConnectors,
                        "GENERATED_METAMODEL_NOTE", null, 2);
                    newDiagram.Update();
                    // Reload after note object creation.
                    newDiagram = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetDiagramByID(newDiagram.DiagramID);
                }
                
                // PUBLISH QUICK LINKER VERBS...
                EA.Package pkgMetamodelQueryRoot = PackageLocator.StartupService.GetMetamodelQueryRoot();
                // Loads connector types from the metamodel query root before their verbs text is
                // read.
                ConnectorTypeCollection.Instance.Load(pkgMetamodelQueryRoot, false);
                string sConnTypesAsStrings = ConnectorTypeCollection.Instance.VerbsText;
                if (!string.IsNullOrEmpty(sConnTypesAsStrings))
                {
                    App.DiagramMaintenance.DiagramElementLoader.AddNote(
                        newDiagram, "Verbs Used In Quick Linkers (Generated Note Element)",
                        "VERBS USED IN QUICK LINKERS\r\n\r\n" + sConnTypesAsStrings,
                        "GENERATED_METAMODEL_NOTE", null, 1);
                }
                newDiagram.Update();

                App.DiagramMaintenance.DiagramElementLoader.OpenDiagram(newDiagram);
            }
            catch (Exception oErr)
            {
                // On any failure, the error names the diagram and its package, and null is
                // returned. The diagram created above is not removed here.
                global::Utilities.MessageHelper.ShowError("Cannot add elements to diagram '" + sDiagramName + "'\r\nin package '" + parentPackage.Name + "'\r\n\r\n" + oErr.Message, false);
                newDiagram = null;
            }

            return newDiagram;
        }

        private bool WriteCustomConnectionsToNotes(EA.Diagram diagram, bool bCommit = true)
        {
            string notes = "";
            notes += "YOUR ADDITIONAL CUSTOM METAMODEL CONNECTIONS:\r\n";
            foreach (string sCustomConnection in this.CustomConnections)
            {
                // Empty or whitespace-only entries are skipped; every other entry becomes one line
                // through FormatConnection.
                if (string.IsNullOrEmpty(sCustomConnection.Trim())) continue;
                notes += this.FormatConnection(sCustomConnection) + "\r\n";
            }
            
            // With bCommit false the notes are only set on the object, and CreateMetamodelDiagram
            // commits them with its later Update calls.
            diagram.Notes = notes;
            if(bCommit) diagram.Update();
            
            return true;
        }

        private string FormatConnection(string sConnection)
        {
            string sNativeToMetamodelConnection = "";
            string[] arrSubTokens = sConnection.Split(new[] { ',' });
            // Four fields or fewer give an empty string, which still adds a blank line to the
            // notes.
            if (arrSubTokens.Length <= 4) return "";

            // Native types do not convey any specific information and are therefore not displayed in the document.
            sNativeToMetamodelConnection += arrSubTokens[2] + " => " + arrSubTokens[0] + " => " + arrSubTokens[4];
            
            // For example, "Flow,Association,Task,Activity,Goal,Class" gives "Task => Flow =>
            // Goal".
            return sNativeToMetamodelConnection;
        }
    }

    // -----------------------------------------------------------------------------------
    class StandardConnectionList : Hierarchy.StringListBase
    {
        /// <summary>
        /// Column indexes into the six-field standard lines. They match the first six columns of
        /// MetamodelConnectionList, which is why the six-field lookup key can be compared with this
        /// list.
        /// </summary>
        internal const int ConnectorStereotype = 0;
        internal const int ConnectorType = 1;
        internal const int SourceStereotype = 2;
        internal const int SourceObjectType = 3;
        internal const int TargetStereotype = 4;
        internal const int TargetObjectType = 5;

        internal StandardConnectionList()
        {
        }

        /// <summary>
        /// LoadConnections uses this constructor with the StandardMetamodelConnections resource
        /// text.
        /// </summary>
        internal StandardConnectionList(string sAllStringLines): base(sAllStringLines)
        {
        }

        internal StandardConnectionList(List<string> listOfStrings) : base(listOfStrings)
        {
        }

        internal StandardConnectionList(string[] arrayOfStrings) : base(arrayOfStrings)
        {
        }
    }

    class MetamodelConnectionList : Hierarchy.StringListBase
    {
        // 0 Connector
        // 1 Connector Type
        // 2 Source Stereotype
        // 3 Source Native Type
        // 4 Destination Stereotype
        // 5 Destination Native Type
        // 6 Connector ID
        // 7 Source Element ID
        // 8 Destination Element ID

        internal const int ConnectorStereotype = 0;
        internal const int ConnectorType = 1;
        internal const int SourceStereotype = 2;
        internal const int SourceObjectType = 3;
        internal const int TargetStereotype = 4;
        internal const int TargetObjectType = 5;
        /// <summary>
        /// The ID columns 6 to 8 are left out of the lookup key. They are filled from the
        /// repository, so they would not match the standard list.
        /// </summary>
        internal const int ConnectorId = 6;

        internal const int SourceObjectId = 7;
        internal const int TargetObjectId = 8;

        internal MetamodelConnectionList()
        {
        }
        internal MetamodelConnectionList(string sAllStringLines): base(sAllStringLines) { }
        internal MetamodelConnectionList(List<string> listOfStrings) : base(listOfStrings) { }
        internal MetamodelConnectionList(string[] arrayOfStrings) : base(arrayOfStrings) { }
    }
}
