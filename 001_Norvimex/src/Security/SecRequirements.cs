/*
 * Maps each feature command to the repository permissions a user must hold for it, kept as one
 * lazily built list of rules. PermissionChecker.HasFeatureAccess asks GetRequiredPermissions for a
 * command and grants access only if the user's permission ids contain every returned value. It
 * consults this map only when repository security is enabled. The rules are fixed in the
 * constructor, and lookup is a linear scan in the order they were added.
 */
using System.Collections.Generic;
using NorvimexFeatures;
using Menus;

namespace Security
{
    /// <summary>
    /// Pairs one feature command with the permission ids it needs. The params constructor accepts
    /// any number of permissions. A rule given none gets an empty array, so HasFeatureAccess's loop
    /// finds nothing to check and allows the feature.
    /// </summary>
    internal class FeaturePermissionRule
    {
        internal NorvimexCommand FeatureId;
        internal MenuCommandId[] RequiredPermissions;
        internal FeaturePermissionRule(NorvimexCommand feature_ID, params MenuCommandId[] requiredEAUserPermissions)
        {
            FeatureId = feature_ID;
            RequiredPermissions = requiredEAUserPermissions;
        }
    }

    // Collection of required Features
    //                       Feature ID                       RequiredPermissions
    internal class FeaturePermissionMap : System.Collections.Generic.List<FeaturePermissionRule>
    {
        /// <summary>
        /// Holds the one shared map, created on the first read of Instance and never replaced
        /// afterwards.
        /// </summary>
        static FeaturePermissionMap instance;

        // Returns the dependent permissions for the given feature
        internal static MenuCommandId[] GetRequiredPermissions(NorvimexCommand featureID)
        {
            // Returns the first matching rule's array, so a later rule for the same command would
            // never be reached. A command without any rule yields null.
            foreach (FeaturePermissionRule feature in Instance)
            {
                if (feature.FeatureId == featureID)
                {
                    return feature.RequiredPermissions;
                }
            }
            return null;
        }

        // Returns an instance of this singelton class
        internal static FeaturePermissionMap Instance
        {
            get
            {
                // The constructor fills the list, so the first call builds every rule and later
                // calls reuse the same object.
                if (instance != null)
                {
                    return instance;
                }
                return instance = new FeaturePermissionMap();
            }
        }

        // Adding features as list entries
        internal FeaturePermissionMap()
        {
            // Example: ConnectElements lists UPDATE_DIAGRAMS and UPDATE_ELEMENTS, so a user
            // holding only UPDATE_ELEMENTS is refused, because every listed id must be present.
            // The order of ids within a rule does not affect the check.
            Add(new FeaturePermissionRule(NorvimexCommand.ConnectElements, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.UPDATE_ELEMENTS));
            Add(new FeaturePermissionRule(NorvimexCommand.RelocateElements, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.UPDATE_ELEMENTS));
            Add(new FeaturePermissionRule(NorvimexCommand.TransferElementPropertyValues, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.MANAGE_DIAGRAMS, MenuCommandId.MANAGE_REPLICAS));
            Add(new FeaturePermissionRule(NorvimexCommand.MergeElements, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.MANAGE_DIAGRAMS, MenuCommandId.MANAGE_REPLICAS));
            Add(new FeaturePermissionRule(NorvimexCommand.Calculate_Values, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.MANAGE_REPLICAS));
            // Report generation needs only GENERATE_DOCUMENTS, so a user with that single
            // permission can run it without any update rights.
            Add(new FeaturePermissionRule(NorvimexCommand.Gen_Tabular_Report, MenuCommandId.GENERATE_DOCUMENTS));
            Add(new FeaturePermissionRule(NorvimexCommand.ImportTabularReport, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.CONFIGURE_STEREOTYPES, MenuCommandId.IMPORT_XMI));
            Add(new FeaturePermissionRule(NorvimexCommand.NaturalLanguageQuery, MenuCommandId.GENERATE_DOCUMENTS));
            Add(new FeaturePermissionRule(NorvimexCommand.GenerateApplicationPortfolioDiagram, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.MANAGE_DIAGRAMS, MenuCommandId.MANAGE_REPLICAS));
            Add(new FeaturePermissionRule(NorvimexCommand.DeleteGeneratedApplicationPortfolioDiagrams, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.MANAGE_DIAGRAMS, MenuCommandId.MANAGE_REPLICAS));
            Add(new FeaturePermissionRule(NorvimexCommand.ChartGeneration, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.MANAGE_DIAGRAMS, MenuCommandId.MANAGE_REPLICAS));
            Add(new FeaturePermissionRule(NorvimexCommand.ImplicitData, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.MANAGE_REPLICAS));
            Add(new FeaturePermissionRule(NorvimexCommand.ShowHideGeneratedConnectors, MenuCommandId.UPDATE_DIAGRAMS));
            Add(new FeaturePermissionRule(NorvimexCommand.ValidateElements, MenuCommandId.GENERATE_DOCUMENTS));
            Add(new FeaturePermissionRule(NorvimexCommand.InstantMetadataManager, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.CONFIGURE_PROJECT_PREREQUISITES, MenuCommandId.CONFIGURE_STEREOTYPES));
            // The longest rule here has seven permissions, and the user must hold all seven.
            // Missing any one of them, such as BASELINES_RESTORE_MODEL, denies the whole feature.
            Add(new FeaturePermissionRule(NorvimexCommand.InstantMetamodelManager, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.UPDATE_DIAGRAMS, MenuCommandId.MANAGE_DIAGRAMS, MenuCommandId.CONFIGURE_PROJECT_PREREQUISITES, MenuCommandId.BASELINES_MANAGE, MenuCommandId.BASELINES_RESTORE_MODEL, MenuCommandId.CONFIGURE_STEREOTYPES));
            Add(new FeaturePermissionRule(NorvimexCommand.Configure_Metamodel_ActivateStandard, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.CONFIGURE_STEREOTYPES, MenuCommandId.CONFIGURE_PROJECT_PREREQUISITES));
            Add(new FeaturePermissionRule(NorvimexCommand.Configure_Metamodel_ActivateLastCustomizations, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.CONFIGURE_STEREOTYPES, MenuCommandId.CONFIGURE_PROJECT_PREREQUISITES));
            Add(new FeaturePermissionRule(NorvimexCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.CONFIGURE_STEREOTYPES, MenuCommandId.CONFIGURE_PROJECT_PREREQUISITES));
            Add(new FeaturePermissionRule(NorvimexCommand.ChangeModelingItemType, MenuCommandId.UPDATE_ELEMENTS, MenuCommandId.CONFIGURE_STEREOTYPES, MenuCommandId.CONFIGURE_PROJECT_PREREQUISITES));
        }
    }
}
