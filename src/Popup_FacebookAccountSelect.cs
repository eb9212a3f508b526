/*
 * Resolves the choice between this device's progress and the game on the Facebook account. Delete
 * wipes local prefs but keeps the Facebook ID and token, then restarts at Startup with a relink
 * flag. The keep path ends in callbacks that store the login and fetch friends before opening the
 * mode select menu. Exit logs out of Facebook and reloads the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Popup_FacebookAccountSelect : MonoBehaviour {

    public Text deleteText;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Delete()
    {
        popupManager.Instance.PopupBusy();
        // The ID and token are read before DeleteAll so they can be written back into the emptied
        // prefs.
        string id = facebookManager.Instance.GetFacebookID();
        string tok = facebookManager.Instance.GetToken();

        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("FacebookID", id);
        PlayerPrefs.SetString("FacebookToken", tok);
        playfabManager.Instance.SetLoginType(logintype.facebook);
        PlayerPrefs.Save();
        PlayerPrefs.SetInt("relink_account", 1);

        // Load Login stage
        SceneManager.LoadScene("Startup");
    }

    public void Keep()
    {
        popupManager.Instance.PopupBusy();
    }

    /* Login Callbacks */
    // Called when keeping the current game
    public void FacebookLoggedInKeep(int result, int levelNum)
    {
        string id = facebookManager.Instance.GetFacebookID();
        string tok = facebookManager.Instance.GetToken();

        PlayerPrefs.SetString("FacebookID", id);
        PlayerPrefs.SetString("FacebookToken", tok);
        playfabManager.Instance.SetLoginType(logintype.facebook);
        PlayerPrefs.Save();

        // friendsRecieved ignores its result, so the menu loads even if the friend fetch fails.
        playfabManager.Instance.GetFriends(friendsRecieved);
    }

    private void friendsRecieved(bool success)
    {
        SceneManager.LoadScene("Menu_SP_MP_Select");
    }

    public void DeviceUnlinkedKeep()
    {
        playfabManager.Instance.GetFriends(friendsRecieved);
    }

    public void FacebookLoggedIn(int result, int levelNum)
    {
        SceneManager.LoadScene("Menu_Options");
    }

    public void DeviceUnlinked()
    {
        string id = facebookManager.Instance.GetFacebookID();
        string tok = facebookManager.Instance.GetToken();

        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("FacebookID", id);
        PlayerPrefs.SetString("FacebookToken", tok);
        // Unlike Delete, this path sets link_device_id rather than relink_account before Startup
        // runs.
        PlayerPrefs.SetInt("link_device_id", 1);
        playfabManager.Instance.SetLoginType(logintype.facebook);
        PlayerPrefs.Save();

        // Load Login stage
        SceneManager.LoadScene("Startup");
    }

    public void SetOtherAccountDetails( int levelNum )
    {
        // Shown as one above the last unlocked index, so a last unlocked index of 4 reads as level
        // 5.
        int deviceLevel = saveDataManager.gameData.LevelMapData.GetLastUnlockedLevel() + 1;
        string str = "Delete the game progress on this device (on level " + deviceLevel + ")\nand adopt game linked to your Facebook account(level " + levelNum + ").";
        deleteText.text = str;
    }

    public void Exit()
    {
        Destroy(this.gameObject);
        facebookManager.Instance.Logout();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
