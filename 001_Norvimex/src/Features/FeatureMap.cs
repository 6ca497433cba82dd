/*
 * Maps user-facing feature captions to NorvimexCommand values through one shared dictionary that
 * is created on first use, and looks them up in both directions. The constructor registers a fixed
 * set of captions, and AddFeature can register more at runtime on the same shared map. GetFeature
 * goes from caption to command and GetFeatureName goes from command to caption; both scan the
 * entries linearly instead of throwing on a miss. FeatureNames holds the same caption texts as
 * constants, so code can compare against an exact caption without retyping it. FeatureEntry pairs
 * one caption with one command.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Features
{
    // A dictionary that can be used to get access to the UI features at runtime
    class FeatureMap : Dictionary<string, NorvimexFeatures.NorvimexCommand>
    {
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        static FeatureMap instance;
        internal static FeatureMap Instance
        {
            get 
            {
                // The first read creates and stores the map, and every later read returns that
                // same object, so captions added through AddFeature on Instance stay visible to
                // all later callers.
                return instance ?? (instance = new FeatureMap()); 
            }
        }

        /// <summary>
        /// Each new map starts with the same 26 captions. Dictionary.Add throws ArgumentException
        /// on a repeated key, so a duplicate caption in this list would make construction fail.
        /// </summary>
        internal FeatureMap()
        {
            Add("Open Norvimex Contextual Guidance", NorvimexFeatures.NorvimexCommand.OpenGuidance);
            Add("Add Legends To Current Diagram", NorvimexFeatures.NorvimexCommand.AddLegends);
            Add("Natural Language Query", NorvimexFeatures.NorvimexCommand.NaturalLanguageQuery);
            Add("Connect Elements", NorvimexFeatures.NorvimexCommand.ConnectElements);
            Add("Relocate Elements", NorvimexFeatures.NorvimexCommand.RelocateElements);
            Add("Transfer Element Property Values", NorvimexFeatures.NorvimexCommand.TransferElementPropertyValues);
            Add("Merge Elements", NorvimexFeatures.NorvimexCommand.MergeElements);
            Add("Calculate Values", NorvimexFeatures.NorvimexCommand.Calculate_Values);
            Add("Generate Tabular Report", NorvimexFeatures.NorvimexCommand.Gen_Tabular_Report);
            Add("Import Tabular Report", NorvimexFeatures.NorvimexCommand.ImportTabularReport);
            Add("Generate Application Portfolio Diagram", NorvimexFeatures.NorvimexCommand.GenerateApplicationPortfolioDiagram);
            Add("Delete ALL Generated Application Portfolio Diagrams", NorvimexFeatures.NorvimexCommand.DeleteGeneratedApplicationPortfolioDiagrams);
            Add("Generate Charts", NorvimexFeatures.NorvimexCommand.ChartGeneration);
            Add("Implicit Data", NorvimexFeatures.NorvimexCommand.ImplicitData);
            Add("Implicit Data - Show/Hide Generated Connectors", NorvimexFeatures.NorvimexCommand.ShowHideGeneratedConnectors);
            Add("Validate Element Connections", NorvimexFeatures.NorvimexCommand.ValidateElements);
            Add("Instant Metadata Manager", NorvimexFeatures.NorvimexCommand.InstantMetadataManager);
            Add("Instant Metamodel Manager", NorvimexFeatures.NorvimexCommand.InstantMetamodelManager);
            Add("Configure Metamodel - Activate Standard Metamodel", NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateStandard);
            Add("Configure Metamodel - Set As Custom Metamodel Elements Package", NorvimexFeatures.NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage);
            Add("Configure Metamodel - Activate Last Changes In Custom Metamodel", NorvimexFeatures.NorvimexCommand.Configure_Metamodel_ActivateLastCustomizations);
            Add("Test additional options", NorvimexFeatures.NorvimexCommand.TestAdditionalOptions);
            Add("Change Type", NorvimexFeatures.NorvimexCommand.ChangeModelingItemType);
            Add("Norvimex features beyond the Lite edition", NorvimexFeatures.NorvimexCommand.ShowNorvimexFeatures);
            Add("About Norvimex", NorvimexFeatures.NorvimexCommand.About);
            Add("Feature Testing", NorvimexFeatures.NorvimexCommand.Testing);
        }

        /// <summary>
        /// Null or empty captions are skipped silently. Any other caption goes through
        /// Dictionary.Add, which throws if the caption is already present; for example,
        /// AddFeature("Merge Elements", …) throws because the constructor already registered that
        /// caption.
        /// </summary>
        internal void AddFeature(string sKey, NorvimexFeatures.NorvimexCommand featureID)
        {
            if (string.IsNullOrEmpty(sKey))
                return;

            Add(sKey, featureID);
        }

        /// <summary>
        /// Scans every entry with an exact, case-sensitive match. An unknown caption returns the
        /// default value of NorvimexCommand rather than failing, so callers cannot tell it apart
        /// from a command that has that value.
        /// </summary>
        internal NorvimexFeatures.NorvimexCommand GetFeature(string sKey)
        {
            // Comparing a key to a null sKey yields false rather than throwing, so a null caption
            // also ends up with the default value.
            return this.FirstOrDefault(x => x.Key == sKey).Value;
        }

        internal string GetFeatureName(NorvimexFeatures.NorvimexCommand sValue)
        {
            // Reverse lookup by linear scan. For an unregistered command, FirstOrDefault yields a
            // default KeyValuePair, whose Key is null. If two captions ever shared one command,
            // the first one met during enumeration would be returned.
            return this.FirstOrDefault(x => x.Value == sValue).Key;
        }
    }

    /// <summary>
    /// Plain holder that pairs one caption with its command.
    /// </summary>
    class FeatureEntry
    {
        internal string FeatureName;
        internal NorvimexFeatures.NorvimexCommand FeatureId;
    }

    /// <summary>
    /// Caption texts identical to those registered in FeatureMap's constructor. GetFeature matches
    /// case-sensitively, so these constants give exact hits.
    /// </summary>
    class FeatureNames
    {
        /// <summary>
        /// A suffix constant that is not itself one of the registered captions.
        /// </summary>
        internal const string ToolNameSuffix = "-Norvimex";
        internal const string OpenGuidance = "Open Norvimex Contextual Guidance";
        internal const string AddLegendsToDiagram = "Add Legends To Current Diagram";
        internal const string ConnectElements = "Connect Elements";
        internal const string RelocateElements = "Relocate Elements";
        internal const string TransferPropertyValues = "Transfer Element Property Values";
        internal const string MergeElements = "Merge Elements";
        internal const string CalculateValues = "Calculate Values";
        internal const string NaturalLanguageQuery = "Natural Language Query";
        internal const string GenerateTabularReport = "Generate Tabular Report";
        internal const string ImportTabularReport = "Import Tabular Report";
        internal const string GenerateAppPortfolioDiagram = "Generate Application Portfolio Diagram";
        internal const string DeleteAppPortfolioDiagrams = "Delete ALL Generated Application Portfolio Diagrams";
        internal const string GenerateCharts = "Generate Charts";
        internal const string ImplicitData = "Implicit Data";
        internal const string ToggleGeneratedConnectors = "Implicit Data - Show/Hide Generated Connectors";
        internal const string ValidateElementConnections = "Validate Element Connections";
        internal const string InstantMetadataManager = "Instant Metadata Manager";
        internal const string InstantMetamodelManager = "Instant Metamodel Manager";
        internal const string ActivateStandardMetamodel = "Configure Metamodel - Activate Standard Metamodel";
        internal const string ActivateLastCustomMetamodel = "Configure Metamodel - Activate Last Changes In Custom Metamodel";
        internal const string SetCustomMetamodelPackage = "Configure Metamodel - Set As Custom Metamodel Elements Package";
        internal const string TestAdditionalOptions = "Test additional options";
        internal const string ChangeType = "Change Type";
        internal const string FeaturesBeyondLiteEdition = "Norvimex features beyond the Lite edition";
        internal const string About = "About Norvimex";
        internal const string FeatureTesting = "Feature Testing";
    }
}
