/*
 * Maps diagram stereotypes to diagram types using the stereotype list built at startup, and
 * GetDiagramType looks a stereotype up as a key. Unlike the other maps, a failed load is only
 * logged, which leaves an empty map instead of throwing.
 */
using System;
using CsvMapping;
using Norvimex.Logging;

namespace ConnectorCatalog
{
  class DiagramTypeMappings : CsvKeyValueMap
  {
    static DiagramTypeMappings instance;
    internal static DiagramTypeMappings Instance
    {
      get
      {
        if (instance == null)
        {
          return new DiagramTypeMappings();
        }
        else
        {
          return instance;
        }
      }
    }

    internal DiagramTypeMappings()
    {
      if (!LoadFromCsvString(Norvimex.Startup.StereotypeCatalog.BuildStereotypeList(), false, false))
      {
        Logger.LogError("Cannot load Diagram Stereotype to Type Mappings", false);
      }
    }

    internal static string GetDiagramType(string stereotype)
    {
      return Instance.GetValueByKey(stereotype);
    }
  }
}
