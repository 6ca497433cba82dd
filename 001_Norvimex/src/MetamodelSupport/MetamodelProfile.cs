/*
 * Whether the standard or a customized metamodel is in use.
 */
using SettingsStorage;

namespace MetamodelSupport
{
    enum MetamodelProfile
    {
        Standard
        , Customized
    }
}
