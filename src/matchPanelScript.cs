/*
 * Lays out the match board: five draggable question tiles, five slots and five fixed answers,
 * shuffled so no tile starts beside its answer. While dragging, UpdateDrag highlights the target,
 * TileEndDrag swaps tiles between slots, and GetNumCorrect counts tiles whose IsCorrect holds. The
 * HUD's clip events reach the board through the intro, outro, flash and answer overrides, which
 * address tiles by their current slot.
 */
using System;
using UnityEngine;

public class matchPanelScript : tilePanelScript
{
	private dragTileScript[] m_pTiles;
	private dragSlotScript[] m_pSlots;
	private matchAnswerScript[] m_pAnswers;

	private float m_fAnswerTimer;
	private bool m_bShowingAnswers;
	private bool m_bGameWon;

	private void Start()
	{

	}

	/// <summary>
	/// Slot i starts holding tile i, so tile and slot indices agree until the first swap.
	/// </summary>
	public override void Init()
	{
		base.Init();
		m_pTiles = new dragTileScript[5];
		m_pSlots = new dragSlotScript[5];
		m_pAnswers = new matchAnswerScript[5];

		for (int i = 0; i < 5; ++i)
		{
			int iTileIndex = i + 1;
			m_pTiles[i] = GameObject.Find("MatchTile_0" + iTileIndex.ToString()).GetComponent<dragTileScript>();
			m_pSlots[i] = GameObject.Find("MatchSlot_0" + iTileIndex.ToString()).GetComponent<dragSlotScript>();
			m_pAnswers[i] = GameObject.Find("MatchAnswer_0" + iTileIndex.ToString()).GetComponent<matchAnswerScript>();
			m_pAnswers[i].Setup();
			m_pTiles[i].Setup();
			m_pSlots[i].SetIndex(i);
			m_pSlots[i].SetTile(m_pTiles[i]);
		}
        // Online mode seeds through the current multiplayer game; otherwise the seed comes from
        // the clock ticks.
        if (globals.is_online_mode)
            saveDataManager.Instance.multiplayerData.GetCurrentGame().SetRandSeed();
        else
            UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
		int[] RandQuestions = globals.GetRandomQuestions(5, false);
		string[] Questions = globals.GetQuestions();
		string[] Answers = globals.GetAnswers();
		string[] ExtraData = globals.GetExtraData();
		
		// Draws the order again until no tile starts in its own slot. {1,0,3,4,2} is kept, while
		// any order with MatchOrder[i] == i, such as {0,2,1,4,3}, is redrawn.
		bool bNoMatches = false;
		//find a new set of matches if tile start in match position
		int[] MatchOrder;
        do
        {
            bNoMatches = true;
            MatchOrder = globals.GetRandomOrder(5);
            for (int i = 0; i < 5; ++i)
            {
                if (MatchOrder[i] == i)
                {
                    bNoMatches = false;
                }
            }
        }
        while (bNoMatches == false);

		// Answer i and its question come from the same RandQuestions entry. The question goes to
		// tile MatchOrder[i], which sits in a different slot, and that tile receives i as its
		// index. Only ExtraData[0] decides whether extra data is used, and the check ignores case.
		for (int i = 0; i < 5; ++i)
		{
			m_pAnswers[i].Init(Answers[RandQuestions[i]]);
			m_pTiles[MatchOrder[i]].Init(Questions[RandQuestions[i]], Answers[RandQuestions[i]], i, TileEndDrag, GameObject.Find("Canvas").GetComponent<main_MatchScript>().SortInteraction, UpdateDrag);
			if (ExtraData[0].ToUpper() != "NULL")
			{
				m_pTiles[MatchOrder[i]].SetExtraData(ExtraData[RandQuestions[i]]);
			}
		}

		HideTilesForIntro();
	}

	private void Update()
	{
		// Every 2 seconds, switches every tile between its extra data after a win, or its answer
		// after a loss. Adding 2 rather than resetting keeps the timing even when a frame
		// overshoots.
		if (m_bShowingAnswers)
		{
			m_fAnswerTimer -= Time.deltaTime;
			if (m_fAnswerTimer <= 0)
			{
                m_fAnswerTimer += 2.0f;
				for (int i = 0; i < m_pTiles.Length; ++i)
				{
					if (m_bGameWon)
					{
						m_pTiles[i].ToggleExtaData();
					}
					else
					{
						m_pTiles[i].ToggleAnswer();
					}
				}
			}
		}
	}

	public int GetNumCorrect()
	{
		int iNumCorrect = 0;
		for (int i = 0; i < m_pTiles.Length; ++i)
		{
			if (m_pTiles[i].IsCorrect())
				++iNumCorrect;
		}
		return iNumCorrect;
	}

	public void test ()
	{
		
	}

	/// <summary>
	/// Same search as GetClosestTile, but returns the vertical distance instead of the index.
	/// </summary>
	public float GetClosetTileDist(dragTileScript pTile)
	{
		float fTileCentreY = pTile.GetCentreY();
		float fClosest = -1;
		int iClosestIndex = 0;
		for (int i = 0; i < 5; ++i)
		{
			float slotY = m_pSlots[i].transform.position.y;
			float fDiff = Mathf.Abs(slotY - fTileCentreY);
			if (fClosest == -1 || fClosest > fDiff)
			{
				fClosest = fDiff;
				iClosestIndex = i;
			}
		}
		return fClosest;
	}

	/// <summary>
	/// Compares the tile's centre Y with each slot's world Y. -1 marks that no slot has been
	/// checked yet, and ties keep the lower index. For example, a centre at 100 with slots at 150
	/// and 90 gives differences 50 and 10, so the result is index 1.
	/// </summary>
	public int GetClosestTile(dragTileScript pTile)
	{
		float fTileCentreY = pTile.GetCentreY();
		float fClosest = -1;
		int iClosestIndex = 0;
		for (int i = 0; i < 5; ++i)
		{
			float slotY = m_pSlots[i].transform.position.y;
			float fDiff = Mathf.Abs(slotY - fTileCentreY);
			if (fClosest == -1 || fClosest > fDiff)
			{
				fClosest = fDiff;
				iClosestIndex = i;
			}
		}

		return iClosestIndex;
	}

	/// <summary>
	/// Clears every highlight, then highlights the tile in the nearest slot, passing the distance,
	/// unless that tile is the one being dragged.
	/// </summary>
	public void UpdateDrag(dragTileScript pTile)
	{
		int iClosestIndex = GetClosestTile(pTile);
		dragSlotScript closestSlot = m_pSlots[iClosestIndex];
		for (int i = 0; i < m_pSlots.Length; ++i)
		{
			m_pSlots[i].GetTile().SetHighlight(false, 0);
		}
		if (closestSlot.GetTile() != pTile)
			closestSlot.GetTile().SetHighlight(true, GetClosetTileDist(pTile));
	}

	public void TileEndDrag(dragTileScript pTile)
	{
		
		int iClosestIndex = GetClosestTile(pTile);
		for (int i = 0; i < m_pSlots.Length; ++i)
		{
			m_pSlots[i].GetTile().SetHighlight(false, 0);
		}
		dragSlotScript closestSlot = m_pSlots[iClosestIndex];
		// A tile dropped nearest its own slot snaps back. Otherwise the two tiles swap: both slots
		// are emptied, the displaced tile goes to the dragged tile's old slot and the dragged tile
		// to the target, and each snaps into place.
		if (closestSlot.GetTile() == pTile)
		{
			closestSlot.SnapTile();
		}
		else
		{
			dragSlotScript pOldSlot = pTile.GetSlot();
			dragTileScript pOldTile = closestSlot.GetTile();
			pOldSlot.SetTile(null);
			closestSlot.SetTile(null);
			pOldSlot.SetTile(pOldTile);
			pOldSlot.SnapTile();
			
			closestSlot.SetTile(pTile);
			closestSlot.SnapTile();
		}
	}

	/// <summary>
	/// After a win, answers cycle only if tile 0 has extra data; after a loss they always cycle.
	/// </summary>
	public override void ShowAnswers(bool gameWon = true)
	{
		for (int i = 0; i < m_pTiles.Length; ++i)
		{
			m_pTiles[i].ShowMatchAnswer();
		}
		m_bGameWon = gameWon;
		if (gameWon)
		{
			if (m_pTiles[0].HasExtraData())
			{
				m_bShowingAnswers = true;
				m_fAnswerTimer = 2.0f;
			}
		}
		else
		{
			m_bShowingAnswers = true;
			m_fAnswerTimer = 2.0f;
		}
	}

	public void ShowCorrectAnswers()
	{
		for (int i = 0; i < m_pTiles.Length; ++i)
		{
			m_pTiles[i].ShowAnswer();
		}
	}

	public void SetTilesToIdle()
	{
		for (int i = 0; i < m_pTiles.Length; ++i)
		{
			m_pTiles[i].ResetColours();
		}
	}

	public override void HideTilesForIntro()
	{
		Debug.Log("Number of Tiles: " + m_pTiles.Length);
		for (int i = 0; i < m_pTiles.Length; ++i)
		{
			m_pAnswers[i].SetReadyToAppear();
			m_pTiles[i].SetReadyToAppear();
		}
	}

	/// <summary>
	/// Indices here refer to slots, so the tile shown is whichever one sits in slot iTileIndex,
	/// while the answer is the fixed one at that position.
	/// </summary>
	public override void ShowTilesForIntro(int iTileIndex)
	{
		m_pAnswers[iTileIndex].Appear();
		m_pSlots[iTileIndex].GetTile().Appear();
	}

	public override void HideTileForOutro(int iTileIndex)
	{
		m_pAnswers[iTileIndex].Disappear();
		m_pSlots[iTileIndex].GetTile().Disappear();
	}

	public override void FlashTile(int iTileIndex)
	{
		m_pSlots[iTileIndex].GetTile().Flash();
	}

	public override void ShowAnswer(int iTileIndex)
	{
		m_pSlots[iTileIndex].GetTile().ShowAnswer();
	}

    /// <summary>
    /// Pass false to re-enable dragging.
    /// </summary>
    public override void DisableTiles(bool bDisable = true)
    {
        for(int i = 0; i < m_pTiles.Length; ++i)
        {
            m_pTiles[i].Disable(bDisable);
        }
    }
}
