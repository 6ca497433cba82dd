/*
 * Supplies the Norvimex submenu to EA and reacts to it in three steps. GetMenuItems returns the
 * submenu header and then its item list, UpdateMenuItemState decides for each item whether it is
 * enabled, and HandleMenuItemClick runs the command behind a clicked item. Items are identified
 * only by their caption, which FeatureMap turns back into a NorvimexCommand, so the captions added
 * in BuildMenuItems tie the three steps together. GetMenuItems stores the selected element or
 * package in two fields, and the enable logic reads those fields, while clicks re-read the
 * selection from EA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using gIMuPenu = Security;

namespace EaIntegration
{
    /// <summary>
    /// Builds the Norvimex menu in EA, sets the state of its items and handles clicks on them.
    /// </summary>
    internal class NorvimexMenu
    {
        #region Private Constants
        /// <summary>
        /// A lone hyphen as an item caption is drawn by EA as a separator line. BuildMenuItems adds
        /// it between groups whether or not the group above added any item, so two separators can
        /// follow each other when a whole group is filtered out.
        /// </summary>
        private const string gscMenuSeparator = "-";
        #endregion

        #region Concrete Methods
        /// <summary>
        /// Element captured by the last GetMenuItems call for the submenu, and read by
        /// ManualMenuIteminitialization to enable selection-dependent items. It stays null when the
        /// selection was a package, when nothing was selected, or when a diagram had zero or
        /// several objects selected.
        /// </summary>
        private EA.Element mstElement;
        /// <summary>
        /// Package captured together with mstElement. The enable logic consults it only when
        /// mstElement is null, and HandleMenuItemClick passes it on for
        /// Configure_Metamodel_SetCustomMetamodelElementsPackage instead of re-reading the
        /// selection.
        /// </summary>
        private EA.Package mstPackage;

        internal NorvimexMenu() { }

        /// <summary>
        /// Casts the shared LicenseManagerBase singleton to the EA-specific manager on every
        /// access. If Instance is of another type, the cast throws InvalidCastException, so every
        /// gate in this class depends on that singleton being an EaLicenseManager.
        /// </summary>
        internal NorvimexFeatures.EaLicenseManager Features
        {
            get
            {
                return (NorvimexFeatures.EaLicenseManager)NorvimexFeatures.LicenseManagerBase.Instance;
            }
        }

        /// <summary>
        /// Calls IAddinServices.GetInstance on each read rather than caching the result in a field.
        /// </summary>
        internal static Norvimex.Utilities.IAddinServices Licensing
        {
            get
            {
                return Norvimex.Utilities.IAddinServices.GetInstance();
            }
        }

        /// <summary>
        /// Resolves the single element the menu was opened on. From the tree or main menu it uses
        /// the tree selection and returns null if that selection is not an element, for example a
        /// package. From a diagram it needs exactly one selected diagram object, and any other
        /// location string yields null.
        /// </summary>
        internal static EA.Element GetSelectedElement(EA.Repository repo, string MenuLocation)
        {
            EA.Element myEA = null;

            object oAs;
            // Location strings are compared exactly and are case-sensitive, so a location spelled
            // differently falls through and returns null.
            if (MenuLocation == "TreeView" || MenuLocation == "MainMenu")
            {
                if (repo.GetTreeSelectedItem(out oAs) == EA.ObjectType.otElement)
                {
                    myEA = oAs as EA.Element;
                }
            }
            else if (MenuLocation == "Diagram")
            {
                EA.Diagram d = repo.GetCurrentDiagram();
                if (d != null)
                {
                    EA.Collection sdc = d.SelectedObjects;
                    // Only a single selection counts. With two shapes selected, Count is 2, the
                    // check fails and myEA stays null rather than one of them being picked.
                    if (sdc != null && sdc.Count == 1)
                    {
                        EA.DiagramObject diagramObject = sdc.GetAt(0);
                        if (diagramObject != null)
                        {
                            // SelectedObjects holds diagram objects, not model elements, so the
                            // object's ElementID is looked up in the repository to reach the
                            // element itself.
                            oAs = repo.GetElementByID(diagramObject.ElementID);
                            if (oAs != null)
                            {
                                myEA = oAs as EA.Element;
                            }
                        }
                    }
                }
            }
            return myEA;
        }

        /// <summary>
        /// Only tree and main-menu selections can give a package, and a diagram location always
        /// returns null. Because it reads the same tree selection as GetSelectedElement, at most
        /// one of the two methods returns non-null for the same menu location.
        /// </summary>
        internal static EA.Package GetSelectedPackage(EA.Repository repo, string MenuLocation)
        {
            EA.Package myEA = null;

            object oAs;
            if (MenuLocation == "TreeView" || MenuLocation == "MainMenu")
            {
                if (repo.GetTreeSelectedItem(out oAs) == EA.ObjectType.otPackage)
                {
                    myEA = oAs as EA.Package;
                }
            }
            return myEA;
        }

        /// <summary>
        /// Return the Norvimex menu items.
        /// &#64;return the array containing menu items
        /// </summary>
        internal string[] BuildMenuItems()
        {
            // Captions are collected in display order. Each gated item needs both the permission
            // check in gIMuPenu.PermissionChecker and the matching license capability in Features,
            // so a user with the permission but not the capability, or the reverse, does not see
            // it.
            List<string> mis = new List<string>();

            // The guidance item here and About at the end are added unconditionally, so the
            // returned array is never empty.
            mis.Add("Open Norvimex Contextual Guidance");
            
            // Add Legends is gated by the toolbox capability alone, with no permission check.
            if (Features.CanUseToolbox())
            {
                mis.Add("Add Legends To Current Diagram");
            }

            mis.Add(gscMenuSeparator);

            // The permission check runs first and the license capability is asked only when it
            // passes; the same nesting repeats for every gated item below.
            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ConnectElements))
            {
                if (Features.CanUseCodeGeneration())
                {
                    mis.Add("Connect Elements");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.RelocateElements))
            {
                if (Features.CanUseScripting())
                {
                    mis.Add("Relocate Elements");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.TransferElementPropertyValues))
            {
                if (Features.CanUseValidation())
                {
                    mis.Add("Transfer Element Property Values");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.MergeElements))
            {
                if (Features.CanUseVersioning())
                {
                    mis.Add("Merge Elements");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.Calculate_Values))
            {
                if (Features.CanUseAdvancedModeling()) 
                {
                    mis.Add("Calculate Values");
                }
            }

            mis.Add(gscMenuSeparator);

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.Gen_Tabular_Report))
            {
                if (Features.AllowsModelingAccess())
                {
                    mis.Add("Generate Tabular Report");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ImportTabularReport))
            {
                if (Features.CanUseProfiles())
                {
                    mis.Add("Import Tabular Report");
                }
            }
            
            mis.Add(gscMenuSeparator);

            // Both portfolio captions share this one gate, so they appear or disappear together,
            // although each maps to its own command when clicked.
            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.GenerateApplicationPortfolioDiagram))
            {
                if (Features.CanUseSearch())
                {
                    mis.Add("Generate Application Portfolio Diagram");
                    mis.Add("Delete ALL Generated Application Portfolio Diagrams");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ChartGeneration))
            {
                if (Features.CanUseSharedFeatures())
                {
                    mis.Add("Generate Charts");
                }
            }

            mis.Add(gscMenuSeparator);

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ImplicitData))
            {
                if (Features.CanEditCoreItem())
                {
                    mis.Add("Implicit Data");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ShowHideGeneratedConnectors))
            {
                if (Features.CanEditExtendedItem())
                {
                    mis.Add("Implicit Data - Show/Hide Generated Connectors");
                }
            }

            mis.Add(gscMenuSeparator);

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ValidateElements))
            {
                if (Features.CanUseReporting())
                {
                    mis.Add("Validate Element Connections");
                }
            }

            mis.Add(gscMenuSeparator);

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.InstantMetadataManager))
            {
                if (Features.CanUseImport())
                {
                    mis.Add("Instant Metadata Manager");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.InstantMetamodelManager))
            {
                if (Features.CanUseExport())
                {
                    mis.Add("Instant Metamodel Manager");
                }
            }

            if (gIMuPenu.PermissionChecker.HasFeatureAccess(NorvimexFeatures.NorvimexCommand.ChangeModelingItemType))
            {
                if (Features.CanUseSimulation())
                {
                    mis.Add("Change Type");
                }
            }

            mis.Add(gscMenuSeparator);

            // The extra Lite item is added only for that edition, just before About, so About
            // stays last in every case.
            if (Features.IsLiteEdition())
            {
                mis.Add("Norvimex features beyond the Lite edition");
            }
            mis.Add("About Norvimex");
            // These captions must match the names FeatureMap.GetFeature resolves, since state
            // updates and clicks identify an item by its caption alone.
            return mis.ToArray();
        }

        /// <summary>
        /// Returns the Norvimex menu header or its items, and remembers the current selection.
        /// </summary>
        /// <param name="repo">the current data repository</param>
        /// <param name="MenuLocation">the location of the menu in EA (TreeView, MainMenu or Diagram)</param>
        /// <param name="MenuName">the name of the menu in question</param>
        /// <returns>The object representing the menu structure.</returns>
        internal object GetMenuItems(EA.Repository repo, string MenuLocation, string MenuName)
        {
            // EA asks first with an empty menu name and then again with the returned header. The
            // leading hyphen in "-Norvimex" marks it as a submenu, which is what makes EA ask for
            // its items on the second call.
            switch (MenuName)
            {
                case "":
                    {
                        return "-Norvimex";
                    }

                case "-Norvimex":
                    {
                        // define the menu items as Norvimex manual defined items
                        string[] menuItems = BuildMenuItems();
                        // The selection is captured when the submenu is built, because the
                        // per-item state calls that follow read these fields instead of querying
                        // EA again.
                        this.mstElement = GetSelectedElement(repo, MenuLocation);
                        this.mstPackage = GetSelectedPackage(repo, MenuLocation);
                        return menuItems;
                    }

                default:
                    // Any other menu name gets an empty string, so nothing is added under unknown
                    // menus.
                    return "";
            }
        }

        /// <summary>
        /// Sets the enabled state of a menu item of the Norvimex menu.
        /// </summary>
        /// <param name="repo">the EA repository</param>
        /// <param name="MenuLocation">the menu location</param>
        /// <param name="MenuItem">the name of the parent menu</param>
        /// <param name="ItemName">the name of the menu item in question</param>
        /// <param name="IsEnabled">refered variable to receive the menu item enable state</param>
        /// <param name="IsChecked">refered variable to receive the menu item checked state</param>
        internal void UpdateMenuItemState(EA.Repository repo, string MenuLocation, string MenuItem, string ItemName, ref bool IsEnabled, ref bool IsChecked)
        {
            // Disabled is the default, so items of any menu other than the Norvimex submenu stay
            // off. IsChecked is never written on this path and keeps whatever value the caller
            // passed in.
            IsEnabled = false;

            string MenuItemIdentifier = MenuItem;

            switch (MenuItemIdentifier)
            {
                // Only the submenu header returned by GetMenuItems is matched; its items get their
                // state from ManualMenuIteminitialization.
                case "-Norvimex":
                    {
                        // Norvimex manual items enabled state initialisation
                        ManualMenuIteminitialization(repo, MenuLocation, ItemName, ref IsEnabled, ref IsChecked);
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets the enabled state of a Norvimex menu item from the feature it stands for and the current selection.
        /// </summary>
        /// <param name="repo">the current data repository</param>
        /// <param name="MenuLocation">the location of the menu in EA</param>
        /// <param name="ItemName">the name of the menu item in question</param>
        /// <param name="IsEnabled">refered storage to be therein the availability of the feature </param>
        /// <param name="IsChecked">refered storage to be therein the feature state</param>
        internal void ManualMenuIteminitialization(EA.Repository repo, string MenuLocation, string ItemName, ref bool IsEnabled, ref bool IsChecked)
        {
            // The caption is mapped back to a command, and that result alone decides the branch
            // below, so the item's text has to match FeatureMap exactly.
            NorvimexFeatures.NorvimexCommand fi = global::Features.FeatureMap.Instance.GetFeature(ItemName);

            switch (fi)
            {
                case NorvimexFeatures.NorvimexCommand.OpenGuidance:
                case NorvimexFeatures.NorvimexCommand.ConnectElements:
                case NorvimexFeatures.NorvimexCommand.RelocateElements:
                case NorvimexFeatures.NorvimexCommand.MergeElements:
                case NorvimexFeatures.NorvimexCommand.TransferElementPropertyValues:
                case NorvimexFeatures.NorvimexCommand.NaturalLanguageQuery:
                case NorvimexFeatures.NorvimexCommand.Gen_Tabular_Report:
                case NorvimexFeatures.NorvimexCommand.ImportTabularReport:
                case NorvimexFeatures.NorvimexCommand.DeleteGeneratedApplicationPortfolioDiagrams:
                case NorvimexFeatures.NorvimexCommand.ChartGeneration:
                case NorvimexFeatures.NorvimexCommand.ImplicitData:
                case NorvimexFeatures.NorvimexCommand.ValidateElements:
                case NorvimexFeatures.NorvimexCommand.InstantMetadataManager:
                case NorvimexFeatures.NorvimexCommand.InstantMetamodelManager:
                case NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateStandard:
                case NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateLastCustomizations:
                case NorvimexFeatures.NorvimexCommand.TestAdditionalOptions:
                case NorvimexFeatures.NorvimexCommand.ChangeModelingItemType:
                case NorvimexFeatures.NorvimexCommand.ShowNorvimexFeatures:
                case NorvimexFeatures.NorvimexCommand.About:
                case NorvimexFeatures.NorvimexCommand.Testing:
                    // These commands are enabled whatever is selected. Whether they are shown at
                    // all is decided when the item list is built, not here.
                    IsEnabled = true; // Always enabled menu items are initialized here.
                    break;
                case NorvimexFeatures.NorvimexCommand.AddLegends:
                case NorvimexFeatures.NorvimexCommand.ShowHideGeneratedConnectors:
                    {
                        // The current diagram is read through the repository held by
                        // RepositoryHolder.Connection, not through the repo argument. These two
                        // items are enabled whenever that connection reports an open diagram,
                        // regardless of the selection.
                        EA.Repository EARepository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
                        EA.Diagram diag = EARepository.GetCurrentDiagram();
                        if (diag == null)
                        {
                            IsEnabled = false;
                        }
                        else
                        {
                            IsEnabled = true; // Enabled if current diagram is present
                        }
                    }
                    break;
                default: // Any not yet specifically treated selection is initialized to disabled state 
                    {
                        // Selection-dependent commands start disabled and are switched on only by
                        // a matching case below, so a command with no case here always stays
                        // disabled.
                        IsEnabled = false; // Initialize to disabled.
                        string menuObjectStereotype = "";
                        bool menuObjectHasStereotype = false;
                        // Identify the current object EA element.

                        if (this.mstElement != null)
                        {
                            // The prefix is removed only when IsNorvimexStereotype accepts the
                            // stereotype. Otherwise menuObjectStereotype stays empty and none of
                            // the name comparisons below can match.
                            menuObjectHasStereotype = Norvimex.Utilities.StereotypeNames.IsNorvimexStereotype(mstElement.Stereotype); // See if the currently selected element has a stereotype of its own.
                            if (menuObjectHasStereotype)
                            {
                                // Name the object.
                                menuObjectStereotype = Norvimex.Utilities.StereotypeNames.RemovePrefix(mstElement.Stereotype);
                            }
                            // The locator is read from the StartupService property, and only
                            // Calculate_Values uses it.
                            Norvimex.Utilities.PackageLocator packageLocator = Norvimex.Utilities.PackageLocator.StartupService;
                            switch (fi)
                            {
                                case NorvimexFeatures.NorvimexCommand.Calculate_Values:
                                    {
                                        // Calculate Values first needs the controlled-values
                                        // package to exist. After that, any one of three tests
                                        // enables it: the bare stereotype is
                                        // PeriodicalValueCalculationRule, the element sits
                                        // directly in that package, or the registry lists its
                                        // stereotype.
                                        if (packageLocator.ControlledValues.PackageExists())
                                        {
                                            if (menuObjectStereotype == "PeriodicalValueCalculationRule")
                                            {
                                                IsEnabled = true;
                                            }
                                            else if (mstElement.PackageID == packageLocator.ControlledValues.PackageId)
                                            {
                                                IsEnabled = true;
                                            }
                                            else
                                            {
                                                App.Calculations.ControlledElementRegistry controlledElementRegistry = App.Calculations.ControlledElementRegistry.Instance;
                                                // The registry is asked with the full stereotype,
                                                // prefix included, unlike the bare name compared
                                                // above. A null registry simply leaves the item
                                                // disabled.
                                                if (controlledElementRegistry != null && controlledElementRegistry.ContainsStereotype(mstElement.Stereotype))
                                                {
                                                    IsEnabled = true;
                                                }
                                            }
                                        }
                                        if (IsEnabled)
                                        {
                                            // A match is still dropped unless the license also
                                            // grants a core or evaluation entitlement and advanced
                                            // modeling. For example, an element inside the
                                            // controlled-values package stays disabled when
                                            // CanUseAdvancedModeling returns false.
                                            IsEnabled = Features.HasAnyCoreOrEvalLicense() && Features.CanUseAdvancedModeling();
                                        }
                                    }
                                    break;

                                case NorvimexFeatures.NorvimexCommand.GenerateApplicationPortfolioDiagram:
                                {
                                    // Portfolio diagrams are offered only for the four listed bare
                                    // stereotypes. GenerateApplicationPortfolioDiagram later
                                    // switches on the full stereotype, so an element enabled here
                                    // generates nothing if its full name is not one of the cases
                                    // there.
                                    if (menuObjectHasStereotype)
                                    {
                                        if (Array.IndexOf(new string[]{
                                            "FunctionalDomain", 
                                            "FunctionalArea", 
                                            "FunctionalBlock", 
                                            "Organization"}
                                        ,menuObjectStereotype)>=0){
                                            IsEnabled = true;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        else if (mstPackage != null)
                        {
                            // With no element but a package selected, only these two commands are
                            // considered, and every other selection-dependent command stays
                            // disabled.
                            if (fi == NorvimexFeatures.NorvimexCommand.ImportTabularReport || fi == NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage)
                            {
                                IsEnabled = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles a click on a Norvimex menu item.
        /// </summary>
        /// <param name="repo">the EA repository</param>
        /// <param name="MenuLocation">the menu location</param>
        /// <param name="MenuName">the name of the menu</param>
        /// <param name="ItemName">the name of the clicked menu item</param>
        internal void HandleMenuItemClick(EA.Repository repo, string MenuLocation, string MenuName, string ItemName)
        {
            // The click re-reads the selection from EA rather than using mstElement and
            // mstPackage, so it acts on what is selected at the moment of the click.
            NorvimexFeatures.NorvimexCommand fi = global::Features.FeatureMap.Instance.GetFeature(ItemName);

            // Identify the current element.
            EA.Element myEA = GetSelectedElement(repo, MenuLocation);
            EA.Package myEApackage = GetSelectedPackage(repo, MenuLocation);

            switch (fi)
            {
                // Guidance, the features topic and About are handled before the HasFeatureAccess
                // check below, so they work even without feature access.
                case NorvimexFeatures.NorvimexCommand.OpenGuidance:
                    // The current diagram is passed as returned by EA, which can be null when no
                    // diagram is open.
                    GuidanceTopics.DiagramGuidanceCheck.IsDiagramGuided(repo.GetCurrentDiagram());
                    break;
                case NorvimexFeatures.NorvimexCommand.ShowNorvimexFeatures:
                {
                    GuidanceTopics.GuidanceTopicMap.TopicGuids.IsTopicAvailable(GuidanceTopics.GuidanceTopicMap.ShowNorvimexFeaturesTopic);
                }
                break;
                default:
                    // About sits in the default branch but leaves through its own break before the
                    // access check and before the element-based block.
                    if (fi == NorvimexFeatures.NorvimexCommand.About)
                    {
                        EA.UX.Forms.MDGDeploymentWizard.ShowWizard();
                        break;
                    }
                    else
                    {
                        // Every remaining command needs Features.HasFeatureAccess. Without it, an
                        // error is shown asynchronously and the method returns before any command
                        // or the element-based block runs.
                        if (!Features.HasFeatureAccess())
                        {
                            Utilities.MessageHelper.ShowErrorAsync(Messages.ReportMessages.YxqhEhGQvxaz);
                            return;
                        }
                        switch (fi)
                        {
                            case NorvimexFeatures.NorvimexCommand.AddLegends:
                                {
                                    Norvimex.Legend.AddLegendsForm.ShowForm();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.NaturalLanguageQuery:
                                {
                                    Norvimex.AI.NaturalLanguageQueryForm.ShowNewInstance();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.ConnectElements:
                                {
                                    Norvimex.ModelManagement.ConnectionForm.OpenIfNotOpen();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.RelocateElements:
                                {
                                    // Relocation gets both the element and the package just read,
                                    // either of which can be null depending on what is selected.
                                    Norvimex.ModelManagement.ElementRelocationForm.ShowRelocationForm(myEA, myEApackage);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.TransferElementPropertyValues:
                                {
                                    Norvimex.ModelManagement.TransferElementPropertyValuesForm.ShowTransferForm();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.MergeElements:
                                {
                                    Norvimex.ModelManagement.MergeElementsForm.ShowMergeForm();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.Gen_Tabular_Report:
                                {
                                    Norvimex.TabularReports.Export.TabularReportService.GenerateReportForSelectedElement();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.ImportTabularReport:
                                {
                                    // Import receives the element's stereotype, or null when no
                                    // element is selected, together with any selected package.
                                    Norvimex.TabularReports.Import.ImportDialog.OpenImportDialog(myEA != null? myEA.Stereotype: null, myEApackage);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.ChartGeneration:
                                {
                                    ChartGeneration.ChartGenerationActions.GenerateChartForElement(myEA);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.DeleteGeneratedApplicationPortfolioDiagrams:
                                {
                                    // Deletion covers every generated portfolio diagram at once
                                    // and does not depend on the current selection.
                                    PortfolioDiagrams.PortfolioDiagramActions.deletePortfolioDiagrams(true);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.ImplicitData:
                                {
                                    Norvimex.ImplicitData.FrameImplicitData.ShowSingleInstance ();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.ShowHideGeneratedConnectors:
                                {
                                    Norvimex.ImplicitData.FrameShowHideImplicitConnectors.TryShowForm();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.ValidateElements:
                                {
                                    Norvimex.Validation.ValidationForm.TryOpen(myEA, myEApackage);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.InstantMetadataManager:
                                {
                                    Norvimex.ModelingLanguage.MetadataManagementForm.ShowForm(myEA);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.InstantMetamodelManager:
                                {
                                    Norvimex.ModelingLanguage.MetamodelManagementForm.ShowIfNotOpen();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.ChangeModelingItemType:
                                {
                                    TypeChanging.ChangeTypeCommand.OpenDialogForSelection();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateStandard:
                            case NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateLastCustomizations:
                                {
                                    // These two configuration commands go through the same Execute
                                    // entry point and pass no package.
                                    QuickLinksExport.MetamodelConfiguration.MenuItems.Execute(fi, null);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage:
                                {
                                    // This command uses mstPackage as captured when the submenu
                                    // was built, not the myEApackage read on this click.
                                    QuickLinksExport.MetamodelConfiguration.MenuItems.Execute(fi, this.mstPackage);
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.TestAdditionalOptions:
                                {
                                    // The test-options command only calls MarkActivated on the
                                    // license manager and opens no form.
                                    Features.MarkActivated();
                                    break;
                                }
                            case NorvimexFeatures.NorvimexCommand.Testing:
                                {
                                    Integration.ValidationBridge.RunValidation(myEA, myEApackage);
                                    break;
                                }
                        }
                        #region part 2
                        // Calculation and portfolio generation need an element and have no case in
                        // the switch above. With a package or nothing selected, these clicks do
                        // nothing and show no message.
                        if (myEA != null)
                        {
                            switch (fi)
                            {
                                case NorvimexFeatures.NorvimexCommand.Calculate_Values:
                                    {
                                        App.Calculations.CalculationRunner.RunCalculations(myEA);
                                        break;
                                    }
                                case NorvimexFeatures.NorvimexCommand.GenerateApplicationPortfolioDiagram:
                                    {
                                        this.GenerateApplicationPortfolioDiagram(fi, myEA);
                                        break;
                                    }
                            }
                        }
                        // Every command handled above, and any command with no case, ends here,
                        // leaving the outer switch.
                        break;
                        #endregion
                    }
            }
        }

        /// <summary>
        /// Picks the template whose templateType fits the element's full stereotype and hands an
        /// ElementNode built from it to GenerateForTemplate. Any stereotype outside the four cases
        /// leaves lGenDgmSpec null, and the method ends without generating anything.
        /// </summary>
        private void GenerateApplicationPortfolioDiagram(NorvimexFeatures.NorvimexCommand featureID, EA.Element element)
        {
            if (!Features.CanUseSearch())
            {
                // Without the search capability the counter decides. If ReportRowCount was 0, the
                // first call raises it to 1 and generation goes on; the next call raises it to 2,
                // shows the error and returns, and so do all later ones.
                if (++Features.ReportRowCount > 1)
                {
                    Utilities.MessageHelper.ShowErrorAsync(Messages.ReportMessages.iaeeevwsTLKZ);
                    return;
                }
            }

            PortfolioDiagrams.ElementNode lGenDgmSpec = null;

            // Identify the diagram template to use.
            Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract templateDiagram = null;
            // The catalog is loaded before the stereotype is examined, so a loading failure is
            // reported even for an element that no case below handles.
            PortfolioDiagrams.TemplateCatalog dpm = GetTemplateCatalog();
            if (dpm == null)
            {
                return;
            }
            // The switch compares the full stereotype, prefix included, so a stereotype spelled
            // differently from these constants matches no case.
            switch (element.Stereotype)
            {
                case "LABN_FunctionalDomain":
                    {
                        // This loop does not stop at a match, so when several templates share
                        // FAL_FD the last one in the catalog wins, both for templateDiagram and
                        // for the node built from it.
                        foreach (Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract lTDia in dpm)
                        {
                            if (lTDia.templateType == "FAL_FD")
                            {
                                templateDiagram = lTDia;
                                // The node combines the element, the stereotypes of the template's
                                // diagram objects and two prefixed names. The Organization case
                                // passes Ownership instead of Realization as the first of these
                                // names.
                                lGenDgmSpec = new PortfolioDiagrams.ElementNode(
                                    element, 
                                    lTDia.diagramObjects.GetStereotypes(),
                                    Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Realization",
                                    Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Application",
                                    false
                                );
                            }
                        }
                        break;
                    }
                case "LABN_FunctionalArea":
                case "LABN_FunctionalBlock":
                    {
                        // Area and block elements share the FAL_FAorFB template, and as above the
                        // last matching template in the catalog wins.
                        foreach (Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract lTDia in dpm)
                        {
                            if (lTDia.templateType == "FAL_FAorFB")
                            {
                                templateDiagram = lTDia;
                                lGenDgmSpec = new PortfolioDiagrams.ElementNode(
                                    element, 
                                    lTDia.diagramObjects.GetStereotypes(),
                                    Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Realization",
                                    Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Application",
                                    false
                                );
                            }
                        }
                        break;
                    }
                case "LABN_Organization":
                    {
                        foreach (Norvimex.DiagramGeneration.TemplatePortfolioDiagramAbstract lTDia in dpm)
                        {
                            // Here the first APP_OBO template wins, because the break below leaves
                            // the loop on the first match.
                            if (lTDia.templateType == "APP_OBO")
                            {
                                templateDiagram = lTDia;
                                lGenDgmSpec = new PortfolioDiagrams.ElementNode(
                                    element, 
                                    lTDia.diagramObjects.GetStereotypes(),
                                    Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Ownership",
                                    Norvimex.Utilities.StereotypeNames.LanguagePrefix + "Application",
                                    false
                                );
                                break;
                            }
                        }
                        break;
                    }
            }
            // templateDiagram and lGenDgmSpec are always set together, so when the node exists the
            // template passed with it is the one it was built from.
            if (lGenDgmSpec != null)
            {
                PortfolioDiagrams.PortfolioDiagramActions.GenerateForTemplate(lGenDgmSpec, templateDiagram);
            }
        }

        /// <summary>
        /// Returns the shared catalog once LoadTemplates succeeds. On failure it shows a blocking
        /// message box and returns null, and the caller then stops without generating.
        /// </summary>
        private PortfolioDiagrams.TemplateCatalog GetTemplateCatalog()
        {
            PortfolioDiagrams.TemplateCatalog templateCatalog = PortfolioDiagrams.TemplateCatalog.Instance;
            // LoadTemplates is called on every generation request, so the templates are loaded
            // again before each diagram is built.
            if (!templateCatalog.LoadTemplates())
            {
                MessageBox.Show("Check Norvimex is properly configured for loading diagram templates from the repository", "Invalid Norvimex Configuration", MessageBoxButtons.OK);
                return null;
            }
            return templateCatalog;
        }
        #endregion
    }
}
