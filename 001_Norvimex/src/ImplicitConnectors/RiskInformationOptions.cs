/*
 * Points the SimpleConfigurationElement base at the risk management package, element and diagram.
 * It also exposes two switches stored as tagged values. Each switch reads true only when the base
 * reports its tag as Y, and each write is saved as a boolean through the base.
 */
namespace ImplicitConnectors
{
    internal class RiskInformationOptions : Norvimex.ModelingLanguage.SimpleConfigurationElement
    {
        /// <summary>
        /// Keys the two settings are stored under; renaming one leaves values saved under the old
        /// name unread.
        /// </summary>
        internal const string EntitiesIsrTag = "Entities_ISR";
        internal const string ExchangersIsrTag = "Exchangers_ISR";

        public RiskInformationOptions()
        {
        }

        internal override string PackageName
        {
            get { return "Risk Management"; }
        }

        internal override string PackageStereotype
        {
            get { return "LNCONT_RiskManagementConfiguration"; }
        }

        internal override string ElementName
        {
            get { return "Implicit Risk Information Generation Options"; }
        }

        internal override string ElementType
        {
            get { return "Class"; }
        }

        internal override string ElementStereotype
        {
            get { return "LNCF_ImplicitRiskInformationGenerationOptions"; }
        }

        internal override string DiagramName
        {
            get { return "Implicit Risk Information Generation"; }
        }

        internal override string DiagramType
        {
            get { return "Norvimex - Common::Free Text"; }
        }

        internal bool EntitiesIsr
        {
            get { return ConfigurationTaggedValueIsY(EntitiesIsrTag); }
            set { SaveBooleanConfigurationTaggedValueIs(EntitiesIsrTag, value); }
        }

        internal bool ExchangersIsr
        {
            get { return ConfigurationTaggedValueIsY(ExchangersIsrTag); }
            set { SaveBooleanConfigurationTaggedValueIs(ExchangersIsrTag, value); }
        }
    }
}
