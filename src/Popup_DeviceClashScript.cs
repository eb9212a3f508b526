using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Popup shown when this device conflicts with a linked account. The player either wipes local data
/// or relinks.
/// </summary>
public class popup_DeviceClashScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Delete()
    {
        // The busy popup covers the buttons until the callback loads Startup.
        popupManager.Instance.PopupBusy();
        playfabManager.Instance.DeleteMultiplayerGames(DeleteGamesCallback);
    }

    void DeleteGamesCallback(bool success)
    {
        popupManager.Instance.PopupBusyDestroy();
        // Clear the player prefs
        socialManager.Instance.DeleteAllFriends();
        saveDataManager.Instance.multiplayerData.Delete();
        facebookManager.Instance.DeleteAccount();
        // All local settings are wiped before the login type is reset, so the login type is the
        // only value written back.
        PlayerPrefs.DeleteAll();
        playfabManager.Instance.SetLoginType(logintype.none);
        PlayerPrefs.Save();
        // The cached server ID is cleared so that the next login does not reuse this device's old
        // identity.
        CoreFramework.GlobalDirector.Service<FrameworkOverlay.LoginService>().ResetPlayFabID();

        // Load Login stage
        SceneManager.LoadScene("Startup");
    }

    public void Continue()
    {
        // Settings are kept here; only the relink flag is added for Startup to act on.
        PlayerPrefs.SetInt("relink_account", 1);
        CoreFramework.GlobalDirector.Service<FrameworkOverlay.LoginService>().ResetPlayFabID();
        // Load Login stage
        SceneManager.LoadScene("Startup");
    }

}
