/*
 * Produces the connector rule list of the current language metamodel as XML or CSV text, and can
 * write it to a file. ExportToFile opens a repository file, gets the text from GetExportText with
 * a reload, writes it and closes the repository again. GetExportText relies on
 * LoadCurrentExportData, which loads the metamodel through MetamodelManager and hands its
 * connectors to BuildExportData.
 */
using System;
using System.Collections.Generic;

namespace ConnectorCatalog
{
    internal class ModelExportService
    {
        internal static bool ExportToFile(string SourceRepoPathName, string sXmlOrCsvOutputFile, DiagramConversion.ExportFormat XMLorCSV)
        {
            DiagramConversion.RepositoryManager repositoryManager = DiagramConversion.RepositoryManager.Instance;
            bool bReturnValue = false;

            try
            {
                // A failed open returns false, but because the return is inside try the finally
                // block still runs, so CloseRepositoryFile is called on this path too.
                if (!repositoryManager.OpenRepositoryFile(SourceRepoPathName, true, false))
                {
                    return false;
                }

                string sExportText = GetExportText(XMLorCSV, true);

                // Null means the metamodel could not be loaded; in that case no file is written
                // and false is returned.
                if (sExportText != null)
                {
                    System.IO.File.WriteAllText(sXmlOrCsvOutputFile, sExportText);
                    bReturnValue = true;
                }
            }
            catch (Exception e)
            {
                // Any failure, including the file write, is only logged and ends in false.
                Norvimex.Logging.Logger.LogError(e.Message, false);
            }
            finally
            {
                if (repositoryManager != null)
                {
                    repositoryManager.CloseRepositoryFile();
                }
            }

            return bReturnValue;
        }  // end of ExportToFile

        internal static string GetExportText(DiagramConversion.ExportFormat XMLorCSV, bool bReload = false)
        {
            string sReturnValue = null;
            DiagramConversion.ElementRuleList ccd = LoadCurrentExportData(bReload);

            if (ccd != null)
            {
                // XML is produced by ToQuickLink; every other format value falls through to
                // ToText.
                if (XMLorCSV == DiagramConversion.ExportFormat.XML)
                {
                    sReturnValue = ccd.ToQuickLink();
                }
                else
                {
                    sReturnValue = ccd.ToText();
                }
            }

            return sReturnValue;
        }  // GetExportText

        internal static DiagramConversion.ElementRuleList LoadCurrentExportData(bool bReload = false)
        {
            MetamodelManager metamodelManager = MetamodelManager.GetInstance();
            if (!metamodelManager.LoadFromRepository(bReload))
            {
                // Null here and below tells GetExportText that there is nothing to export.
                return null;
            }

            if (metamodelManager.LanguageMetamodel == null)
            {
                return null;
            }

            return BuildExportData(metamodelManager.LanguageMetamodel.Connectors);
        }

        /// <summary>
        /// Each connector adds its BuildToRecord row. Its BuildFromRecord row is added only when
        /// the two ends differ in type or stereotype. Example: a Class-to-Class link with the same
        /// stereotype on both ends gives one row, because the reversed row would repeat the same
        /// first four columns.
        /// </summary>
        internal static DiagramConversion.ElementRuleList BuildExportData(CanonicalConnectorDictionary ccd)
        {
            DiagramConversion.ElementRuleList rules = new DiagramConversion.ElementRuleList();
            foreach (KeyValuePair<string, ConnectorLink> entry in ccd)
            {
                ConnectorLink connector = entry.Value;
                DiagramConversion.ElementRuleRow forwards = connector.BuildFromRecord();
                DiagramConversion.ElementRuleRow backwards = connector.BuildToRecord();

                rules.Add(backwards);

                string[] columns = backwards.columns;
                if ((columns[0] != columns[2]) || (columns[1] != columns[3]))
                {
                    rules.Add(forwards);
                }
            }

            rules.EnsureSorted();
            return rules;
        }

    }  // end of class ModelExportService
}  // end of namespace ConnectorCatalog
