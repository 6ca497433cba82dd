/*
 * Reads, writes, renames and deletes tagged values on EA elements and packages, working both
 * through the EA object model and through SQL run directly against t_objectproperties. A memo tag
 * is stored with the marker "<memo>" in Value and its real text in Notes. The getters unwrap that
 * marker, and the setters decide whether to write Value or Notes. TagProperty holds the static
 * helpers. TagPropertyList keeps an in-memory copy of one element's tags and writes them back
 * through SetTagValue. Its static members open a repository file, run set-based renames, deletes
 * or duplicate cleanup filtered by stereotype, and then close the file.
 */
using System;
using System.Collections.Generic;


using System.IO;
using System.Linq;


using System.Xml.XPath;
using HtmlAgilityPack;

using System.Windows.Forms;


using ConnectorCatalog;
using Norvimex.Logging;
using Norvimex.Menu;
using Norvimex.Reporting;

namespace DiagramConversion
{
	/// <summary>
	/// An instance is a snapshot of one tag: its name, its display text and whether it was stored
	/// as a memo. Everything else in this class is a static helper that works on live EA objects.
	/// </summary>
	internal class TagProperty
	{
		#region Inner type: DataType
		internal enum TagStorage
		{
			Undefined,
			String,
			Memo
		}
		#endregion

		internal const bool FlagTrue = true; // bSaveMemosAsHtml
		internal const bool FlagFalse = false; // bDecodeHtmlEntities 

		internal string TagName;
		internal string TagValue;
		/// <summary>
		/// True when the tag's Value held the "&lt;memo&gt;" marker when it was read, so TagValue
		/// came from Notes.
		/// </summary>
		internal bool IsMemo;

		/// <summary>
		/// Looks the tag up by name on the element. A missing tag or an empty Value gives an empty
		/// TagValue and IsMemo false. Memo HTML is kept as it is, not decoded.
		/// </summary>
		internal TagProperty(EA.Element element, string sTagName)
		{
			TagName = sTagName;
			bool bTv;
			TagValue = GetTagText(element, sTagName, out bTv, false);
			IsMemo = bTv;
		}

		/// <summary>
		/// Same snapshot as the element constructor, taken from a tagged value already in hand. A
		/// null tv throws here when tv.Name is read.
		/// </summary>
		internal TagProperty(EA.TaggedValue tv)
		{
			TagName = tv.Name;
			bool bTv;
			TagValue = GetTaggedValueText(tv, out bTv, false);
			IsMemo = bTv;
		}

		internal static TagStorage ClassifyStorage(string sValue)
		{
			if (!IsMemoMarker(sValue))
				return TagStorage.String;
			else
				return TagStorage.String; 
		}

		/// <summary>
		/// Checks only the Value field for the marker. Notes are not looked at.
		/// </summary>
		internal static bool IsMemoValue(EA.TaggedValue tv)
		{
			return IsMemoMarker(tv.Value);
		}

		/// <summary>
		/// Exact, case-sensitive match: "&lt;memo&gt;" matches, but "&lt;MEMO&gt;" or "
		/// &lt;memo&gt;" do not.
		/// </summary>
		internal static bool IsMemoMarker(string sValue)
		{
			return (sValue.Equals("<memo>") ? true : false); 
		}

		// Text for use inside a quoted SQL literal
		internal static string EscapeSqlText(string sValue)
		{
			// A null input becomes an empty string, so a SQL literal built with it reads '' rather
			// than failing.
			if (sValue == null)
				return "";

			// Doubles each single quote so the text can sit inside a quoted SQL literal, e.g.
			// O'Neil becomes O''Neil.
			return sValue.Replace("'", "''");
		}
        // ----------------------------------

        internal static bool HasYesTag(EA.Element element, string sTagName)
		{
			// The raw memo text is compared, with no HTML-to-text conversion.
			const bool bDecodeHtmlMemo = false; 

			string sValue = GetTagString(element, sTagName, bDecodeHtmlMemo);
			if (sValue == null)
				return false;
			
			// Accepts "Y" or "y" only. "Yes", an empty value or a missing tag all give false.
			return sValue.Equals("Y", StringComparison.OrdinalIgnoreCase); 
		}

		/// <summary>
		/// Returns an empty string for every tag name; new tags and renamed tags with an empty
		/// source take this value.
		/// </summary>
		internal static string DefaultTagValue(string tagName)
		{
			return "";
		}
        // ----------------------------------------

        // is a 'label'
        internal static bool IsKnownRichTextProperty(string sPropertyName)
        {
            // The name list comes from the shared language configuration. SetTagValue uses a match
            // to decide whether to run the value through date normalization.
            string[] arrPropertyNames = LanguageConfiguration.Instance.TaggedValueNaming; 
            return (TextHelper.ContainsAnyText(sPropertyName, arrPropertyNames, true) ? true : false ); 
        }

		// Interface: Return without exception/error: null iff not found 
		internal static EA.TaggedValue FindTaggedValue(EA.Element element, string tagName)
		{
			// Returns null for a null element or an empty name rather than throwing. Otherwise the
			// collection's own lookup result is returned.
			if ((element != null) && (tagName != null) && (tagName.Length > 0))
				return element.TaggedValues.GetByName(tagName);

			return null;
		}

		/// <summary>
		/// Falls back to defaultValue whenever the tag is missing, empty, or holds anything other
		/// than "true"/"false" in any letter case; e.g. "TRUE" gives true, "1" gives defaultValue.
		/// </summary>
		internal static bool GetBoolTag(EA.Element element, string tagName, bool defaultValue)
		{
			if (element != null)
			{
				if (!String.IsNullOrEmpty(tagName))
				{
					const bool bDecodeMemoHtml = false; 

					string requestedValue = GetTagString(element, tagName, bDecodeMemoHtml);

					if (!string.IsNullOrEmpty(requestedValue))
					{
						if (requestedValue.Equals("true", StringComparison.OrdinalIgnoreCase))
							return true;
						else if (requestedValue.Equals("false", StringComparison.OrdinalIgnoreCase))
							return false;
					}
				}
			}

			// Also reached for a null element or an empty tag name.
			return defaultValue;
		}
        // ---------------------------------------------

        // tagName str
        // : Even if a memo, thre tv.Value will contain the memo-tag. 
		// Use TagProperty.GetTagDisplayValue(EA.TaggedValue tv) to get the actual value. 
		internal static string GetTagText(EA.Element element, string tagName, out bool bIsMemo, bool bDecodeHtmlMemo = false)
		{
			// Set first so every return path, including the empty-string ones, leaves the out
			// value defined.
			bIsMemo = false;

			if ((element != null) && (tagName != null) && (tagName.Length > 0))
			{

				EA.TaggedValue tv = element.TaggedValues.GetByName(tagName);

				if (tv != null)
				{
					// A tag whose Value is empty returns "" even if its Notes hold text, because
					// the memo check below is never reached.
					if (tv.Value.Length > 0)
					{
						// For a memo the Notes field is returned, optionally passed through
						// TextHelper.HtmlToText. Otherwise the Value text is returned as it is.
						if (TagProperty.IsMemoValue(tv))
						{
							string memoValue;

							bIsMemo = true;

							if (bDecodeHtmlMemo)
							{
								memoValue = TextHelper.HtmlToText(tv.Notes);
								return memoValue;
							}
							else
								return tv.Notes; 
						}
						else
							return tv.Value;
					}
				}
			}

			return "";
		}

		/// <summary>
		/// Same unwrapping as GetTagText, but for a tagged value already looked up. It returns ""
		/// for null tv or empty Value.
		/// </summary>
		internal static string GetTaggedValueText(EA.TaggedValue tv, out bool bIsMemo, bool bDecodeHtmlMemo = false)
		{
			bIsMemo = false;

			if (tv != null)
			{
				if (tv.Value.Length > 0)
				{
					if (TagProperty.IsMemoValue(tv))
					{
						string memoValue;

						bIsMemo = true;

						if (bDecodeHtmlMemo)
						{
							memoValue = TextHelper.HtmlToText(tv.Notes); 
							return memoValue;
						}
						else
							return tv.Notes; 
					}
					else
						return tv.Value;
				}
			}

			return "";
		}

		/// <summary>
		/// Get element string tagged value 
		/// </summary>
		/// <param name="element"> EA element </param>
		/// <param name="tagName"> str tag name </param>
		/// <param name="bDecodeHtmlMemo"> Decode html entities 
		/// If memo field is encoded using html entities 
		/// this will decode the html entities and return the
		/// string with normal html text.
		/// </param>
		/// <returns></returns>
		internal static string GetTagString(
			EA.Element element, 
			string tagName,
			bool bDecodeHtmlMemo = false)
		{
			// The memo flag is discarded; callers that need it use GetTagText.
			bool bIsMemo;

			return GetTagText(element, tagName, out bIsMemo, bDecodeHtmlMemo);
		}
		// ------------------------------------

		internal static bool InsertTagIfMissing(EA.Element element, string newTagName, bool bIsMemo = false)
		{
			// Returns false for a null element or an empty name. Returns true when the tag already
			// exists or the insert succeeds.
			if (element != null)
			{
				if (!string.IsNullOrEmpty(newTagName))
				{
					// Only inserts when no tag of that name is found. Calling it twice for the
					// same name does not add a second row through this path.
					if (element.TaggedValues.GetByName(newTagName) == null)
					{
						if (!bIsMemo)
						{
							// Writes the row straight into t_objectproperties with NULL Value and
							// Notes and a fresh GUID in upper-case braced form, e.g. {1A2B...}.
							// The result is SqlHelper's success flag.
							return SqlHelper.ExecuteNonQuery(
								string.Format("INSERT INTO t_objectproperties ([Object_ID],[Property],[Value],[Notes],[ea_guid]) VALUES ({0},'{1}',null,null,'{2}')",
									element.ElementID,
									EscapeSqlText(newTagName),
									System.Guid.NewGuid().ToString("B").ToUpper()));
						}
						else
						{
							// Memo variant: the same row, but Value is set to the "<memo>" marker
							// so the getters read Notes for this tag.
							return SqlHelper.ExecuteNonQuery(
								string.Format("INSERT INTO t_objectproperties ([Object_ID],[Property],[Value],[Notes],[ea_guid]) VALUES ({0},'{1}','<memo>',null,'{2}')",
									element.ElementID,
									EscapeSqlText(newTagName),
									System.Guid.NewGuid().ToString("B").ToUpper()));
						}
					}

					// Reached when the tag already exists.
					return true;
				}
			}

			return false;
		}
		// -------------------------------

		// Standard EA "tv.Update()" is not sufficient - all fields for memo should be queried/ assigned
		internal static EA.TaggedValue SetTagValue(EA.Element element, string sTagName, string sValue, TagStorage prescribedTvStorage = TagStorage.Undefined)
		{
			// Creates the tag if needed, picks memo or string storage, and writes only when the
			// stored text differs. It returns the tagged value, or null for a null element or an
			// empty name.
			if (element != null)
			{
				if (!string.IsNullOrEmpty(sTagName))
				{
					// Null is stored as an empty string, so later comparisons against tv.Value do
					// not need a null check.
					if (sValue == null)
						sValue = ""; 

					TagStorage dataType = TagStorage.String; // if (tv == null) fallback
					bool bTvValueIsMemo = false;

	
					// Looked up before any creation so that an existing memo tag can be detected
					// from its current Value.
					EA.TaggedValue tv = element.TaggedValues.GetByName(sTagName); 
					bool bTvIsUndefined = (tv == null);

					// A new tag is created through the object model with the default empty value.
					// Its storage can only come from the prescribed argument.
					if (bTvIsUndefined)
					{
						tv = TagProperty.GetOrCreateTaggedValue(element, sTagName); 
					}
					else
						bTvValueIsMemo = TagProperty.IsMemoMarker(tv.Value);  
					
					// ----------------------------

					if (prescribedTvStorage == TagStorage.Undefined)
					{
						// With no prescribed storage, a new tag becomes String and an existing tag
						// keeps its current storage. For example, an existing tag whose Value is
						// "<memo>" stays Memo. A prescribed Memo or String always wins.
						if (bTvIsUndefined)
							dataType = (prescribedTvStorage == TagStorage.Undefined ? TagStorage.String : prescribedTvStorage); 
						else
							dataType = (bTvValueIsMemo ? TagStorage.Memo : TagStorage.String); 
					}
					else
						dataType = prescribedTvStorage; 

					// ----------------------------

					if (tv != null)
					{
						// For names in the configured list, the value is replaced by the date
						// formatter's result. A null result leaves the value as passed.
						if (TagProperty.IsKnownRichTextProperty(sTagName))
						{
							String sLabel = Hierarchy.DateFormatter.NormalizeDate(sValue);
							if (sLabel != null)
								sValue = sLabel; 
						}
					
						// ----------------------------

						if (dataType == TagStorage.Memo)
						{
							// Memo storage writes Notes and the marker through SetMemoValue, which
							// skips the write when Notes already match.
							TagProperty.SetMemoValue(tv, sValue);
						}
						else if (tv.Value != sValue)
						{
							// String storage writes and commits only on a change, e.g. storing "A"
							// over "A" does no Update.
							tv.Value = sValue;
							tv.Update();
						}
					}

					// May still be null if GetOrCreateTaggedValue could not create the tag.
					return tv; 
				}
			}

			return null; 
		}
		// ----------------------------------

		internal static EA.TaggedValue GetOrCreateTaggedValue(EA.Element element, string newTagName)
		{
			if (element != null)
			{
				if (!(string.IsNullOrEmpty(newTagName)))
				{
					// An existing tag of that name is returned unchanged, so this never creates a
					// second tag with the same name.
					EA.TaggedValue tv = element.TaggedValues.GetByName(newTagName);
					if (tv == null)
					{
						// AddNew only creates the object in memory; the Update on the next line
						// commits it to the repository.
						tv = element.TaggedValues.AddNew(newTagName, DefaultTagValue(newTagName));
						tv.Update(); 
					}

					return tv;
				}
			}

			return null;
		}
		// ---------------------------------------

		internal static EA.TaggedValue FindPackageTag(
			EA.Package package,
			string tagName,
			bool bAddTvIfNotFound = false,
			bool bShowErrors = false)
		{
			// Stays null for a null package or an empty name, unless creation is requested below.
			EA.TaggedValue tv = null;

			if ((package != null) && (tagName != null) && (tagName.Length > 0))
			{
				tv = package.Element.TaggedValues.GetByName(tagName);
			}

			// Creation is attempted only when the lookup found nothing and the caller asked for
			// it. A failure is logged but still returns null.
			if (tv == null & bAddTvIfNotFound)
			{
				tv = TagProperty.GetOrCreatePackageTag(package, tagName);
				if (tv == null)
					Logger.LogError("Could not add tag 'StdMM_AddedCustomConnections' to package '" + package.Name + "'", false);    
			}

			return tv;
		}
		// ----------------------------------

		internal static string GetPackageTagText(EA.Package package, string tagName)
		{
			if (package != null)
				return GetTagString(package.Element, tagName);

			return "";
		}
		// ---------------------

		internal static List<string> GetPackageTagLines(
			EA.Package package,
			string sMemoTagName)
		{
			// Every early exit returns this empty list, never null.
			List<string> memoAsList = new List<string>();

			if (package == null)
				return memoAsList;

			string sTagValue = TagProperty.GetTagString(package.Element, sMemoTagName);
			if (sTagValue == null)
				return memoAsList;

			// Leading and trailing blank lines are trimmed off before splitting, so stored text
			// "\r\na\r\nb\r\n" yields ["a", "b"], assuming SplitLines splits on line breaks.
			sTagValue = sTagValue.Trim();

			// Reads back the format written by SavePackageTagLines, which joins the lines with
			// "\r\n".
			string[] strsMigrlogList = TextHelper.SplitLines(sTagValue); 
			if (strsMigrlogList == null)
				return memoAsList;

			return strsMigrlogList.ToList(); 
		}
		// --------------------------

		/// <summary>
		/// Tagged value for package
		/// Create tagged value if not exist
		/// </summary>
		/// <param name="package"> package to add tagged value to </param>
		/// <param name="sTagName"> string parameter name </param>
		/// <param name="sValue"> string parameter value </param> 
		internal static EA.TaggedValue SetPackageTagValue(
			EA.Package package,
			string sTagName,
			string sValue,
			TagStorage prescribedTvStorage = TagStorage.Undefined)
		{
			// A null package throws here when package.Element is read; the other package helpers
			// check for null first.
			return SetTagValue(package.Element, sTagName, sValue, prescribedTvStorage);
		}
		// ------------------------------

		// Set *memo!* List<string> to tag on package element 
		// (Stores a list joined by \r\n) 
		internal static bool SavePackageTagLines(
			List<string> lStrings,
			EA.Package package,
			string sMemoTagName,
			bool bShowErrors = false)
		{
			// Stores the lines as one memo tag on the package element. An empty list stores an
			// empty memo.
			if (package == null)
				return false;

			// list to $---
			string sBuffer = "";
			// The counter adds a separator before every line but the first, e.g. ["a", "b", "c"]
			// becomes "a\r\nb\r\nc" with no trailing break.
			int nIndex = 0;
			foreach (string s in lStrings)
			{
				if (nIndex > 0)
					sBuffer += "\r\n";

				sBuffer += s;
				nIndex++;
			}
			// ---

			try
			{
				// Memo storage is forced so long text goes to Notes. The package itself is then
				// updated so the change is committed.
				if (TagProperty.SetTagValue( package.Element, sMemoTagName, sBuffer, TagProperty.TagStorage.Memo) != null)
				{
					package.Update();
					return true;
				}
			}
			catch (Exception)
			{
				// -> see messages below   
			}

			// Reached both when SetTagValue returns null and when it throws, so either failure
			// gives one log entry and false.
			Logger.LogError("Could not add tag '" + sMemoTagName + "' to package '" + package.Name + "'", false);

			return false;
		}
		// ---------------------------

		// Package tagged value, add if not exist
		internal static EA.TaggedValue GetOrCreatePackageTag(EA.Package package, string newTagName)
        {
            if (package != null)
                return GetOrCreateTaggedValue(package.Element, newTagName);

            return null; 
        }

        // Note: Will not update EA.TaggedValue.Value
        // ... we are only Getting, not Setting! 
        internal static string GetTagDisplayValue(EA.TaggedValue tv)
        {
            // Returns Notes for a memo tag and Value otherwise. It returns "" for a null tv or an
            // empty Value.
            if (tv != null)
            {
                if ( tv.Value.Length > 0)
                {
                    // Same exact marker match as IsMemoMarker.
                    if (!tv.Value.Equals("<memo>"))
                    {
                        return tv.Value;
                    }
                    else // is a memo tv 
                    {
                        return tv.Notes; 
                    }
                }
            }
        
            return ""; 
        }
        // --------------------------

        // memo to Notes, sets Tv.Value to "<memo>" 
        internal static bool SetMemoValue(EA.TaggedValue tv, string sMemoValue)
        {
            try
            {
                // Returns true with no write when Notes already hold the same text. The Value
                // field is not checked in that case.
                if (tv.Notes == sMemoValue)
                    return true;

                // The marker goes into Value so every getter in this class reads the text from
                // Notes.
                tv.Value = "<memo>"; 
                
                // Raw memo: Not formatted to suit (internal) UI rended
                // (e.g) resizing / column width / linefactor ... 
                tv.Notes = sMemoValue;
                
                // A single Update commits both Value and Notes; any exception is logged and gives
                // false.
                tv.Update();
                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message, false); 
            }

            return false;
        }
        // -------------------------

        // Migrate tagged value from one name to the other
        internal static void RenameTag(EA.Element element, string oldTagName, string newTagName)
        {
            // Does nothing when the old tag is not found, so renaming a missing tag is harmless.
            EA.TaggedValue oldTv = TagProperty.FindTaggedValue(element, oldTagName);
            if (oldTv == null)
                return;

            // If a tag with the new name already exists, it is reused and its value is overwritten
            // below.
            EA.TaggedValue newTv = TagProperty.GetOrCreateTaggedValue(element, newTagName); 
            if (newTv != null)
            {
                // Keep old value, but for memos: clear memo
                // If old tag was a memo, migrate memo tag
                // Otherwise: use tag default value 
                if (oldTv.Value != null && oldTv.Value.Length > 0)
                {
                    // The old Value is copied as it is. When that Value is the memo marker, the
                    // Notes are copied too so the memo text follows the tag.
                    newTv.Value = oldTv.Value;
                    if ("<memo>".Equals(newTv.Value))
                        newTv.Notes = oldTv.Notes;
                }
                else
                    newTv.Value = TagProperty.DefaultTagValue(newTagName);
                
                // The new tag is committed before the old one is deleted, so the value is stored
                // under the new name before the old tag goes.
                newTv.Update();

                // Deletes every tag carrying the old name, including duplicates of it, not just
                // the one found above.
                TagProperty.RemoveTagsNamed(element, oldTv.Name); 
            }
        }
        // ------------------------------

        // Hopefully a safe method for deleting tv's
        internal static void RemoveTagsNamed(EA.Element element, string tagName)
        {
            if (element != null)
            {
                if (!string.IsNullOrEmpty(tagName))
                {
                    // Refreshed so the indexes used below match what is stored in the repository
                    // now.
                    element.TaggedValues.Refresh();
                    // Walks from the last index down because DeleteAt shifts later items left.
                    // Deleting at index 2 of 4 moves old index 3 to 2, which a forward loop would
                    // skip.
                    for (short i = (short)(element.TaggedValues.Count - 1); i > -1; i--)
                    {
                        // Name match is exact and case-sensitive. Each match is deleted at once
                        // with the refresh flag set.
                        if (tagName.Equals(((EA.TaggedValue)element.TaggedValues.GetAt(i)).Name))
                            element.TaggedValues.DeleteAt(i, true); 
                    }

                    // Commits the element once after all deletions.
                    element.Update();
                }
            }
        }
        // --------------------------------
	}
	// ------------------------------------

    // And 'List<TagProperty>' inherits from it all features of List.
    internal class TagPropertyList : List<TagProperty>
    {
        /// <summary>
        /// The element the tags were read from. SaveToElement replaces it with a fresh copy fetched
        /// by ElementID.
        /// </summary>
        internal EA.Element OwnerElement; // <- Hold on to EA object

		/// <summary>
		/// Format strings take {0} Object_ID, {1} an escaped tag name and {2} a GUID. In the
		/// duplicate queries below, the self-join with propertyID greater than another row's ID
		/// picks every row that has an older row with the same name on the same object. For three
		/// copies with IDs 5, 7 and 9, the count query gives 3 pairs (7-5, 9-5, 9-7), and the
		/// delete keeps 5 while removing 7 and 9.
		/// </summary>
		internal const string InsertTagSql = "INSERT INTO t_objectproperties ([Object_ID],[Property],[Value],[Notes],[ea_guid]) VALUES ({0},'{1}',null,null,'{2}')"; 
        /// <summary>
        /// Same as InsertTagSql, but Value is the "&lt;memo&gt;" marker so the row is read as a
        /// memo.
        /// </summary>
        internal const string InsertMemoTagSql = "INSERT INTO t_objectproperties ([Object_ID],[Property],[Value],[Notes],[ea_guid]) VALUES ({0},'{1}','<memo>',null,'{2}')";

        // e.g, 'Source_SD' -> 'LABN_Source_SD' 
        internal const string RenameTagSql =
           "UPDATE t_objectproperties SET Property = '{0}' WHERE Property = '{1}' AND Object_ID IN " +
                       " (SELECT t_object.Object_ID FROM t_object join t_objectproperties ON t_object.object_id = t_objectproperties.object_id WHERE t_object.Stereotype = '{2}' AND t_objectproperties.property = '{3}')";

		// e.g DataVersion, Author, nSequence, 'Sharepoint Info ...'
		internal const string DeleteTagSql =
			"DELETE FROM t_objectproperties WHERE Property = '{0}' AND Object_ID IN " +
			"(SELECT t_object.Object_ID FROM t_object join t_objectproperties ON t_object.object_id = t_objectproperties.object_id WHERE t_object.Stereotype = '{1}' AND t_objectproperties.property = '{2}')";


        // Reference as query: --------------------------------------

        // Get count based on checked query which denotes duplicates:
        internal const string CountDuplicateTagsSql =
          "select Count(prop1.PropertyID) as RRRESULTTT " +
                    "from t_object o, t_objectproperties prop1, t_objectproperties prop2 " +
                    "where prop1.object_id=prop2.object_id " +
                    "and prop1.property=prop2.property " +
                    "and prop1.propertyID > prop2.propertyID " +
                    "and o.Object_ID = prop1.Object_ID " +
                    "and o.stereotype like 'LABN_#WC#'";

        // Get tag name on duplicates within element:
        internal const string ListDuplicateTagsSql =
          "select o.Stereotype +',' + o.Name + ',' + prop1.Property as RRRESULTTT " +
                  "from t_object o, t_objectproperties prop1, t_objectproperties prop2 " +
                  "where prop1.object_id=prop2.object_id " +
                  "and prop1.property=prop2.property " +
                  "and prop1.propertyID > prop2.propertyID " +
                  "and o.Object_ID = prop1.Object_ID " +
                  "and o.stereotype like 'LABN_#WC#' ORDER by o.Stereotype, o.Name, o.object_ID, prop1.Property, prop1.PropertyID";

        // Delete
        internal const string RemoveDuplicateTagsSql =
          "delete from t_objectproperties where PropertyID in (select prop1.PropertyID as PropIDToBeDeleted " +
                  "from t_object o, t_objectproperties prop1, t_objectproperties prop2 " +
                  "where prop1.object_id = prop2.object_id " +
                  "and prop1.property = prop2.property " +
                  "and prop1.propertyID > prop2.propertyID " +
                  "and o.Object_ID = prop1.Object_ID " +
                  "and o.stereotype like 'LABN_#WC#')";

        // ---------------------------------------------

        internal TagPropertyList(EA.Element element)
        {
            // Only stores the element. LoadFromElement must be called to fill the list.
            OwnerElement = element;
        }
        // -------------------------

        internal bool LoadFromElement()
        {
            try
            {
                // Adds to whatever the list already holds, so loading twice gives two entries per
                // tag.
                foreach (EA.TaggedValue tv in OwnerElement.TaggedValues)
                {
                    Add(new TagProperty(tv)); 
                }

                return true;
            }
            catch (Exception)
            {
                Logger.LogError("Could not load properties for element '" + OwnerElement.Name + "' (" + OwnerElement.ElementGUID + ")", false);
            }

            return false; 
        }
        // ------------------------------

        internal bool SaveToElement()
        {
            // The element is re-fetched by ID first so the writes go to a current object. An
            // exception there or later is logged and gives false.
            try
            {
                // dangling re-read fresh ele by ID  
                OwnerElement = RepositoryManager.Instance.Repository.GetElementByID(OwnerElement.ElementID);  

                // Update EA element by values stored locally 
                foreach (TagProperty p in this)
                {
                    // Memo entries force Memo storage. Other entries pass Undefined, so an
                    // existing memo tag stays a memo. Tags removed from the list are not deleted
                    // on the element.
                    TagProperty.SetTagValue(OwnerElement, p.TagName, p.TagValue, (p.IsMemo ? TagProperty.TagStorage.Memo : TagProperty.TagStorage.Undefined));
                }
                
                // A single element Update follows all the per-tag writes.
                OwnerElement.Update();
                return true;
              
            }
            catch (Exception)
            {
                Logger.LogError("Could not save properties for element '" + OwnerElement.Name + "' (" + OwnerElement.ElementGUID + ")", false); 
            }

            return false; 
        }
        // -------------------------------

        #region Static
        // ----------------------------------------

        #region Element properties
        // Assume open, as in eaRepository current activeProject value:
        internal static EA.Collection GetElementsWithTag(string sTagName, string sElementStereotype, string sElementType = null)
        {
            // Uses the shared repository connection; the repository must already be open.
            var eaConn = RepositoryManager.Instance;
            
            // All element classes that has this stereotype
            string sQueryForElementsWithTv =
                "select distinct o.Object_ID from t_object o, t_objectproperties p where o.Object_ID  = p.Object_ID AND p.Property = '" + TagProperty.EscapeSqlText(sTagName) + "'";

            // Each filter is added only when given, so with only a tag name the query returns
            // every element that has that tag. Each value is quote-escaped before it is joined
            // into the SQL text.
            if (!string.IsNullOrEmpty(sElementType))
            {
                sQueryForElementsWithTv += " AND o.Object_Type = '" + TagProperty.EscapeSqlText(sElementType) + "'";
            }

            if (!string.IsNullOrEmpty(sElementStereotype))
            {
                sQueryForElementsWithTv += " AND o.Stereotype = '" + TagProperty.EscapeSqlText(sElementStereotype) + "'";
            }
            
            // The SQL returns Object_IDs, which GetElementSet turns into an EA.Collection of
            // elements.
            return eaConn.Repository.GetElementSet(sQueryForElementsWithTv.ToString(), 2); 
        }
        // ---

        internal static bool RenameTagInRepository(
            string sRepoPathName,
            string sFromTagName,
            string sToTagName,
            string sElementStereotype, 
            string sElementType = null,
            bool bShowProgress = true)
        {
            // Stays false on any exception from opening or renaming.
            bool bSucceded = false;
            var eaConn = RepositoryManager.Instance;
         
            try
            {
                // Open default model for repo: 
                if (!eaConn.OpenRepositoryFile( sRepoPathName, true, false))
                    return false;
                
                // Runs with the repository file just opened. The finally block closes it and shuts
                // down on every path, including an early return when opening fails.
                bSucceded = RenameTagInScope(sFromTagName, sToTagName, sElementStereotype, sElementType, bShowProgress); 
            }
            catch (Exception)
            {
                bSucceded = false; 
            }
            finally
            {
                // No messing about. 
                eaConn?.CloseFileAndShutdown(); 
            }

            // Returns the result of the rename, or false if opening failed or an exception was
            // thrown.
            return bSucceded;
        }
        // ---

        /// <summary>
        /// SQL Select is open 
        /// </summary>
        internal static bool RenameTagInScope(
            string sFromTagName,
            string sToTagName,
            string sElementStereotype,
            string sElementType = null, 
            bool bShowProgress = false)
        {
            bool bSucceded = false;

            // Only stereotypes containing "LABN_" are allowed, so one rename is limited to those
            // element kinds.
            if (sElementStereotype.Contains("LABN_") == false)
            {
                return false; // would break existing model elements
            }

            #region Query EA model by sql 'execute' 
            try
            {
                // The element set is used only for the progress count. The UPDATE itself filters
                // by old name and stereotype in SQL, using RenameTagSql with {0} the new name, {1}
                // and {3} the old name and {2} the stereotype.
                EA.Collection eaClasslistUsingTag = GetElementsWithTag(sFromTagName, sElementStereotype, sElementType);
                if (eaClasslistUsingTag != null)
                {
                    if (bShowProgress)
                    {
                        // The message is shown only when no product component is current, or it is
                        // not running as an add-in.
                        if (ProductComponent.Current == null || ProductComponent.Current.IsNotAddIn) 
                            Logger.LogInfo("Renaming tag " + sFromTagName + " as " + sToTagName + " for " + eaClasslistUsingTag.Count.ToString() + " elements", true, false);
                    } 

                    // A query is triggered on relevant db, but the app need to commit the update/invalidation
                    // before changes are refelcted in EA app. (e.g closing the Tag manager to trigger such a change);

                    bSucceded = SqlHelper.ExecuteNonQuery(
                    string.Format(
                        RenameTagSql, TagProperty.EscapeSqlText(sToTagName),
                            TagProperty.EscapeSqlText(sFromTagName),
                            TagProperty.EscapeSqlText(sElementStereotype),
                            TagProperty.EscapeSqlText(sFromTagName))); // Tagname 
                }

                bSucceded = true; 
            }
            catch (Exception)
            {
                bSucceded = false; 
            }

            #endregion Query EA model by sql 'execute' 

            return bSucceded; 
        }
        // -------------------------------------- 
        // ^^^^ Properties to...
        // Properties from... 

        internal static bool DeleteTagInRepository(
            string sRepoPathName, 
            string sTagName,
            string sElementStereotype,
            string sElementType = null,
            bool bShowProgress = true)
        {
            bool bSucceded = false;
            var eaConn = RepositoryManager.Instance;

            try
            {
                // Open default model for repo: 
                if (!eaConn.OpenRepositoryFile(sRepoPathName, true, false))
                    return false;

                bSucceded = DeleteTagInScope(sTagName, sElementStereotype, sElementType, bShowProgress);
            }
            catch (Exception)
            {
                bSucceded = false;
            }
            finally
            {
                eaConn?.CloseFileAndShutdown();
            }

            return bSucceded;
        }
        // ---
        
        /// <summary>
        /// SQL Select is open 
        /// </summary>
        internal static bool DeleteTagInScope(
            string sTagName,
            string sElementStereotype,
            string sElementType = null,
            bool bShowProgress = false)
        {
            bool bSucceded = false;

            try
            {
                if (sElementStereotype.Contains("LABN_") == false)
                {
                    return false; // would break existing model elements
                }

                // Same stereotype guard and element lookup as RenameTagInScope. Here the guard
                // sits inside the try.
                EA.Collection eaClasslistUsingTag = GetElementsWithTag(sTagName, sElementStereotype, sElementType);
                if (eaClasslistUsingTag != null)
                {
                    if (bShowProgress)
                    {
                        if (ProductComponent.Current == null || ProductComponent.Current.IsNotAddIn)
                            Logger.LogInfo("Deleting tag '" + sTagName + "' for " + eaClasslistUsingTag.Count.ToString() + " elements\r\n", true, false);
                    }
                    
                    // DeleteTagSql gets {0} and {2} the tag name and {1} the stereotype. Every row
                    // with that name on matching elements is removed in one statement.
                    bSucceded = SqlHelper.ExecuteNonQuery(
                    string.Format(
                        DeleteTagSql,
                            TagProperty.EscapeSqlText(sTagName),
                            TagProperty.EscapeSqlText(sElementStereotype),
                            TagProperty.EscapeSqlText(sTagName)));
                }

                bSucceded = true;
            }
            catch (Exception)
            {
                bSucceded = false;
            }

            return bSucceded;
        }
        // ------------------------------------ 

        internal static bool RemoveDuplicateTags()
        {
            //Execute sql: 
            return SqlHelper.ExecuteNonQuery(
                   SqlHelper.ReplaceWildcards(RemoveDuplicateTagsSql));
        }
        // ----------------------

        // sPropertyName is e.g KeyclassKind|KeyclassSDStatus, etc. 
        internal static bool SetPropertyInRepository(string sourceRepoPathName, string sPropertyName, string sPropertyValue, string sSqlSelectStatementFileName)
        {
            if (false == RepositoryManager.Instance.OpenRepositoryFile(
                sourceRepoPathName,
                true, 
                false))
            {
                return false;
            }
            else
            {
                return SetPropertyFromSqlFile(sPropertyName, sPropertyValue, sSqlSelectStatementFileName);  
            }
        }
        // --------------------

        internal static bool SetPropertyFromSqlFile(string sPropertyName, string sPropertyValue, string sSqlSelectStatementFileName)
        {
            // The file holds a SELECT that picks the target elements. A missing file throws out of
            // this method, because this read is not inside the try.
            string sSqlString = System.IO.File.ReadAllText(sSqlSelectStatementFileName);

            // Get escaped sql select statement: 
            string sqEsc = SqlHelper.PrepareNormalizedQuery(sSqlString, true); 
            // PrepareNormalizedQuery returns an empty result when the statement cannot be used;
            // this is logged and gives false.
            if (string.IsNullOrEmpty(sqEsc))
            {
                Logger.LogError("Invalid SQL statement:\r\n" + sSqlString, false);
                return false;
            }

             EA.Collection classList = null;
         
            try
            {
                // A query the repository rejects is logged and gives false, before any tag is
                // written.
                classList = RepositoryManager.Instance.Repository.GetElementSet(sqEsc, 2);
            }
            catch
            {
                Logger.LogError("Invalid Query:\r\nsQuerySelectingElementsInScope", false);
                return false;
            }

            // Each returned element gets the same value through SetTagValue with Undefined
            // storage, so existing memo tags stay memos and missing tags are created.
            foreach (EA.Element classElement in classList)
            {
                TagProperty.SetTagValue(classElement, sPropertyName, sPropertyValue); 
            }

            return true;
        }
        // -----------------------------
        
        // For infrastructual types such as 'boolean' deemed 
        // to exist for all repos (etc. no alterations) 
        internal static EA.Collection PropertyTypes
        {
            get
            {
                // Passed straight through from the open repository; nothing is cached here.
                return RepositoryManager.Instance.Repository.PropertyTypes;
            }
        }
        // -----------------------------

        #endregion Element props

        #endregion Static
    }
}
