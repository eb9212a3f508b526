/*
 * A lazily created singleton component that owns one FacebookPlatformGamesRoom and forwards login,
 * logout, identity and invite calls to it. Login callbacks receive one of the three result codes
 * below. Instance builds the GameObject on first access, and Awake keeps it across scene loads.
 * Login, Logout, InviteFriends, GetFacebookID and GetToken need Init to have run first.
 * GetUsername, Connected and DeleteAccount return a fallback result when it has not.
 */
using UnityEngine;

using Facebook.Unity;

public class facebookManager : MonoBehaviour
{
	public const int FACEBOOK_LOGIN_RESULT_SUCCESS 	= 0;
	public const int FACEBOOK_LOGIN_RESULT_ERROR 	= 1;
	public const int FACEBOOK_LOGIN_RESULT_CANCELLED = 2;

	static private facebookManager 	instance 		= null;

	private FacebookPlatformBase m_FacebookSDK;

	// shared instance
	static public facebookManager Instance 
	{
	    // Awake runs inside AddComponent, so DontDestroyOnLoad is applied before Init creates the
	    // SDK wrapper and starts FB.Init.
	    get 
		{
	        if( instance == null )
			{
				Debug.Log("FACEBOOK INSTANCE");

		        GameObject thisObj = new GameObject();

				instance = thisObj.AddComponent<facebookManager>();

				instance.Init();
			}
			

	        return instance;
	    }
	}

//=============================================================
//	INITIALISATION / RELEASE
//=============================================================

	public void Init()
	{
		// Later calls keep the existing wrapper, so FB.Init starts at most once per manager.
		if( m_FacebookSDK == null )
		{
			m_FacebookSDK = new FacebookPlatformGamesRoom();
			m_FacebookSDK.Init();
		}
	}

	/// <summary>
	/// True once Init has created the wrapper.
	/// </summary>
	public bool Supported()
	{
		if( m_FacebookSDK != null)
		{
			return true;
		}
		return false;
	}
	
//=============================================================
//	UPDATE
//=============================================================

	void Start()
	{
		
	}

	void Update()
	{
			
	}

	public void Awake()
	{
		DontDestroyOnLoad(this);
	}

//=============================================================
//	PUBLIC METHODS
//=============================================================

	public void Login(System.Action<int> LoginCallback, bool forceLogin = false)
	{
		m_FacebookSDK.Login( LoginCallback, forceLogin );
	}

	public void Logout()
	{
		m_FacebookSDK.Logout();
	}

	public string GetFacebookID()
	{
		return m_FacebookSDK.GetFacebookID();
	}

	public string GetToken()
	{
		return m_FacebookSDK.GetToken();
	}

	public string GetUsername()
	{
		Debug.Log("FACEBOOK GetUsername");
		if(m_FacebookSDK == null)
		{
			Debug.Log("m_FacebookSDK NULL");
			return string.Empty;
		}

		return m_FacebookSDK.GetUsername();
	}

	public void InviteFriends()
	{
		m_FacebookSDK.InviteFriends();
	}

	public bool Connected()
	{
		Debug.Log("Connected()");
		if(m_FacebookSDK == null)
		{
			Debug.Log("m_FacebookSDK is null");

			return false;
		}

		return m_FacebookSDK.Connected();
	}

	public void DeleteAccount()
	{
		if(m_FacebookSDK != null)
		{
			m_FacebookSDK.DeleteAccount();
		}
	}
}
