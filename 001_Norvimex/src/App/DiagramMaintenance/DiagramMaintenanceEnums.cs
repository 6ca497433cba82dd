/*
 * Enumerations for diagram maintenance: database provider, data export format, type-change
 * strategy, visibility filter, lookup outcome and parent scope.
 */
namespace App.DiagramMaintenance
{
  enum DatabaseProvider
  {
    /// <summary>
    /// UNDEFINED is zero, so an unset provider reads as undefined.
    /// </summary>
    UNDEFINED,

    MYSQL,
    SQLSVR,
    JET,
    ORACLE,
    POSTGRES,
    ASA,
    ACCESS2007,
    FIREBIRD,
    SL3
  }

  enum DataExportFormat
  {
    XML,
    CSV
  }

  enum ChangeTypeStrategy
  {
    ChangeTypeNoCheck,
    CheckLocksAndChangeType,
    CheckLocksAndPreviewOnly,
    /// <summary>
    /// Preview equals CheckLocksAndPreviewOnly (2) and Update equals CheckLocksAndChangeType (1).
    /// </summary>
    Preview = CheckLocksAndPreviewOnly,
    Update = CheckLocksAndChangeType
  }

  enum VisibilityFilter
  {
    Any,
    Visible,
    Hidden
  }

  enum LookupResult
  {
    FoundUsingStereotype,
    FoundUsingGUID,
    NotFound
  }

  enum ParentScope
  {
    ParentElements, ParentPackages, RootPackage
  }
}
