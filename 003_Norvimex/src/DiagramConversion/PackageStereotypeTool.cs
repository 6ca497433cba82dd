/*
 * Changes package stereotypes by writing SQL straight into the repository's object and
 * cross-reference tables, and holds small helpers used around that work. A stereotype change has
 * two parts: the stereotype column on the package's t_object row, and one 'Stereotypes' row in
 * t_xref that holds a @STEREO description. The remaining classes are independent helpers: a bounds
 * string builder, a cache of property types keyed by tag, an editor for "name=value;" lists, a
 * 23-column rule table that is sorted and wrapped into a QuickLink XML attribute, and a routine
 * that writes fixed user options to the registry.
 */
using EA;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Norvimex.Environment;
using ConnectorCatalog;
using Norvimex.Logging;
using Norvimex.Reporting;
using HtmlAgilityPack;
using Norvimex.Menu;
using Norvimex.Settings;

namespace DiagramConversion
{
    /// <summary>
    /// Stateless helpers for finding packages by stereotype and for setting or clearing a package's
    /// stereotype, either by GUID or by Package object.
    /// </summary>
    class PackageStereotypeTool
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. "a'b"
        /// becomes "a''b"; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the matching package elements, or null when the repository singleton is missing
        /// or nothing matches; an empty result is never returned.
        /// </summary>
        internal static Collection FindPackagesByStereotype(string sPackageStereotype, bool bShowErrorIfPackageNotFound = true)
        {
            string sPackageStereotype2 = sPackageStereotype;
            RepositoryManager repositoryManager = RepositoryManager.Instance;
            if (repositoryManager != null)
            {
                string query = "SELECT * FROM t_object where object_type='Package' and stereotype='" + EscapeSql(sPackageStereotype2) + "'";
                Collection list = repositoryManager.Repository.GetElementSet(query, 2);
                Int16 count = 0;
                if (list != null)
                {
                    count = list.Count;
                }
                // An empty or null result set falls through to the optional error log and the
                // final null.
                if (count > 0)
                {
                    return list as Collection;
                }
                if (bShowErrorIfPackageNotFound)
                {
                    Logger.LogError("Could not find a package with the stereotype " + sPackageStereotype2, false);
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the GUID to a package and passes it to ApplyStereotype; an unknown GUID is
        /// logged and yields false without touching the database.
        /// </summary>
        internal static bool ApplyStereotypeByGuid(Repository repo, string sEaGuid, string sToPackageStereotype, bool bShowProgress = true)
        {
            Package package = repo.GetPackageByGuid(sEaGuid);
            if (package == null)
            {
                Logger.LogError("Package GUID not found: " + sEaGuid, false);
                return false;
            }
            return ApplyStereotype(package, sToPackageStereotype, bShowProgress);
        }

        /// <summary>
        /// Resolves a package in two stages: if any package already carries the stereotype, the
        /// GUID is ignored; otherwise the GUID is looked up and the stereotype is optionally
        /// written onto that package.
        /// </summary>
        internal static LookupResult  FindOrAssignPackage(
            string sPackageGUID, string sPackageStereotype, bool bTrySetStereotypeIfNotSet)
        {
            Collection packages = FindPackagesByStereotype(sPackageStereotype, false);
            if (packages != null && packages.Count > 0)
            {
                return LookupResult.FoundUsingStereotype;
            }

            // A null or empty GUID skips the lookup and gives NotFound.
            Package package = string.IsNullOrEmpty(sPackageGUID) ? null : 
                RepositoryManager.Instance.Repository.GetPackageByGuid(sPackageGUID);

            if (package == null)
            {
                return LookupResult.NotFound;
            }

            // A locked package is still reported as found by GUID, but its stereotype is left
            // unchanged.
            if (!package.Element.Locked)
            {
                if (bTrySetStereotypeIfNotSet && PackageHelper.SetPackageStereotype(package, sPackageStereotype, true))
                {
                    // The parent is reloaded only when PackageHelper reports a change, so the
                    // package is re-read with its new stereotype.
                    RepositoryManager.Instance.Repository.ReloadPackage(package.ParentID);
                }
            }
            // Returned whether or not the stereotype was set; callers cannot tell from this value
            // whether a write happened.
            return LookupResult.FoundUsingGUID;
        }

        /// <summary>
        /// Sets or clears a package stereotype and returns true only when both the t_object update
        /// and the t_xref step succeed; every failure is logged and reported as false.
        /// </summary>
        internal static bool ApplyStereotype(Package package, string sToPackageStereotype, bool bShowProgress = true)
        {
            if (package == null)
            {
                return false;
            }

            Element packageAsElement = package.Element;

            StereotypeName stereotypeName = new StereotypeName(sToPackageStereotype);
            // The progress message is written only when there is no current component or the
            // current component is not an add-in.
            if (bShowProgress &&
                (ProductComponent.Current == null ||
                ProductComponent.Current.IsNotAddIn))
            {
                Logger.LogInfo("Setting package " + package.PackageGUID + " stereotype as " + sToPackageStereotype, true, false);
            }

            Repository repo = RepositoryManager.Instance.Repository;
            bool bSuccess = false;

            try
            {
                // Clearing runs in reverse order to setting: the cross-reference row is removed
                // first, then the object's stereotype column is overwritten with the bare name
                // from the empty input.
                if (string.IsNullOrEmpty(sToPackageStereotype))
                {
                    bSuccess = DeleteStereotypeXref(repo, packageAsElement, stereotypeName);

                    if (bSuccess)
                    {
                        bSuccess = SetElementStereotype(repo, packageAsElement, stereotypeName);
                    }
                }
                else
                {
                    // Setting writes the object column first and touches t_xref only if that
                    // worked, so a failed update leaves the existing cross-reference row alone.
                    bSuccess = SetElementStereotype(repo, packageAsElement, stereotypeName);

                    if (bSuccess)
                    {
                        bSuccess = WriteStereotypeXref(repo, packageAsElement, stereotypeName);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.Message, false);
            }

            // Exceptions caught above also end here, because bSuccess is still false, so the
            // generic message follows the specific one.
            if (!bSuccess)
            {
                Logger.LogError("Could not set package stereotype", false);
            }
            return bSuccess;
        }

        /// <summary>
        /// Overwrites the stereotype column of the element's t_object row with the bare stereotype
        /// name; a null element or any SQL exception gives false.
        /// </summary>
        internal static bool SetElementStereotype(Repository repo, Element packageAsElement, StereotypeName eaToStereotype)
        {
            if (packageAsElement == null)
            {
                return false;
            }

            try
            {
                
                string query = "UPDATE t_object SET stereotype='" + EscapeSql(eaToStereotype.BareName) + 
                                "' WHERE Object_ID=" + packageAsElement.ElementID;

                repo.Execute(query);
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.Message, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the element's stereotype cross-reference: every existing 'Stereotypes' row for
        /// the element is deleted, then exactly one new row is inserted.
        /// </summary>
        internal static bool WriteStereotypeXref(Repository repo, Element packageAsElement, StereotypeName eaToStereotype)
        {
            // If the delete fails, the insert is skipped and true is still returned; the delete
            // has already logged its error.
            if (DeleteStereotypeXref(repo, packageAsElement, eaToStereotype))
            {
                string sDescription = "@STEREO;Name=" + eaToStereotype.BareName + ";FQName=" + eaToStereotype.QualifiedName + ";@ENDSTEREO;";
                // The new row gets a fresh braced GUID ("B" format, e.g. "{...-...}") as its key,
                // and the element's GUID as the client column.
                string query = "insert into t_xref values ('" + Guid.NewGuid().ToString("B") + "','Stereotypes','element property','Public',null,null,null,null,0,'"
                + EscapeSql(sDescription) + "','" + packageAsElement.ElementGUID + "','<none>',null)";
                try
                {
                    repo.Execute(query);
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(ex.Message, false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Updates the element's existing stereotype cross-reference if one is found, and inserts a
        /// new one otherwise, so repeated calls do not create extra rows.
        /// </summary>
        internal static bool SaveStereotypeXref(Repository repo, Element packageAsElement, StereotypeName eaToStereotype)
        {
            SqlDialect sqlDialect = new SqlDialect(repo);

            XmlNodeList currentXrefOfPackageStereotype;
            try
            {
                XmlDocument documentWithElementContent = StereotypeProperties.GetStereotypesXml(repo, packageAsElement);
                // The XPath is passed through the dialect's case normalisation so the node name
                // matches the casing this database returns.
                currentXrefOfPackageStereotype = documentWithElementContent.SelectNodes(sqlDialect.NormalizeXPathCase("//Description"));
            }
            catch (System.Exception)
            {
                // If the stereotype XML cannot be read or queried, the element is treated as
                // having no row, and the insert branch runs.
                currentXrefOfPackageStereotype = null;
            }

            string sDescription = "@STEREO;Name=" + eaToStereotype.BareName + ";FQName=" + eaToStereotype.QualifiedName + ";@ENDSTEREO;";

            string query;
            if (currentXrefOfPackageStereotype != null &&
               currentXrefOfPackageStereotype.Count > 0)
            {
                // The update matches on client, name and type only, so every matching row for the
                // element receives the same description.
                query = "update t_xref set Description = '" + EscapeSql(sDescription) +
                 "' where Name = 'Stereotypes' and Type = 'element property' and Client = '" + packageAsElement.ElementGUID + "'";
            }
            else
            {
                 query = "insert into t_xref values ('" + Guid.NewGuid().ToString("B") + "','Stereotypes','element property','Public',null,null,null,null,0,'"
             + EscapeSql(sDescription) + "','" + packageAsElement.ElementGUID + "','<none>',null)";
            }
            try
            {
                repo.Execute(query);
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.Message, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes all 'Stereotypes' rows whose client is the element, whatever stereotype they
        /// describe; the stereotype argument does not affect the query.
        /// </summary>
        internal static bool DeleteStereotypeXref(Repository repo, Element packageAsElement, StereotypeName eaToStereotype)
        {
            SqlDialect sqlDialect = new SqlDialect(repo);
            string query = "delete from t_xref where client='" + packageAsElement.ElementGUID + "' and Name='Stereotypes'";
            try
            {
                repo.Execute(query);
            }
            catch (System.Exception ex)
            {
                Logger.LogError(ex.Message, false);
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// Builds a bounds string in a fixed l, r, t, b order, e.g. (10, 110, 20, 80) gives
    /// "l=10;r=110;t=20;b=80;".
    /// </summary>
    class BoundsFormatter
    {
        internal static string FormatBounds(int left, int right, int top, int bottom)
        {
            return "l=" + left + ";r=" + right + ";t=" + top + ";b=" + bottom + ";";
        }
    }
    /// <summary>
    /// Wraps a repository property type together with a flag that says whether its detail text
    /// declares a memo type.
    /// </summary>
    class PropertyTypeInfo
    {
        internal PropertyType propertyType;

        internal bool isMemo;

        /// <summary>
        /// The memo test is case-insensitive because the detail is upper-cased first, so
        /// "Type=Memo" also matches; a null or empty detail leaves isMemo false.
        /// </summary>
        internal PropertyTypeInfo(PropertyType aPropertyType)
        {
            propertyType = aPropertyType;
            string text = propertyType.Detail;
            if (!string.IsNullOrEmpty(text))
            {
                isMemo = text.ToUpper().Contains("TYPE=MEMO");
            }
        }

        internal string PropertyTag => propertyType.Tag;
    }

    /// <summary>
    /// Lazily created, process-wide dictionary from property tag to PropertyTypeInfo; its contents
    /// exist only after Reload has been called.
    /// </summary>
    class PropertyTypeCache : Dictionary<string, PropertyTypeInfo>, ISingletonCleanup
    {
        private static PropertyTypeCache instance;

        /// <summary>
        /// Each new instance registers itself, so the registry can later call Cleanup on it.
        /// </summary>
        internal PropertyTypeCache()
        {
            SingletonRegistry.RegisterSingleton(GetType().Name, this);
        }

        /// <summary>
        /// Only the static reference is dropped; the next Instance access builds and registers a
        /// fresh, empty cache.
        /// </summary>
        public void Cleanup()
        {
            instance = null;
        }

        internal static PropertyTypeCache Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                return instance = new PropertyTypeCache();
            }
        }

        /// <summary>
        /// Rebuilds the cache from the repository's current property types; tags are matched
        /// case-sensitively, and a repeated tag makes Add throw.
        /// </summary>
        internal void Reload()
        {
            Clear();
            Collection propertyTypes = RepositoryManager.Instance.Repository.PropertyTypes;
            propertyTypes.Refresh();
            if (propertyTypes != null)
            {
                foreach (PropertyType item in propertyTypes)
                {
                    string tag = item.Tag;
                    Add(tag, new PropertyTypeInfo(item));
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an unknown tag, so callers can test the result.
        /// </summary>
        internal PropertyTypeInfo Find(string name)
        {
            PropertyTypeInfo value;
            if (!TryGetValue(name, out value))
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// Unknown tags count as not memo.
        /// </summary>
        internal bool IsMemo(string name)
        {
            PropertyTypeInfo val = Find(name);
            if (val != null)
            {
                return val.isMemo;
            }
            return false;
        }
    }

    /// <summary>
    /// Edits a "name=value;" list held as text; every edit rewrites the stored text and returns it
    /// with a trailing semicolon.
    /// </summary>
    class PropertyValueList
    {
        private string text;

        internal PropertyValueList(string sListOfPropVals)
        {
            text = sListOfPropVals;
        }

        internal string Text => text;

        /// <summary>
        /// Replaces the value of the first entry with this name, or appends a new entry; e.g.
        /// "a=1;b=2;" with ("b","3") gives "a=1;b=3;", and with ("c","5") gives "a=1;b=2;c=5;".
        /// </summary>
        internal string SetValue(string sPropertyName, string sValue)
        {
            List<string> list = new List<string>();
            bool flag = false;
            if (!string.IsNullOrEmpty(text))
            {
                // Empty segments are dropped, so ";;" sequences and the trailing semicolon do not
                // produce blank entries.
                list = text.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                foreach (string entry in list)
                {
                    string[] array = entry.Split(new char[1] { '=' });
                    // Entries without '=' are never matched, but they are kept in the rebuilt
                    // text.
                    if (array.Count() >= 2 && array[0] == sPropertyName)
                    {
                        array[1] = sValue;
                        // Only the second part is replaced and the parts are joined again, so in
                        // "k=x=y" only x changes and "=y" is kept.
                        list[list.IndexOf(entry)] = string.Join("=", array);
                        flag = true;
                        break;
                    }
                }
            }
            if (!flag)
            {
                list.Add(sPropertyName + "=" + sValue);
            }
            text = string.Join(";", list);
            // An empty starting text ends as just the new entry, e.g. "c=5;".
            return text += ";";
        }

        /// <summary>
        /// Returns the first match's text between the first and second '=', e.g. "k=x=y" gives "x";
        /// an absent name gives null.
        /// </summary>
        internal string GetValue(string sPropertyName)
        {
            string[] array = text.Split(';');
            foreach (string entry in array)
            {
                string[] array2 = entry.Split(new char[1] { '=' });
                if (array2.Count() >= 2 && array2[0] == sPropertyName)
                {
                    return array2[1];
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first entry with the given name; a null or empty text is returned as it
        /// is.
        /// </summary>
        internal string RemoveValue(string sProperty)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            List<string> entries = text.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            string[] parts;
            foreach (string entry in entries)
            {
                parts = entry.Split(new char[1] { '=' });
                if (parts.Count() >= 2 && parts[0] == sProperty)
                {
                    // Changing the list inside the foreach is allowed here only because the loop
                    // breaks straight after, before the enumerator moves on.
                    entries.Remove(entry);
                    break;
                }
            }
            text = string.Join(";", entries);
            // Removing the last entry leaves just ";".
            return text += ";";
        }

        /// <summary>
        /// Builds a name-to-value map from entries that contain '='; with a repeated name the later
        /// value wins, while GetValue returns the earlier one.
        /// </summary>
        internal Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            string[] array = text.Split(';');
            foreach (string entry in array)
            {
                string[] array2 = entry.Split(new char[1] { '=' });
                if (array2.Count() >= 2)
                {
                    result[array2[0]] = array2[1];
                }
            }
            return result;
        }
    }

    /// <summary>
    /// One row of a 23-column comma-separated rule table; the index constants name the slots, and
    /// the last slot is a dummy column that ends every row.
    /// </summary>
    class ElementRuleRow
    {
        /// <summary>
        /// Column titles and the joined header are built once and reused by every row.
        /// </summary>
        private static string[] columnNames;

        internal static string cachedHeader;

        internal string[] columns;

        internal const int SourceElementTypeIndex = 0;

        internal const int SourceStFilterIndex = 1;

        internal const int TargetElementTypeIndex = 2;

        internal const int TargetStFilterIndex = 3;

        internal const int DiagramFilterIndex = 4;

        internal const int NewElementTypeIndex = 5;

        internal const int NewElementStIndex = 6;

        internal const int NewLinkTypeIndex = 7;

        internal const int NewLinkStIndex = 8;

        internal const int NewLinkDirectionIndex = 9;

        internal const int NewLinkCaptionIndex = 10;

        internal const int NewLinkElementCaptionIndex = 11;

        internal const int CreateLinkIndex = 12;

        internal const int CreateElementIndex = 13;

        internal const int DisallowSelfConnectorIndex = 14;

        internal const int ExclusiveToStFilterIndex = 15;

        internal const int MenuGroupIndex = 16;

        internal const int ComplexityLevelIndex = 17;

        internal const int TargetMustBeParentIndex = 18;

        internal const int EmbedElementIndex = 19;

        internal const int PreceedsSeparatorLeafIndex = 20;

        internal const int PreceedsSeparatorGroupIndex = 21;

        internal const int DummyColumnIndex = 22;

        /// <summary>
        /// Every slot starts as null, and a null slot is written as an empty field.
        /// </summary>
        internal ElementRuleRow()
        {
            columns = new string[23];
        }

        internal string ToRowString()
        {
            return JoinColumns(columns);
        }

        /// <summary>
        /// Joins slots 0 to 22 with commas and no quoting, so the array needs at least 23 entries
        /// and a comma inside a value shifts the later fields.
        /// </summary>
        internal static string JoinColumns(string[] someProps)
        {
            string text = "";
            for (int i = 0; i <= DummyColumnIndex; i++)
            {
                text += someProps[i];
                if (i < DummyColumnIndex)
                {
                    text += ",";
                }
            }
            return text;
        }

        /// <summary>
        /// The header is built on first use and then cached.
        /// </summary>
        internal static string Header()
        {
            if (cachedHeader == null)
            {
                cachedHeader = JoinColumns(ColumnNames());
            }
            return cachedHeader;
        }

        internal static string[] ColumnNames()
        {
            if (columnNames == null)
            {
                columnNames = new string[23];
                // The first title begins with "//", so the header line starts with those
                // characters.
                columnNames[0] = "//Source Element Type";
                columnNames[1] = "Source ST filter";
                columnNames[2] = "Target Element Type";
                columnNames[3] = "Target ST Filter";
                columnNames[4] = "Diagram Filter";
                columnNames[5] = "New Element Type";
                columnNames[6] = "New Element ST";
                columnNames[7] = "New Link Type";
                columnNames[8] = "New Link ST";
                columnNames[9] = "New Link Direction";
                columnNames[10] = "New Link Caption";
                columnNames[11] = "New Link & Element Caption";
                columnNames[12] = "Create Link";
                columnNames[13] = "Create Element";
                columnNames[14] = "Disallow Self connector";
                columnNames[15] = "Exclusive to ST Filter + No inherit from metatype";
                columnNames[16] = "Menu Group";
                columnNames[17] = "Complexity Level";
                columnNames[18] = "Target Must Be Parent";
                columnNames[19] = "Embed element";
                columnNames[20] = "Preceeds Separator LEAF";
                columnNames[21] = "Preceeds Separator GROUP";
                columnNames[22] = "DUMMY COLUMN";
            }
            return columnNames;
        }
    }

    /// <summary>
    /// A list of rule rows that is sorted once before it is written out as text or as a QuickLink
    /// element.
    /// </summary>
    class ElementRuleList : List<ElementRuleRow>
    {
        private bool isSorted;

        /// <summary>
        /// The flag is never cleared, so rows added after the first sort keep the position they
        /// were added at.
        /// </summary>
        internal void EnsureSorted()
        {
            if (!isSorted)
            {
                Sort(new ElementRuleComparer());
                isSorted = true;
            }
        }

        /// <summary>
        /// Output is the header line followed by one line per row, each ending with a newline.
        /// </summary>
        internal string ToText()
        {
            EnsureSorted();
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(ElementRuleRow.Header());
            foreach (ElementRuleRow i in this)
            {
                stringBuilder.AppendLine(i.ToRowString());
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Escapes the table text for XML and places it in the data attribute of a single QuickLink
        /// element.
        /// </summary>
        internal string ToQuickLink()
        {
            string result = null;
            string sCSVorXML = ToText();
            if (sCSVorXML != null)
            {
                string text = TextHelper.EscapeXmlText(sCSVorXML);
                if (text != null)
                {
                    result = "<QuickLink data=\"" + text + "\"/>";
                }
            }
            return result;
        }

        /// <summary>
        /// Input that contains an escaped newline or a QuickLink tag is treated as XML and reduced
        /// to its data attribute; anything else is returned as raw CSV.
        /// </summary>
        internal static string Normalize(string sCsvOrXML)
        {
            if (sCsvOrXML.IndexOf("&#xA;") >= 0 || sCsvOrXML.IndexOf("<QuickLink") >= 0)
            {
                return ExtractQuickLinkData(sCsvOrXML);
            }
            return sCsvOrXML;
        }

        /// <summary>
        /// Returns null for blank input, invalid XML or a missing data attribute, and never throws.
        /// </summary>
        internal static string ExtractQuickLinkData(string sXML)
        {
            if (string.IsNullOrWhiteSpace(sXML))
            {
                return null;
            }
            try
            {
                // Parsing decodes entities such as "&#xA;", so the returned value has real
                // newlines again.
                XElement xElement = XElement.Parse(sXML);
                XAttribute xAttribute = xElement.Attribute("data");
                if (xAttribute == null)
                {
                    return null;
                }
                return xAttribute.Value;
            }
            catch
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Orders rules by new-link direction descending, then by new link and element caption
    /// ascending, using culture-sensitive string comparison.
    /// </summary>
    class ElementRuleComparer : IComparer<ElementRuleRow>
    {
        public int Compare(ElementRuleRow q1, ElementRuleRow q2)
        {
            // The operands are swapped here to get descending order on column 9; a null in q2's
            // column throws.
            int num = q2.columns[9].CompareTo(q1.columns[9]);
            if (num != 0)
            {
                return num;
            }
            return q1.columns[11].CompareTo(q2.columns[11]);
        }
    }

    /// <summary>
    /// Holds fixed registry paths under the current user hive and writes a preset group of option
    /// values there.
    /// </summary>
    static class RegistrySettings
    {
        internal const string CurrentUserKey = "HKEY_CURRENT_USER\\Software\\Sparx Systems\\EA64";

        internal const string OptionsKey = "HKEY_CURRENT_USER\\Software\\Sparx Systems\\EA64\\EA\\OPTIONS";

        /// <summary>
        /// Each call overwrites the listed values for the current user only, without reading what
        /// was set before.
        /// </summary>
        internal static void ApplyDefaultOptions()
        {
            RegistryHelper.SetIntValue(OptionsKey, "ALWAYS_PROMPT_FOR_PASTE", 0);
            RegistryHelper.SetIntValue(OptionsKey, "AUTO_INSTANCE", 0);
            RegistryHelper.SetIntValue(OptionsKey, "AUTO_SUBACTIVITY", 0);
            RegistryHelper.SetIntValue(OptionsKey, "CONNECTORDELETE_SUPPRESSDLG", 0);
            RegistryHelper.SetIntValue(OptionsKey, "DGM_AUTOGROUP", 0);
            RegistryHelper.SetIntValue(OptionsKey, "HIDEPROPINFO", 0);
            RegistryHelper.SetIntValue(OptionsKey, "HTML_NOTEXT", 1);
            RegistryHelper.SetIntValue(OptionsKey, "NO_FULL_NAMES", 1);
            RegistryHelper.SetIntValue(OptionsKey, "TREE_SORT", 1);
            RegistryHelper.SetIntValue(OptionsKey, "TREE_STEREO", 0);
            RegistryHelper.SetIntValue(OptionsKey, "UML_STRICT", 0);
            RegistryHelper.SetStringValue(OptionsKey, "CURRENT_PERSPECTIVE", "Norvimex");
            // The perspective menu value is one semicolon-separated string of name=flag pairs, in
            // which only one entry is set to 1.
            RegistryHelper.SetStringValue(OptionsKey, "PERSPECTIVE_MNU", "Strategy=0;Analysis=0;Requirements=0;Business Modeling=0;UX Design=0;Software Engineering=0;Systems Engineering=0;Simulation=0;Database Engineering=0;Enterprise Architecture=0;Information Exchange=0;Construction=0;Management=0;Specialized=0;Publishing=1;UML=0;");
        }
    }
}
