/*
 * Wraps an EditionLevel value and converts it to and from edition names held in resources.
 * HasRequiredEdition in LicenseManagerBase compares levels with <, so changing the numbers
 * assigned here changes which certificates meet a product's edition. Parsing and naming use the
 * same resource strings, so a level's name parses back to that level, as long as no two resources
 * have the same text.
 */
namespace NorvimexFeatures
{
    using System;

	internal class ProductEdition
	{
        internal enum EditionLevel
        {
            edLite = -1,
            edStandalone = 0,
            edProfessional = 1,
            edTeam = 5,
            edCorporate = 6,
            edAdministrator = 10,
            edUltimate = 20,
            edServer = 30
        }

        /// <summary>
        /// Starts as edLite; both constructors overwrite it.
        /// </summary>
        internal ProductEdition.EditionLevel Level = ProductEdition.EditionLevel.edLite;

		internal ProductEdition(ProductEdition.EditionLevel id)
		{
			Level = id;
		}

		// constructor
		internal ProductEdition(string name)
		{
			// ParseEdition throws for an unknown name, so the object is never created with one.
			Level = ParseEdition(name);
		}

		internal string DisplayName
		{
			get
			{
				return GetEditionName(Level);
			}
		}

		internal static string GetEditionName(ProductEdition.EditionLevel id)
		{
			// Values outside the enum return null, and DisplayName then returns null too.
			switch (id)
			{
                case ProductEdition.EditionLevel.edLite:
					return Strings.Resources2.LiteEditionName;
                case ProductEdition.EditionLevel.edStandalone:
					return Strings.Resources2.StandaloneEditionName;
                case ProductEdition.EditionLevel.edProfessional:
					return Strings.Resources2.ProfessionalEditionName;
                case ProductEdition.EditionLevel.edTeam:
					return Strings.Resources2.TeamEditionName;
                case ProductEdition.EditionLevel.edCorporate:
					return Strings.Resources2.CorporateEditionName;
                case ProductEdition.EditionLevel.edAdministrator:
					return Strings.Resources2.AdministratorEditionName;
                case ProductEdition.EditionLevel.edUltimate:
					return Strings.Resources2.UltimateEditionName;
                case ProductEdition.EditionLevel.edServer:
					return Strings.Resources2.ServerEditionName;
				default:
					return null;
			}
		}

		// Conversion from string to id.
        internal static ProductEdition.EditionLevel ParseEdition(string name)
		{
			if (name != null)
			{
				// Whitespace is trimmed and case is ignored, so " professional " matches a
				// resource value of "Professional". The first match wins, in the order the checks
				// appear.
				name = name.Trim();
				if (string.Equals(name, Strings.Resources2.LiteEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edLite;
				}
				if (string.Equals(name, Strings.Resources2.StandaloneEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edStandalone;
				}
				if (string.Equals(name, Strings.Resources2.ProfessionalEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edProfessional;
				}
				if (string.Equals(name, Strings.Resources2.TeamEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edTeam;
				}
				if (string.Equals(name, Strings.Resources2.CorporateEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edCorporate;
				}
				if (string.Equals(name, Strings.Resources2.AdministratorEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edAdministrator;
				}
				if (string.Equals(name, Strings.Resources2.UltimateEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edUltimate;
				}
				if (string.Equals(name, Strings.Resources2.ServerEditionName, StringComparison.OrdinalIgnoreCase))
				{
                    return ProductEdition.EditionLevel.edServer;
				}
			}
			// Reached for null and for unmatched names; with null, the message ends in a trailing
			// space.
			throw new ProductNameException(Strings.Resources2.UnknownEditionMessage + " " + name);
		}
	}
}
