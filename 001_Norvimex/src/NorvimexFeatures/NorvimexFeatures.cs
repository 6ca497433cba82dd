/*
 * Declares feature access policies and the list of Norvimex commands, each numbered implicitly
 * from zero in declaration order.
 */
namespace NorvimexFeatures
{
  /// <summary>
  /// AlwaysAllowed is zero, so an unset policy reads as always allowed.
  /// </summary>
  enum FeatureAccessPolicy
  {
    AlwaysAllowed,
    LicenseRequired,
    NeverAllowed
  }

  /// <summary>
  /// Values are implicit and sequential, so inserting or reordering a member changes the number of
  /// every later one.
  /// </summary>
  enum NorvimexCommand
  {
    OpenGuidance,

    AddLegends,
    ConnectElements,
    RelocateElements,
    MergeElements,
    TransferElementPropertyValues,
    Calculate_Values,
    NaturalLanguageQuery,
    Gen_Tabular_Report,
    ImportTabularReport,
    GenerateApplicationPortfolioDiagram,
    DeleteGeneratedApplicationPortfolioDiagrams,
    ChartGeneration,
    ImplicitData,
    ShowHideGeneratedConnectors,
    ValidateElements,
    InstantMetadataManager,
    InstantMetamodelManager,

    Configure_Metamodel_ActivateStandard,
    Configure_Metamodel_ActivateLastCustomizations,
    Configure_Metamodel_SetCustomMetamodelElementsPackage,

    TestAdditionalOptions,
    ChangeModelingItemType,
    ShowNorvimexFeatures,

    About,
    Testing,
  }
}
