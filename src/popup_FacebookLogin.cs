/*
 * Runs the Facebook login popup. Exit and the profile button load other menus. The login callback
 * fetches friends, then shows a notice whose OK opens the online multiplayer menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class popup_FacebookLogin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ExitClicked()
    {
        SceneManager.LoadScene("Menu_SP_MP_Select");
    }

    public void FacebookLoginClicked()
    {
    }

    private void LoginCallback(int result, int otherAccountLevelNum)
    {
        // A result of 1 leads to the friend fetch and 2 back to the mode select menu; any other
        // value leaves the popup open.
        Debug.Log("POPUP FACEBOOK LoginCallback result: " + result);
        // Logged into facebook
        if (result == 1)
        {
            // Load friends
            playfabManager.Instance.GetFriends(friendsRecieved);
        }
        else if (result == 2)
        {
            SceneManager.LoadScene("Menu_SP_MP_Select");
        }
    }

    public void FacebookProfileClicked()
    {
        SceneManager.LoadScene("Menu_ProfileSetup");
    }

    private void friendsRecieved(bool success)
    {
        popupManager.Instance.PopupNotification("You are now logged into Facebook.", ReloadScene);
    }

    private void ReloadScene()
    {
        SceneManager.LoadScene("Menu_MultiplayerOnline");
    }
}
