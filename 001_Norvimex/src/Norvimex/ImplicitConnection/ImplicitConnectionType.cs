/*
 * Base for a kind of generated connector. A subclass decides which connectors to delete and which
 * to create, and UpdateImplicitConnectors runs deletion, then creation only if deletion succeeded.
 * A single type's connectors are recognized by an alias equal to GeneratedConnectorAlias, while
 * cross-type helpers use GeneratedConnectorChecker or a leading "°" alias. Static helpers delete
 * connectors element by element through EA collections, or by ID with a stored multi-statement SQL
 * script passed through DecryptSql.
 */
using System;
using System.Resources;
using Hierarchy;
using Norvimex.CoreTypeWrappers;
using Utilities;

namespace Norvimex.ImplicitConnection
{
	internal abstract class ImplicitConnectionType
	{
		/// <summary>
		/// This is the placeholder in the stored delete script that FastDeleteConnector replaces
		/// with the connector ID.
		/// </summary>
		private const string SqlVariable_ConnectorID = "#ConnectorID#";

		internal string GeneratedConnectorAlias;

		private static string sqlDeleteConnectorMultipleStatements = SqlQueryResources.Queries.DeleteConnectorQuery;
		/// <summary>
		/// Filled on first use by the property below, so DecryptSql runs once per process.
		/// </summary>
		private static string _DecryptedSqlDeleteConnectorMultipleStatements = null;

		internal abstract bool DeleteImplicitConnectorsThatShouldNoLongerExist(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false);
		internal abstract bool GenerateMissingImplicitConnectors(LNProgressTracker progressTrackerL2, bool bRefreshOpenDiagrams = false);

		internal bool IsEnabled = true;

		protected string _sConnectorType;
		protected const string SqlVariable_Stereotype = "#stereotype#";

		/// <summary>
		/// These static initializers read RepositoryHolder.Connection once, when the type is first
		/// used, so the connection must already be set and later replacements are not seen.
		/// </summary>
		protected static App.DiagramMaintenance.RepositoryHolder eaRepo = App.DiagramMaintenance.RepositoryHolder.Connection;
		protected static App.DiagramMaintenance.EaDatabaseHelper eadbType = new App.DiagramMaintenance.EaDatabaseHelper(App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository);

		internal string Name;
		internal string ConnectorStereotype;

		internal ImplicitConnectionType(string sName, string sConnectorStereotype, string sGeneratedConnectorAlias)
		{
			this.Name = sName;
			this.ConnectorStereotype = sConnectorStereotype;
			this.GeneratedConnectorAlias = sGeneratedConnectorAlias;
		}


		private static string DecryptedSqlDeleteConnectorMultipleStatements
		{
			get
			{
				if (_DecryptedSqlDeleteConnectorMultipleStatements == null)
				{
					_DecryptedSqlDeleteConnectorMultipleStatements = DecryptSqlStatement(ImplicitConnectionType.sqlDeleteConnectorMultipleStatements);
				}
				return _DecryptedSqlDeleteConnectorMultipleStatements;
			}
		}

		internal static string DecryptSqlStatement(string sPotentiallyEncryptedSqlSelectStatement)
		{
			return App.DiagramMaintenance.NoteQueryParser.DecryptSql(sPotentiallyEncryptedSqlSelectStatement);
		}



		internal static bool IsGeneratedConnectorOfSomeType(EA.Connector c)
		{
			return Norvimex.Utilities.GeneratedConnectorChecker.IsGeneratedConnector(c);
		}

		/// <summary>
		/// The type is resolved from ConnectorStereotype on first read and cached; a null result is
		/// not cached and is resolved again next time.
		/// </summary>
		protected string ConnectorType
		{
			get
			{
				if (_sConnectorType != null)
				{
					return _sConnectorType;
				}
				return _sConnectorType = Norvimex.Utilities.ConnectorTypeResolver.GetConnectorType(ConnectorStereotype);
			}
		}

		internal virtual bool UpdateImplicitConnectors(LNProgressTracker progressTrackerL1)
		{
			bool bSuccess = false;
			// Two steps are tracked; the position advances after each even when generation is
			// skipped, so the tracker always ends at 2.
			var progressTracker = new SubProgressTracker(progressTrackerL1, 2, ReportPlacement.NoReport);

			bSuccess = DeleteImplicitConnectorsThatShouldNoLongerExist(progressTracker);
			progressTracker.IncrementLocalPositionAndReportProgress();
			if (bSuccess)
			{
				bSuccess = GenerateMissingImplicitConnectors(progressTracker);
			}
			progressTracker.IncrementLocalPositionAndReportProgress();

			return bSuccess;
		}


		protected bool DeleteImplicitConnector(out bool bConnectorFoundAndDeleted, int iFromObjectID, int iToObjectId)
		{
			EA.Element elmFrom = eaRepo.ElementRepository.GetElementByID(iFromObjectID);
			return DeleteImplicitConnectionsForConnectionEnds(out bConnectorFoundAndDeleted, elmFrom, ConnectorStereotype, iToObjectId);
		}

		/// <summary>
		/// Removes connectors of elm whose alias equals GeneratedConnectorAlias and, unless iToID
		/// is -1, whose SupplierID equals iToID. The return value only says whether the collection
		/// could be walked. bConnectorFoundAndDeleted is true only if something was deleted and the
		/// element's Update succeeded.
		/// </summary>
		internal bool DeleteImplicitConnectionsForConnectionEnds(out bool bConnectorFoundAndDeleted, EA.Element elm, string sConnectorStereotype, int iToID = -1)
		{
			bConnectorFoundAndDeleted = false;
			bool bSuccessAccessingCollection = false;
			bool bDeletedAConnector = false;


			if (elm == null)
			{
				return false;
			}
			EA.Collection connectorsCollection = elm.Connectors;

			try
			{
				// Iterating backwards keeps each Delete from shifting positions still to visit;
				// positions are cast to short for the collection API.
				for (int i = connectorsCollection.Count - 1; i >= 0; i--)
				{
					short shortConnectorPosition = (short)i; // the collection ordinal
					EA.Connector conn = connectorsCollection.GetAt(shortConnectorPosition);
					if (conn.Alias == GeneratedConnectorAlias)
					{
						if (iToID == -1 || iToID == conn.SupplierID)
						{
							connectorsCollection.Delete(shortConnectorPosition);
							bDeletedAConnector = true;
						}
					}
				}
				// This is reached only without an exception; any exception leaves it false, which
				// skips Update and shows the error.
				bSuccessAccessingCollection = true;
			}
			catch (Exception)
			{ }

			if (bDeletedAConnector && bSuccessAccessingCollection)
			{
				if (elm.Update())
				{
					bConnectorFoundAndDeleted = true;
				}
			}
			if (!bSuccessAccessingCollection)
			{
				MessageHelper.ShowError(
					"Could not delete generated connectors for element "
						+ elm.Name + " {" + elm.ElementGUID + "}", false);
			}

			return bSuccessAccessingCollection;
		}

		internal void WriteError_CouldNotDeleteConnectionsThatShouldNoLongerExist()
		{
			MessageHelper.ShowError("Could not delete connections that should no longer exist", false);
		}


		internal bool ImplicitEntityAggregationConnectionExists(App.DiagramMaintenance.ConnectorEnds2 eaConnectorEnds)
		{
			// Counts connectors with one of the three listed stereotypes running from the start
			// object to the end object; the integer IDs are concatenated into the SQL.
			string sqlIfEntityAlreadyHasAnAggregationConnectorOf = @"SELECT COUNT (*)
	AS RRRESULTTT
	FROM t_connector c
	WHERE
		c.Stereotype IN ('LABN_Aggregation', 'LABN_Composition', 'LABN_Ownership') 
		AND c.Start_Object_ID = "
			+ eaConnectorEnds.StartObjectId
			+ " AND c.End_Object_ID = "
			+ eaConnectorEnds.EndObjectId;

			int intResult = 0;
			try
			{
				intResult = App.DiagramMaintenance.NoteQueryParser.ExecuteScalarInteger(sqlIfEntityAlreadyHasAnAggregationConnectorOf);
			}
			catch (Exception)
			{
				// A failing query is treated as "no such connector".
				return false;
			}
			return intResult > 0;
		}

		protected bool CreateImplicitConnector(int iFromObjectID, int iToObjectId)
		{
			EA.Element elmFrom = eaRepo.ElementRepository.GetElementByID(iFromObjectID);

			Norvimex.Utilities.StereotypeNames connectorProperties
				= new Norvimex.Utilities.StereotypeNames(
					ConnectorStereotype);

			// The generated alias is stored on the new connector so later delete passes of this
			// type recognize it.
			return App.DiagramMaintenance.ConnectorCreator.CreateConnector(
				elmFrom,
				iToObjectId,
				this.ConnectorType,
				connectorProperties,
				this.GeneratedConnectorAlias,
				true);
		}

		/// <summary>
		/// Only the open diagram is affected: every link whose connector alias starts with "°" is
		/// hidden or shown. The method returns false when no diagram is open.
		/// </summary>
		internal static bool SetGeneratedConnectorsHiddenInCurrentDiagram(bool bHide)
		{
			EA.Repository repo = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository;
			EA.Diagram currentDiagram = App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetCurrentDiagram();
			if (currentDiagram == null)
			{
				return false;
			}
			foreach (EA.DiagramLink dl in currentDiagram.DiagramLinks)
			{
				int linkConnectorId = dl.ConnectorID;
				EA.Connector connector = repo.GetConnectorByID(linkConnectorId);

				if (connector.Alias.StartsWith("°"))
				{
					dl.IsHidden = bHide;
					dl.Update();
				}
			}
			currentDiagram.Update();
			return true;
		}



		internal static bool DeleteGeneratedConnections(string sConnectorStereotype, LNProgressTracker progressTrackerL1, bool bRefreshOpenDiagrams = false)
		{
			bool bSuccess = true;
			try
			{
				progressTrackerL1.Report_DeletionOfGeneratedConnectors();

				// Selects elements that start a connector with the given stereotype whose StyleEx
				// contains alias=°, using the database's LIKE wildcard on both sides.
				string sqlElementsWithGeneratedStereotypedConnectors
					 = "select * from t_object where t_object.Object_ID in (select Start_Object_ID "
						 + "from t_connector where t_connector.Stereotype='" + (sConnectorStereotype ?? "").Replace("'", "''")
						 + "' and t_connector.StyleEx like '" + eadbType.LikeWildcard + "alias=°" + eadbType.LikeWildcard + "')";

				EA.Collection elementsWithConnectorsToDelete =
					App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.GetElementSet(sqlElementsWithGeneratedStereotypedConnectors, 2);

				LNProgressTracker progressTrackerL2
					= new SubProgressTracker(
						progressTrackerL1, elementsWithConnectorsToDelete.Count, ReportPlacement.ReportLocalPosition);

				foreach (EA.Element elm in elementsWithConnectorsToDelete)
				{
					if (ProgressTracker.IsCancelled)
					{
						// Cancelling returns early, skipping both the error message and the
						// diagram refresh.
						return false;
					}
					if (!DeleteGeneratedConnectionsForElement(elm))
					{
						bSuccess = false;
						break;
					}
					bSuccess = true;
					progressTrackerL2.IncrementLocalPositionAndReportProgress();
				}
			}
			catch (Exception)
			{
				bSuccess = false;
			}
			if (!bSuccess)
			{
				MessageHelper.ShowError("Could not delete generated connections", false);
			}
			// Open diagrams are refreshed after success or failure, regardless of
			// bRefreshOpenDiagrams.
			App.DiagramMaintenance.RepositoryHolder.Connection.ElementRepository.RefreshOpenDiagrams(true);
			return bSuccess;
		}

		/// <summary>
		/// Removes every connector that GeneratedConnectorChecker recognizes, whatever its
		/// stereotype, then saves the element without checking Update's result.
		/// </summary>
		internal static bool DeleteGeneratedConnectionsForElement(EA.Element elm)
		{
			bool bSuccessAccessingCollection = false;

			if (elm == null)
			{
				return false;
			}

			EA.Collection connectorsCollection = elm.Connectors;
			short shortPosition = 0;
			try
			{
				for (int i = connectorsCollection.Count - 1; i >= 0; i--)
				{
					shortPosition = (short)i;
					EA.Connector conn = connectorsCollection.GetAt(shortPosition);
					if (IsGeneratedConnectorOfSomeType(conn))
					{
						connectorsCollection.Delete(shortPosition);
					}
				}
				bSuccessAccessingCollection = true;
			}
			catch (Exception)
			{ }

			if (bSuccessAccessingCollection)
			{
				elm.Update();
			}
			else
			{
				MessageHelper.ShowError(
					"Could not delete generated connectors for element "
						+ elm.Name + " {" + elm.ElementGUID + "}", false);
			}

			return bSuccessAccessingCollection;
		}

		internal static bool FastDeleteConnector(int iConnectorID)
		{
			try
			{
				// The cached script gets the ID substituted and is split at each ';' into
				// statements run in turn. For ID 42, every #ConnectorID# becomes 42. Statements
				// already executed before an exception are not undone here.
				string[] arraySQLs = ImplicitConnectionType.DecryptedSqlDeleteConnectorMultipleStatements
					.Replace(ImplicitConnectionType.SqlVariable_ConnectorID, iConnectorID.ToString())
					.Split(new char[] { ';' });

				foreach (string sSQL in arraySQLs)
				{
					App.DiagramMaintenance.NoteQueryParser.ExecuteSql(sSQL);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
