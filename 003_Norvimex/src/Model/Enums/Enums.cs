/*
 * Declares six internal enumerations across the Model.Enums and Logging namespaces, naming fixed
 * choices: a change-type mode, message severity, visibility filter, search scope, database kind
 * and lookup outcome.
 */
namespace Model.Enums
{
    internal enum ChangeTypeMode
    {
        ChangeTypeNoCheck,
        CheckLocksAndChangeType,
        CheckLocksAndPreviewOnly
    }
}
namespace Logging
{
    internal enum MessageSeverity
    {
        Information,
        Warning,
        Error
    }
}
namespace Model.Enums
{
    internal enum VisibilityFilter
    {
        Any,
        Visible,
        Hidden
    }
}
namespace Model.Enums
{
    internal enum SearchScope
    {
        ParentElements,
        ParentPackages,
        RootPackage
    }
}
namespace Model.Enums
{
    internal enum DatabaseKind
    {
        /// <summary>
        /// UNDEFINED is the zero value, so an unassigned DatabaseKind defaults to it.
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
}
namespace Model.Enums
{
    internal enum LookupResult
    {
        FoundUsingStereotype,
        FoundUsingGUID,
        NotFound
    }
}
