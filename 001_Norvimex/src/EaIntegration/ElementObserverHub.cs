using System;
using System.Collections.Generic;
using System.Linq;

using Norvimex.EventProcessor;

namespace EaIntegration
{
    class ElementObserverHub
    {
        static ElementObserverHub m_Instance;
        /// <summary>
        /// Lazily created on first access, with no locking.
        /// </summary>
        internal static ElementObserverHub Instance => m_Instance ?? (m_Instance = new ElementObserverHub());
        private List<Norvimex.EventProcessor.IEAObserver> observers = new List<Norvimex.EventProcessor.IEAObserver>();

        private ElementObserverHub()
        {
        }

        // Add an observer to the list
        internal void AddObserver(Norvimex.EventProcessor.IEAObserver observer)
        {
            // Adding the same observer twice has no effect, so each one is notified once.
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        // Remove an observer from the list
        internal void RemoveObserver(Norvimex.EventProcessor.IEAObserver observer)
        {
            observers.Remove(observer);
        }

        // Notify all observers when the element details change
        internal void NotifyElementChanged(EA.Element element)
        {
            // An observer that adds or removes observers during notification makes foreach throw,
            // and an exception from one observer stops the rest from being notified.
            foreach (var observer in observers)
            {
                observer.UpdateElementDetails(element);
            }
        }

        // Notify all observers when the package details change
        internal void NotifyPackageChanged(EA.Package package)
        {
            foreach (var observer in observers)
            {
                observer.UpdatePackageDetails(package);
            }
        }

        // Notify all observers when the connector details change
        internal void NotifyConnectorChanged(EA.Connector connector)
        {
            foreach (var observer in observers)
            {
                observer.UpdateConnectorDetails(connector);
            }
        }
    }
}
