/*
 * Maps diagram stereotypes to short name prefixes loaded from a built-in CSV resource, and uses
 * them to compute the name a diagram should be shown with. GetDiagramDisplayName combines the
 * forward lookup (stereotype to prefix) with the reverse lookup in HasNamePrefix to decide whether
 * an existing prefix is replaced or a new one is prepended. Registering with the singleton
 * registry lets Cleanup clear the static field later.
 */
using Norvimex.Environment;
using DiagramConversion;
using System;

namespace ConnectorCatalog
{
  class DiagramNamePrefixMappings : CsvMapping.CsvKeyValueMap, ISingletonCleanup
  {
    static DiagramNamePrefixMappings instance;

    /// <summary>
    /// Non-static constructor
    /// </summary>
    internal DiagramNamePrefixMappings()
    {
      // Registration happens before loading, so the object is registered even when the load fails
      // and the constructor throws.
      Norvimex.Settings.SingletonRegistry.RegisterSingleton(GetType().Name, this);

      if (!LoadFromCsvString(Norvimex.Properties.Resources.DiagramStereotypePrefixMappings, false, false))
      {
        Norvimex.Logging.Logger.LogError("Cannot load diagram stereotype to name prefix Mappings", false);
        throw new Exception();
      }
    }
    public void Cleanup()
    {
      instance = null;
    }

    internal static DiagramNamePrefixMappings Instance
    {
      get
      {
        if (instance == null)
        {
          return new DiagramNamePrefixMappings();
        }
        else
        {
          return instance;
        }
      }
    }

    internal string GetDiagramPrefix(EA.Diagram diagram)
    {
      string stereotype = DiagramConversion.DiagramHelper.GetDiagramLocalName(diagram);
      if (string.IsNullOrEmpty(stereotype))
      {
        return null;
      }
      return GetValueByKey(stereotype);
    }
    internal bool HasNamePrefix(string sDiagramNamePrefix)
    {
      return !string.IsNullOrEmpty(GetKeyByValue(sDiagramNamePrefix));
    }

    internal string GetDiagramDisplayName(EA.Diagram diagram)
    {
      string calcPrefix = GetDiagramPrefix(diagram);
      if (string.IsNullOrEmpty(calcPrefix))
      {
        return diagram.Name;
      }

      // Example with a three-character prefix "ABC": a name "XYZ Plan" whose known prefix "XYZ"
      // differs becomes "ABC Plan" by dropping the first three characters, while a name with no
      // known prefix, such as "Plan", becomes "ABC Plan" with a space inserted.
      string existingPrefix = DiagramConversion.DiagramHelper.GetDiagramTypePrefix(diagram);
      if (HasNamePrefix(existingPrefix))
      {
        if (existingPrefix == calcPrefix)
        {
          return diagram.Name;
        }
        if (diagram.Name.Length < 3)
        {
          return diagram.Name;
        }
        if (diagram.Name.Length == 3)
        {
          return calcPrefix;
        }

        string nameWithoutPrefix = diagram.Name.Substring(3);
        return calcPrefix + nameWithoutPrefix;
      }

      return calcPrefix + " " + diagram.Name;
    }
  }
}
