/*
 * Fills a vertical snap scroller with eighteen achievement tiles and tracks the tile in focus.
 * SetFocusLevel must run before Init to change the starting page, and PageSettled updates the
 * focus as the user scrolls.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using CoreFramework;
using UnityEngine.EventSystems;
using GameAnalyticsSDK;

public class Menu_AchievmentsScrollScript : MonoBehaviour
{
    public GameObject achievementPrefab;
    private VerticalScrollSnap m_ScrollBar;

    private Menu_AchievementsButtonScript[] m_Tiles;

    private int m_iButtonInFocus;

	// Use this for initialization
	void Start ()
	{
    }

	public void Init()
	{
		// Globals and level data are loaded only if not yet initialised.
		if (!globals.initialized)
		{
			globals.initalise ();
			levelData.LoadLevelData ();
		}

		m_ScrollBar = GetComponent<VerticalScrollSnap> ();
		int NUM_TILES = 18;

		m_Tiles = new Menu_AchievementsButtonScript[NUM_TILES+4];

		int iNumAchievements = NUM_TILES;

		for (int i=iNumAchievements-1; i>=0 ; i--)
		{
            GameObject tile = Instantiate(achievementPrefab);
            m_ScrollBar.AddChild(tile);
            m_Tiles[i] = tile.GetComponent<Menu_AchievementsButtonScript>();
			m_Tiles[i].Setup (i);
		}		

		// Page and focus are mirrored: page = 18 - focus - 1, so the default focus 0 opens page 17
		// and focus 17 opens page 0.
		m_ScrollBar.SetPage(NUM_TILES - m_iButtonInFocus -1);

		m_ScrollBar.UpdateLayout ();		
	}

	public void SetFocusLevel(int iLevel)
	{
		m_iButtonInFocus = iLevel;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void TriggerEnterTiles()
	{
		int numTiles = 18;
		for (int i = 0; i < numTiles; i++)
		{

		}
	}

	public void TriggerExitTiles()
	{
		int numTiles = 18;
		for (int i = 0; i < numTiles; i++)
		{
		}
	}

	public void ScrollMoving()
	{
	}

	public void PageChanged(int page)
	{
	}

	public void PageSettled(int page)
	{
		// Inverse of the mapping in Init; settling on page 17 sets focus 0, and page 0 sets focus
		// 17.
		m_iButtonInFocus = 18 - page - 1;
	}
}
