/*
 * Lists the stereotypes known to the Norvimex language or to a template package, finds those whose
 * elements lack expected tagged values, and brings stereotypes and template elements back in line
 * with their definitions. Stereotype lists come from ElementTypeMappings2 or from the template
 * package's elements. Out-of-sync checks compare an SQL count of tagged-value rows with the number
 * of elements that carry the stereotype. Synchronizing runs up to three steps per stereotype in a
 * fixed order (profile sync, grouping check, template package check) and stops at the first one
 * that fails. Most members go through the shared RepositoryManager instance, so a repository must
 * already be open; SynchronizeTemplatePackage opens and closes one itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConnectorCatalog
{
    internal class StereotypeCatalog
    {
        /// <summary>
        /// NorvimexLanguageStereotypesAndTemplatePackage has no case in GetStereotypesForSource, so
        /// it gets an empty list there.
        /// </summary>
        internal enum StereotypeSource
        {
            NorvimexLanguageStereotypes,
            TemplatePackage,
            NorvimexLanguageStereotypesAndTemplatePackage,
            NorvimexLanguageStereotypesOutOfSync,
            CustomizedStereotypesOutOfSync,
        }

        internal static bool IsStereotypeDefined(string stereotype)
        {
            DiagramConversion.TemplatePackageManager templatePackageManager = DiagramConversion.TemplatePackageManager.GetInstance(true);
            if (templatePackageManager == null)
            {
                return false;
            }
            // A missing template element is made (the false argument only leaves out its diagram).
            return (templatePackageManager.GetOrCreateTemplateElement(stereotype, false) != null);
        }

        /// <summary>
        /// Maps a source to its list. A template-package source gives an empty list when no
        /// template package loads. The out-of-sync sources check only Norvimex stereotypes, against
        /// either the Norvimex or the template property sets.
        /// </summary>
        internal static List<string> GetStereotypesForSource(StereotypeSource source, bool bIncludeConfigurationStereotypes = false)
        {
            DiagramConversion.TemplatePackageManager templatePackageManager = DiagramConversion.TemplatePackageManager.Load(false);
            List<string> sList = new List<string>();
            switch (source)
            {
                case StereotypeSource.NorvimexLanguageStereotypes:
                    return GetNorvimexStereotypes(bIncludeConfigurationStereotypes);
                case StereotypeSource.TemplatePackage:
                    if (templatePackageManager != null)
                        return GetTemplatePackageStereotypes();
                    return sList;
                case StereotypeSource.NorvimexLanguageStereotypesOutOfSync:
                    return GetOutOfSyncStereotypes(StereotypeSource.NorvimexLanguageStereotypes, true);
                case StereotypeSource.CustomizedStereotypesOutOfSync:
                    if (templatePackageManager != null)
                        return GetOutOfSyncStereotypes(StereotypeSource.TemplatePackage, true);
                    return sList;
                default:
                    return sList;
            }
        }

        /// <summary>
        /// Returns the keys of ElementTypeMappings2 in enumeration order. Null or empty keys are
        /// dropped, and reserved stereotypes are dropped too unless
        /// bIncludeConfigurationStereotypes is true.
        /// </summary>
        internal static List<string> GetNorvimexStereotypes(bool bIncludeConfigurationStereotypes = false)
        {
            List<string> sList = new List<string>();
            foreach (KeyValuePair<string, string> pair in ElementTypeMappings2.Instance)
            {
                string text2 = pair.Key;
                if (!string.IsNullOrEmpty(text2))
                {
                    if (bIncludeConfigurationStereotypes || !StereotypeNameConverter.IsReservedStereotype(text2))
                    {
                        sList.Add(text2);
                    }
                }
            }
            return sList;
        }

        /// <summary>
        /// Adds one entry per template element, so duplicate and empty stereotypes are kept as
        /// found.
        /// </summary>
        internal static List<string> GetTemplatePackageStereotypes()
        {
            List<string> sList = new List<string>();
            DiagramConversion.TemplatePackageManager templatePackageManager = DiagramConversion.TemplatePackageManager.GetInstance(true);
            if (templatePackageManager != null)
            {
                foreach (global::EA.Element element in templatePackageManager.Elements)
                {
                    sList.Add(element.Stereotype);
                }
            }
            return sList;
        }

        /// <summary>
        /// Candidates always come from GetNorvimexStereotypes; source only chooses whose property
        /// set IsStereotypeOutOfSync compares against. Any source other than the two handled gives
        /// an empty list.
        /// </summary>
        internal static List<string> GetOutOfSyncStereotypes(StereotypeSource source, bool bIncludeConfigurationStereotypes = false)
        {

            List<string> sList = GetNorvimexStereotypes(bIncludeConfigurationStereotypes);
            List<string> sList2 = new List<string>();
            foreach (string text in sList)
            {

                if ((source == StereotypeSource.NorvimexLanguageStereotypes)
                 || (source == StereotypeSource.TemplatePackage))
                {
                    if (IsStereotypeOutOfSync(text, source))
                    {
                        sList2.Add(text);
                    }
                }
            }
            return sList2;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL string literal; for
        /// example it's becomes it''s. Null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value == null) ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Out of sync means fewer matching tagged-value rows than elements times expected
        /// properties. Example: 4 elements with the stereotype and 3 expected properties need 12
        /// rows, so a count of 11 returns true. No expected properties, no element set, or any
        /// exception returns false.
        /// </summary>
        internal static bool IsStereotypeOutOfSync(string stereotype, StereotypeSource source)
        {
            try
            {
                List<string> sList2 = StereotypePropertyHelper.GetStereotypeProperties(stereotype, source);
                if (sList2.Count == 0)
                {
                    return false;
                }
                // Builds an IN list of the expected property names, with commas only between
                // entries, and counts tagged-value rows of objects with this stereotype whose
                // property is one of them.
                string text = "SELECT count (prop.Property) AS RRRESULTTT FROM t_object LEFT JOIN t_objectproperties prop ON t_object.object_id = prop.object_id WHERE stereotype = '" + EscapeSqlLiteral(stereotype) + "' AND prop.Property IN (";
                bool b = true;
                foreach (string text2 in sList2)
                {
                    if (b)
                    {
                        b = false;
                    }
                    else
                    {
                        text += ",";
                    }
                    text += "'" + EscapeSqlLiteral(text2) + "'";
                }
                text += ")";
                int objectTaggedValueRows = DiagramConversion.SqlHelper.SelectInt(text);
                // Option 2 makes GetElementSet treat the string as an SQL query, here one
                // selecting the elements that carry the stereotype.
                global::EA.Collection elementSet =
                    DiagramConversion.RepositoryManager.Instance.Repository.GetElementSet(
                        DiagramConversion.StereotypedPackageScope.BuildStereotypeQuery(stereotype), 2);
                if (elementSet == null)
                {
                    return false;
                }
                int numElements = elementSet.Count;

                if (objectTaggedValueRows < (numElements * sList2.Count))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        internal static bool SynchronizeStereotypes(List<string> stereotypes,
                                          bool bNorvimexDefinedProperties, bool bTvGrouping = true,
                                          bool bDefaultDiagramType = true, bool bFromTemplatePackage = true)
        {
            // Stops at the first stereotype that fails, leaving earlier ones already synchronized.
            // An empty list returns true.
            foreach (string stereotype in stereotypes)
            {
                if (!SynchronizeStereotype(stereotype, bNorvimexDefinedProperties, bTvGrouping,
                                  bDefaultDiagramType, bFromTemplatePackage))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the same steps as SynchronizeStereotype, but the profile sync uses the item type's
        /// own qualifier and the template check passes no single element. An item type with no
        /// stereotype returns true and changes nothing.
        /// </summary>
        internal static bool SynchronizeModelingItemType(Norvimex.ModelingLanguage.ModelingItemType modelingItemType,
                                                bool bNorvimexDefinedProperties,
                                                bool bPropertyGroups = true, bool bDefaultDiagramType = true, bool bFromTemplatePackage = true)
        {
            if (!string.IsNullOrEmpty(modelingItemType.ItemStereotype))
            {

                if (bNorvimexDefinedProperties)
                {
                    if (!(DiagramConversion.RepositoryManager.Instance.Repository.SynchProfile(modelingItemType.StereotypeQualifier, modelingItemType.ItemStereotype)))
                    {
                        Norvimex.Logging.Logger.LogError("Could not update list of tagged values based on current Norvimex language version for stereotype '" + modelingItemType.ItemStereotype + "'", false);
                        return false;
                    }
                }

                if ((bPropertyGroups | bDefaultDiagramType) && !ValidateStereotypeGrouping(modelingItemType.ItemStereotype, bPropertyGroups, bDefaultDiagramType))
                {
                    Norvimex.Logging.Logger.LogError("Could not update tagged value grouping or default diagram type for stereotype '" + modelingItemType.ItemStereotype + "'", false);
                    return false;
                }

                if (bFromTemplatePackage)
                {
                    DiagramConversion.TemplatePackageManager stereotypesPackage = DiagramConversion.TemplatePackageManager.GetInstance(true);
                    if ((stereotypesPackage == null) || !stereotypesPackage.IsValidStereotype(modelingItemType.ItemStereotype, null))
                    {
                        Norvimex.Logging.Logger.LogError("Could not update list of tagged values based on template package for stereotype '" + modelingItemType.ItemStereotype + "'", false);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// An empty stereotype returns true at once. Each enabled step runs in order; a failure is
        /// logged and returns false, so the later steps are skipped. singleElement is handed only
        /// to the template package check.
        /// </summary>
        internal static bool SynchronizeStereotype(string stereotype,
                                               bool bNorvimexDefinedProperties,
                                               bool bPropertyGroups = true, bool bDefaultDiagramType = true, bool bFromTemplatePackage = true,
                                               global::EA.Element singleElement = null)
        {
            if (string.IsNullOrEmpty(stereotype))
                return true;

            if (bNorvimexDefinedProperties)
            {
                // The profile sync here always uses the LABN qualifier.
                if (!(DiagramConversion.RepositoryManager.Instance.Repository.SynchProfile("LABN", stereotype)))
                {
                    Norvimex.Logging.Logger.LogError("Could not update list of tagged values based on current Norvimex language version for stereotype '" + stereotype + "'", false);
                    return false;
                }
            }

            // The grouping check runs when either of its two flags is set.
            if ((bPropertyGroups | bDefaultDiagramType)
             && !ValidateStereotypeGrouping(stereotype, bPropertyGroups, bDefaultDiagramType))
            {
                Norvimex.Logging.Logger.LogError("Could not update tagged value grouping or default diagram type for stereotype '" + stereotype + "'", false);
                return false;
            }

            if (bFromTemplatePackage)
            {
                DiagramConversion.TemplatePackageManager stereotypesPackage = DiagramConversion.TemplatePackageManager.GetInstance(true);
                if ((stereotypesPackage == null) || !stereotypesPackage.IsValidStereotype(stereotype, singleElement))
                {
                    Norvimex.Logging.Logger.LogError("Could not update list of tagged values based on template package for stereotype '" + stereotype + "'", false);
                    return false;
                }
            }

            return true;
        }

        internal const bool DefaultEnabledA = true;

        internal static bool ValidateStereotypeGrouping(string stereotype, bool bPropertyGroups = true, bool bDefaultDiagramType = true)
        {
            return true;
        }

        internal const bool DefaultEnabledB = true;
        internal const bool DefaultEnabledC = true;
        internal const bool DefaultEnabledD = true;

        /// <summary>
        /// Opens the repository file, looks up the package by GUID and applies template defaults to
        /// its elements. On every path after a successful open, the repository is closed and shut
        /// down.
        /// </summary>
        internal static bool SynchronizeTemplatePackage(string sourceRepoPathName, string sGuidOftemplateElementsPackage,
                                               bool bPropertyGroups = true, bool bDefaultDiagramType = true)
        {
            bool bReturnValue = false;

            DiagramConversion.RepositoryManager repositoryManager = DiagramConversion.RepositoryManager.Instance;
            if (!repositoryManager.OpenRepositoryFile(sourceRepoPathName, true, false))
            {
                return false;
            }
            global::EA.Package templateElementsPackage =
                repositoryManager.Repository.GetPackageByGuid(sGuidOftemplateElementsPackage);
            if (templateElementsPackage == null)
            {
                Norvimex.Logging.Logger.LogError("Undefined package GUID.", false);
                repositoryManager.CloseFileAndShutdown();
                return false;
            }

            try
            {
                // The finally block runs before the result reaches the caller, so the repository
                // is already closed. An exception turns into false.
                return SynchronizeTemplateElements(templateElementsPackage, true, true);
            }
            catch (Exception)
            {
                bReturnValue = false;
            }
            finally
            {
                if (repositoryManager != null)
                {
                    repositoryManager.CloseFileAndShutdown();
                }
            }
            return bReturnValue;

        }

        /// <summary>
        /// Selects by SQL every object in the package that has a stereotype and applies that
        /// stereotype's defaults to each one. Returns true once the loop finishes.
        /// </summary>
        internal static bool SynchronizeTemplateElements(global::EA.Package templateElementsPackage
                                           , bool bPropertyGroups = true, bool bDefaultDiagramType = true)
        {
            DiagramConversion.RepositoryManager repositoryManager = DiagramConversion.RepositoryManager.Instance;
            global::EA.Repository tagR = repositoryManager.Repository;
            global::EA.Collection templateElementSet =
                tagR.GetElementSet("select * from t_object where t_object.Package_ID = " + templateElementsPackage.PackageID.ToString() + " AND NOT Stereotype is null", 2);
            foreach (global::EA.Element element2 in templateElementSet)
            {
                DiagramConversion.StereotypeProperties.ApplyStereotypeDefaultsToElements(repositoryManager.Repository, element2.Stereotype, element2, bPropertyGroups, bDefaultDiagramType);
            }
            return true;
        }

    }  // end of class StereotypeCatalog
}
