/*
 * Shared enums for element lookup results, visibility filters, database engines, change-type modes
 * and preview actions, and numbered project tasks.
 */
using System;
using System.Windows.Forms;

using EA;
using EaProcesses;
using ChangeTypePreview;
using Norvimex.CoreTypeWrappers;
using MetamodelSupport;
using int32 = System.Int32;
using UserMessaging;

namespace EaProcesses
{
    enum ElementLookupResult
    {
        FoundUsingStereotype
        , FoundUsingGUID
        , NotFound
    }

    enum ElementVisibility
    {
        Any
        , Visible
        , Hidden
    }

    enum DatabaseEngine
    {
        UNDEFINED
      , MYSQL
      , SQLSVR
      , JET
      , ORACLE
      , POSTGRES
      , ASA
      , ACCESS2007
      , FIREBIRD
      , SL3
    }

    enum ChangeTypeMode
    {
        ChangeTypeNoCheck
        , CheckLocksAndChangeType
        , CheckLocksAndPreviewOnly
    }
}

namespace ChangeTypePreview
{
    enum ChangeTypeAction
    {
        Preview
      , ChangeType
    }
}

namespace ProjectTasks
{
    enum ProjectTask
    {
        /// <summary>
        /// Explicit, non-sequential values, with -1 for not applicable. The stored number, not the
        /// declaration order, identifies each task, so changing a value changes which task it
        /// names.
        /// </summary>
        NORVIMEX_NOT_APPLICABLE = -1,
		CONFIGURE_PROJECT_PREREQUISITES = 38,
		CONFIGURE_STEREOTYPES = 19,
        UPDATE_DIAGRAMS = 4,
        MANAGE_DIAGRAMS = 25,
        UPDATE_ELEMENTS = 10,
        GENERATE_DOCUMENTS = 23,
        MANAGE_REPLICAS = 6,
        BASELINES_MANAGE = 33,
        BASELINES_RESTORE_MODEL = 34,
        IMPORT_XMI = 12 
    }
}
