/*
 * Wraps a ComponentKind and converts it to and from resource names, in the same way ProductEdition
 * handles edition levels. LoadCertificate compares each certificate's ProductEdition value with
 * Component.Kind, and ProductInfo's IsAddIn and IsPowerShell test this kind.
 */
namespace NorvimexFeatures
{
    using System;

	internal class SoftwareComponent
	{
        internal enum ComponentKind
        {
            pctUnknown = -1,
            pctEaAddIn = 0,
            pctPowerShell = 1,
            pctCustomizationWorkbench = 2,
            pctLanguageTransformer = 3
        }

        /// <summary>
        /// The default 0 is pctEaAddIn, not pctUnknown.
        /// </summary>
        internal SoftwareComponent.ComponentKind Kind = 0;

		internal SoftwareComponent(SoftwareComponent.ComponentKind id)
		{
            Kind = id;
		}

		// constructor
		internal SoftwareComponent(string name)
		{
			// ParseKind throws LicenseException for an unknown name, so the object is never
			// created with one.
			Kind = ParseKind(name);
		}

		internal string Name
		{
			get
			{
				return GetKindName(Kind);
			}
		}

        internal static bool IsValidKind(SoftwareComponent.ComponentKind id)
		{
			return true;
		}

        internal static string GetKindName(SoftwareComponent.ComponentKind id)
		{
			// pctUnknown and values outside the enum return null.
			switch (id)
			{
                case SoftwareComponent.ComponentKind.pctCustomizationWorkbench:
					return Strings.Resources2.CustomizationWorkbenchName;
                case SoftwareComponent.ComponentKind.pctEaAddIn:
					return Strings.Resources2.EaAddInName;
                case SoftwareComponent.ComponentKind.pctPowerShell:
					return Strings.Resources2.PowerShellName;
                case SoftwareComponent.ComponentKind.pctLanguageTransformer:
					return Strings.Resources2.LanguageTransformerName;
				default:
					return null;
			}
		}

		// Conversion from string to pct.
        internal static SoftwareComponent.ComponentKind ParseKind(string name)
		{
			if (name != null)
			{
				// Whitespace is trimmed and case is ignored. pctUnknown is never returned, because
				// every unmatched name falls through to the throw.
				name = name.Trim();
				if (string.Equals(name, Strings.Resources2.CustomizationWorkbenchName, StringComparison.OrdinalIgnoreCase))
				{
                    return SoftwareComponent.ComponentKind.pctCustomizationWorkbench;
				}
				if (string.Equals(name, Strings.Resources2.EaAddInName, StringComparison.OrdinalIgnoreCase))
				{
                    return SoftwareComponent.ComponentKind.pctEaAddIn;
				}
				if (string.Equals(name, Strings.Resources2.PowerShellName, StringComparison.OrdinalIgnoreCase))
				{
                    return SoftwareComponent.ComponentKind.pctPowerShell;
				}
                if (string.Equals(name, Strings.Resources2.LanguageTransformerName, StringComparison.OrdinalIgnoreCase))
                {
                    return SoftwareComponent.ComponentKind.pctLanguageTransformer;
                }
            }
			// Unlike ProductEdition, which throws ProductNameException, this throws
			// LicenseException; a null name leaves a trailing space in the message.
			throw new LicenseException(Strings.Resources2.UnknownComponentMessage + " " + name);
		}
	}
}
