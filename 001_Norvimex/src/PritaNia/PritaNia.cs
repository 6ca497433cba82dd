using EA;
using EaIntegration;
using System;
using System.Windows.Forms;

namespace PritaNia
{
	/// <summary>
	/// Enterprise Architect creates this class through COM and calls its public methods by their
	/// EA_ names, so it must stay public and the method names and signatures must stay as they are.
	/// </summary>
	public class PritaNia
	{
		/// <summary>
		/// Has no body. The callbacks that call it first gain no behaviour from the call, so
		/// removing or keeping it changes nothing they return.
		/// </summary>
		public void OnDebug()
		{
		}

		/// <summary>
		/// COM creation needs this public parameterless constructor. The field initialisers below
		/// run before its body, so all three handlers exist before any callback arrives.
		/// </summary>
		public PritaNia()
		{
		}

		/// <summary>
		/// One instance of each handler per add-in object. Any state they keep lasts from the first
		/// callback until the object is released.
		/// </summary>
		internal NorvimexMenu MenuHandler = new NorvimexMenu();
		internal EaMenuHandler LicenseHandler = new EaMenuHandler();
		internal EaEventHandler EventRouter = new EaEventHandler();

		/// <summary>
		/// This function is a mandatory function called by the Sparx Enterprise Architect add-in to verify
		/// with which add-in the public methods are shared. This basically returns the add-in name.
		/// </summary>
		public String EA_GetSharedAddinName(Repository repo)
		{
			OnDebug();
			return LicenseHandler.GetRootName(repo);
		}

		/// <summary>
		/// Provides a human redable description of the licensed features for the given sAddInKey
		/// </summary>
		public String EA_AddinLicenseGetDescription(Repository repo, String sAddinKey)
		{
			OnDebug();
			return LicenseHandler.GetAddInTitle(repo, sAddinKey);
		}

		/// <summary>
		/// Performs license validation for the given sAddInKey.
		/// </summary>
		public bool EA_AddInLicenseValidate(Repository repo, String sAddinKey)
		{
			OnDebug();
			return LicenseHandler.RegisterAddIn(repo, sAddinKey);
		}

		/// <summary>
		/// Returns the technologies provided by the add-in.
		/// </summary>
		public object EA_OnInitializeTechnologies(Repository repo)
		{
			OnDebug();
			return LicenseHandler.StartAddIn(repo);
		}

		/// <summary>
		/// Returns the ribbon category in which the add-in appears.
		/// </summary>
		public string EA_GetRibbonCategory(Repository repo)
		{
			OnDebug();
			return LicenseHandler.GetStartCommand(repo);
		}

		/// <summary>
		/// Called when Enterprise Architect loads the add-in.
		/// </summary>
		public string EA_Connect(Repository repo)
		{
			OnDebug();
			return LicenseHandler.GetModelVersion(repo);
		}

		/// <summary>
		/// This event is raised when Enterprise Architect opens a model/project.
		/// </summary>
		/// <param name="repo">The Repository context.</param>

		public void EA_FileOpen(Repository repo)
		{
			OnDebug();
			LicenseHandler.Synchronize(repo);
		}

		/// <summary>
		/// This event is raised when Enterprise Architect is about to close.
		/// </summary>
		public void EA_Disconnect()
		{
			OnDebug();
			// This callback gets no repository, so any cleanup done here cannot reach the model.
			LicenseHandler.CollectGarbage();
		}

		/// <summary>
		/// This event is raised when Enterprise Architect closes a model/project.
		/// </summary>
		/// <param name="repo">The Repository context.</param>

		public void EA_FileClose(Repository repo)
		{
			OnDebug();
			LicenseHandler.OnModelChanged(repo);
		}

		//
		// This function is called whenever a different item is selected
		//
		public void EA_OnContextItemChanged(Repository repo, string GUID, ObjectType ot)
		{
			OnDebug();
			EventRouter.DispatchItemSelected(repo, GUID, ot);
		}

		public void EA_OnNotifyContextItemModified(Repository repo, string GUID, ObjectType ot)
		{
			// Unlike the selection callback above, this one goes to the router without calling
			// OnDebug.
			EventRouter.HandlePostItemChange(repo, GUID, ot);
		}

		/// <summary>
		/// Called when a line of an output tab is double-clicked.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="id">The identifier of the clicked line.</param>
		/// <param name="tabName">The Output view name.</param>
		/// <param name="lineText">The Output view line text</param>

		public Boolean EA_OnOutputItemDoubleClicked(Repository repo, String tabName, String lineText, long id)
		{
			// The parameter order (repository, tab name, line text, id) is bound by position, so
			// reordering it would pass wrong values.
			return EventRouter.HandleInvalidConnectionsTab(repo, tabName, lineText, id);
		}

		/// <summary>
		/// Called when a line of an output tab is clicked.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="id">The identifier of the clicked line.</param>
		/// <param name="tabName">The Output view name.</param>
		/// <param name="lineText">The Output view line text</param>

		public Boolean EA_OnOutputItemClicked(Repository repo, String tabName, String lineText, long id)
		{
			// Same parameter order as the double-click callback above. The router's boolean result
			// is returned to the tool unchanged.
			return EventRouter.HandleTabItemDoubleClick(repo, tabName, lineText, id);
		}

		/// <summary>
		/// Called before a connector (such as an Association or Dependency) is created.
		/// Return false to indicate that the connector should not be created.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="Info">Provides information about the Connector.</param>
		public Boolean EA_OnPreNewConnector(Repository repo, EventProperties Info)
		{
			return EventRouter.ValidateConnectorEvent(repo, Info);
		}

		/// <summary>
		/// Called after a connector (such as an Association or Dependency) is created.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="Info">Provides information about the Connector.</param>
		public Boolean EA_OnPostNewConnector(Repository repo, EventProperties Info)
		{
			// Whatever the router returns is handed back to the tool as is. No check is made here.
			return EventRouter.AllowConnectorChange(repo, Info);
		}

		/// <summary>
		/// Called before a new element is created.
		/// Return false to indicate that the element should not be created.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="Info">Provides information about the Element.</param>
		public Boolean EA_OnPreNewElement(Repository repo, EventProperties Info)
		{
			return EventRouter.CheckElementChangeAllowed(repo, Info);
		}

		/// <summary>
		/// Called after a new element is created.
		/// </summary>
		/// <param name="Repository">The Repository context.</param>
		/// <param name="Info">Provides information about the Element.</param>
		public Boolean EA_OnPostNewElement(Repository Repository, EventProperties Info)
		{
			return EventRouter.CanEditElement(Repository, Info);
		}

		/// <summary>
		/// Called before a new diagram is created.
		/// Return false to indicate that the diagram should not be created.
		/// </summary>
		/// <param name="Repository">The Repository context.</param>
		/// <param name="Info">Provides information about the Diagram.</param>
		public Boolean EA_OnPreNewDiagram(Repository Repository, EventProperties Info)
		{
			return EventRouter.OnPreNewDiagram(Repository, Info);
		}

		/// <summary>
		/// Called after a new diagram is created.
		/// </summary>
		/// <param name="Repository">The Repository context.</param>
		/// <param name="Info">Provides information about the Diagram.</param>
		public Boolean EA_OnPostNewDiagram(Repository Repository, EventProperties Info)
		{
			return EventRouter.OnPostNewDiagram(Repository, Info);
		}

		/// <summary>
		/// Returns the add-in's menu items for the given menu location.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="menuLocation">The menu location of the current selection</param>
		/// <param name="menuName">The menu name of the current selection</param>
		/// <returns>The menu items to show.</returns>
		public object EA_GetMenuItems(Repository repo, String menuLocation, String menuName)
		{
			// Returns object rather than a string because the menu result can be a single caption
			// or an array of captions.
			return MenuHandler.GetMenuItems(repo, menuLocation, menuName);
		}

		/// <summary>
		/// This function gets the current Enabled and Checked states of the selected menu item.
		/// This allows the Add-In to control what menu options are available at what times.
		/// It is called every time the add-in Menu is open, to check the state of each menu item in turn.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="MenuLocation">The Menu Location.</param>
		/// <param name="MenuItem">The parent menu name.</param>
		/// <param name="ItemName">The Menu item to update.</param>
		/// <param name="IsChecked">The check property of the menu.</param>
		/// <param name="IsEnabled">Is the menu option enabled.</param>
		public void EA_GetMenuState(Repository repo, String MenuLocation, String MenuItem, String ItemName, ref bool IsEnabled, ref bool IsChecked)
		{
			// IsEnabled and IsChecked are passed by reference so the handler's settings reach the
			// menu. If the handler does not assign them, they keep the values the tool passed in.
			MenuHandler.UpdateMenuItemState(repo, MenuLocation, MenuItem, ItemName, ref IsEnabled, ref IsChecked);
		}

		/// <summary>
		/// Handles a click on one of the add-in's menu items.
		/// </summary>
		/// <param name="repo">The Repository context.</param>
		/// <param name="MenuLocation">The Menu Location.</param>
		/// <param name="MenuName">The Menu Item caption.</param>
		/// <param name="ItemName">The Menu Item clicked.</param>
		public void EA_MenuClick(Repository repo, String MenuLocation, String MenuName, String ItemName)
		{
			// ItemName is the clicked entry and MenuName its parent caption. Both are passed
			// through unchanged for the handler to match against.
			MenuHandler.HandleMenuItemClick(repo, MenuLocation, MenuName, ItemName);
		}
	}
}
