/*
 * Lists menu command identifiers in an enum without explicit values. Each member's integer is its
 * position, starting at zero with OpenGuidance and ending at 25 with Testing. Inserting or
 * reordering members shifts the numbers of every member that follows.
 */
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;

namespace Norvimex.Menu
{
    internal enum MenuCommand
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
        Testing
    }
}
