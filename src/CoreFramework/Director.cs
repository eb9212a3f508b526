using CoreFramework.GameFlow;
using UnityEngine;

namespace CoreFramework.GameFlow
{
    public enum DirectorState
    {
        Waiting,
        AddingServices,
        Initialised
    }
}

namespace CoreFramework
{
    /// <summary>
    /// Base of the global and local directors. A director owns a service supplier and goes
    /// Waiting, then AddingServices (register, then complete the initialisation of every service),
    /// then Initialised. Its services are updated every frame.
    /// </summary>
    public abstract class Director : MonoBehaviour
    {
        protected ServiceSupplier m_serviceSupplier = new ServiceSupplier();
        protected DirectorState m_state = DirectorState.Waiting;

        protected void AddServices()
        {
            m_state = DirectorState.AddingServices;
            OnStartAddServicesState();
            m_serviceSupplier.CompleteInitialisation();

            m_state = DirectorState.Initialised;
            StartInitialisedState();
        }

        protected virtual void OnStartAddServicesState()
        {
        }

        protected virtual void StartInitialisedState()
        {
        }

        protected virtual void Update()
        {
            m_serviceSupplier.Update();
        }
    }
}
