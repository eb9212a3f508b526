/*
 * Handles the options menu buttons: the audio toggle, save reset, terms page, support email,
 * profile overlay and a multiplayer account reset. The save reset needs two confirmations before
 * it wipes data and restarts from the splash scene. The multiplayer reset chains callbacks: a busy
 * popup, unlinking Facebook through the PlayFab manager, deleting the server games, then local
 * clean-up and a reload of the startup scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Firebase.Analytics;
using FrameworkOverlay;
using CoreFramework;

public class Menu_OptionsScript : MenuBaseScript
{

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        SetAudioButtonText();
    }

    public void ResetGame()
    {

        popupManager.Instance.PopupQuestion("Are you sure you want to delete your save data?",
            delegate { this.deleteYes(); },
            null,
            "YES", "NO");
    }

    public void deleteYes()
    {
        popupManager.Instance.PopupQuestion("Are you really sure you want to delete your save data?",
           delegate { this.deleteYes2(); },
           null,
           "YES", "NO");
    }

    public void deleteYes2()
    {
        saveDataManager.Instance.ResetGame();
        SceneManager.LoadScene("Splash_Logo_Screen");
    }

    public void TOS()
    {
        Application.OpenURL("https://www.publisher.example/gamespublishingEULA");
    }

    public void AudioSwitch()
    {
        saveDataManager.Instance.SettingsData.ToggleAudio();
        // The setting is toggled before the label refresh so the label stays in step. The label
        // names the action, so enabled audio shows AUDIO OFF.
        SetAudioButtonText();
        AudioManager.Instance.SetAudioMute();
    }

    void SetAudioButtonText()
    {
        if (saveDataManager.Instance.SettingsData.audio_enabled == 1)
        {
            m_Buttons[0].SetText("AUDIO OFF");
        }
        else
        {
            m_Buttons[0].SetText("AUDIO ON");
        }
    }

    public void Support()
    {

        string playfabID = GlobalDirector.Service<LoginService>().m_playFabID;
        SemanticVersion versionRecord = GameSettings.Instance().GetCurrentVersion();
        string versionString = versionRecord.ToString();
        string email = "gamesupport@publisher.example";
        // The subject includes the game name, the version and the PlayFab user ID, escaped for the
        // mailto URL.
        string subject = MyEscapeURL(GameVariables.Instance().gameName + " Support - Version: " + versionString + " - UserID: " + playfabID);
        string body = MyEscapeURL("");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void DeleteMPGames()
    {
        popupManager.Instance.PopupBusy();

        playfabManager.Instance.UnlinkFacebook(UnlinkFacebookCallback);
    }

    void UnlinkFacebookCallback(bool success)
    {
        if (success)
        {
            playfabManager.Instance.DeleteMultiplayerGames(DeleteGamesCallback);
        }
        else
        {
            // On failure nothing is deleted, and confirming the notification reloads the options
            // scene.
            popupManager.Instance.PopupNotification("UNLINK ACCOUNT FAILED", UnlinkResultOK);
        }
    }

    void DeleteGamesCallback(bool success)
    {
        // The local clean-up runs whatever success reports, and then the startup scene is
        // reloaded.
        socialManager.Instance.DeleteAllFriends();

        saveDataManager.Instance.multiplayerData.Delete();

        facebookManager.Instance.DeleteAccount();

        SceneManager.LoadScene("startup");
    }

    void UnlinkResultOK()
    {
        SceneManager.LoadScene("Menu_Options");
    }

    void friendsRecieved(bool success)
    {
        popupManager.Instance.PopupNotification("You are now logged into Facebook.", ReloadScene);
    }

    void ReloadScene()
    {
        SceneManager.LoadScene("Menu_Options");
    }

    public void ProfileClicked()
    {
        OverlayLocalDirector.ShowOverlay(PageType.Profile);
    }
}
