/*
 * Multiplayer level detail screen: Start initialises globals if needed, clears the single-player
 * flag and initialises the tile panel in multiplayer mode with no owner script; popup and
 * start-level requests go to the panel.
 */
using UnityEngine;
using CoreFramework;
using FrameworkOverlay;
using GameAnalyticsSDK;


public class levelDetailScript_MP : MonoBehaviour
{
	private LevelDetail_PanelScript m_pPanel;
	
	// Use this for initialization
	void Start () 
	{
		if(!globals.initialized)
		{
			globals.initalise ();
			levelData.LoadLevelData ();
		}

		globals.is_single_player = false;
		m_pPanel = GameObject.Find ("Tile_Panel").GetComponent<LevelDetail_PanelScript> ();

		Init ();
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	private void Init()
	{
		m_pPanel.Init (true, null);
	}

	public void UpdateTurnDisplay()
	{
		
	}

	public void PostResult(int m_iIndex)
	{
		
	}

	public void ClickedTile()
	{
		
	}

	public void ShowPopup(levelDetail_TileScript tileClicked)
	{
		m_pPanel.ShowPopup (tileClicked);
	}

	public void StartLevel(levelDetail_TileScript tileClicked)
	{
		m_pPanel.StartLevel ();
	}

	public void StartLevelWideTile(levelDetailTile_Wide_Script tileClicked)
	{
		
	}
}
