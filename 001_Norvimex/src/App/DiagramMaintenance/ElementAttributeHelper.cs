/*
 * Removes, adds and sets default values of attributes on EA elements in the repository reached
 * through RepositoryHolder.Connection. Bulk removal builds an SQL query over t_object, optionally
 * filtered by stereotype, and hands each selected element to the per-element removal, which
 * deletes matching attributes and saves the element. The default setters either find an attribute
 * by name or fetch it by ID, then write Default and call Update. Only EnsureAttributeDefault
 * creates a missing attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Utilities;

namespace App.DiagramMaintenance
{
    internal class ElementAttributeHelper
    {

        /// <summary>
        /// Removes the attributes that have one of the passed names
        /// from the elements that have one of the passed stereotypes
        /// </summary>
        internal static bool RemoveNamedAttributesFromStereotypedElements(
            IEnumerable<string> stereotypes,
            List<string> lsAttributeNames)
        {
            bool bSuccess = false;
            var repo = RepositoryHolder.Connection;

            // Without any names there is nothing to remove, so false is returned and no query
            // runs.
            if (lsAttributeNames != null
                && lsAttributeNames != null && lsAttributeNames.Count > 0)
            {
                var query = new System.Text.StringBuilder();
                query.Append(@"select Object_ID from t_object");
                // Null or empty stereotypes leave the query without a where clause, which selects
                // every row of t_object.
                if(stereotypes != null && stereotypes.Count() > 0)
                {
                    query.Append(@" where Stereotype in ('");
                    // Each stereotype is quoted with its single quotes doubled. For example, {"A",
                    // "B'C"} gives where Stereotype in ('A', 'B''C'), and a null entry becomes ''.
                    query.Append((stereotypes.First() ?? "").Replace("'", "''")).Append("'");
                    foreach (var s in stereotypes.Skip(1))
                    {
                        query.Append(", '").Append((s ?? "").Replace("'", "''")).Append("'");
                    }
                    query.Append(")");
                }

                EA.Collection ecElements = repo.ElementRepository.GetElementSet(
                    query.ToString(), 2);

                foreach (EA.Element ieElement in ecElements)
                {
                    ElementAttributeHelper.RemoveNamedAttributesFromElement(
                        ieElement, lsAttributeNames);
                }
                // Success only means the loop ran; the per-element results are not inspected.
                bSuccess = true;
            }
            return bSuccess;
        }

        internal static bool RemoveAttributesFromElementByGuid(string sElementGUID, List<string> lsAttributesNames)
        {
            if (string.IsNullOrWhiteSpace(sElementGUID))
            {
                return false;
            }
            EA.Element elm = RepositoryHolder.Connection.ElementRepository
                .GetElementByGuid(sElementGUID);

            if (elm == null)
            {
                return false;
            }

            return RemoveNamedAttributesFromElement(elm, lsAttributesNames);
        }

        internal static bool RemoveNamedAttributesFromElement(EA.Element element, List<string> lsAttributesNames)
        {
            bool bSuccess = false;
            if (element == null || lsAttributesNames == null)
            {
                return bSuccess;
            }

            // The collection is refreshed before counting so the loop sees current contents.
            element.Attributes.Refresh();

            // The loop walks from the last index down to 0 so each DeleteAt leaves the positions
            // still to visit unchanged; with 3 attributes, i takes 2, 1, 0.
            for (short i = (short) (element.Attributes.Count - 1); i > - 1; i--)
            {
                // List.Contains matches names exactly and case-sensitively, unlike
                // EnsureAttributeDefault.
                if (lsAttributesNames.Contains(
                    ((EA.Attribute)element.Attributes.GetAt(i)).Name))
                {
                    element.Attributes.DeleteAt(i, true);
                }
            }
            // The result is the element's Update outcome, even when no attribute matched.
            bSuccess = element.Update();
            return bSuccess;
        }

        /// <summary>
        /// Each name gets a new string attribute; existing names are not checked, so calling twice
        /// adds the same names again.
        /// </summary>
        internal static void AddAttributesToElement(EA.Element element, List<string> lsAttributesNames)
        {
            foreach (string sAttName in lsAttributesNames)
            {
                EA.Attribute attFromCollection = element.Attributes.AddNew(sAttName, "string");
                if (attFromCollection != null)
                {
                    attFromCollection.Update();
                }
            }
            element.Attributes.Refresh();
        }

        internal static bool EnsureAttributeDefault(EA.Element element, string attributeName,
            string defaultValue, string attributeTypeIfCreate = "string", bool refreshModelView = false)
        {
            if (element == null)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(attributeName))
            {
                throw new ArgumentException("attributeName is required.", nameof(attributeName));
            }

            EA.Attribute ret = null;
            // Here i holds the count and ii is the index; the first case-insensitive match wins.
            for (short i = element.Attributes.Count, ii = 0; ii < i; ii++)
            {
                EA.Attribute att = (EA.Attribute)element.Attributes.GetAt(ii);
                if (string.Equals(att.Name, attributeName, StringComparison.OrdinalIgnoreCase))
                {
                    ret = att;
                    break;
                }
            }

            if (ret == null)
            {
                ret = (EA.Attribute)element.Attributes.AddNew(attributeName, attributeTypeIfCreate);
                // The new attribute is saved before its default is set; if that save fails, EA's
                // last error is shown and the method stops.
                if (!ret.Update())
                {
                    MessageHelper.ShowError(
                        "Failed to create attribute. EA error: " + ret.GetLastError(), false);
                    return false;
                }
                element.Attributes.Refresh();
            }

            // update the default
            ret.Default = defaultValue ?? string.Empty;
            // A null default is stored as an empty string.
            if (!ret.Update())
            {
                MessageHelper.ShowError(
                    "Failed to update attribute default value." +
                    "EA error: " + ret.GetLastError(), false);
                return false;
            }
            element.Attributes.Refresh();

            element.Update();

            // The element's package view is refreshed only when the caller asks for it.
            if (refreshModelView)
            {
                RepositoryHolder.Connection.ElementRepository
                    .RefreshModelView(element.PackageID);
            }

            return true;
        }

        /// <summary>
        /// This matches names exactly and case-sensitively, never creates an attribute, and returns
        /// false when nothing matches or the element has no attributes.
        /// </summary>
        internal static bool SetAttributeDefaultByName(EA.Element element, string attributeName,
            string sDefaultValue)
        {
            if (element != null && !string.IsNullOrEmpty(attributeName))
            {
                element.Attributes.Refresh();

                var shortNumberOfAttributes = element.Attributes.Count;
                if (shortNumberOfAttributes < 1)
                {
                    return false; // none to set
                }

                // Searching runs from the last attribute down, so among duplicate names the
                // highest index is updated.
                for (int i = shortNumberOfAttributes - 1; i > -1; i--)
                {
                    EA.Attribute att = (EA.Attribute)element.Attributes.GetAt((short)i);
                    if (attributeName.Equals(att.Name))
                    {
                        att.Default = sDefaultValue == null ? "" : sDefaultValue;
                        if (!att.Update())
                        {
                            MessageHelper.ShowError(
                                attributeName + ": attribute.Update() returned false.", false);
                            return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// The attribute is fetched by ID from the repository, not from this element's collection;
        /// the element only gates the call and gets refreshed.
        /// </summary>
        internal static bool SetAttributeDefaultById(EA.Element element, int iAttributeId,
            string sDefaultValue)
        {
            if (element != null && iAttributeId > 0)
            {
                element.Attributes.Refresh();


                EA.Attribute attDb
                    = RepositoryHolder.Connection.ElementRepository
                    .GetAttributeByID(iAttributeId);

                // An unknown ID throws, whereas a null element or an ID of 0 or less returns
                // false.
                if (attDb != null)
                {
                    attDb.Default = sDefaultValue;
                    return attDb.Update();
                }
                else
                    throw new InvalidOperationException("Attribute not found. AttributeID=" + iAttributeId);
            }
            return false;
        }
    }
}
