using System.Collections.Generic;
using DiagramConversion;

namespace App.DiagramMaintenance
{
    /// <summary>
    /// Reads and writes the tagged values of elements and packages, under the names the add-in uses.
    /// </summary>
    internal class ElementPropertyWriter
    {
        /// <summary>
        /// How a tagged value is stored: Undefined keeps the storage of an existing tag (a new one
        /// gets a plain value); a property value is stored as a memo.
        /// </summary>
        internal enum PropertyTargetKind
        {
            Undefined = TagProperty.TagStorage.Undefined,
            TagValue = TagProperty.TagStorage.String,
            Memo = TagProperty.TagStorage.Memo,
            PropertyValue = TagProperty.TagStorage.Memo
        }

        internal static string GetTaggedValue(EA.Element element, string sTagName, bool bDecodeHtmlMemo = false)
        {
            return TagProperty.GetTagString(element, sTagName, bDecodeHtmlMemo);
        }

        internal static string GetElementTag(EA.Element element, string sTagName, bool bDecodeHtmlMemo = false)
        {
            return TagProperty.GetTagString(element, sTagName, bDecodeHtmlMemo);
        }

        internal static string GetElementProperty(EA.Element element, string sTagName, bool bDecodeHtmlMemo = false)
        {
            return TagProperty.GetTagString(element, sTagName, bDecodeHtmlMemo);
        }

        internal static string GetPackageTag(EA.Package package, string sTagName)
        {
            return TagProperty.GetPackageTagText(package, sTagName);
        }

        internal static bool TaggedValueIsY(EA.Element element, string sTagName)
        {
            return TagProperty.HasYesTag(element, sTagName);
        }

        internal static EA.TaggedValue SetTaggedValue(EA.Element element, string sTagName, string sValue, PropertyTargetKind kind)
        {
            return TagProperty.SetTagValue(element, sTagName, sValue, (TagProperty.TagStorage)kind);
        }

        /// <summary>
        /// Adds the tag, empty, when the element lacks it; an existing value is kept.
        /// </summary>
        internal static bool SetTaggedValue(EA.Element element, string sTagName, bool bIsMemo)
        {
            return TagProperty.InsertTagIfMissing(element, sTagName, bIsMemo);
        }

        internal static EA.TaggedValue SetElementProperty(EA.Element element, string sTagName, string sValue, PropertyTargetKind kind)
        {
            return TagProperty.SetTagValue(element, sTagName, sValue, (TagProperty.TagStorage)kind);
        }

        internal static EA.TaggedValue SetPropertyOrTaggedValue(EA.Element element, string sTagName, string sValue, PropertyTargetKind kind)
        {
            return TagProperty.SetTagValue(element, sTagName, sValue, (TagProperty.TagStorage)kind);
        }

        internal static bool IsMdgTaggedValue(EA.TaggedValue tv)
        {
            return TagProperty.IsMemoValue(tv);
        }

        /// <summary>
        /// Date tags are those named in the configured list of tag names whose values are dates.
        /// </summary>
        internal static bool IsDateTag(string sTagName)
        {
            return TagProperty.IsKnownRichTextProperty(sTagName);
        }

        internal static List<string> ReadStringList(EA.Package package, string sMemoTagName)
        {
            return TagProperty.GetPackageTagLines(package, sMemoTagName);
        }

        internal static bool WriteStringList(List<string> lStrings, EA.Package package, string sMemoTagName, bool bShowErrors = false)
        {
            return TagProperty.SavePackageTagLines(lStrings, package, sMemoTagName, bShowErrors);
        }
    }
}
