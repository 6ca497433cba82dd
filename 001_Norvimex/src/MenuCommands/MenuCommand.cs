/*
 * Identifies the add-in's menu commands. Members take implicit values counting from zero in
 * declaration order, so inserting or moving a member changes the integer of every member after it.
 */
namespace MenuCommands
{
    enum MenuCommand
    {
        OpenGuidance
      , AddLegends
      , ConnectElements
      , RelocateElements
      , MergeElements
      , TransferElementPropertyValues
      , Calculate_Values
      , NaturalLanguageQuery
      , Gen_Tabular_Report
      , ImportTabularReport
      , GenerateApplicationPortfolioDiagram
      , DeleteGeneratedApplicationPortfolioDiagrams
      , ChartGeneration
      , ImplicitData
      , ShowHideGeneratedConnectors
      , ValidateElements
      , InstantMetadataManager
      , InstantMetamodelManager
      , Configure_Metamodel_ActivateStandard
      , Configure_Metamodel_ActivateLastCustomizations
      , Configure_Metamodel_SetCustomMetamodelElementsPackage
      , TestAdditionalOptions
      , ChangeModelingItemType
      , ShowNorvimexFeatures
      , About
      , Testing
    }
}
