/*
 * Turns a profile XML document into a quick-link CSV table. ParseStereotypes indexes each named
 * stereotype, and BuildFqnToNameMap maps qualified and plain names to it. AnalyzeAppliesTo marks
 * each one as a link or element type and reads its captions, and CollectTriples gathers
 * source/link/target triples from stereotypedrelationship entries. Each triple becomes a forward
 * "to" row and, unless source equals target, a reverse "from" row; both lists are sorted and
 * emitted after a header row. ParseStereotypes must run first, and AnalyzeAppliesTo must run
 * before CollectTriples, which reads IsLinkStereotype.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace QuickLinksExport
{
    /// <summary>
    /// Per-stereotype record: Name, ProfileName and StereotypeElement are set during parsing and
    /// the rest by AnalyzeAppliesTo. Afterwards LinkType is set when IsLinkStereotype is true and
    /// ElementType otherwise, and BuildRow falls back to "Association" or "Class" for whichever is
    /// null.
    /// </summary>
    internal sealed class StereotypeInfo
    {
        public string Name;
        internal string ProfileName;
        internal XElement StereotypeElement;
        internal bool IsLinkStereotype;
        internal string ElementType;
        internal string LinkType;
        internal string MeaningForwards;
        internal string MeaningBackwards;
        /// <summary>
        /// Trimmed, non-blank Apply type values in document order; duplicates are kept, and the
        /// first matching entry decides LinkType or ElementType.
        /// </summary>
        internal List<string> AppliesToTypes = new List<string>();
    }

    /// <summary>
    /// Holds no mutable state: each call parses its input afresh, and only the read-only Headers
    /// and LinkMetaTypes tables are shared between calls.
    /// </summary>
    internal static class MdgQuickLinksExporter
    {
        /// <summary>
        /// Returns the whole CSV as one string; on the local path a null input or a missing
        /// UMLProfiles element throws to the caller instead of being shown.
        /// </summary>
        internal static string ExportCsvText(
            string sMdgXml,
            bool bSilentMode = true)
        {
            string output = null;
                
                // Mode 0 uses the local parser below; any other value takes the quick link data
                // stored in the MDG itself. bSilentMode is not passed to either path.
                if (Norvimex.Utilities.PackageLocator.StartupService.QuickLinksMode == 0)
                {
                    output = GenerateQuickLinksCsvFromMMInMdgString(
                        mdgXml: sMdgXml,
                        bSilentMode: true
                    );
                }
                else
                {
                    
                    output = new Norvimex.Startup.MdgProfileDocument(sMdgXml).QuickLinkData;

                }

            return output;
        }

        /// <summary>
        /// Creates a quick links CSV file with headers and To/From rows per relationship. Returns true if successful.
        /// </summary>
        
        internal static bool ExportFileToCsv(
            string mdgPath,
            string outCsvPath,
            bool bSilentMode = true
        )
        {
            
            // A missing input is shown even in silent mode, because ShowError is not gated by
            // bSilentMode, and false is returned before the output path is touched.
            if (!File.Exists(mdgPath))
            {
                Utilities.MessageHelper.ShowError($"MDG file not found: {mdgPath}", false);
                return false;
            }
            
            outCsvPath = !string.IsNullOrWhiteSpace(outCsvPath)
                ? outCsvPath
                : Path.Combine(Path.GetDirectoryName(mdgPath) ?? ".", Path.GetFileNameWithoutExtension(mdgPath) + "_QuickLinks.csv");

            try
            {
                
                // Done before any parsing so that WriteCsv can obtain code page 1252; a failure
                // there surfaces as an InvalidOperationException caught below.
                Utilities.EncodingRegistrar.RegisterCodePagesEncoding();

                XDocument doc = XDocument.Load(mdgPath, LoadOptions.PreserveWhitespace);
                Dictionary<string, StereotypeInfo> stByName = ParseStereotypes(doc);
                Dictionary<string, string> fqnToName = BuildFqnToNameMap(stByName);
                AnalyzeAppliesTo(stByName);
                HashSet<RedirectMapping> triples = CollectTriples(stByName, fqnToName);

                var rows = new List<string[]>();  // normal direction
                var flipRows = new List<string[]>();  // reversed direction

                foreach (RedirectMapping triple in triples)
                {
                    // ResolveStereotypeName returns unmatched names unchanged, so a triple can
                    // name a stereotype that was never parsed; such triples are dropped here
                    // without producing a row.
                    if (!stByName.TryGetValue(triple.Src, out StereotypeInfo? src)) continue;
                    if (!stByName.TryGetValue(triple.Target, out StereotypeInfo? tgt)) continue;
                    if (!stByName.TryGetValue(triple.Link, out StereotypeInfo? lnk)) continue;

                    // COLUMN 12 (normal)
                    string normalCaption = NullIfBlank(lnk.MeaningForwards) ?? PrettifyStereotypeName(lnk.Name);
                    // Caption example: MeaningForwards "owns" and target "MD_DataStore" give
                    // column 10 "(to) owns" and column 11 "(to) owns - Data Store"; a blank
                    // meaning falls back to the prettified link name.
                    rows.Add(BuildRow(src, tgt, lnk, "to", normalCaption, PrettifyStereotypeName(tgt.Name)));

                    // reversed only if NOT self-link
                    if (!string.Equals(triple.Src, triple.Target, StringComparison.Ordinal))
                    {
                        // The reverse row swaps source and target, so the element to create is the
                        // original source, and it uses MeaningBackwards, e.g. "(from) owned by -
                        // Order".
                        string flipCaption =
                            NullIfBlank(lnk.MeaningBackwards) ??
                            PrettifyStereotypeName(lnk.Name);
                        flipRows.Add(BuildRow(tgt, src, lnk, "from", flipCaption, PrettifyStereotypeName(src.Name)));
                    }
                    
                }

                
                // Sort keys are full caption, link stereotype, source stereotype and target
                // stereotype, all ordinal, so the same input yields the same row order even though
                // the HashSet enumeration order is not defined.
                rows = rows
                    .OrderBy(r => r[11] ?? "", StringComparer.Ordinal)
                    .ThenBy(r => r[8] ?? "", StringComparer.Ordinal)
                    .ThenBy(r => r[1] ?? "", StringComparer.Ordinal)
                    .ThenBy(r => r[3] ?? "", StringComparer.Ordinal)
                    .ToList();

                
                // Reverse rows are sorted the same way but are written after every forward row, so
                // the table is all "to" rows followed by all "from" rows.
                flipRows = flipRows
                    .OrderBy(r => r[11] ?? "", StringComparer.Ordinal)
                    .ThenBy(r => r[8] ?? "", StringComparer.Ordinal)
                    .ThenBy(r => r[1] ?? "", StringComparer.Ordinal)
                    .ThenBy(r => r[3] ?? "", StringComparer.Ordinal)
                    .ToList();

                

                // Overwrites any existing file at the output path.
                WriteCsv(outCsvPath, rows, flipRows);
                Report($"DONE. Rows written: {rows.Count + flipRows.Count}", bSilentMode);
                Report($"Output: {outCsvPath}", bSilentMode);
                return true;
            }
            catch (Exception ex)
            {
                // Catches XML load errors, the missing UMLProfiles exception, encoding failure and
                // I/O errors alike; the full exception text is shown and false is returned.
                Utilities.MessageHelper.ShowError("ERROR: " + ex, false);
                return false;
            }
        }

        /// <summary>
        /// String counterpart of ExportFileToCsv: same parsing, rows and ordering, but errors throw
        /// instead of being shown, and nothing is written to disk.
        /// </summary>
        public static string GenerateQuickLinksCsvFromMMInMdgString(
            string mdgXml,
            bool bSilentMode = true)
        {
            if (mdgXml == null)
                throw new ArgumentNullException(nameof(mdgXml));

            Utilities.EncodingRegistrar.RegisterCodePagesEncoding();

            XDocument doc = XDocument.Parse(mdgXml, LoadOptions.PreserveWhitespace);

            Dictionary<string, StereotypeInfo> stByName = ParseStereotypes(doc);
            Dictionary<string, string> fqnToName = BuildFqnToNameMap(stByName);
            AnalyzeAppliesTo(stByName);
            HashSet<RedirectMapping> triples = CollectTriples(stByName, fqnToName);

            var rows = new List<string[]>();
            var flipRows = new List<string[]>();

            foreach (RedirectMapping triple in triples)
            {
                if (!stByName.TryGetValue(triple.Src,  out StereotypeInfo? src))  continue;
                if (!stByName.TryGetValue(triple.Target,  out StereotypeInfo? tgt))  continue;
                if (!stByName.TryGetValue(triple.Link, out StereotypeInfo? lnk))  continue;

                // -------------- Normal direction (column 12) ----------------
                string normalCaption = NullIfBlank(lnk.MeaningForwards) ?? PrettifyStereotypeName(lnk.Name);
                rows.Add(BuildRow(src, tgt, lnk, "to", normalCaption, PrettifyStereotypeName(tgt.Name)));

                // -------------- Reversed (only when allowed) ----------------
                // Do NOT create reversed links for self-links (Source == Target)
                if (!string.Equals(triple.Src, triple.Target, StringComparison.Ordinal))
                {
                    string flipCaption =
                        NullIfBlank(lnk.MeaningBackwards) ??
                        PrettifyStereotypeName(lnk.Name);
                    flipRows.Add(BuildRow(tgt, src, lnk, "from", flipCaption, PrettifyStereotypeName(src.Name)));
                }

            }

            // stable ordering (same as file version)
            rows = rows
                .OrderBy(r => r[11] ?? "", StringComparer.Ordinal)
                .ThenBy(r => r[8] ?? "", StringComparer.Ordinal)
                .ThenBy(r => r[1] ?? "", StringComparer.Ordinal)
                .ThenBy(r => r[3] ?? "", StringComparer.Ordinal)
                .ToList();

            flipRows = flipRows
                .OrderBy(r => r[11] ?? "", StringComparer.Ordinal)
                .ThenBy(r => r[8] ?? "", StringComparer.Ordinal)
                .ThenBy(r => r[1] ?? "", StringComparer.Ordinal)
                .ThenBy(r => r[3] ?? "", StringComparer.Ordinal)
                .ToList();


            // The text is returned without encoding, so characters outside code page 1252 are kept
            // here, whereas the file variant passes them through the 1252 encoder.
            var sb = new StringBuilder();

            // Write all rows into buffer (with header rows)
            AppendCsvRow(sb, Headers);

            foreach (var r in rows)
                AppendCsvRow(sb, r);

            foreach (var r in flipRows)
                AppendCsvRow(sb, r);

            return sb.ToString();
        }
        
        // Writes one CSV row into a StringBuilder using CRLF, with quotes only when needed
        private static void AppendCsvRow(StringBuilder sb, string[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(EscapeCsv(fields[i] ?? ""));
            }
            sb.Append("\r\n");
        }
        
        /// <summary>
        /// Informational messages appear only when bSilentMode is false.
        /// </summary>
        private static void Report(string message, bool bSilentMode)
        {
            if (!bSilentMode) Utilities.MessageHelper.ShowInfo(message, true, false);
        }

        // ---------------- MDG parsing ----------------

        private static Dictionary<string, StereotypeInfo> ParseStereotypes(XDocument mdgDoc)
        {
            // Keys are ordinal, so stereotype names that differ only in case are distinct entries.
            Dictionary<string, StereotypeInfo> dict = new Dictionary<string, StereotypeInfo>(StringComparer.Ordinal);

            // Expects UMLProfiles as a direct child of the document root and throws otherwise,
            // which stops both export paths.
            XElement? root = mdgDoc.Root?.Element("UMLProfiles");
            if (root == null)
                throw new InvalidOperationException("Missing UMLProfiles root.");

            foreach (XElement profile in root.Elements("UMLProfile"))
            {
                // A profile without a Documentation, Content or Stereotypes element is skipped
                // silently rather than rejected.
                XElement? doc = profile.Element("Documentation");
                if (doc == null) continue;

                // A missing profile name becomes "", and MakeFqn then yields the bare stereotype
                // name as the qualified name.
                string profileName = (string?)doc.Attribute("name") ?? "";

                XElement? content = profile.Element("Content");
                if (content == null) continue;

                XElement? stereotypesEl = content.Element("Stereotypes");
                if (stereotypesEl == null) continue;

                foreach (XElement stEl in stereotypesEl.Elements("Stereotype"))
                {
                    string? stName = (string?)stEl.Attribute("name");
                    if (string.IsNullOrWhiteSpace(stName)) continue;

                    // The first occurrence wins: a stereotype with the same name in a later
                    // profile is ignored, so its AppliesTo and relationships are never read.
                    if (!dict.ContainsKey(stName))
                    {
                        dict[stName] = new StereotypeInfo
                        {
                            Name = stName,
                            ProfileName = profileName,
                            StereotypeElement = stEl
                        };
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Example: profile "Shop" with stereotype "Order" adds "Shop::Order" → "Order" and "Order"
        /// → "Order"; on a key collision the first stereotype enumerated keeps the entry.
        /// </summary>
        private static Dictionary<string, string> BuildFqnToNameMap(Dictionary<string, StereotypeInfo> stByName)
        {
            // fqn -> simple (and also simple -> simple for convenience)
            Dictionary<string, string> m = new Dictionary<string, string>(StringComparer.Ordinal);

            foreach (KeyValuePair<string, StereotypeInfo> kv in stByName)
            {
                StereotypeInfo v = kv.Value;
                string fqn = MakeFqn(v.ProfileName, v.Name);
                if (!m.ContainsKey(fqn)) m[fqn] = v.Name;
                if (!m.ContainsKey(v.Name)) m[v.Name] = v.Name;
            }

            return m;
        }

        /// <summary>
        /// Fills AppliesToTypes, IsLinkStereotype and either LinkType with both meanings or
        /// ElementType; it must run once per dictionary, since a second call would append the types
        /// again.
        /// </summary>
        private static void AnalyzeAppliesTo(Dictionary<string, StereotypeInfo> stByName)
        {
            foreach (KeyValuePair<string, StereotypeInfo> kv in stByName)
            {
                StereotypeInfo st = kv.Value;

                XElement? appliesTo = st.StereotypeElement.Element("AppliesTo");
                if (appliesTo != null)
                {
                    foreach (XElement apply in appliesTo.Elements("Apply"))
                    {
                        string? type = (string?)apply.Attribute("type");
                        if (!string.IsNullOrWhiteSpace(type))
                            st.AppliesToTypes.Add(type.Trim());
                    }
                }

                // LinkMetaTypes compares case-insensitively, so "association" also marks a link
                // stereotype.
                st.IsLinkStereotype = st.AppliesToTypes.Any(t => LinkMetaTypes.Contains(t));

                // For links, LinkType keeps the Apply's own spelling ("Realisation" is normalised
                // only in BuildRow); for other stereotypes, ElementType is the first type that is
                // not Diagram, or "Class" when only Diagram or nothing is listed.
                if (st.IsLinkStereotype)
                {
                    st.LinkType = st.AppliesToTypes.FirstOrDefault(t => LinkMetaTypes.Contains(t)) ?? "Association";

                    // Scans only link-typed Apply entries and stops at the first one that supplies
                    // either meaning, so if that entry has _MeaningForwards but not
                    // _MeaningBackwards, the backwards caption stays null even when a later entry
                    // has it.
                    XElement? appliesTo2 = st.StereotypeElement.Element("AppliesTo");
                    if (appliesTo2 != null)
                    {
                        foreach (XElement apply in appliesTo2.Elements("Apply"))
                        {
                            string? type = (string?)apply.Attribute("type");
                            if (string.IsNullOrWhiteSpace(type) || !LinkMetaTypes.Contains(type)) continue;

                            st.MeaningForwards ??= GetApplyProperty(apply, "_MeaningForwards");
                            st.MeaningBackwards ??= GetApplyProperty(apply, "_MeaningBackwards");

                            if (st.MeaningForwards != null || st.MeaningBackwards != null) break;
                        }
                    }
                }
                else
                {
                    // Prefer non-Diagram metaclasses
                    st.ElementType = st.AppliesToTypes.FirstOrDefault(t => !t.Equals("Diagram", StringComparison.OrdinalIgnoreCase)) ?? "Class";
                }
            }
        }

        /// <summary>
        /// Takes the first Property whose name matches exactly (case-sensitive) and returns its
        /// value attribute untrimmed; the result is null when the property or the attribute is
        /// absent, and callers trim via NullIfBlank.
        /// </summary>
        private static string? GetApplyProperty(XElement apply, string propName)
        {
            XElement? prop = apply.Elements("Property")
                .FirstOrDefault(x => string.Equals((string?)x.Attribute("name"), propName, StringComparison.Ordinal));
            return (string?)prop?.Attribute("value");
        }

        /// <summary>
        /// Joins with "::" only when the profile name is non-blank, e.g. ("Shop", "Order") gives
        /// "Shop::Order" and ("", "Order") gives "Order".
        /// </summary>
        private static string MakeFqn(string profileName, string stereotypeName)
        {
            return string.IsNullOrWhiteSpace(profileName) ? stereotypeName : $"{profileName}::{stereotypeName}";
        }

        /// <summary>
        /// Tries the whole trimmed text, then the part after the last "::", e.g. "Other::Order"
        /// resolves to "Order" if known and otherwise still returns "Order". Text with no "::" or
        /// ending in "::" is returned trimmed, and blank input yields null.
        /// </summary>
        private static string? ResolveStereotypeName(string? maybeFqn, Dictionary<string, string> fqnToName)
        {
            if (string.IsNullOrWhiteSpace(maybeFqn)) return null;
            string s = maybeFqn.Trim();

            if (fqnToName.TryGetValue(s, out string? hit)) return hit;

            int last = s.LastIndexOf("::", StringComparison.Ordinal);
            if (last >= 0 && last + 2 < s.Length)
            {
                string simple = s.Substring(last + 2);
                if (fqnToName.TryGetValue(simple, out hit)) return hit;
                return simple;
            }

            return s;
        }

        /// <summary>
        /// Reads relationships only from stereotypes that are not links; the declaring stereotype
        /// becomes the Link of every triple it produces.
        /// </summary>
        private static HashSet<RedirectMapping> CollectTriples(Dictionary<string, StereotypeInfo> stByName, Dictionary<string, string> fqnToName)
        {
            HashSet<RedirectMapping> triples = new HashSet<RedirectMapping>();

            foreach (KeyValuePair<string, StereotypeInfo> kv in stByName)
            {
                StereotypeInfo st = kv.Value;
                if (st.IsLinkStereotype) continue;

                XElement? strEl = st.StereotypeElement.Element("stereotypedrelationships");
                if (strEl == null) continue;

                foreach (XElement sr in strEl.Elements("stereotypedrelationship"))
                {
                    string? stereo = (string?)sr.Attribute("stereotype");
                    string? constraint = (string?)sr.Attribute("constraint");

                    string? src = ResolveStereotypeName(stereo, fqnToName);
                    // An entry missing either the stereotype or the constraint attribute
                    // contributes no triples.
                    if (string.IsNullOrWhiteSpace(src) || string.IsNullOrWhiteSpace(constraint)) continue;

                    // The constraint is a ';'-separated target list, e.g. "Shop::A; B;;C" gives
                    // targets A, B and C; empty pieces are removed, and whitespace-only pieces
                    // resolve to null and are skipped.
                    string[] parts = constraint.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string p in parts)
                    {
                        string? tgt = ResolveStereotypeName(p.Trim(), fqnToName);
                        if (string.IsNullOrWhiteSpace(tgt)) continue;
                        // The triple's Link is the stereotype that declares the
                        // stereotypedrelationship (st.Name), while Src comes from the "stereotype"
                        // attribute and each Target from one constraint entry. HashSet dedupes
                        // identical triples, so a constraint listing the same target twice yields
                        // one row.
                        triples.Add(new RedirectMapping(src, st.Name, tgt));
                    }
                }
            }

            return triples;
        }

        // ---------------- CSV builders ----------------

        // Row layout, with only what we care about filled.
        // Columns (0-based):
        // 0 Source Model Type (Stereotype)
        // 1 Source Model Element
        // 2 Target Model Type (Stereotype)
        // 3 Target Model Element
        // 4 Diagram = !x;
        // 5 New Element Type (target type)
        // 11 Link & Element Caption
        // 12 Create Link = TRUE
        // 13 Create Element = TRUE
        // 15 Exclusive/No inherit = TRUE
        private static string[] BuildRow(
            StereotypeInfo srcInfo,
            StereotypeInfo tgtInfo,
            StereotypeInfo linkInfo,
            string direction,
            string captionCore,
            string createdTargetPretty)
        {
            

            // Element stereotypes supply ElementType and link stereotypes supply LinkType, so the
            // fallbacks cover a stereotype used in the other role.
            string sourceMetaFqn = srcInfo.ElementType ?? "Class";
            string targetMetaFqn = tgtInfo.ElementType ?? "Class";
            string linkMetaFqn = linkInfo.LinkType ?? "Association";

            // Normalises the British spelling case-insensitively, so "realisation" is written as
            // "Realization".
            if (linkMetaFqn.Equals("Realisation", StringComparison.OrdinalIgnoreCase))
                linkMetaFqn = "Realization";

            // Column 10 holds direction plus caption, and column 11 adds the prettified name of
            // the element to create, e.g. "(to) owns - Data Store".
            string caption = "(" + direction + ") " + captionCore;
            
            string fullCaption = caption + " - " + createdTargetPretty;

            // The row has 23 entries, matching Headers one to one; the sorts read indexes 1, 3, 8
            // and 11, so any layout change must update them too.
            string[] row = new[]
            {
                /* 0 */ sourceMetaFqn,
                /* 1 */ srcInfo.Name,
                /* 2 */ targetMetaFqn,
                /* 3 */ tgtInfo.Name,
                /* 4 */ "!x;",
                /* 5 */ targetMetaFqn,
                /* 6 */ tgtInfo.Name,
                /* 7 */ linkMetaFqn,
                /* 8 */ linkInfo.Name,
                /* 9 */ direction,
                /* 10 */ caption,
                /* 11 */ fullCaption,
                /* 12 */ "TRUE",
                /* 13 */ "TRUE",
                /* 14 */ "",
                /* 15 */ "TRUE",
                /* 16 */ "",
                /* 17 */ "0",
                /* 18 */ "",
                /* 19 */ "",
                /* 20 */ "",
                /* 21 */ "",
                /* 22 */ ""
            };
            return row;
        }

        /// <summary>
        /// Treats null, empty and whitespace-only text alike as null, so the caption falls back
        /// through ??, and otherwise returns the text trimmed.
        /// </summary>
        private static string? NullIfBlank(string? s) =>
            string.IsNullOrWhiteSpace(s) ? null : s.Trim();
        
        /// <summary>
        /// Drops everything up to the first underscore and then splits words, e.g. "MD_DataStore"
        /// gives "Data Store" and "A_B_C" gives "B_C". A trailing underscore, as in "Name_", leaves
        /// the name whole, and blank input gives "".
        /// </summary>
        private static string PrettifyStereotypeName(string? stereotypeName)
        {
            if (string.IsNullOrWhiteSpace(stereotypeName))
                return "";

            string s = stereotypeName.Trim();

            // Remove leading MD_ (or any Prefix_) if present
            int us = s.IndexOf('_');
            if (us >= 0 && us + 1 < s.Length)
                s = s.Substring(us + 1);

            // CamelCase -> Title Case with spaces
            s = SplitCamelCase(s);

            // Trim surrounding spaces
            return s.Trim();
        }

        /// <summary>
        /// Adds a space before an uppercase letter that follows a lowercase letter or digit, or
        /// that ends an uppercase run before a lowercase letter, e.g. "Item2Part" gives "Item2
        /// Part".
        /// </summary>
        private static string SplitCamelCase(string s)
        {
            if (string.IsNullOrEmpty(s)) return s;

            var sb = new StringBuilder(s.Length * 2);

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                char prev = i > 0 ? s[i - 1] : '\0';
                char next = i + 1 < s.Length ? s[i + 1] : '\0';

                // Insert space before uppercase if previous is lowercase/digit,
                // or if this looks like the start of a new word in an acronyms-like run (e.g., "XMLNode" -> "XML Node")
                if (i > 0 && char.IsUpper(c))
                {
                    bool prevIsLowerOrDigit = char.IsLower(prev) || char.IsDigit(prev);
                    bool nextIsLower = char.IsLower(next);
                    bool prevIsUpper = char.IsUpper(prev);

                    // For "XMLNode", the 'N' has an uppercase 'L' before it and a lowercase 'o'
                    // after it, so it starts a new word and gives "XML Node"; in "XML" alone no
                    // space is added.
                    if (prevIsLowerOrDigit || (prevIsUpper && nextIsLower))
                        sb.Append(' ');
                }

                sb.Append(c);
            }

            return sb.ToString();
        }

        // ---------------- CSV output (Windows-1252, RFC4180-ish) ----------------

        private static readonly string[] Headers = new[]
        {
            "//Source Element Type",
            "Source ST filter",
            "Target Element Type",
            "Target ST Filter",
            "Diagram Filter",
            "New Element Type",
            "New Element ST",
            "New Link Type",
            "New Link ST",
            "New Link Direction",
            "New Link Caption",
            "New Link & Element Caption",
        "Create Link",
        "Create Element",
        "Disallow Self connector",
        "Exclusive to ST Filter + No inherit from metatype",
        "Menu Group",
        "Complexity Level",
        "Target Must Be Parent",
        "Embed element",
        "Preceeds Separator LEAF",
        "Preceeds Separator GROUP",
        "DUMMY COLUMN"
    };

        /// <summary>
        /// Creates or overwrites the file, writing the header row, then the forward rows and then
        /// the reverse rows, and closes it when the method returns.
        /// </summary>
        private static void WriteCsv(string path, List<string[]> toRows, List<string[]> fromRows)
        {
            Encoding encoding;
            try
            {
                // Code page 1252 may be unavailable until the code-pages provider is registered;
                // the failure is rethrown with the original as inner exception.
                encoding = Encoding.GetEncoding(1252); // Windows-1252
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Unable to get code page 1252 encoding. If you're on .NET (Core/5+), add NuGet 'System.Text.Encoding.CodePages' and ensure provider registration works. Original error: " + ex.Message, ex);
            }

            using StreamWriter sw = new StreamWriter(path, append: false, encoding);

            WriteCsvRow(sw, Headers);

            foreach (string[] r in toRows) WriteCsvRow(sw, r);
            foreach (string[] r in fromRows) WriteCsvRow(sw, r);
        }

        /// <summary>
        /// Uses the same format as AppendCsvRow: comma separators, null fields as empty text and a
        /// CRLF after each row, including the last.
        /// </summary>
        private static void WriteCsvRow(StreamWriter sw, string[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0) sw.Write(',');
                string v = fields[i] ?? "";
                sw.Write(EscapeCsv(v));
            }
            sw.Write("\r\n");
        }

        /// <summary>
        /// Quotes a field only if it contains a comma, quote, CR or LF, doubling inner quotes, e.g.
        /// say "hi" becomes "say ""hi""" and a field with no such character is written as is.
        /// </summary>
        private static string EscapeCsv(string v)
        {
            bool needs = v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0;
            if (!needs) return v;
            string esc = v.Replace("\"", "\"\"");
            return "\"" + esc + "\"";
        }

// Types which represent relationship stereotypes
        private static readonly HashSet<string> LinkMetaTypes =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "Association", "Aggregation", "Composition", "Dependency", "Abstraction",
                "Realization", "Realisation", "Usage", "InformationFlow", "Connector",
                "ControlFlow", "ObjectFlow", "Transition", "Message", "Nesting",
                "Generalization"
            };
    }
}
