/*
 * Builds a graph of connectors over a generalization hierarchy by pushing each connector defined
 * on a parent element down to that parent's children. ConnectorGraphBuilder owns the
 * specialization registry, the GeneralizationHierarchy built on it and a ConnectorIndex, and
 * ProcessAllRoots walks each hierarchy entry depth first. For every child, the parent's
 * source-side and target-side connectors in the index are copied as LogicalConnector instances
 * with the child at one end. These copies are added back into the same index, so a connector
 * derived for a child is found again when that child is visited as a parent. LogicalElement forms
 * the tree and registers each node it creates in the registry it is given; AddEndConnection and
 * AddSiblingConnections store a derived connector only when the builder's registry contains at
 * least one of its end IDs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Compression;
using MetamodelHierarchy;
namespace LogicalMetamodel {
	/// <summary>
	/// Keys each connector by its short comma-delimited string. It also keeps two lookups from
	/// element ID to that element's connectors, keyed by connector hash code: one for the source
	/// end and one for the target end.
	/// </summary>
	class ConnectorIndex: Dictionary<string, ConnectorCatalog.ConnectorLink>
	{
		internal void AddConnection(int iSourceElementID
		
, int iTargetElementID, ConnectorCatalog.ConnectorLink
		theLogicalMetamodelConnection
		)
		{
			// Each of the three insertions has its own try block. An exception from one Add, such
			// as a duplicate key, is swallowed and does not stop the other two. A connector whose
			// string is already in the main dictionary is still entered into the source and target
			// lookups.
			try
			{

				Add(
					theLogicalMetamodelConnection.AsShortCommaDelimitedString()
					, theLogicalMetamodelConnection);
			}
			catch (Exception)
			{                 }


			try
			{
				SpecializationMap sourceConnections = null;
				// The per-element map is created the first time an element ID shows up as a source
				// and is reused after that.
				if (!SourceIndex.TryGetValue(iSourceElementID, out sourceConnections))
				{
					sourceConnections = new SpecializationMap();


					SourceIndex.Add(iSourceElementID
						, sourceConnections

					);

				}


				// The key is GetHashCode. For a LogicalConnector without a ConnectorId, that hash
				// mixes the string with both end IDs, so copies of one canonical connector made
				// for different children get different keys.
				sourceConnections.Add(
					theLogicalMetamodelConnection.GetHashCode()
					, theLogicalMetamodelConnection);
			}
			catch (Exception)
			{                 }


			try
			{
				SpecializationMap targetConnections = null;
				if (!TargetIndex.TryGetValue(iTargetElementID, out targetConnections))
				{
					targetConnections = new SpecializationMap();




					TargetIndex.Add(iTargetElementID
						, targetConnections

					);

				}


				targetConnections.Add(
					theLogicalMetamodelConnection.GetHashCode()
					, theLogicalMetamodelConnection);
			}
			catch (Exception)
			{                 }


		}




		internal SpecializationGroupMap SourceIndex = new SpecializationGroupMap();

		internal SpecializationGroupMap TargetIndex = new SpecializationGroupMap();

	}

	/// <summary>
	/// A connector derived from a canonical one by putting child elements at one or both ends. Its
	/// string has the form Stereotype,Type,SourceStereotype,SourceType,TargetStereotype,TargetType,
	/// and that string drives its hash and equality.
	/// </summary>
	class LogicalConnector : ConnectorCatalog.ConnectorLink
	{
		internal string Stereotype ;
		internal string Type;

		internal string SourceStereotype ;
		internal string SourceType;

		internal string TargetStereotype ;
		internal string TargetType ;

		internal LogicalConnector(LogicalElement parentLogicalMetamodelElement
			, LogicalElement childLogicalMetamodelElement
			, ConnectorCatalog.ConnectorLink parentCanonicalConnector,

			ConnectorCatalog.ConnectorEnd connectionEndSide)
		{


			// The parent's string must have at least six comma-separated fields in the same order:
			// 0-1 are the connector's own stereotype and type, 2-3 the source end, and 4-5 the
			// target end. None of these values may contain a comma.
			string[] parentDelimiters = parentCanonicalConnector.AsShortCommaDelimitedString()
				.Split(new char[] { ','});

			Stereotype = parentDelimiters[0];
			Type = parentDelimiters[1];


			// With Source, the child takes the source end and the target is copied from the parent
			// connector; a parent connector A->B and child A1 give A1->B. Otherwise the child
			// becomes the target, so the same connector and child B1 give A->B1.
			if (connectionEndSide == 

					ConnectorCatalog.ConnectorEnd.Source
				)
			{

				SourceStereotype = childLogicalMetamodelElement.Stereotype;
				SourceType = childLogicalMetamodelElement.Type;

				SourceElementId = childLogicalMetamodelElement.ElementId;


				TargetStereotype = parentDelimiters[4];
				TargetType = parentDelimiters[5];

				TargetElementId = parentCanonicalConnector.TargetElementId;

			}
			else

			{
				SourceStereotype = parentDelimiters[2];
				SourceType = parentDelimiters[3];


				SourceElementId = parentCanonicalConnector.SourceElementId;

				TargetStereotype = childLogicalMetamodelElement.Stereotype;
				TargetType = childLogicalMetamodelElement.Type;

				TargetElementId = childLogicalMetamodelElement.ElementId;
			}



			// An end counts as abstract only when its stereotype is exactly LNMT_AbstractMME. For
			// the end filled by the child, this is the child's own stereotype, not the parent's.
			sourceElementIsAbstract =

				"LNMT_AbstractMME"

				==  SourceStereotype;

			targetElementIsAbstract =

				"LNMT_AbstractMME"

				== TargetStereotype;
			// This must run after all six fields are set, because the cached string feeds
			// GetHashCode and Equals.
			BuildShortCommaDelimitedString();
		}






		/// <summary>
		/// Used for connectors whose canonical source and target are the same element. Both ends
		/// come from the two given children; only the connector's stereotype and type come from the
		/// parent connector, and the parent element argument is not read.
		/// </summary>
		internal LogicalConnector(LogicalElement parentLogicalMetamodelElement
			, LogicalElement childLogicalMetamodelElement1
			, LogicalElement childLogicalMetamodelElement2
			, ConnectorCatalog.ConnectorLink parentCanonicalConnector)
		{
			string[] parentDelimiters = parentCanonicalConnector.AsShortCommaDelimitedString()
				.Split(new char[] {',' });

			Stereotype = parentDelimiters[0];
			Type = parentDelimiters[1];

			SourceStereotype = childLogicalMetamodelElement1.Stereotype;
			SourceType = childLogicalMetamodelElement1.Type;

			SourceElementId = childLogicalMetamodelElement1.ElementId;


			TargetStereotype = childLogicalMetamodelElement2.Stereotype;
			TargetType = childLogicalMetamodelElement2.Type;

			TargetElementId = childLogicalMetamodelElement2.ElementId;



			sourceElementIsAbstract =

				"LNMT_AbstractMME"

				== SourceStereotype;

			targetElementIsAbstract =

				"LNMT_AbstractMME"

				== TargetStereotype ;
			BuildShortCommaDelimitedString();
		}


		internal override string StereotypeString
		{
			get
			{

				return Stereotype;
			}
		}



		internal override string TypeString
		{
			get
			{

				return Type;
			}
		}


		private void BuildShortCommaDelimitedString()
		{

			asShortCommaDelimitedString = Stereotype 
				+ ","
				+ Type
				+ ","
				+ SourceStereotype 
				+ ","
				+ SourceType 
				+ ","
				+ TargetStereotype 
				+ ","
				+ TargetType;
		}



		/// <summary>
		/// The value is computed on first call and cached, so later changes to ConnectorId or the
		/// end IDs do not change it. With ConnectorId 0 it is the string hash plus
		/// SourceElementId*100 plus TargetElementId: a string hash of 5000, source 3 and target 7
		/// give 5307. The sum wraps on overflow in the default unchecked context.
		/// </summary>
		public override int GetHashCode()
		{
			if (!hashCodeIsSet)
			{
				if (ConnectorId == 0)
				{
					string connectorName = AsShortCommaDelimitedString();
					hashCode = connectorName.GetHashCode() + SourceElementId * 100 + TargetElementId;
				}
				else
				{
					hashCode = ConnectorId;
				}

				hashCodeIsSet = true;
			}
			return hashCode;
		}


		public
			override
			bool Equals(object obj)
		{
			// Any LanguageMetamodelItem is accepted, but the runtime types must match exactly, so
			// a LogicalConnector never equals a plain link that has the same string.
			Norvimex.ModelingLanguage.LanguageMetamodelItem otherConnector =
				obj as Norvimex.ModelingLanguage.LanguageMetamodelItem;

			if (otherConnector == null)
			{
				return false;
			}

			if (this.GetType() !=
				obj.GetType()
				)
			{
				return false;
			}

			if (obj.GetType() == typeof(LogicalConnector))
			{
				LogicalConnector realObj = (LogicalConnector)obj;



				// Two LogicalConnectors are equal only when their strings and both end IDs match.
				// Other item types fall through to a comparison of strings alone.
				return AsShortCommaDelimitedString()
						.Equals(realObj.AsShortCommaDelimitedString())
					&& (SourceElementId == 

					realObj.sourceElementID

						)

					&& (TargetElementId

					==
					realObj.TargetElementId


					);
			}

			return AsShortCommaDelimitedString()
			.Equals(otherConnector.AsShortCommaDelimitedString());
		}


	}




	/// <summary>
	/// Holds the state shared by one graph build: the canonical connectors it was given, the
	/// registry, the hierarchy constructed on that registry, and the index that both seeds and
	/// collects connectors.
	/// </summary>
	class ConnectorGraphBuilder
	{
		internal ConnectorCatalog.CanonicalConnectorDictionary
		CanonicalConnectors
		;

		internal GeneralizationHierarchy ElementHierarchy;
		internal MmeSpecializationRegistry SpecializationRegistry;
		internal ConnectorIndex ConnectorIndex;






		internal ConnectorGraphBuilder(
			ConnectorCatalog.
				CanonicalConnectorDictionary

				theCanonicalConnectorDictionary)
		{
			CanonicalConnectors
				= theCanonicalConnectorDictionary;

			SpecializationRegistry = new MmeSpecializationRegistry();

			ElementHierarchy = new GeneralizationHierarchy(SpecializationRegistry);

			ConnectorIndex = new ConnectorIndex();
		}

		internal bool HierarchyIsValid()
		{
			// Delegates to the hierarchy's ResolveGeneralizations and passes its result straight
			// through.
			bool success = ElementHierarchy.ResolveGeneralizations();
			return success;
		}


		internal bool ProcessAllRoots()
		{
			// Each entry of the hierarchy is treated as a root and walked from depth 0. The method
			// reports true whatever ProcessElement did.
			foreach (KeyValuePair<int, LogicalElement> kvp in ElementHierarchy)
			{
				LogicalElement rootElement
					= kvp.Value;
				ProcessElement(rootElement, 0);
			}


			return true;
		}



		internal bool ProcessElement(

			LogicalElement parentLogicalMetamodelElement, int nbLoops = 0)
		{
			// The parent's connectors are looked up once, before its children are visited. success
			// and success2 record whether the parent appears as a source or as a target; a parent
			// with neither only recurses into its children.
			bool success;
			SpecializationMap sourceConnections;
			success = ConnectorIndex.SourceIndex.TryGetValue(parentLogicalMetamodelElement.ElementId,

				out sourceConnections
				);

			bool success2;
			SpecializationMap targetConnections;
			success2 = ConnectorIndex.TargetIndex.TryGetValue(parentLogicalMetamodelElement.ElementId,

				out targetConnections
				);

			foreach (LogicalElement childElement

				in parentLogicalMetamodelElement.Children)
			{
				if (success)
				{
					foreach (KeyValuePair<int, ConnectorCatalog.ConnectorLink> kvp in sourceConnections)
					{
						ConnectorCatalog.ConnectorLink theConnector = kvp.Value;

						// A connector whose source and target are the same element is spread
						// across the siblings. The current child becomes the source, and each
						// child, itself included, becomes a target in turn.
						if (theConnector.SourceElementId == theConnector.TargetElementId)
						{
							AddSiblingConnections(


								parentLogicalMetamodelElement

								, childElement
								, parentLogicalMetamodelElement.Children
								, theConnector);
						}
						else
						{
							AddEndConnection(parentLogicalMetamodelElement
								, childElement
								, theConnector

								, ConnectorCatalog.ConnectorEnd.Source
								);}

					}
				}

				// Target-side connectors never get the sibling expansion. Each one yields a single
				// copy with the current child as its target.
				if (success2)
				{
					foreach (KeyValuePair<int, ConnectorCatalog.ConnectorLink> kvp in targetConnections)
					{
						ConnectorCatalog.ConnectorLink theConnector = kvp.Value;
						AddEndConnection(parentLogicalMetamodelElement

							, childElement
							, theConnector

							, ConnectorCatalog.ConnectorEnd.Target
							);

					}
				}

				// Recursion continues only while nbLoops is below 10000. The call argument also
				// assigns nbLoops, so each later child at this level is passed a value one higher:
				// a call with nbLoops 0 and three children passes 1, 2 and 3.
				if (childElement != null
					&& childElement.Children != null
					&& nbLoops < 10000)
				{
					ProcessElement(childElement, nbLoops = nbLoops + 1);
				}

			}

			return true;
		}


		private bool AddSiblingConnections(

			LogicalElement parentLogicalMetamodelElement,
			LogicalElement childLogicalMetamodelElement,
			List<LogicalElement> AllChildLMMEs, 


			ConnectorCatalog.ConnectorLink logicalCanonicalConnector

			)
		{
			foreach (LogicalElement siblingElement in AllChildLMMEs)
			{
				LogicalConnector theLogicalMetamodelConnection
					= new LogicalConnector(parentLogicalMetamodelElement,
					childLogicalMetamodelElement,

					siblingElement,
						logicalCanonicalConnector);

				int iSourceElementID
					= theLogicalMetamodelConnection.
					SourceElementId
					;
				int iTargetElementID
					= theLogicalMetamodelConnection.TargetElementId
					;


				// A derived connector is stored only when at least one of its ends is a registered
				// element. Connectors between two unregistered IDs are dropped.
				if (SpecializationRegistry.ContainsKey(iSourceElementID)
					|| SpecializationRegistry.ContainsKey(iTargetElementID)
					)
				{
					ConnectorIndex.AddConnection(

									iSourceElementID,
									iTargetElementID, 
									theLogicalMetamodelConnection);
				}
			}
			return true;
		}





		private bool AddEndConnection(

			LogicalElement parentLogicalMetamodelElement,
			LogicalElement childLogicalMetamodelElement,

			ConnectorCatalog.ConnectorLink logicalCanonicalConnector

			, ConnectorCatalog.ConnectorEnd connectionEndSide

			)
		{
			// The end chosen by connectionEndSide is filled from the child; the other end keeps
			// the canonical connector's element ID.
			LogicalConnector theLogicalMetamodelConnection
				= new LogicalConnector(parentLogicalMetamodelElement,
			childLogicalMetamodelElement,

				logicalCanonicalConnector,
				connectionEndSide);

			int iSourceElementID
				= theLogicalMetamodelConnection.
				SourceElementId
				;
			int iTargetElementID
				= theLogicalMetamodelConnection.TargetElementId
				;

			// Uses the same registry filter as the sibling case before handing the connector to
			// the index.
			if (SpecializationRegistry.ContainsKey(iSourceElementID)
				|| SpecializationRegistry.ContainsKey(iTargetElementID)
				)
			{
				ConnectorIndex.AddConnection(
								iSourceElementID,
									iTargetElementID, 
									theLogicalMetamodelConnection);
			}
			return true;
		}


	}




	/// <summary>
	/// A node of the specialization tree: one element's ID, name, stereotype and type, plus the
	/// child nodes added through AddChild.
	/// </summary>
	class LogicalElement
	{


		internal bool IsPlaceholder;


		internal string ElementName;

		internal string Stereotype;
		internal string Type;

		/// <summary>
		/// Holds -1 until the only constructor, which is private, overwrites it.
		/// </summary>
		internal int ElementId = -1;

		internal List<LogicalElement> Children = new List<LogicalElement>();
		private LogicalElement(int iElementID, string sElementName, string sStereotype
			, string sType)
		{
			ElementId = iElementID;
			ElementName = sElementName;
			Stereotype = sStereotype;
			Type = sType;
		}

		/// <summary>
		/// The only way to create an element from outside, and it also registers the element under
		/// its ID. If the registry's Add throws for a repeated ID, the exception is swallowed and
		/// the new element is still returned.
		/// </summary>
		internal static LogicalElement Create(
			int iElementID, string sElementName, string sElementStereotype, string sElementType
			, MmeSpecializationRegistry dictionaryOfLMMESpecializations
			)
		{


			LogicalElement newInstance
				= new LogicalElement(iElementID: iElementID,
								  sElementName: sElementName,
								  sStereotype: sElementStereotype,
								  sType: sElementType);


			try
			{
				dictionaryOfLMMESpecializations.Add(iElementID, newInstance);
			}
			catch (Exception)
			{                 }


			return newInstance;
		}



		/// <summary>
		/// Creates and registers the child, then appends it under this node. The child is appended
		/// even when its ID was already registered.
		/// </summary>
		internal LogicalElement
			AddChild(int
			SpecializationChildElementID,
			string sElementName
		  , string sElementStereotype
		  , string sElementType
		  , MmeSpecializationRegistry dictionaryOfLMMESpecializations
			)
		{

			LogicalElement newInstance
			  = Create(SpecializationChildElementID,
					sElementName,
					sElementStereotype,
					sElementType,
					dictionaryOfLMMESpecializations
					);

			this.Children.Add(newInstance);

			return newInstance;
		}



		/// <summary>
		/// Returns one string per leaf. When a list is passed in, the paths are appended to it, so
		/// the paths of several roots can be gathered into one list.
		/// </summary>
		internal


			static
			List<string> CollectPaths(

			ConnectorCatalog.ElementHierarchyMode typeOfMetamodelInfo
			, LogicalElement root


			///Either Element Names or Element IDs are written into the 
			///full path

			, List<string> listOfPathsToBeExtended = null)
		{
			List<string> paths ;
			paths= listOfPathsToBeExtended ==null ?
			  new List<string>() : listOfPathsToBeExtended;

			CollectPathsRecursive(

									 typeOfMetamodelInfo,
								root, "", paths);

			return paths;

		}



		private static void CollectPathsRecursive(
			ConnectorCatalog.ElementHierarchyMode typeOfMetamodelInfo

			, LogicalElement logicalElement,



			string currentPath, List<string> paths)
		{
			string path = "";

			// A leaf ends the path with its stereotype and type joined by a comma; inner nodes are
			// joined by dots. In ID mode, root 1 with child 4 whose leaf has stereotype S and type
			// T gives "1.4,S,T". A root with no children gives just "S,T".
			if (logicalElement.Children.Count == 0)
			{
				string leafInfo = logicalElement.Stereotype + "," + logicalElement.Type;

				path = String.IsNullOrEmpty(currentPath) ? leafInfo : currentPath + "," + leafInfo;
				paths.Add(path);

				return;
			}

			// Names are written only in the names mode; any other mode writes element IDs.
			if (typeOfMetamodelInfo ==
					ConnectorCatalog.ElementHierarchyMode.ElementAbstractionHierarchiesAsNames)
			{
				path =
						String.IsNullOrEmpty(currentPath) ?
						logicalElement.ElementName
						:
						currentPath + "." + logicalElement.ElementName;

			}
			else
			{
				path =
							String.IsNullOrEmpty(currentPath) ?
							logicalElement.ElementId.ToString()
							:
							currentPath + "." + logicalElement.ElementId.ToString();

			}

			foreach (LogicalElement childNode in logicalElement.Children)
			{


				CollectPathsRecursive(
				typeOfMetamodelInfo,
				childNode, path, paths);
			}
		}
	}
}
