using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Debug screen that jumps straight into one game scene.
/// </summary>
public class Menu_DebugGameTypeScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    //Loads Select Game Page (Quickie Trivia and Play Levels)
    public void LoadSelectGame()
    {
        // Scene names must match the build settings, or LoadScene fails at runtime.
        SceneManager.LoadScene("Select_Game");
    }

    //Loads ONLY play of Match Game
    public void LoadMatchGame()
    {
        SceneManager.LoadScene("Match_Game");
    }


    //Loads ONLY play of Sort Game
    public void LoadSortGame()
    {
        SceneManager.LoadScene("Sort_Game");
    }
}
