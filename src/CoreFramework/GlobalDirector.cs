using System;
using System.Collections;
using CoreFramework.GameFlow;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// The one director kept across scenes: it holds the game-wide services. It sits in the first
    /// scene; a copy that a later load of that scene brings is destroyed.
    /// </summary>
    public abstract class GlobalDirector : Director
    {
        private static GlobalDirector s_instance;
        private static readonly Callback s_ready = new Callback();

        public static bool HasInstance()
        {
            return s_instance != null;
        }

        public static T Service<T>() where T : Service
        {
            T service = HasInstance() ? s_instance.m_serviceSupplier.GetService<T>() : null;
            if (service == null)
            {
                Debug.LogErrorFormat("Service {0} is not available", typeof(T).Name);
            }

            return service;
        }

        /// <summary>
        /// Runs the callback once the global services are initialised: at once if they are.
        /// </summary>
        public static void CallWhenReady(Action callback)
        {
            s_ready.CallWhenTriggered(callback);
        }

        internal static bool AreServicesConnected()
        {
            return HasInstance() && s_instance.m_serviceSupplier.AreServicesConnected();
        }

        internal static void RunCoroutine(IEnumerator routine)
        {
            if (HasInstance())
            {
                s_instance.StartCoroutine(routine);
            }
        }

        protected virtual void Awake()
        {
            if (HasInstance())
            {
                Destroy(gameObject);
                return;
            }

            s_instance = this;
            DontDestroyOnLoad(gameObject);

            AddServices();
        }

        /// <summary>
        /// Registers the core services; a subclass calls this first, then adds its own.
        /// </summary>
        protected override void OnStartAddServicesState()
        {
            m_serviceSupplier.RegisterService<MessageService>();
            m_serviceSupplier.RegisterService<TaskSchedulerService>();
            m_serviceSupplier.RegisterService<ConnectionService>();
            m_serviceSupplier.RegisterService<WebRequestService>();
            m_serviceSupplier.RegisterService<ResourceDownloaderService>();
            m_serviceSupplier.RegisterService<LocalisationService>();
            m_serviceSupplier.RegisterService<AudioService>();
            m_serviceSupplier.RegisterService<PopupService>();
            m_serviceSupplier.RegisterService<BankService>();
            m_serviceSupplier.RegisterService<ServerDataService>();
            m_serviceSupplier.RegisterService<CloudScriptService>();
            m_serviceSupplier.RegisterService<MetadataService>();
            m_serviceSupplier.RegisterService<VersionControlService>();
            m_serviceSupplier.RegisterService<LocalNotificationService>();
            m_serviceSupplier.RegisterService<UserMessageService>();
        }

        protected override void StartInitialisedState()
        {
            s_ready.SafeInvoke();
        }
    }
}
