/*
 * Marks and finds content that the tool generates itself. Generated elements and diagrams carry a
 * value beginning with "GENERATED" in their Version field, and the constants combine that marker
 * with SQL over the repository tables t_object, t_diagram and t_diagramobjects. Connector aliases
 * starting with "°" or "@" are matched through the StyleEx column by the two query builders.
 */
using Norvimex.Logging;
using EA;
using Norvimex;
using Norvimex.ModelingLanguage;
using DiagramConversion;
using System;
using System.Linq;
using System.Windows.Forms;

namespace ConnectorCatalog
{
  class GeneratedContent
  {
    internal const string GeneratedVersion = "GENERATED";
    internal const string DegreeAliasMarker = "°";
    internal const string LabelAliasMarker = "@";
    internal const string GeneratedVersionValue = "GENERATED";
    internal const string GeneratedTscVersion = "GENERATED_TSC";
    internal const string GeneratedMetamodelNoteVersion = "GENERATED_METAMODEL_NOTE";
    internal const string GeneratedValidationErrorVersion = "GENERATED_VALIDATION_ERROR";

    /// <summary>
    /// The LIKE forms match every variant above, since each one starts with "GENERATED", while the
    /// exact forms below match only the plain value; the unused forms drop objects placed on any
    /// diagram.
    /// </summary>
    internal const string SelectGeneratedObjectsSql = "select * from t_object where version like '" + GeneratedVersion + "%'";
    internal const string SelectUnusedGeneratedObjectsSql = "select * from t_object where version like '" + GeneratedVersion + "%' and object_id not in (select distinct object_id from t_diagramobjects)";
    internal const string SelectGeneratedDiagramIdsSql = "select Diagram_ID AS RRRESULTTT from t_diagram where version like '" + GeneratedVersion + "%'";

    internal const string SelectExactGeneratedObjectsSql = "select * from t_object where version = '" + GeneratedVersionValue + "'";
    internal const string SelectUnusedExactGeneratedObjectsSql = "select * from t_object where version = '" + GeneratedVersionValue + "' and object_id not in (select distinct object_id from t_diagramobjects)";
    internal const string SelectExactGeneratedDiagramIdsSql = "select Diagram_ID AS RRRESULTTT from t_diagram where version = '" + GeneratedVersionValue + "'";

    internal const string SelectTscObjectsSql = "select * from t_object where version = '" + GeneratedTscVersion + "'";
    internal const string SelectUnusedTscObjectsSql = "select * from t_object where version = '" + GeneratedTscVersion + "' and object_id not in (select distinct object_id from t_diagramobjects)";
    internal const string SelectTscDiagramIdsSql = "select Diagram_ID AS RRRESULTTT from t_diagram where version = '" + GeneratedTscVersion + "'";

    internal static bool IsGenerated(EA.Element element)
    {
      // This is a prefix match, so elements tagged GENERATED_TSC or the other variants also count
      // as generated.
      return element.Version.StartsWith(GeneratedVersion);
    }

    /// <summary>
    /// Function named after EA term "connector alias"
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    internal static bool HasDegreeAlias(EA.Connector c)
    {
      return c.Alias.StartsWith(DegreeAliasMarker);
    }
    internal static bool HasLabelAlias(EA.Connector c)
    {
      return c.Alias.StartsWith(LabelAliasMarker);
    }


    internal static string BuildConnectorStereotypeQuery(string sConnectorStereotype)
    {
      DiagramConversion.SqlDialect queryComposer = new DiagramConversion.SqlDialect(DiagramConversion.RepositoryManager.Instance.Repository);
      string sWildcard = queryComposer.WildcardCharacter;
      // The pattern matches a StyleEx that contains "alias=°" anywhere, using the wildcard
      // character of the current repository's SQL dialect; doubling single quotes keeps the
      // stereotype inside the string literal.
      string sStyleExPattern = sWildcard + "alias=" + DegreeAliasMarker + sWildcard;
      return "select * from t_object where t_object.Object_ID in (select Start_Object_ID from t_connector where t_connector.Stereotype='" + (sConnectorStereotype ?? string.Empty).Replace("'", "''") + "' and t_connector.StyleEx like '" + sStyleExPattern + "')";
    }

    internal enum ConnectorSelectionType
    {
      Undefined, // = 0
      All,
      Unlabeled,
      Labeled
    }
    internal static string BuildConnectorLabelQuery(ConnectorSelectionType selectionType, string sConnectorLabel = "")
    {
      DiagramConversion.SqlDialect queryComposer = new DiagramConversion.SqlDialect(DiagramConversion.RepositoryManager.Instance.Repository);
      string sWildcard = queryComposer.WildcardCharacter;

      string sStyleExPattern = sWildcard + "alias=" + LabelAliasMarker;
      // Patterns, with w as the dialect wildcard: Unlabeled gives "walias=@;%", matching an alias
      // that is just "@"; All gives "walias=@w;%", matching any label; Labeled with "X" gives
      // "walias=@X;%", matching only that label. Each case extends the pattern and then jumps to
      // the Unlabeled return.
      switch (selectionType)
      {
        case ConnectorSelectionType.Labeled:
          sStyleExPattern += (sConnectorLabel ?? string.Empty).Replace("'", "''");
          goto case ConnectorSelectionType.Unlabeled;
        case ConnectorSelectionType.All:
          sStyleExPattern += sWildcard;
          goto case ConnectorSelectionType.Unlabeled;
        case ConnectorSelectionType.Unlabeled:
          return "select Connector_ID from t_connector where t_connector.StyleEx like '" + sStyleExPattern + ";%'";
      }
      // Reached for Undefined or any other value, so callers get null rather than a query.
      return null;
    }
  }
}
