using System;
using CsvMapping;
using Norvimex.Logging;
using Norvimex.Startup;

namespace ConnectorCatalog
{
  class ConnectorStereotypeMappings : CsvKeyValueMap
  {
    static ConnectorStereotypeMappings instance;
    /// <summary>
    /// Could also be called "non-static constructor"
    /// </summary>
    internal ConnectorStereotypeMappings()
    {
      // Mapping text is comma separated, one key and value per line, loaded from the MDG profile
      // or from the built-in resource.
      if (!LoadFromCsvString(GetMappingsText(), false, false))
      {
        Logger.LogError("Cannot load Connector Stereotype to Type Mappings", false);
        throw new Exception();
      }
    }

    internal static ConnectorStereotypeMappings Instance
    {
      get
      {
        // The new object is not stored in the static field, so every access while it is null
        // builds and loads a fresh map.
        if (instance == null)
        {
          return new ConnectorStereotypeMappings();
        }
        else
        {
          return instance;
        }
      }
    }

    internal static string GetConnectorType(string stereotype)
    {
      string sType = Instance.GetValueByKey(stereotype);
      // The lookup may return "Realization", which is rewritten to the "Realisation" spelling
      // before it is returned.
      if (sType == "Realization")
      {
        sType = "Realisation";
      }
      return sType;
    }

    /// <summary>
    /// Uses the loaded MDG profile when available, otherwise the built-in mappings.
    /// </summary>
    /// <returns></returns>
    internal static string GetMappingsText()
    {
      if (MdgProfileDocument.Instance != null)
      {
        return MdgProfileDocument.Instance.GetStereotypeBaseClasses(null, "LABN_");
      }
      return Norvimex.Properties.Resources.ConnectorTypeMappings;
    }

    internal static string GetMappingsCsv()
    {
      // A header row is prepended so the text reads as a two-column CSV.
      return "Stereotype,Type" + Environment.NewLine + GetMappingsText();
    }
  }
}
