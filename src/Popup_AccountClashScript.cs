/*
 * Handles a clash between two account IDs shown side by side. Logout deletes the online
 * multiplayer games, then clears friends, local multiplayer data and the Facebook link before
 * restarting at Startup. Keep clears every pref and flags a relink for Startup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Popup_AccountClashScript : MonoBehaviour {

    public Text id1Text;
    public Text id2Text;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Logout()
    {
        popupManager.Instance.PopupBusy();
        playfabManager.Instance.DeleteMultiplayerGames(DeleteGamesCallback);
    }

    /// <summary>
    /// Runs whether or not the remote deletion succeeded, since success is never read.
    /// </summary>
    void DeleteGamesCallback(bool success)
    {
        socialManager.Instance.DeleteAllFriends();
        saveDataManager.Instance.multiplayerData.Delete();
        facebookManager.Instance.DeleteAccount();
        facebookManager.Instance.Logout();
        playfabManager.Instance.SetLoginType(logintype.none);
        PlayerPrefs.Save();

        // Load Login stage
        SceneManager.LoadScene("Startup");
    }

    public void Keep()
    {
        popupManager.Instance.PopupBusy();
        // DeleteAll comes first, so the relink flag set next is the only pref left.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("relink_account", 1);
        // Load Login stage
        SceneManager.LoadScene("Startup");
    }

    public void SetAccountIDS(string id1, string id2)
    {
        id1Text.text = id1;
        id2Text.text = id2;
    }

    public void Exit()
    {
        Destroy(gameObject);
    }
}
