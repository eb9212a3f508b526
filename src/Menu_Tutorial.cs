/*
 * Tutorial screen that shows the instructions for the current level's game type and, on OK, loads
 * the game scene for that type. The types "sort", "match" and "identify" map to Sort_Game,
 * Match_Game and Select_Game. Any other type shows no screen, and OK does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu_Tutorial : MonoBehaviour
{
    public GameObject selectScreen;
	public GameObject matchScreen;
	public GameObject sortScreen;

	// Use this for initialization
	void Start ()
    {
        // All three screens start hidden, so only the one that matches the game type is shown.
        selectScreen.SetActive(false);
        sortScreen.SetActive(false);
		matchScreen.SetActive(false);

        if (globals.currentLevelDetail.gametype == "sort")
        {
            sortScreen.SetActive(true);

            return;
        }

        if (globals.currentLevelDetail.gametype == "match")
        {
			matchScreen.SetActive(true);
            return;
        }

        if (globals.currentLevelDetail.gametype == "identify")
        {
            selectScreen.SetActive(true);
            return;
        }
    }
	
	// Update is called once per frame
	void Update () {
	}

	
	public void OKClicked()
	{
        if (globals.currentLevelDetail.gametype == "sort")
        {
            SceneManager.LoadScene("Sort_Game");
            return;
        }

        if (globals.currentLevelDetail.gametype == "match")
        {
            SceneManager.LoadScene("Match_Game");
            return;
        }

        if (globals.currentLevelDetail.gametype == "identify")
        {
            SceneManager.LoadScene("Select_Game");
            return;
        }
    }
}
