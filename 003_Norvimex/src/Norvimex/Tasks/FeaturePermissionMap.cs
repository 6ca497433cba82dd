/*
 * Holds the table of which repository tasks a user needs before each menu command may run. The
 * table is built once, in the constructor, the first time Instance is read. Lookups scan it in
 * order and return the first entry for the command. PermissionService.HasFeaturePermissions
 * requires the user to hold every task in the returned array, so the order of tasks inside an
 * entry does not matter.
 */
namespace Norvimex.Tasks
{
	using Norvimex.Menu;
	using System.Collections.Generic;

    /// <summary>
    /// One table row: a menu command and the repository tasks that are all required for it.
    /// </summary>
    internal class FeaturePermissionRequirement
    {
        internal MenuCommand FeatureId;
        internal RepositoryTask[] RequiredPermissions;

        /// <summary>
        /// params lets a caller list tasks inline; the map's constructor passes explicit arrays,
        /// which params accepts as they are.
        /// </summary>
        internal FeaturePermissionRequirement(MenuCommand feature_ID, params RepositoryTask[] requiredEAUserPermissions)
        {
            FeatureId = feature_ID;
            RequiredPermissions = requiredEAUserPermissions;
        }
    }

    internal class FeaturePermissionMap : List<FeaturePermissionRequirement>
    {
        private static FeaturePermissionMap instance;

        /// <summary>
        /// Linear scan, so a later duplicate entry for the same command is never reached, and a
        /// command with no entry returns null. Every command checked through HasFeaturePermissions
        /// while security is enabled needs an entry, since that method loops over the result
        /// directly.
        /// </summary>
        internal static RepositoryTask[] GetRequiredPermissions(MenuCommand featureID)
        {
            foreach (FeaturePermissionRequirement requirement in Instance)
            {
                if (requirement.FeatureId == featureID)
                {
                    return requirement.RequiredPermissions;
                }
            }
            return null;
        }

        /// <summary>
        /// Created on first access and reused afterwards; the constructor fills the table, so
        /// reading Instance is what populates it.
        /// </summary>
        internal static FeaturePermissionMap Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                return (instance = new FeaturePermissionMap());
            }
        }

        /// <summary>
        /// Twenty entries, one per command. Commands that only read the model, such as report
        /// generation, natural language queries and validation, need only GENERATE_DOCUMENTS.
        /// </summary>
        internal FeaturePermissionMap()
        {
            base.Add(new FeaturePermissionRequirement(MenuCommand.ConnectElements, new RepositoryTask[] { RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.UPDATE_ELEMENTS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.RelocateElements, new RepositoryTask[] { RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.UPDATE_ELEMENTS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.TransferElementPropertyValues, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.MANAGE_DIAGRAMS, RepositoryTask.MANAGE_REPLICAS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.MergeElements, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.MANAGE_DIAGRAMS, RepositoryTask.MANAGE_REPLICAS }));
            // Value calculation and implicit data change elements and replicas but not diagrams.
            base.Add(new FeaturePermissionRequirement(MenuCommand.Calculate_Values, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.MANAGE_REPLICAS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.Gen_Tabular_Report, new RepositoryTask[] { RepositoryTask.GENERATE_DOCUMENTS }));
            // Importing a tabular report needs IMPORT_XMI and CONFIGURE_STEREOTYPES in addition to
            // UPDATE_ELEMENTS.
            base.Add(new FeaturePermissionRequirement(MenuCommand.ImportTabularReport, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.CONFIGURE_STEREOTYPES, RepositoryTask.IMPORT_XMI }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.NaturalLanguageQuery, new RepositoryTask[] { RepositoryTask.GENERATE_DOCUMENTS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.GenerateApplicationPortfolioDiagram, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.MANAGE_DIAGRAMS, RepositoryTask.MANAGE_REPLICAS }));
            // Deleting generated portfolio diagrams needs the same four tasks as generating them.
            base.Add(new FeaturePermissionRequirement(MenuCommand.DeleteGeneratedApplicationPortfolioDiagrams, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.MANAGE_DIAGRAMS, RepositoryTask.MANAGE_REPLICAS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.ChartGeneration, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.MANAGE_DIAGRAMS, RepositoryTask.MANAGE_REPLICAS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.ImplicitData, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.MANAGE_REPLICAS }));
            // The only entry that needs just UPDATE_DIAGRAMS.
            base.Add(new FeaturePermissionRequirement(MenuCommand.ShowHideGeneratedConnectors, new RepositoryTask[] { RepositoryTask.UPDATE_DIAGRAMS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.ValidateElements, new RepositoryTask[] { RepositoryTask.GENERATE_DOCUMENTS }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.InstantMetadataManager, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.CONFIGURE_PROJECT_PREREQUISITES, RepositoryTask.CONFIGURE_STEREOTYPES }));
            // The widest requirement, seven tasks, including both baseline tasks.
            base.Add(new FeaturePermissionRequirement(MenuCommand.InstantMetamodelManager, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.UPDATE_DIAGRAMS, RepositoryTask.MANAGE_DIAGRAMS, RepositoryTask.CONFIGURE_PROJECT_PREREQUISITES, RepositoryTask.BASELINES_MANAGE, RepositoryTask.BASELINES_RESTORE_MODEL, RepositoryTask.CONFIGURE_STEREOTYPES }));
            // The three Configure_Metamodel commands and ChangeModelingItemType share one set of
            // element, stereotype and project prerequisite tasks.
            base.Add(new FeaturePermissionRequirement(MenuCommand.Configure_Metamodel_ActivateStandard, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.CONFIGURE_STEREOTYPES, RepositoryTask.CONFIGURE_PROJECT_PREREQUISITES }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.Configure_Metamodel_ActivateLastCustomizations, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.CONFIGURE_STEREOTYPES, RepositoryTask.CONFIGURE_PROJECT_PREREQUISITES }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.Configure_Metamodel_SetCustomMetamodelElementsPackage, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.CONFIGURE_STEREOTYPES, RepositoryTask.CONFIGURE_PROJECT_PREREQUISITES }));
            base.Add(new FeaturePermissionRequirement(MenuCommand.ChangeModelingItemType, new RepositoryTask[] { RepositoryTask.UPDATE_ELEMENTS, RepositoryTask.CONFIGURE_STEREOTYPES, RepositoryTask.CONFIGURE_PROJECT_PREREQUISITES }));
        }
    }
}
