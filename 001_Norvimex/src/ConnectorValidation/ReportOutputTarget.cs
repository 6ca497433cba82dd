/*
 * Lists destinations to which a connector validation report can go.
 */
namespace ConnectorValidation
{
  enum ReportOutputTarget
  {
    EASystemOutputTab,
    Email,

    RtfRepositoryDocument,
    RepositoryDocumentNotes
  }
}
