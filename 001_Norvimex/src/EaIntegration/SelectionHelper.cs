/*
 * Reads what the user has selected in the EA repository held by RepositoryHolder.Connection: the
 * context object (a connector or diagram), the project-browser tree item (a package), and the
 * current multi-selection. CollectElements does the core work. It walks the selection, takes
 * elements selected directly and the elements inside selected packages, and returns them ordered
 * by name and then ID. SelectedElement and GetElementArray read from that list, and
 * GetElementCollection turns it into an SQL query that filters by type and stereotype.
 * CollectDiagrams does the same for diagrams inside selected packages. No state is kept, so each
 * call reads the repository again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EA;
using Norvimex.ModelingLanguage;

namespace EaIntegration
{
    class SelectionHelper
    {
        /// <summary>
        /// Gives the first element in name order, not the first one clicked, and package contents
        /// count too. Selecting element "B" and a package holding "A" returns A.
        /// </summary>
        internal static EA.Element SelectedElement
        {
            get
            {
                Element[] selElements = GetElementArray();
                Element element = null;

                if (selElements != null && selElements.Length > 0)
                {
                    element = selElements[0];
                }
                return element;
            }
        }
        internal static EA.Connector SelectedConnector
        {
            get
            {
                EA.Connector connector = null;
                // Gives null when the context object is anything other than a connector, such as
                // an element or a diagram.
                var contextObject = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetContextObject();
                if (contextObject is EA.Connector)
                {
                    connector = contextObject as EA.Connector;
                }
                return connector;
            }
        }
        internal static EA.Diagram SelectedDiagram
        {
            get
            {
                EA.Diagram diagram = null;
                var contextObject = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetContextObject();
                if (contextObject is EA.Diagram)
                {
                    diagram = contextObject as EA.Diagram;
                }
                return diagram;
            }
        }

        internal static EA.Package SelectedPackage
        {
            get
            {
                object oTreeSelectedItem = null;
                // Reads the project-browser tree selection rather than the diagram context, so a
                // package only counts when it is the item selected in the tree.
                EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
                EA.ObjectType otypeSelectedObject = repository.GetTreeSelectedItem(out oTreeSelectedItem);

                EA.Package package = null;
                if (otypeSelectedObject == EA.ObjectType.otPackage)
                {
                    package = oTreeSelectedItem as EA.Package;
                }

                return package;
            }
        }

        internal static EA.Package GetSelectedPackage { get { return SelectedPackage; } }

        internal static string GetSelectedNames(bool bIncludeElementsConnectedbySelectedConnector = false)
        {
            string sElementNames = "";
            // When a connector is selected this path returns at once: "Source,Target", or an empty
            // string if either end can't be loaded, and the multi-selection is never read.
            if (bIncludeElementsConnectedbySelectedConnector)
            {
                Element sourceElement;
                Element targetElement;

                Connector connector = GetConnectorEndpoints(out sourceElement, out targetElement);
                if (connector != null)
                {
                    if (sourceElement != null && targetElement != null)
                    {
                        sElementNames = sourceElement.Name + "," + targetElement.Name;
                    }
                    return sElementNames;
                }
            }

            EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            EA.EASelection selection = repository.CurrentSelection;

            bool bFirstName = true;
            // Joins the names of all selected items of any type in selection order; selecting A
            // then B gives "A,B".
            for (short i = 0; i < selection.List.Count; i++)
            {
                EA.EAContext context = selection.List.GetAt(i);
                if (!bFirstName) { sElementNames += ","; }
                sElementNames += context.Name;
                bFirstName = false;
            }
            return sElementNames;
        }
        internal static EA.Connector GetConnectorEndpoints(out Element SourceElement, out Element TargetElement)
        {
            SourceElement = null;
            TargetElement = null;
            EA.Connector conn = SelectedConnector;
            if (conn != null)
            {
                EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
                // ClientID is taken as the source end and SupplierID as the target end. Both
                // outputs stay null when no connector is selected.
                SourceElement = repository.GetElementByID(conn.ClientID);
                TargetElement = repository.GetElementByID(conn.SupplierID);
            }
            return conn;
        }

        internal static EA.Collection GetElementCollection(ModelingItemType modelingItemType = null, bool bFullPackageHierarchy = false)
        {
            List<EA.Element> selElements = CollectElements(modelingItemType, bFullPackageHierarchy);
            if (selElements == null)
            {
                return null;
            }

            App.DiagramMaintenance.RepositoryHolder sparxRepository = App.DiagramMaintenance.RepositoryHolder.Connection;

            // Filter query on type and stereotype:
            string sQuery = "select Object_ID from t_object where Object_ID IN (";
            // Element IDs 12 and 40 give "IN (12,40)". An empty list puts -1 in the list so the
            // SQL stays well-formed.
            if (selElements.Count > 0)
            {
                bool bFirstItem = true;
                foreach (EA.Element element in selElements)
                {
                    if (!bFirstItem) { sQuery += ","; }
                    sQuery += element.ElementID.ToString();
                    bFirstItem = false;
                }
            }
            else
            {
                sQuery += "-1";
            }
            sQuery += ")";

            if (modelingItemType != null)
            {
                if (!String.IsNullOrEmpty(modelingItemType.ItemType))
                {
                    // Single quotes are doubled so that a name containing a quote stays one SQL
                    // string literal.
                    sQuery += " AND object_type = '" + modelingItemType.ItemType.Replace("'", "''") + "'";
                }
                if (!String.IsNullOrEmpty(modelingItemType.ItemStereotype))
                {
                    sQuery += " AND Stereotype = '" + modelingItemType.ItemStereotype.Replace("'", "''") + "'";
                }
                else
                {
                    // A filter with a type but no stereotype keeps only unstereotyped items.
                    // ItemType "Class" with an empty stereotype gives "object_type = 'Class' AND
                    // (Stereotype = '' OR Stereotype IS NULL)".
                    sQuery += " AND (Stereotype = '' OR Stereotype IS NULL)";
                }
            }

            // The set comes back ordered by the database on Name, not in the order of the list
            // built above.
            sQuery += " ORDER BY Name";

            return sparxRepository.ElementRepository.GetElementSet(sQuery.ToString(), 2);
        }

        /// <summary>
        /// Add selected elements based on multi-selection.
        /// </summary>
        internal static List<EA.Element> GetSelectedElements()
        {
            // Unlike CollectElements, this keeps selection order, ignores selected packages and
            // applies no filter.
            List<EA.Element> selElements = new List<EA.Element>();

            EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            EA.EASelection selection = repository.CurrentSelection;

            for (short i = 0; i < selection.List.Count; i++)
            {
                EA.EAContext context = selection.List.GetAt(i);
                if (context.ContextType == EA.ObjectType.otElement)
                {
                    EA.Element element = repository.GetElementByID(context.ElementID);
                    if (element != null)
                    {
                        selElements.Add(element);
                    }
                }
            }
            return selElements;
        }

        internal static EA.Element[] GetElementArray(
            ModelingItemType modelingItemTypeFilter = null, bool bFullPackageHierarchy = false)
        {
            List<EA.Element> selElements = CollectElements(modelingItemTypeFilter, bFullPackageHierarchy);
            if (selElements != null)
            {
                return selElements.ToArray();
            }
            else
            {
                return null;
            }
        }

        internal static List<EA.Element> CollectElements(
            ModelingItemType modelingItemTypeFilter = null, bool bFullPackageHierarchy = false)
        {
            // Keys are the name with the ID appended, so ordering is by name and then by the ID's
            // digits as text; "Pump12" comes before "Pump3".
            SortedList<string, EA.Element> sortedElements = new SortedList<string, EA.Element>();

            EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            EA.EASelection selection = repository.CurrentSelection;

            for (short i = 0; i < selection.List.Count; i++)
            {
                EA.EAContext context = selection.List.GetAt(i);
                if (context.ContextType == EA.ObjectType.otElement)
                {
                    EA.Element element = repository.GetElementByID(context.ElementID);
                    if (element != null)
                    {
                        try
                        {
                            // An element that is selected directly and also lies in a selected
                            // package gives the same key twice. The second Add throws, and the
                            // catch keeps only one copy.
                            sortedElements.Add(element.Name + element.ElementID.ToString(), element);
                        }
                        catch (Exception)
                        { // Ignore Exception, because we are using this only to sort the selected elements by name (if you by some weird reason have 
                            // two elements with the name + ID then only the first one will be processed).
                        }
                    }
                }
                else if (context.ContextType == EA.ObjectType.otPackage)
                {
                    EA.Package package = repository.GetPackageByID(context.ElementID);
                    if (package != null)
                    {
                        // Apply the stereotype filter while getting elements from the package folder:
                        var elementsInPackage = App.DiagramMaintenance.ElementQueries.GetElementsInPackage(modelingItemTypeFilter, package.PackageID, bFullPackageHierarchy);

                        foreach (EA.Element element in elementsInPackage)
                        {
                            try
                            {
                                sortedElements.Add(element.Name + element.ElementID.ToString(), element);
                            }
                            catch (Exception)
                            { // Ignore Exception, because we are using this only to sort the selected elements by name (if you by some weird reason have 
                                // two elements with the name + ID then only the first one will be processed).
                            }
                        }
                    }
                }
            }

            // Return the values from the sorted elements - not beautiful, but could serve a purpose if sorted order was required:
            List<EA.Element> listElements = new List<EA.Element>();
            foreach (KeyValuePair<string, EA.Element> pair in sortedElements)
            {
                listElements.Add(pair.Value);
            }
            return listElements;
        }

        internal static List<EA.Diagram> CollectDiagrams(
            ModelingItemType modelingItemTypeFilter = null, bool bFullPackageHierarchy = false)
        {
            // Only selected packages supply diagrams; diagrams selected on their own are not
            // picked up.
            SortedList<string, EA.Diagram> sortedDiagrams = new SortedList<string, EA.Diagram>();

            EA.Repository repository = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
            EA.EASelection selection = repository.CurrentSelection;
            for (short i = 0; i < selection.List.Count; i++)
            {
                EA.EAContext context = selection.List.GetAt(i);

                if (context.ContextType == EA.ObjectType.otPackage)
                {
                    EA.Package package = repository.GetPackageByID(context.ElementID);
                    if (package != null)
                    {
                        var diagramsInPackage = App.DiagramMaintenance.DiagramQueries.GetDiagramIdsInPackage(modelingItemTypeFilter, package.PackageID, bFullPackageHierarchy);
                        foreach (int iDiagramID in diagramsInPackage)
                        {
                            // A null result makes diagram.Name throw inside the try below, so that
                            // ID is skipped in the same way as a duplicate key.
                            EA.Diagram diagram = repository.GetDiagramByID(iDiagramID);
                            try
                            {
                                // The key puts a "." between name and ID, so "Flow" with ID 7
                                // gives "Flow.7".
                                sortedDiagrams.Add(diagram.Name + "." + diagram.DiagramID.ToString(), diagram);
                            }
                            catch (Exception)
                            { // Ignore Exception, because we are using this only to sort the selected diagrams by name (if you by some weird reason have 
                                // two diagrams with the name + ID then only the first one will be processed).
                            }
                        }
                    }
                }
            }

            // Return the values from the sorted elements - not beautiful, but could serve a purpose if sorted order was required:
            List<EA.Diagram> listDiagrams = new List<EA.Diagram>();
            foreach (KeyValuePair<string, EA.Diagram> pair in sortedDiagrams)
            {
                listDiagrams.Add(pair.Value);
            }
            return listDiagrams;
        }
    }
}
