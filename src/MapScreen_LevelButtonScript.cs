/*
 * Drives one level tile on the map. Setup reads the level's saved state and fills in the tile's
 * label, theme text and atlas icon. The other methods play animator clips chosen by that state for
 * entering, focus, idle and exit. Setup has to run first, because it caches the parent scroll
 * snap, the map screen script and the state that every later call reads. A pointer lift reaches
 * Clicked only while the map is not scrolling. Clicked then unlocks the tile, offers a paid
 * unlock, or hands the level index to the map screen; unlocking saves the new state and reports
 * analytics.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System;
using FrameworkOverlay;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using CoreFramework;
using DG.Tweening;

public class MapScreen_LevelButtonScript : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
	/// <summary>
	/// Values stored per level in the save data's level state array. COMPLETE is a one-shot marker:
	/// Enter plays its transition and then rewrites it as COMPLETED.
	/// </summary>
	public const int LEVEL_BUTTON_STATE_LOCKED_UNAVAILABLE = 0;
	public const int LEVEL_BUTTON_STATE_LOCKED_AVAILABLE = 1;
	public const int LEVEL_BUTTON_STATE_UNLOCKED = 2;
	public const int LEVEL_BUTTON_STATE_COMPLETE = 3;
	public const int LEVEL_BUTTON_STATE_COMPLETED = 4;

	
	//UI Stuff
	private int m_iLevelIndex = 0;
	private int m_iState = 0;
	/// <summary>
	/// Set by SetFocus even while the tile is inactive, so a later Enter can pick the focus variant
	/// of its clip; Clicked ignores taps while this is false.
	/// </summary>
	private bool m_bOnFocus;
	/// <summary>
	/// Becomes true on the first Enter; until then SetFocus records focus but plays no animation.
	/// </summary>
	private bool m_bActive;
    
    private bool m_bTappedWhenStationary;
    private float m_holdTime;
    private float m_scrollPos;

    private ScrollSnapBase ScrollRectParent;
    private Menu_MapScreenScript m_Main;

    private Text m_LevelThemeText;

    //-----------------------------------------
    // Assets
    //-----------------------------------------
    public SpriteAtlas spriteAtlas;

    /// <summary>
    /// Icon numbers used for every game other than 0 and 3. With 20 entries, level index 23 wraps
    /// to 23 % 20 = 3 and gives "LEVEL_10".
    /// </summary>
    private int[] m_levelIconIndexs =
    {
        1, 3, 8, 10, 15, 21, 23, 26, 27, 34,
        41, 43, 46, 57, 58, 59, 77, 78, 82, 83,
    };
	// Use this for initialization
	void Start () 
	{
        
    }

	void Update () 
	{
	}

	public void Setup(int iLevelIndex)
	{
        // GetComponentInParent also checks this object itself, so the field stays unset when no
        // scroll snap is found.
        if(GetComponentInParent<ScrollSnapBase>() != null)
        {
            ScrollRectParent = GetComponentInParent<ScrollSnapBase>();
        }
        // Needs a Canvas ancestor that carries Menu_MapScreenScript, because taps and clicks call
        // back into it.
        m_Main = GetComponentInParent<Canvas>().GetComponent<Menu_MapScreenScript>();
        
        m_iLevelIndex = iLevelIndex;
        // iLevelIndex must lie inside the saved state array, or this lookup throws.
        m_iState = saveDataManager.gameData.LevelMapData.LevelMap_LevelStates[iLevelIndex];

        // Overrides only the in-memory state; nothing in Setup writes it back to the save data.
        if (globals.UNLOCK_ALL_LEVELS)
        {
            m_iState = LEVEL_BUTTON_STATE_UNLOCKED;
        }

        //Level Name
        int levelNum = iLevelIndex + 1;
        // Labels are 1-based, so index 0 shows "Level 1".
        transform.Find("LevelNameBG").transform.Find("LevelNameText").GetComponent<Text>().text = "Level " + levelNum;

        //Level Theme
        m_LevelThemeText = transform.Find("InfoBackground").transform.Find("Text").GetComponent<Text>();
        
        //Set state of level text
        if (m_iState == LEVEL_BUTTON_STATE_LOCKED_UNAVAILABLE)
        {
            m_LevelThemeText.text = "LOCKED";
        }
        else if (m_iState == LEVEL_BUTTON_STATE_LOCKED_AVAILABLE)
        {
            m_LevelThemeText.text = "TAP NOW TO UNLOCK";
        }
        else
        {
            // Unlocked and completed tiles show the level's theme instead of a lock message.
            m_LevelThemeText.text = globals.GetLevelTheme(m_iLevelIndex);
        }
        
        //Level Icon Sprite
        Sprite[] SpriteArray = new Sprite[1];
        string LEVEL_SPRITE_NAME = GetLevelSpriteName(iLevelIndex);
        // The one-slot array receives the first atlas sprite whose name matches, so the name from
        // GetLevelSpriteName must exist in the atlas before index 0 is read.
        spriteAtlas.GetSprites(SpriteArray, LEVEL_SPRITE_NAME);
        transform.Find("ThemeIcon").GetComponent<Image>().sprite = SpriteArray[0];
        // Sizes the icon to the sprite's own pixel rectangle rather than stretching it to the
        // prefab's size.
        transform.Find("ThemeIcon").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(SpriteArray[0].rect.size.x, SpriteArray[0].rect.size.y);
    }

    /// <summary>
    /// Game 0 uses the 1-based level number, game 3 uses the Christmas set, and others map through
    /// the icon table. For example, index 4 gives "LEVEL_5" in game 0 and "LEVEL_XMAS_5" in game 3.
    /// </summary>
    public string GetLevelSpriteName(int levelIndex)
    {
        if (globals.selected_game == 0)
        {
            int levelNum = levelIndex + 1;
            return "LEVEL_" + levelNum;
        }else if (globals.selected_game == 3)
        {
            int levelNum = levelIndex + 1;
            return "LEVEL_" + "XMAS" + "_" + levelNum;
        }
        else
        {
            //Cycle level icons if required
            levelIndex %= m_levelIconIndexs.Length; //Wraps around
            return "LEVEL_" + m_levelIconIndexs[levelIndex];
        }
    }

	/* Animation Functions */
	public void Enter()
	{
		// Marks the tile as shown, which lets SetFocus start driving focus and idle clips.
		m_bActive = true;
		switch(m_iState){
			case LEVEL_BUTTON_STATE_LOCKED_UNAVAILABLE:
				GetComponent<Animator>().Play("Locked_Enter");
				break;
			case LEVEL_BUTTON_STATE_LOCKED_AVAILABLE:
                if (m_bOnFocus)
                {
                    GetComponent<Animator>().Play("Locked_Enter_Ready_To_Unlock_Focus");
                }
                else
                {
                    GetComponent<Animator>().Play("Locked_Enter_Ready_To_Unlock");
                }
                break;
			case LEVEL_BUTTON_STATE_UNLOCKED:
                if (m_bOnFocus)
                {
                    GetComponent<Animator>().Play("Unlocked_Enter_Focus");
				}
                else 
                {
                    GetComponent<Animator>().Play("Unlocked_Enter");
				}
				break;
			case LEVEL_BUTTON_STATE_COMPLETE:
				//Unlocks next tile
				GetComponent<Animator>().Play("Unlocked_ToCompleteTransition_Enter");
                // Moves on to COMPLETED, saved, so a later Enter on this object does not replay the
                // transition and the sound.
                m_iState = LEVEL_BUTTON_STATE_COMPLETED;
                saveDataManager.gameData.SetLevelState(m_iLevelIndex, m_iState);
                AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_LEVEL_WON);

                break;
			case LEVEL_BUTTON_STATE_COMPLETED:
                if (m_bOnFocus)
                {
                    GetComponent<Animator>().Play("Complete_Enter_Focus");
                }
                else
                {
                    GetComponent<Animator>().Play("Complete_Enter");
                }
                break;

		}
	}

    /// <summary>
    /// Callback for the purchase popup opened by Clicked. It unlocks and reports the purchase only
    /// when the popup says there were enough credits; no credits are spent here.
    /// </summary>
    public void PurchaseUnlockTile(bool enoughCredits, int credits)
    {
        if (enoughCredits)
        {
            UnlockTile();
			AnalyticsManager.Instance.PurchaseLevelUnlock(m_iLevelIndex);
        }
        else
        {
        }
    }


    /// <summary>
    /// Switching the object off and on, resetting the scale and rebinding the animator puts the
    /// tile back in a clean animator state, so Transition_Unlock starts from its beginning whatever
    /// the tile was playing.
    /// </summary>
    public void UnlockTile()
	{
        //Reset Button Object (Just in Case)
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        GetComponent<Animator>().Rebind();

        //Play Unlock Animation
        GetComponent<Animator>().Play("Transition_Unlock");

        //Update Data and Text
        m_iState = LEVEL_BUTTON_STATE_UNLOCKED;
        m_LevelThemeText.text = globals.GetLevelTheme(m_iLevelIndex);
        saveDataManager.gameData.SetLevelState(m_iLevelIndex, m_iState);
        
        //Analytics
		AnalyticsManager.Instance.UnlockMapLevel(m_iLevelIndex, helper.GetCurrentTimestamp(), System.DateTime.UtcNow.ToString());
        AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_LEVEL_WON);

        

        // Index 1 is the tile labelled "Level 2", so its unlock also sends the extra ReachedLevel2
        // event. Both events log the 0-based index.
        if(m_iLevelIndex == 1)
        {
            GlobalDirector.Service<AttributionService>().LogCustomEvent("ReachedLevel2",
                new System.Collections.Generic.Dictionary<string, object>() {
                    { "Level", m_iLevelIndex}
                }
            );
        }
        GlobalDirector.Service<AttributionService>().LogCustomEvent("ReachedLevel",
            new System.Collections.Generic.Dictionary<string, object>() {
                { "Level", m_iLevelIndex}
            }
        );
    }

    /// <summary>
    /// Both locked states share one exit clip, and COMPLETE and COMPLETED share another.
    /// </summary>
    public void Exit()
	{
		switch(m_iState){
			case LEVEL_BUTTON_STATE_LOCKED_UNAVAILABLE:
				GetComponent<Animator>().Play("Locked_Exit");
				break;
			case LEVEL_BUTTON_STATE_LOCKED_AVAILABLE:
                GetComponent<Animator>().Play("Locked_Exit");
                break;
			case LEVEL_BUTTON_STATE_UNLOCKED:
				GetComponent<Animator>().Play("Unlocked_Exit");
				break;
			case LEVEL_BUTTON_STATE_COMPLETE:
			case LEVEL_BUTTON_STATE_COMPLETED:
				GetComponent<Animator>().Play("Complete_Exit");
				break;

		}
	}

	/// <summary>
	/// Focus is stored first, so it survives the early return for inactive tiles. A clip plays only
	/// when the tile is active and bSetAnim is true.
	/// </summary>
	public void SetFocus(bool bFocus, bool bSetAnim = false)
	{
		m_bOnFocus = bFocus;
		Debug.Log("Set Focus = " + bFocus);
		if (!m_bActive)
		{
			return;
		}
		if (bSetAnim)
		{
			switch (m_iState)
			{
				case LEVEL_BUTTON_STATE_LOCKED_UNAVAILABLE:
					if (m_bOnFocus)
					{
						GetComponent<Animator>().Play("Locked_Focus");
					}
					else
					{
						GetComponent<Animator>().Play("Locked_Idle");
					}
					break;
				case LEVEL_BUTTON_STATE_LOCKED_AVAILABLE:
					if (m_bOnFocus)
					{
                        GetComponent<Animator>().Play("Locked_Focus_Ready_Unlock");
					}
					else
					{
						GetComponent<Animator>().Play("Locked_Idle_Ready_Unlock");
					}
					break;
				case LEVEL_BUTTON_STATE_UNLOCKED:
					if (m_bOnFocus)
					{
                        
						GetComponent<Animator>().Play("Unlocked_Focus");
					}
					else
					{
                        
						GetComponent<Animator>().Play("Unlocked_Idle");
					}
					break;
				case LEVEL_BUTTON_STATE_COMPLETE:
				case LEVEL_BUTTON_STATE_COMPLETED:
					if (m_bOnFocus)
					{
						GetComponent<Animator>().Play("Complete_Focus");
					}
					else
					{
						GetComponent<Animator>().Play("Complete_Idle");
					}
					break;

			}
		}
	}
	/// <summary>
	/// The scroll script's PageSettled calls this with the default false, so a settled page opens
	/// only a tile that has already been given focus.
	/// </summary>
	public void Clicked(bool ignoreFocus = false)
	{
		//If Button not in focus, ignore click
		if (!m_bOnFocus && !ignoreFocus)
		{
			return;
		}

		switch(m_iState){
			case LEVEL_BUTTON_STATE_LOCKED_UNAVAILABLE:
				// With free unlocking on, the tile unlocks at once; otherwise a 25-credit purchase
				// popup routes its answer through PurchaseUnlockTile.
				if (globals.ALLOW_UNLOCK_LEVELS)
				{
					UnlockTile();				
				}
				else
				{
					popupManager.Instance.PopupPurchase("You can unlock this level by completing enough lists in the previous level, or unlock it now for 25 Credits?",PurchaseUnlockTile, 25);
				}
				break;
			case LEVEL_BUTTON_STATE_LOCKED_AVAILABLE:
				// A tile marked ready by the map screen after a won game unlocks on tap at no
				// cost.
				UnlockTile();
				break;
			case LEVEL_BUTTON_STATE_UNLOCKED:
                GetComponent<Animator>().Play("Unlocked_Touch");
                AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_LEVEL_BUTTON_2_CLICK);
                // The map screen plays its overlay outro and waits 0.9 seconds before loading the
                // level detail scene.
                m_Main.LevelSelected(m_iLevelIndex);
				break;
			case LEVEL_BUTTON_STATE_COMPLETE:
			case LEVEL_BUTTON_STATE_COMPLETED:
                GetComponent<Animator>().Play("Complete_Touch");
                AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_LEVEL_BUTTON_2_CLICK);
                m_Main.LevelSelected(m_iLevelIndex);
                break;

		}
	}
	public void OnFocus()
	{
		// Plays the ready-to-unlock focus clip whatever the tile's state.
		GetComponent<Animator>().Play("Locked_Focus_Ready_Unlock");
	}

	public void LeaveFocus()
	{
	}


	public void OnPointerUp(PointerEventData eventData)
	{
        Debug.Log(("OnPointerUp"));

        //Clicked with override for hold (just finger lift while still long pressing onto level)
        if (!m_Main.IsScrollMoving())
        {
            // Taps that end while the map is scrolling are dropped, so a swipe that finishes on a
            // tile does not open it.
            Clicked(false);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log(("OnPointerDown"));
        m_bTappedWhenStationary = !m_Main.IsScrollMoving(); //Whether the user tapped while the scroll was still
        m_holdTime = Time.time;
        m_scrollPos = m_Main.GetScrollPos();     //Save initial scroll pos for long press held delta comparison
    }

    /// <summary>
    /// When onEnter is false, Activate still sets the idle clip even when the object is being
    /// switched off, as SetVisibleRows does for every tile before it re-enables the visible rows.
    /// </summary>
    public void SetActive(bool active, bool onEnter)
    {
        gameObject.SetActive(active);
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        
        //Play the enter animation i requested to
        if (onEnter)
        {
            Enter();
        }
        else
        {
            Activate();
        }
    }

    //Plays idle animation based on current state
    public void Activate()
    {
        // Unlike Enter, this leaves COMPLETE as it is, so the completion transition still waits
        // for the next Enter.
        switch (m_iState)
        {
            case LEVEL_BUTTON_STATE_LOCKED_UNAVAILABLE:
                GetComponent<Animator>().Play("Locked_Idle");
                break;
            case LEVEL_BUTTON_STATE_LOCKED_AVAILABLE:
                GetComponent<Animator>().Play("Locked_Idle_Ready_Unlock");
                break;
            case LEVEL_BUTTON_STATE_UNLOCKED:
                GetComponent<Animator>().Play("Unlocked_Idle");
                break;
            case LEVEL_BUTTON_STATE_COMPLETE:
            case LEVEL_BUTTON_STATE_COMPLETED:
                GetComponent<Animator>().Play("Complete_Idle");
                break;
        }
    }

    public void PurchaseLevelUnlock()
    {
        // UseCredits decides affordability and spends the 25 credits in one call. When it returns
        // false, nothing is spent and the player is offered the store instead.
        if (saveDataManager.Instance.PlayerData.UseCredits(25))
        {
            UnlockTile();
        }
        else
        {
            // GoToStore runs on a yes answer; a no answer has no callback.
            popupManager.Instance.PopupQuestion("You do not have enough credits to unlock this level. Do you want to go to the Store page?", GoToStore, null);
        }
    }

    public void GoToStore()
    {
        SceneManager.LoadScene("Menu_Store");
    }
}
