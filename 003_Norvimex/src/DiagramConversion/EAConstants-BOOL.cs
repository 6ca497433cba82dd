namespace DiagramConversion
{
    /// <summary>
    /// Only the preview mode is meant to leave types unchanged; the no-check mode skips lock
    /// checks.
    /// </summary>
    internal enum TypeChangeMode
    {
        ChangeTypeNoCheck, 
        CheckLocksAndChangeType, 
        CheckLocksAndPreviewOnly
    }
    internal enum ParentScope
    {
        ParentElements, ParentPackages, RootPackage
    }
        internal enum LookupResult
    {
        FoundUsingStereotype,FoundUsingGUID,NotFound
    }
    internal enum VisibilityFilter
    {
        Any, Visible, Hidden
    }
    /// <summary>
    /// UNDEFINED is 0 and the rest follow in order; inserting one in the middle shifts the later
    /// values.
    /// </summary>
    internal enum DatabaseProvider
    {
        /// <summary>
        /// Undefined/unidentified database type
        /// </summary>
        UNDEFINED = 0,
        /// <summary>
        /// MySQL database file type
        /// </summary>
        MYSQL,
        /// <summary>
        /// Microsoft SQL Server database file type
        /// </summary>
        SQLSVR,
        /// <summary>
        /// Microsoft JET database file type
        /// </summary>
        JET,
        /// <summary>
        /// Oracle database file type
        /// </summary>
        ORACLE,
        /// <summary>
        /// PostgreSQL database file type
        /// </summary>
        POSTGRES,
        /// <summary>
        /// Watcom SQL 4/5 database file type
        /// </summary>
        ASA,
        /// <summary>
        /// Access 2007 database file type
        /// </summary>
        ACCESS2007,
        /// <summary>
        /// FireBird database file type
        /// </summary>
        FIREBIRD,
        /// <summary>
        /// SQLite database file type
        /// </summary>
        SQLite3
    }
    /// <summary>
    /// Output format for exports; XML is the default value 0.
    /// </summary>
    internal enum ExportFormat
    {
        XML, CSV
    }
}
