using System;

namespace CoreFramework
{
    /// <summary>
    /// A one-shot latch: listeners added before the trigger run when it fires, listeners added
    /// after it run at once.
    /// </summary>
    public sealed class Callback
    {
        private Action m_listeners;
        private bool m_triggered;

        public void CallWhenTriggered(Action listener)
        {
            if (m_triggered)
            {
                listener.SafeInvoke();
            }
            else
            {
                m_listeners += listener;
            }
        }

        public void SafeInvoke()
        {
            m_triggered = true;

            Action listeners = m_listeners;
            m_listeners = null;
            listeners.SafeInvoke();
        }
    }
}
