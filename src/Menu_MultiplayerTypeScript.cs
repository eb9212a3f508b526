using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Entry points for the three multiplayer modes; only the random-match choice loads a scene.
/// </summary>
public class Menu_MultiplayerTypeScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SelectLocal()
    {
    }

    public void SelectRandom()
    {
        SceneManager.LoadScene("Menu_JoinRandomGame");
    }

    public void SelectFriend()
    {
    }
}
