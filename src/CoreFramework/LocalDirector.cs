namespace CoreFramework
{
    /// <summary>
    /// The director of one scene. It waits for the global director, then registers and starts its
    /// own scene services.
    /// </summary>
    public abstract class LocalDirector : Director
    {
        protected virtual void Start()
        {
            GlobalDirector.CallWhenReady(AddServices);
        }

        protected sealed override void OnStartAddServicesState()
        {
            OnRegisteringLocalServices();
        }

        protected virtual void OnRegisteringLocalServices()
        {
        }
    }
}
