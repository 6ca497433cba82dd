/*
 * Reads stereotype definitions from the MDG profile XML into flat entries and formats them as text
 * lists, and separately rewrites an MDG file with its connection-related metamodel content
 * stripped. StereotypeCatalog takes the document from MdgProfileDocument.Instance and turns each
 * UMLProfile, Stereotype and Apply combination into one entry. Its Build methods join those
 * entries into CRLF-separated text. MdgCleaner loads a file, runs a fixed sequence of removals on
 * the in-memory XDocument, and saves it as windows-1252. Failures are logged and reported as null
 * or false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Security.Cryptography;
using HtmlAgilityPack;
using System.Data.SQLite;
using System.IO;
using System.Drawing.Imaging;
using System.IO.Compression;

namespace Norvimex.Startup
{
    class StereotypeCatalog
    {
        internal static List<StereotypeEntry> LoadStereotypes()
        {
            // Instance may be null, in which case null is returned without parsing.
            MdgProfileDocument profileDocument = MdgProfileDocument.Instance;
            return profileDocument != null ? ParseStereotypes(profileDocument.Document) : null;
        }

        /// <summary>
        /// Returns one entry per Apply element, so a stereotype that applies to three element types
        /// yields three entries. Any exception discards every entry collected so far and returns
        /// null.
        /// </summary>
        internal static List<StereotypeEntry> ParseStereotypes(XDocument xdoc)
        {
            if (xdoc == null)
                return null;

            List<StereotypeEntry> stereotypes = new List<StereotypeEntry>();
            try
            {
                foreach (var umlProfile in xdoc.Descendants("DiagramProfile").Elements("UMLProfile"))
                {
                    // The null-conditional operators let a profile without Documentation give a
                    // null name, and the check below then skips all of that profile's entries.
                    var profileName = umlProfile.Element("Documentation")?.Attribute("name")?.Value;
                    // These calls have no null checks, so a UMLProfile lacking Content or
                    // Stereotypes, or a Stereotype lacking AppliesTo, throws. The catch below then
                    // aborts the whole parse.
                    foreach (var stereotype in umlProfile.Element("Content").Element("Stereotypes").Elements("Stereotype"))
                    {
                        var stereotypeName = stereotype.Attribute("name")?.Value;
                        foreach (var apply in stereotype.Element("AppliesTo").Elements("Apply"))
                        {
                            var applyType = apply.Attribute("type")?.Value;
                            // Keeps the text after the last underscore, so "Prefix_Action" becomes
                            // "Action". With no underscore, LastIndexOf gives -1, the start index
                            // becomes 0, and the whole value is kept.
                            var elementType = applyType?.Substring(applyType.LastIndexOf('_') + 1);

                            if (!string.IsNullOrEmpty(profileName) && !string.IsNullOrEmpty(elementType) && !string.IsNullOrEmpty(stereotypeName))
                            {
                                stereotypes.Add(new StereotypeEntry() { ProfileName = profileName, ElementType = elementType, StereotypeName = stereotypeName });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError("An error occurred while reading diagram type information in the MDG (language definition): " + ex.Message, false);
                return null;
            }
            return stereotypes;
        }

        /// <summary>
        /// Produces lines of the form "Profile::Stereotype,ElementType" joined by CRLF with no
        /// trailing newline. An empty list gives "", and a failed load gives null.
        /// </summary>
        internal static string BuildStereotypeList()
        {
            string result = "";
            var stereotypes = LoadStereotypes();
            if (stereotypes == null)
                return null;

            bool isFirst = true;
            foreach (var entry in stereotypes)
            {
                if (!isFirst)
                    result += "\r\n";

                result += entry.ProfileName + "::" + entry.StereotypeName + "," + entry.ElementType;
                isFirst = false;
            }
            return result;
        }

        internal static string BuildStereotypeCsv()
        {
            // A null list is concatenated as an empty string, so a failed load yields just the
            // header line instead of null.
            return "Stereotype,Type\r\n" + BuildStereotypeList();
        }

        /// <summary>
        /// Produces lines of the form "ElementType/Profile::Stereotype". Unlike
        /// BuildStereotypeList, every line, including the last, ends with CRLF.
        /// </summary>
        internal static string BuildStereotypeMappingText()
        {
            string result = "";
            var stereotypes = LoadStereotypes();
            if (stereotypes == null)
                return null;

            foreach (var entry in stereotypes)
            {
                result += entry.ElementType + "/" + entry.ProfileName + "::" + entry.StereotypeName + "\r\n";
            }
            return result;
        }

        /// <summary>
        /// One flattened profile, stereotype and applied-type triple. Entries from ParseStereotypes
        /// have all three fields non-empty.
        /// </summary>
        internal class StereotypeEntry
        {
            internal string ProfileName;
            internal string ElementType;
            internal string StereotypeName;
        }
    }


    internal static class MdgCleaner
    {
        /// <summary>
        /// Returns false, after logging, on a bad path, a missing input file, a failed cleaning
        /// step or any I/O or XML error. bSilentMode suppresses only the progress messages from
        /// Report; errors are always logged.
        /// </summary>
        internal static bool CleanMdgFile(string inputMdgPath, string outputMdgPath, bool bSilentMode = true)
        {
            Norvimex.Logging.EncodingProviderRegistrar.RegisterCodePages();

            if (string.IsNullOrEmpty(inputMdgPath))
            {
                Norvimex.Logging.Logger.LogError("Invalid MDG input path", false);
                return false;
            }
            if (string.IsNullOrEmpty(outputMdgPath))
            {
                Norvimex.Logging.Logger.LogError("Invalid MDG output path", false);
                return false;
            }
            if (!File.Exists(inputMdgPath))
            {
                Norvimex.Logging.Logger.LogError("Input MDG file not found: " + inputMdgPath, false);
                return false;
            }

            try
            {
                Report("Loading MDG: " + inputMdgPath, bSilentMode);
                // PreserveWhitespace keeps the existing whitespace nodes, so with Indent off the
                // saved file keeps its original layout apart from the removed parts.
                var mdgDoc = XDocument.Load(inputMdgPath, LoadOptions.PreserveWhitespace);

                Report("Cleaning connection metamodel information...", bSilentMode);
                // On failure the method returns before the writer is created, so the output file
                // is never opened.
                if (!CleanMetamodel(mdgDoc, bSilentMode))
                    return false;

                Report("Saving cleaned MDG to: " + outputMdgPath, bSilentMode);

                // NewLineHandling.Replace converts newlines in the written content to "\n".
                var xmlSettings = new XmlWriterSettings
                {
                    Encoding = Encoding.GetEncoding("windows-1252"),
                    Indent = false,
                    NewLineChars = "\n",
                    NewLineHandling = NewLineHandling.Replace
                };

                // XmlWriter.Create with a path overwrites any existing file. Disposing the writer
                // flushes the document to disk.
                using (var writer = XmlWriter.Create(outputMdgPath, xmlSettings))
                {
                    mdgDoc.Save(writer);
                }

                Report("Done.", bSilentMode);
                return true;
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError(ex.Message, false);
                return false;
            }
        }

        /// <summary>
        /// The steps run in sequence on the same document. If one throws, the changes made by
        /// earlier steps stay in mdgDoc, and only the return value signals the failure.
        /// </summary>
        internal static bool CleanMetamodel(XDocument mdgDoc, bool bSilentMode = true)
        {
            try
            {
                RemoveQuickLinks(mdgDoc, bSilentMode);
                RemoveStereotypedRelationships(mdgDoc, bSilentMode);
                RemoveMeaningProperties(mdgDoc, bSilentMode);
                RemoveHideUmlLinksProperties(mdgDoc, bSilentMode);
                RemoveSourceMetaconstraints(mdgDoc, bSilentMode);
                ResetMetamodel(mdgDoc);
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError(ex.Message, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// QuickLink elements stay in place but end up empty, with no attributes or children,
        /// whereas the other steps remove whole elements.
        /// </summary>
        internal static void RemoveQuickLinks(XDocument mdgDoc, bool bSilentMode = true)
        {
            // ToList takes a snapshot before the tree is changed, so the loop does not enumerate
            // Descendants while elements are being altered.
            var elements = mdgDoc.Descendants("QuickLink").ToList();
            Report($"Emptying {elements.Count} QuickLink element(s)...", bSilentMode);
            foreach (var element in elements)
            {
                element.RemoveAttributes();
                element.RemoveNodes();
            }
        }

        private static void RemoveStereotypedRelationships(XDocument mdgDoc, bool bSilentMode = true)
        {
            // The snapshot is needed here because Remove detaches nodes that a lazy Descendants
            // enumeration would still be walking.
            var elements = mdgDoc.Descendants("stereotypedrelationships").ToList();
            Report($"Removing {elements.Count} stereotypedrelationships block(s)...", bSilentMode);
            foreach (var element in elements)
            {
                element.Remove();
            }
        }

        private static void RemoveMeaningProperties(XDocument mdgDoc, bool bSilentMode = true)
        {
            // Matches only Property elements that are direct children of an Apply. Array Contains
            // compares names ordinally and case-sensitively, unlike the case-insensitive
            // _HideUmlLinks match below.
            var elements = mdgDoc.Descendants("Apply")
                .SelectMany(a => a.Elements("Property"))
                .Where(p =>
                {
                    var nameAttr = p.Attribute("name");
                    if (nameAttr == null) return false;
                    string name = nameAttr.Value;
                    return MeaningPropertyNames.Contains(name);
                })
                .ToList();

            Report($"Removing {elements.Count} _MeaningForwards/_MeaningBackwards propert(y/ies)...", bSilentMode);
            foreach (var element in elements)
            {
                element.Remove();
            }
        }

        private static void RemoveHideUmlLinksProperties(XDocument mdgDoc, bool bSilentMode = true)
        {
            var elements = mdgDoc.Descendants("Apply")
                .SelectMany(a => a.Elements("Property"))
                .Where(p =>
                {
                    var nameAttr = p.Attribute("name");
                    if (nameAttr == null) return false;
                    string name = nameAttr.Value;
                    return name.Equals("_HideUmlLinks", StringComparison.OrdinalIgnoreCase);
                })
                .ToList();

            Report($"Removing {elements.Count} _HideUmlLinks propert(y/ies)...", bSilentMode);
            foreach (var element in elements)
            {
                element.Remove();
            }
        }


        /// <summary>
        /// A container holding one source and one target metaconstraint keeps only the target. A
        /// container holding only source entries, or none at all, is removed entirely, even if it
        /// has children of other names.
        /// </summary>
        private static void RemoveSourceMetaconstraints(XDocument mdgDoc, bool bSilentMode = true)
        {
            var elements = mdgDoc.Descendants("metaconstraints").ToList();
            int removedConstraints = 0, removedContainers = 0;

            foreach (var element in elements)
            {
                // Remove metaconstraint elements with umlRole="source"
                var sourceConstraints = element.Elements("metaconstraint")
                    .Where(mc =>
                    {
                        var umlRoleAttr = mc.Attribute("umlRole");
                        if (umlRoleAttr == null) return false;
                        // The role comparison ignores case, so "Source" and "SOURCE" are removed
                        // too.
                        return umlRoleAttr.Value.Equals("source", StringComparison.OrdinalIgnoreCase);
                    }).ToList();

                foreach (var constraint in sourceConstraints)
                {
                    constraint.Remove();
                    removedConstraints++;
                }

                // Check if this is an empty metaconstraints container
                bool isEmpty = !element.Elements("metaconstraint").Any();

                if (isEmpty)
                {
                    element.Remove();
                    removedContainers++;
                }
            }

            Report($"Removed {removedConstraints} 'umlRole=\"source\"' metaconstraint(s).", bSilentMode);
            Report($"Removed {removedContainers} empty metaconstraints container(s).", bSilentMode);
        }

        /// <summary>
        /// Follows only the first DiagramProfile/UMLProfile/Content path under the root and returns
        /// silently if any level is missing. This differs from ParseStereotypes, which scans every
        /// UMLProfile.
        /// </summary>
        private static void ResetMetamodel(XDocument mdgDoc)
        {
            var root = mdgDoc.Root;
            if (root == null) return;

            var diagramProfile = root.Element("DiagramProfile");
            if (diagramProfile == null) return;

            var umlProfile = diagramProfile.Element("UMLProfile");
            if (umlProfile == null) return;

            var content = umlProfile.Element("Content");
            if (content == null) return;

            var metamodel = content.Element("Metamodel");
            // Adds an empty Metamodel when none exists, and otherwise clears the existing one of
            // children and attributes, so the element is present and empty either way.
            if (metamodel == null)
            {
                metamodel = new XElement("Metamodel");
                content.Add(metamodel);
            }
            else
            {
                metamodel.RemoveNodes();
                metamodel.RemoveAttributes();
            }
        }


        /// <summary>
        /// Logs only when bSilentMode is false. Every caller defaults it to true, so progress
        /// output is off unless requested.
        /// </summary>
        private static void Report(string message, bool bSilentMode)
        {
            if (!bSilentMode)
            {
                Norvimex.Logging.Logger.LogInfo(message, true, false);
            }
        }

        /// <summary>
        /// The exact, case-sensitive property names that RemoveMeaningProperties deletes.
        /// </summary>
        private static readonly string[] MeaningPropertyNames = { "_MeaningForwards", "_MeaningBackwards" };
    }
}
