/*
 * Changes the diagram type and the MDGDgm stereotype entry of repository diagrams by writing SQL
 * straight to t_diagram. ChangeDiagramsTypeAndStereotype checks the license, selects matching
 * diagram IDs with a LIKE query on StyleEx, loads each diagram and passes it to
 * UpdateDiagramTypeAndStereotype. ChangeDiagramToModelingItemType does the same for a single
 * diagram, taking the "from" values from its current item type. String values pass through
 * EscapeSqlValue, and failures come back as false rather than as exceptions.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace DiagramConversion
{
    class DiagramTypeConverter
    {
        internal static bool ChangeDiagramsTypeAndStereotype( string sFromDiagramTypeName, string sFromDiagramStereotypeName, string sToDiagramTypeName, string sToDiagramStereotypeName )
        {
            // If license does not authorize this transformation
            if ( !Norvimex.SoftwareProduct.NorvimexLicense.ExistingInstance.LicenseAuthorizesThisDiagramTypeTransformation(sFromDiagramStereotypeName, sToDiagramStereotypeName) )
            {
                // When the license rejects the change, an empty LicenseRegistry is reported as
                // having no view to modify; otherwise the license is given as the reason. Either
                // way nothing is changed and false is returned.
                if ( Norvimex.Menu.LicenseRegistry.Instance.Count == 0 )
                {
                    Norvimex.Logging.Logger.LogError("There is no DoDAF 2 View to modify", false);
                }
                else
                {
                    Norvimex.Logging.Logger.LogError("This type of DoDAF view is not authorized for modification by your current license", false);
                }

                // Return
                return false;
            }

            // Initialize
            var bActionResult = false;
            var theEAIntegrationOperationManager = RepositoryManager.Instance;

            // Try
            try
            {
                // Get wildcard
                var sNameSpace = RepositoryManager.Instance.LikeWildcard;

                // Select diagrams
                var sSQLGetObjectsVersions = @"select Diagram_ID from t_diagram where StyleEx like '" + sNameSpace + @"MDGDgm=" + EscapeSqlValue(sFromDiagramStereotypeName) + @";" + sNameSpace + @"'";
                // A "*" from type matches any Diagram_Type, so only the stereotype filters.
                if ( sFromDiagramTypeName != "*" )
                {
                    sSQLGetObjectsVersions += " AND Diagram_Type = '" + EscapeSqlValue(sFromDiagramTypeName) + "'";
                }


                // Get Diagrams
                var xmlstrData = theEAIntegrationOperationManager.Repository.SQLQuery(sSQLGetObjectsVersions);
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlstrData);
                // SQLQuery returns XML with one Row per Diagram_ID; no matches gives zero rows,
                // the loop is skipped and the result is still true.
                var lstDiagrams = xmlDoc.DocumentElement.SelectNodes("/EADATA/Dataset_0/Data/Row");
                var iCpt = lstDiagrams.Count;

                // Log progress
                Norvimex.Logging.Logger.LogInfo("", true, false);
                Norvimex.Logging.Logger.LogInfo("  Changing type and stereotype of " + iCpt.ToString() + " diagram(s)", true, false);
                Norvimex.Logging.Logger.LogInfo("     From: " + sFromDiagramTypeName + " & " + sFromDiagramStereotypeName, true, false);
                Norvimex.Logging.Logger.LogInfo("     To  : " + sToDiagramTypeName + " & " + sToDiagramStereotypeName, true, false);

                // Loop To modify diagrams                
                for ( var idx = 0; idx < lstDiagrams.Count; idx++ )
                {
                    // Get diagram ID
                    var xmlNode = lstDiagrams[idx];
                    var lDiagramID = Convert.ToInt32(xmlNode["Diagram_ID"].InnerText);
                    var diagram = theEAIntegrationOperationManager.Repository.GetDiagramByID(lDiagramID);

                    // Update diagram
                    UpdateDiagramTypeAndStereotype(diagram, sFromDiagramTypeName, sFromDiagramStereotypeName, sToDiagramTypeName, sToDiagramStereotypeName);
                }

                // Log progress
                Norvimex.Logging.Logger.LogInfo("     Completed", true, false);
                bActionResult = true;
            }
            // If any error
            catch ( Exception error )
            {
                Norvimex.Logging.Logger.LogError(error.Message, false);
                bActionResult = false;
            }

            // Return
            return bActionResult;
        }


        /// <summary>
        /// Reads the diagram's current type and stereotype as the "from" values, so the stereotype
        /// replacement in UpdateDiagramTypeAndStereotype matches what the diagram actually carries.
        /// </summary>
        internal static bool ChangeDiagramToModelingItemType( EA.Diagram diagram, ConnectorCatalog.DiagramModelingItemType NewModelingItemType )
        {
            // Get current item type
            Norvimex.ModelingLanguage.ModelingItemType theOriginalDiagramType = new ConnectorCatalog.DiagramModelingItemType(diagram);

            // Update diagram
            return UpdateDiagramTypeAndStereotype(diagram, theOriginalDiagramType.ItemType, theOriginalDiagramType.ItemStereotype, NewModelingItemType.ItemType, NewModelingItemType.ItemStereotype);
        }

        internal static bool UpdateDiagramTypeAndStereotype(EA.Diagram diagram, string sFromDiagramTypeName, string sFromDiagramStereotypeName, string sToDiagramTypeName, string sToDiagramStereotypeName)
        {
            // Try
            try
            {
                // Get Current Repository
                var theEARepository = RepositoryManager.Instance.Repository;

                // Get Diagram Style Ex
                var sStyleEx = diagram.StyleEx;
                var sStyleExNewValue = "";
                // With no MDGDgm entry, a new one is appended; an empty or null StyleEx with
                // stereotype "Foo" becomes "MDGDgm=Foo;".
                if ( string.IsNullOrEmpty(sStyleEx) || sStyleEx.IndexOf("MDGDgm") == -1 )
                {
                    sStyleExNewValue = sStyleEx + "MDGDgm=" + sToDiagramStereotypeName + ";";
                }
                else
                {
                    // Replacement happens only when the existing entry names exactly the from
                    // stereotype; otherwise StyleEx is left as it was while Diagram_Type is still
                    // overwritten.
                    sStyleExNewValue = sStyleEx.Replace("MDGDgm=" + sFromDiagramStereotypeName + ";", "MDGDgm=" + sToDiagramStereotypeName + ";");
                }

                // update diagram
                var sCommandText = @"update t_diagram set Diagram_Type = '" + EscapeSqlValue(sToDiagramTypeName) + "', StyleEx = '" + EscapeSqlValue(sStyleExNewValue) + "' where Diagram_ID=" + diagram.DiagramID.ToString();
                theEARepository.Execute(sCommandText);
            }
            catch ( Exception )
            {
                // Any failure returns false without logging, leaving reporting to the caller.
                return false;
            }


            // Return
            return true;
        }

        private static string EscapeSqlValue(string value)
        {
            // A null value is returned unchanged; concatenated into the SQL it adds nothing.
            if ( value == null )
            {
                return value;
            }

            // Doubling single quotes keeps the value inside its SQL literal, so a'b becomes a''b.
            return value.Replace("'", "''");
        }
    }
}
