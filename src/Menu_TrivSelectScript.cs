/*
 * Game selection menu that unlocks owned trivia packs and sells locked ones for credits. Buttons 0
 * and 3 are always open, and each other button i maps to pack i-1 in the save data. A locked
 * button is also unlocked if the account info lists its game ID. m_lockButtons blocks further taps
 * until a purchase popup is answered, and an unlocked game loads the map screen.
 */
using UnityEngine;
using CoreFramework;
using FrameworkOverlay;
using UnityEngine.SceneManagement;

public class Menu_TrivSelectScript : MenuBaseScript
{
	[SerializeField]
	public TrivGameButton[] m_trivGameButtons;
	
	private int m_selectedPack;
	private bool m_lockButtons = false;

	protected override void Start()
	{
		base.Start();

		m_trivGameButtons[0].Unlock();
		m_trivGameButtons[3].Unlock();

		bool checkPackPurchased = false;
		// The pack index is the button index minus one, so button 2 checks pack 1.
		for (int i = 1; i < m_trivGameButtons.Length; i++)
		{
			if (i == 3)
				continue;

			if (saveDataManager.Instance.PlayerData.IsPackPurchased(i-1) == true)
			{
				m_trivGameButtons[i].Unlock();
			}
			else
			{
				checkPackPurchased = true;
			}
		}

		// The account lookup runs only while some pack is still locked, and any owned game it
		// finds is recorded as purchased in the save data.
		if (checkPackPurchased == true)
		{
			ProfileService profileService = GlobalDirector.Service<ProfileService>();
			profileService.RetrieveAccountInfo(delegate (ProfileData profileData)
            {
                for (int i = 1; i < m_trivGameButtons.Length; i++)
				{
                    if (i == 3)
						continue;

					string gameID = m_trivGameButtons[i].m_gameID;

					if (saveDataManager.Instance.PlayerData.IsPackPurchased(i - 1) == false)
					{
						foreach (FrameworkOverlay.GameDetailData gameDetail in profileData.m_gamesDetail)
						{
							if (gameDetail.m_gameID == gameID)
							{
								saveDataManager.Instance.PlayerData.SetPackPurchased(i - 1);
								m_trivGameButtons[i].Unlock();
							}
						}
					}
				}
			}, false);	
		}
	}
	
	
	public void SelectTriv(int gameIndex)
	{
		if (m_lockButtons)
			return;
		
		m_lockButtons = true;
		
		// The chosen index is stored in globals, level data and save data before the map screen
		// loads.
		if (m_trivGameButtons[gameIndex].m_isLocked == false)
		{
			globals.selected_game = gameIndex;
			
			levelData.SelectGame(gameIndex);
			saveDataManager.SelectGameData(gameIndex);
			
			SceneManager.LoadScene("Menu_MapScreen");
		}
		else
		{
			m_selectedPack = gameIndex;
			
			string description = "TriviAlist! 2 has over 750 new general knowledge lists for you to solve. Purchase now for 250 credits?";
			if (m_selectedPack == 2)
			{
				description = "TriviAlist! Showbiz has over 900 new lists about movies, music, theatre and TV for you to solve. Purchase now for 250 credits?";
			}

			popupManager.Instance.PopupPurchase(description, PurchasePack, 250, CancelPurchase);
		}
	}
	
	public void CancelPurchase()
	{
		m_lockButtons = false;
	}
	
	/// <summary>
	/// Without enough credits nothing unlocks, but the buttons are released either way.
	/// </summary>
	public void PurchasePack(bool enoughCredits, int credits)
	{
		if (enoughCredits == true)
		{
			saveDataManager.Instance.PlayerData.SetPackPurchased(m_selectedPack-1);
			m_trivGameButtons[m_selectedPack].Unlock();
			
			AnalyticsManager.Instance.PurchaseLevelPack(m_selectedPack-1);
		}
		
		m_lockButtons = false;	
	}
}
