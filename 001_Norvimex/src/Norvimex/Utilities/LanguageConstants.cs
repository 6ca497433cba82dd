/*
 * Shared string constants for stereotype names and prefixes, container stereotypes, configuration
 * package paths, braced GUIDs and tagged-value keys, plus helpers for operation names that start
 * with "--". Some constants are built from others at compile time, such as ProductTitlePrefix from
 * ProductName, and a few static arrays group stereotypes. TableHeaderConstants holds three
 * readonly strings used as table header names.
 */
using System.Collections.Generic;
namespace Norvimex.Utilities
{
    /// <summary>
    /// 
    /// ========================================
    /// = Purpose
    /// =-------
    /// = 
    /// = This class contains constants used in Norvimex.
    /// =======================================
    /// 
    internal class LanguageConstants
    {
        // ==========================================================
        // = 
        // =*****************************
        // Strings

        // ===============================
        // = Constant or method names and stereotypes whose change would
        // = require code changes..

        internal const string ProductTagPrimary = "NORVIMEX";

        /// <summary>
        /// Holds the same text as ProductTagPrimary, so checks against either tag match identical
        /// strings.
        /// </summary>
        internal const string ProductTagAlternate = "NORVIMEX";
        /// <summary>
        /// ModelingItemType.SetStereotypeComboBoxIndex compares the qualifier parsed from an item's
        /// fully qualified stereotype with this value; items with any other qualifier get no combo
        /// selection.
        /// </summary>
        internal const string StandardStereotypeQualifier = "LABN";
        internal const string InvalidConnectionsMessage = "Invalid Connection(s)";

        /// <summary>
        /// The LABN_ prefix begins many stereotype constants below, such as AggregationStereotype
        /// and IndividualStereotype.
        /// </summary>
        internal const string LabnPrefix = "LABN_";

        // ===============================
        // = The non-LABN prefixes relate to cases
        // = where the whole package is named after
        // = the element that holds its configuration.
        // = AND the stereotype cannot be directly
        // = allocated to the package.

        internal const string LnmtPrefix = "LNMT_";
        /// <summary>
        /// LNCAT_ begins the category container constants further down, such as
        /// IndividualCategoryContainer, and LNMT_ begins AbstractMmeStereotype and
        /// MmeGeneralizationStereotype.
        /// </summary>
        internal const string LncatPrefix = "LNCAT_";

        // For Modeling Language Management
        internal const string ModelingLanguageConfigurationMarker = "(((ModelingLanguageConfiguration)))";
        // = Customized Standard Metamodel Configuration Management..
        internal const string TrueValue = "true";
        /// <summary>
        /// These are lowercase words, distinct from the "Y"/"N" form that
        /// SimpleConfigurationElement writes to tagged values.
        /// </summary>
        internal const string FalseValue = "false";
        // = For 'any' stereotype
        internal const string AnyValue = "Any";
        // = Constraints on generalization
        internal const string AbstractMmeStereotype = "LNMT_AbstractMME";
        internal const string MmeGeneralizationStereotype = "LNMT_MMEGeneralization";
        // = These strings are used in structuring a search for Connectors that
        // = originate with a particular stereotype - used for implicit Connector generation stuff
        internal const string AggregationStereotype = "LABN_Aggregation";
        /// <summary>
        /// Like AggregationStereotype, these carry the LABN_ prefix, so they match the fully
        /// prefixed stereotype text, not a friendly name.
        /// </summary>
        internal const string AssignmentStereotype = "LABN_Assignment";
        internal const string RealizationStereotype = "LABN_Realization";
        // = These strings are used in structuring a search for Connectors that
        // = terminate with a particular stereotype - used for standard Connector generation stuff
        internal const string TraceStereotype = "trace";
        /// <summary>
        /// Unlike the LABN_ entries these have no prefix, and their casing differs ("trace"
        /// lowercase, "Association" capitalized), so any case-sensitive comparison needs this exact
        /// text.
        /// </summary>
        internal const string AssociationStereotype = "Association";
        // = Used for generating model change justification tracing.
        internal const string TemporaryTraceStereotype = "LABN_TemporaryTrace";
        // = The Contained By element type.
        internal const string ArtifactStereotype = "Artifact";
        // = The document profile stereotype
        internal const string StandardDocumentClassifier = "StandardProfileL2::Document";
        //
        // Fixed stereotypes of Norvimex configuration components
        // 
        internal const string EmptyString = "";
        /// <summary>
        /// These descriptions use the "Package / Subpackage; Stereotype = X" form, and the
        /// stereotype at the end of each repeats one of the container constants below.
        /// </summary>
        internal const string ArchitectureManagementDescription = "Norvimex / Architecture Management; Stereotype = LNCONT_ArchitectureManagement";
        internal const string FrameworkDescription = "Norvimex / Strategy & Architecture Framework; Stereotype = LNCONT_Framework";
        /// <summary>
        /// SimpleConfigurationElement.Load appends " / " plus a package name and "; Stereotype = "
        /// to this text to build the full path it passes to DiagramConversion.ElementPath, so the
        /// format here and there must agree.
        /// </summary>
        internal const string ConfigurationDescription = "Norvimex / Strategy & Architecture Framework / Configuration; Stereotype = LNCONT_Configuration";
        /// <summary>
        /// Every container stereotype shares the LNCONT_ prefix; ConfigurationContainer repeats
        /// text that is also embedded in ConfigurationDescription, so a change has to be made in
        /// both places.
        /// </summary>
        internal const string ArchitectureManagementContainer = "LNCONT_ArchitectureManagement";
        internal const string ConfigurationContainer = "LNCONT_Configuration";
        internal const string ControlledElementValuesContainer = "LNCONT_ControlledElementValues";
        internal const string DiagramGenerationTemplatesContainer = "LNCONT_DiagramGenerationTemplates";
        internal const string FrameworkContainer = "LNCONT_Framework";
        internal const string SourcesOfPropertyValuesContainer = "LNCONT_SourcesOfPropertyValues";
        internal const string ChartGenerationTemplatesContainer = "LNCONT_ChartGenerationTemplates";
        // = Stereotypes of Norvimex Metamodel configuration components
        internal const string LanguageMetamodelsName = "Language Metamodels";
        internal const string MetamodelsContainer = "LNCONT_Metamodels";
        /// <summary>
        /// The Guid constants are stored as braced, mixed-case strings; any code that compares them
        /// as plain text depends on that exact form.
        /// </summary>
        internal const string LanguageMetamodelsGuid = "{59922607-BA30-44eb-8BAD-85EB05B664C5}";
        internal const string AddedCustomConnectionsKey = "StdMM_AddedCustomConnections";
        /// <summary>
        /// Keys for the standard metamodel share the StdMM_ prefix, unlike
        /// StandardMetamodelImportOngoingFlag, which has none.
        /// </summary>
        internal const string ConnectionsOnlyInStandardKey = "StdMM_ConnectionsOnlyInStandardMetamodel";
        internal const string StandardMetamodelImportOngoingFlag = "StdMetamodelImportOngoing";
        internal const string StandardMetamodelName = "Standard Metamodel";
        internal const string StandardMetamodelContainer = "LNCONT_StandardMetamodel";
        internal const string StandardMetamodelGuid = "{1BE32EC6-33B3-4305-A155-79FAE376F4B5}";
        internal const string StandardMetamodelElementsName = "Elements & Connectors in Standard Language Metamodel";
        internal const string MetamodelElementsContainer = "LNCONT_MetamodelElements";
        internal const string StandardPackageGuid = "{86464AE1-A59E-4093-8540-5BDF7C377A7E}";
        internal const string VerbsName = "Verbs";
        internal const string UniqueConnectorTypesName = "UniqueConnectorTypes";
        // ... for generation of Build issue info
        internal const string BuildName = "Build";
        internal const string CustomizedStandardMetamodelName = "Customized Standard Metamodel";
        internal const string CustomizedStandardMetamodelContainer = "LNCONT_CustomizedStandardMetamodel";
        internal const string CustomizedStandardMetamodelGuid = "{68A58241-FF51-4126-AAEF-9EA60C867E7E}";
        internal const string CustomizedMetamodelDocumentName = "ELP My Personal Doc of the Customized Standard Metamodel";
        internal const string CustomConnectionsDiagramGuid = "{C8108396-C43A-413d-8F62-78C835CBB11B}";
        /// <summary>
        /// A format string with a single {0} placeholder; for example, string.Format with "Note:"
        /// gives "Note: Your added custom connections to the standard metamodel", and calling
        /// Format with no argument throws FormatException.
        /// </summary>
        internal const string CustomConnectionsNoteFormat = "{0} Your added custom connections to the standard metamodel";
        internal const string UserDefinedMetamodelName = "User-Defined Metamodel";
        internal const string UserDefinedMetamodelContainer = "LNCONT_UserDefinedMetamodel";
        internal const string UserDefinedMetamodelSpecGuid = "{EFC7954B-1225-478f-9081-C7AC3DDFDEF5}";
        internal const string UserDefinedMetamodelSpecDiagramName = "ELP User-Defined Metamodel Specification Diagram";
        internal const string UserDefinedElementsAndConnectorsName = "Elements & Connectors in User-Defined Language Metamodel";
        internal const string DisabledMetamodelElementsContainer = "LNCONT_DisabledMetamodelElements";
        internal const string TabularReportPackageGuid = "{F0136F1D-C007-487b-818C-C3FBD5810A6D}";
        // = Stereotypes of Norvimex General configuration components
        internal const string TabularReportTemplatesContainer = "LNCONT_TabularReportTemplates";
        /// <summary>
        /// The stereotype text (TemplatePackagesForPrefilledDiagramTypes) differs from the
        /// constant's name, so look up usages by the constant, not by the text.
        /// </summary>
        internal const string PrefilledDiagramTemplatePackagesContainer = "LNCONT_TemplatePackagesForPrefilledDiagramTypes";
        internal const string ValidationTestDataContainer = "LNCONT_ValidationTestData";
        internal const string ImplicitConnectorGenerationContainer = "LNCONT_ImplicitConnectorGeneration";
        internal const string RiskManagementConfigurationContainer = "LNCONT_RiskManagementConfiguration";
        internal const string SimpleLegendsContainer = "LNCONT_SimpleLegends";
        internal const string SimpleLegendsGuid = "{70A79176-F067-4849-9CB3-1EEE5AAC9B2E}";
        internal const string AutoLegendsContainer = "LNCONT_AutoLegends";
        /// <summary>
        /// Like SimpleLegends, the AutoLegends container stereotype has a matching braced GUID
        /// constant next to it.
        /// </summary>
        internal const string AutoLegendsGuid = "{BF4D5971-629A-4a6b-A386-E95ED4D74D76}";
        // = Stereotypes of Model Specification types
        internal const string IndividualCategoryContainer = "LNCAT_Individual";
        internal const string ApplicationCategoryContainer = "LNCAT_Application";
        internal const string FunctionalDomainCategoryContainer = "LNCAT_FunctionalDomain";
        /// <summary>
        /// The functional stereotypes carry the LABN_ prefix, while their category container above
        /// uses LNCAT_.
        /// </summary>
        internal const string FunctionalDomainStereotype = "LABN_FunctionalDomain";
        internal const string FunctionalAreaStereotype = "LABN_FunctionalArea";
        internal const string FunctionalBlockStereotype = "LABN_FunctionalBlock";
        internal const string FunctionalCategoryStereotype = "LABN_FunctionalCategory";
        internal const string FunctionalServiceStereotype = "LABN_FunctionalService";
        internal const string IndividualStereotype = "LABN_Individual";

        internal const string TabularReportTemplateStereotype = "LABN_TabularReportTemplate";
        internal const string TabularPropertiesTemplateStereotype = "LABN_TabularPropertiesTemplate";
        internal const string TabularConnectionsTemplateStereotype = "LABN_TabularConnectionsTemplate";
        /// <summary>
        /// This stereotype has none of the LABN_, LNMT_, LNCAT_ or LNCONT_ prefixes used elsewhere
        /// in this class.
        /// </summary>
        internal const string ConsolidateConnectionsStereotype = "Consolidate_Connections";

        internal const string InitialValueCalculationRuleStereotype = "LABN_InitialValueCalculationRule";
        internal const string PeriodicalValueCalculationRuleStereotype = "LABN_PeriodicalValueCalculationRule";

        internal const string TimeSeriesChartGeneratorStereotype = "LABN_TimeSeriesChartGenerator";
        /// <summary>
        /// A static array holding only TimeSeriesChartGeneratorStereotype; unlike the const strings
        /// it is filled in when the type initializes.
        /// </summary>
        internal static string[] TimeSeriesChartGeneratorStereotypes = { TimeSeriesChartGeneratorStereotype };

        /// <summary>
        /// Configuration option stereotypes use the LNCF_ prefix, and each one is paired with a
        /// display name on the following line.
        /// </summary>
        internal const string ImplicitConnectorGenerationOptionsStereotype = "LNCF_ImplicitConnectorGenerationOptions";
        internal const string ImplicitConnectorGenerationOptionsName = "Implicit Connector Generation Options";

        internal const string ImplicitRiskInformationGenerationOptionsStereotype = "LNCF_ImplicitRiskInformationGenerationOptions";
        internal const string ImplicitRiskInformationGenerationOptionsName = "Implicit Risk Information Generation Options";

        internal const string ElementAndDiagramTemplatePackageName = "Template Package For Element And Diagram Types";
        internal const string ProductName = "Norvimex";
        /// <summary>
        /// Built from ProductName at compile time, so it evaluates to "Norvimex - ", and every path
        /// constant below starts with that text.
        /// </summary>
        internal const string ProductTitlePrefix = ProductName + " - ";
        // For command option facilities
        internal static string[] TabularReportTemplateStereotypes = { TabularReportTemplateStereotype };

        /// <summary>
        /// Evaluates to "Norvimex - Common::Free Text"; the other paths follow the same "prefix +
        /// Area::Item" form.
        /// </summary>
        internal const string FreeTextPath = ProductTitlePrefix + "Common::Free Text";
        internal const string ElementPrototypesPath = ProductTitlePrefix + "Configuration::Element Prototypes";
        internal const string TabularReportTemplateDesignPath = ProductTitlePrefix + "Configuration::Tabular Report Template Design";
        internal const string ScopePath = ProductTitlePrefix + "Configuration::Scope";

        // For Requirements Management
        internal static string[] ChangeRequestTypes = { "Requirement", "Feature", "Change" };

        // For context menu options over diagrams
        internal static string[] TabularAndCalculationStereotypes = { TabularReportTemplateStereotype, TabularPropertiesTemplateStereotype, TabularConnectionsTemplateStereotype, InitialValueCalculationRuleStereotype, PeriodicalValueCalculationRuleStereotype, TimeSeriesChartGeneratorStereotype };

        //===================================
        // Meta Norvimex constants

        internal const string CommentPrefix = "--"; // == USER DEFINED - prefix of an operation name that is to be treated as a comment
        /// <summary>
        /// ToUpper has no effect on the dashes themselves, so any name that starts with "--"
        /// matches; a null name throws.
        /// </summary>
        internal static bool HasCommentPrefix(string sOperationName)
        {
            // For example, "--old step" returns true and "-x" returns false.
            return sOperationName.ToUpper().StartsWith(CommentPrefix);
        }

        /// <summary>
        /// Another name for HasCommentPrefix, with identical behavior.
        /// </summary>
        internal static bool IsCommentedOut(string sOperationName) => HasCommentPrefix(sOperationName);

        internal static string StripCommentPrefix(string sOperationName)
        {
            // Removes the first two characters without checking what they are, so call it only
            // after HasCommentPrefix returns true; for example, "-- Step A " becomes "Step A", and
            // a string shorter than two characters throws ArgumentOutOfRangeException.
            return sOperationName.Remove(0, CommentPrefix.Length).Trim();
        }

        /// <summary>
        /// Differs in case from ProductTagPrimary ("NORVIMEX"), so case-sensitive comparisons treat
        /// the two as different values.
        /// </summary>
        internal const string ProductTag = "Norvimex";
    }

    //========================================================================================
    //
    // ==============================
    // OTHER BITS.
    //
    // 
    //
    internal class TableHeaderConstants
    {
        /// <summary>
        /// These are static readonly fields rather than const, so their values are read at run time
        /// instead of being copied into calling code.
        /// </summary>
        internal static readonly string DerivedTypeName = "DerivedType";
        internal static readonly string HeaderSeparator = "-";
        internal static readonly string NoHeaderName = "NoHeader";
    }
}
