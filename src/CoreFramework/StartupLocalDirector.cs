using System;
using System.Collections;
using FrameworkOverlay;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Director of the startup scene: loads the language, waits for the player to accept the terms,
    /// connects (logging in through the handler the login layer gives the ConnectionService), waits
    /// for the connected services to load their data, then releases the CallWhenConnected
    /// callbacks. Without a connection it tries again, unless offline play is allowed.
    /// </summary>
    public class StartupLocalDirector : LocalDirector
    {
        private const float k_retryDelay = 5.0f;

        protected ConnectionService m_connectionService;

        private readonly Callback m_connected = new Callback();
        private bool m_waitingForServices;

        public void CallWhenConnected(Action callback)
        {
            m_connected.CallWhenTriggered(callback);
        }

        protected override void StartInitialisedState()
        {
            m_connectionService = GlobalDirector.Service<ConnectionService>();

            GlobalDirector.Service<LocalisationService>().LoadLanguage(OnLanguageLoaded);
        }

        protected virtual void OnLanguageLoaded()
        {
            GlobalDirector.Service<LegalService>().CheckTerms(Connect);
        }

        protected virtual void OnSuccessfullyConnected()
        {
            m_connected.SafeInvoke();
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
