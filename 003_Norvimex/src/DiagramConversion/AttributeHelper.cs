/*
 * Removes, adds and sets default values on attributes of EA elements, using the repository held by
 * RepositoryManager.Instance. Both delete entry points end in DeleteAttributes. The stereotype
 * version builds a query over t_object, and the GUID version looks up a single element.
 * EnsureAttribute finds an attribute or creates it, then sets its default. SetAttributeDefault
 * matches attributes by exact name, while SetAttributeDefaultById finds the attribute through the
 * repository. The methods that reach the repository need RepositoryManager.Instance.Repository to
 * be open.
 */
using Norvimex.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DiagramConversion
{
	internal class AttributeHelper
	{
		/// <summary>
		/// Deletes the named attributes from elements with the given stereotypes. With no stereotypes,
		/// the query has no filter and covers every object.
		/// </summary>
		internal static bool DeleteAttributesByStereotypes(IEnumerable<string> stereotypes, List<string> lsAttributeNames)
		{
			bool flag = false;
			RepositoryManager repositoryManager = RepositoryManager.Instance;
			// Returns true whenever the name list is non-empty, even if the query matches no
			// elements. A null or empty list returns false without querying.
			bool flag2 = lsAttributeNames != null && lsAttributeNames != null && lsAttributeNames.Count > 0;
			if (flag2)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append("select Object_ID from t_object");
				// Single quotes are doubled and null entries become empty strings. For example,
				// {"A", "B'x"} gives "select Object_ID from t_object where Stereotype in ('A',
				// 'B''x')".
				bool flag3 = stereotypes != null && stereotypes.Count<string>() > 0;
				if (flag3)
				{
					stringBuilder.Append(" where Stereotype in ('");
					stringBuilder.Append((stereotypes.First<string>() ?? string.Empty).Replace("'", "''"));
					stringBuilder.Append("'");
					foreach (string format in stereotypes.Skip(1))
					{
						stringBuilder.Append(", '");
						stringBuilder.Append((format ?? string.Empty).Replace("'", "''"));
						stringBuilder.Append("'");
					}
					stringBuilder.Append(")");
				}
				// Each returned element goes to DeleteAttributes, and the per-element results are
				// ignored, so the return value only shows that the query ran.
				foreach (object element in repositoryManager.Repository.GetElementSet(stringBuilder.ToString(), 2))
				{
					AttributeHelper.DeleteAttributes((EA.Element)element, lsAttributeNames);
				}
				flag = true;
			}
			return flag;
		}

		internal static bool DeleteAttributesByElementGuid(string sElementGUID, List<string> lsAttributesNames)
		{
			// Returns false for a blank GUID or an unknown element; otherwise returns
			// DeleteAttributes' result.
			bool flag = string.IsNullOrWhiteSpace(sElementGUID);
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				RepositoryManager repositoryManager = RepositoryManager.Instance;
				EA.Element elementByGuid = repositoryManager.Repository.GetElementByGuid(sElementGUID);
				bool flag2 = elementByGuid == null;
				if (flag2)
				{
					result = false;
				}
				else
				{
					result = AttributeHelper.DeleteAttributes(elementByGuid, lsAttributesNames);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the result of element.Update(), or false when the element or the list is null.
		/// Refresh comes first so that Count matches the repository.
		/// </summary>
		internal static bool DeleteAttributes(EA.Element element, List<string> lsAttributesNames)
		{
			bool result = false;
			bool flag = element != null && lsAttributesNames != null;
			if (flag)
			{
				element.Attributes.Refresh();
				// Walks from the last index down so that DeleteAt never shifts an index still to
				// be visited. With three attributes it visits 2, 1, 0. Name matching uses
				// List.Contains, so it is case-sensitive.
				short num = (short)(element.Attributes.Count - 1);
				while (num > -1)
				{
					bool flag2 = lsAttributesNames.Contains(((EA.Attribute)element.Attributes.GetAt(num)).Name);
					if (flag2)
					{
						element.Attributes.DeleteAt(num, true);
					}
					num -= 1;
				}
				result = element.Update();
			}
			return result;
		}

		/// <summary>
		/// Adds every name as a "string" attribute without checking for an existing one, so
		/// repeated names produce duplicates. A null list throws when it is enumerated.
		/// </summary>
		internal static void AddAttributes(EA.Element element, List<string> lsAttributesNames)
		{
			using (List<string>.Enumerator enumerator = lsAttributesNames.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EA.Attribute attribute = element.Attributes.AddNew(enumerator.Current, "string");
					bool flag = attribute != null;
					if (flag)
					{
						attribute.Update();
					}
				}
			}
			element.Attributes.Refresh();
		}

		/// <summary>
		/// Returns false for a null element and throws ArgumentException for a blank name. The
		/// search is case-insensitive and stops at the first match, unlike SetAttributeDefault.
		/// </summary>
		internal static bool EnsureAttribute(EA.Element element, string attributeName, string defaultValue, string attributeTypeIfCreate = "string", bool refreshModelView = false)
		{
			bool flag = element == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2 = string.IsNullOrWhiteSpace(attributeName);
				if (flag2)
				{
					throw new ArgumentException("attributeName is required.", "attributeName");
				}
				EA.Attribute attribute = null;
				short count = element.Attributes.Count;
				for (short num = 0; num < count; num += 1)
				{
					EA.Attribute attribute2 = (EA.Attribute)element.Attributes.GetAt(num);
					bool flag3 = string.Equals(attribute2.Name, attributeName, StringComparison.OrdinalIgnoreCase);
					if (flag3)
					{
						attribute = attribute2;
						break;
					}
				}
				bool flag4 = attribute == null;
				if (flag4)
				{
					attribute = (EA.Attribute)element.Attributes.AddNew(attributeName, attributeTypeIfCreate);
					// If creation fails, EA's last error is logged and false is returned before
					// any default is set.
					bool flag5 = !attribute.Update();
					if (flag5)
					{
						Logger.LogError("Failed to create attribute. EA error: " + attribute.GetLastError(), false);
						return false;
					}
					element.Attributes.Refresh();
				}
				// A null default is stored as an empty string.
				attribute.Default = (defaultValue ?? string.Empty);
				bool flag6 = !attribute.Update();
				if (flag6)
				{
					Logger.LogError("Failed to update attribute default value.EA error: " + attribute.GetLastError(), false);
					result = false;
				}
				else
				{
					// After a successful update, the element is updated without checking the
					// result. The model view of the element's package is refreshed only on
					// request.
					element.Attributes.Refresh();
					element.Update();
					bool flag7 = refreshModelView;
					if (flag7)
					{
						RepositoryManager.Instance.Repository.RefreshModelView(element.PackageID);
					}
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Exact, case-sensitive name match, scanning from the last attribute, so only the last
		/// matching attribute is updated. Returns false for a null element, an empty name, no
		/// attributes or no match.
		/// </summary>
		internal static bool SetAttributeDefault(EA.Element element, string attributeName, string sDefaultValue)
		{
			bool flag = element != null;
			if (flag)
			{
				bool flag2 = !string.IsNullOrEmpty(attributeName);
				if (flag2)
				{
					element.Attributes.Refresh();
					int count = element.Attributes.Count;
					bool flag3 = count < 1;
					if (flag3)
					{
						return false;
					}
					for (int i = count - 1; i > -1; i--)
					{
						EA.Attribute at = (EA.Attribute)element.Attributes.GetAt((short)i);
						bool flag4 = attributeName.Equals(at.Name);
						if (flag4)
						{
							at.Default = ((sDefaultValue == null) ? "" : sDefaultValue);
							bool flag5 = !at.Update();
							if (flag5)
							{
								Logger.LogError(attributeName + ": attribute.Update() returned false.", false);
								return false;
							}
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false for a null element or an ID of zero or less. The attribute comes from the
		/// repository by ID, not from the element's collection. Throws InvalidOperationException
		/// when no attribute has that ID.
		/// </summary>
		internal static bool SetAttributeDefaultById(EA.Element element, int iAttributeId, string sDefaultValue)
		{
			bool flag = element != null;
			if (flag)
			{
				bool flag2 = iAttributeId > 0;
				if (flag2)
				{
					element.Attributes.Refresh();
					EA.Attribute attributeByID = RepositoryManager.Instance.Repository.GetAttributeByID(iAttributeId);
					bool flag3 = attributeByID != null;
					if (flag3)
					{
						attributeByID.Default = sDefaultValue;
						return attributeByID.Update();
					}
					throw new InvalidOperationException("Attribute not found. AttributeID=" + iAttributeId.ToString());
				}
			}
			return false;
		}
	}
}
