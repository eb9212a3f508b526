using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

using FrameworkOverlay;
using CoreFramework;
using GameAnalyticsSDK;
using TMPro;
using Firebase.Analytics;

public class MainMenu_Script : MenuBaseScript
{    
    [SerializeField]
    private OverlayButtonComponent m_overlayButton = null;

    [SerializeField]
    private Animator m_crossPromoAnimator = null;

    [SerializeField]
    private Animator m_starterpackPromoAnimator = null;

    [SerializeField]
    private GameObject m_starterpackObject = null;

    [SerializeField]
    private GameObject m_starterpackPopup = null;

    [SerializeField]
    private TextMeshProUGUI   m_timerText = null;

    private Image fbImage;
    private WWW wwwData;
	
    protected override void Start()
    {
		base.Start();

        FirebaseAnalytics.LogEvent("enter_main_menu");

        GameObject.Find ("EXIT").gameObject.SetActive (false);
        saveDataManager.Instance.promoData.SetInstalled();

        if(MusicPlayer.Instance != null)
        {
            MusicPlayer.Instance.PlayFrontendMusic(true);
        }

        m_Buttons[0].PulseIcon();
        m_Buttons[1].PulseIcon();

        GlobalDirector.Service<MultiplayerService>().OnFriendChallenged += OnFriendChallenged;
        GlobalDirector.Service<AttributionService>().ListenForRewards(null);

        UserMessageService userMessages = GlobalDirector.Service<UserMessageService>();
        if(userMessages.HasNews())
        {
            userMessages.DisplayFirstMessage();
        }

#if UNITY_IOS || UNITY_ANDROID && !SUBCONTINENT_BUILD
        if(saveDataManager.Instance.PlayerData.HasPurchased())
        {
#endif
            m_starterpackObject.SafeSetActive(false);
            m_crossPromoAnimator.PlayAnimation("Intro");
#if UNITY_IOS || UNITY_ANDROID && !SUBCONTINENT_BUILD 
        }
        else
        {
            m_starterpackPromoAnimator.PlayAnimation("Intro");
        }
#endif

#if UNITY_IOS || UNITY_ANDROID && !SUBCONTINENT_BUILD
        m_starterpackPopup.SafeSetActive(false);
#endif

        GlobalDirector.Service<AdService>().ShowBanner();

#if UNITY_IOS || UNITY_ANDROID && !SUBCONTINENT_BUILD
        m_starterpackPopup.GetComponent<starterPackPopup>().OnPurchasePackSuccess += () =>
        {
            m_starterpackObject.SafeSetActive(false);
            m_crossPromoAnimator.PlayAnimation("Intro");
        };
#endif
    }

    void OnDestroy()
    {
        if (GlobalDirector.HasInstance())
        {
            GlobalDirector.Service<AttributionService>().StopListeningForRewards();
        }
    }

    IEnumerator LoadImage(string sURL)
    {
        WWW www = new WWW(sURL);
        yield return www;
        fbImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
    }

	protected override void Update()
	{
		if(GlobalDirector.Service<ConnectionService>().m_isOnline && saveDataManager.Instance.multiplayerData.HasPlayableGames())
		{
			GetComponent<Animator> ().Play ("Menu_New_Icon");
		}
		else
		{
			GetComponent<Animator> ().Play ("MainMenu_Animator");
		}

        UpdateTimerText();
    }

	public void StartSinglePlayer()
	{
	}

	public void OptionsClicked()
	{
		SceneManager.LoadScene ("Menu_Options");
	}

	public void LeaderboardsClicked()
	{
        OverlayLocalDirector.ShowOverlay(FrameworkOverlay.PageType.Leaderboard);
    }

    public void MultiplayerClicked()
	{
		//Attempt to reconnect
		if(!GlobalDirector.Service<LoginService>().IsConnected())
		{
			popupManager.Instance.PopupQuestion ("You are currently in offline mode. Do you wish to reload and connect online?", offlineYes, offlineNo, "YES", "NO");
		}
		else
		{
            if (!GlobalDirector.Service<ProfileService>().HasProfile())
            {
                var handle = (GlobalDirector.Service<PopupService>().QueuePopup("PopupYesNo", true) as PopupYesNoView);
                handle.SetHeaderText("No profile");
                handle.SetBodyText("You need a profile to play against other players. Do you want to set one up now?");
                handle.OnPopupDecided += (confirmed) =>
                {
                    if (confirmed)
                    {
                        OverlayLocalDirector.ShowOverlay(PageType.Profile);
                    }
                };
            }
            else
            {
                SceneManager.LoadScene("Menu_MultiplayerOnline");
            }
		}
	}

	public void OnAchievementsClicked()
	{
        OverlayLocalDirector.ShowOverlay(PageType.Achievements);
    }

	private void offlineYes()
	{
        SceneManager.LoadScene ("Startup");
	}

	private void offlineNo()
	{
        SceneManager.LoadScene ("Menu_SP_MP_Select");
	}

	private void OnFriendChallenged(string friendID)
	{
        ProfileData friendProfile = GlobalDirector.Service<FriendsService>().GetFriendProfile(friendID);
		saveDataManager.Instance.multiplayerData.SetCurrentMPGame(saveDataManager.Instance.multiplayerData.CreateNewFriendGame(friendProfile));
		popupManager.Instance.PopupListStart();     
     }

    /* StarterPack */
    private const string k_keyStarterPackTimestamp  = "StarterPackTS2";
    private const int STARTERPACK_TIME              = 2 * 24 * 60 * 60;

    [SerializeField]
    private int m_timeStamp = 0;

    public void UpdateTimerText()
    {
        if(PlayerPrefs.HasKey(k_keyStarterPackTimestamp))
        {
            m_timeStamp = PlayerPrefs.GetInt(k_keyStarterPackTimestamp);
        }
        else
        {
            PlayerPrefs.SetInt(k_keyStarterPackTimestamp, playfabManager.Instance.GetEstimatedServerTimestamp());
        }
        
        int iCurrentTime    = playfabManager.Instance.GetEstimatedServerTimestamp();
        int iElpsedTime     = iCurrentTime - m_timeStamp;
        int iRemainTime     = STARTERPACK_TIME - iElpsedTime; 

        if(iRemainTime > 0)
        {
            if(iRemainTime >= 3600) //one hour
            {
                int iHours          = iRemainTime /3600;
                string countLabel   = iHours.ToString() + " Hours";

                if(iHours == 1)
                    countLabel      = iHours.ToString() + " Hour";

                m_timerText.text    = "ENDING IN: " + countLabel;
            }
            else
            {
                System.TimeSpan t   = System.TimeSpan.FromSeconds(iRemainTime);
                string timer        = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);

                m_timerText.text    = "ENDING IN: " + timer;
            }
        }
        else
        {
            PlayerPrefs.SetInt(k_keyStarterPackTimestamp, playfabManager.Instance.GetEstimatedServerTimestamp());
            
            UpdateTimerText();
        }
    }
}
