/*
 * Maps connector stereotypes to their to and from verbs and turns them into display labels such as
 * "(to) verb - Element". One shared instance is created on first access to Instance and registered
 * with SingletonRegistry. Cleanup clears the static reference, so the next access builds a fresh,
 * empty dictionary. Verbs are loaded either from the built-in ConnectorVerbs resource or, when
 * forced or when useDefaultVerbs is false, from the "Verbs" tag of the language metamodel elements
 * package. GetVerbText finds nothing until one of these loads has run.
 */
using Norvimex.Environment;
using System;
using System.Collections.Generic;
using System.Linq;
using DiagramConversion;

namespace ConnectorCatalog
{
    internal class ConnectorVerbDictionary : Dictionary<string, ConnectorVerb>, ISingletonCleanup
    {
        private const string ToPrefix = "(to)";
        private const string FromPrefix = "(from)";
        private static ConnectorVerbDictionary instance;

        /// <summary>
        /// Raw text last read from the "Verbs" tag. Only LoadVerbs sets it, and SaveVerbs writes it
        /// out.
        /// </summary>
        internal string verbsText;
        /// <summary>
        /// While this is true, LoadVerbs ignores the package unless bForceLoadFromRepo is set.
        /// </summary>
        internal bool useDefaultVerbs = true;

        internal ConnectorVerbDictionary()
        {
            // Every construction registers itself under the type name, including the lazy one made
            // by Instance.
            Norvimex.Settings.SingletonRegistry.RegisterSingleton(this.GetType().Name, this);
        }

        public void Cleanup()
        {
            instance = null;
        }

        internal static ConnectorVerbDictionary Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                return instance = new ConnectorVerbDictionary();
            }
        }

        /// <summary>
        /// When no verb is stored, the label falls back to the spaced stereotype with its first
        /// five characters removed. For example, if a stereotype maps to a ToVerb "Flows to", bIsTo
        /// true gives "(to) Flows to".
        /// </summary>
        internal string GetVerbLabel(string sConnectorStereotype, bool bIsTo)
        {
            string sIsTo = (bIsTo == true ? ToPrefix : FromPrefix);
            string sVerb = GetVerbText(sConnectorStereotype, bIsTo);
            string sDisplayVerb =
                (System.String.IsNullOrEmpty(sVerb)) ?
                Norvimex.Reporting.TextHelper.SpaceCamelCase(sConnectorStereotype.Substring(5)) :
                sVerb;
            return sIsTo + " " + sDisplayVerb;
        }

        internal string GetVerbDescription(string sConnectorStereotype, bool bIsTo, string sElementType, string sElementStereotype)
        {
            string sIsTo = (bIsTo == true ? ToPrefix : FromPrefix);
            string sVerb = GetVerbText(sConnectorStereotype, bIsTo);
            string sDisplayVerb =
                (System.String.IsNullOrEmpty(sVerb)) ?
                Norvimex.Reporting.TextHelper.SpaceCamelCase(sConnectorStereotype.Substring(5)) :
                sVerb;

            string sElement = "";
            // An element stereotype starting with StereotypeName.NorvimexPrefix is shown without
            // its first five characters. Any other element, including one with a null stereotype,
            // shows its spaced type instead.
            if (sElementStereotype != null && sElementStereotype.StartsWith(StereotypeName.NorvimexPrefix))
            {
                sElement = Norvimex.Reporting.TextHelper.SpaceCamelCase(sElementStereotype.Substring(5));
            }
            else
            {
                sElement = Norvimex.Reporting.TextHelper.SpaceCamelCase(sElementType);
            }

            return sIsTo + " " + sDisplayVerb + " - " + sElement;
        }


        /// <summary>
        /// Returns null when the stereotype is absent, when its entry is null, or when the lookup
        /// throws, as it does for a null key. Otherwise it returns ToVerb for bIsTo and FromVerb
        /// for the other direction.
        /// </summary>
        internal string GetVerbText(string sStereotype, bool bIsTo)
        {
            ConnectorVerb connectorVerbs = null;
            try
            {
                if (this.TryGetValue(sStereotype, out connectorVerbs)
                    && connectorVerbs != null)
                {
                    return (bIsTo ? connectorVerbs.ToVerb : connectorVerbs.FromVerb);
                }
            }
            catch { };
            return null;
        }
 

        internal bool LoadVerbs(EA.Package languageMetamodelElementsPackage, bool bForceLoadFromRepo = false)
        {
            if (bForceLoadFromRepo == false && useDefaultVerbs == true)
            {
                return this.LoadDefaultVerbs();
            }

            if (languageMetamodelElementsPackage == null)
                return false;

            //Default. Returning false indicates critical error.
            bool bSuccess = true;
            bool bDuplicateConnectors = false;

            try
            {
                // A missing tag is created. If creation also fails, the method returns false
                // before the dictionary is cleared, so earlier verbs stay loaded.
                EA.TaggedValue tvVerbs = TagProperty .FindPackageTag(languageMetamodelElementsPackage, "Verbs", false, false);
                if (tvVerbs == null)
                {
                    tvVerbs = TagProperty .GetOrCreatePackageTag(languageMetamodelElementsPackage, "Verbs");
                    if (tvVerbs == null)
                    {
                        Norvimex.Logging.Logger.LogError("Could not add missing tag 'Verbs' to language metamodel elements package '" + languageMetamodelElementsPackage.Name + "'", false);
                        return false;
                    }
                }

                verbsText =TagProperty . GetPackageTagText(languageMetamodelElementsPackage, "Verbs");
                verbsText = verbsText.Trim();
                // An empty tag is filled with the built-in verbs, and that text is also written
                // back to the tag so later loads read it from there.
                if (verbsText == "")
                {
                    verbsText = Norvimex.Properties.Resources.ConnectorVerbs;
                    TagProperty . SetMemoValue(tvVerbs, verbsText);
                }

                // Reset all dictionaries before parsing the new file.
                this.Clear();

                // CSV File always begins with a header line..
                // Connector_Stereotype,FwdVerb,RevVerb

                string[] lines = Norvimex.Reporting.TextHelper.SplitLines(verbsText);

                // The first line is skipped as a header whatever it holds. The dictionary key is
                // the untrimmed first field, while the stored ConnectorVerb holds trimmed values.
                int iCounter = 0;
                foreach (string oneLine in lines)
                {
                    string[] splitCSV = oneLine.Split(new char[] { ',' });
                    iCounter++;

                    if (iCounter == 1)
                    {
                        // skip headers
                        continue;
                    }
                    if (splitCSV.Count() >= 3)
                    {
                        // A duplicate is logged and skipped, so the first definition wins.
                        // Duplicates do not change the return value, but they do trigger the
                        // summary error below.
                        if (this.ContainsKey(splitCSV[0]))
                        {
                            Norvimex.Logging.Logger.LogError("Duplicate verb definition for connector '" + splitCSV[0] + "'", false);
                            bDuplicateConnectors = true;
                            continue;
                        }
                        else
                        {
                            this.Add(splitCSV[0], new ConnectorVerb(splitCSV[0], splitCSV[1], splitCSV[2]));
                            continue;
                        }
                    }

                    // A line with fewer than three fields stops parsing and makes the result
                    // false. Entries added before that line stay in the dictionary.
                    Norvimex.Logging.Logger.LogError("Invalid connector verb definition: " + oneLine, false);
                    bSuccess = false;
                    break;
                }
            }
            catch (Exception)
            {
                // Any exception, for example from reading or trimming the tag text, makes the
                // result false.
                bSuccess = false;
            }

            if (bSuccess == false || bDuplicateConnectors == true)
            {
                Norvimex.Logging.Logger.LogError("Invalid CSV content in tag 'Verbs' in language metamodel package '" + languageMetamodelElementsPackage.Name + "'", false);
            }

            return bSuccess;
        }

        // Dictionaries expect to read from a CSV File.  
        // Connector_Stereotype,FwdVerb,RevVerb
        // DataFlow,Flows from,Receives from
        internal bool LoadDefaultVerbs()
        {
            bool bSuccess = true;

            string sRecommendedCSV = Norvimex.Properties.Resources.ConnectorVerbs;

            // Reset all dictionaries before parsing the new file.
            this.Clear();

            string[] lines = Norvimex.Reporting.TextHelper.SplitLines(sRecommendedCSV);

            int iCounter = 0;
            foreach (string oneLine in lines)
            {
                string[] splitCSV = oneLine.Split(new char[] { ',' });
                iCounter++;

                if (iCounter == 1)
                {
                    // skip headers
                    continue;
                }
                if (splitCSV.Count() >= 3)
                {
                    if (this.ContainsKey(splitCSV[0]))
                    {
                        continue;
                    }
                    else
                    {
                        this.Add(splitCSV[0], new ConnectorVerb (splitCSV[0], splitCSV[1], splitCSV[2]));
                        continue;
                    }
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// methodName: SaveVerbs
        /// For language editor support
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        internal bool SaveVerbs(string sFilePath)
        {
            try
            {
                // Writes the text last loaded from the tag, or the built-in verbs when only those
                // were loaded. Failures are logged and false is returned.
                System.IO.File.WriteAllText(sFilePath, this.verbsText ?? Norvimex.Properties.Resources.ConnectorVerbs);
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError(ex.Message, false);
                return false;
            }
            return true;
        }
    }
}
