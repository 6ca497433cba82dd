/*
 * Builds a plain-text prompt for an AI service from the user's question plus selected repository
 * content. BuildPrompt starts with a fixed preamble and the question. For each language stereotype
 * whose display name appears in the normalised question, it appends that stereotype's exported
 * catalog in quotes. It can also append the connector list. NormalizeUserQuery lowercases the
 * question and turns a few plurals into singulars so the name matching finds them.
 */
using App.Configuration;
using Norvimex.Utilities;
using System;
using System.Collections.Generic;

namespace AiQueryPrompts
{
    internal class NaturalLanguagePromptBuilder
    {
        //------------------------------------------
        // handpicked split-paragraphs to be included in the AI-request as context factor:
        private const string _context1 =
            "Temperature:0\r\n" +
            "I would like to ask you some questions based on the following architecture repository content.\r\n" +
            "All architecture catalogs are provided in CSV format.\r\n" +
            "ISR stands for Information Security Requirements.\r\n" +
            "\r\n";

        /// <summary>
        /// Format pattern where {0} receives the stereotype display name; the opening quote is
        /// closed by _context2spl2 after the catalog text.
        /// </summary>
        private const string _context2spl1 = "{0} CATALOG:\r\n\"";
        private const string _context2spl2 = "\"\r\n\r\n";

        private const string _context3spl1 =
            "CONNECTOR LIST:\r\n\"";
        private const string _context3pl2 = _context2spl2;

        //------------------------------------
        internal string BuildPrompt(string sUserInput, bool bQueryConnections, bool bQueryAllProperties)
        {
            string sPrompt = _context1 + sUserInput + "\r\n";
            // Without normalisation, irregular plurals would miss: "activities" does not contain
            // "activity", so a question about activities would add no activity catalog.
            string sQueryLower = NormalizeUserQuery(sUserInput);
            
            List<string> allElementPrototypes =
                FilterApplier.GetStereotypes(FilterApplier.StereotypeSet.NorvimexLanguageStereotypes, false);

            var exporter = ConfigurationExporter.Instance;
            foreach (var stereoType in allElementPrototypes)
            {
                string sUpperType = StereotypeNames.GetDisplayName(stereoType);
                if (string.IsNullOrEmpty(sUpperType)
                    || sQueryLower.Contains(sUpperType.ToLower()) == false)
                {
                    continue;
                }

                string aggregatedElements = exporter.GetPropertyQuery(
                    stereoType,
                    bQueryAllProperties ? null : sQueryLower);
                // A stereotype named in the question but yielding no exported text adds nothing,
                // not even its header.
                if (!string.IsNullOrEmpty(aggregatedElements))
                {
                    string spl1 = string.Format(_context2spl1, sUpperType);
                    string spl2 = _context2spl2;
                    sPrompt += spl1 + aggregatedElements + spl2;
                }
            }

            if (bQueryConnections)
            {
                sPrompt += _context3spl1 + exporter.ConnectorText + _context3pl2;
            }
            return sPrompt;
        }

        //-------------------------------------------------------
        private string NormalizeUserQuery(string sUserInput)
        {
            // Lowercasing comes first so the replacements match any casing; for example "List all
            // Categories" becomes "list all category".
            return sUserInput.ToLower()
                .Replace("activities",   "activity") //normalises plural to singular
                .Replace("capabilities", "capability")
                .Replace("entities",     "entity")
                .Replace("facilities",   "facility")
                .Replace("categories",   "category")
                .Replace("stories",      "story");
        }
    }
}
