using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Director of the startup scene: loads the language, connects (logging in through the handler
    /// the login layer gives the ConnectionService), waits for the connected services to load
    /// their data, then releases the CallWhenConnected callbacks. Without a connection it tries
    /// again, unless offline play is allowed.
    /// </summary>
    public class StartupLocalDirector : LocalDirector
    {
        private const float k_retryDelay = 5.0f;

        protected ConnectionService m_connectionService;

        private List<Action> m_connectedCallbacks = new List<Action>();
        private bool m_waitingForServices;
        private bool m_connected;

        public void CallWhenConnected(Action callback)
        {
            if (m_connected)
            {
                callback.SafeInvoke();
            }
            else
            {
                m_connectedCallbacks.Add(callback);
            }
        }

        protected override void StartInitialisedState()
        {
            m_connectionService = GlobalDirector.Service<ConnectionService>();

            GlobalDirector.Service<LocalisationService>().LoadLanguage(OnLanguageLoaded);
        }

        protected virtual void OnLanguageLoaded()
        {
            Connect();
        }

        protected virtual void OnSuccessfullyConnected()
        {
            m_connected = true;

            List<Action> callbacks = m_connectedCallbacks;
            m_connectedCallbacks = new List<Action>();
            foreach (Action callback in callbacks)
            {
                callback.SafeInvoke();
            }
        }

        protected override void Update()
        {
            base.Update();

            if (m_waitingForServices && GlobalDirector.AreServicesConnected())
            {
                m_waitingForServices = false;
                OnSuccessfullyConnected();
            }
        }

        private void Connect()
        {
            m_connectionService.RequestConnect(() =>
            {
                if (m_connectionService.m_isOnline || m_connectionService.m_allowOffline)
                {
                    m_waitingForServices = true;
                }
                else
                {
                    Debug.LogWarning("No connection, trying again");
                    StartCoroutine(RetryConnect());
                }
            });
        }

        private IEnumerator RetryConnect()
        {
            yield return new WaitForSeconds(k_retryDelay);

            Connect();
        }
    }
}
