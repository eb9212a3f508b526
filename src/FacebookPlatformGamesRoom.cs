/*
 * Wraps Facebook SDK login. The base class caches the Facebook ID, token, username and a connected
 * flag, and saves the ID and token in PlayerPrefs. The subclass restores these on Init, starts
 * FB.Init, and holds back any Login made before FB.Init completes. Results reach the stored
 * callback as facebookManager result codes, after the username has been fetched once per ID and
 * cached under the ID plus "_UserName".
 */
using UnityEngine;
using System.Collections.Generic;

using Facebook.Unity;

public class FacebookPlatformBase
{
    /// <summary>
    /// Kept in a field because the result arrives later, from AuthCallback, GetUsernameCallback, or
    /// a Login replayed by onInitComplete.
    /// </summary>
    protected System.Action<int> m_LoginCallback;
    protected string m_FacebookID;
    protected string m_AccessToken;
    protected string m_Username = string.Empty;
    protected bool connected = false;

    public virtual void Init()
	{

	}

    /// <summary>
    /// Saves the ID and token in memory and in PlayerPrefs under "FacebookID" and "FacebookToken",
    /// where Init reads them back on the next start.
    /// </summary>
    protected void StoreFacebookID(string id, string token)
    {
        m_FacebookID = id;
        m_AccessToken = token;

        PlayerPrefs.SetString("FacebookID", m_FacebookID);
        PlayerPrefs.SetString("FacebookToken", m_AccessToken);
    }

    public virtual void Login(System.Action<int> LoginCallback, bool forceLogin = false)
    {

    }

    public virtual void Logout()
    {

    }


    public string GetFacebookID()
    {
        return m_FacebookID;
    }

    public string GetToken()
    {
        return m_AccessToken;
    }

    public string GetUsername()
    {
        Debug.Log("m_FacebookSDK GetUsername");

        return m_Username;
    }

    public virtual void InviteFriends()
    {

    }

    public bool Connected()
    {
        Debug.Log("m_FacebookSDK Connected()");

        return connected;
    }

    /// <summary>
    /// The username key is deleted while m_FacebookID still holds the ID, because the key is built
    /// from it. For example, ID "42" removes "42_UserName".
    /// </summary>
    public void DeleteAccount()
    {
        PlayerPrefs.DeleteKey("FacebookID");
        PlayerPrefs.DeleteKey("FacebookToken");
        PlayerPrefs.DeleteKey(m_FacebookID + "_UserName");

        m_Username = string.Empty;
        m_FacebookID = string.Empty;
        m_AccessToken = string.Empty;
    }
}

public class FacebookPlatformGamesRoom : FacebookPlatformBase
{
	private bool initialised = false;
	private bool loginOnInit = false;
	private bool forceLoginOnInit = false;
    
    public FacebookPlatformGamesRoom()
    {
    }

    /// <summary>
    /// Restores the cached state before FB.Init is called. The username is looked up only when an
    /// ID is stored, since its key is built from that ID.
    /// </summary>
    public override void Init()
    {
        Debug.Log("Facebook Init");

        if (PlayerPrefs.HasKey("FacebookID"))
        {
            m_FacebookID = PlayerPrefs.GetString("FacebookID");

            if (PlayerPrefs.HasKey(m_FacebookID + "_UserName"))
            {
                m_Username = PlayerPrefs.GetString(m_FacebookID + "_UserName");
            }
        }

        if (PlayerPrefs.HasKey("FacebookToken"))
        {
            m_AccessToken = PlayerPrefs.GetString("FacebookToken");
        }

        Debug.Log("Facebook Start Init");

		FB.Init(onInitComplete); 
    }

	/// <summary>
	/// Runs when FB.Init finishes. loginOnInit is cleared before the replay, so a deferred Login is
	/// replayed once, with the last callback and force flag it was given.
	/// </summary>
	public void onInitComplete()
	{
		initialised = true;

		Debug.Log("Init Complete");

        if (loginOnInit)
		{
			Debug.Log("loginOnInit");
			loginOnInit = false;
			Login( m_LoginCallback, forceLoginOnInit );
		}
	}

	/// <summary>
	/// Before initialisation only the latest request is kept, since each call overwrites the
	/// callback and the force flag.
	/// </summary>
	public override void Login(System.Action<int> LoginCallback, bool forceLogin = false)
	{
		Debug.Log("Attempting to log in");

		m_LoginCallback = LoginCallback;

		if(!initialised)
		{
			loginOnInit = true;
			forceLoginOnInit = forceLogin;

			return;
		}
		
		// A new login dialog is opened when forced, when the SDK reports no session, or when the
		// cached token is empty. Otherwise success is reported at once.
		if (forceLogin || !FB.IsLoggedIn|| m_AccessToken == string.Empty)
		{
			Debug.Log("LogInWithReadPermissions");
			var permissions = new List<string>() { "public_profile", "email", "user_friends" };
			FB.LogInWithReadPermissions(permissions, AuthCallback);
		}
		else
		{
			Debug.Log("Already logged in");
			connected = true;
			m_LoginCallback(facebookManager.FACEBOOK_LOGIN_RESULT_SUCCESS);	
		}
	}

	public override void Logout()
	{

		if (FB.IsLoggedIn) 
		{
			FB.LogOut();
		}
		connected = false;
	}

    private void AuthCallback(ILoginResult result)
    {
        Debug.Log("AuthCallback");
        Debug.Log("Error? - " + result.Error);

        // On success the new ID and token are stored first, so the username key checked below is
        // built from this user's ID.
        if (FB.IsLoggedIn) 
		{
			// Print current access token's User ID
			AccessToken accessToken = AccessToken.CurrentAccessToken;
			Debug.Log(accessToken.UserId);

            StoreFacebookID(accessToken.UserId, accessToken.TokenString);

            // When no name is cached for this ID, success waits for the name request, and
            // GetUsernameCallback reports it.
            if (!PlayerPrefs.HasKey(m_FacebookID + "_UserName"))
            {
                FB.API("me?fields=name", HttpMethod.GET, GetUsernameCallback);
            }
            else
            {
                connected = true;

                Debug.Log("AuthCallback Success");
                m_LoginCallback(facebookManager.FACEBOOK_LOGIN_RESULT_SUCCESS);
            }
		} 
		else if (result.Cancelled) 
		{
            Debug.Log("AuthCallback Cancelled");
			Debug.Log("User cancelled login");
            m_LoginCallback(facebookManager.FACEBOOK_LOGIN_RESULT_CANCELLED);
		} 
		else 
		{
            Debug.Log("AuthCallback Error:" + result.Error);

            popupManager.Instance.PopupBusyDestroy();

            popupManager.Instance.PopupNotification( result.Error );

            m_LoginCallback(facebookManager.FACEBOOK_LOGIN_RESULT_ERROR);

        }
    }

    private void GetUsernameCallback(IResult result)
    {
        // Without a name in the response (the request failed) the name is left as it is, and
        // asked for again on the next login.
        object nameObject;
        if (result.ResultDictionary != null && result.ResultDictionary.TryGetValue("name", out nameObject))
        {
            m_Username = nameObject.ToString();

            PlayerPrefs.SetString(m_FacebookID + "_UserName", m_Username);
        }

        // Connected and success are reported even when no name could be read.
        connected = true;

        m_LoginCallback(facebookManager.FACEBOOK_LOGIN_RESULT_SUCCESS);
    }

	public override void InviteFriends()
	{
        var appLinkUrl = new System.Uri("https://fb.me/APP_LINK_ID");

        var appInviteContentUrl = new System.Uri("https://www.studio.example/images/trivialist_invite_image.png");

        // The callback is optional - you can leave off the callback for the
        // Facebook default invite dialog or pass in a callback to run custom
        // code after the invite is sent.
        FB.Mobile.AppInvite(
            appLinkUrl,
            appInviteContentUrl, null);
	}
}
