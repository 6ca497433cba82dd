/*
 * Supplies repository helpers for a language metamodel. MetamodelPackageBuilder copies the
 * stereotyped elements of the reference metamodel package into a new, timestamp-named package
 * tree. UniqueConnectorTypeSet is a lazily created singleton, reset through the singleton
 * registry, that holds the connector stereotypes listed in a package tag and seeds that tag from a
 * built-in resource when it is empty. ConnectorModelingItemType and DiagramModelingItemType
 * specialise the shared item type for connectors and diagrams, turning EA objects or text into
 * type and stereotype pairs through stereotype-to-type mapping tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Norvimex;
using Norvimex.Environment;
using Norvimex.ModelingLanguage;
using Norvimex.Settings;            
using Norvimex.Startup;
using ConnectorCatalog;

namespace ConnectorCatalog
{
    class MetamodelPackageBuilder
    {
        /// <summary>
        /// Creates nested new packages and adds one element for each stereotyped element directly
        /// in the reference package, copying name, type and stereotype only. Returns null when the
        /// reference package is missing or not unique, or when any step throws; packages created
        /// before a failure are not removed here.
        /// </summary>
        internal static EA.Package CreateTemplatePackage()
        {
            DiagramConversion.RepositoryManager repositoryManager = DiagramConversion.RepositoryManager.Instance;

            EA.Package templatePackage = null;
     
            try
            {
                var referencePackage = DiagramConversion.PackageHelper.FindUniquePackageByStereotype("LNCONT_MetamodelElements", out bool bNoElementsFound, true, true);
                // The reference package must be found uniquely; bNoElementsFound set to true also
                // counts as failure.
                if (referencePackage == null || bNoElementsFound)
                {
                    Norvimex.Logging.Logger.LogError("The standard language metamodel package with stereotype 'LNCONT_MetamodelElements' that is needed as a reference is undefined.\r\nCheck your Norvimex configuration in the model repository.", false);
                    return null;
                }

                // The innermost call runs first: a tmp_ root, then Template below it, then
                // TemplateMetamodelElements below that; only the deepest package is kept and
                // receives the copies.
                templatePackage = DiagramConversion.PackageHelper.AddChildPackage(DiagramConversion.PackageHelper.AddChildPackage(DiagramConversion.PackageHelper.AddRootPackage("tmp_" + DateTime.Now.ToString("yyy-MM-dd_HH:mm:ss"), "otPackage"), "Template", "otPackage"), "TemplateMetamodelElements", "otPackage");

                // Same query shape as GetStereotypeToIdMap in MetamodelManager2, but against the
                // reference package; elements without a stereotype are not copied.
                var s = "select * from t_object where t_object.Package_ID = " + referencePackage.PackageID + " AND NOT Stereotype is null";
                var metamodelElements = repositoryManager.Repository.GetElementSet(s, 2);
                foreach (EA.Element element in metamodelElements)
                {
                    DiagramConversion.ElementHelper.AddElementToPackageCore(templatePackage, element.Name, element.Type, element.Stereotype, true, null);
                }

                templatePackage.Update();
                var rootModels = DiagramConversion.PackageHelper.RootModels;
            }
            catch (Exception)
            {
                templatePackage = null;
            }
            return templatePackage;
        }
    }

    /// <summary>
    /// Connector stereotypes stored with each stereotype as both key and value, kept in the default
    /// string sort order and loaded from the UniqueConnectorTypes tag of the metamodel package.
    /// </summary>
    class UniqueConnectorTypeSet : SortedDictionary<string, string>, ISingletonCleanup
    {
        private static UniqueConnectorTypeSet instance;

        internal string UniqueConnectorsCsv;

        /// <summary>
        /// Registers itself under its class name before loading, so the registry can later call
        /// Cleanup; loading reads the configured metamodel package and may write a default value
        /// into its tag.
        /// </summary>
        internal UniqueConnectorTypeSet()
        {
            Norvimex.Settings.SingletonRegistry.RegisterSingleton(this.GetType().Name, this);
           
            LoadFromPackage(LanguageConfiguration.Instance.MetamodelElementsPackage);
        }

        /// <summary>
        /// Drops only the static reference; the next Instance access constructs a new set and
        /// reloads it from the package.
        /// </summary>
        public void Cleanup()
        {
            instance = null;
        }

        /// <summary>
        /// Created on first access and reused until Cleanup clears it.
        /// </summary>
        internal static UniqueConnectorTypeSet Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;  // singleton
                }

                instance = new UniqueConnectorTypeSet();
                return instance;
            }
        }


        /// <summary>
        /// Ensures the UniqueConnectorTypes tag exists, reads its text, and when that is blank
        /// replaces it with the built-in default list and stores that default back into the tag.
        /// The text is split into lines: the first is a header and ignored, blank lines are
        /// skipped, and every other trimmed line becomes an entry. Duplicates are logged and keep
        /// the first entry; they trigger the invalid-content error but do not make the result
        /// false, whereas an exception does.
        /// </summary>
        internal bool LoadFromPackage(EA.Package languageMetamodelPackage)
        {
            if (languageMetamodelPackage == null)
            {
                return false;
            }

            bool bResult = true;
            bool bDuplicatesFound = false;
            try
            {

                var eaTagValue = DiagramConversion.TagProperty.FindPackageTag(languageMetamodelPackage, "UniqueConnectorTypes", false, false);
                if (eaTagValue == null)
                {
                    eaTagValue = DiagramConversion.TagProperty.GetOrCreatePackageTag(languageMetamodelPackage, "UniqueConnectorTypes");
                    if (eaTagValue == null)
                    {
                        Norvimex.Logging.Logger.LogError("Could not add missing tag 'UniqueConnectorTypes' to language metamodel package '" + languageMetamodelPackage.Name + "'", false);
                        return false;
                    }
                }

                UniqueConnectorsCsv = DiagramConversion.TagProperty.GetPackageTagText(languageMetamodelPackage, "UniqueConnectorTypes");
                // make sure whitespace has been trimmed
                UniqueConnectorsCsv = UniqueConnectorsCsv.Trim();

                if (UniqueConnectorsCsv == "")
                {
                    UniqueConnectorsCsv = Norvimex.Properties.Resources.UniqueConnectors;
                    DiagramConversion.TagProperty.SetMemoValue(eaTagValue, UniqueConnectorsCsv);
                }

                // The set is cleared only after the tag text is read, so a failure before this
                // point leaves earlier entries in place.
                Clear();
                string[] sTypes = Norvimex.Reporting.TextHelper.SplitLines(UniqueConnectorsCsv);
                // Example: text "Stereotype", "A", "A", "", "B" on separate lines skips the
                // header, adds A, logs A as a duplicate, skips the blank line, adds B, and returns
                // true.
                int iLineNr = 0;
                foreach (string sOptionString in sTypes)
                {
                    string sStereotype = sOptionString.Trim();
                    iLineNr++;
                    if (iLineNr == 1)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(sStereotype))
                    {
                        if (ContainsKey(sStereotype))
                        {
                            Norvimex.Logging.Logger.LogError("Duplicate definition for unique connector stereotype '" + sStereotype + "'", false);
                            bDuplicatesFound = true;
                        }
                        else
                        {
                            Add(sStereotype, sStereotype);
                        }
                    }
                }
            }
            catch (Exception )
            {
                bResult = false;
            }
            if (!bResult || bDuplicatesFound)
            {
                Norvimex.Logging.Logger.LogError("Invalid CSV content in tag 'UniqueConnectorTypes' in language metamodel package '" + languageMetamodelPackage.Name + "'", false);
            }

            return bResult;
        }

        /// <summary>
        /// Writes the raw tag text, header line included, to the path; write errors are logged
        /// instead of thrown.
        /// </summary>
        internal bool SaveToFile(string sFilePath)
        {
            try
            {
                File.WriteAllText(sFilePath, UniqueConnectorsCsv);
            }
            catch (Exception ex)
            {
                Norvimex.Logging.Logger.LogError(ex.Message, false);
            }
            return true;
        }

    }

    class ConnectorModelingItemType : Norvimex.ModelingLanguage.ModelingItemType
    {
        internal static ConnectorModelingItemType CreateFromString(string sTypeAndOrStereotype, bool bIsFriendlyName = false)
        {
            return new ConnectorModelingItemType(sTypeAndOrStereotype, bIsFriendlyName);
        }

        internal static ConnectorModelingItemType FromConnector(EA.Connector connector)
        {
            return new ConnectorModelingItemType(connector);
        }

        /// <summary>
        /// Copies category, type, stereotype and the fully qualified stereotype straight from the
        /// EA connector, without the string parsing used by the other constructors.
        /// </summary>
        internal ConnectorModelingItemType(EA.Connector connector)
        {
            ItemCategory = ModelingCategory.Connector;
            ItemType = connector.Type;
            ItemStereotype = connector.Stereotype;
            _itemFQStereotype = connector.FQStereotype;
        }

        internal ConnectorModelingItemType(string sType, string sStereotype) : base(ModelingCategory.Connector, sType, sStereotype) { }

        internal ConnectorModelingItemType(string sTypeAndOrStereotype, bool bIsFriendlyName = false)
            : base(ModelingCategory.Connector, sTypeAndOrStereotype, bIsFriendlyName) { }

        /// <summary>
        /// Only Realization is translated; every other type passes through as-is, so values used in
        /// database queries match the stored spelling.
        /// </summary>
        internal override string ItemTypeInDatabase
        {
            get
            {
                if (ItemType == "Realization")
                {
                    return "Realisation"; // due to Realisation misspelled in Database
                }
                return ItemType;
            }
        }

        /// <summary>
        /// True when the connector stereotype mapping table has a non-empty value for this item's
        /// stereotype.
        /// </summary>
        internal override bool IsNorvimexStereotype()
        {
            return !string.IsNullOrEmpty(ConnectorStereotypeMappings.Instance.GetValueByKey(ItemStereotype));
        }

        /// <summary>
        /// With two or more parts, parts 0 and 1 are type and stereotype and any further parts are
        /// ignored. With one part, it is first tried as a stereotype: if the mapping table gives a
        /// type, that type is used; otherwise the part is taken as a plain type with an empty
        /// stereotype. Example: ["Dependency"] with no mapping entry yields type "Dependency" and
        /// stereotype "". The result is always true; an empty array throws at index 0.
        /// </summary>
        protected override bool GetTypeAndStereotypeFromStringArray(string[] asTypeAndOrStereotype, out string sType, out string sStereotype)
        {
            if (asTypeAndOrStereotype.Length > 1)
            {
                sType = asTypeAndOrStereotype[0];
                sStereotype = asTypeAndOrStereotype[1];
                return true;
            }

            sStereotype = asTypeAndOrStereotype[0];
            ConnectorStereotypeMappings mappings = ConnectorStereotypeMappings.Instance;
            sType = mappings.GetValueByKey(sStereotype);
            if (string.IsNullOrEmpty(sType))
            {
                sType = asTypeAndOrStereotype[0]; // However, it is also fine to just provide the type without stereotype. 
                sStereotype = "";
            }
            return true;
        }
    }

    class DiagramModelingItemType : Norvimex.ModelingLanguage.ModelingItemType
    {
        internal static DiagramModelingItemType CreateFromString(string sTypeAndOrStereotype, bool bIsFriendlyName = false)
        {
            return new DiagramModelingItemType(sTypeAndOrStereotype, bIsFriendlyName);
        }

        internal static DiagramModelingItemType FromDiagram(EA.Diagram diagram)
        {
            return new DiagramModelingItemType(diagram);
        }

        /// <summary>
        /// Stereotype and fully qualified stereotype both come from MetaType, so the two are equal
        /// for diagrams built from an EA diagram.
        /// </summary>
        internal DiagramModelingItemType(EA.Diagram diagram)
        {
            ItemCategory = ModelingCategory.Diagram;
            ItemType = diagram.Type;
            ItemStereotype = diagram.MetaType;
            _itemFQStereotype = diagram.MetaType;
        }

        internal DiagramModelingItemType(string sType, string sStereotype) : base(ModelingCategory.Diagram, sType, sStereotype) { }

        /// <summary>
        /// A friendly name is first resolved through StereotypeName and the diagram type mappings,
        /// and the resolved pair is kept when a type is found. Otherwise, and whenever
        /// bIsFriendlyName is false, the text is parsed as a combined type and stereotype,
        /// overwriting any partial result, with null parts stored as empty strings.
        /// </summary>
        internal DiagramModelingItemType(string sTypeAndOrStereotype, bool bIsFriendlyName=false)
        {
            ItemCategory = ModelingCategory.Diagram;

            if (bIsFriendlyName)
            {
                string sFQStereotype = TryGetTypeAndStereotype(sTypeAndOrStereotype, out ItemType, out ItemStereotype);

                if (!string.IsNullOrEmpty(sFQStereotype))
                {
                    _itemFQStereotype = ItemStereotype;
                    return;
                }
            }

            GetTypeAndStereotypeFromCombinedString(sTypeAndOrStereotype, out string sType, out string sStereotype);

            ItemType = string.IsNullOrEmpty(sType) ? "" : sType;
            ItemStereotype = string.IsNullOrEmpty(sStereotype) ? "" : sStereotype;
            _itemFQStereotype = ItemStereotype;

        }
        /// <summary>
        /// Items without a stereotype show their type; otherwise the stereotype is shortened by
        /// GetFriendlyStereotype.
        /// </summary>
        internal override string FriendlyName
        {
            get
            {
                if (string.IsNullOrEmpty(ItemStereotype))
                {
                    return ItemType;
                }

                return GetFriendlyStereotype(ItemStereotype);
            }
        }

        /// <summary>
        /// Same test as the connector version, but against the diagram type mappings.
        /// </summary>
        internal override bool IsNorvimexStereotype()
        {
            return !string.IsNullOrEmpty(DiagramTypeMappings.Instance.GetValueByKey(ItemStereotype));
        }

        /// <summary>
        /// Drops the first nine characters only when the stereotype has a mapping and is longer
        /// than nine characters; an unmapped stereotype, or a mapped one of nine characters or
        /// fewer, is returned unchanged. Example: a mapped 14-character stereotype returns its last
        /// 5 characters.
        /// </summary>
        internal static string GetFriendlyStereotype(string stereotype)
        {
            if (string.IsNullOrEmpty(stereotype))
            {
                return stereotype;
            }

            if (!string.IsNullOrEmpty(DiagramTypeMappings.Instance.GetValueByKey(stereotype)) && stereotype.Length > 9)
            { 
                return stereotype.Substring(9);
            }
            return stereotype; // does not match any stereotype
        }

        internal static string ResolveStereotypeName(string sFriendlyStereotypeName)
         {
            return StereotypeName.ToDisplayName(sFriendlyStereotypeName);

        }

        /// <summary>
        /// Returns "T/S" for a resolved stereotype S with mapped type T and sets both outs to those
        /// values. Returns an empty string when the name does not resolve or has no mapped type; in
        /// the latter case stereotype still holds the resolved name and sType holds whatever the
        /// lookup gave.
        /// </summary>
        internal static string TryGetTypeAndStereotype(string sFriendlyStereotypeName, out string sType, out string stereotype)
        {
            sType = ""; stereotype = ResolveStereotypeName(sFriendlyStereotypeName);

            if (string.IsNullOrEmpty(stereotype))
            {
                return "";
            }

            sType = GetTypeForStereotype(stereotype);
            if (string.IsNullOrEmpty(sType))
            {
                return "";
            }

            return sType + "/" + stereotype;
        }

        internal static string GetTypeForStereotype(string stereotype)
        {
            return DiagramTypeMappings.Instance.GetValueByKey(stereotype);
        }

        /// <summary>
        /// Same rules as the connector override, except that a single part is looked up in the
        /// diagram type mappings.
        /// </summary>
        protected override bool GetTypeAndStereotypeFromStringArray(string[] asTypeAndOrStereotype, out string sType, out string sStereotype)
        {
            if (asTypeAndOrStereotype.Length > 1)
            {
                sType = asTypeAndOrStereotype[0];
                sStereotype = asTypeAndOrStereotype[1];
                return true;
            }

            sStereotype = asTypeAndOrStereotype[0];
            DiagramTypeMappings mappings = DiagramTypeMappings.Instance;
            sType = mappings.GetValueByKey(sStereotype);
            if (string.IsNullOrEmpty(sType))
            {
                sType = asTypeAndOrStereotype[0]; // However, it is also fine to just provide the type without stereotype. 
                sStereotype = "";
            }
            return true;
        }
        
        /// <summary>
        /// Selects the entry whose text equals FriendlyName, matched case-insensitively by
        /// FindStringExact. When none matches it selects iDefaultIndex, where the default -1 clears
        /// the selection, and returns false.
        /// </summary>
        internal override bool SetStereotypeComboBoxIndex(ComboBox comboBox, int iDefaultIndex = -1)
        {
            int i = comboBox.FindStringExact(FriendlyName);
            if (i == -1)
            {
                comboBox.SelectedIndex = iDefaultIndex; // "Manually enter stereotype or type";
                return false;
            }
            comboBox.SelectedIndex = i;
            return true;
        }
    }
}
