/*
 * Turns the link rules of a QuickLinks table into stereotype-level constraints and properties
 * inside an MDG profile XML document. ConvertMdgFile checks the paths, loads the XML and a
 * Windows-1252 CSV, runs ApplyQuickLinks and saves the result with LF newlines;
 * ApplyQuickLinksFromXml feeds the same pipeline from CSV text taken out of an XML string.
 * ApplyQuickLinks cleans the document, indexes Stereotype elements by name, parses and aggregates
 * the rows, then writes relationship, metaconstraint, caption and hide properties. Every edit goes
 * through XElement references held in the stereotype map, so the loaded document changes in place.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;
using Norvimex.Logging;
using DiagramConversion;

namespace Norvimex.Startup
{
    /// <summary>
    /// Pipeline data moves only through parameters and out arguments, so calls on different
    /// documents share nothing but the read-only ConnectorLikeTypes set.
    /// </summary>
    static class MetamodelBuilder
    {
        #region Properties

        public static object MdgXmlQuickLinkConverter { get; private set; }

        #endregion

        #region Class-subroutines

        /// <summary>
        /// Returns false after logging an error, instead of throwing, for a bad path, a missing
        /// file, an empty CSV, a failed pipeline or any exception. A false result means no output
        /// file was written by this method.
        /// </summary>
        internal static bool ConvertMdgFile(
            string inputMdgPath,
            string csvPath,
            string outputMdgPath,
            bool bSilentMode = true)
        {
            // A blank output path is derived from the input path before any check runs, e.g.
            // "C:\mdg\Profile.xml" gives "C:\mdg\Profile_GlobalMetamodel.xml". When the input path
            // itself is blank the output is left as given, and the input check below then fails.
            outputMdgPath = !string.IsNullOrWhiteSpace(outputMdgPath) || string.IsNullOrWhiteSpace(inputMdgPath)
                ? outputMdgPath
                : Path.Combine(
                    Path.GetDirectoryName(inputMdgPath) ?? ".",
                    Path.GetFileNameWithoutExtension(inputMdgPath) +
                    "_GlobalMetamodel" +
                    Path.GetExtension(inputMdgPath));

            if (string.IsNullOrEmpty(inputMdgPath))
            {
                Logger.LogError("Invalid MDG input path", false);
                return false;
            }
            if (string.IsNullOrEmpty(outputMdgPath))
            {
                Logger.LogError("Invalid MDG output path", false);
                return false;
            }
            // File.Exists returns false for a null or empty path, so this check and the CSV check
            // also catch blank paths.
            if (!File.Exists(inputMdgPath))
            {
                Logger.LogError("Input MDG file not found: " + inputMdgPath, false);
                return false;
            }
            if (!File.Exists(csvPath))
            {
                Logger.LogError("QuickLinks CSV file not found: " + csvPath, false);
                return false;
            }

            try
            {
                LogMessage("Loading MDG: " + inputMdgPath, bSilentMode);
                // Whitespace nodes are kept so that, with Indent off when saving, the document's
                // layout is written back largely as it was read.
                XDocument mdgDoc = XDocument.Load(inputMdgPath, LoadOptions.PreserveWhitespace);

                LogMessage("Loading QuickLinks CSV...", bSilentMode);
                // The CSV is decoded as code page 1252, matching the encoding the output XML is
                // written with.
                string csvText = File.ReadAllText(csvPath, Encoding.GetEncoding(1252));

                if (string.IsNullOrWhiteSpace(csvText))
                {
                    Logger.LogError("QuickLinks CSV file is empty: " + csvPath, false);
                    return false;
                }

                // ApplyQuickLinks logs its own errors, so a false result is passed straight on
                // without another message.
                if (!ApplyQuickLinks(mdgDoc, csvText, bSilentMode))
                    return false;

                LogMessage("Saving with LF newlines: " + outputMdgPath, bSilentMode);
                // NewLineHandling.Replace makes newlines in the written content use NewLineChars,
                // so the saved file uses LF line ends wherever the source had CRLF.
                var settings = new System.Xml.XmlWriterSettings
                {
                    Encoding = Encoding.GetEncoding("windows-1252"),
                    Indent = false,
                    NewLineChars = "\n",
                    NewLineHandling = System.Xml.NewLineHandling.Replace
                };

                using (var writer = System.Xml.XmlWriter.Create(outputMdgPath, settings))
                {
                    mdgDoc.Save(writer);
                }

                LogMessage("DONE.", bSilentMode);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
                return false;
            }
        }

        /// <summary>
        /// Same pipeline as ConvertMdgFile after loading, but the CSV text comes from
        /// ElementRuleList.ExtractQuickLinkData and nothing is saved; the caller owns the changed
        /// document.
        /// </summary>
        internal static bool ApplyQuickLinksFromXml(
            XDocument mdgDoc,
            string xmlString,
            bool bSilentMode = true)
        {
            string csvText = ElementRuleList.ExtractQuickLinkData(xmlString);
            return ApplyQuickLinks(mdgDoc, csvText, bSilentMode);
        }

        /// <summary>
        /// The order matters: cleaning runs before the map is built so the map only holds elements
        /// still in the document, aggregation must finish before the two apply steps that consume
        /// its sets, and legacy QuickLink elements are removed last. An exception midway leaves the
        /// steps already done applied to mdgDoc while the method returns false.
        /// </summary>
        internal static bool ApplyQuickLinks(
            XDocument mdgDoc,
            string csvString,
            bool bSilentMode = true)
        {
            try
            {
                // If cleaning reports failure the pipeline stops here and none of the later steps
                // run.
                if (!MdgCleaner.CleanMetamodel(mdgDoc, bSilentMode))
                    return false;

                LogMessage("Building stereotype map...", bSilentMode);
                var stereotypeMap = BuildStereotypeMap(mdgDoc);

                // ReadQuickLinksCsv is a lazy iterator; ToList parses the CSV once, because the
                // rows are read again by ApplyMeaningProperties.
                var quickLinks = ReadQuickLinksCsv(csvString).ToList();
                LogMessage("Loaded " + quickLinks.Count + " QuickLink rows.", bSilentMode);

                LogMessage("Aggregating semantics...", bSilentMode);
                Dictionary<string, Dictionary<string, HashSet<string>>> elementToConnectorTargets;
                Dictionary<string, HashSet<string>> connectorToSources;
                AggregateLinks(quickLinks, stereotypeMap, out elementToConnectorTargets, out connectorToSources);

                LogMessage("Applying stereotypedrelationships...", bSilentMode);
                ApplyStereotypedRelationships(stereotypeMap, elementToConnectorTargets);

                LogMessage("Applying metaconstraints...", bSilentMode);
                ApplyMetaConstraints(stereotypeMap, connectorToSources);

                LogMessage("Adding meaning properties...", bSilentMode);
                ApplyMeaningProperties(quickLinks, stereotypeMap);

                LogMessage("Adding _HideUmlLinks on elements...", bSilentMode);
                ApplyHideUmlLinksOnElements(stereotypeMap);

                LogMessage("Ensuring global Metamodel view...", bSilentMode);
                EnsureGlobalMetamodelView(mdgDoc);

                LogMessage("Removing legacy QuickLink elements...", bSilentMode);
                RemoveLegacyQuickLinkElements(mdgDoc);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message, false);
                return false;
            }
            return true;
        }

        #endregion

        #region Logging

        /// <summary>
        /// Silent mode is the default everywhere in this class, so progress messages appear only
        /// when a caller passes false; errors are logged regardless.
        /// </summary>
        static void LogMessage(string message, bool bSilentMode)
        {
            if (!bSilentMode)
                Logger.LogInfo(message, true, false);
        }

        #endregion

        #region Stereotype map building

        /// <summary>
        /// Maps each stereotype name to its profile name and its Stereotype element. Keys are
        /// ordinal and case-sensitive, and when two profiles define the same name the first one in
        /// document order wins. Profiles without a Documentation element are skipped whole, and a
        /// missing Documentation name gives an empty profile name, which MakeFqn later turns into
        /// an unqualified name.
        /// </summary>
        static Dictionary<string, Tuple<string, XElement>> BuildStereotypeMap(XDocument mdgDoc)
        {
            var map = new Dictionary<string, Tuple<string, XElement>>(StringComparer.Ordinal);

            var profiles = mdgDoc.Root.Element("UMLProfiles");
            // The exception is caught by ApplyQuickLinks and logged as a failure.
            if (profiles == null)
                throw new InvalidOperationException("Missing UMLProfiles root.");

            // Scan all UMLProfiles
            foreach (var profile in profiles.Elements("UMLProfile"))
            {
                var docEl = profile.Element("Documentation");
                if (docEl == null) continue;

                string profileName = (string)docEl.Attribute("name") ?? "";
                var content = profile.Element("Content");
                if (content == null) continue;

                var stereotypes = content.Element("Stereotypes");
                if (stereotypes == null) continue;

                foreach (var st in stereotypes.Elements("Stereotype"))
                {
                    string stName = (string)st.Attribute("name");
                    if (string.IsNullOrEmpty(stName)) continue;
                    if (!map.ContainsKey(stName))
                        map[stName] = Tuple.Create(profileName, st);
                }
            }

            return map;
        }

        #endregion

        #region CSV parsing

        /// <summary>
        /// Parses the QuickLinks CSV from a string (for conversion from clipboard).
        /// </summary>
        static IEnumerable<QuickLinkRow> ReadQuickLinksCsv(string csvContent)
        {
            if (csvContent == null) yield break;

            using (var textReader = new StringReader(csvContent))
            using (var parser = new TextFieldParser(textReader))
            {
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;

                // Empty input yields no rows rather than failing.
                if (parser.EndOfData) yield break;
                var headers = parser.ReadFields();
                if (headers == null) yield break;

                int iSrcFilter = Array.IndexOf(headers, "Source ST filter");
                int iTgtFilter = Array.IndexOf(headers, "Target ST Filter");
                int iLinkST = Array.IndexOf(headers, "New Link ST");
                int iLinkDir = Array.IndexOf(headers, "New Link Direction");
                int iCreateLink = Array.IndexOf(headers, "Create Link");
                int iLinkCaption = Array.IndexOf(headers, "New Link Caption");

                // Example: headers "Source ST filter,Target ST Filter,New Link ST" and row
                // "A,B,Flow" yield Source A, Target B, Link Flow, a null direction and caption,
                // and CreateLink true because that column is absent.
                while (!parser.EndOfData)
                {
                    var f = parser.ReadFields();
                    if (f == null) break;

                    string linkST = GetField(f, iLinkST);
                    // Rows without a link stereotype carry no rule and are dropped here, so later
                    // steps never see them.
                    if (string.IsNullOrWhiteSpace(linkST))
                        continue;

                    yield return new QuickLinkRow
                    {
                        SourceStereotype = GetField(f, iSrcFilter),
                        TargetStereotype = GetField(f, iTgtFilter),
                        LinkStereotype = linkST,
                        LinkDirection = GetField(f, iLinkDir),
                        LinkCaption = GetField(f, iLinkCaption),
                        CreateLink = ParseBool(GetField(f, iCreateLink), true)
                    };
                }
            }
        }

        /// <summary>
        /// Guards both a missing column (index -1) and a short row with fewer fields than the
        /// header.
        /// </summary>
        static string GetField(string[] fields, int index)
        {
            if (index < 0 || index >= fields.Length) return null;
            return fields[index];
        }

        /// <summary>
        /// Matching is trimmed and case-insensitive, so " yes " gives true and "f" gives false; any
        /// other text, such as "maybe", falls back to the default.
        /// </summary>
        static bool ParseBool(string raw, bool defaultVal)
        {
            if (string.IsNullOrWhiteSpace(raw)) return defaultVal;
            raw = raw.Trim().ToUpperInvariant();
            if (raw == "1" || raw == "Y" || raw == "YES" || raw == "T" || raw == "TRUE") return true;
            if (raw == "0" || raw == "N" || raw == "NO" || raw == "F" || raw == "FALSE") return false;
            return defaultVal;
        }

        #endregion

        #region Link aggregation

        /// <summary>
        /// Builds a channel map: (sourceKey, connectorKey) -> set of endpointKeys.
        /// The endpoint key is the stereotype the element should be allowed to connect to.
        /// </summary>
        static void AggregateLinks(
            List<QuickLinkRow> quickLinks,
            Dictionary<string, Tuple<string, XElement>> stereotypeMap,
            out Dictionary<string, Dictionary<string, HashSet<string>>> elementToConnectorTargets,
            out Dictionary<string, HashSet<string>> connectorToSources)
        {
            elementToConnectorTargets = new Dictionary<string, Dictionary<string, HashSet<string>>>(StringComparer.Ordinal);
            connectorToSources = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);

            foreach (var q in quickLinks)
            {
                if (!q.CreateLink || string.IsNullOrWhiteSpace(q.LinkStereotype))
                    continue;

                // Direction matching is trimmed and case-insensitive, so "To" and " to " both
                // count as "to"; any other value, including an empty one, registers both
                // directions.
                string direction = (q.LinkDirection ?? "").Trim().ToLowerInvariant();

                if (direction == "to")
                {
                    // Directed source -> target only
                    AggregateSingleDirection(q.SourceStereotype, q.TargetStereotype, q.LinkStereotype,
                        stereotypeMap, elementToConnectorTargets, connectorToSources);
                }
                else if (direction == "from")
                {
                    // Directed target -> source (reverse)
                    AggregateSingleDirection(q.TargetStereotype, q.SourceStereotype, q.LinkStereotype,
                        stereotypeMap, elementToConnectorTargets, connectorToSources);
                }
                else
                {
                    // Both directions (default when direction is empty/unknown)
                    AggregateSingleDirection(q.SourceStereotype, q.TargetStereotype, q.LinkStereotype,
                        stereotypeMap, elementToConnectorTargets, connectorToSources);
                    AggregateSingleDirection(q.TargetStereotype, q.SourceStereotype, q.LinkStereotype,
                        stereotypeMap, elementToConnectorTargets, connectorToSources);
                }
            }
        }

        /// <summary>
        /// Records one directed rule. Outer keys and connector keys stay as bare stereotype names,
        /// while the stored endpoints and sources are profile-qualified through MakeFqn. Repeated
        /// rows add nothing new because the sets ignore duplicates.
        /// </summary>
        static void AggregateSingleDirection(
            string srcSt, string tgtSt, string connSt,
            Dictionary<string, Tuple<string, XElement>> stereotypeMap,
            Dictionary<string, Dictionary<string, HashSet<string>>> elementToConnectorTargets,
            Dictionary<string, HashSet<string>> connectorToSources)
        {
            // A blank name or a stereotype that the map lacks drops the rule silently, so CSV rows
            // naming stereotypes absent from the MDG leave no trace.
            if (string.IsNullOrWhiteSpace(srcSt) || string.IsNullOrWhiteSpace(tgtSt) ||
                string.IsNullOrWhiteSpace(connSt))
                return;

            if (!stereotypeMap.TryGetValue(srcSt, out var srcInfo)) return;
            if (!stereotypeMap.TryGetValue(tgtSt, out var tgtInfo)) return;
            if (!stereotypeMap.TryGetValue(connSt, out var connInfo)) return;

            // The endpoint stored for the source element is the target stereotype qualified by the
            // target's own profile.
            string connectorFqn = MakeFqn(tgtInfo.Item1, tgtSt);
            string sourceFqn = MakeFqn(srcInfo.Item1, srcSt);

            // element->connector->target
            if (!elementToConnectorTargets.TryGetValue(srcSt, out var connMap))
            {
                connMap = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);
                elementToConnectorTargets[srcSt] = connMap;
            }
            if (!connMap.TryGetValue(connSt, out var endpoints))
            {
                endpoints = new HashSet<string>(StringComparer.Ordinal);
                connMap[connSt] = endpoints;
            }
            endpoints.Add(connectorFqn);

            // connector->source
            if (!connectorToSources.TryGetValue(connSt, out var sources))
            {
                sources = new HashSet<string>(StringComparer.Ordinal);
                connectorToSources[connSt] = sources;
            }
            sources.Add(sourceFqn);
        }

        #endregion

        #region Apply changes to the MDG XML

        static void ApplyStereotypedRelationships(
            Dictionary<string, Tuple<string, XElement>> stereotypeMap,
            Dictionary<string, Dictionary<string, HashSet<string>>> elementToConnectorTargets)
        {
            // The map lookup is repeated here to get the XElement; keys came from the same map, so
            // it only skips names missing from it.
            foreach (var kv in elementToConnectorTargets)
            {
                string elementSt = kv.Key;
                if (!stereotypeMap.TryGetValue(elementSt, out var elementInfo))
                    continue;

                // Creates the container as the stereotype's first child element when the
                // stereotype has none.
                var rels = GetOrCreate(elementInfo.Item2, "stereotypedrelationships");

                foreach (var connEntry in kv.Value)
                {
                    string connSt = connEntry.Key;
                    if (!stereotypeMap.TryGetValue(connSt, out var connInfo))
                        continue;

                    // The relationship's stereotype attribute is matched by the connector's
                    // qualified name, so an existing entry written without the profile prefix is
                    // not found and a second entry is added.
                    string connectorFqn = MakeFqn(connInfo.Item1, connSt);

                    var newTargets = connEntry.Value;

                    var existing = rels.Elements("stereotypedrelationship")
                                       .FirstOrDefault(e => string.Equals(
                                           (string)e.Attribute("stereotype"),
                                           connectorFqn,
                                           StringComparison.Ordinal));

                    // Existing targets are kept and new ones added, so nothing is ever removed and
                    // running the conversion twice with the same CSV leaves the same constraint
                    // text. Example: existing "P::C; P::A" plus new {P::B} merges to
                    // "P::A;P::B;P::C".
                    var union = new HashSet<string>(StringComparer.Ordinal);

                    if (existing != null)
                    {
                        string raw = (string)existing.Attribute("constraint");
                        if (!string.IsNullOrWhiteSpace(raw))
                        {
                            foreach (var s in raw.Split(';'))
                            {
                                var t = s.Trim();
                                if (t.Length > 0) union.Add(t);
                            }
                        }
                    }

                    foreach (var t in newTargets)
                        union.Add(t);

                    // Sorting makes the stored list independent of CSV row order; OrderBy here
                    // uses the default string comparer, not ordinal.
                    string merged = string.Join(";", union.OrderBy(s => s));

                    if (existing == null)
                    {
                        var newRel = new XElement("stereotypedrelationship");
                        newRel.SetAttributeValue("stereotype", connectorFqn);
                        newRel.SetAttributeValue("constraint", merged);
                        rels.Add(newRel);
                    }
                    else
                    {
                        existing.SetAttributeValue("constraint", merged);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the collected source stereotypes into each connector stereotype's
        /// metaconstraints, merging with any existing source entry the same way as the
        /// relationships step. Only the umlRole "source" constraint is touched; target-role
        /// constraints are left unchanged.
        /// </summary>
        static void ApplyMetaConstraints(
            Dictionary<string, Tuple<string, XElement>> stereotypeMap,
            Dictionary<string, HashSet<string>> connectorToSources)
        {
            foreach (var kv in connectorToSources)
            {
                string connSt = kv.Key;
                if (!stereotypeMap.TryGetValue(connSt, out var connInfo))
                    continue;

                var metaConstraints = GetOrCreate(connInfo.Item2, "metaconstraints");

                // Only the first metaconstraint whose umlRole equals "source", ignoring case, is
                // read and updated.
                var sourceMc = metaConstraints.Elements("metaconstraint")
                                              .FirstOrDefault(e => string.Equals(
                                                  (string)e.Attribute("umlRole"),
                                                  "source",
                                                  StringComparison.OrdinalIgnoreCase));

                var union = new HashSet<string>(StringComparer.Ordinal);

                if (sourceMc != null)
                {
                    string raw = (string)sourceMc.Attribute("constraint");
                    if (!string.IsNullOrWhiteSpace(raw))
                    {
                        foreach (var s in raw.Split(';'))
                        {
                            var t = s.Trim();
                            if (t.Length > 0) union.Add(t);
                        }
                    }
                }

                foreach (var src in kv.Value)
                    union.Add(src);

                string merged = string.Join(";", union.OrderBy(x => x));

                if (sourceMc == null)
                {
                    var newMc = new XElement("metaconstraint");
                    newMc.SetAttributeValue("umlRole", "source");
                    newMc.SetAttributeValue("constraint", merged);
                    metaConstraints.Add(newMc);
                }
                else
                {
                    sourceMc.SetAttributeValue("constraint", merged);
                }
            }
        }

        /// <summary>
        /// Captions are keyed by the bare link stereotype name and apply to every Apply element of
        /// that stereotype whose type is connector-like. Example: a row Flow, direction "to",
        /// caption "(to) feeds" gives forwards "feeds"; with no "from" caption the backwards text
        /// is also "feeds".
        /// </summary>
        static void ApplyMeaningProperties(
            List<QuickLinkRow> quickLinks,
            Dictionary<string, Tuple<string, XElement>> stereotypeMap)
        {
            // For each connector stereotype, collect:
            //   - sourceCaption: captions when the element is the source (direction = "to")
            //   - targetCaption: captions when the element is the target (direction = "from")
            var sourceCaptions = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);
            var targetCaptions = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);

            foreach (var q in quickLinks)
            {
                // Unlike AggregateLinks, rows are taken whatever their CreateLink value.
                if (string.IsNullOrWhiteSpace(q.LinkStereotype) || string.IsNullOrWhiteSpace(q.LinkCaption))
                    continue;

                string connSt = q.LinkStereotype;
                string direction = (q.LinkDirection ?? "").Trim().ToLowerInvariant();
                // The caption is stripped before the empty check, so a caption that becomes empty
                // adds nothing.
                string caption = StripDirectionPrefix(q.LinkCaption);

                if (caption.Length == 0)
                    continue;

                if (direction == "from")
                {
                    // element is the target
                    AddCaption(targetCaptions, connSt, caption);
                }
                else if (direction == "to")
                {
                    // element is the source
                    AddCaption(sourceCaptions, connSt, caption);
                }
                else
                {
                    // direction unknown → both
                    AddCaption(sourceCaptions, connSt, caption);
                    AddCaption(targetCaptions, connSt, caption);
                }
            }

            foreach (var kv in stereotypeMap)
            {
                string connSt = kv.Key;
                var appliesTo = kv.Value.Item2.Element("AppliesTo");
                if (appliesTo == null) continue;

                foreach (var apply in appliesTo.Elements("Apply"))
                {
                    string type = (string)apply.Attribute("type");
                    if (string.IsNullOrWhiteSpace(type) || !ConnectorLikeTypes.Contains(type))
                        continue;

                    // One lookup per Apply element; a stereotype with no caption in either
                    // direction is skipped below.
                    sourceCaptions.TryGetValue(connSt, out var srcCaps);
                    targetCaptions.TryGetValue(connSt, out var tgtCaps);

                    // Each set can hold several distinct captions; only one is used, taken in the
                    // set's enumeration order, which is not defined as insertion order.
                    string forwards = srcCaps != null && srcCaps.Count > 0
                        ? srcCaps.First() : null;
                    string backwards = tgtCaps != null && tgtCaps.Count > 0
                        ? tgtCaps.First() : null;

                    if (forwards == null && backwards == null)
                        continue;

                    // A caption known for one direction only is copied to the other, so both
                    // properties are always written together when either is missing.
                    if (forwards == null) forwards = backwards;
                    if (backwards == null) backwards = forwards;

                    // Check if _MeaningForwards property already exists (from MDG template)
                    // If it does, we keep the template's directions rather than overloading
                    var existingFwd = apply.Elements("Property")
                        .FirstOrDefault(p => string.Equals(
                            (string)p.Attribute("name"), "_MeaningForwards", StringComparison.Ordinal));
                    var existingBwd = apply.Elements("Property")
                        .FirstOrDefault(p => string.Equals(
                            (string)p.Attribute("name"), "_MeaningBackwards", StringComparison.Ordinal));

                    // Each property is added only if absent, so captions already in the MDG are
                    // never overwritten and a rerun adds nothing.
                    if (existingBwd == null)
                    {
                        var bwd = new XElement("Property");
                        bwd.SetAttributeValue("name", "_MeaningBackwards");
                        bwd.SetAttributeValue("value", backwards);
                        apply.Add(bwd);
                    }
                    if (existingFwd == null)
                    {
                        var fwd = new XElement("Property");
                        fwd.SetAttributeValue("name", "_MeaningForwards");
                        fwd.SetAttributeValue("value", forwards);
                        apply.Add(fwd);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the set for a new connector key on first use; repeated captions for the same
        /// connector collapse into one entry.
        /// </summary>
        static void AddCaption(Dictionary<string, HashSet<string>> dict, string key, string caption)
        {
            if (!dict.TryGetValue(key, out var set))
            {
                set = new HashSet<string>(StringComparer.Ordinal);
                dict[key] = set;
            }
            set.Add(caption);
        }

        /// <summary>
        /// Removes a leading "(to)" or "(from)" tag in any case and trims, e.g. "(FROM) is fed by"
        /// becomes "is fed by". A caption that is only the tag keeps the tag, since nothing follows
        /// the bracket; the caller guarantees a non-null caption.
        /// </summary>
        static string StripDirectionPrefix(string caption)
        {
            string t = caption.Trim();
            if (t.StartsWith("(to)", StringComparison.OrdinalIgnoreCase) ||
                t.StartsWith("(from)", StringComparison.OrdinalIgnoreCase))
            {
                int i = t.IndexOf(')');
                if (i >= 0 && i + 1 < t.Length)
                    t = t.Substring(i + 1).Trim();
            }
            return t;
        }

        /// <summary>
        /// Case-insensitive set of metaclass names treated as connectors: they get meaning captions
        /// and are excluded from _HideUmlLinks.
        /// </summary>
        static readonly HashSet<string> ConnectorLikeTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Association", "Aggregation", "Composition", "Dependency", "Abstraction",
            "Realization", "Realisation", "Usage", "InformationFlow", "Connector",
            "ControlFlow", "ObjectFlow", "Transition", "Message"
        };

        /// <summary>
        /// Adds _HideUmlLinks = True to every Apply that is not connector-like and not a Diagram,
        /// including Apply elements with no or blank type attribute. Existing values are left as
        /// they are.
        /// </summary>
        static void ApplyHideUmlLinksOnElements(Dictionary<string, Tuple<string, XElement>> stereotypeMap)
        {
            foreach (var kv in stereotypeMap)
            {
                var appliesTo = kv.Value.Item2.Element("AppliesTo");
                if (appliesTo == null) continue;

                foreach (var apply in appliesTo.Elements("Apply"))
                {
                    string type = (string)apply.Attribute("type");
                    if (!string.IsNullOrWhiteSpace(type) &&
                        (ConnectorLikeTypes.Contains(type) ||
                         type.Equals("Diagram", StringComparison.OrdinalIgnoreCase)))
                        continue;

                    // Skip if already present
                    var existingHide = apply.Elements("Property")
                        .FirstOrDefault(p => string.Equals(
                            (string)p.Attribute("name"), "_HideUmlLinks", StringComparison.Ordinal));
                    if (existingHide != null) continue;

                    // Place after isActive property
                    var newProp = new XElement("Property");
                    newProp.SetAttributeValue("name", "_HideUmlLinks");
                    newProp.SetAttributeValue("value", "True");

                    // The isActive lookup ignores case; the new property goes straight after the
                    // first such Property, otherwise at the end of the Apply element.
                    var isActive = apply.Elements("Property")
                        .FirstOrDefault(p => string.Equals(
                            (string)p.Attribute("name"), "isActive", StringComparison.OrdinalIgnoreCase));
                    if (isActive != null)
                        isActive.AddAfterSelf(newProp);
                    else
                        apply.Add(newProp);
                }
            }
        }

        /// <summary>
        /// Ensures a Metamodel element under Root/DiagramProfile/UMLProfile/Content, using only the
        /// first UMLProfile there. If any step of that path is missing the document is left
        /// unchanged rather than the path being built.
        /// </summary>
        static void EnsureGlobalMetamodelView(XDocument mdgDoc)
        {
            var dp = mdgDoc.Root.Element("DiagramProfile");
            if (dp == null) return;
            var profiles = dp.Element("UMLProfile");
            if (profiles == null) return;
            var content = profiles.Element("Content");
            if (content == null) return;

            GetOrCreate(content, "Metamodel");
        }

        static void RemoveLegacyQuickLinkElements(XDocument mdgDoc)
        {
            // Runs after every other edit, once the stereotype map references are no longer
            // needed.
            MdgCleaner.RemoveQuickLinks(mdgDoc, true);
        }

        #endregion

        #region XML helpers

        /// <summary>
        /// Returns the first existing child with that name. A new child is inserted directly before
        /// the first existing child element, so it becomes the first element, or appended when the
        /// parent has no child elements; no whitespace is added around it.
        /// </summary>
        static XElement GetOrCreate(XElement parent, string childName)
        {
            var existing = parent.Element(childName);
            if (existing != null) return existing;
            var created = new XElement(childName);

            var first = parent.Elements().FirstOrDefault();
            if (first != null)
                first.AddBeforeSelf(created);
            else
                parent.Add(created);

            return created;
        }

        /// <summary>
        /// Joins with "::", e.g. ("Core", "Task") gives "Core::Task"; a blank profile name returns
        /// the stereotype name alone.
        /// </summary>
        static string MakeFqn(string profileName, string stereotypeName)
        {
            if (string.IsNullOrWhiteSpace(profileName))
                return stereotypeName;
            return profileName + "::" + stereotypeName;
        }

        #endregion
    }
}
