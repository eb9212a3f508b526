/*
 * Runs the profile setup screen. It fills the display name and picture from PlayFab and social
 * data, and for Facebook logins swaps the name field for a read-only label. A changed name is
 * saved through PlayFab under a busy popup. The result callback either reports an error or
 * restores the banner ad and opens the online multiplayer menu.
 */
using UnityEngine;
using CoreFramework;
using UnityEngine.UI;
using FrameworkOverlay;
using UnityEngine.SceneManagement;

public class Menu_ProfileScript : MenuBaseScript {
	public InputField DisplayNameInput;
	public Image playerProfilePic;
	public GameObject BlockedInput;
	public Text BlockedText;
	public GameObject facebookGreyedIcon;

	private GameObject busyPopup;

	private string storedUserName;

	protected override void Start()
    {
		GlobalDirector.Service<AdService>().HideBanner();
		// The greyed Facebook icon is hidden only for Facebook logins.
		if(playfabManager.Instance.IsFacebookLogin())
		{
			facebookGreyedIcon.SetActive(false);
		}
		storedUserName = playfabManager.Instance.GetDisplayName ();
		if (storedUserName != string.Empty) {
			DisplayNameInput.text = storedUserName;
		}

		Sprite profilePic = socialManager.Instance.GetMyProfilePic();
		if(profilePic != null) {
			playerProfilePic.sprite = profilePic;			
		}

		// Facebook players cannot edit their name; BlockedInputClicked explains why when the label
		// is tapped.
		if (playfabManager.Instance.IsFacebookLogin ()) {
			DisplayNameInput.gameObject.SetActive (false);
			BlockedInput.SetActive(true);

			BlockedText.text = storedUserName;
		}
	}

	public void BlockedInputClicked()
	{
		popupManager.Instance.PopupNotification ("This is your Facebook name. To use a different name, logout of Facebook.", null);
	}

	public void SaveDisplayName()
	{
		string userName = DisplayNameInput.text;
		
		if(userName == string.Empty)
		{
			popupManager.Instance.PopupNotification("You must enter a name", null);
			return;
		}
		
		// An unchanged name skips the server call and returns straight to the mode select menu.
		if(userName != storedUserName)
		{
			busyPopup = popupManager.Instance.PopupBusy(string.Empty);
			playfabManager.Instance.SetDisplayName (userName, DisplayNameSetResult);
		}
		else
		{
			SceneManager.LoadScene("Menu_SP_MP_Select");
		}
	}

	public void ExitClicked()
	{
		SceneManager.LoadScene("Menu_SP_MP_Select");
	}

	public void DisplayNameSetResult(int result)
	{
		// A result of 0 is treated as failure; the screen stays open so the player can try again.
		if (result == 0) {
			Destroy(busyPopup);

			popupManager.Instance.PopupNotification("An error has ocurred, please try again later.", null);
		}
		else
		{
			GlobalDirector.Service<AdService>().ShowBanner();

			SceneManager.LoadScene("Menu_MultiplayerOnline");
		}
	}

	public void SetProfilePic(int index)
	{
		// Button 3 picks the Facebook picture, which is applied only for Facebook logins. Other
		// buttons store their index plus one, so button 0 stores 1, because 0 is the Facebook
		// picture.
		if(index == 3)
		{
			if (playfabManager.Instance.IsFacebookLogin()) {
				playfabManager.Instance.SetProfilePicIndex(0);
			}

		}
		else
		{
			playfabManager.Instance.SetProfilePicIndex(index + 1);
		}

		Sprite profilePic = socialManager.Instance.GetMyProfilePic();
		if (profilePic != null) {
			playerProfilePic.sprite = profilePic;			
		}
	}

	public void SetFacebookPic()
	{
		playfabManager.Instance.SetProfilePicIndex (0);

		Sprite profilePic = socialManager.Instance.GetMyProfilePic ();
		if (profilePic != null) {
			playerProfilePic.sprite = profilePic;			
		}
	}

	private void LoginCallback(int result, int otherAccountLevelNum)
	{
		Debug.Log("POPUP FACEBOOK LoginCallback result: " + result);
		// Result 1 fetches friends, then confirms and reloads this screen; result 2 reports a
		// cancel; other results show nothing.
		if(result == 1)
		{
			playfabManager.Instance.GetFriends(friendsRecieved);
		} 
		else if(result == 2)
		{
			popupManager.Instance.PopupNotification("Log into Facebook cancelled.", ReloadScene);
		}
	}

	private void friendsRecieved(bool success)
	{
		popupManager.Instance.PopupNotification("You are now logged into Facebook.", ReloadScene);
	}

	private void ReloadScene()
	{
		SceneManager.LoadScene("Menu_ProfileSetup");
	}

	public void ProfileClicked()
	{
		SceneManager.LoadScene("Menu_ProfileSetup");
	}
}
