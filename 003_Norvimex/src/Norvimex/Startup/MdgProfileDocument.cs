/*
 * Wraps an MDG Technology XML document and lets callers query its UML profile stereotypes, merge
 * content into it and report on it. Stereotype lookups go through a name-keyed index built once,
 * on first use, from the children of the profile's Stereotypes containers. The static Load*
 * factories load the user's document and then call MergeQuickLinks. That call copies any missing
 * Image and Icon children from a default document into each stereotype, cleans the metamodel and
 * swaps in a new QuickLink element. The reporting methods scan every Stereotype element, split its
 * name into profile and stereotype, apply an optional profile filter, and return sorted
 * "Key,Value" lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norvimex.Startup;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml.Linq;

namespace Norvimex.Startup
{
    class MdgProfileDocument : Norvimex.Reporting.XmlDocumentFile
    {

        /// <summary>
        /// Cached result of the Stereotypes XPath query, filled by the StereotypeElements getter on
        /// first access and reused afterwards.
        /// </summary>
        private IEnumerable<XElement> stereotypeElements;

        /// <summary>
        /// Stereotype name attribute to its element, built once by GetStereotypeIndex and then
        /// reused, so stereotypes added to the document later are not found by FindStereotype.
        /// </summary>
        private Dictionary<string, XElement> stereotypeIndex;
        public MdgProfileDocument()
        {
        }

        public MdgProfileDocument(string s):base(s)
        {
        }
        /// <summary>
        /// Any exception from reading the embedded quick-link resource text or from building the
        /// document is swallowed, and the caller gets null instead.
        /// </summary>
        internal static MdgProfileDocument TryCreate()
        {
            try
            {
                return new MdgProfileDocument(ResourceQuickLinks.ResourceText());
            }
            catch 
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the first QuickLink under the profile Content, or null when the path does not
        /// exist; ReplaceQuickLink uses this to remove the old element.
        /// </summary>
        internal XElement QuickLinkElement
        {
            get
            {
                return this.Document.XPathSelectElement("/MDG.Technology/UMLProfiles/UMLProfile/Content/QuickLink");

            }
        }
        /// <summary>
        /// Returns the first ModelSearches child of the root, or null; RemoveModelSearches relies
        /// on the null case to do nothing.
        /// </summary>
        internal XElement ModelSearchesElement
        {
            get
            {
                return this.Document.XPathSelectElement("/MDG.Technology/ModelSearches");

            }
        }
        /// <summary>
        /// Yields null when either the QuickLink element or its data attribute is missing, so
        /// callers cannot tell those two cases apart.
        /// </summary>
        internal string QuickLinkData
        {
            get
            {
                XElement xe = this.QuickLinkElement;
                if (xe != null)
                {
                    XAttribute xa = xe.Attribute("data");
                    if (xa != null)
                    {
                        return xa.Value;
                    }
                }
                return null;
            }
        }
        internal string GetTechnologyName()
        {
            // The parameter name in these exceptions is a fixed string and does not match any
            // parameter of this method.
            if (this.Document == null) throw new ArgumentNullException("mdgDoc");
            if (this.Document.Root == null) throw new ArgumentException("The XDocument has no root element.", "mdgDoc");

            // Prefer Documentation/@name if present
            XElement documentation = this.Document
                                             .Descendants()
                                             .FirstOrDefault(e => string.Equals(e.Name.LocalName, "Documentation", StringComparison.OrdinalIgnoreCase));

            // The ?? chain skips only null attributes, so an attribute that exists but is empty
            // stops the chain; for example, Documentation name="" with root name="X" yields "" and
            // the check below throws.
            string name =
                GetAttributeValue(documentation, "name") ??           // preferred
                GetAttributeValue(this.Document.Root, "name") ??  // fallback 1
                GetAttributeValue(documentation, "id") ??             // fallback 2
                GetAttributeValue(this.Document.Root, "id");      // fallback 3

            // Whitespace-only and empty results are rejected here along with a missing name.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new InvalidOperationException("Could not find the MDG Technology name. Expected a <Documentation name=\"...\"/> element (recommended) or a root @name/@id attribute.");
            }

            return name.Trim();
        }
        /// <summary>
        /// Resolves the technology ID from the first Documentation element's id attribute, falling
        /// back to the root id attribute, and trims it.
        /// </summary>
        internal string GetTechnologyId()
        {
            if (this.Document == null) throw new ArgumentNullException("mdgDoc");
            if (this.Document.Root == null) throw new ArgumentException("The XDocument has no root element.", "mdgDoc");

            // Find <Documentation id="..."/> first
            XElement documentation = this.Document
                                             .Descendants()
                                             .FirstOrDefault(e => string.Equals(e.Name.LocalName, "Documentation", StringComparison.OrdinalIgnoreCase));

            string docId = GetAttributeValue(documentation, "id");
            // Only a missing attribute triggers the fallback; an empty Documentation/@id is kept
            // and then rejected by the whitespace check.
            if (docId == null)
            {
                // Fallback: root @id
                docId = GetAttributeValue(this.Document.Root, "id");
            }

            if (string.IsNullOrWhiteSpace(docId))
            {
                throw new InvalidOperationException("Could not find the MDG Technology ID. Expected a <Documentation id=\"...\"/> element or a root @id attribute.");
            }

            return docId.Trim();
        }

        /// <summary>
        /// Null-tolerant attribute read: a null element or a missing attribute both give null,
        /// which lets the ?? chains above fall through.
        /// </summary>
        internal static string GetAttributeValue(XElement element, string attrName)
        {
            if (element == null) return null;

            XAttribute a = element.Attribute(attrName);
            return (a != null) ? a.Value : null;
        }
        /// <summary>
        /// ReplaceQuickLink adds the new fragment here, so a document without this path cannot take
        /// a new QuickLink.
        /// </summary>
        internal XElement ProfileContentElement
        {
            get
            {
                return this.Document.XPathSelectElement("/MDG.Technology/UMLProfiles/UMLProfile/Content");

            }
        }
        /// <summary>
        /// Returns every Stereotypes container, not individual stereotypes; GetStereotypeIndex
        /// walks their child elements.
        /// </summary>
        internal IEnumerable<XElement> StereotypeElements
        {
            get
            {

                if (this.stereotypeElements == null)
                {
                    this.stereotypeElements = this.Document.XPathSelectElements("/MDG.Technology/UMLProfiles/UMLProfile/Content/Stereotypes");
                }
                return this.stereotypeElements;
            }
        }
        /// <summary>
        /// Exact, case-sensitive lookup in the index (which is built on demand); returns null for
        /// an unknown name, while a null name makes TryGetValue throw ArgumentNullException.
        /// </summary>
        internal XElement FindStereotype(string sStereotype)
        {
            XElement xe = null;
            if (this.GetStereotypeIndex() != null)
            {
                if(this.stereotypeIndex.TryGetValue(sStereotype, out xe))
                {
                    return xe;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the value attribute of the first Property under the stereotype whose name
        /// matches exactly. It returns null if the stereotype is unknown, no Property matches, or
        /// the matching Property has no value attribute.
        /// </summary>
        internal string GetStereotypeProperty(string sStereotype, string sEAInternalPropertyName)
        {
            XElement st = this.FindStereotype(sStereotype);
            if (st == null) return null;
            // <Property name="xxx" value="yyy" />
            var prop = st.Descendants("Property")
                         .FirstOrDefault(el => el.Attribute("name") != null &&
                                               el.Attribute("name").Value == sEAInternalPropertyName);
            if (prop != null)
            {
                var attr = prop.Attribute("value");
                if (attr != null) return attr.Value;
            }
            return null;
        }
        /// <summary>
        /// Collects the name attribute of every Tag descendant of the stereotype in document order,
        /// skipping Tags that have no name. The result is null only for an unknown stereotype and
        /// an empty list when it has no tags.
        /// </summary>
        internal List<string> GetStereotypeTags(string sStereotype)
        {
            XElement st = this.FindStereotype(sStereotype);
            if (st == null) return null;
            // Descendants never returns null, so for a known stereotype the list branch below is
            // always taken.
            IEnumerable<XElement> tags = st.Descendants("Tag");
            if (tags != null)
            {
                List<string> retVal = new List<string>();
                foreach (XElement xe in tags)
                {
                    XAttribute xa = xe.Attribute("name");
                    if (xa != null)
                    {
                        string sTaggedValueName = xa.Value;
                        retVal.Add(sTaggedValueName);
                    }
                }
                return retVal;

            }
            return null;
        }

        /// <summary>
        /// Returns the first TaggedValues descendant; First throws InvalidOperationException when a
        /// known stereotype has none, while an unknown stereotype gives null.
        /// </summary>
        internal XElement GetTaggedValues(string sStereotype)
        {
            XElement st = this.FindStereotype(sStereotype);
            if (st == null) return null;
            return st.Descendants(XName.Get("TaggedValues")).First();
        }
        /// <summary>
        /// The tag name is used as an element name, not an attribute value, so the tagged value
        /// must be a child element named after the tag inside TaggedValues.
        /// </summary>
        internal XElement GetTaggedValue(string sStereotype, string sTagName)
        {
            XElement tvs = this.GetTaggedValues(sStereotype);
            if (tvs == null) return null;
            // As above, First throws when no element with that tag name exists under TaggedValues.
            return tvs.Descendants(XName.Get(sTagName)).First();
        }

        /// <summary>
        /// Reads metadata for a tagged value given a stereotype name.
        /// Returns the tagged value element and outputs:
        ///  - sType:   the 'type' attribute, or null
        ///  - sDefault:the 'default' attribute (may be "")
        ///  - esEnumValues: the comma-separated values of the 'values' attribute, else null
        /// </summary>
        internal XElement GetTagDefinition(
        string sStereotype,
        string sTagName,
        out string sType,
        out string sDefault,
        out string[] esEnumValues)
        {
            // All out values start as null, so a missing stereotype or tag leaves every output
            // null while the returned element is also null.
            sType = null; sDefault = null; esEnumValues = null;
            XElement tags = GetTaggedValue(sStereotype, sTagName);

            if (tags != null)
            {
                XAttribute xa = tags.Attribute("type");
                if (xa != null) sType = xa.Value;

                xa = tags.Attribute("default");
                if (xa != null) sDefault = xa.Value;

                xa = tags.Attribute("values");
                if (xa != null)
                {
                    var sEnums = xa.Value;
                    if (sEnums != null)
                    {
                        // The values are split on commas without trimming, so "a, b,c" gives "a",
                        // " b" and "c"; an empty attribute gives a single empty string.
                        esEnumValues = sEnums.Split(new char[]{ ',' });
                    }
                }
            }
            return tags;
        }




        /// <summary>
        /// Builds the quick-link content from the rule list and applies it to this document; the
        /// result is whatever the chosen path reports.
        /// </summary>
        internal bool LoadFromSource(DiagramConversion.ElementRuleList qls)
        {
            bool bRetVal = false;
            // When Options is 0, the rules are rendered as text and passed to
            // MetamodelBuilder.ApplyQuickLinks; any other value renders a QuickLink XML fragment
            // and goes through ApplyQuickLinkFragment, which also cleans the metamodel first.
            if (ConnectorCatalog.LanguageConfiguration.Instance.Options == 0)
            {
                string s = qls.ToText();
                bRetVal = MetamodelBuilder.ApplyQuickLinks(this.Document, s, true);
            }
            else
            {
                string s = qls.ToQuickLink();
                Norvimex.Reporting.XmlDocumentFile mdgDocQuickLinksFragment = new Norvimex.Reporting.XmlDocumentFile(s);
                bRetVal = ApplyQuickLinkFragment(mdgDocQuickLinksFragment);
            }

            return bRetVal;
        }

        /// <summary>
        /// Copies missing Image and Icon children from the default document and reports whether
        /// both copies succeeded.
        /// </summary>
        internal bool HasImageAndIcon(MdgProfileDocument defaultNorvimexMdgXMl)
        {
            bool bRetVal = CopyMissingChildren(defaultNorvimexMdgXMl, "Image");
            // The Icon call sits to the left of && so that it runs even when the Image copy
            // returned false.
            bRetVal = CopyMissingChildren(defaultNorvimexMdgXMl, "Icon") && bRetVal;
            return bRetVal;

        }
        /// <summary>
        /// Runs all three steps unconditionally, Image copy, Icon copy, then quick-link
        /// replacement, and returns true only if every step did.
        /// </summary>
        internal bool MergeQuickLinks(MdgProfileDocument defaultNorvimexMdgXMl, Norvimex.Reporting.XmlDocumentFile NorvimexQuickLinksFragmentXml)
        {
            bool bRetVal = CopyMissingChildren(defaultNorvimexMdgXMl, "Image");
            bool bSuccess = CopyMissingChildren(defaultNorvimexMdgXMl, "Icon");
            bool bSuccess2 = ApplyQuickLinkFragment(NorvimexQuickLinksFragmentXml);
            return bSuccess && bRetVal && bSuccess2;

        }
        /// <summary>
        /// For each stereotype in this document that lacks a direct child named childName, copies
        /// that child from the same-named stereotype in the default document when one exists there.
        /// Children that already exist are never replaced.
        /// </summary>
        internal bool CopyMissingChildren(MdgProfileDocument defaultMdgXMl, string childName) //"Image", "Icon"
        {

            // Builds the default document's index up front; its FindStereotype calls below would
            // otherwise build it lazily.
            defaultMdgXMl.GetStereotypeIndex();
            if (this.GetStereotypeIndex() == null)
            {
                return false;
            }
            foreach (string s in this.stereotypeIndex.Keys)
            {

                XElement xe1 = this.FindStereotype(s);
                // Element checks direct children only, so an Image nested deeper does not count as
                // present.
                if (xe1.Element(childName) == null)
                {
                    XElement xe2 = defaultMdgXMl.FindStereotype(s);
                    if (xe2 != null)
                    {
                        XElement xe3 = xe2.Element(childName);
                        if (xe3 != null)
                        {
                            // LINQ to XML clones an element that already has a parent when it is
                            // added, so the default document keeps its own child.
                            xe1.Add(xe3);
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Order matters: the metamodel is cleaned first, and a failed clean returns false before
        /// the fragment is even examined.
        /// </summary>
        internal bool ApplyQuickLinkFragment(Norvimex.Reporting.XmlDocumentFile mdgXmlDocQuickLinksFragment)
        {
            bool bRetVal = MdgCleaner.CleanMetamodel(this.Document, true);
            if (bRetVal == false)
            {
                return false;
            }
            if (mdgXmlDocQuickLinksFragment == null)
            {
                return false;
            }

            // Element on the XDocument returns the root element only when it is named QuickLink,
            // so a fragment with any other root is rejected.
            XElement mdgXmlElmQuickLinksFragment = mdgXmlDocQuickLinksFragment.Document.Element("QuickLink");
            if (mdgXmlElmQuickLinksFragment == null)
            {
                return false;
            }

            bRetVal = this.ReplaceQuickLink(mdgXmlElmQuickLinksFragment);

            return bRetVal;
        }
        /// <summary>
        /// Removes the current QuickLink under Content (if any) and adds the given element in its
        /// place, at the end of Content's children.
        /// </summary>
        internal bool ReplaceQuickLink(XElement mdgXmlElmQuickLinksFragment)
        {

            if (mdgXmlElmQuickLinksFragment == null)
            {
                return false;
            }
            XElement xe1 = this.QuickLinkElement;
            if (xe1 != null)
            {
                xe1.Remove();
            }
            // ProfileContentElement is not checked for null here, so a document without
            // UMLProfiles/UMLProfile/Content raises NullReferenceException.
            this.ProfileContentElement.Add(mdgXmlElmQuickLinksFragment);

            return true;
        }
        /// <summary>
        /// Removes the ModelSearches element when present; the method returns true in every case.
        /// </summary>
        internal bool RemoveModelSearches()
        {
            XElement xe1 = this.ModelSearchesElement;
            if (xe1 != null)
            {
                xe1.Remove();
            }
            return true;
        }
        /// <summary>
        /// Each child of every Stereotypes container is keyed by its name attribute, using the
        /// default case-sensitive comparer; children without a name are skipped.
        /// </summary>
        internal Dictionary<string, XElement> GetStereotypeIndex()
        {
            if (this.stereotypeIndex == null)
            {
                this.stereotypeIndex = new Dictionary<string, XElement>();
                if (this.StereotypeElements != null)
                {
                    // The loop uses the field that the StereotypeElements getter has just filled.
                    foreach (XElement xe in this.stereotypeElements.Elements())
                    {

                        XAttribute xa = xe.Attribute("name");
                        if (xa != null)
                        {
                            string sKey = xa.Value;
                            // Dictionary.Add throws ArgumentException when two stereotypes share a
                            // name, and the dictionary is already stored in the field by then, so
                            // it stays partly filled.
                            this.stereotypeIndex.Add(sKey, xe);
                        }


                    }
                }
            }
            return this.stereotypeIndex;
        }
        /// <summary>
        /// Loads and merges the three files, then saves the user's merged document to the target
        /// file; a failed load gives false without saving.
        /// </summary>
        internal static bool MergeFilesAndSave(string sUsersMdgXmlFileName, string sdefaultNorvimexMdgXmlFileName, string sDefaulNorvimexQuickLinksFragmentXmlFileName, string sTargetMdgXmlFileName)
        {
            MdgProfileDocument usersMdgXml = LoadMerged(sUsersMdgXmlFileName, sdefaultNorvimexMdgXmlFileName, sDefaulNorvimexQuickLinksFragmentXmlFileName);


            if (usersMdgXml == null)
            {
                return false;
            }
            return usersMdgXml.Save(sTargetMdgXmlFileName, ConfigKeys.ConfigNames.TargetMdgFile);
        }


        /// <summary>
        /// Loads the user's MDG, the default MDG and the quick-link fragment from files, returning
        /// null as soon as any load fails.
        /// </summary>
        internal static MdgProfileDocument LoadMerged(string sUsersMdgXmlFileName, string sdefaultNorvimexMdgXmlFileName, string sNorvimexQuickLinksFragmentXmlFileName)
        {
            MdgProfileDocument usersMdgXml = new MdgProfileDocument();
            MdgProfileDocument defaultMdgXml = new MdgProfileDocument();
            Norvimex.Reporting.XmlDocumentFile mdgDocQuickLinksFragment = new Norvimex.Reporting.XmlDocumentFile();

            bool bLoadSuccess = usersMdgXml.Load(sUsersMdgXmlFileName, ConfigKeys.ConfigNames.UsersMdgFile);
            if (bLoadSuccess == false)
            {
                return null;
            }
            bLoadSuccess = defaultMdgXml.Load(sdefaultNorvimexMdgXmlFileName, ConfigKeys.ConfigNames.DefaultMdgFile);
            if (bLoadSuccess == false)
            {
                return null;
            }
            bLoadSuccess = mdgDocQuickLinksFragment.Load(sNorvimexQuickLinksFragmentXmlFileName, ConfigKeys.ConfigNames.QuickLinksFragmentFile);
            if (bLoadSuccess == false)
            {
                return null;
            }

            // The document is returned after all three loads succeed, whatever MergeQuickLinks
            // reports.
            usersMdgXml.MergeQuickLinks(defaultMdgXml, mdgDocQuickLinksFragment);

            return usersMdgXml;
        }
        /// <summary>
        /// Only the user's file is loaded here; the default document comes from the string
        /// constructor and the fragment object is newly created and not loaded before the merge.
        /// </summary>
        internal static MdgProfileDocument LoadWithDefault(string sUsersMdgXmlFileName, string sdefaultNorvimexMdgXml)
        {
            MdgProfileDocument usersMdgXml = new MdgProfileDocument();
            // The default document is built through the string constructor of the base class, not
            // through Load with a configuration key.
            MdgProfileDocument defaultMdgXml = new MdgProfileDocument(sdefaultNorvimexMdgXml);
            Norvimex.Reporting.XmlDocumentFile mdgDocQuickLinksFragment = new Norvimex.Reporting.XmlDocumentFile();

            bool bLoadSuccess = usersMdgXml.Load(sUsersMdgXmlFileName, ConfigKeys.ConfigNames.UsersMdgFile);
            if (bLoadSuccess == false)
            {
                return null;
            }
            
            usersMdgXml.MergeQuickLinks(defaultMdgXml, mdgDocQuickLinksFragment);

            return usersMdgXml;
        }
        /// <summary>
        /// Like LoadMerged, but the default document comes from the string constructor, and only
        /// the user's file and the fragment file are loaded from disk.
        /// </summary>
        internal static MdgProfileDocument LoadWithDefaultAndFragment(string sUsersMdgXmlFileName, string sdefaultNorvimexMdgXml, string sNorvimexQuickLinksFragmentXmlFileName)
        {
            MdgProfileDocument usersMdgXml = new MdgProfileDocument();
            MdgProfileDocument defaultMdgXml = new MdgProfileDocument(sdefaultNorvimexMdgXml);
            Norvimex.Reporting.XmlDocumentFile mdgDocQuickLinksFragment = new Norvimex.Reporting.XmlDocumentFile();

            bool bLoadSuccess = usersMdgXml.Load(sUsersMdgXmlFileName, ConfigKeys.ConfigNames.UsersMdgFile);
            if (bLoadSuccess == false)
            {
                return null;
            }
            bLoadSuccess = mdgDocQuickLinksFragment.Load(sNorvimexQuickLinksFragmentXmlFileName, ConfigKeys.ConfigNames.QuickLinksFragmentFile);
            if (bLoadSuccess == false)
            {
                return null;
            }
            usersMdgXml.MergeQuickLinks(defaultMdgXml, mdgDocQuickLinksFragment);

            return usersMdgXml;
        }
        /// <summary>
        /// Takes an already built quick-link fragment, so only the user's file is loaded before the
        /// merge.
        /// </summary>
        internal static MdgProfileDocument LoadWithDefaultAndQuickLinks(string sUsersMdgXmlFileName, string sdefaultNorvimexMdgXml, Norvimex.Reporting.XmlDocumentFile NorvimexQuickLinksFragmentXml)
        {
            MdgProfileDocument usersMdgXml = new MdgProfileDocument();
            MdgProfileDocument defaultMdgXml = new MdgProfileDocument(sdefaultNorvimexMdgXml);

            bool bLoadSuccess = usersMdgXml.Load(sUsersMdgXmlFileName, ConfigKeys.ConfigNames.UsersMdgFile);
            if (bLoadSuccess == false)
            {
                return null;
            }
            usersMdgXml.MergeQuickLinks(defaultMdgXml, NorvimexQuickLinksFragmentXml);

            return usersMdgXml;
        }
        // Returns "StereotypeShortName,RelationshipBaseClass" lines, derived from baseClass and Apply/@type
        internal string GetStereotypeBaseClasses(string profileFilter = null, string stereotypePrefix = "LABN_")
        {
            // Canonical relationship base classes, in order of preference
            var canonicalRel = new List<string>
            {
                "Aggregation","Association","Composition","ControlFlow","Dependency",
                "Generalization","InformationFlow","Nesting","Realization"
            };

            // Stereotypes whose short name is listed here are left out of the relationship report
            // even if they have a relationship base class.
            var nonRelExclusions = new HashSet<string>(StringComparer.Ordinal)
    {
        "LABN_Coverage"
    };

            // Gather base class candidates from raw XML
            var stuffCandidates = CollectBaseClassCandidates(profileFilter); // Dictionary<string, HashSet<string>>  ("Prof::Stereo" -> base-class/metaclass names)

            // Each entry pairs a short stereotype name with the single relationship type chosen
            // for it.
            var pairs = new List<KeyValuePair<string, string>>();

            // Keys are qualified "Profile::Stereo" names, so the same short name in two profiles
            // produces two output lines.
            foreach (var kv in stuffCandidates)
            {
                var shortName = ExtractShortName(kv.Key);
                if (string.IsNullOrWhiteSpace(shortName)) continue;
                // The prefix test is ordinal and case-sensitive, so with the default prefix
                // "labn_Flow" is skipped.
                if (!shortName.StartsWith(stereotypePrefix, StringComparison.Ordinal)) continue;
                if (nonRelExclusions.Contains(shortName)) continue;

                // choose first metaclass that is one of the desired "relationship" refs 
                string chosen = null;
                // The first listed type found among the candidates wins; for candidates {Class,
                // Dependency, Association}, Association comes first in the list and
                // "LABN_Flow,Association" is emitted. Stereotypes with no relationship type are
                // dropped.
                foreach (var wanted in canonicalRel)
                {
                    if (HasMetaType(kv.Value, wanted))
                    {
                        chosen = wanted; // we already have the spelling we want
                        break;
                    }
                }

                if (!string.IsNullOrWhiteSpace(chosen))
                    pairs.Add(new KeyValuePair<string, string>(shortName, chosen));
            }

            // Sorting by short name with an ordinal comparer keeps the output stable across runs.
            return FormatPairs(pairs.OrderBy(p => p.Key, StringComparer.Ordinal));
        }

        /// <summary>
        /// Returns "StereotypeShortName,Metaclass" lines for stereotypes whose base classes include one of these model metaclasses:
        /// Activity, ActivityPartition, Actor, Artifact, Change, Class, Collaboration, Component,
        /// Decision, Event, Feature, Interface, Node, Requirement, UseCase.
        /// </summary>
        internal string GetStereotypeElementTypes(string profileFilter = null, string stereotypePrefix = "LABN_")
        {
            // Model type metaclass set, in order of preference
            var nonRelMetaNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "Activity","ActivityPartition","Actor","Artifact","Change","Class","Collaboration",
        "Component","Decision","Event","Feature","Interface","Node",
        "Requirement","UseCase"
    };

            // Explicit stereotype-name exclusions
            var nonRelExclusions = new HashSet<string>(StringComparer.Ordinal)
    {
        "LABN_Driver", "LABN_A3Capability",
        "LABN_ApplicationInterface",
        "LABN_Collaboration", "LABN_ApplicationComponentInstance", "LABN_ApplicationInterfaceInstance",
        "LABN_TechnologyInterface",
        "LABN_Node",
        "LABN_TechnologyService", "LABN_Solution", "LABN_WorkProduct", "LABN_InformationDomain",
        "LABN_N-AryAssociation"
    };

            // 1) Collect raw candidates per stereotype from Stereotype@baseClass and Apply@type
            // returns: "ProfileName::StereoName" -> HashSet<"Activity","Class",...>
            var stuffCandidates = CollectBaseClassCandidates(profileFilter);

            // 2) Normalize to short stereotype name and choose a single model type
            var pairs = new List<KeyValuePair<string, string>>();

            // Same filtering as the relationship report, but against the element-type set and its
            // own exclusion list.
            foreach (var kv in stuffCandidates)
            {
                // For example, "NorvimexProfile::LABN_Actor" becomes "LABN_Actor".
                var shortName = ExtractShortName(kv.Key); // strips "Profile::" prefix
                if (string.IsNullOrWhiteSpace(shortName)) continue;
                if (!shortName.StartsWith(stereotypePrefix, StringComparison.Ordinal)) continue;
                // The exclusion test is ordinal and case-sensitive on the short name.
                if (nonRelExclusions.Contains(shortName)) continue; // explicit exclusions

                // Choose the first model type of the set above that is among the stereotype's base classes
                string chosen = nonRelMetaNames.FirstOrDefault(t => kv.Value.Contains(t));

                // Stereotypes whose candidates contain none of the listed model types are left out
                // of the output.
                if (!string.IsNullOrWhiteSpace(chosen))
                    pairs.Add(new KeyValuePair<string, string>(shortName, chosen));
            }

            // 3) Return as “Key,Value” lines, sorted for stability
            return FormatPairs(pairs.OrderBy(p => p.Key, StringComparer.Ordinal));
        }


        /// <summary>
        /// Stereotype → its metaclass (from <Stereotype metatype=""> or, if missing, from the default of a tag named "Profile::Stereo(type)").
        /// </summary>
        internal string GetStereotypeMetatypes(string profileFilter = null)
        {
            // Both maps use qualified "Profile::Stereo" keys, so entries from the two sources line
            // up by profile as well as stereotype name.
            var stuffByMeta = GetMetatypesByStereotype(profileFilter);          // Stereo → metaclass (MetaType)
            var stuffByTagDefaults = GetTagDefaultsByStereotype(profileFilter);      // Stereo → default of its "Profile::Stereo(type)" tag

            // metatype wins; tag defaults only fill in missing stereotypes
            foreach (var kv in stuffByTagDefaults)
            {
                // A tag default is added only when the stereotype has no metatype attribute, so
                // metatype always takes precedence over the tag default.
                if (!stuffByMeta.ContainsKey(kv.Key))
                    stuffByMeta.Add(kv.Key, kv.Value);
            }

            // return sorted for stable ordering
            return FormatPairs(stuffByMeta.OrderBy(kv => kv.Key, StringComparer.OrdinalIgnoreCase));
        }
        /// <summary>
        /// Returns one "Profile::Stereo,DiagramType" line per stereotype that has a non-blank
        /// _defaultDiagramType property, sorted case-insensitively.
        /// </summary>
        internal string GetStereotypeDiagramTypes(string profileFilter = null)
        {
            var stuffDefaultDiagramTypes = GetDefaultDiagramTypes(profileFilter);
            // Sort by Stereotype name (OrdinalIgnoreCase is friendliest for mixed case)
            var sorted = stuffDefaultDiagramTypes
                .OrderBy(kv => kv.Key, StringComparer.OrdinalIgnoreCase);
            // Return as "Key,Value" per line
            return FormatPairs(sorted);
        }
        /// <summary>
        /// Maps each stereotype to one base class: its explicit baseClass or else an Apply/@type,
        /// switching to a relationship type when one is found.
        /// </summary>
        private Dictionary<string, string> GetStereotypeBaseClassMap(string profileFilter)
        {
            // Keys are qualified names compared ordinally, so profiles that differ only in case
            // stay separate.
            var result = new Dictionary<string, string>(StringComparer.Ordinal);

            // Every Stereotype element in the document is scanned, not just those under the
            // indexed Stereotypes containers.
            foreach (var st in this.Document.Descendants("Stereotype"))
            {
                // grab profile + base name
                SplitStereotypeName(st, out var profile, out var baseName);
                // Elements without a usable name attribute leave baseName null and are skipped.
                if (baseName == null) continue;
                if (!MatchesProfileFilter(profile, profileFilter)) continue;

                // 1) Preferred: explicit baseClass on the Stereotype element
                string explicitBase = (string)st.Attribute("baseClass")
                           ?? (string)st.Attribute("baseclass");
                // An explicit baseClass is recorded only the first time a qualified name appears;
                // later duplicates with their own baseClass are ignored.
                if (!string.IsNullOrWhiteSpace(explicitBase))
                {
                    var qualified = MakeQualifiedName(profile, baseName);
                    if (!result.ContainsKey(qualified))
                    {
                        result.Add(qualified, explicitBase);
                    }
                }
                else
                {
                    // 2) Otherwise infer from <Apply type="...">:
                    //    collect ALL Apply/@type values under this Stereotype and dedupe them.
                    var applyTypes = st.Descendants("Apply")
                                       .Select(a => (string)a.Attribute("type"))
                                       .Where(t => !string.IsNullOrWhiteSpace(t))
                                       .Distinct(StringComparer.Ordinal)
                                       .ToList();

                    // Worked example: Apply types [Class, Dependency, Association] first store
                    // Class. Dependency then replaces it because it is a relationship and Class is
                    // not. Association is ignored because the stored value is already a
                    // relationship, so the result is Dependency.
                    if (applyTypes.Count > 0)
                    {
                        foreach (var t in applyTypes)
                        {
                            // Qualified key (safe if two profiles share the same stereotype name)
                            var qualified = MakeQualifiedName(profile, baseName);
                            if (!result.ContainsKey(qualified))
                            {
                                result.Add(qualified, t);   // first wins
                            }
                            else
                            {
                                // If we already have a value, only switch from a non-relationship to a relationship type
                                string existing = result[qualified];
                                // RelationshipMetaclasses ignores case, so "dependency" counts as
                                // a relationship.
                                bool existingIsRelationship = RelationshipMetaclasses.Contains(existing);
                                bool newIsRelationship = RelationshipMetaclasses.Contains(t);

                                // A relationship type never gets replaced, and a non-relationship
                                // type never replaces anything.
                                if (!existingIsRelationship && newIsRelationship)
                                {
                                    result[qualified] = t;
                                }
                                // else keep existing
                            }
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Collects, per qualified stereotype name, every base class candidate from
        /// the Stereotype's baseClass attribute and its <Apply type="..."> elements.
        /// </summary>
        private Dictionary<string, HashSet<string>> CollectBaseClassCandidates(string profileFilter)
        {
            // Stereo → {base classes from baseClass + Apply/@type}
            var result = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);
            // Look at all Stereotype elements
            foreach (var st in this.Document.Descendants("Stereotype"))
            {
                // grab profile + base name
                SplitStereotypeName(st, out var profile, out var baseName);
                // SplitStereotypeName leaves baseName null when the name attribute is missing or
                // blank.
                if (baseName == null) continue; // safety

                // quick profile filter (or allow all if filter is null/empty)
                if (!MatchesProfileFilter(profile, profileFilter)) continue;

               // collect base/artifact candidates
                var qualified = MakeQualifiedName(profile, baseName);
                // Stereotype elements sharing a qualified name feed one shared set, so their
                // candidates are merged.
                if (!result.TryGetValue(qualified, out var set))
                {
                    set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    result[qualified] = set;
                }

                // A) Explicit baseClass on the Stereotype element (e.g., baseClass="Artifact")
                var explicitBase = (string)st.Attribute("baseClass") ?? (string)st.Attribute("baseclass");
                // Both attribute spellings are accepted; "baseClass" is read first.
                if (!string.IsNullOrWhiteSpace(explicitBase))
                {
                    set.Add(explicitBase);
                }

                // B) All Apply/@type values under this Stereotype (e.g., Artifact, Class, …)
                foreach (var t in st.Descendants("Apply")
                                       .Select(a => (string)a.Attribute("type"))
                                       .Where(t => !string.IsNullOrWhiteSpace(t)))
                {
                    set.Add(t);
                }
            }
            // A stereotype with no baseClass and no Apply types still appears, with an empty set,
            // and the report loops then emit nothing for it.
            return result;
        }
        /// <summary>
        /// Maps each qualified stereotype name to its metatype attribute; stereotypes without a
        /// non-blank metatype are not included.
        /// </summary>
        private Dictionary<string, string> GetMetatypesByStereotype(string profileFilter)
        {
            // Stereo (qualified) → metaclass (metatype attribute)
            var stuffToMetaclass = new Dictionary<string, string>(StringComparer.Ordinal);

            // Explore each <Stereotype> element
            foreach (var st in this.Document.Descendants("Stereotype"))
            {
                // Grab profile + short stereotype name
                SplitStereotypeName(st, out var profile, out var baseName);
                if (baseName == null) continue;

                // Apply profile filter if any
                if (!MatchesProfileFilter(profile, profileFilter)) continue;

                // Prefer qualified key: "Profile::Stereo"
                var qualified = MakeQualifiedName(profile, baseName);

                // Read @metatype directly from Stereotype
                var metaclass = (string)st.Attribute("metatype");
                // Blank metatypes are skipped here, so a later duplicate element with a metatype
                // can still supply one.
                if (!string.IsNullOrWhiteSpace(metaclass))
                {
                    // First one wins; don’t override with later entries
                    if (!stuffToMetaclass.ContainsKey(qualified))
                        stuffToMetaclass.Add(qualified, metaclass);
                }
            }

            return stuffToMetaclass;
        }
        /// <summary>
        /// Maps each qualified stereotype name to the value of its first _defaultDiagramType
        /// Property, with the name matched ordinally.
        /// </summary>
        private Dictionary<string, string> GetDefaultDiagramTypes(string profileFilter)
        {
            var stuffDefaultDiagramTypes = new Dictionary<string, string>(StringComparer.Ordinal);

            // Find all <Stereotype> elements across this MDG XML
            foreach (var st in this.Document.Descendants("Stereotype"))
            {
                // Parse profile + short stereotype name from st/@name (supports "Profile::Stero" or "_Stero")
                SplitStereotypeName(st, out var profile, out var baseName);
                if (baseName == null) continue;

                // Filter by norvimex profile subsystem (eg "NorvimexFunctionalProfile") if provided
                if (!MatchesProfileFilter(profile, profileFilter)) continue;

                // Look for <Property name="_defaultDiagramType" value="..."/> under <Stereotype>
                var prop = st.Descendants("Property")
                                 .FirstOrDefault(p => string.Equals((string)p.Attribute("name"),
                                                                    "_defaultDiagramType",
                                                                    StringComparison.Ordinal));
                // A missing Property, a missing value attribute and a blank value all lead to the
                // stereotype being skipped.
                var diag = prop == null ? null : (string)prop.Attribute("value");
                if (string.IsNullOrWhiteSpace(diag)) continue;

                // Use qualified key to avoid collisions
                var qualified = MakeQualifiedName(profile, baseName);

                // First one wins; don’t override later ones
                if (!stuffDefaultDiagramTypes.ContainsKey(qualified))
                    stuffDefaultDiagramTypes.Add(qualified, diag);
            }

            return stuffDefaultDiagramTypes;
        }
        /// <summary>
        /// Builds stereotype-to-default entries from Tag elements anywhere in the document whose
        /// name follows the "Profile::Stereo(type)" pattern.
        /// </summary>
        private Dictionary<string, string> GetTagDefaultsByStereotype(string profileFilter)
        {
            var result = new Dictionary<string, string>(StringComparer.Ordinal);

            // Look for <Tag name="...">
            foreach (var tag in this.Document.Descendants("Tag"))
            {
                var nm = (string)tag.Attribute("name");
                if (string.IsNullOrWhiteSpace(nm)) continue;

                // Only tag names that match the full pattern are used; "Prof::Task(type)" gives
                // profile "Prof" and stereo "Task", while a plain "Task" does not match.
                var m = QualifiedTagNameRegex.Match(nm);
                if (!m.Success) continue;

                var profile = m.Groups["profile"].Value;
                // Only the stereotype part is trimmed; the profile group is used as captured, so
                // surrounding spaces in it affect the filter and the key.
                var stereo = m.Groups["stereo"].Value.Trim();   // trim in case of spaces inside

                if (!MatchesProfileFilter(profile, profileFilter)) continue;

                // Take the tag's default value
                var defVal = (string)tag.Attribute("default");
                if (string.IsNullOrWhiteSpace(defVal)) continue;

                // The first non-blank default for a stereotype wins, and later tags for the same
                // stereotype are ignored.
                var key = MakeQualifiedName(profile, stereo);
                if (!result.ContainsKey(key))
                    result.Add(key, defVal);
            }

            return result;
        }
        // Formats "Key,Value" lines joined by Environment.NewLine.
        private static string FormatPairs(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            // An empty sequence yields an empty string, and keys or values that contain commas are
            // written unchanged.
            return string.Join(System.Environment.NewLine, pairs.Select(kv => kv.Key + "," + kv.Value));
        }

        /// <summary>
        /// A null or blank profile gives the bare stereotype name, so ("", "X") and (null, "X")
        /// both produce "X".
        /// </summary>
        private static string MakeQualifiedName(string profile, string stereo)
        {
            return string.IsNullOrWhiteSpace(profile) ? stereo : (profile + "::" + stereo);
        }

        /// <summary>
        /// Normalizes a qualified stereotype string ("Profile::Stereo" or just "Stereo") to the short stereotype name ("Stereo").
        /// </summary>
        private static string ExtractShortName(string qualified)
        {
            // The last "::" decides the split, so "A::B::LABN_X" gives "LABN_X".
            if (string.IsNullOrEmpty(qualified)) return qualified;
            int idx = qualified.LastIndexOf("::", StringComparison.Ordinal);
            return idx >= 0 ? qualified.Substring(idx + 2) : qualified;
        }

        /// <summary>Checks whether a HashSet of base names contains the desired one.</summary>
        private static bool HasMetaType(HashSet<string> bases, string wantedNormalized)
        {
            // Lookups follow the set's comparer, which is case-insensitive for sets from
            // CollectBaseClassCandidates; only "Realization" also accepts the "Realisation"
            // spelling.
            if (bases.Contains(wantedNormalized)) return true;               // exact canonical spelling
            if (wantedNormalized.Equals("Realization", StringComparison.OrdinalIgnoreCase))
                if (bases.Contains("Realisation")) return true;                // tolerate alt spelling
            return false;
        }
        /// <summary>
        /// Returns true if the candidate profile name passes the caller's filter.
        /// A null/empty filter passes everything.
        /// </summary>
        private static bool MatchesProfileFilter(string profile, string profileFilter)
        {
            // When a filter is given, the profile must match it exactly and case-sensitively, and
            // a null profile never matches.
            return string.IsNullOrWhiteSpace(profileFilter)
                   || string.Equals(profile, profileFilter, StringComparison.Ordinal);
        }
        /// <summary>
        /// Extracts the profile name (if present) and the stereotype base name from a Stereotype XElement.
        /// Handles forms like "Profile::_Name" or "_Name" or "Name" or "Profile::Name".
        /// </summary>
        private static void SplitStereotypeName(XElement st, out string profile, out string stereo)
        {
            // Both outputs start null so that callers can test stereo for null to skip unnamed
            // elements.
            profile = null;
            stereo = null;

            var raw = (string)st.Attribute("name");
            if (string.IsNullOrWhiteSpace(raw)) return;

            // Only "::" counts as a separator, so a name like "_Stereo" is taken whole as the
            // stereotype name.
            if (raw.Contains("::"))
            {
                // Profile::_Stereo  (or Profile::Stereo)
                var parts = raw.Split(new[] { "::" }, StringSplitOptions.None);
                // Every segment but the last becomes the profile, so "A::B::_X" gives profile
                // "A::B" and stereo "_X".
                profile = string.Join("::", parts.Take(parts.Length - 1));  // handles nested profile-ish names
                stereo = parts[parts.Length - 1];
            }
            else
            {
                // No explicit profile on the Stereotype element; try to inherit from nearest UMLProfile ancestor
                var umlProfile = st.Ancestors()
                                   .FirstOrDefault(a => a.Name.LocalName.Equals("UMLProfile", StringComparison.OrdinalIgnoreCase))
                                   ?.Attribute("profile")?.Value;
                // The profile attribute of the nearest UMLProfile ancestor, matched
                // case-insensitively, is used; it stays null if there is no such ancestor or
                // attribute.
                profile = umlProfile;
                stereo = raw;
            }
        }

        internal static MdgProfileDocument Instance = null;


        /// <summary>
        /// The profile may not contain ':' or parentheses, the stereotype may not contain
        /// parentheses, and the type in brackets must end the string.
        /// </summary>
        private static readonly Regex QualifiedTagNameRegex =
            new Regex("^(?<profile>[^:()]+)::(?<stereo>[^()]+)\\((?<type>[^)]+)\\)$", RegexOptions.Compiled);


        /// <summary>
        /// Case-insensitive set used by GetStereotypeBaseClassMap to let a relationship Apply type
        /// replace a non-relationship one.
        /// </summary>
        private static readonly HashSet<string> RelationshipMetaclasses = new HashSet<string>(
    new[]
    {
        "Association","Aggregation","Composition","Dependency","Realization",
        "InformationFlow","ControlFlow","Nesting","Generalization",
        "Include","Extend","NoteLink","StateFlow","Transition",
        "InterruptFlow","DataFlow"
    },
            StringComparer.OrdinalIgnoreCase);


    }
}
