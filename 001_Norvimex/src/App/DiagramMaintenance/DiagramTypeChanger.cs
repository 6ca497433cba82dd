/*
 * Changes the diagram type and the MDGDgm stereotype entry in StyleEx of existing diagrams. The
 * change applies either to all diagrams matching a given type and stereotype, or to one given
 * diagram. Both paths end in ApplyDiagramTypeChange, which writes the new values with a direct
 * UPDATE on t_diagram rather than through the Diagram object. The query path first checks the
 * stereotype pair with the license manager and reports progress through MessageHelper.
 */
using System;


using EA;
using System.Xml;

using Norvimex.Utilities;
using Utilities;


namespace App.DiagramMaintenance
{
    class DiagramTypeChanger
    {
        internal static bool ChangeDiagramTypeByQuery(
            string sFromDiagramTypeName,
            string sFromDiagramStereotypeName,
            string sToDiagramTypeName,
            string sToDiagramStereotypeName
            )
        {
            // When the stereotype pair is not allowed, nothing is changed. An empty license
            // registry gets the ElementsDictionaryEmpty error; otherwise the error is
            // UndefinedStereotype.
            if (!NorvimexFeatures.LicenseManagerBase.Instance.IsNorvimexStereotypeAllowed(sFromDiagramStereotypeName, sToDiagramStereotypeName))
            {
                if (NorvimexFeatures.LicenseRegistry.Instance.Count == 0)
                    MessageHelper.ShowError(Messages.ReportMessages.ElementsDictionaryEmpty, false);
                else
                    MessageHelper.ShowError(Messages.ReportMessages.UndefinedStereotype, false);
                return false;
            }


            bool returnValue = false;
            RepositoryHolder cloudArchitectWorkingModel = RepositoryHolder.Connection;
            try
            {

                string sWildCharacter = RepositoryHolder.Connection.LikeWildcard;
                // The wildcard character is taken from the connection rather than fixed. The ';'
                // after the stereotype makes the entry match exactly: for "Flow" the pattern finds
                // "MDGDgm=Flow;" but not "MDGDgm=Flowchart;".
                string lookupSQL = "select Diagram_ID from t_diagram where StyleEx like '" + sWildCharacter + "MDGDgm=" + DiagramQueries.EscapeSql(sFromDiagramStereotypeName) + ";" + sWildCharacter + "'";

                // A from-type of "*" leaves out the type condition, so diagrams of any type that
                // carry the stereotype are changed.
                if (sFromDiagramTypeName != "*")
                {
                    lookupSQL += " AND Diagram_Type = '" + DiagramQueries.EscapeSql(sFromDiagramTypeName) + "'";
                }

                string sResult = cloudArchitectWorkingModel.ElementRepository.SQLQuery(lookupSQL);
                XmlDocument queryResultDocument = new XmlDocument();
                queryResultDocument.LoadXml(sResult);

                // SQLQuery returns its result as XML, and each Row element holds one Diagram_ID.
                XmlNodeList queryResultNodeList = queryResultDocument.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");
                int iCountOfDiagramsToChange = queryResultNodeList.Count;

                MessageHelper.ShowInfo("", true, false);
                MessageHelper.ShowInfo("  Changing type and stereotype of " + iCountOfDiagramsToChange.ToString() + " diagram(s)", true, false);
                MessageHelper.ShowInfo("     From: " + sFromDiagramTypeName + " & " + sFromDiagramStereotypeName, true, false);
                MessageHelper.ShowInfo("     To  : " + sToDiagramTypeName + " & " + sToDiagramStereotypeName, true, false);

                foreach (XmlNode queryResultNode in queryResultNodeList)
                {
                    int diagram_id = System.Convert.ToInt32(queryResultNode["Diagram_ID"].InnerText);
                    EA.Diagram diagram = cloudArchitectWorkingModel.ElementRepository.GetDiagramByID(diagram_id);
                    ApplyDiagramTypeChange(diagram, sFromDiagramTypeName, sFromDiagramStereotypeName, sToDiagramTypeName, sToDiagramStereotypeName);
                }

                MessageHelper.ShowInfo("     Completed", true, false);
                // This is set once every row has been processed, whatever each
                // ApplyDiagramTypeChange call returned. If an exception occurs part way through
                // the loop, the diagrams already changed stay changed and false is returned.
                returnValue = true;
            }
            catch (Exception e)
            {
                MessageHelper.ShowError(e.Message, false);
                returnValue = false;
            }
            return returnValue;
        }


        /// <summary>
        /// Reads the diagram's current type and stereotype through DiagramItemType and uses them as
        /// the from-values, so the caller supplies only the target type.
        /// </summary>
        internal static bool ChangeDiagramType(EA.Diagram diagram, DiagramItemType NewModelingItemType)
        {
            Norvimex.ModelingLanguage.ModelingItemType currentModelingItemType = new DiagramItemType(diagram);
            return ApplyDiagramTypeChange(
                diagram,
                currentModelingItemType.ItemType,
                currentModelingItemType.ItemStereotype,
                NewModelingItemType.ItemType,
                NewModelingItemType.ItemStereotype
                );
        }

        /// <summary>
        /// Builds the new StyleEx, then writes it and the new type in a single UPDATE keyed by
        /// DiagramID. Any exception returns false.
        /// </summary>
        internal static bool ApplyDiagramTypeChange(EA.Diagram diagram, string sFromDiagramTypeName, string sFromDiagramStereotypeName, string sToDiagramTypeName, string sToDiagramStereotypeName)
        {
            try
            {
                EA.Repository rep = RepositoryHolder.Connection.ElementRepository;

                string sOldStyleEx = diagram.StyleEx;
                string sNewStyleEx = "";

                // Its a new diagram
                if (string.IsNullOrEmpty(sOldStyleEx) || sOldStyleEx.IndexOf("MDGDgm") == -1)
                {
                    // For example, an empty StyleEx with the target "Flow" becomes "MDGDgm=Flow;".
                    sNewStyleEx = sOldStyleEx + "MDGDgm=" + sToDiagramStereotypeName + ";";
                }
                else
                {
                    // Only the exact entry "MDGDgm=<from>;" is replaced. If the stored stereotype
                    // differs, StyleEx is written back unchanged while Diagram_Type is still
                    // updated.
                    sNewStyleEx = sOldStyleEx.Replace("MDGDgm=" + sFromDiagramStereotypeName + ";", "MDGDgm=" + sToDiagramStereotypeName + ";");
                }

                // Change the diagram type
                string sSQL = "update t_diagram set Diagram_Type = '" + DiagramQueries.EscapeSql(sToDiagramTypeName) + "', StyleEx = '" + DiagramQueries.EscapeSql(sNewStyleEx) + "' where Diagram_ID=" + diagram.DiagramID.ToString();
                rep.Execute(sSQL);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
