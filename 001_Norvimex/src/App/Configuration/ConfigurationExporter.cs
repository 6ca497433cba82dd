/*
 * Builds readable text reports of the modelling configuration and keeps them in one shared
 * instance. Three lazily built texts each put one entry per line: the connector mappings from the
 * add-in's connector rules, the language stereotypes, and the stereotyped connectors found between
 * catalogue packages. GetPropertyQuery runs a generated SQL query over the objects of one
 * stereotype and returns the rows as CSV, cached per stereotype and input. Cleanup drops the
 * shared instance, so the next Instance read starts with empty caches and rebuilds each text on
 * demand.
 */
using System;
using System.Collections.Generic;

using EA;

namespace App.Configuration
{
    using System.Security;
    using Norvimex.Utilities;
    using App.Scopes;

    /// <summary>
    /// This class builds descriptive texts of the configured stereotypes, connector mappings and valid connections,
    /// and the per-stereotype property queries.
    /// </summary>
    internal class ConfigurationExporter: Norvimex.Environment.ISingletonCleanup
    {
        /// <summary>
        /// Shared instance behind Instance, set on the first read and cleared by Cleanup.
        /// </summary>
        private static ConfigurationExporter instance;

        /// <summary>
        /// The configured connector mappings, one "source connector destination" line each.
        /// </summary>
        string mappingText;

        /// <summary>
        /// The language stereotype names, one per line.
        /// </summary>
        string languageText;

        /// <summary>
        /// This is the collection of valid source connected to destination connections in norvimex
        /// </summary>
        string connectorText;
        /// <summary>
        /// Maps stereotype plus user input to finished CSV text; entries are only ever added, so a
        /// stale result lasts until a new instance replaces this one.
        /// </summary>
        Dictionary<string, string> propertyQueryCache = new Dictionary<string, string>();

        /// <summary>
        /// Raw stereotypes from the language package, filled as a side effect of BuildLanguageText
        /// and null before it runs.
        /// </summary>
        List<string> languageStereotypes;

        /// <summary>
        /// Display names of languageStereotypes in the same order, also filled by
        /// BuildLanguageText.
        /// </summary>
        List<string> languageStereotypeNames;

        /// <summary>
        /// Per definition this is the singleton of this class managed centrally by the program.
        /// </summary>
        internal static ConfigurationExporter Instance
        {
            get
            {
                if ( ConfigurationExporter.instance != null )
                {
                    return ConfigurationExporter.instance;
                }

                return ConfigurationExporter.instance = new ConfigurationExporter();
            }
        }

        /// <summary>
        /// The same caching rule holds for all three text properties: null means not built yet,
        /// while an empty string counts as built, so an empty result is not rebuilt on later reads.
        /// </summary>
        internal string MappingText
        {
            get
            {
                if ( this.mappingText != null )
                {
                    return this.mappingText;
                }

                // Lazy load the difficut to get stuff
                return this.mappingText = this.BuildMappingText();
            }
        }

        internal string LanguageText
        {
            get
            {
                if ( this.languageText != null )
                {
                    return this.languageText;
                }

                // Lazy load the difficut to get stuff
                return this.languageText = this.BuildLanguageText();
            }
        }

        internal string ConnectorText
        {
            get
            {
                if ( this.connectorText != null )
                {
                    return this.connectorText;
                }

                // Lazy load the difficut to get stuff
                return this.connectorText = this.BuildConnectorText();
            }
        }

        /// <summary>
        /// Registering under the type name lets the central registry call Cleanup when model
        /// navigation is reset.
        /// </summary>
        internal ConfigurationExporter()
        {
            this.propertyQueryCache = new Dictionary<string, string>();

            // Register for model navigation cleaning
            global::Configuration.SingletonRegistry.Register(GetType().Name, this);
        }
        /// <summary>
        /// Implementation of <see cref="Norvimex.Environment.ISingletonCleanup"/>
        /// </summary>
        public void Cleanup()
        {
           // Only the static reference is cleared; the next Instance read creates a new object
           // whose texts and query cache start empty.
           ConfigurationExporter.instance = null;
        }

        /// <summary>
        /// Each connector-rule entry has a comma-separated key whose first two parts are the source
        /// and destination stereotypes, and a list of connector stereotypes; each connector gives
        /// one line, so key "A,B" with connectors X and Y yields "A X B" and "A Y B".
        /// </summary>
        internal string BuildMappingText()
        {
            // This is a analysis to e.g. find  'Business Process' 'Source of Tagged Values' 'Object' connections
            this.mappingText = "";
            foreach ( KeyValuePair<String, List<String>> stereotypeTriplet in new StereotypeConnectorMap(IAddinServices.GetCurrent().Settings.ConnectorRules))
            {
                var words = stereotypeTriplet.Key;
                var stereosrcdest = stereotypeTriplet.Value;
                if (string.IsNullOrEmpty(words))
                {
                    continue; // Bad syntax.
                }
                var wordstriplet = words.Split(new char[] { ',' });
                // A key without a comma has only one part and is skipped; parts after the second
                // are ignored.
                if (wordstriplet.Length <= 1)
                {
                    continue;
                }
                var ssrc = wordstriplet[0];
                var sdest = wordstriplet[1];
                foreach (string sssrcdest in stereosrcdest)
                {
                    var mappingPackage = ConnectorTypeCollection.Instance.FindConnectorName(sssrcdest, true);
                    // A connector name found in ConnectorTypeCollection is shown; otherwise the
                    // stereotype's display name is used.
                    var sssrcdestF = (mappingPackage != null ? mappingPackage : StereotypeNames.ToDisplayName(sssrcdest));
                    this.mappingText += ssrc + " " + sssrcdestF + " " + sdest + "\r\n";
                }
            }

            return this.mappingText;
        }

        internal string BuildLanguageText()
        {
            // This is a analysis to e.g. find  'Business Process' 'Source of Tagged Values' 'Object' connections

            this.languageText = "";

            var norvimexLanguageStereotypesAndTemplatePackageId = FilterApplier.StereotypeSet.NorvimexLanguageStereotypesAndTemplatePackage;
            // Stereotypes come from the fixed language-and-template package set, and each display
            // name becomes one line of the text.
            this.languageStereotypes = FilterApplier.GetStereotypes(norvimexLanguageStereotypesAndTemplatePackageId, false);

            this.languageStereotypeNames = new List<string>();
            foreach (string ss in this.languageStereotypes)
            {
                var s = StereotypeNames.ToDisplayName(ss);
                this.languageStereotypeNames.Add(s);
                this.languageText += s + "\r\n";
            }

            return this.languageText;
        }

        internal string BuildConnectorText()
        {
            // This is a analysis to e.g. find  'Business Process' 'Source of Tagged Values' 'Object' connections
            this.connectorText = "";

            // Selects each connector whose stereotype starts with LABN_ and whose two end objects
            // both sit in packages whose package element has a stereotype starting with LNCAT_,
            // returning five columns in a fixed order, sorted by connector, then end stereotypes,
            // then names.
            string sqlGetValidConnections =
				"select osrc.Name as 'Src_Name', osrc.Stereotype as 'Src_Stereotype', c.stereotype as 'Con_Stereotype', odest.Name as 'Dest_Name', odest.stereotype as 'Dest_Stereotype' from t_connector c, " +
				"t_object osrc, t_object odest, t_package psrc, t_package pdest " +
				"where osrc.object_id = c.start_object_id and " +
				"odest.object_id = c.end_object_id and " +
				"c.stereotype like 'LABN_%' and " +
				"osrc.package_id in (SELECT PDATA1 from t_object where Object_Type = 'Package' and Stereotype like 'LNCAT_%') and " +
				"osrc.Package_ID = psrc.Package_ID and " +
				"odest.package_id in (SELECT PDATA1 from t_object where Object_Type = 'Package' and Stereotype like 'LNCAT_%') and " +
				"odest.Package_ID = pdest.Package_ID " +
				"order by c.stereotype, osrc.stereotype, odest.stereotype, osrc.name, odest.name";

            foreach (List<string> lls in App.DiagramMaintenance.NoteQueryParser.RunQuery(sqlGetValidConnections, false).Rows)
            {
                // Rows with fewer than five fields are skipped; fields past the fifth fall through
                // the switch and are ignored.
                if (lls.Count >= 5)
                {
                    var line = "";
                    var i = 0;
                    // Column position decides the format: a row Order, S1, C1, Invoice, S2 becomes
                    // "Order of type 'S1' C1 Invoice of type 'S2'", with each stereotype shown by
                    // display name and C1 by connector name if one is found.
                    foreach (var ss in lls)
                    {
                        switch (i)
                        {
                            case 0:
                                line += ss;
                                break;
                            case 1:
                                var sf = StereotypeNames.ToDisplayName(ss);
                                line += " of type '" + sf + "'";
                                break;
                            case 2:
                                var mappingPackage = ConnectorTypeCollection.Instance.FindConnectorName(ss, true);
                                var sssrcdestF = (mappingPackage != null ? mappingPackage : StereotypeNames.ToDisplayName(ss));
                                line += " " + sssrcdestF + " ";
                                break;
                            case 3:
                                line += ss;
                                break;
                            case 4:
                                var sff = StereotypeNames.ToDisplayName(ss);
                                line += " of type '" + sff + "'";
                                break;
                        }

                        i++;
                    }

                    this.connectorText += line + "\r\n";
                }
            }

            return this.connectorText;
        }

        /// <summary>
        /// Builds and runs an SQL query listing each object of the given stereotype with one column
        /// per property PropertyCatalog returns for it, and hands back the result as CSV text with
        /// the column names as the first row, not the SQL itself.
        /// </summary>
        internal string GetPropertyQuery(string sElementStereotype, string sUserInputWithRecognizableHumanReadablePropertyNames)
        {
            string matchSqlEvenIfUserHadTo = null;
            // Cached per stereotype and user input, since the input picks the property columns.
            string cacheKey = sElementStereotype + "\n" + sUserInputWithRecognizableHumanReadablePropertyNames;
            if (!this.propertyQueryCache.TryGetValue(cacheKey, out matchSqlEvenIfUserHadTo))
            {
                var designPackageIdAsString = StereotypeNameFormatter.GetDesignPackageStereotype(sElementStereotype);
                var propertyListForElementStereotype = PropertyCatalog.GetPropertyNames(sElementStereotype, true, true, true, sUserInputWithRecognizableHumanReadablePropertyNames);

                var sqlOne =
        "SELECT Name \r\n";
                var sqlTwo = "";
                foreach (string sPropName in propertyListForElementStereotype)
                {
                    // Each property becomes a correlated subquery on t_objectproperties named by
                    // ToColumnAlias; objects without that tagged value show '?' instead of NULL.
                    var eat = ", " + this.ToColumnAlias(sPropName) + "= IsNull((select tv.value from t_objectproperties tv where tv.Object_ID = t_object.Object_ID and tv.property = '" + EscapeSqlLiteral(sPropName) + "'),'?')";
                    sqlTwo += eat + "\r\n";
                }
                // Lists only objects whose package is represented by a package element carrying
                // the design-package stereotype for this element stereotype, ordered by name.
                var sqlThree = "FROM t_object WHERE stereotype = '" +
                              EscapeSqlLiteral(sElementStereotype) +
                              "' AND Package_ID IN" +
                              "(SELECT PDATA1 from t_object where Object_Type = 'Package' and Stereotype = '" + EscapeSqlLiteral(designPackageIdAsString) + "') " +
                              "ORDER BY Name";

                var x = App.DiagramMaintenance.NoteQueryParser.RunQuery(sqlOne + sqlTwo + sqlThree, false);
                var sw = new System.IO.StringWriter();
                // A null query result leaves the writer empty, and that empty text is still cached
                // for this key.
                if ( x != null )
                {
                    App.DiagramMaintenance.RepositoryHolder.WriteCsvRow(x.Columns, sw, null);
                    foreach ( List<String> xx in x.Rows )
                    {
                        App.DiagramMaintenance.RepositoryHolder.WriteCsvRow(xx, sw, null);
                    }
                }

                sw.Close();

                matchSqlEvenIfUserHadTo = sw.ToString();

                this.propertyQueryCache.Add(cacheKey, matchSqlEvenIfUserHadTo);
            }

            return matchSqlEvenIfUserHadTo;
        }

        /// <summary>
        /// Doubles single quotes so values can sit inside SQL string literals, for example it's
        /// becomes it''s; null passes through unchanged.
        /// </summary>
        static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a property name into an SQL column alias: three fixed names are mapped first, then
        /// spaces and hyphens become underscores and the result goes through Truncate with a limit
        /// of 25, so "Due Date-X" becomes "Due_Date_X".
        /// </summary>
        string ToColumnAlias(string sPropName)
        {
            switch (sPropName)
            {
                case "1 TO-BE":
                    sPropName = "TO_BE";
                    break;
                case "2 TRANSITION":
                    sPropName = "TRANSITION";
                    break;
                case "3 AS-IS":
                    sPropName = "AS_IS";
                    break;
            }

            sPropName = sPropName.Replace(' ', '_');
            sPropName = sPropName.Replace('-', '_');
            sPropName = Hierarchy.StereotypeMatcher.Truncate(sPropName, 25);

            return sPropName;
        }
    }
}
