/*
 * Assembles a text prompt for an AI model from the user's question and the repository content. The
 * question is lowercased and some -ies plurals are made singular. Each architecture-language
 * stereotype whose display name occurs in the question then adds a quoted CSV catalog taken from
 * the ConfigurationExporter singleton. A quoted connector list can be appended last. The raw
 * question sits right after the fixed introduction and before any catalog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EaProcesses;
using MetamodelSupport;
using App.Configuration;
using Norvimex.Utilities;

namespace ArchitectureQueryPrompts
{
    class AiPromptBuilder
    {
        /// <summary>
        /// Fixed preamble, sent as ordinary prompt text ahead of the user's question, including the
        /// "Temperature:0" line.
        /// </summary>
        private const string PromptIntroduction = "Temperature:0" + "\r\n" + "I would like to ask you some questions based on the following architecture repository content." + "\r\n" + "All architecture catalogs are provided in CSV format." + "\r\n" + "ISR stands for Information Security Requirements." + "\r\n" + "\r\n";
        /// <summary>
        /// Format item {0} takes the catalog's display name. The header ends with an opening double
        /// quote that CatalogFooter closes, so each catalog's CSV sits inside one quoted block.
        /// </summary>
        private const string CatalogHeaderFormat = "{0} CATALOG:" + "\r\n" + @"""";
        private const string CatalogFooter =
            "\"" + "\r\n" + "\r\n";
        private const string ConnectorListHeader = "CONNECTOR LIST:" + "\r\n" + @"""";
        private const string ConnectorListFooter = "\"" + "\r\n" + "\r\n";

        internal string BuildRepositoryPrompt(
            string sUserInput,
            bool bQueryConnections,
            bool bQueryAllProperties)
        {
            string sIndexInformation = PromptIntroduction + sUserInput + "\r\n";
            // Matching uses this lowered text. A display name of "Capability" is compared as
            // "capability", and "which capabilities" becomes "which capability", so it matches.
            // Regular -s plurals need no rewrite because "applications" already contains
            // "application".
            string sUserInputAdjusted = 
                        NormalizePlurals(sUserInput);

            List<string> lArchitectureCatalogStereotypes =
                FilterApplier.GetStereotypes(
                    FilterApplier.StereotypeSet.NorvimexLanguageStereotypes,
                    false);

            ConfigurationExporter aElementsAndConnectionsProvider =
                ConfigurationExporter.Instance;

            foreach (string sArchitectureCatalogStereotype in lArchitectureCatalogStereotypes)
            {
                string sArchitecutreCatalogElementType =
                    StereotypeNames.GetDisplayName(sArchitectureCatalogStereotype);

                if (!string.IsNullOrEmpty(sArchitecutreCatalogElementType))
                {
                    // Substring test: a catalog is included whenever its lowercased display name
                    // appears anywhere in the question, even inside a longer word.
                    if (sUserInputAdjusted.Contains(sArchitecutreCatalogElementType.ToLower()))
                    {
                        // With bQueryAllProperties the filter is null; otherwise the adjusted
                        // question is passed as the filter.
                        string sCatalogElementList =
                            aElementsAndConnectionsProvider.GetPropertyQuery(
                                sArchitectureCatalogStereotype,
                                bQueryAllProperties ? null : sUserInputAdjusted);

                        // A stereotype that returns no rows adds nothing, not even an empty
                        // header.
                        if(!string.IsNullOrEmpty(sCatalogElementList))
                        {
                            string sCatalogType =
                                string.Format(CatalogHeaderFormat, sArchitecutreCatalogElementType);

                            string sCatalogIntroForElementListing = CatalogFooter;

                            sIndexInformation += sCatalogType + sCatalogElementList + sCatalogIntroForElementListing;
                        }                        
                    }
                }
            }

            // Uses the same opening and closing quote framing as the catalogs.
            if (bQueryConnections)
            {
                sIndexInformation +=
                    (ConnectorListHeader + aElementsAndConnectionsProvider.ConnectorText +
                        "\"" + "\r\n" + "\r\n");
            }
           
            return sIndexInformation;
        }

        /// <summary>
        /// Only the six listed -ies plurals are rewritten, and the result is always lowercase.
        /// Replace works on substrings, so "subcategories" becomes "subcategory".
        /// </summary>
        private string NormalizePlurals(
            string sUserInput)
        {
            return sUserInput.ToLower()
                .Replace("activities", "activity")
                 .Replace("capabilities", "capability")
                 .Replace("entities", "entity")
                 .Replace("facilities", "facility")
                 .Replace("categories", "category")
                 .Replace("stories", "story");
        }
    }
}
