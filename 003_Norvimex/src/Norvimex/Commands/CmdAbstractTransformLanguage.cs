/*
 * Checks whether the current license allows a language transformation for a stereotype pair, for
 * use by the command classes that derive from this one. When the license refuses, it logs which
 * license level is required and returns false.
 */
using ConfigKeys;
using Norvimex.Logging;
using Norvimex.Menu;

namespace Norvimex.Commands
{
    abstract internal class CmdAbstractTransformLanguage : CmdAbstract
    {
        internal CmdAbstractTransformLanguage()
            : base()
        {
        }

        /// <summary>
        /// Check if a specific language transformation command is authorised by the license
        /// </summary>
        internal bool LicenseAuthorizesThisLanguageTransformation(string sFromSterotype, string sToStereotype = null)
        {
            // The shared license instance is cast to LanguageTransformerLicense, so it must be of
            // that type here. A null sToStereotype means the check is made for the from-stereotype
            // alone.
            if (!((LanguageTransformerLicense)SoftwareProduct.NorvimexLicense.ExistingInstance).
                LicenseAuthorizesThisElementOrConnectorTypeTransformation(sFromSterotype, sToStereotype))
            {
                // An empty license registry is reported as needing the standard license. Otherwise
                // the extended license is reported as required.
                if (LicenseRegistry.Instance.Count == 0)
                {
                    Logger.LogError(ConfigNames.STANDARD_LICENSE_REQUIRED, false);
                }
                else
                {
                    Logger.LogError(ConfigNames.EXTENDED_LICENSE_REQUIRED, false);
                }
                return false;
            }
            return true;
        }

    }

}
