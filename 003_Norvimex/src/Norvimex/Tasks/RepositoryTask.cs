/*
 * Gives repository tasks explicit, non-sequential values; NORVIMEX_NOT_APPLICABLE is -1, and
 * default(RepositoryTask), zero, matches no named member.
 */
namespace Norvimex.Tasks
{
    internal enum RepositoryTask
    {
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
