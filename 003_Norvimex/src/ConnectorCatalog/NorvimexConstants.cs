/*
 * Holds the shared names used across the catalog, plus two pieces of metamodel plumbing.
 * ConfigurationElementBase finds one configuration element, caches it, and reads and writes Y/N
 * tagged values on it; depending on the license type it resolves a path built under
 * ConfigurationPath or runs a unique stereotype search. GeneralizationHierarchy runs a SQL query
 * over generalization connectors and builds trees of LogicalElement in repeated passes. Top-level
 * connections come first, and rows whose parent is not yet known are deferred; the shared
 * specialization registry goes to every node it creates.
 */
using System;
using System.Collections.Generic;

using DiagramConversion;
using Norvimex.Logging;

using ConnectorCatalog;
using LogicalMetamodel;

namespace ConnectorCatalog
{
    /// <summary>
    /// Fixed names shared across the catalog: stereotype and container names, package names and the
    /// path strings fed to ElementPath. Some of these values also appear as literals inside the SQL
    /// below, and the two must be kept equal by hand.
    /// </summary>
    class NorvimexConstants
    {
        // Norvimex constants
        internal const string NorvimexQualifier = "NORVIMEX";

        internal const string NorvimexPackagePrefix = "NORVIMEX";
        internal const string LabnStereotypePrefix = "LABN";
        internal const string InvalidConnectionsName = "Invalid Connection(s)";

        /// <summary>
        /// Underscore-terminated prefixes; every LABN_ stereotype constant in this class begins
        /// with the first of them.
        /// </summary>
        internal const string LabnPrefix = "LABN_";
        internal const string LnmtPrefix = "LNMT_";
        internal const string LncatPrefix = "LNCAT_";

        /// <summary>
        /// One-element arrays for callers that take a list of stereotypes. The same text also
        /// appears in TimeSeriesChartGeneratorStereotype and TabularReportTemplateStereotype.
        /// </summary>
        internal static string[] TimeSeriesChartGeneratorStereotypes = { "LABN_TimeSeriesChartGenerator" };
        internal static string[] TabularReportTemplateStereotypes = { "LABN_TabularReportTemplate" };
        internal const string ConfigurationMarker = "(((ModelingLanguageConfiguration)))";
        internal const string TrueText = "true";
        internal const string FalseText = "false";
        /// <summary>
        /// ElementItemType.MatchesElement compares FriendlyName with this same literal and treats
        /// it as a wildcard.
        /// </summary>
        internal const string AnyFriendlyName = "Any";
        /// <summary>
        /// An element with this stereotype at both ends of a self-generalization makes
        /// ResolveGeneralizations fail.
        /// </summary>
        internal const string AbstractMmeStereotype = "LNMT_AbstractMME";
        /// <summary>
        /// The same text is repeated as a literal several times inside the generalization SQL
        /// query, so a change here must be made there too.
        /// </summary>
        internal const string MmeGeneralizationStereotype = "LNMT_MMEGeneralization";
        internal const string AggregationStereotype = "LABN_Aggregation";
        internal const string AssignmentStereotype = "LABN_Assignment";
        internal const string RealizationStereotype = "LABN_Realization";
        internal const string TraceStereotype = "trace";
        internal const string AssociationName = "Association";
        internal const string TemporaryTraceStereotype = "LABN_TemporaryTrace";
        internal const string ArtifactName = "Artifact";
        internal const string StandardDocumentClass = "StandardProfileL2::Document";
        internal static string[] RequirementLikeTypes = { "Requirement", "Feature", "Change" };
        /// <summary>
        /// Six stereotypes: the three tabular templates, the two calculation rules and the chart
        /// generator.
        /// </summary>
        internal static string[] ReportAndRuleStereotypes = { "LABN_TabularReportTemplate", "LABN_TabularPropertiesTemplate", "LABN_TabularConnectionsTemplate",
            "LABN_InitialValueCalculationRule", "LABN_PeriodicalValueCalculationRule", "LABN_TimeSeriesChartGenerator" };
        internal const string EmptyText = "";
        /// <summary>
        /// Paths are segments joined by " / ", each a name optionally followed by "; Stereotype = "
        /// and a stereotype. LoadConfigurationElement extends ConfigurationPath in this same form.
        /// </summary>
        internal const string ArchitectureManagementPath = "Norvimex / Architecture Management; Stereotype = LNCONT_ArchitectureManagement";
        internal const string FrameworkPath = "Norvimex / Strategy & Architecture Framework; Stereotype = LNCONT_Framework";
        internal const string ConfigurationPath = "Norvimex / Strategy & Architecture Framework / Configuration; Stereotype = LNCONT_Configuration";
        internal const string ArchitectureManagementContainer = "LNCONT_ArchitectureManagement";
        internal const string ConfigurationContainer = "LNCONT_Configuration";
        internal const string ControlledElementValuesContainer = "LNCONT_ControlledElementValues";
        internal const string DiagramGenerationTemplatesContainer = "LNCONT_DiagramGenerationTemplates";
        internal const string FrameworkContainer = "LNCONT_Framework";
        internal const string SourcesOfPropertyValuesContainer = "LNCONT_SourcesOfPropertyValues";
        internal const string ChartGenerationTemplatesContainer = "LNCONT_ChartGenerationTemplates";
        // Language Metamodels Package & Diagram
        internal const string LanguageMetamodelsName = "Language Metamodels";
        internal const string MetamodelsContainer = "LNCONT_Metamodels";
        internal const string LanguageMetamodelsPackageGuid = "{59922607-BA30-44eb-8BAD-85EB05B664C5}";
        internal const string AddedCustomConnectionsFlag = "StdMM_AddedCustomConnections";
        internal const string ConnectionsOnlyInStandardFlag = "StdMM_ConnectionsOnlyInStandardMetamodel";
        // Standard Metamodel Package & Diagram
        internal const string StandardImportOngoingFlag = "StdMetamodelImportOngoing";
        internal const string StandardMetamodelName = "Standard Metamodel";
        internal const string StandardMetamodelContainer = "LNCONT_StandardMetamodel";
        internal const string StandardMetamodelPackageGuid = "{1BE32EC6-33B3-4305-A155-79FAE376F4B5}";
        // Elements & Connectors in Standard Language Metamodel
        internal const string StandardMetamodelElementsName = "Elements & Connectors in Standard Language Metamodel";
        /// <summary>
        /// The generalization SQL limits both ends of a connector to packages carrying this
        /// stereotype, written there as a literal.
        /// </summary>
        internal const string MetamodelElementsContainer = "LNCONT_MetamodelElements";
        internal const string VerbsPackageGuid = "{86464AE1-A59E-4093-8540-5BDF7C377A7E}";
        // Link type codes of the MMEs/elements (NOT the stereotypes of the links !!)
        internal const string VerbsName = "Verbs";
        internal const string UniqueConnectorTypesName = "UniqueConnectorTypes";
        internal const string BuildName = "Build";
        // The Customized Standard Metamodel
        internal const string CustomizedStandardMetamodelName = "Customized Standard Metamodel";
        internal const string CustomizedStandardMetamodelContainer = "LNCONT_CustomizedStandardMetamodel";
        internal const string CustomizedStandardMetamodelPackageGuid = "{68A58241-FF51-4126-AAEF-9EA60C867E7E}";
        // The Customized Standard Metamodel Elements
        internal const string PersonalCustomizedMetamodelDocName = "ELP My Personal Doc of the Customized Standard Metamodel";
        internal const string PersonalDocPackageGuid = "{C8108396-C43A-413d-8F62-78C835CBB11B}";
        /// <summary>
        /// Format string with one placeholder, filled by string.Format in front of the fixed text.
        /// </summary>
        internal const string CustomConnectionsNoteFormat = "{0} Your added custom connections to the standard metamodel";
        // User-Defined Metamodel Package & Diagram
        internal const string UserDefinedMetamodelName = "User-Defined Metamodel";
        internal const string UserDefinedMetamodelContainer = "LNCONT_UserDefinedMetamodel";
        internal const string UserDefinedMetamodelSpecGuid = "{EFC7954B-1225-478f-9081-C7AC3DDFDEF5}";
        // User-Defined Metamodel Elements
        internal const string UserDefinedMetamodelSpecDiagramName = "ELP User-Defined Metamodel Specification Diagram";
        internal const string UserDefinedElementsName = "Elements & Connectors in User-Defined Language Metamodel";
        internal const string DisabledMetamodelElementsContainer = "LNCONT_DisabledMetamodelElements";
        internal const string DisabledElementsPackageGuid = "{F0136F1D-C007-487b-818C-C3FBD5810A6D}";
        internal const string TabularReportTemplatesContainer = "LNCONT_TabularReportTemplates";
        // Template Package For Prefilled Element & Diagram Types
        internal const string TemplatePackageName = "Template Package For Element And Diagram Types";
        internal const string PrefilledDiagramTemplatePackagesContainer = "LNCONT_TemplatePackagesForPrefilledDiagramTypes";
        internal const string ValidationTestDataContainer = "LNCONT_ValidationTestData";
        internal const string ImplicitConnectorGenerationContainer = "LNCONT_ImplicitConnectorGeneration";
        internal const string RiskManagementConfigurationContainer = "LNCONT_RiskManagementConfiguration";
        internal const string SimpleLegendsContainer = "LNCONT_SimpleLegends";
        internal const string SimpleLegendsPackageGuid = "{70A79176-F067-4849-9CB3-1EEE5AAC9B2E}";
        internal const string AutoLegendsContainer = "LNCONT_AutoLegends";
        internal const string AutoLegendsPackageGuid = "{BF4D5971-629A-4a6b-A386-E95ED4D74D76}";
        internal const string IndividualCategory = "LNCAT_Individual";
        internal const string ApplicationCategory = "LNCAT_Application";
        internal const string FunctionalDomainCategory = "LNCAT_FunctionalDomain";
        internal const string FunctionalDomainStereotype = "LABN_FunctionalDomain";
        internal const string FunctionalAreaStereotype = "LABN_FunctionalArea";
        internal const string FunctionalBlockStereotype = "LABN_FunctionalBlock";
        internal const string FunctionalCategoryStereotype = "LABN_FunctionalCategory";
        internal const string FunctionalServiceStereotype = "LABN_FunctionalService";
        internal const string IndividualStereotype = "LABN_Individual";
        internal const string TabularReportTemplateStereotype = "LABN_TabularReportTemplate";
        internal const string TabularPropertiesTemplateStereotype = "LABN_TabularPropertiesTemplate";
        internal const string TabularConnectionsTemplateStereotype = "LABN_TabularConnectionsTemplate";
        internal const string ConsolidateConnectionsName = "Consolidate_Connections";
        // Calculated Value Rules and Generators
        internal const string InitialValueCalculationRuleStereotype = "LABN_InitialValueCalculationRule";
        internal const string PeriodicalValueCalculationRuleStereotype = "LABN_PeriodicalValueCalculationRule";
        internal const string TimeSeriesChartGeneratorStereotype = "LABN_TimeSeriesChartGenerator";
        internal const string ImplicitConnectorGenerationOptionsStereotype = "LNCF_ImplicitConnectorGenerationOptions";
        internal const string ImplicitConnectorGenerationOptionsName = "Implicit Connector Generation Options";
        internal const string ImplicitRiskInformationGenerationOptionsStereotype = "LNCF_ImplicitRiskInformationGenerationOptions";
        internal const string ImplicitRiskInformationGenerationOptionsName = "Implicit Risk Information Generation Options";
        internal const string ToolName = "Norvimex";
        /// <summary>
        /// Gives "Norvimex - ", which the path constants below build on.
        /// </summary>
        internal const string ToolTitlePrefix = ToolName + " - ";
        /// <summary>
        /// Each path is the title prefix followed by "Area::Item", giving for example the tool
        /// name, " - ", then "Common::Free Text".
        /// </summary>
        internal const string FreeTextCommonPath = ToolTitlePrefix + "Common::Free Text";
        internal const string ElementPrototypesPath = ToolTitlePrefix + "Configuration::Element Prototypes";
        internal const string TabularReportTemplateDesignPath = ToolTitlePrefix + "Configuration::Tabular Report Template Design";
        internal const string ScopePath = ToolTitlePrefix + "Configuration::Scope";
        internal const string OperationPrefix = "--";
        internal const string NorvimexName = ToolName;
        /// <summary>
        /// True when the name starts with "--"; upper-casing does not affect the dashes. "--foo"
        /// and "-- Foo" both qualify, while a name with a leading space does not.
        /// </summary>
        internal static bool IsOperationComment(string sOperationName) { return sOperationName.ToUpper().StartsWith(OperationPrefix); }
        /// <summary>
        /// Removes the first OperationPrefix.Length characters without checking them, then trims,
        /// so "-- Foo " gives "Foo". Call it only after IsOperationComment, since a string shorter
        /// than two characters makes Remove throw ArgumentOutOfRangeException.
        /// </summary>
        internal static string StripOperationPrefix(string sOperationName) { return sOperationName.Remove(0, OperationPrefix.Length).Trim(); }
    }

    /// <summary>
    /// These are static readonly rather than const, so callers read them at run time instead of
    /// having them copied in at compile time.
    /// </summary>
    class ReportTextConstants
    {
        internal static readonly string DerivedTypeName = "DerivedType";
        internal static readonly string SeparatorDash = "-";
        internal static readonly string NoHeaderName = "NoHeader";
    }

    /// <summary>
    /// Each subclass describes one configuration element through the abstract properties. The base
    /// finds that element, caches it in _ConfigurationElement and reads or writes Y/N tagged values
    /// on it.
    /// </summary>
    abstract class ConfigurationElementBase
    {
        protected EA.Element _ConfigurationElement;

        /// <summary>
        /// Together these values build the configuration path: package, parent stereotype, subject,
        /// type, stereotype and diagram. The stereotype search in the other branch uses only
        /// ConfigurationStereotype.
        /// </summary>
        internal abstract string PackageName { get; }
        internal abstract string ParentStereotype { get; } 
        internal abstract string SubjectName { get; } 
        internal abstract string ItemType { get; } 
        internal abstract string ConfigurationStereotype { get; } 
        internal abstract string DiagramName { get; } 
        internal abstract string DiagramType { get; } 

        internal bool LoadConfigurationElement()
        {
            // License type 0 resolves a path such as ConfigurationPath + " / " + PackageName + ";
            // Stereotype = " + ParentStereotype + " / " + SubjectName and so on, using
            // ElementCreateOptions.None. Any other license type searches by
            // ConfigurationStereotype alone.
            if (Norvimex.Settings.LicenseLimit.Instance.CurrentLicenseType == 0)
            {
                ElementPath configCheckProcessor = new ElementPath(NorvimexConstants.ConfigurationPath + " / " + PackageName
                    + "; Stereotype = " + ParentStereotype + " / " + SubjectName + "; Type = " + ItemType
                    + " ; Stereotype = " + ConfigurationStereotype + "; DiagramName = " + DiagramName + "; DiagramType = " + DiagramType);
                _ConfigurationElement = configCheckProcessor.ResolveElement(ElementPath.ElementCreateOptions.None);
            }
            else
            {
                EA.Collection collection = DiagramConversion.ElementQueries.GetElementsByStereotype(ConfigurationStereotype);

                // Exactly one match is taken, while several are logged as duplicates and none is
                // used. With no match or duplicates the field keeps whatever it held before, so an
                // earlier load is not cleared.
                if (collection.Count == 1)
                    _ConfigurationElement = collection.GetAt(0);
                else if (collection.Count > 1)
                    Logger.LogError("Duplicate configuration element with stereotype: "
                        + ConfigurationStereotype, false);
            }
            // Reports success from the cached field, not from what this call found.
            return _ConfigurationElement != null;
        }
        internal EA.Element ConfigurationElement
        {
            get
            {
                // Loads lazily; while nothing is found, every read repeats the whole lookup.
                if (_ConfigurationElement != null || LoadConfigurationElement()) return _ConfigurationElement;
                return null;
            }
        }
        internal EA.Diagram ConfigurationDiagram
        {
            get
            {
                if (ConfigurationElement == null) return null;
                // The diagram is the one holding the first diagram object found for the element.
                // The result is null when the element is not placed on any diagram.
                EA.DiagramObject configDiagramObject = DiagramConversion.DiagramHelper.FindFirstDiagramObjectForElement(ConfigurationElement);
                if (configDiagramObject == null) return null;
                return DiagramConversion.RepositoryManager.Instance.Repository.GetDiagramByID(configDiagramObject.DiagramID);
            }
        }
        protected bool ConfigurationTaggedValueIsY(string sTagName)
        {
            // Checks the field rather than the property, so this reads false until something else
            // has loaded the element; it never triggers a load itself.
            if (_ConfigurationElement == null) return false;
            return DiagramConversion.TagProperty.HasYesTag(ConfigurationElement, sTagName);
        }
        protected void SaveBooleanConfigurationTaggedValueIs(string sTagName, bool bValue)
        {
            // Like the reader above, this writes "Y" or "N" only to an element that is already
            // loaded and does nothing otherwise.
            if (_ConfigurationElement != null)
                DiagramConversion.TagProperty.SetTagValue(ConfigurationElement, sTagName, bValue ? "Y" : "N", DiagramConversion.TagProperty.TagStorage.Undefined);
        }
        internal bool UpdateConfigurationElement()
        {
            // Reading the property may load the element first. After a successful Update the
            // element is looked up again, and the result is that lookup's result.
            if (ConfigurationElement == null || !ConfigurationElement.Update()) return false;
            return LoadConfigurationElement();
        }
    }
}

namespace MetamodelHierarchy
{
    /// <summary>
    /// Named dictionary types keyed by int; only their shapes are defined here.
    /// </summary>
    class SpecializationGroupMap : Dictionary<int, SpecializationMap> { }
    class SpecializationMap : Dictionary<int, ConnectorLink> { } 


    /// <summary>
    /// A forest of generalizations: keys are the ids of top elements (the targets of root
    /// connections) and values are their LogicalElement trees. Every node is created through
    /// LogicalElement with the registry passed in here, and non-root rows look for their parent in
    /// that registry.
    /// </summary>
    internal class GeneralizationHierarchy : Dictionary<int, LogicalElement>
    {
        /// <summary>
        /// Upper bound on the number of resolution passes in ResolveGeneralizations.
        /// </summary>
        private const int MaxIterations = 10000;

        MmeSpecializationRegistry specializationRegistry;

        internal GeneralizationHierarchy(MmeSpecializationRegistry theDictionaryOfLMMESpecializations)
        { specializationRegistry = theDictionaryOfLMMESpecializations; }

        //
        // Query C = Relationships within metamodel specialization hierarchy
        // ==> c.Start_Object_ID is a specialization of (i.e. derived from) c.End_Object_ID
        //
        string generalizationQuery = @"
SELECT c.Start_Object_ID, c.End_Object_ID,
	CASE 
	WHEN c.End_Object_ID IN 
	(
		SELECT DISTINCT c1.End_Object_ID
		FROM t_connector AS c1
		WHERE c1.Stereotype = 'LNMT_MMEGeneralization'
		AND NOT EXISTS (
			SELECT *
			FROM t_connector AS c2
			WHERE c1.End_Object_ID = c2.Start_Object_ID
			AND c2.Stereotype = 'LNMT_MMEGeneralization'
		)
		AND c1.End_Object_ID IN 
		(
			SELECT object_ID
			FROM t_object
			WHERE (stereotype like 'LABN_%' OR stereotype like 'LNMT_%')
			AND Package_ID IN
				(SELECT PDATA1 from t_object where Object_Type='Package' and Stereotype = 'LNCONT_MetamodelElements')
			AND Object_Type not in ('Text','Package')
		)
		AND c.Start_Object_ID IN
		(
			SELECT object_ID
			FROM t_object
			WHERE (stereotype like 'LABN_%' OR stereotype like 'LNMT_%')
			AND Package_ID IN
				(SELECT PDATA1 from t_object where Object_Type='Package' and Stereotype = 'LNCONT_MetamodelElements')
			AND Object_Type not in ('Text','Package')
		)
	) THEN 1
	ELSE 0
	END as IsConnectionToRoot,
osrc.stereotype AS SourceElementStereotype, osrc.object_type AS SourceElementType, 
odest.stereotype AS TargetElementStereotype, odest.object_type AS TargetElementType,
osrc.Name AS SourceElementName, odest.Name AS TargetElementName
FROM t_connector c, t_object osrc, t_object odest
WHERE c.Stereotype = 'LNMT_MMEGeneralization'
AND osrc.object_id = c.start_object_id 
AND odest.object_id = c.end_object_id 
AND osrc.Package_ID IN
	(SELECT PDATA1 from t_object where Object_Type='Package' and Stereotype = 'LNCONT_MetamodelElements')
AND odest.Package_ID IN
	(SELECT PDATA1 from t_object where Object_Type='Package' and Stereotype = 'LNCONT_MetamodelElements')
AND NOT c.stereotype is null 
AND NOT osrc.stereotype is null 
AND NOT odest.stereotype is null
ORDER BY IsConnectionToRoot DESC";

        /// <summary>
        /// The query reads every generalization connector whose two ends both lie in packages
        /// stereotyped LNCONT_MetamodelElements, as nine columns: start id, end id, a root flag,
        /// the stereotype and type of each end, and both names. The flag is 1 when the target has
        /// no generalization of its own and both ends are LABN_ or LNMT_ stereotyped objects that
        /// are neither Text nor Package. Flagged rows come first, and the rows are then attached in
        /// passes.
        /// </summary>
        internal bool ResolveGeneralizations()
        {
            DiagramConversion.RepositoryManager eaModelRepository = DiagramConversion.RepositoryManager.Instance;

            // Retrieve relationships within metamodel specialization hierarchy
            DiagramConversion.QueryResult dataRetrievedFromQuery = DiagramConversion.SqlHelper.SelectRows(generalizationQuery, true);
            // A failed query, or a result without rows, makes the method fail before anything is
            // added.
            if (dataRetrievedFromQuery == null) return false;

            List<List<string>> mmeSpecializationsToEvaluate = dataRetrievedFromQuery.Rows;
            if (mmeSpecializationsToEvaluate == null) return false;

            // Rows whose parent is not yet in the registry are gathered here and become the input
            // of the next pass.
            List<List<string>> escapedSpecializations = new List<List<string>>();

            int previousEscapedCount = escapedSpecializations.Count,
                        counter = 0;

            // counter counts passes and is incremented only while rows remain. The cap stops the
            // loop when deferred rows never find their parent.
            while (mmeSpecializationsToEvaluate.Count > 0
                              && (counter++ < MaxIterations))
            {

                foreach (List<string> aRelationship in mmeSpecializationsToEvaluate)
                {
                    // A row needs all nine columns and a numeric id and flag; any other row is
                    // skipped without an error.
                    if (aRelationship.Count < 9) continue;

                    int iStartObjectID, iEndObjectID, iIsConnectionToRoot;
                    if (!(   Int32.TryParse(aRelationship[0], out iStartObjectID)
                          && Int32.TryParse(aRelationship[1], out iEndObjectID)
                          && Int32.TryParse(aRelationship[2], out iIsConnectionToRoot)
                       )) continue;

                    // Only the value 1 marks a root connection; any other number is handled as a
                    // non-root row.
                    bool bIsConnectionToRoot = iIsConnectionToRoot == 1;

                    string eaStartObjectStereotype = aRelationship[3],
                        eaStartObjectType = aRelationship[4];


                    string eaTargetObjectStereotype = aRelationship[5],
                           eaTargetObjectType = aRelationship[6];

                    string eaSourceObjectName = aRelationship[7],
                        eaTargetObjectName = aRelationship[8];

                    // Sanity check
                    if (iStartObjectID == iEndObjectID && eaStartObjectStereotype == NorvimexConstants.AbstractMmeStereotype && eaTargetObjectStereotype == NorvimexConstants.AbstractMmeStereotype)
                    {
                        // Aborts the whole resolution with false, and entries already added stay
                        // in the dictionary.
                        Logger.LogError("Abstract metamodel element '" + DiagramConversion.ElementHelper.GetElementName(iStartObjectID) + "' cannot specialize itself.", false);
                        return false;
                    }

                    try
                    {
                        // The desired specialization element is already part of the hierarchical structure
                        if (bIsConnectionToRoot)
                        {
                            LogicalElement parentMME;
                            // Root rows attach under a top element in this dictionary. For
                            // example, root rows B->A and C->A create A once and add B and C as
                            // its children.
                            if (TryGetValue(iEndObjectID, out parentMME))
                            {
                                parentMME.AddChild(iStartObjectID, eaSourceObjectName, eaStartObjectStereotype, eaStartObjectType, specializationRegistry);
                            }
                            
                            // We should not arrive here. Should be sanity-checked in model validation.
                            else
                            {
                                LogicalElement newParentMME = LogicalElement.Create(iEndObjectID, eaTargetObjectName, eaTargetObjectStereotype, eaTargetObjectType, specializationRegistry);
                                newParentMME.AddChild(iStartObjectID, eaSourceObjectName, eaStartObjectStereotype, eaStartObjectType, specializationRegistry);

                                // TryGetValue has just missed this key, so Add inserts the new top
                                // element.
                                try { Add(iEndObjectID, newParentMME); }
                                catch { }
                            }
                            
                        }

                        // The specialized element's parent metamodel element is not yet part of the hierarchical structure
                        // So, push this specialization to be evaluated again after the next parents are added to the hierarchy.
                        else
                        {
                            LogicalElement parentMME;
                            // Non-root rows look up their parent in the shared registry, not in
                            // this dictionary, so a parent is found only once it has been entered
                            // there.
                            if (specializationRegistry.TryGetValue(iEndObjectID, out parentMME))
                            {
                                parentMME.AddChild(iStartObjectID, eaSourceObjectName, eaStartObjectStereotype, eaStartObjectType, specializationRegistry);
                            }
                            
                            // Our target is someting outside the meta-metamodel
                            else
                            {
                                escapedSpecializations.Add(aRelationship);
                            }
                        }


                    }
                    catch
                    {
                        // Any exception from Create or AddChild in this row ends up here and is
                        // reported as multiple inheritance. The whole resolution fails, and
                        // entries added so far stay in place.
                        Logger.LogError("Multiple inheritance encountered in the hierarchy of metamodel element generalizations.", false);
                        return false;
                    }
                } // end of foreach (List<string> aRelationship in mmeSpecializationsToEvaluate)


                // The remaining specialization relationships (read as: generalizations) do not apply to this model.

                if (escapedSpecializations.Count < previousEscapedCount)
                {
                    Logger.LogError("Error(s) found in the hierarchy of metamodel element generalizations.", false);
                    return false;
                }

                // The deferred rows become the next pass's input. Because roots come first in the
                // query, each pass can resolve rows whose parents were attached earlier.
                mmeSpecializationsToEvaluate = escapedSpecializations;
                escapedSpecializations = new List<List<string>>();

            } // end of while (mmeSpecializationsToEvaluate.Count > 0)

            // Reaching the pass cap is reported as a loop in the hierarchy and makes the method
            // fail.
            if (counter >= MaxIterations)
            {
                Logger.LogError("Infinite loop encountered in the hierarchy of metamodel element generalizations.", false);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Collects names over every top element through LogicalElement.CollectPaths, which takes
        /// and returns the running list. The result is then sorted with the default string
        /// comparer.
        /// </summary>
        internal List<string> GetSpecializationNames(ElementHierarchyMode typeOfMetamodelInfo)
        {
            List<string> parentStereotypes = new List<string>();
            foreach (KeyValuePair<int, LogicalElement> MMEPair in this)
            {
                LogicalElement MMEInHierarchy = MMEPair.Value;
                parentStereotypes = LogicalElement.CollectPaths(typeOfMetamodelInfo, MMEInHierarchy, parentStereotypes);
            }
            parentStereotypes.Sort();
            return parentStereotypes;
        }
    }

    class MmeSpecializationRegistry: Dictionary<int, LogicalElement> { }
}
