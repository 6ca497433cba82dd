/*
 * Scope levels for picking elements: parents, parent packages or root.
 */
using UserMessaging;

namespace EaProcesses
{
    enum ElementScope
    {
        ParentElements
        , ParentPackages
        , RootPackage
    }
}
