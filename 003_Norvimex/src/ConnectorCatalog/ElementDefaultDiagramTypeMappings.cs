/*
 * Three CSV key-value maps that translate element stereotypes into a default diagram type, an
 * element type and a package stereotype. Each one logs and throws when its CSV cannot be loaded,
 * and each exposes lookups through Instance. The element-type map reads from the loaded MDG
 * profile, restricted to the "LABN_" prefix, and falls back to the built-in resource only when no
 * profile document exists.
 */
using CsvMapping;
using Norvimex.Startup;
using System;

namespace ConnectorCatalog
{
  class ElementDefaultDiagramTypeMappings : CsvMapping.CsvKeyValueMap
  {
    static ElementDefaultDiagramTypeMappings instance;
    /// <summary>
    /// Returns the stored instance if the static field is set; otherwise it constructs a new map,
    /// which reads and parses the CSV again.
    /// </summary>
    internal static ElementDefaultDiagramTypeMappings Instance
    {
      get
      {
        if (instance == null)
        {
          return new ElementDefaultDiagramTypeMappings();
        }
        else
        {
          return instance;
        }
      }
    }

    /// <summary>
    /// Non-static constructor
    /// </summary>
    internal ElementDefaultDiagramTypeMappings()
    {
      if (!LoadFromCsvString(Norvimex.Properties.Resources.ElementDefDiagramTypeMappings, false, false))
      {
        Norvimex.Logging.Logger.LogError("Cannot load Element Stereotype to Default Diagram Type Mappings", false);
        throw new Exception();
      }
    }
  }

  class ElementTypeMappings2 : CsvMapping.CsvKeyValueMap
  {
    static ElementTypeMappings2 instance;
    internal static ElementTypeMappings2 Instance
    {
      get
      {
        if (instance == null)
        {
          return new ElementTypeMappings2();
        }
        else
        {
          return instance;
        }
      }
    }

    /// <summary>
    /// Non-static constructor
    /// </summary>
    internal ElementTypeMappings2()
    {
      if (!LoadFromCsvString(GetMappingsText(), false, false))
      {
        Norvimex.Logging.Logger.LogError("Cannot load Element Stereotype to Type Mappings", false);
        throw new Exception();
      }
    }

    internal static string GetElementType(string stereotype)
    {
      return Instance.GetValueByKey(stereotype);
    }

    /// <summary>
    /// Uses the loaded MDG profile when available, otherwise the built-in mappings.
    /// </summary>
    /// <returns></returns>
    internal static string GetMappingsText()
    {
      // The profile takes precedence whenever its document instance exists, even if it yields no
      // rows; the resource is used only when there is no profile.
      if (Norvimex.Startup.MdgProfileDocument.Instance != null)
      {
        return MdgProfileDocument.Instance.GetStereotypeElementTypes(null, "LABN_");
      }
      return Norvimex.Properties.Resources.ElementTypeMappings;
    }

    internal static string GetMappingsCsv()
    {
      // Prepends a "Stereotype,Type" header row so the text can be read as a CSV with column
      // names; the map itself is loaded without that header.
      return "Stereotype,Type" + Environment.NewLine + GetMappingsText();
    }
  }

  class ElementPackageStereotypeMappings : CsvMapping.CsvKeyValueMap
  {
    static ElementPackageStereotypeMappings instance;
    internal static ElementPackageStereotypeMappings Instance
    {
      get
      {
        if (instance == null)
        {
          return new ElementPackageStereotypeMappings();
        }
        else
        {
          return instance;
        }
      }
    }

    /// <summary>
    /// Non-static constructor
    /// </summary>
    internal ElementPackageStereotypeMappings()
    {
      if (!LoadFromCsvString(Norvimex.Properties.Resources.ElementVsPackageStereotypeMappings, false, false))
      {
        Norvimex.Logging.Logger.LogError("Cannot load Element Stereotype to Package Stereotype Mappings", false);
        throw new Exception();
      }
    }

    internal static string GetPackageStereotype(string stereotype)
    {
      return Instance.GetValueByKey(stereotype);
    }
  }
}
