using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Norvimex.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode()]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Norvimex.Properties.Resources",
                    typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ChildParentMappings
        {
            get { return ResourceManager.GetString("ChildParentMappings", resourceCulture); }
        }

        internal static string ConnectorTypeMappings
        {
            get { return ResourceManager.GetString("ConnectorTypeMappings", resourceCulture); }
        }

        internal static string ConnectorVerbs
        {
            get { return ResourceManager.GetString("ConnectorVerbs", resourceCulture); }
        }

        internal static string CoreConfigPackage
        {
            get { return ResourceManager.GetString("CoreConfigPackage", resourceCulture); }
        }

        internal static string DiagramStereotypePrefixMappings
        {
            get { return ResourceManager.GetString("DiagramStereotypePrefixMappings", resourceCulture); }
        }

        internal static string e
        {
            get { return ResourceManager.GetString("e", resourceCulture); }
        }

        internal static string GenericText
        {
            get { return ResourceManager.GetString("e", resourceCulture); }
        }

        internal static string ElementAbstractionHierarchiesAsIDs
        {
            get { return ResourceManager.GetString("ElementAbstractionHierarchiesAsIDs", resourceCulture); }
        }

        internal static string ElementAbstractionHierarchiesAsNames
        {
            get { return ResourceManager.GetString("ElementAbstractionHierarchiesAsNames", resourceCulture); }
        }

        internal static string ElementDefDiagramTypeMappings
        {
            get { return ResourceManager.GetString("ElementDefDiagramTypeMappings", resourceCulture); }
        }

        internal static string ElementTypeMappings
        {
            get { return ResourceManager.GetString("ElementTypeMappings", resourceCulture); }
        }

        internal static string ElementVsPackageStereotypeMappings
        {
            get { return ResourceManager.GetString("ElementVsPackageStereotypeMappings", resourceCulture); }
        }

        internal static string RTF_Validation_Connector_Error_Template
        {
            get { return ResourceManager.GetString("RTF_Validation_Connector_Error_Template", resourceCulture); }
        }

        internal static string RTF_Validation_Error_Message_Heading
        {
            get { return ResourceManager.GetString("RTF_Validation_Error_Message_Heading", resourceCulture); }
        }

        internal static string StandardMetamodelConnections
        {
            get { return ResourceManager.GetString("StandardMetamodelConnections", resourceCulture); }
        }

        internal static string StandartdMetamodelPackage
        {
            get { return ResourceManager.GetString("StandartdMetamodelPackage", resourceCulture); }
        }

        internal static string UniqueConnectors
        {
            get { return ResourceManager.GetString("UniqueConnectors", resourceCulture); }
        }

        internal static string VPPrefixVsDiagramGuidMappings
        {
            get { return ResourceManager.GetString("VPPrefixVsDiagramGuidMappings", resourceCulture); }
        }
    }
}
