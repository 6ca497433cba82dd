namespace Norvimex.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Norvimex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ChildParentMappings
        {
            get
            {
                return ResourceManager.GetString("ChildParentMappings", resourceCulture);
            }
        }

        internal static string ConnectorTypeMappings
        {
            get
            {
                return ResourceManager.GetString("ConnectorTypeMappings", resourceCulture);
            }
        }

        internal static string ConnectorVerbs
        {
            get
            {
                return ResourceManager.GetString("ConnectorVerbs", resourceCulture);
            }
        }

        internal static string CoreConfigPackage
        {
            get
            {
                return ResourceManager.GetString("CoreConfigPackage", resourceCulture);
            }
        }

        internal static string DiagramStereotypePrefixMappings
        {
            get
            {
                return ResourceManager.GetString("DiagramStereotypePrefixMappings", resourceCulture);
            }
        }

        internal static string GenericText
        {
            get
            {
                return ResourceManager.GetString("e", resourceCulture);
            }
        }

        internal static string ElementAbstractionHierarchiesAsIDs
        {
            get
            {
                return ResourceManager.GetString("ElementAbstractionHierarchiesAsIDs", resourceCulture);
            }
        }

        internal static string ElementAbstractionHierarchiesAsNames
        {
            get
            {
                return ResourceManager.GetString("ElementAbstractionHierarchiesAsNames", resourceCulture);
            }
        }

        internal static string ElementDefDiagramTypeMappings
        {
            get
            {
                return ResourceManager.GetString("ElementDefDiagramTypeMappings", resourceCulture);
            }
        }

        internal static string ElementTypeMappings
        {
            get
            {
                return ResourceManager.GetString("ElementTypeMappings", resourceCulture);
            }
        }

        internal static string ElementVsPackageStereotypeMappings
        {
            get
            {
                return ResourceManager.GetString("ElementVsPackageStereotypeMappings", resourceCulture);
            }
        }

        internal static string UniqueConnectors
        {
            get
            {
                return ResourceManager.GetString("UniqueConnectors", resourceCulture);
            }
        }

        internal static string VPPrefixVsDiagramGuidMappings
        {
            get
            {
                return ResourceManager.GetString("VPPrefixVsDiagramGuidMappings", resourceCulture);
            }
        }
    }
}
