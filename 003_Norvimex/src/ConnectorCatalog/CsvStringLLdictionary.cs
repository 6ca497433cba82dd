/*
 * Declares five small enums for the ConnectorCatalog namespace; none sets explicit values, so each
 * member's integer is its position, starting at zero.
 */
using System.Windows.Forms;

namespace ConnectorCatalog
{
    internal enum ElementHierarchyMode
    {
        ExpandedListOfConnectionTypesAndStereotypes,
        ElementAbstractionHierarchiesAsIDs,
        ElementAbstractionHierarchiesAsNames,
        Undefined
    }

    internal enum ExpansionState
    {
        NonExpanded,
        Expanded,
    }

    internal enum ConnectorResult
    {
        OK,
        ErrorNotFoundInMetamodel,
        ErrorConnectorMustBeUnique
    }

    internal enum MetamodelSource
    {
        GlobalMetamodelDefinitions,
        Quicklinks
    }

    internal enum ConnectorEnd
    {
        Source,
        Target
    }
}
