/*
 * Observer contract with one update callback each for EA elements, packages and connectors.
 */
namespace Norvimex.EventProcessor
{
  public interface IEAObserver
  {
    void UpdateElementDetails(EA.Element element);
    void UpdatePackageDetails(EA.Package package);
    void UpdateConnectorDetails(EA.Connector connector);
  }
}
