/*
 * Menu command identifiers with explicit, non-sequential values.
 */
namespace Menus
{
  enum MenuCommandId
  {
    /// <summary>
    /// default(MenuCommandId) is 0, which matches no named member.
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

    IMPORT_XMI = 12,
  }
}
