/*
 * Licensing condition under which a menu command may run.
 */
namespace MenuCommands
{
    enum LicenseAccess
    {
        AlwaysAllowed, LicenseRequired, NeverAllowed
    }
}
