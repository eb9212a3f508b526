/*
 * One friend tile in a grid. Init stores the profile, shows the name and picture, and offsets the
 * tile by its column and row. ChallengePlayer opens a confirmation popup whose OK callback creates
 * a friend game, makes it current and opens the list-start popup.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using CoreFramework;
using UnityEngine.EventSystems;
using FrameworkOverlay;
using GameAnalyticsSDK;

public class Menu_MultiplayerFriendsButton : MonoBehaviour 
{
	private ProfileData m_friendProfile;
	private Image friendPicture;

	void Start () 
	{
	}
	
	void Update () 
	{
	}

	public void Init(ProfileData friendProfile, int x, int y)
	{
		m_friendProfile			= friendProfile;
		friendPicture			= transform.Find("FriendPicture").GetComponent<Image>();
		transform.Find("FriendName").transform.Find("Text").GetComponent<Text>().text = m_friendProfile.GetDisplayName();

		// Each column moves the tile 350 units right and each row 400 down; x = 2, y = 1 adds
		// (700, -400).
		float currX				= transform.localPosition.x;
		float currY				= transform.localPosition.y;
		transform.localPosition	= new Vector3(currX+350*x, currY-400*y);

        // The Facebook picture is used only under a Facebook login when the profile has one;
        // otherwise the profile service supplies it by picture ID.
        if (GlobalDirector.Service<LoginService>().IsFacebookLogin() && friendProfile.m_facebookPicture != null)
        {
            friendPicture.sprite = friendProfile.m_facebookPicture;
        }
        else
        {
            friendPicture.sprite = GlobalDirector.Service<ProfileService>().GetProfilePicture(friendProfile.m_pictureID);
        }
    }

	public void ChallengePlayer()
	{
		if(m_friendProfile != null)
		{ 
			string displayText = m_friendProfile.GetDisplayName();
			popupManager.Instance.PopupChallengeFriend (friendPicture.sprite, displayText, okCallback);
		}
	}

	public void okCallback()
	{
		saveDataManager.Instance.multiplayerData.SetCurrentMPGame(saveDataManager.Instance.multiplayerData.CreateNewFriendGame(m_friendProfile));
		popupManager.Instance.PopupListStart();	
    }
}
