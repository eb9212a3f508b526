/*
 * Creates services, indexes them by type for lookup, and drives their start and per-frame update
 * in registration order.
 */
using System;
using System.Collections.Generic;

namespace CoreFramework
{
    /// <summary>
    /// A director's services, found by their own type or by the type their GetBaseType names.
    /// </summary>
    public sealed class ServiceSupplier
    {
        private readonly List<Service> m_services = new List<Service>();
        private readonly Dictionary<Type, Service> m_servicesByType = new Dictionary<Type, Service>();

        public T RegisterService<T>() where T : Service, new()
        {
            T service = new T();

            m_services.Add(service);
            // A later service of the same type, or naming the same base type, takes over the
            // lookup entry, while both stay in the list and keep being updated.
            m_servicesByType[typeof(T)] = service;

            Type baseType = service.GetBaseType();
            if (baseType != null)
            {
                m_servicesByType[baseType] = service;
            }

            return service;
        }

        public T GetService<T>() where T : Service
        {
            Service service;
            m_servicesByType.TryGetValue(typeof(T), out service);

            // Null when no service was registered under T.
            return service as T;
        }

        /// <summary>
        /// Second step of the two-step start: every service exists by now.
        /// </summary>
        public void CompleteInitialisation()
        {
            // A copy is iterated, so a service registered during this pass is not started by it.
            foreach (Service service in m_services.ToArray())
            {
                service.OnCompleteInitialisation();
            }
        }

        public void Update()
        {
            for (int i = 0; i < m_services.Count; ++i)
            {
                m_services[i].ServiceUpdate();
            }
        }

        public bool AreServicesConnected()
        {
            // Services that are not a ConnectedService do not count; with none registered this is
            // true.
            return m_services.TrueForAll(service => !(service is ConnectedService connected) || connected.m_isConnected);
        }
    }
}
