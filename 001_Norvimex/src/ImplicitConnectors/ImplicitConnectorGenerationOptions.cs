/*
 * Points the SimpleConfigurationElement base at the package, element and diagram that hold the
 * implicit connector generation settings. It also exposes six on/off switches, each stored as a
 * tagged value on that element. A getter is true only when the base reports the tag's value as Y.
 * A setter saves the boolean through the base, so no state is kept in this class.
 */
namespace ImplicitConnectors
{
    internal class ImplicitConnectorGenerationOptions : Norvimex.ModelingLanguage.SimpleConfigurationElement
    {
        /// <summary>
        /// These names are the keys the values are stored under. Renaming one leaves any value
        /// saved under the old name unread.
        /// </summary>
        internal const string AggrChildrenByParentsTag = "Aggr_Children_By_Parents";
        internal const string AggrEntitiesByExchangersTag = "Aggr_Entities_By_Exchangers";
        internal const string AggrEntitiesByIndividualsTag = "Aggr_Entities_By_Individuals";
        internal const string AggrEntitiesByLogicalNodesTag = "Aggr_Entities_By_Logical_Nodes";
        internal const string AggrEntitiesByCommunicationNetworksTag = "Aggr_Entities_By_Communication_Networks";
        internal const string AggrEntitiesByParentsTag = "Aggr_Entities_By_Parents";

        public ImplicitConnectorGenerationOptions()
        {
        }

        /// <summary>
        /// The overrides below tell the base where the settings live: package name and stereotype,
        /// element name, type and stereotype, and the diagram's name and type. Each returns a fixed
        /// string.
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
            // A profile-qualified diagram type name, given as the full string.
            get { return "Norvimex - Common::Free Text"; }
        }

        /// <summary>
        /// Each option pairs one tag constant with the base's read helper (true only on Y) and its
        /// boolean save helper, so adding an option means adding a constant and a property of the
        /// same shape.
        /// </summary>
        internal bool AggregateChildrenByParents
        {
            get { return ConfigurationTaggedValueIsY(AggrChildrenByParentsTag); }
            set { SaveBooleanConfigurationTaggedValueIs(AggrChildrenByParentsTag, value); }
        }

        internal bool AggregateEntitiesByExchangers
        {
            get { return ConfigurationTaggedValueIsY(AggrEntitiesByExchangersTag); }
            set { SaveBooleanConfigurationTaggedValueIs(AggrEntitiesByExchangersTag, value); }
        }

        internal bool AggregateEntitiesByIndividuals
        {
            get { return ConfigurationTaggedValueIsY(AggrEntitiesByIndividualsTag); }
            set { SaveBooleanConfigurationTaggedValueIs(AggrEntitiesByIndividualsTag, value); }
        }

        internal bool AggregateEntitiesByLogicalNodes
        {
            get { return ConfigurationTaggedValueIsY(AggrEntitiesByLogicalNodesTag); }
            set { SaveBooleanConfigurationTaggedValueIs(AggrEntitiesByLogicalNodesTag, value); }
        }

        internal bool AggregateEntitiesByCommunicationNetworks
        {
            get { return ConfigurationTaggedValueIsY(AggrEntitiesByCommunicationNetworksTag); }
            set { SaveBooleanConfigurationTaggedValueIs(AggrEntitiesByCommunicationNetworksTag, value); }
        }

        internal bool AggregateEntitiesByParents
        {
            get { return ConfigurationTaggedValueIsY(AggrEntitiesByParentsTag); }
            set { SaveBooleanConfigurationTaggedValueIs(AggrEntitiesByParentsTag, value); }
        }
    }
}
