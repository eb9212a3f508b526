/*
 * Manages the ten selectTileScript tiles of the identify round. Init seeds the random generator,
 * picks ten questions, assigns them in random order to the tiles named Select_Tile_00 through
 * Select_Tile_09, and hides the tiles for the intro. The selected and correct counts feed
 * main_SelectScript.SubmitClicked. The index-based intro, outro, flash and answer calls act on
 * pairs of tiles. After ShowAnswers, Update flips every tile between question and answer every two
 * seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class wordPanelScript : tilePanelScript {

    public GameObject selectTilePrefab;
	private selectTileScript[] m_pPanels;

	float m_fAnswerTimer = 0;
	bool m_bShowingAnswers = false;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (m_bShowingAnswers)
		{
			// Two seconds are added instead of resetting the timer, so frame overshoot carries
			// over; for example, -0.01 becomes 1.99.
			m_fAnswerTimer += -Time.deltaTime;
			if (m_fAnswerTimer <= 0)
			{
				m_fAnswerTimer += 2.0f;

				for (int i = 0; i < m_pPanels.Length; ++i)
				{
					m_pPanels[i].ToggleAnswer();
				}
			}
		}
	}

    public override void Init()
    {
        base.Init();
		m_bShowingAnswers = false;
		m_fAnswerTimer = 0;

		m_pPanels = new selectTileScript[10];

		// In online mode the seed comes from the current multiplayer game instead of the clock.
		if (globals.is_online_mode)
		{
			saveDataManager.Instance.multiplayerData.GetCurrentGame().SetRandSeed();
		}
		else
		{
			Random.InitState((int)System.DateTime.Now.Ticks);
		}

        // temp holds question indices; a tile counts as correct when its index is below 10. For
        // example, index 7 is correct and 12 is not.
        int[] temp = globals.GetRandomQuestions(10, true);
		string[] questions = globals.GetQuestions();
		string[] answers = globals.GetAnswers();
		
		int[] rand = globals.GetRandomOrder(10);
		
		for (int i = 0; i < 10; ++i)
		{
			// The names run from "Select_Tile_00" to "Select_Tile_09". Setup runs before Init so
			// that the audio clips are loaded.
			m_pPanels[i] = GameObject.Find ("Select_Tile_0" + i.ToString()).GetComponent<selectTileScript> ();
			m_pPanels [i].Setup ();
			m_pPanels [i].Init (i, questions[(temp [rand [i]])], answers[(temp[rand[i]])], (temp[rand[i]]) < 10);
		}
		
        HideTilesForIntro();
    }

	public int GetNumSelected()
	{
		int count = 0;
		for (int i = 0; i < m_pPanels.Length; ++i)
		{
			if (m_pPanels [i].IsSelected ())
			{
				count++;
			}
		}

		return count;
	}

	public int GetNumCorrect()
	{
		int count = 0;
		for (int i = 0; i < m_pPanels.Length; ++i)
		{
			if (m_pPanels [i].IsCorrect ())
			{
				count++;
			}
		}

		return count;
	}

    public override void ShowAnswers(bool gameWon = true)
    {
		for (int i=0; i<m_pPanels.Length; ++i)
		{
			m_pPanels[i].ShowCorrect();
		}
		m_bShowingAnswers = true;
		// The first swap to answers happens two seconds after the results are shown.
		m_fAnswerTimer = 2.0f;
    }

	public void ShowCorrectAnswers ()
	{
		for (int i=0; i<m_pPanels.Length; ++i)
		{
			m_pPanels[i].ShowCorrectAnswer();
		}
	}

	public void ResetTileColours ()
	{
		for (int i=0; i<m_pPanels.Length; ++i)
		{
			m_pPanels[i].ResetColours();
		}
	}

    public override void HideTilesForIntro()
    {
        for (int i = 0; i < m_pPanels.Length; ++i)
        {
            m_pPanels[i].SetReadyToAppear();
        }
    }

    public override void ShowTilesForIntro(int iTileIndex)
    {
        // Each intro step covers two tiles, so indices 0 to 4 cover all ten; for example, index 3
        // acts on tiles 6 and 7.
        iTileIndex *= 2;
        m_pPanels[iTileIndex].Appear();
        m_pPanels[iTileIndex + 1].Appear();
    }

    public override void HideTileForOutro(int iTileIndex)
    {
        iTileIndex *= 2;
        m_pPanels[iTileIndex].Disappear();
        m_pPanels[iTileIndex + 1].Disappear();
    }

    public override void FlashTile(int iTileIndex)
    {
        iTileIndex *= 2;
        m_pPanels[iTileIndex].Flash();
        m_pPanels[iTileIndex + 1].Flash();
    }

    public override void ShowAnswer(int iTileIndex)
    {
        iTileIndex *= 2;
        m_pPanels[iTileIndex].ShowAnswer();
        m_pPanels[iTileIndex + 1].ShowAnswer();
    }

    public override void DisableTiles(bool bDisable = true)
    {
        for (int i = 0; i < m_pPanels.Length; ++i)
        {
            m_pPanels[i].Disable(bDisable);
        }
    }
}
