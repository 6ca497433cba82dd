/*
 * Creates, finds, retypes and deletes connectors in an EA repository through the shared
 * RepositoryManager.Instance.Repository. AddConnector maps a stereotype to a connector type and
 * passes it to AddConnectorOfType, which may stop at an existing match before AddNewConnector
 * creates one. ApplyConnectorType and UpdateConnector set type, stereotype and ends through the
 * API and call Update. They then rewrite the t_connector row by SQL, using end styles, an
 * aggregate flag and a middle label computed by three helpers. Diagram lookups combine SQL on
 * t_diagramlinks with the API's DiagramLinks, and most failures are caught and returned as false.
 */
using System;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using EA;
using Norvimex.ModelingLanguage;
using Norvimex.Menu;
using ConnectorCatalog;
using Norvimex.Logging;
namespace DiagramConversion
{
	internal class ConnectorHelper
	{
		/// <summary>
		/// Compares the conveyed elements of two connectors by ID, ignoring order: each set goes
		/// into a SortedList keyed by ElementID, so {7,3} and {3,7} both read back as 3,7 and
		/// match. The counts must agree first. An ID appearing twice on one connector makes
		/// SortedList.Add throw ArgumentException.
		/// </summary>
		internal static bool AreConveyedItemsEqual(Connector ca, Connector cb)
		{
			SortedList<int, Element> sortedList = new SortedList<int, Element>();
			SortedList<int, Element> sortedList2 = new SortedList<int, Element>();
			foreach (Element element in ca.ConveyedItems)
			{
				sortedList.Add(element.ElementID, element);
			}
			foreach (Element element2 in cb.ConveyedItems)
			{
				sortedList2.Add(element2.ElementID, element2);
			}
			bool result;
			if (sortedList.Count != sortedList2.Count)
			{
				result = false;
			}
			else
			{
				int i = 0;
				while (i < sortedList.Count)
				{
					if (sortedList.ElementAt(i).Key != sortedList2.ElementAt(i).Key)
					{
						return false;
					}
					i++;
				}
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Builds the text used in error messages; both elements are dereferenced, so neither may
		/// be null.
		/// </summary>
		internal static string DescribeConnector(Element elmFrom, Element elmTo, string stereotype)
		{
			return "connector with stereotype '" + stereotype + "' from '" + elmFrom.Name + " to '" + elmTo.Name;
		}
		/// <summary>
		/// SQLQuery returns the count wrapped in XML, so the connector counts as used unless that
		/// XML holds a zero count. Hidden links are counted too, since no IsHidden filter applies
		/// here.
		/// </summary>
		internal static bool IsConnectorUsedInDiagram(Connector connector)
		{
			string sQL = "select count(diagramid) as count from t_diagramlinks where connectorid=" + connector.ConnectorID.ToString();
			return !RepositoryManager.Instance.Repository.SQLQuery(sQL).Contains("<count>0</count>");
		}
		/// <summary>
		/// Returns the lowest-numbered diagram holding a visible link for this connector, or any
		/// link when bCanBeHiddenConnector is true, and -1 when none is found. The SQL only narrows
		/// the candidates, in ascending ID order; each one is then confirmed through the API's
		/// DiagramLinks, where the hidden flag is read. IDs of zero or less throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal static int FindDiagramIdForConnector(int connectorId, bool bCanBeHiddenConnector)
		{
			Repository eaRepo = RepositoryManager.Instance.Repository;
			if (connectorId <= 0)
			{
				throw new ArgumentOutOfRangeException("connectorId");
			}
			string sql = "SELECT dl.DiagramID AS DiagramID FROM t_diagramlinks dl WHERE dl.ConnectorID = " + connectorId.ToString(CultureInfo.InvariantCulture) + " ORDER BY dl.DiagramID";
			List<int> list = ConnectorHelper.QueryDistinctIds(eaRepo, sql, "DiagramID");
			foreach (int current in list)
			{
				Diagram diagramByID = eaRepo.GetDiagramByID(current);
				if (diagramByID != null)
				{
					foreach (DiagramLink diagramLink in diagramByID.DiagramLinks)
					{
						if (diagramLink.ConnectorID == connectorId && (bCanBeHiddenConnector || !diagramLink.IsHidden))
						{
							return current;
						}
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Reads integer values from every XML element named columnName in the SQLQuery result,
		/// skipping unparsable ones and keeping only the first of any duplicates in document order,
		/// so values 4, 4, 9 give [4, 9]. A blank result gives an empty list instead of a parse
		/// error.
		/// </summary>
		private static List<int> QueryDistinctIds(Repository repo, string sql, string columnName)
		{
			string input = repo.SQLQuery(sql);
			List<int> result;
			if (string.IsNullOrWhiteSpace(input))
			{
				result = new List<int>();
			}
			else
			{
				XDocument xDocument = XDocument.Parse(input);
				List<int> list = new List<int>();
				HashSet<int> hashSet = new HashSet<int>();
				foreach (XElement item in xDocument.Descendants(columnName))
				{
					int num;
					if (int.TryParse(item.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out num) && hashSet.Add(num))
					{
						list.Add(num);
					}
				}
				result = list;
			}
			return result;
		}
		/// <summary>
		/// Opens the diagram, finds this connector's link in it and selects the connector. It
		/// returns false when the diagram, connector or link is missing, when GetConnectorByID
		/// throws, or when the link is hidden and unhideIfHidden is false. A null repository or
		/// non-positive IDs throw instead.
		/// </summary>
		internal static bool SelectConnectorInDiagram(int diagramId, int connectorId, bool unhideIfHidden = false, bool centerOnOneEnd = true)
		{
			Repository eaRepo = RepositoryManager.Instance.Repository;
			bool result;
			if (eaRepo == null)
			{
				throw new ArgumentNullException("repo");
			}
			if (diagramId <= 0)
			{
				throw new ArgumentOutOfRangeException("diagramId");
			}
			if (connectorId <= 0)
			{
				throw new ArgumentOutOfRangeException("connectorId");
			}
			eaRepo.OpenDiagram(diagramId);
			Diagram diagram = eaRepo.GetCurrentDiagram();
			// The current diagram is used only when it is the requested one; otherwise the diagram
			// is fetched by ID.
			if (diagram == null || diagram.DiagramID != diagramId)
			{
				diagram = eaRepo.GetDiagramByID(diagramId);
			}
			if (diagram == null)
			{
				result = false;
			}
			else
			{
				Connector connector;
				try
				{
					connector = eaRepo.GetConnectorByID(connectorId);
				}
				catch
				{
					result = false;
					return result;
				}
				if (connector == null)
				{
					result = false;
				}
				else
				{
					DiagramLink diagramLink = null;
					for (short num = 0; num < diagram.DiagramLinks.Count; num += 1)
					{
						DiagramLink link = (DiagramLink)diagram.DiagramLinks.GetAt(num);
						if (link.ConnectorID == connectorId)
						{
							diagramLink = link;
							break;
						}
					}
					if (diagramLink == null)
					{
						result = false;
					}
					else
					{
						if (diagramLink.IsHidden)
						{
							if (!unhideIfHidden)
							{
								return false;
							}
							// Unhiding saves the link and then the diagram, and reloads the
							// diagram so the open view shows the change before the connector is
							// selected.
							diagramLink.IsHidden = false;
							diagramLink.Update();
							diagram.Update();
							eaRepo.ReloadDiagram(diagramId);
						}
						if (centerOnOneEnd)
						{
							// Both ends are located in turn, client first and supplier last,
							// before the connector is selected.
							diagram.FindElementInDiagram(connector.ClientID);
							diagram.FindElementInDiagram(connector.SupplierID);
						}
						diagram.SelectedConnector = connector;
						result = true;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Derives the connector type from the stereotype through ConnectorStereotypeMappings and
		/// adds the connector with no alias.
		/// </summary>
		internal static bool AddConnector(Element elmFrom, Element elmTo, string sConnectorStereotype, bool bConnectorMustBeUniqueOfItsType, out bool bConnectorAlreadyExists, bool bQuietMode = false)
		{
			string sConnectorType = ConnectorStereotypeMappings.GetConnectorType(sConnectorStereotype);
			return ConnectorHelper.AddConnectorOfType(elmFrom, elmTo, sConnectorType, sConnectorStereotype, "", bConnectorMustBeUniqueOfItsType, out bConnectorAlreadyExists, bQuietMode);
		}
		/// <summary>
		/// With bConnectorMustBeUniqueOfItsType, scans those of elmFrom's connectors that have
		/// elmTo as supplier; a match returns true with bConnectorAlreadyExists set and adds
		/// nothing. When a stereotype is given, only its bare name is compared and the type is
		/// ignored; otherwise the type is compared, and when both are empty no match is possible.
		/// Connectors in the other direction are not checked.
		/// </summary>
		internal static bool AddConnectorOfType(Element elmFrom, Element elmTo, string sConnectorType, string sConnectorStereotype, string sAlias, bool bConnectorMustBeUniqueOfItsType, out bool bConnectorAlreadyExists, bool bQuietMode = false)
		{
			StereotypeName lnStereotype = new StereotypeName(sConnectorStereotype);
			bConnectorAlreadyExists = false;
			bool result;
			if (bConnectorMustBeUniqueOfItsType)
			{
				foreach (object obj in elmFrom.Connectors)
				{
					Connector connector = (Connector)obj;
					if (connector.SupplierID == elmTo.ElementID)
					{
						if (!string.IsNullOrEmpty(sConnectorStereotype))
						{
							if (connector.Stereotype == lnStereotype.BareName)
							{
								bConnectorAlreadyExists = true;
								result = true;
								return result;
							}
						}
						else if (!string.IsNullOrEmpty(sConnectorType) && connector.Type == sConnectorType)
						{
							bConnectorAlreadyExists = true;
							result = true;
							return result;
						}
					}
				}
			}
			result = ConnectorHelper.AddNewConnector(elmFrom, elmTo.ElementID, sConnectorType, lnStereotype, sAlias, bQuietMode);
			return result;
		}
		/// <summary>
		/// Adds through elmFrom.Connectors, so elmFrom becomes the client. Stereotype receives the
		/// qualified name and StereotypeEx the bare one. Any exception is caught, logged with the
		/// target element looked up by ID unless bQuietMode is set, and reported as false.
		/// </summary>
		internal static bool AddNewConnector(Element elmFrom, int iToObjectId, string sConnectorType, StereotypeName lnStereotype, string sAlias, bool bQuietMode = false)
		{
			bool result;
			try
			{
				Connector connector = elmFrom.Connectors.AddNew("", sConnectorType);
				connector.SupplierID = iToObjectId;
				connector.Stereotype = lnStereotype.QualifiedName;
				connector.StereotypeEx = lnStereotype.BareName;
				if (!string.IsNullOrEmpty(sAlias))
				{
					connector.Alias = sAlias;
				}
				connector.Update();
			}
			catch (Exception)
			{
				if (!bQuietMode)
				{
					Element elementByID = RepositoryManager.Instance.Repository.GetElementByID(iToObjectId);
					Logger.LogError("Could not add a " + ConnectorHelper.DescribeConnector(elmFrom, elementByID, lnStereotype.BareName), false);
				}
				result = false;
				return result;
			}
			result = true;
			return result;
		}
		/// <summary>
		/// Deletion goes through the client element's Connectors collection by position, so the
		/// loop counts the index until the IDs match. If no connector matches, nothing is deleted
		/// and true is still returned; any exception, such as one from a missing client element,
		/// gives false.
		/// </summary>
		public static bool DeleteConnector(Connector cToBeDeleted)
		{
			bool result;
			try
			{
				Element elementByID = RepositoryManager.Instance.Repository.GetElementByID(cToBeDeleted.ClientID);
				short num = 0;
				foreach (object obj in elementByID.Connectors)
				{
					Connector connector = (Connector)obj;
					if (connector.ConnectorID == cToBeDeleted.ConnectorID)
					{
						elementByID.Connectors.Delete(num);
						elementByID.Update();
						break;
					}
					num += 1;
				}
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Rebuilds the conveyed list in its original order with matches by ID swapped, so [A, B,
		/// C] with B replaced by D becomes [A, D, C]. All items are deleted back to front, which
		/// keeps the remaining indices valid, and are then re-added by GUID and saved. If nothing
		/// matches, the same items are written back.
		/// </summary>
		internal static bool ReplaceConveyedItem(Connector c, Element eConveyedElementToBeReplaced, Element eNewConveyedElement)
		{
			List<Element> list = new List<Element>();
			bool result;
			try
			{
				foreach (Element element in c.ConveyedItems)
				{
					list.Add((element.ElementID != eConveyedElementToBeReplaced.ElementID) ? element : eNewConveyedElement);
				}
				for (short num = (short)(c.ConveyedItems.Count - 1); num >= 0; num -= 1)
				{
					c.ConveyedItems.DeleteAt(num, true);
				}
				foreach (Element current in list)
				{
					c.ConveyedItems.AddNew(current.ElementGUID, null);
				}
				c.Update();
			}
			catch (Exception)
			{
				result = false;
				return result;
			}
			result = true;
			return result;
		}
		/// <summary>
		/// A connector ID that resolves to null gives false before anything is changed.
		/// </summary>
		internal static bool ChangeConnectorTypeById(int connectorId, ModelingItemType NewConnectorMIT, bool bReverse, TypeChangeMode mode)
		{
			Connector connector = RepositoryManager.Instance.Repository.GetConnectorByID(connectorId);
			return connector != null && ConnectorHelper.ApplyConnectorType(connector, NewConnectorMIT, bReverse, mode);
		}
		/// <summary>
		/// In the two CheckLocks modes both ends must exist and be unlocked, and
		/// CheckLocksAndPreviewOnly stops there with true, changing nothing. Other modes skip the
		/// lock check. The API receives ItemFQStereotype while the SQL row gets ItemStereotype.
		/// </summary>
		internal static bool ApplyConnectorType(Connector c, ModelingItemType NewConnectorMIT, bool bReverse, TypeChangeMode mode)
		{
			bool result;
			try
			{
				if (c == null)
				{
					result = false;
				}
				else
				{
					string text;
					string text2;
					int num;
					string text3;
					if (mode == TypeChangeMode.CheckLocksAndChangeType || mode == TypeChangeMode.CheckLocksAndPreviewOnly)
					{
						Repository eaRepo = RepositoryManager.Instance.Repository;
						Element elementByID = eaRepo.GetElementByID(c.ClientID);
						Element elementByID2 = eaRepo.GetElementByID(c.SupplierID);
						if (elementByID == null || elementByID2 == null)
						{
							result = false;
							return result;
						}
						if (!ConnectorHelper.IsElementEditable(elementByID) || !ConnectorHelper.IsElementEditable(elementByID2))
						{
							result = false;
							return result;
						}
					}
					if (mode == TypeChangeMode.CheckLocksAndPreviewOnly)
					{
						result = true;
					}
					else
					{
						c.Type = "";
						c.Stereotype = "";
						c.StereotypeEx = "";
						c.Type = NewConnectorMIT.ItemType;
						c.Stereotype = NewConnectorMIT.ItemFQStereotype;
						if (bReverse)
						{
							int clientID = c.ClientID;
							c.ClientID = c.SupplierID;
							c.SupplierID = clientID;
						}
						// The SQL row write comes after Update, so its columns hold the last
						// values stored for this connector.
						c.Update();
						ConnectorHelper.GetConnectorEndStyles(c, out text, out text2);
						ConnectorHelper.GetDestIsAggregate(c, NewConnectorMIT.ItemStereotype, out num);
						ConnectorHelper.BuildMidLabel(c.Type, NewConnectorMIT.ItemStereotype, out text3);
						ConnectorHelper.WriteConnectorRow(c.ConnectorID, c.Type, NewConnectorMIT.ItemStereotype, text, text2, num, text3);
						result = true;
					}
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// A locked element logs an error and gives false; when running as an add-in, the element
		/// is also shown in the project view first.
		/// </summary>
		internal static bool IsElementEditable(Element element)
		{
			bool result;
			if (element.Locked)
			{
				if (!ProductComponent.Current.IsNotAddIn)
				{
					RepositoryManager.Instance.Repository.ShowInProjectView(element);
				}
				Logger.LogError("Element '" + element.Name + "' is locked. Its connector cannot be changed.", false);
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Performs the same retyping as ApplyConnectorType from plain strings, but without any
		/// lock check. An unqualified stereotype is logged and rejected before any property
		/// changes.
		/// </summary>
		internal static bool UpdateConnector(Connector c, string newType, string newStereotype, bool bReverse)
		{
			bool result;
			try
			{
				_ = RepositoryManager.Instance;
				StereotypeName lnStereotype = new StereotypeName(newStereotype);
				if (lnStereotype.IsUnqualified())
				{
					Logger.LogError("Invalid target connector stereotype: " + newStereotype, false);
					result = false;
				}
				else
				{
					c.Type = "";
					c.Stereotype = "";
					c.StereotypeEx = "";
					c.Type = newType;
					c.Stereotype = lnStereotype.QualifiedName;
					if (bReverse)
					{
						int clientID = c.ClientID;
						c.ClientID = c.SupplierID;
						c.SupplierID = clientID;
					}
					c.Update();
					string text;
					string text2;
					ConnectorHelper.GetConnectorEndStyles(c, out text, out text2);
					int num;
					ConnectorHelper.GetDestIsAggregate(c, lnStereotype.BareName, out num);
					string text3;
					ConnectorHelper.BuildMidLabel(c.Type, lnStereotype.BareName, out text3);
					ConnectorHelper.WriteConnectorRow(c.ConnectorID, c.Type, lnStereotype.BareName, text, text2, num, text3);
					result = true;
				}
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Wraps a bare stereotype in guillemets, so Flow becomes «Flow». Null or empty gives null,
		/// which WriteConnectorRow stores as an empty label.
		/// </summary>
		internal static void BuildMidLabel(string sType, string stereotypeNameWithoutQualifier, out string Btm_Mid_Label)
		{
			Btm_Mid_Label = (string.IsNullOrEmpty(stereotypeNameWithoutQualifier) ? null : ("«" + stereotypeNameWithoutQualifier + "»"));
		}
		/// <summary>
		/// Picks the SourceStyle and DestStyle strings by connector type. Aggregation, Composition
		/// and Nesting make only the source navigable; unlisted types such as Dependency fall to
		/// the default of a non-navigable source and a navigable destination.
		/// </summary>
		internal static void GetConnectorEndStyles(Connector c, out string SourceStyle, out string DestStyle)
		{
			string type = c.Type;
			switch (type)
			{
			case "ControlFlow":
			case "Generalization":
				SourceStyle = "Union=0;Derived=0;AllowDuplicates=0;";
				DestStyle = SourceStyle;
				break;
			case "Aggregation":
			case "Composition":
			case "Nesting":
				SourceStyle = "Union=0;Derived=0;AllowDuplicates=0;Owned=0;Navigable=Navigable;";
				DestStyle = "Union=0;Derived=0;AllowDuplicates=0;Owned=0;Navigable=Unspecified;";
				break;
			case "Association":
				SourceStyle = "Union=0;Derived=0;AllowDuplicates=0;Owned=0;Navigable=Unspecified;";
				DestStyle = SourceStyle;
				break;
			default:
				SourceStyle = "Union=0;Derived=0;AllowDuplicates=0;Owned=0;Navigable=Non-Navigable;";
				DestStyle = "Union=0;Derived=0;AllowDuplicates=0;Owned=0;Navigable=Navigable;";
				break;
			}
		}
		/// <summary>
		/// Sets 1 when the bare stereotype contains Aggregation or Composition. Only when there is
		/// no stereotype does the type decide, and then only the Aggregation type gives 1.
		/// </summary>
		private static void GetDestIsAggregate(Connector c, string stereotypeNameWithoutQualifier, out int DestIsAggregate)
		{
			DestIsAggregate = 0;
			if (!string.IsNullOrEmpty(stereotypeNameWithoutQualifier))
			{
				if (stereotypeNameWithoutQualifier.Contains("Aggregation") || stereotypeNameWithoutQualifier.Contains("Composition"))
				{
					DestIsAggregate = 1;
				}
			}
			else if (c.Type == "Aggregation")
			{
				DestIsAggregate = 1;
			}
		}
		/// <summary>
		/// Doubles single quotes for SQL literals, so it's becomes it''s; null stays null.
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			return (value == null) ? null : value.Replace("'", "''");
		}
		/// <summary>
		/// Builds one UPDATE for t_connector, with SourceIsNavigable=0 and DestIsNavigable=1 fixed
		/// for every type. A null text value concatenates as empty and is written as ''. Execute
		/// failures are logged and give false.
		/// </summary>
		private static bool WriteConnectorRow(int iConnectorID, string sType, string stereotypeNameWithoutQualifier, string SourceStyle, string DestStyle, int DestIsAggregate, string Btm_Mid_Label)
		{
			string commandText = string.Concat(new string[]
			{
				"UPDATE t_connector SET Connector_Type='",
				ConnectorHelper.EscapeSqlText(sType),
				"', Stereotype='",
				ConnectorHelper.EscapeSqlText(stereotypeNameWithoutQualifier),
				"', SourceStyle='",
				ConnectorHelper.EscapeSqlText(SourceStyle),
				"', DestStyle='",
				ConnectorHelper.EscapeSqlText(DestStyle),
				"', DestIsAggregate=",
				DestIsAggregate.ToString(),
				", SourceIsNavigable=0, DestIsNavigable=1, Btm_Mid_Label='",
				ConnectorHelper.EscapeSqlText(Btm_Mid_Label),
				"' WHERE Connector_ID=",
				iConnectorID.ToString()
			});
			bool result;
			try
			{
				RepositoryManager.Instance.Repository.Execute(commandText);
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.Message, false);
				result = false;
				return result;
			}
			result = true;
			return result;
		}
		/// <summary>
		/// Retypes only those connectors where this element is the supplier and both stereotype and
		/// type match exactly; each goes through UpdateConnector, whose result is ignored.
		/// </summary>
		internal static void ReplaceConnectorsOnElement(Element element, string oldType, string oldStereotype, string newType, string newStereotype, bool bReverse)
		{
			foreach (Connector connector in element.Connectors)
			{
				if (connector.SupplierID == element.ElementID && connector.Stereotype == oldStereotype && connector.Type == oldType)
				{
					ConnectorHelper.UpdateConnector(connector, newType, newStereotype, bReverse);
				}
			}
		}
	}
}
