using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EaIntegration
{
    internal class EaEventHandler
    {
        internal bool IsActive;

        static internal Norvimex.Utilities.IAddinServices Metamodel => Norvimex.Utilities.IAddinServices.GetInstance();

        internal EaEventHandler()
        {
        }

        #region COM Interface

        internal NorvimexFeatures.EaLicenseManager LicenseState => (NorvimexFeatures.EaLicenseManager)NorvimexFeatures.LicenseManagerBase.Instance;

        internal bool IsItemExcluded(EA.Repository repo, string GUID, EA.ObjectType ot)
        {
            bool ret = false;
            return ret;
        }

        // called before Backend function
        internal void DispatchItemSelected(EA.Repository repo, string GUID, EA.ObjectType ot)
        {
            // make sure data files are loaded
            App.DiagramMaintenance.RepositoryHolder.Load(repo);
            Metamodel.Initialize(repo);

            EA.Element element;
            EA.Package package;
            EA.Connector connector;

            switch (ot)
            {
                case EA.ObjectType.otElement:
                    {
                        // get the element
                        element = repo.GetElementByGuid(GUID);

                        // notify observers of the change
                        ElementObserverHub.Instance.NotifyElementChanged(element);

                        break;
                    }
                case EA.ObjectType.otPackage:
                    {
                        // get the package
                        package = repo.GetPackageByGuid(GUID);

                        // notify observers of the change
                        ElementObserverHub.Instance.NotifyPackageChanged(package);

                        break;
                    }
                case EA.ObjectType.otConnector:
                    {
                        // get the connector
                        connector = repo.GetConnectorByGuid(GUID);

                        // notify observers of the change
                        ElementObserverHub.Instance.NotifyConnectorChanged(connector);

                        break;
                    }
            }
        }

        // called after Backend function changes
        internal void HandlePostItemChange(EA.Repository repo, string GUID, EA.ObjectType ot)
        {
            // only need to fix up elements
            if (ot == EA.ObjectType.otElement)
            {
                // get the element
                var element = repo.GetElementByGuid(GUID);

                // check all tagged values in the element
                foreach (EA.TaggedValue tval in element.TaggedValues)
                {
                    // only handle date tagged values
                    if (!App.DiagramMaintenance.ElementPropertyWriter.IsDateTag(tval.Name)) { continue; }

                    // get the current value
                    var currentValue = tval.Value;

                    // normalize the value
                    var cleanValue = Hierarchy.DateFormatter.NormalizeDate(currentValue);
                    // A null result means the value could not be normalised, so it is left as is.
                    // An equal result needs no write, which avoids an extra Update.
                    if (cleanValue == null || cleanValue == currentValue) { continue; }

                    // if needed update the value of the tagged value
                    tval.Value = cleanValue;
                    // The tagged value is saved on its own first, and element.Update then runs
                    // once for each changed date tag.
                    tval.Update();

                    // update the element
                    element.Update();
                }
            }
        }


        // called when opening a tab
        internal bool HandleInvalidConnectionsTab(EA.Repository rep, string tabName, string lineText, long id)
        {
            // try to make sure that tab is for the plugin
            if (!string.Equals(tabName, "Invalid Connection(s)", StringComparison.Ordinal)) { return false; }

            // Positive ids are connector ids and negative ids are element ids with the sign
            // flipped; zero matches neither branch and falls through to return false.
            bool isConnection = (id > 0);
            bool isElement = (id < 0);

            // Any exception while locating or showing the item is swallowed, and the method then
            // returns false so the tab reports the item as not handled.
            try
            {
                if (isConnection)
                {
                    // get the currently selected diagram
                    int idxCurrentDiagram = App.DiagramMaintenance.ConnectorCreator.FindDiagramIndex((int)id, true);
                    if (idxCurrentDiagram < 0) { return false; }

                    // show the diagram and select the element
                    return App.DiagramMaintenance.ConnectorCreator.ShowInDiagram(idxCurrentDiagram, (int)id, true, true);
                }
                else if (isElement)
                {
                    // turn id back into a positive value
                    id *= -1;

                    // try to open the project browser
                    var element = rep.GetElementByID((int)id);
                    if (element != null)
                    {
                        rep.ShowInProjectView(element);
                    }

                    // Returns true even when no element exists for the id, so an unknown element
                    // id still counts as handled.
                    return true;
                }
            }
            catch { }

            return false;
        }

        // called when opening a tab
        internal bool HandleTabItemDoubleClick(EA.Repository rep, string tabName, string lineText, long id)
        {
            return false;
        }

        #endregion COM Interface

        #region Type EventProperties and Repository
        
        /// <summary>
        /// Called when a new connector is added by the user
        /// </summary>
        /// <param name="repo"> The current model repository </param>
        /// <param name="Info"> Stores the Connector information </param>
        /// <returns> True if the connector fulfills all modelling rules, False otherwise </returns>
        // modelling error checks
        internal bool ValidateConnectorEvent(EA.Repository repo, EA.EventProperties Info)
        {
            // apply flags
            App.DiagramMaintenance.RepositoryHolder.Load(repo);

            int clientID = 0;
            int supplierID = 0;
            string connectorStereotype = "";
            string connectorType = "";

            string stereotypeKey = Messages.ReportMessages.StereotypeProperty;
            string typeKey = Messages.ReportMessages.TypeProperty;
            string clientIdKey = Messages.ReportMessages.ClientIdProperty;
            string supplierIdKey = Messages.ReportMessages.SupplierIdProperty;

            // look at the event properties for the connector information
            foreach (EA.EventProperty val in Info)
            {
                // get the connector stereotype
                if (val.Name == stereotypeKey)
                {
                    connectorStereotype = val.Value.ToString();
                }

                // get the connector type
                else if (val.Name == typeKey)
                {
                    connectorType = val.Value.ToString();
                }

                // get the source element ID
                else if (val.Name == clientIdKey)
                {
                    // int.Parse throws on a missing or non-numeric id. The exception is not caught
                    // here, so it reaches the caller.
                    clientID = int.Parse(val.Value.ToString());
                }

                // Get the Target Element ID
                else if (val.Name == supplierIdKey)
                {
                    supplierID = int.Parse(val.Value.ToString());
                }
            }

            // check the suitability of the connection
            return CheckMetamodelConnection(repo, connectorType, connectorStereotype, clientID, supplierID);
        }

        /// <summary>
        /// Called to check if a new connector is allowed to be created
        /// </summary>
        /// <param name="repo"> The current model repository </param>
        /// <param name="connectorType"> The type of the connector </param>
        /// <param name="connectorStereotype"> The name of the connector stereotype </param>
        /// <param name="clientID"> The Source Element ID </param>
        /// <param name="supplierID"> The Target Element ID </param>
        /// <returns> True if valid, False if invalid </returns>
        internal bool CheckMetamodelConnection(EA.Repository repo, string connectorType, string connectorStereotype, int clientID, int supplierID)
        {
            // apply flags
            App.DiagramMaintenance.RepositoryHolder home = App.DiagramMaintenance.RepositoryHolder.Load(repo);

            // get references to the source and target elements
            var sourceElement = home.Repository.GetElementByID(clientID);
            var targetElement = home.Repository.GetElementByID(supplierID);

            // special case for temporary trace connectors
            if (connectorStereotype == "LABN_TemporaryTrace")                
            {
                // A LABN_TemporaryTrace between two internal elements is accepted before any
                // metamodel check; with any other ends it goes through the normal checks below.
                if (Norvimex.Utilities.StereotypeNames.IsInternalStereotype(sourceElement.Stereotype) && Norvimex.Utilities.StereotypeNames.IsInternalStereotype(targetElement.Stereotype))
                {
                    return true;
                }
            }

            // a trace between internal elements is replaced by a temporary trace
            if (CreateTemporaryTrace(repo, connectorType, connectorStereotype, sourceElement, targetElement)) { return false; }

            // two types of metamodel:
            // the element is in the same model: use the metamodel connections
            // the element is in the LABN library: use the LABN library metamodel connections
            Norvimex.Utilities.ConnectionRequest connection = new Norvimex.Utilities.ConnectionRequest(connectorType, connectorStereotype, sourceElement, targetElement);

            bool useMetamodel = false;
            bool useLibraryMetamodel = false;
            EA.Package base_metamodel_package = null;

            // check the model's metamodel
            var metamodelPackage = Norvimex.Utilities.PackageLocator.StartupService.GetMetamodelPackage();
            if (metamodelPackage != null)
            {
                // The metamodel rules apply only when both ends sit directly in the metamodel
                // package; an element in a child package does not count.
                if (sourceElement.PackageID == metamodelPackage.PackageID && targetElement.PackageID == metamodelPackage.PackageID)
                {
                    useMetamodel = true;
                    base_metamodel_package = metamodelPackage;
                }
            }

            // check the library metamodel
            if (!useMetamodel)
            {
                var libraryPackage = Norvimex.Utilities.PackageLocator.StartupService.GetLibraryPackage();
                if (libraryPackage != null)
                {
                    if (sourceElement.PackageID == libraryPackage.PackageID && targetElement.PackageID == libraryPackage.PackageID)
                    {
                        useLibraryMetamodel = true;
                        base_metamodel_package = libraryPackage;
                    }
                }
            }

            // perform check using appropriate metamodel
            if (useMetamodel || useLibraryMetamodel)
            {
                // the connection must not exist already
                if (Metamodel.Connections.Exists(connection, base_metamodel_package.PackageID, true))
                {
                    System.Windows.Forms.MessageBox.Show("Cannot add this metamodel connection because it already exists");
                    return false;
                }
                else if (base_metamodel_package.Element.Locked)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot add this metamodel connection because the metamodel package is locked");
                    return false;
                }
                else { return true; }
            }

            // check the connection
            Norvimex.Utilities.ConnectorCheckResult check_status = Metamodel.CheckConnection(connection);

            // generate error message
            var stereotype_name = "";
            var error_text = "";
            // The message text is built only on failure, so a valid connector does not need
            // display names. An empty stereotype is shown as "UML " plus the connector type.
            if (check_status != Norvimex.Utilities.ConnectorCheckResult.NoError)
            {
                stereotype_name = Norvimex.Utilities.StereotypeNames.GetDisplayName(connectorStereotype);
                error_text = " '" + (!string.IsNullOrEmpty(connectorStereotype) ? stereotype_name : "UML " + connectorType) + "'\r\n" + Messages.ReportMessages.SourceLabel + (!string.IsNullOrEmpty(sourceElement.Name) ? sourceElement.Name : Messages.ReportMessages.UnnamedElement) + "\r\n" + Messages.ReportMessages.TargetLabel + (!string.IsNullOrEmpty(targetElement.Name) ? targetElement.Name : Messages.ReportMessages.UnnamedElement);
            }

            // check for well-defined models
            switch (check_status)
            {
                case Norvimex.Utilities.ConnectorCheckResult.ErrorNotFoundInMetamodel:
                    System.Windows.Forms.MessageBox.Show(Messages.ReportMessages.ConnectionNotInMetamodel + error_text);
                    return false;
                case Norvimex.Utilities.ConnectorCheckResult.ErrorConnectorMustBeUnique:
                    System.Windows.Forms.MessageBox.Show("There is already a connection of type" + error_text + "\r\n\r\nThis type of connection must be unique");
                    return false;
            }

            // all tests passed
            return true;
        }

        // replace a trace between internal elements by a temporary trace
        internal bool CreateTemporaryTrace(EA.Repository repo, string connectorType, string connectorStereotype, EA.Element sourceElement, EA.Element targetElement)
        {
            // special case for serialize / deserialize
            if (connectorStereotype == "trace")
            {
                if (Norvimex.Utilities.StereotypeNames.IsInternalStereotype(sourceElement.Stereotype) && Norvimex.Utilities.StereotypeNames.IsInternalStereotype(targetElement.Stereotype))
                {
                    // set the flag
                    App.DiagramMaintenance.DiagramElementLoader.BeginInternalChange();

                    // create an association connector
                    EA.Connector connector = sourceElement.Connectors.AddNew("", "Association");

                    // SupplierID is set before Update so that the connector is saved with both
                    // ends. AddNew is given only the source element.
                    connector.SupplierID = targetElement.ElementID;

                    // Stereotype and StereotypeEx are set to the same name so that both properties
                    // report it.
                    connector.Stereotype = "LABN_TemporaryTrace";
                    connector.StereotypeEx = "LABN_TemporaryTrace";
                    connector.Update();

                    // clear the flag
                    App.DiagramMaintenance.DiagramElementLoader.EndInternalChange();

                    // True tells CheckMetamodelConnection that the drawn trace was replaced and
                    // must be rejected.
                    return true;
                }
            }

            return false;
        }

        #endregion Type EventProperties and Repository

        #region Type EventProperties

        // called when a connector is about to change
        internal bool AllowConnectorChange(EA.Repository repo, EA.EventProperties Info)
        {
            return false;
        }

        // called when an element is about to change
        internal bool CheckElementChangeAllowed(EA.Repository repo, EA.EventProperties Info)
        {
            // check what type of element is being changed
            string elementStereotype = null;
            var value = Info.Get(Messages.ReportMessages.StereotypeProperty);
            if (value != null) { elementStereotype = value.Value; }

            // protect against internal element changes
            if (Norvimex.Utilities.StereotypeNames.IsInternalStereotype(elementStereotype) && !LicenseState.HasFeatureAccess())
            {
                // tell the user off
                if (!LicenseState.HasFullModelingAccess())
                {
                    // ShowErrorAsync is used here, so the change is refused without waiting for
                    // the user to close the message.
                    Utilities.MessageHelper.ShowErrorAsync(Messages.ReportMessages.InternalElementNotLicensed);
                }
                else
                {
                    Utilities.MessageHelper.ShowErrorAsync(Messages.ReportMessages.InternalElementProtected);
                }

                return false;
            }

            return true;
        }

        // called when getting and setting tagged values in Elements & Connectors in the uml model
        internal void HandleTaggedValueUpdate(EA.Repository Repository, long ObjectId, string TagName, ref string TagValue, ref string TagNotes)
        {

        }

        #endregion Type EventProperties

        #region Type EventProperties in Repository

        /// <summary>
        /// Occurs when a new element is added but before it is propagated to the repository
        /// </summary>
        /// <param name="repo">The model repository</param>
        /// <param name="Info">Information about the new element</param>
        /// <returns>True if allowed otherwise false</returns>
        internal bool CanEditElement(EA.Repository repo, EA.EventProperties Info)
        {
            // check the core license
            if (!LicenseState.HasCoreLicense()) { return false; }

            // check that secure items may be edited
            if (!LicenseState.CanEditSecureItem()) { return false; }

            var ElementIDEvent = Info.Get("ElementID");
            // Int32.Parse sits outside the try block, so a missing or malformed ElementID throws
            // to the caller instead of returning false.
            int ElementID = Int32.Parse(ElementIDEvent.Value);

            try
            {
                var element = repo.GetElementByID(ElementID);

                // Any exception from the lookup or the validation is swallowed, and the new
                // element is then refused.
                return Metamodel.ValidateNewElement(element);
            }
            catch (Exception)
            {
            }


            return false;
        }

        #endregion Type EventProperties in Repository

        #region Standard EA Methods

        public bool OnPreNewDiagram(EA.Repository Repository, EA.EventProperties Info)
        {
            return true;
        }

        public bool OnPostNewDiagram(EA.Repository Repository, EA.EventProperties Info)
        {
            bool changed = false;

            App.DiagramMaintenance.RepositoryHolder entry = App.DiagramMaintenance.RepositoryHolder.Connection;

            var DiagramID = Info.Get("DiagramID");
            int id = Int32.Parse(DiagramID.Value);
            var diagram = Repository.GetDiagramByID(id);

            // check if it is a new diagram to automatically display
            if (!App.DiagramMaintenance.DiagramElementLoader.IsAutoDisplayDiagram(diagram)) { return false; }

            // show dialog
            Utilities.MessageHelper.ShowProgress(true);

            // a new diagram is being created
            if (diagram != null)
            {
                var owner = App.DiagramMaintenance.DiagramElementLoader.GetOwnerPackage(diagram);
                Utilities.MessageHelper.ShowProgress(true);
                // A diagram in an owned package is cloned and the clone is opened. Any other
                // diagram is renamed to the standard name.
                if (owner != null)
                {
                    // clone a diagram
                    try
                    {
                        App.DiagramMaintenance.PackageLocator clone = new App.DiagramMaintenance.PackageLocator(diagram.PackageID);
                        // The owner becomes the copy of the template package, made under the diagram's package.
                        owner = clone.CloneDiagram(diagram);
                        Utilities.MessageHelper.ShowProgress(true);

                        // The target package is reloaded before its diagrams are read back, so the
                        // clone can be found.
                        entry.Repository.ReloadPackage(clone.TargetPackage.PackageID);
                        Utilities.MessageHelper.ShowProgress(true);

                        // The clone is taken as the first diagram of the owner package, which
                        // relies on the clone being at index 0 after the reload.
                        EA.Diagram cloned_diagram = owner.Diagrams.GetAt(0) as EA.Diagram;
                        if (cloned_diagram != null)
                        {
                            App.DiagramMaintenance.DiagramElementLoader.OpenDiagram(cloned_diagram);
                        }

                        Utilities.MessageHelper.ShowProgress(true);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // rename diagram to standard
                    var newTitle = Norvimex.Utilities.DiagramNameBuilder.Default.BuildName(diagram);
                    if (diagram.Name != newTitle)
                    {
                        diagram.Name = newTitle;
                        diagram.Update();
                        changed = true;
                    }
                }
            }

            // dispose of dialog
            Utilities.MessageHelper.ShowProgress(false);

            // True is returned only when the diagram was renamed here. A cloned diagram leaves it
            // false.
            return changed;
        }
        #endregion
    }
}
