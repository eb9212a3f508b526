/*
 * Displays the game detail page and turns its clicks into events for the controller. Tapping the
 * game item raises OnStorePressed. RefreshFriends builds one friend card for each friend game
 * entry that matches the shown game, and tapping a card raises OnFriendSelected. Both events play
 * a button sound first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using TMPro;

namespace FrameworkOverlay
{
    public sealed class GameDetailPageView : PageView
    {
        // Events
        public event    Action<GameData> OnStorePressed;
        public event    Action<ProfileData> OnFriendSelected;

        // UI stuff
        public TextMeshProUGUI  m_gameDescription;
        public ScrollRect       m_gameDescriptionScrollRect;
        public GameItem         m_gameItem;

        // Serialized Fields
        [SerializeField] private GameObject     m_friendsObject;
        [SerializeField] private Transform      m_friendsHolder;
        [SerializeField] private GameObject     m_friendCardPrefab;
        [SerializeField] private GameObject     m_storeButtonHolder;

        // Instantiated friends objects that we need to destroy
        private List<GameObject> m_friends  = new List<GameObject>();

        #region Public Properties

        public GameObject FriendsObject {  get { return m_friendsObject; } }

        #endregion

        #region Mono Methods

        /// <summary>
        /// Subscribes once when the object starts, so tapping the game item on this page always
        /// acts as a store press.
        /// </summary>
        public void Start()
        {
            m_gameItem.OnSelected += OnSelected;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Old cards are destroyed before new ones are made, so repeated refreshes do not pile up
        /// cards.
        /// </summary>
        public void RefreshFriends( List<ProfileData> profiles, GameData gameData )
        {
            // Get rid of the old profiles
            foreach(GameObject go in m_friends )
            {
                Destroy(go);
            }
            m_friends.Clear();

            // Add the new profiles
            foreach( ProfileData profile in profiles )
            {
                // Check if this friend has played this game
                foreach( GameDetailData gamedetailData in profile.m_gamesDetail )
                {
                    // A card is added for each matching GameDetailData entry, so a profile listing
                    // the same game ID twice gets two cards and a profile with no match gets none.
                    if( gamedetailData.m_gameID == gameData.m_id  )
                    {
                        GameObject go = Instantiate(m_friendCardPrefab, m_friendsHolder);
                        ProfileItem profileItem = go.GetComponent<ProfileItem>();
                        profileItem.Initialise(profile, gameData.m_id, true);
                        profileItem.OnSelected += OnFriendPressed;
                        m_friends.Add(go);
                    }
                }
            }
        }

        public void SetStoreButtonVisible( bool visible )
        {
            m_storeButtonHolder.SafeSetActive(visible);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Plays the button sound, then forwards the game to OnStorePressed listeners.
        /// </summary>
        private void OnSelected(GameData gameData)
        {
            GlobalDirector.Service<AudioService>().PlaySFX("ButtonPressed");
            OnStorePressed.SafeInvoke(gameData);
        }

        private void OnFriendPressed( ProfileData profileData )
        {
            GlobalDirector.Service<AudioService>().PlaySFX("ButtonPressed");
            OnFriendSelected.SafeInvoke(profileData);
        }

        #endregion
    }
}
