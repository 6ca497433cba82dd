using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ConnectorCatalog;
using Norvimex.Logging;

namespace DiagramConversion
{
	class StereotypeProperties
	{
		// XML tokens
		const string XML_CUSTOM_PROPERTY_TOKEN_PROP = "@PROP";
		/// <summary>
		/// These tokens frame each entry in EA's CustomProperties string. ParseCustomProperties
		/// relies on every entry starting with the NAME token.
		/// </summary>
		const string XML_CUSTOM_PROPERTY_TOKEN_NAME = "@PROP=@NAME=";
		const string XML_CUSTOM_PROPERTY_TOKEN_ENDNAME = "@ENDNAME";
		const string XML_CUSTOM_PROPERTY_TOKEN_TYPE = "@TYPE=";
		const string XML_CUSTOM_PROPERTY_TOKEN_ENDTYPE = "@ENDTYPE";
		const string XML_CUSTOM_PROPERTY_TOKEN_VALUE = "@VALU=";
		const string XML_CUSTOM_PROPERTY_TOKEN_ENDVALUE = "@ENDVALU";
		const string XML_CUSTOM_PROPERTY_TOKEN_ENDPROP = "@PRMT=@ENDPRMT;@ENDPROP";

		// Custom properties
		const string MDG_PROPERTY_DEFAULT_DIAGRAM_TYPE = "_defaultDiagramType";
		const string MDG_PROPERTY_TAG_GROUPS = "_tagGroups";
		const string MDG_PROPERTY_TAG_GROUPINGS = "_tagGroupings";
		const string MDG_PROPERTY_TAG_GROUP_STATES = "_tagGroupStates";

		internal const string DiagramLinkPrefix = "$diagram://";
		internal const string DiagramPrefix = "$diagram:";

		internal static string GetStereotypesDescription(EA.Element element)
		{

			// Filter t_xref: Name="Stereotypes" AND Client=<element GUID>
			// Return newline delimited list of stereotypes as one item
			string sql = "select Description AS RRRESULTTT FROM t_xref where Name='Stereotypes' and Client='" + element.ElementGUID + "'";

			return SqlHelper.SelectRawResult(sql);
		}

		// update regular element type
		internal static bool UpdateElementTypeAndStereotype(EA.Repository repo, EA.Element element, string sElementType, StereotypeName eaToStereotype)
		{

			if (element == null || string.IsNullOrEmpty(sElementType))
			{
				return false;
			}

			// Execute SQL update statement:
			// UPDATE t_object SET Object_Type='Text', Stereotype='SoftwareDesign.StylingRules.FreeTextPreferences', Scope='Public' WHERE Object_ID=41090;

			try
			{
				// Writes t_object directly, so EA's in-memory element object can still hold the
				// old type until it is reloaded.
				string SQLUpdateRegularElement = "UPDATE t_object SET Object_Type='" + ElementQueries.EscapeSqlValue(sElementType) + "', Stereotype='" + ElementQueries.EscapeSqlValue(eaToStereotype.BareName) + "' WHERE Object_ID=" + element.ElementID.ToString();
				repo.Execute(SQLUpdateRegularElement);
			}
			catch (Exception e)
			{
				Logger.LogError(e.Message, false);
				return false;
			}

			return true;
		}

		// update stereotype
		internal static bool SaveStereotypeXref(EA.Repository repo, EA.Element element, StereotypeName eaToStereotype)
		{

			SqlDialect ioX = new SqlDialect(repo);

			// Does this Element already have Stereotypes?
			System.Xml.XmlNodeList ll;
			try
			{
				// A failed lookup or parse is treated the same as having no stereotype record, so
				// the method inserts instead of updating.
				ll = GetStereotypesXml(repo, element).SelectNodes(ioX.NormalizeXPathCase("//Description"));
			}
			catch (Exception)
			{
				ll = null;
			}

			// Update the Extended Name with the new stereotype AND preserve previously stored stereotype(s) (if available)
			// Example: Progressive enhancement 		Extended name looks like: 	@STEREO;Name=AnimationProperties;FQName=SoftwareDesign::AnimationProperties;@ENDSTEREO;
			// Example: Hierarchical drill down 		Extended name looks like: 	@STEREO;Name=PageGrouping;FQName=SoftwareDesign.Navigation::PageGrouping;@ENDSTEREO;
			string LStereoName = "@STEREO;Name=" + eaToStereotype.BareName + ";FQName=" + eaToStereotype.QualifiedName + ";@ENDSTEREO;";

			string SQLUpdateStereo;
			if (ll != null && ll.Count > 0)
			{
				// existing element, information about the extended stereotype available => SQL UPDATE
				SQLUpdateStereo = "update t_xref set Description = '" + ElementQueries.EscapeSqlValue(LStereoName) + "' where Name = 'Stereotypes' and Type = 'element property' and Client = '" + element.ElementGUID + "'";
			}
			else
			{
				// The new xref row uses an uppercase braced GUID. The positional insert depends on
				// the exact column order of t_xref.
				SQLUpdateStereo = "insert into t_xref values ('" + Guid.NewGuid().ToString("B").ToUpper() + "','Stereotypes','element property','Public',null,null,null,null,0,'" + ElementQueries.EscapeSqlValue(LStereoName) + "','" + element.ElementGUID + "','<none>',null)";
			}

			try
			{
				repo.Execute(SQLUpdateStereo);
			}
			catch (Exception e)
			{
				Logger.LogError(e.Message, false);
				return false;
			}


			return true;
		}

		// Remove duplicate properties of an element
		internal static bool DeleteDuplicateProperties(EA.Repository repo, EA.Element element)
		{

			if (element == null)
			{
				return false;
			}

			try
			{
				// Remove all duplicate properties
				// This query will find rows in t_objectproperties that refer to the same element and property but that don't have the lowest row id and delete them
				string SQLRemoveDuplicateProperties = "DELETE FROM t_objectproperties WHERE EXISTS (SELECT 1 FROM t_objectproperties AS t2 WHERE t2.Object_ID = t_objectproperties.Object_ID AND t2.Property = t_objectproperties.Property AND t2.PropertyID < t_objectproperties.PropertyID AND t_objectproperties.Object_ID=" + element.ElementID.ToString() + ")";

				repo.Execute(SQLRemoveDuplicateProperties);
			}
			catch (Exception e)
			{
				Logger.LogError(e.Message, false);
				return false;
			}

			return true;
		}

		// Get element stereotypes as XML DOM
		internal static XmlDocument GetStereotypesXml(EA.Repository repo, EA.Element elementOrPackageAsElement)
		{

			SqlDialect m = new SqlDialect(repo);
			string sql =
				"select x.Description from t_object o inner join t_xref x on x.Client = o.ea_guid " +
				"where x.Name = 'Stereotypes' " +
				"and x.Type = 'element property' " +
				"and o.Object_ID = " + elementOrPackageAsElement.ElementID.ToString();
			return m.QueryAsXml(sql);
		}

		// Get element custom properties as XML DOM
		internal static XmlDocument GetCustomPropertiesXml(EA.Repository repo, EA.Element elementOrPackageAsElement)
		{

			SqlDialect m = new SqlDialect(repo);
			string sql =
				"select x.Description from t_object o inner join t_xref x on x.Client = o.ea_guid " +
				"where x.Name = 'CustomProperties' " +
				"and x.Type = 'element property' " +
				"and o.Object_ID = " + elementOrPackageAsElement.ElementID.ToString();

			return m.QueryAsXml(sql);
		}

		// make EA 13 element editable and create new diagram -> alternative: Select Settings | Model Views | Diagram elements and press the OK button
		internal static bool SaveCustomPropertiesXref(EA.Repository repo, EA.Element element, StereotypeName eaToStereotype, string sDefaultDiagramType = null)
		{

			SqlDialect ioX = new SqlDialect(repo);

			// Get default sub-diagram type from the stereotype mappings, if it is available and Empty String otherwise
			ElementDefaultDiagramTypeMappings diagramTypeMappings = ElementDefaultDiagramTypeMappings.Instance;
			// An explicit diagram type wins over the mapping. A missing mapping leaves the value
			// empty rather than null, so the string below never holds "null".
			if (string.IsNullOrEmpty(sDefaultDiagramType))
			{
				sDefaultDiagramType = diagramTypeMappings.GetValueByKey(eaToStereotype.BareName);
				if (string.IsNullOrEmpty(sDefaultDiagramType))
				{
					sDefaultDiagramType = "";
				}
			}

			XmlNodeList ll;
			try
			{
				ll = GetCustomPropertiesXml(repo, element).SelectNodes(ioX.NormalizeXPathCase("//Description"));
			}
			catch (Exception)
			{
				ll = null;
			}

			// The whole CustomProperties record is replaced, and _makeComposite is always set to
			// False.
			string makeDiagrammable = @"@PROP=@NAME=_makeComposite@ENDNAME;@TYPE=string@ENDTYPE;@VALU=False@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;@PROP=@NAME=_defaultDiagramType@ENDNAME;@TYPE=string@ENDTYPE;@VALU=" + sDefaultDiagramType + @"@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;";

			string sqlInsertDiagramElementTags;
			if (ll != null && ll.Count > 0)
			{
				// existing element, information about the custom properties available => SQL UPDATE
				sqlInsertDiagramElementTags = "update t_xref set Description = '" + ElementQueries.EscapeSqlValue(makeDiagrammable) + "' where Name = 'CustomProperties' and Type = 'element property' and Client = '" + element.ElementGUID + "'";
			}
			else
			{
				sqlInsertDiagramElementTags = 
                    "insert into t_xref values ('" + 

                    System.Guid.NewGuid().ToString("B") 
                    
                    + "','CustomProperties','element property','Public',null,null,null,null,0,'" + ElementQueries.EscapeSqlValue(makeDiagrammable) + "','" + element.ElementGUID + "','<none>',null)";
			}

			try
			{
				repo.Execute(sqlInsertDiagramElementTags);
			}
			catch (Exception e)
			{
				Logger.LogError(e.Message, false);
				return false;
			}

			return true;
		}

		// add/update diagram default subtypes and other custom properties for package diagrams
		internal static bool ApplyStereotypeDefaultsToElements(EA.Repository repo, string stereotype, EA.Element OptionalTemplateElementAsReferenceProperties = null, bool bPropertyGroups = true, bool bDefaultDiagramType = true)
		{

			// no changes at all => exit without doing anything
			if (!bPropertyGroups && !bDefaultDiagramType)
			{
				return true;
			}

			Dictionary<string, string> dicReferenceElementProperties = OptionalTemplateElementAsReferenceProperties == null ? GetStereotypeCustomProperties(stereotype) : GetDictionaryFromTemplateElement(repo, OptionalTemplateElementAsReferenceProperties);

			try
			{

				// Each matching element is updated one at a time. The first failure stops the run
				// and returns false, leaving the elements already updated changed.
				string sql = "select object_id from t_object where stereotype='" + ElementQueries.EscapeSqlValue(stereotype) + "'";
				EA.Collection res = repo.GetElementSet(sql, 2);

				string sNote = "Updating ";
				if (bPropertyGroups)
					sNote += "tagged value grouping";
				if (bDefaultDiagramType)
				{
					if (bPropertyGroups)
						sNote += " AND";
					sNote += " default sub-diagram type";
				}

				sNote += " for " + res.Count.ToString() + " element(s) with stereotype '" + stereotype + "'\r\n";

				Logger.LogInfo(sNote, true, false);

				foreach (EA.Element el in res)
				{

					string description = GetCustomPropertiesDescription(repo, el);
					// Elements that have no CustomProperties row are skipped, because only an
					// UPDATE is issued and no row is inserted.
					if (description != null)
					{
						Dictionary<string, string> dicCurrentElementProperties = ParseCustomProperties(description);

						if (bDefaultDiagramType) CopyReferenceProperty(dicReferenceElementProperties, dicCurrentElementProperties, MDG_PROPERTY_DEFAULT_DIAGRAM_TYPE);
						if (bPropertyGroups)
						{
							CopyReferenceProperty(dicReferenceElementProperties, dicCurrentElementProperties, MDG_PROPERTY_TAG_GROUPS);
							CopyReferenceProperty(dicReferenceElementProperties, dicCurrentElementProperties, MDG_PROPERTY_TAG_GROUPINGS);
							CopyReferenceProperty(dicReferenceElementProperties, dicCurrentElementProperties, MDG_PROPERTY_TAG_GROUP_STATES);
						}


						description = JoinCustomProperties(dicCurrentElementProperties);

						string SQLUpdate = "UPDATE t_xref SET description='" + ElementQueries.EscapeSqlValue(description) + "' WHERE name='CustomProperties' AND client='" + el.ElementGUID + "'";

						repo.Execute(SQLUpdate);

					}
				}

			}
			catch (Exception e)
			{
				Logger.LogError(e.Message, false);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Rules: if the element has the property and the reference has it, the element takes the
		/// reference value. If only the element has it, its value becomes "". If only the reference
		/// has it, the property is added. A null reference dictionary changes nothing.
		/// </summary>
		private static void CopyReferenceProperty(Dictionary<string, string> refElmProperties, Dictionary<string, string> elmProperties, string propName)
		{
			if (refElmProperties != null && elmProperties != null)
			{

				if (propName != null)
				{

					if (elmProperties.Keys.Contains(propName))
					{
						if (refElmProperties.Keys.Contains(propName))
						{
							elmProperties[propName] = refElmProperties[propName];
						}
						else
						{
							elmProperties[propName] = "";
						}
					}
					else
					{
						if (refElmProperties.Keys.Contains(propName))
						{
							elmProperties.Add(propName, refElmProperties[propName]);
						}
					}

				}

			}
		}

		private static string GetCustomPropertiesDescription(EA.Repository repo, EA.Element element)
		{

			string sql = "select description from t_xref where client = '" + element.ElementGUID + "' and name = 'CustomProperties'";

			string result = null;
			string xmlResult;

			xmlResult = repo.SQLQuery(sql);
			// The description is cut out of EA's SQLQuery XML by tag text, so it still carries XML
			// escaping such as &amp;.
			if (xmlResult.Contains("<description>"))
			{
				string descr = xmlResult.Substring(xmlResult.IndexOf("<description>") + "<description>".Length);
				if (string.IsNullOrEmpty(descr)) return null;

				result = descr.Substring(0, descr.IndexOf("</description>"));
			}

			return result;
		}

		// build a dictionary of reference custom properties from the stereotype definition
		private static Dictionary<string, string> GetStereotypeCustomProperties(string stereotype)
		{
			var dictionary = new Dictionary<string, string>();

			// get reference tagged values from stereotype
			string valDefaultDiagramType = Norvimex.Startup.MdgProfileDocument.Instance.GetStereotypeProperty(stereotype, MDG_PROPERTY_DEFAULT_DIAGRAM_TYPE);
			string valTagGroups = Norvimex.Startup.MdgProfileDocument.Instance.GetStereotypeProperty(stereotype, MDG_PROPERTY_TAG_GROUPS);
			string valTagGroupings = Norvimex.Startup.MdgProfileDocument.Instance.GetStereotypeProperty(stereotype, MDG_PROPERTY_TAG_GROUPINGS);
			string valTagGroupsStates = Norvimex.Startup.MdgProfileDocument.Instance.GetStereotypeProperty(stereotype, MDG_PROPERTY_TAG_GROUP_STATES);

			// reference situation: ALWAYS keep these properties (don't delete them even if they are empty) in order to preserve a clear picture of the model
			dictionary.Add(MDG_PROPERTY_DEFAULT_DIAGRAM_TYPE, GenerateOutputStringForTaggedValue(MDG_PROPERTY_DEFAULT_DIAGRAM_TYPE, valDefaultDiagramType));
			dictionary.Add(MDG_PROPERTY_TAG_GROUPS, GenerateOutputStringForTaggedValue(MDG_PROPERTY_TAG_GROUPS, valTagGroups));
			dictionary.Add(MDG_PROPERTY_TAG_GROUPINGS, GenerateOutputStringForTaggedValue(MDG_PROPERTY_TAG_GROUPINGS, valTagGroupings));
			dictionary.Add(MDG_PROPERTY_TAG_GROUP_STATES, GenerateOutputStringForTaggedValue(MDG_PROPERTY_TAG_GROUP_STATES, valTagGroupsStates));

			return dictionary;
		}

		// get the custom properties of a template element as a dictionary
		private static Dictionary<string, string> GetDictionaryFromTemplateElement(EA.Repository repo, EA.Element templateElement)
		{

			string description = GetCustomPropertiesDescription(repo, templateElement);

			if (description == null)
			{
				return null;
			}

			return ParseCustomProperties(description);
		}

		// separate string representation of tagged values into a dictionary of key value pairs
		private static Dictionary<string, string> ParseCustomProperties(string description)
		{

			// The description must start with an entry. Each entry runs up to the next "@PROP",
			// and the last one runs to the end of the string. For example,
			// "@PROP=@NAME=a@ENDNAME;..@PROP=@NAME=b@ENDNAME;.." yields the keys a and b.
			Dictionary<string, string> propertiesDictionary = new Dictionary<string, string>();

			int index = 0;
			// The search starts after the first token, so the first match found is the start of
			// the second entry.
			int idxStart = description.IndexOf(XML_CUSTOM_PROPERTY_TOKEN_PROP, index + XML_CUSTOM_PROPERTY_TOKEN_PROP.Length);
			// iterate over all tagged value strings in the string
			while (idxStart > -1)
			{

				// tagged value string representation found
				string singletagged_value = description.Substring(index, idxStart - index);

				// add to dictionary with key = tagged value name and value = tagged value string representation
				propertiesDictionary.Add(singletagged_value.Substring(XML_CUSTOM_PROPERTY_TOKEN_NAME.Length, singletagged_value.IndexOf(XML_CUSTOM_PROPERTY_TOKEN_ENDNAME) - XML_CUSTOM_PROPERTY_TOKEN_NAME.Length), singletagged_value);

				// update cursor to find next tagged value string representation in the next iteration
				index = idxStart;

				// avoid ArgumentOutOfRange exception when the cursor is at the end of the string
				idxStart = (index + XML_CUSTOM_PROPERTY_TOKEN_PROP.Length < description.Length) ? description.IndexOf(XML_CUSTOM_PROPERTY_TOKEN_PROP, index + XML_CUSTOM_PROPERTY_TOKEN_PROP.Length) : -1;
			}

			// handle last tagged value string representation
			propertiesDictionary.Add(description.Substring(index + XML_CUSTOM_PROPERTY_TOKEN_NAME.Length, description.IndexOf(XML_CUSTOM_PROPERTY_TOKEN_ENDNAME, index) - (index + XML_CUSTOM_PROPERTY_TOKEN_NAME.Length)), description.Substring(index, description.Length - index));

			return propertiesDictionary;
		}

		// put dictionary back into one string representation 
		private static string JoinCustomProperties(Dictionary<string, string> propertiesDictionary)
		{

			System.Text.StringBuilder builder = new StringBuilder();

			// add all representations of custom properties back together
			foreach (string taggedValue in propertiesDictionary.Values)
			{
				builder.Append(taggedValue);
			}

			return builder.ToString();
		}

		private static string GenerateOutputStringForTaggedValue(string sPropName, string sPropValue)
		{
			// The result matches the entry format that ParseCustomProperties splits on.
			return XML_CUSTOM_PROPERTY_TOKEN_NAME + sPropName + XML_CUSTOM_PROPERTY_TOKEN_ENDNAME + ";@TYPE=string" + XML_CUSTOM_PROPERTY_TOKEN_ENDTYPE + ";@VALU=" + sPropValue + XML_CUSTOM_PROPERTY_TOKEN_ENDVALUE + ";@PRMT=@ENDPRMT;@ENDPROP;";
		}

	}
}
