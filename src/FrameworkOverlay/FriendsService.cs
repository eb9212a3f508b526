/*
 * Keeps the player's friends as profiles and answers requests for them from a timed cache.
 * RetrieveProfiles is the one path to PlayFab. When forced or past the cache window, it fetches
 * the friends list and asks the ProfileService for each friend's profile. Once every answer is in,
 * it swaps in the new list and restarts the window. The public retrieve methods shape that one
 * list for their callers, and the services they use are found in OnCompleteInitialisation, which
 * must run before any retrieve.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using PlayFab;
using PlayFab.ClientModels;

namespace FrameworkOverlay
{
    /// <summary>
    /// The player's PlayFab friends and their profiles. The profiles are kept for the settings'
    /// friend caching hours; PlayFab has no friend requests, so that list is always empty.
    /// </summary>
    public sealed class FriendsService : Service
    {
        private ProfileService m_profileService;
        private SettingsService m_settingsService;

        private List<ProfileData> m_profiles = new List<ProfileData>();
        /// <summary>
        /// MinValue puts the first request outside any caching window, so it always reaches
        /// PlayFab.
        /// </summary>
        private DateTime m_cacheTime = DateTime.MinValue;

        public override void OnCompleteInitialisation()
        {
            m_profileService = GlobalDirector.Service<ProfileService>();
            m_settingsService = GlobalDirector.Service<SettingsService>();
        }

        public List<ProfileData> GetCachedProfiles()
        {
            return m_profiles;
        }

        public ProfileData GetFriendProfile(string friendID)
        {
            return m_profiles.Find(profile => profile.m_playfabID == friendID);
        }

        public void RetrieveFriendsProfile(Action<List<ProfileData>, List<ProfileData>> callback)
        {
            RetrieveProfiles((profiles) => callback.SafeInvoke(profiles, new List<ProfileData>()), false);
        }

        /// <summary>
        /// The friends who have the current game.
        /// </summary>
        public void RetrieveFriendsProfileForCurrentGame(Action<List<ProfileData>> callback, bool forceRefresh)
        {
            string gameID = GameSettings.Instance().m_gameID;
            RetrieveProfiles((profiles) => callback.SafeInvoke(profiles.FindAll(profile => profile.GetGameDetail(gameID) != null)), forceRefresh);
        }

        /// <summary>
        /// On failure the cached profiles answer.
        /// </summary>
        private void RetrieveProfiles(Action<List<ProfileData>> callback, bool forceRefresh)
        {
            // Example: with 24 caching hours and the cache filled at 10:00, calls before 10:00 the
            // next day get the cached list unless forceRefresh is set.
            if (!forceRefresh && DateTime.Now < m_cacheTime.AddHours(m_settingsService.m_friendCachingHours))
            {
                callback.SafeInvoke(m_profiles);
                return;
            }

            PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest() { IncludeFacebookFriends = true },
                (result) =>
                {
                    List<ProfileData> profiles = new List<ProfileData>();
                    // One count per friend plus one for the call after the loop. The list is then
                    // published only once every profile has answered, even when answers come back
                    // during the loop; with no friends, the final call alone publishes an empty
                    // list.
                    int pending = result.Friends.Count + 1;
                    Action onProfile = () =>
                    {
                        if (--pending == 0)
                        {
                            // The list is replaced, not filled in place, so a list handed out
                            // earlier keeps its old contents.
                            m_profiles = profiles;
                            m_cacheTime = DateTime.Now;
                            callback.SafeInvoke(m_profiles);
                        }
                    };

                    foreach (FriendInfo friend in result.Friends)
                    {
                        m_profileService.RetrieveProfile(friend.FriendPlayFabId, (profile) =>
                        {
                            if (profile != null)
                            {
                                profiles.Add(profile);
                            }
                            onProfile();
                        });
                    }
                    // Removes the extra count taken for the loop itself.
                    onProfile();
                },
                (error) => callback.SafeInvoke(m_profiles));
        }
    }
}
