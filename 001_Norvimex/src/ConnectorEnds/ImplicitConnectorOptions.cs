/*
 * Describes where the implicit connector generation options are stored: a Class element with its
 * own stereotype, inside a named package and a diagram of a given type. The overrides supply those
 * names and types to SimpleConfigurationElement. Each boolean option is a tagged value on that
 * element. Its name is a constant here, it is read with ConfigurationTaggedValueIsY and written
 * with SaveBooleanConfigurationTaggedValueIs.
 */
namespace ConnectorEnds
{
    using Norvimex.ModelingLanguage;

    class ImplicitConnectorOptions : SimpleConfigurationElement
    {
        /// <summary>
        /// The package, element and diagram names and stereotypes below are the values the base
        /// class is given to identify the configuration location.
        /// </summary>
        internal override string PackageName
        {
            get { return "Implicit Connector Generation"; }
        }

        internal override string PackageStereotype
        {
            get { return "LNCONT_ImplicitConnectorGeneration"; }
        }

        internal override string ElementName
        {
            get { return "Implicit Connector Generation Options"; }
        }

        internal override string ElementType
        {
            get { return "Class"; }
        }

        internal override string ElementStereotype
        {
            get { return "LNCF_ImplicitConnectorGenerationOptions"; }
        }

        internal override string DiagramName
        {
            get { return "Implicit Connector Generation"; }
        }

        internal override string DiagramType
        {
            get { return "Norvimex - Common::Free Text"; }
        }

        /// <summary>
        /// Each constant is the tagged value name. If it is renamed, the property reads a different
        /// tag and values already saved under the old name are no longer read.
        /// </summary>
        internal const string ChildrenByParentsOption = "Aggr_Children_By_Parents";

        internal bool ChildrenByParents
        {
            // The getter returns whatever ConfigurationTaggedValueIsY reports for this tag, and
            // the setter saves the boolean under the same tag.
            get { return ConfigurationTaggedValueIsY(ChildrenByParentsOption); }
            set { SaveBooleanConfigurationTaggedValueIs(ChildrenByParentsOption, value); }
        }

        /// <summary>
        /// Same read/write pattern as ChildrenByParents, under its own tag name.
        /// </summary>
        internal const string EntitiesByExchangersOption = "Aggr_Entities_By_Exchangers";

        internal bool EntitiesByExchangers
        {
            get { return ConfigurationTaggedValueIsY(EntitiesByExchangersOption); }
            set { SaveBooleanConfigurationTaggedValueIs(EntitiesByExchangersOption, value); }
        }

        /// <summary>
        /// Stored and read in the same way as the other options, keyed by this constant.
        /// </summary>
        internal const string EntitiesByIndividualsOption = "Aggr_Entities_By_Individuals";

        internal bool EntitiesByIndividuals
        {
            get { return ConfigurationTaggedValueIsY(EntitiesByIndividualsOption); }
            set { SaveBooleanConfigurationTaggedValueIs(EntitiesByIndividualsOption, value); }
        }

        /// <summary>
        /// Uses the same read/write pattern, keyed by this constant.
        /// </summary>
        internal const string EntitiesByLogicalNodesOption = "Aggr_Entities_By_Logical_Nodes";

        internal bool EntitiesByLogicalNodes
        {
            get { return ConfigurationTaggedValueIsY(EntitiesByLogicalNodesOption); }
            set { SaveBooleanConfigurationTaggedValueIs(EntitiesByLogicalNodesOption, value); }
        }

        /// <summary>
        /// Uses the same read/write pattern, keyed by this constant.
        /// </summary>
        internal const string EntitiesByCommunicationNetworksOption = "Aggr_Entities_By_Communication_Networks";

        internal bool EntitiesByCommunicationNetworks
        {
            get { return ConfigurationTaggedValueIsY(EntitiesByCommunicationNetworksOption); }
            set { SaveBooleanConfigurationTaggedValueIs(EntitiesByCommunicationNetworksOption, value); }
        }

        /// <summary>
        /// Uses the same read/write pattern, keyed by this constant.
        /// </summary>
        internal const string EntitiesByParentsOption = "Aggr_Entities_By_Parents";

        internal bool EntitiesByParents
        {
            get { return ConfigurationTaggedValueIsY(EntitiesByParentsOption); }
            set { SaveBooleanConfigurationTaggedValueIs(EntitiesByParentsOption, value); }
        }
    }
}
