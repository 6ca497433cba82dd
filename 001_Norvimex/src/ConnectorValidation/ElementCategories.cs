/*
 * Provides two category definitions. Each is created on first access and then returned from its
 * static field, so all callers share one instance per category. LoadRuleSet loads
 * FunctionalDomainCategory.
 */
using App.DiagramMaintenance;

namespace ConnectorValidation
{
    class ElementCategories
    {
        static CategoryDefinition mod;

        internal static CategoryDefinition IndividualCategory
        {
            get
            {
                if (mod == null)
                {
                    return mod = new CategoryDefinition("LNCAT_Individual", null);
                }
                return mod;
            }
        }

        static CategoryDefinition mFD;

        internal static CategoryDefinition FunctionalDomainCategory
        {
            get
            {
                if (mFD == null)
                {
                    return mFD = new CategoryDefinition("LNCAT_FunctionalDomain", null);
                }
                return mFD;
            }
        }
    }
}
