/*
 * Holds two yes/no options, stored as tagged values on a configuration element: whether to
 * generate implicit risk information for entities and whether to do so for exchangers. The
 * overridden names locate that element: a Class with the given stereotype inside the Risk
 * Management package, with an accompanying diagram. Reading and saving go through the
 * SimpleConfigurationElement base helpers.
 */
namespace ConnectorEnds
{
	using Norvimex.ModelingLanguage;

	internal class ImplicitRiskGenerationOptions : SimpleConfigurationElement
	{
		/// <summary>
		/// These tag names are the keys under which the flags are read and written; renaming them
		/// leaves previously saved values unread.
		/// </summary>
		internal const string EntitiesTagName = "Entities_ISR";
		internal bool GenerateEntityRiskInformation
		{
			get
			{
				return ConfigurationTaggedValueIsY(EntitiesTagName);
			}
			set
			{
				SaveBooleanConfigurationTaggedValueIs(EntitiesTagName, value);
			}
		}


		internal const string ExchangersTagName = "Exchangers_ISR";
		internal bool GenerateExchangerRiskInformation
		{
			get
			{
				return ConfigurationTaggedValueIsY(ExchangersTagName);
			}
			set
			{
				SaveBooleanConfigurationTaggedValueIs(ExchangersTagName, value);
			}
		}

		internal override string PackageName
		{
			get
			{
				return @"Risk Management";
			}
		}

		internal override string PackageStereotype
		{
			get
			{
				return @"LNCONT_RiskManagementConfiguration";
			}
		}

		internal override string ElementName
		{
			get
			{
				return @"Implicit Risk Information Generation Options";
			}
		}

		internal override string ElementType
		{
			get
			{
				return @"Class";
			}
		}

		internal override string ElementStereotype
		{
			get
			{
				return @"LNCF_ImplicitRiskInformationGenerationOptions";
			}
		}

		internal override string DiagramName
		{
			get
			{
				return "Implicit Risk Information Generation";
			}
		}

		internal override string DiagramType
		{
			get
			{
				return "Norvimex - Common::Free Text";
			}
		}
	}
}
