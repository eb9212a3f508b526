/*
 * Shows one player's name and round tokens, reading the slot given by playerIndex from the current
 * game. Init must run before AddToken, because it zeroes the token count and hides both counters.
 * AddToken shows the next counter, marks it as a loss when Win is false, and counts it either way,
 * so GetRoundsWon includes draws and losses.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_PlayerProfile: Menu_PlayerProfileBase {

    public GameObject[] counters;

    private int m_iNumTokens;

    // Use this for initialization
    protected override void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void AddToken(bool showImmediate = false, bool Win = true)
    {
        if(!Win){
            counters[m_iNumTokens].transform.Find("Loss").gameObject.SetActive(true);
        }
        ShowCounter(m_iNumTokens, showImmediate);
        m_iNumTokens++;
    }

    public int GetRoundsWon()
    {
        return m_iNumTokens;
    }

    public void Init()
    {
        m_iNumTokens = 0;
        multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();

        if (game.m_sPlayerPlayfabIds[playerIndex] != string.Empty)
        {
            transform.Find("Text").GetComponent<Text>().text = game.m_sPlayerNames[playerIndex];
        }
        else
        {
            transform.Find("Text").GetComponent<Text>().text = string.Empty;
        }

        //Reset Positions
        counters[0].SetActive(false);
        counters[0].transform.Find("Loss").gameObject.SetActive(false);
        counters[1].SetActive(false);
        counters[1].transform.Find("Loss").gameObject.SetActive(false);
    }

    public void ShowCounter(int counterIndex, bool showImmediate)
    {
        counters[counterIndex].SetActive(true);
        // Showing a counter immediately skips the appear animation; the results screen does this
        // for tokens from earlier rounds.
        if (!showImmediate)
            counters[counterIndex].GetComponent<Animator>().Play("CounterAnimation_Idle_Appear");
    }
}
