using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;

namespace FrameworkOverlay
{
    public sealed class GamesPageView : PageView
    {
        // Events
        public event    Action<GameData>    OnGameSelected;

        // Serialized Fields
        [SerializeField] private Transform  m_gamesHolder;
        [SerializeField] private GameObject m_gameItemPrefab;

        // List of all the game items that we are tracking
        private List<GameItem>              m_gameItems = new List<GameItem>();

        #region Public Methods

        public void RefreshGames(List<GameData> gameList)
        {
            // Remove all the old game items
            foreach (GameItem gameItem in m_gameItems)
            {
                // Old items are unsubscribed and destroyed before new ones are made, so the list
                // holds only the current games.
                gameItem.OnSelected -= OnGamePressed;
                Destroy(gameItem.gameObject);
            }
            m_gameItems.Clear();

            // Create new game items
            foreach( GameData gameData in gameList )
            {
                // Instantiate a new game item
                GameObject  goGameItem = Instantiate(m_gameItemPrefab, m_gamesHolder) as GameObject;
                // Naming each object after its game ID makes it easy to find in the hierarchy.
                goGameItem.name = gameData.m_id;
                
                // Initialise the game item GUI
                GameItem    gameItem = goGameItem.GetComponent<GameItem>();
                gameItem.Initialise(gameData);
                gameItem.OnSelected += OnGamePressed;

                m_gameItems.Add(gameItem);
            }
        }

        #endregion

        #region Private Methods

        private void OnGamePressed( GameData gameData )
        {
            GlobalDirector.Service<AudioService>().PlaySFX("ButtonPressed");
            OnGameSelected.SafeInvoke(gameData);
        }

        #endregion
    }
}
