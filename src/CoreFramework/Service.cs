namespace CoreFramework
{
    /// <summary>
    /// Base of every service. A director creates its services with new T(), then calls
    /// OnCompleteInitialisation on each in registration order once all are registered, so a
    /// service may fetch the others there. ServiceUpdate runs once per frame.
    /// </summary>
    public abstract class Service
    {
        public virtual void OnCompleteInitialisation()
        {
        }

        public virtual void ServiceUpdate()
        {
        }

        /// <summary>
        /// A type the service is also found by, such as the abstract base a game subclasses.
        /// Null when it is found only by its own type.
        /// </summary>
        public virtual System.Type GetBaseType()
        {
            return null;
        }
    }
}
