namespace Norvimex.Utilities
{
  /// <summary>
  /// Standard is the default value, since it is numbered zero.
  /// </summary>
  enum MetamodelKind
  {
    Standard,
    Customized
  }

  enum DefinitionScope
  {
    GlobalMetamodelDefinitions,
    Quicklinks
  }

  enum MetamodelSource
  {
    CustomizedStandard,
    UserDefined,
    UndefinedMetamodelELementsPackage
  }

  enum ExpansionState
  {
    NonExpanded,
    Expanded
  }

  enum ConnectorEnd
  {
    Source, Target
  }

  enum HierarchyDisplayMode
  {
    ExpandedListOfConnectionTypesAndStereotypes,
    ElementAbstractionHierarchiesAsIDs,
    ElementAbstractionHierarchiesAsNames,
    Undefined
  }

  /// <summary>
  /// OK is zero, so an unset result reads as success; NoError and Undefined are that same value.
  /// Same order as ConnectorCatalog.ConnectorResult.
  /// </summary>
  enum ConnectorCheckResult
  {
    OK,
    ErrorNotFoundInMetamodel,
    ErrorConnectorMustBeUnique,
    NoError = OK,
    Undefined = OK
  }
}
