/*
 * Converts between the "LABN_" and "LNCAT_" stereotype name forms, preferring an explicit entry in
 * the element-to-package stereotype map and falling back to rewriting the prefix.
 */
using System;
using Norvimex;
using Norvimex.ModelingLanguage;
using Norvimex.Reporting;

namespace ConnectorCatalog
{
  class StereotypeNameConverter
  {
    internal static string GetModelingItemTypeName(ModelingItemType modelingItemType)
    {
      if (modelingItemType == null)
      {
        return null;
      }

      string type;
      if (string.IsNullOrEmpty(modelingItemType.ItemStereotype))
      {
        if (string.IsNullOrEmpty(modelingItemType.ItemType))
        {
          return null;
        }
        // Without a stereotype, the item type itself is prefixed, so an item type "Note" yields
        // "LNCAT_Note".
        type = "LNCAT_" + modelingItemType.ItemType;
      }
      else
      {
        // First attempt
        type = ElementPackageStereotypeMappings.GetPackageStereotype(modelingItemType.ItemStereotype);
        if (string.IsNullOrEmpty(type))
        {
          // Default value
          string baseType = StereotypeName.StripLeadingSegment(modelingItemType.ItemStereotype);
          type = "LNCAT_" + baseType;
        }
      }
      return type;
    }

    internal static string ToElementTypeName(string sElementStereotype)
    {
      if (string.IsNullOrEmpty(sElementStereotype))
      {
        return sElementStereotype;
      }

      string loadedSynStereotype = ElementPackageStereotypeMappings.GetPackageStereotype(sElementStereotype);
      if (string.IsNullOrEmpty(loadedSynStereotype))
      {
        // Replace rewrites every occurrence of "LABN_", not only a leading one.
        loadedSynStereotype = sElementStereotype.Replace("LABN_", "LNCAT_");
      }
      return loadedSynStereotype;
    }

    internal static string ToPackageStereotype(string sPackageStereotype)
    {
      // Names that do not start with "LNCAT_" come back unchanged; for the rest, every occurrence
      // is replaced.
      if (string.IsNullOrEmpty(sPackageStereotype) || !sPackageStereotype.StartsWith("LNCAT_"))
      {
        return sPackageStereotype;
      }
      return sPackageStereotype.Replace("LNCAT_", "LABN_");
    }

    internal static bool IsReservedStereotype(string stereotype)
    {
      return TextHelper.ContainsIgnoreCase(stereotype, NorvimexConstants.ReportAndRuleStereotypes);
    }
  }
}
