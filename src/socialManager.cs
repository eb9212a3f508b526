/*
 * Lazily created singleton that survives scene loads and owns the friend list, picture downloads
 * and profile picture lookups. Init builds and loads the friend list and fetches the
 * ProfileService once; DeleteAllFriends clears stored friends and the guard so a later Init
 * reloads. Friend objects call LoadProfilePic, which runs a coroutine that downloads the image and
 * hands a sprite back to the friend.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using CoreFramework;
using FrameworkOverlay;

public class socialManager : MonoBehaviour
{
    const string k_profilePicturesPattern = "ProfilePictures/";
    const string k_profilePicturesFile = "ProfilePicturesManifest.json";

    static socialManager instance;
    public socialFriendList friendsList;

    bool hasInitialised = false;

    ProfileService m_profileService;

    /// <summary>
    /// Creates a new GameObject with this component on first access if none is set; Awake then
    /// keeps it across scenes.
    /// </summary>
    public static socialManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                instance = go.AddComponent<socialManager>();
            }

            return instance;
        }
    }

	public void Awake()
	{
		DontDestroyOnLoad (this);
	}

    public void Init()
    {
        if (hasInitialised)
        {
            return;
        }
        hasInitialised = true;

        friendsList = new socialFriendList();
        friendsList.Load();
        

        m_profileService = GlobalDirector.Service<ProfileService>();
    }

    /// <summary>
    /// Needs Init first, since friendsList is created there.
    /// </summary>
    public void AddFriendFromFacebook(string userName, string facebookId, string pfId )
    {
        friendsList.AddFriendFromFacebook(userName, facebookId, pfId);
    }

    public void LoadProfilePic(string sURL, socialFriend friend)
    {
        StartCoroutine(LoadImage(sURL, friend));
    }

    public void AddRandomPlayer(string FacebookID)
    {
        friendsList.AddRandomPlayer(FacebookID);
    }

    IEnumerator LoadImage(string sURL, socialFriend friend)
    {
        WWW www = new WWW(sURL);
        yield return www;

        // A failed download leaves the friend's picture unchanged; the request is disposed either
        // way.
        if (www.error == null || www.error == string.Empty)
        {
            // The sprite covers the whole texture and has its pivot at the bottom-left.
            // Each read of www.texture makes a new texture, so it is read once.
            Texture2D texture = www.texture;
            friend.SetProfilePic(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0)));
        }

        www.Dispose();
    }

    public Sprite GetMyProfilePic()
    {
        return m_profileService.GetProfilePicture();
    }

    public Sprite GetOpponentProfilePic(bool isFriendGame, string otherPlayerFBID, string otherPlayerID, int picIndex)
    {
        // Only friend games with no picture index search the cached friend profiles; a Facebook
        // picture wins when the player logged in with Facebook and one is cached, otherwise the
        // profile's picture id is used.
        if (isFriendGame && picIndex == -1)
        {
            List<FrameworkOverlay.ProfileData> friendProfiles = GlobalDirector.Service<FriendsService>().GetCachedProfiles();

            foreach (FrameworkOverlay.ProfileData data in friendProfiles)
            {
                if (data.m_playfabID == otherPlayerID)
                {
                    if (playfabManager.Instance.IsFacebookLogin() && data.m_facebookPicture != null)
                    {
                        return data.m_facebookPicture;
                    }
                    else
                    {
                        return m_profileService.GetProfilePicture(data.m_pictureID);
                    }
                }
            }
        }

        // Other games, and friend games whose opponent is not in the cache, look up the picture
        // from picIndex via MigrateAccountService.
        return m_profileService.GetProfilePicture(Trivialist.MigrateAccountService.GetPictureID(picIndex));
    }

    public void DeleteAllFriends()
    {
        if (friendsList != null)
        {
            friendsList.Delete();
        }

        hasInitialised = false;
        friendsList = null;
    }
}
