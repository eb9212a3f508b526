using System;
using CoreFramework;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// Logs the player in to PlayFab with this device's ID, creating the account on first use. It
    /// is the ConnectionService's login handler, so the startup's connection is this login. The
    /// player's ID is kept on the device, so it is known while offline too.
    /// </summary>
    public sealed class LoginService : Service
    {
        private const string k_keyPlayFabID = "PlayfabUserID";   // the key the game's analytics reads

        private FacebookService m_facebookService;
        private Callback m_connectedCallbacks = new Callback();
        private bool m_connected;

        public string m_playFabID { get; private set; } = string.Empty;

        public override void OnCompleteInitialisation()
        {
            m_facebookService = GlobalDirector.Service<FacebookService>();
            m_playFabID = PlayerPrefs.GetString(k_keyPlayFabID, string.Empty);

            GlobalDirector.Service<ConnectionService>().SetLoginHandler(Login);
        }

        public bool IsConnected()
        {
            return m_connected;
        }

        public bool IsFacebookLogin()
        {
            return m_facebookService.IsLoggedIn();
        }

        /// <summary>
        /// Runs the callback once logged in: at once if the player is.
        /// </summary>
        public void CallWhenConnected(Action callback)
        {
            m_connectedCallbacks.CallWhenTriggered(callback);
        }

        /// <summary>
        /// Forgets the player's ID and logs in again, for when the device's account has changed.
        /// </summary>
        public void ResetPlayFabID()
        {
            if (m_connected)
            {
                m_connected = false;
                m_connectedCallbacks = new Callback();   // what asks from now on waits for the next login
            }
            m_playFabID = string.Empty;
            PlayerPrefs.DeleteKey(k_keyPlayFabID);

            Login(null);
        }

        private void Login(Action<bool> callback)
        {
            string titleID = GameSettings.Instance().m_gameID;
            PlayFabSettings.TitleId = titleID;

            LoginWithCustomIDRequest request = new LoginWithCustomIDRequest()
            {
                CustomId = SystemInfo.deviceUniqueIdentifier,
                CreateAccount = true,
                TitleId = titleID
            };

            PlayFabClientAPI.LoginWithCustomID(request,
                (LoginResult result) =>
                {
                    m_playFabID = result.PlayFabId;
                    PlayerPrefs.SetString(k_keyPlayFabID, m_playFabID);
                    PlayerPrefs.Save();
                    m_connected = true;

                    // The attribution session starts with the player known.
                    AttributionService attributionService = GlobalDirector.Service<AttributionService>();
                    attributionService.Initialise();
                    attributionService.SetID(m_playFabID);

                    callback.SafeInvoke(true);

                    m_connectedCallbacks.SafeInvoke();
                },
                (PlayFabError error) =>
                {
                    Debug.LogWarning("Login failed: " + error.ErrorMessage);
                    callback.SafeInvoke(false);
                });
        }
    }
}
