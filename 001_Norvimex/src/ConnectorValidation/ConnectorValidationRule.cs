/*
 * Checks the connectors of association elements against the loaded modeling language and collects
 * an item for each connector that gets a defined check result. LoadRuleSet runs first. In order,
 * it loads the language metamodel, the root or functional-domain category, the category hierarchy,
 * the enterprise function index and the connector-to-type mappings. ValidateElement is then called
 * for each element, for example by RunRuleSet in the base class. RemoveDuplicateInvalidItems can
 * reduce a result list to one item per connector.
 */
using QuickLinksExport;
using Norvimex.Utilities;
using ElementHierarchy;
using App.DiagramMaintenance;
using System.Collections.Generic;
using EA;

namespace ConnectorValidation
{
    class ConnectorValidationRule : ValidationRuleBase
    {
        protected IAddinServices modelingLanguage;

        /// <summary>
        /// Taken from the repository connection when the rule object is created; used to look up
        /// the elements at each connector's ends.
        /// </summary>
        Repository repository = RepositoryHolder.Connection.ElementRepository;

        Norvimex.Startup.MdgLoader Annotat = new Norvimex.Startup.MdgLoader();

        internal ConnectorValidationRule()
        {
        }

        /// <summary>
        /// Keeps the first item for each connector ID and drops later ones, preserving order: items
        /// with IDs 5, 7, 5 give 5, 7. Every item is cast to ConnectorValidationItem, so any other
        /// item type throws InvalidCastException. The inner scan makes the cost grow with the
        /// square of the list size.
        /// </summary>
        internal virtual ValidationItemList RemoveDuplicateInvalidItems(ValidationItemList invalidItems)
        {
            ValidationItemList lstInvalidConnectorsSieved = new ValidationItemList();

            foreach (ValidationItemBase actItem in invalidItems)
            {
                ConnectorValidationItem actConnectorItem = (ConnectorValidationItem)actItem;
                bool bFound = false;
                foreach (ConnectorValidationItem intItem in lstInvalidConnectorsSieved)
                {
                    if (actConnectorItem.ConnectorId == intItem.ConnectorId)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    lstInvalidConnectorsSieved.Add(actItem);
                }
            }

            return lstInvalidConnectorsSieved;
        }


        /// <summary>
        /// Returns false at the first step that fails. Only a failed metamodel load shows an error
        /// message; the other steps fail silently. The root-and-category step fails only when both
        /// loads return null.
        /// </summary>
        internal bool LoadRuleSet()
        {
            Utilities.MessageHelper.ShowInfo("Loading validation rule set.", true, false);

            IAddinServices.GetInstance();

            this.Annotat.ResolveMdgPath(false);

            if (!Annotat.LoadMetamodelOnFileOpen(false))
            {
                Utilities.MessageHelper.ShowError("Could not load language metamodel.", false);
                return false;
            }

            if (ValidationEngine.LoadRoot(true) == null && 
                ValidationEngine.LoadCategory(ElementCategories.FunctionalDomainCategory, true) == null )
            {
                return false;
            }

            if (!ValidationEngine.Current.BuildHierarchy())
            {
                return false;
            }

            //
            // FILL VALIDATION RULE SET FROM ABSTRACT LANGUAGE DIAGRAM
            //
            if (!EnterpriseFunctionIndex.Instance.AddAll(ValidationEngine.Current))
            {
                return false;
            }

            if (this.MapConnectorsToTypes() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each mapping string has the form "connector index,type index": "3,12" maps connector
        /// index 3 to the function at index 12 of EnterpriseFunctionIndex. A pair whose type lookup
        /// throws or returns null is skipped. A null list, a string with other than two parts, a
        /// non-integer part or an exception from AddMapping returns false at once, and mappings
        /// already added stay in place.
        /// </summary>
        internal bool MapConnectorsToTypes()
        {
            List<string> mapConToTypeList = ValidationEngine.GetConnectorTypeMappings(null);
            if (mapConToTypeList == null)
            {
                return false;
            }

            foreach (string item in mapConToTypeList)
            {
                string[] tuple = item.Split(',');
                if (tuple.Length != 2)
                {
                    return false;
                }

                try
                {
                    int cntIndex = int.Parse(tuple[0]);
                    int typeIndex = int.Parse(tuple[1]);

                    EnterpriseFunction typeObj = null;
                    try
                    {
                        typeObj = EnterpriseFunctionIndex.Instance[typeIndex];
                    }
                    catch { }

                    if (typeObj != null)
                    {
                        ElementMappingRegistry.Instance.AddMapping(cntIndex, typeObj);
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when no add-in services instance is available. Returns an empty list for a
        /// null element or for one whose stereotype does not start with the association element
        /// name.
        /// </summary>
        internal override ValidationItemList ValidateElement(Element element, bool bIgnoreTemporaryTraceConnections = false)
        {
            IAddinServices modLanguage = IAddinServices.GetInstance();
            if (modLanguage == null)
            {
                return null;
            }

            ValidationItemList resultList = new ValidationItemList();

            if (element != null && element.Stereotype.StartsWith(StereotypeNames.AssociationElement))
            {
                foreach (Connector connector in element.Connectors)
                {
                    // Temporary trace connectors are skipped only when the flag asks for it;
                    // generated implicit connectors are always skipped.
                    if (bIgnoreTemporaryTraceConnections && connector.Stereotype == "LABN_TemporaryTrace")
                    {
                        continue;
                    }

                    if (Norvimex.ImplicitConnection.ImplicitConnectionType.IsGeneratedConnectorOfSomeType(connector))
                    {
                        continue;
                    }

                    //
                    // CHECK IF CONNECTOR MATCHES ANY OF THE RULES.
                    //
                    ConnectorCheckResult connectorCheckResult = modLanguage.CheckConnector(connector);
                    // Undefined produces no item; every other result becomes one.
                    if (connectorCheckResult != ConnectorCheckResult.Undefined)
                    {
                        try
                        {
                            // The client end becomes the item's source and the supplier end its
                            // destination.
                            Element supplier = repository.GetElementByID(connector.ClientID);
                            Element target = repository.GetElementByID(connector.SupplierID);

                            resultList.Add(new ConnectorValidationItem(
                                supplier,
                                connector,
                                target,
                                connectorCheckResult));

                        }
                        catch (System.Exception)
                        {
                            // If a lookup throws, the item is still added with both ends null, and
                            // the report shows "Not available" for them.
                            resultList.Add(new ConnectorValidationItem(null, connector, null, connectorCheckResult));
                        }
                    }
                }
            }
            return resultList;
        }
    }
}
