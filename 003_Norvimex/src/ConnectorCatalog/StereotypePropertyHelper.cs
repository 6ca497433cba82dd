/*
 * Lists and edits the property (tagged value) names attached to a stereotype. Names come from up
 * to three places: the tags defined for the stereotype in the MDG profile, the tagged values of
 * the stereotype's element in the template package, and the properties actually stored on model
 * objects in t_objectproperties. Most edit methods load the template package through
 * TemplatePackageManager.Load before handing off to TagPropertyList or the rename caches.
 */
using CsvMapping;
using System;
using System.Collections.Generic;
using System.Linq;
using Norvimex.Startup;
using Norvimex.Logging;
using Norvimex.Reporting;
using DiagramConversion;

namespace ConnectorCatalog
{
  class StereotypePropertyHelper
  {
    internal static List<string> GetStereotypeProperties(string stereotype, StereotypeCatalog.StereotypeSource source)
    {
      List<string> result = new List<string>();

      List<string> buildpackValidationStereotypes = null;
      if (MdgProfileDocument.Instance != null)
      {
        buildpackValidationStereotypes = MdgProfileDocument.Instance.GetStereotypeTags(stereotype);
      }

      var templateElementValidationStereotypes = default(List<string>);
      // Only the template sources touch the template package, and they ask for it to be created if
      // it is missing; if it still cannot be obtained, the method returns the empty list at once,
      // so even the combined source then yields no profile tags.
      if (source == StereotypeCatalog.StereotypeSource.TemplatePackage || source == StereotypeCatalog.StereotypeSource.NorvimexLanguageStereotypesAndTemplatePackage)
      {
        TemplatePackageManager metamodelRecord = TemplatePackageManager.GetInstance(bCreateTemplatePackageIfItDoesNotExist: true);

        if (metamodelRecord == null)
        {
          return result;
        }

        if (metamodelRecord.ElementsByStereotype.TryGetValue(stereotype, out TemplateElement templateMetamodelElementRecord))
        {
          templateElementValidationStereotypes = templateMetamodelElementRecord.TaggedValueNames;
        }
      }

      // Profile tags are added before template tags, and a name present in both appears twice,
      // because the list is not de-duplicated.
      if (source == StereotypeCatalog.StereotypeSource.NorvimexLanguageStereotypesAndTemplatePackage || source == StereotypeCatalog.StereotypeSource.NorvimexLanguageStereotypes)
      {
        if (buildpackValidationStereotypes != null)
        {
          foreach (string stereotypeName in buildpackValidationStereotypes)
          {
            result.Add(stereotypeName);
          }
        }
      }

      if (source == StereotypeCatalog.StereotypeSource.NorvimexLanguageStereotypesAndTemplatePackage || source == StereotypeCatalog.StereotypeSource.TemplatePackage)
      {
        if (templateElementValidationStereotypes != null)
        {
          foreach (string stereotypeName in templateElementValidationStereotypes)
          {
            result.Add(stereotypeName);
          }
        }
      }

      return result;
    }

    internal static List<string> GetFilteredPropertyNames(string stereotype, bool bIncludeNorvimexLanguageProperties, bool bIncludeTemplateElementProperties, bool bIncludeOtherProperties, string sUserInputWithRecognizableHumanReadablePropertyNames = null)
    {
      if (string.IsNullOrEmpty(stereotype))
      {
        return null;
      }

      if (sUserInputWithRecognizableHumanReadablePropertyNames != null)
      {
        sUserInputWithRecognizableHumanReadablePropertyNames = sUserInputWithRecognizableHumanReadablePropertyNames.ToLower();
      }

      List<string> result = new List<string>();
      TemplateElement templateMetamodelElementRecord = null;
      // Here the template package is not created, so if it is missing, no name is classified as a
      // template property.
      TemplatePackageManager metamodelRecord = TemplatePackageManager.GetInstance(bCreateTemplatePackageIfItDoesNotExist: false);
      bool bTemplateProperties_Loaded = metamodelRecord != null && metamodelRecord.ElementsByStereotype.TryGetValue(stereotype, out templateMetamodelElementRecord);
      List<string> buildpackValidationStereotypes = null;
      if (MdgProfileDocument.Instance != null)
      {
        buildpackValidationStereotypes = MdgProfileDocument.Instance.GetStereotypeTags(stereotype);
      }
      // Get user-defined properties
      List<string> allUserDefinedProperties = DiagramConversion.SqlHelper.SelectColumnValues("SELECT DISTINCT Property FROM t_objectproperties tv, t_object WHERE tv.Object_ID = t_object.Object_ID AND t_object.stereotype = '" + stereotype.Replace("'", "''") + "' ORDER BY Property", "Property");
      // Stored object properties are preferred; only when none exist and the profile defines tags
      // are the profile tags listed instead, so a stereotype with no objects still shows its
      // defined properties.
      foreach (string property in (allUserDefinedProperties.Count > 0 || buildpackValidationStereotypes == null ? allUserDefinedProperties : buildpackValidationStereotypes))
      {
        bool bIsBuildpackValidationProperty = buildpackValidationStereotypes != null && buildpackValidationStereotypes.Contains(property);
        bool bIsTemplateElementValidationProperty = bTemplateProperties_Loaded && templateMetamodelElementRecord.HasTaggedValue(property);
        // A name in neither the profile nor the template element counts as other; a name in both
        // is included if either of its two flags is requested.
        bool bIsOtherValidationProperty = !bIsBuildpackValidationProperty && !bIsTemplateElementValidationProperty;
        if ((bIncludeNorvimexLanguageProperties && bIsBuildpackValidationProperty) || (bIncludeTemplateElementProperties && bIsTemplateElementValidationProperty) || (bIncludeOtherProperties && bIsOtherValidationProperty))
        {
          // A property is kept when its lowercase name occurs anywhere in the lowercase input:
          // with input "Cost and Owner", "Owner" is kept and "Status" is dropped, and a shorter
          // name such as "own" would also match.
          if (sUserInputWithRecognizableHumanReadablePropertyNames == null || sUserInputWithRecognizableHumanReadablePropertyNames.Contains(property.ToLower()))
          {
            result.Add(property);
          }
        }
      }
      return result;
    }



    internal static bool AddProperty(string sElementStereotype, string sNewPropertyName)
    {
      return DiagramConversion.TemplatePackageManager.Load(false).AddTaggedValueToElements(sElementStereotype, sNewPropertyName);
    }

    internal static bool RenameProperty(string sElementStereotype, string sExistingPropertyName, string sNewPropertyName)
    {
      // The template package is loaded first; the manager it returns is not used, and the rename
      // result is returned as is.
      DiagramConversion.TemplatePackageManager.Load(false);
      return DiagramConversion.TagPropertyList.RenameTagInScope(sExistingPropertyName, sNewPropertyName, sElementStereotype, null, false);
    }

    internal static bool RenameGlobalProperty(string sExistingPropertyName, string sNewPropertyName)
    {
      // Both caches are renamed unconditionally, and true is returned in every case.
      PropertyRenamer.PropertySourceCache.RenameProperty(sExistingPropertyName, sNewPropertyName);
      CalculatedTaggedValues.ControlledElementRegistry.RenameProperty(sExistingPropertyName, sNewPropertyName);
      return true;
    }

    internal static bool RemoveProperty(string sElementStereotype, string sExistingPropertyName)
    {
      DiagramConversion.TemplatePackageManager metamodelRecord = DiagramConversion.TemplatePackageManager.Load(false);
      bool result = DiagramConversion.TagPropertyList.DeleteTagInScope(sExistingPropertyName, sElementStereotype, null, false);
      // Empty template elements for the stereotype are pruned only after a successful delete, and
      // the null-conditional call skips pruning when no manager was loaded.
      if (result)
      {
        metamodelRecord?.RemoveEmptyTemplateElements(sElementStereotype);
      }
      return result;
    }

    internal static bool IsReservedPropertyName(string sPropertyName, bool bShowError = true)
    {
      // SQL keywords are checked before math function names, so a name in both lists reports only
      // the SQL message; with bShowError false, the check is silent.
      if (TextHelper.IsSqlKeyword(sPropertyName))
      {
        if (bShowError)
        {
          Logger.LogError(sPropertyName + ": This property name should not be used as this is a SQL SELECT reserved keyword." + Environment.NewLine + "It would jeopardize secure replacement of property names in user-defined SQL statements.", false);
        }
        return true;
      }
      if (TextHelper.IsMathFunction(sPropertyName))
      {
        if (bShowError)
        {
          Logger.LogError(sPropertyName + ": This property name should not be used as this is a mathematical expression reserved keyword." + Environment.NewLine + "It would jeopardize secure replacement of property names in user-defined mathematical expressions.", false);
        }
        return true;
      }
      return false;
    }
  }
}
