/*
 * Writes a fixed set of per-user option values under the EA options registry key, so the
 * application starts with these defaults. Each value is written by its own call, and a failed
 * write is reported without stopping the ones after it.
 */
namespace EaConfiguration
{
    using Utilities;

    internal static class EaRegistrySettings
    {
        internal const string EaRegistryRoot = @"HKEY_CURRENT_USER\Software\Sparx Systems\EA64";
        /// <summary>
        /// Full paths that start with the hive name, the form Registry.SetValue expects; that call
        /// creates the key if it is missing.
        /// </summary>
        internal const string EaOptionsRegistryKey = @"HKEY_CURRENT_USER\Software\Sparx Systems\EA64\EA\OPTIONS";

        internal static void ApplyDefaultSettings()
        {
            string sKeyPath = EaOptionsRegistryKey;
            RegistryHelper.SetIntValue(sKeyPath, "ALWAYS_PROMPT_FOR_PASTE", 0);
            RegistryHelper.SetIntValue(sKeyPath, "AUTO_INSTANCE", 0);
            RegistryHelper.SetIntValue(sKeyPath, "AUTO_SUBACTIVITY", 0);
            RegistryHelper.SetIntValue(sKeyPath, "CONNECTORDELETE_SUPPRESSDLG", 0);
            RegistryHelper.SetIntValue(sKeyPath, "DGM_AUTOGROUP", 0);
            RegistryHelper.SetIntValue(sKeyPath, "HIDEPROPINFO", 0);
            RegistryHelper.SetIntValue(sKeyPath, "HTML_NOTEXT", 1);
            RegistryHelper.SetIntValue(sKeyPath, "NO_FULL_NAMES", 1);
            RegistryHelper.SetIntValue(sKeyPath, "TREE_SORT", 1);
            RegistryHelper.SetIntValue(sKeyPath, "TREE_STEREO", 0);
            RegistryHelper.SetIntValue(sKeyPath, "UML_STRICT", 0);
            RegistryHelper.SetStringValue(sKeyPath, "CURRENT_PERSPECTIVE", "Norvimex");
            // A semicolon-separated list of name=flag pairs, with a trailing semicolon; only the
            // Publishing entry is set to 1.
            RegistryHelper.SetStringValue(sKeyPath, "PERSPECTIVE_MNU", "Strategy=0;Analysis=0;Requirements=0;Business Modeling=0;UX Design=0;Software Engineering=0;Systems Engineering=0;Simulation=0;Database Engineering=0;Enterprise Architecture=0;Information Exchange=0;Construction=0;Management=0;Specialized=0;Publishing=1;UML=0;");
        }
    }
}
