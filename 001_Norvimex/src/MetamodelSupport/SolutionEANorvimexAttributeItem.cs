/*
 * Modes for listing connections, as expanded types and stereotypes or as abstraction hierarchies
 * by IDs or names, plus a two-state expansion flag.
 */
using System; 
using int32 = System.Int32; 
using UserMessaging;

namespace MetamodelSupport
{
    enum ConnectionListMode
    {
        ExpandedListOfConnectionTypesAndStereotypes
        , ElementAbstractionHierarchiesAsIDs
        , ElementAbstractionHierarchiesAsNames
        , Undefined
    }

    enum ExpansionState
    {
        NonExpanded
        , Expanded
    }
}
