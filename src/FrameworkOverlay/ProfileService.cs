/*
 * Keeps the local player's profile in m_profile and reads or writes it through PlayFab client
 * calls. When the connection service reports a connection, RetrieveAccountInfo forces a fresh load
 * through RetrieveProfile. RetrieveProfile chains three requests (account info, public user data
 * for the picture, publisher data for game details) and hands back a new ProfileData, or null on
 * the first error. The setters send their change to PlayFab first and copy it into the cached
 * profile only on success. OnCompleteInitialisation must run before any other call, because it
 * fetches the login and server data services the other methods use.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using CoreFramework.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// The local player's profile: the display name, the picture (public user data, so friends see
    /// it) and the games of the publisher the player has (publisher data, one entry per game ID).
    /// It is loaded once connected; the player has a profile once a display name is set.
    /// </summary>
    public sealed class ProfileService : ConnectedService
    {
        /// <summary>
        /// SetProfilePicID writes the picture under this key and RetrieveProfile reads it back, so
        /// changing the key stops earlier saved pictures from being found.
        /// </summary>
        private const string k_keyPicture = "ProfilePicture";

        /// <summary>
        /// The pictures a player can choose from.
        /// </summary>
        public static readonly string[] k_pictureIDs =
        {
            "ProfilePictures/Heart.png", "ProfilePictures/Crown.png", "ProfilePictures/Jewel.png", "ProfilePictures/Skull.png",
            "ProfilePictures/Umbrella.png", "ProfilePictures/Owl.png", "ProfilePictures/HatAmerica.png", "ProfilePictures/Rocket.png"
        };

        private LoginService m_loginService;
        private ServerDataService m_serverDataService;
        /// <summary>
        /// Stays null until a fetch succeeds or GetProfile creates a blank profile. A successful
        /// refresh replaces it, and a failed one keeps the old value.
        /// </summary>
        private ProfileData m_profile;

        public override void OnCompleteInitialisation()
        {
            m_loginService = GlobalDirector.Service<LoginService>();
            m_serverDataService = GlobalDirector.Service<ServerDataService>();

            // The true forces a server fetch rather than reusing the cache. OnConnected is called
            // whatever the fetch returns, including null.
            GlobalDirector.Service<ConnectionService>().CallWhenConnected(() => RetrieveAccountInfo((profile) => OnConnected(), true));
        }

        public bool HasProfile()
        {
            // A profile with an empty name counts as none. This covers the blank profile
            // GetProfile makes when a picture is set before any name has loaded.
            return m_profile != null && !string.IsNullOrEmpty(m_profile.m_displayName);
        }

        public string GetDisplayName()
        {
            return m_profile != null ? m_profile.m_displayName : string.Empty;
        }

        public string GetProfilePictureID()
        {
            return m_profile != null ? m_profile.m_pictureID : string.Empty;
        }

        public Sprite GetProfilePicture()
        {
            return GetProfilePicture(GetProfilePictureID());
        }

        public Sprite GetProfilePicture(string pictureID)
        {
            // Any ID is passed through, not only those in k_pictureIDs. With no profile loaded,
            // the ID is the empty string.
            return ImageDownloadComponent.LoadSprite(pictureID);
        }

        /// <summary>
        /// The loaded profile, unless forceRefresh asks for it again; null when it cannot be
        /// fetched. The first load also records that the player has this game.
        /// </summary>
        public void RetrieveAccountInfo(Action<ProfileData> callback, bool forceRefresh)
        {
            if (m_profile != null && !forceRefresh)
            {
                callback.SafeInvoke(m_profile);
                return;
            }

            // The ID is read when the call is made, so m_loginService must already be set by
            // OnCompleteInitialisation.
            RetrieveProfile(m_loginService.m_playFabID, (profile) =>
            {
                string gameID = GameSettings.Instance().m_gameID;
                // The first time this game is missing from the list, it is added locally and
                // written to publisher data under the game ID, with no callback, so the result of
                // the write is ignored. Once the write has succeeded, later fetches find the entry
                // and skip the write.
                if (profile != null && profile.GetGameDetail(gameID) == null)
                {
                    GameDetailData detail = new GameDetailData() { m_gameID = gameID };
                    profile.m_gamesDetail.Add(detail);
                    m_serverDataService.UpdateGlobalData(gameID, JsonWrapper.AsDictionary(detail.Serialize()), null);
                }

                // On a failed fetch the cached profile is kept, but the callback still gets null.
                m_profile = profile ?? m_profile;
                callback.SafeInvoke(profile);
            });
        }

        public void SetDisplayName(string name, Action<DisplayNameResult> callback)
        {
            // Null, "" and "   " all give Invalid with no server call. "  Ann " is sent as "Ann".
            name = name != null ? name.Trim() : string.Empty;
            if (name == string.Empty)
            {
                callback.SafeInvoke(DisplayNameResult.Invalid);
                return;
            }

            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest() { DisplayName = name },
                (result) =>
                {
                    // GetProfile supplies a blank profile if none is loaded, so the accepted name
                    // is not lost.
                    GetProfile().m_displayName = name;
                    callback.SafeInvoke(DisplayNameResult.Success);
                },
                (error) => callback.SafeInvoke(DisplayNameResult.Failed));
        }

        public void SetProfilePicID(string pictureID, Action<ProfilePictureResult> callback)
        {
            // Public permission lets other players' RetrieveProfile read the picture. The ID is
            // not checked against k_pictureIDs.
            UpdateUserDataRequest request = new UpdateUserDataRequest()
            {
                Data = new Dictionary<string, string>() { { k_keyPicture, pictureID } },
                Permission = UserDataPermission.Public
            };

            PlayFabClientAPI.UpdateUserData(request,
                (result) =>
                {
                    GetProfile().m_pictureID = pictureID;
                    callback.SafeInvoke(ProfilePictureResult.Success);
                },
                (error) => callback.SafeInvoke(ProfilePictureResult.Failed));
        }

        /// <summary>
        /// Any player's profile, from their account, public user data and publisher data; null
        /// when any of them cannot be read.
        /// </summary>
        public void RetrieveProfile(string playFabID, Action<ProfileData> callback)
        {
            // Each request starts only after the previous one succeeds. The first error answers
            // null, and the requests after it are not sent.
            ProfileData profile = new ProfileData() { m_playfabID = playFabID };
            Action<PlayFabError> onError = (error) => callback.SafeInvoke(null);

            PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest() { PlayFabId = playFabID }, (account) =>
            {
                // A missing name becomes empty, so HasProfile is false for this profile.
                profile.m_displayName = account.AccountInfo.TitleInfo.DisplayName ?? string.Empty;

                PlayFabClientAPI.GetUserData(new GetUserDataRequest() { PlayFabId = playFabID, Keys = new List<string>() { k_keyPicture } }, (userData) =>
                {
                    UserDataRecord picture;
                    if (userData.Data != null && userData.Data.TryGetValue(k_keyPicture, out picture))
                    {
                        profile.m_pictureID = picture.Value;
                    }

                    PlayFabClientAPI.GetUserPublisherData(new GetUserDataRequest() { PlayFabId = playFabID }, (publisherData) =>
                    {
                        // Each publisher data key is taken as a game ID whose value is that game's
                        // JSON. Null data adds no games.
                        foreach (KeyValuePair<string, UserDataRecord> game in publisherData.Data ?? new Dictionary<string, UserDataRecord>())
                        {
                            GameDetailData detail = new GameDetailData() { m_gameID = game.Key };
                            detail.Deserialize(JsonWrapper.Deserialize(game.Value.Value));
                            profile.m_gamesDetail.Add(detail);
                        }

                        callback.SafeInvoke(profile);
                    }, onError);
                }, onError);
            }, onError);
        }

        /// <summary>
        /// Creates the profile lazily for the setters, keyed by the logged-in player's ID.
        /// </summary>
        private ProfileData GetProfile()
        {
            if (m_profile == null)
            {
                m_profile = new ProfileData() { m_playfabID = m_loginService.m_playFabID };
            }

            return m_profile;
        }
    }
}
