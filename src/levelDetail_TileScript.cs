/*
 * One level tile: it holds its grid position, save index, level data, state and animator, and
 * turns taps into panel or screen actions. A first tap shows the subject name, and a second tap
 * acts on the tile's state: it starts a level, offers free play or opens the lost-tile popup. Lost
 * tiles open the popup on every tap. SetState maps each state to an animation, and
 * CheckForTileUnlock moves lost tiles to unlocked in the save data once their wait is over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class levelDetail_TileScript : MonoBehaviour {
	
	LevelDetail_IconScript m_Icon;
    System.Action<int> m_animEndCallback;

    int m_iIndex;
    int m_iRow;
    JsonLevelData m_LevelData;
    public GameObject[] stars;
    Vector2 m_vGridPos;

    bool m_bTextShown;
    Text m_Text;

    bool m_bActive;
    int m_iColourScheme;
    bool m_bIsMP;

    Animator m_Animation;
    int m_iTileState;
    public const int TILE_STATE_LOCKED = 0;
    public const int TILE_STATE_WON = 1;
    public const int TILE_STATE_LOST = 2;
    public const int TILE_STATE_UNLOCKED = 3;

    public GameObject starBurst;

    AndroidAudioClip audioLevelButton1Click;
    AndroidAudioClip audioLevelButton2Click;
    AndroidAudioClip audioLevelWon;
    AndroidAudioClip audioNewLevelsUnlocked;

    LevelDetail_PanelScript m_pPanel;

    // Use this for initialization
    void Start()
	{
        // Stars start hidden; SetStars only turns them on.
        for(int i = 0; i < stars.Length;++i)
        {
            stars[i].SetActive(false);
        }


        audioLevelButton1Click = AudioManager.Instance.GetAndroidClip(AudioManager.AUDIO_CLIP_LEVEL_BUTTON_1_CLICK);
        audioLevelButton2Click = AudioManager.Instance.GetAndroidClip(AudioManager.AUDIO_CLIP_LEVEL_BUTTON_2_CLICK);
        audioLevelWon = AudioManager.Instance.GetAndroidClip(AudioManager.AUDIO_CLIP_LEVEL_WON);
        audioNewLevelsUnlocked = AudioManager.Instance.GetAndroidClip(AudioManager.AUDIO_CLIP_NEW_LEVEL_UNLOCKED);

        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        // The pointer-down listener is added at runtime, so the tile object needs an EventTrigger
        // component.
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);
    }

    public void Init(int iIndex, int iRow, JsonLevelData levelData, bool isMP, LevelDetail_PanelScript panel)
	{
        m_pPanel = panel;

        m_Animation = GetComponent<Animator>();

        m_bActive = false;
        m_bIsMP = isMP;
        // Starts locked (0). The panel sets the real state later through SetState.
        m_iTileState = 0;
        m_bTextShown = false;
        m_LevelData = levelData;
        m_iIndex = iIndex;
        m_iRow = iRow;
        m_Text = transform.Find("Text").GetComponent<Text>();
        m_Icon = transform.Find("Icon").GetComponent<LevelDetail_IconScript>();
        m_Icon.Init(m_LevelData.subject);
        transform.Find("PlayButton").gameObject.SetActive(false);

        // Init reads globals.levelMap_SelectedLevel, so that value must be set before the panel
        // calls Init.
        CheckForTileUnlock(false);
    }

    public int GetIndex()
    {
        return m_iIndex;
    }

    public void SetStars(int numStars)
    {
        // Never hides stars, so a lower count keeps the ones already shown; numStars beyond
        // stars.Length throws.
        for(int i = 0; i < numStars; ++i)
        {
            stars[i].SetActive(true);
        }
    }

    public void PauseAnim(bool bPause)
    {
        if (bPause == true)
        {
            // Speed 0 freezes the current animation frame; 1 resumes normal playback.
            GetComponent<Animator>().speed = 0;
        }
        else 
        {
            GetComponent<Animator>().speed = 1.0f;
        }
    }

    public void SetState(int iState, bool bAnimate = false)
    {

        m_iTileState = iState;

        // TILE_STATE_LOCKED has no case, so setting it leaves the current animation running.
        switch (m_iTileState)
        {
            case TILE_STATE_WON:
                if (bAnimate)
                {
                    GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Success");
                    audioLevelWon.Play();
                }
                else
                {
                    GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Success_Idle");
                }
                break;
            case TILE_STATE_LOST:
                if (bAnimate)
                {
                    GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Failed");
                }
                else
                {
                    GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Failed_Idle");
                }
                break;
            case TILE_STATE_UNLOCKED:
                if (bAnimate)
                {
                    GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Selectable");
                    audioNewLevelsUnlocked.Play();
                }
                else
                {
                    GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Selectable_Loop");
                }
                break;
        }
    }

    public int GetState()
    {
        return m_iTileState;
    }

    // Update is called once per frame
    void Update()
    {
    }
    


    public void OnPointerDownDelegate(PointerEventData data)
    {
        // Taps are ignored unless the panel's board is running.
        if (m_pPanel.IsAnimating())
        {
            return;
        }

        if (m_bTextShown == false)
        {
            GetComponentInParent<Canvas>().GetComponent<levelDetailScript>().ClickedTile();

            // Lost tiles never set m_bTextShown, so every tap on them opens the unlock popup
            // again.
            if (m_iTileState == TILE_STATE_LOST)
            {
                GetComponentInParent<Canvas>().GetComponent<levelDetailScript>().ShowPopup(this);
                audioLevelButton1Click.Play();
            }
            else
            {
                if (m_iTileState == TILE_STATE_WON)
                {
                    m_Text.text = m_LevelData.subject.ToUpper() + " - PASSED";
                }
                else if (m_iTileState == TILE_STATE_UNLOCKED || m_iTileState == TILE_STATE_LOCKED)
                {
                    m_Text.text = m_LevelData.subject.ToUpper();
                    transform.Find("PlayButton").gameObject.SetActive(true);
                }

                m_Icon.Hide(true);
                m_bTextShown = true;
                audioLevelButton1Click.Play();
            }
        }
        else 
        {
            audioLevelButton2Click.Play();
            if (m_iTileState == TILE_STATE_LOST)
            {
                GetComponentInParent<Canvas>().GetComponent<levelDetailScript>().ShowPopup(this);
            }
            else if(m_iTileState == TILE_STATE_WON)
            {
                popupManager.Instance.PopupQuestion("This list has been completed. Play again just for fun?", 
                    StartFreePlayGame, null, "YES", "NO");
            }
            else if (m_iTileState == TILE_STATE_UNLOCKED)
            {
                // The chosen list is put in globals before StartLevel, and freePlayMode is false
                // so that the result counts toward progress.
                globals.levelDetail_currentList = m_iIndex;
                globals.currentLevelDetail = m_LevelData;
                globals.freePlayMode = false;

                // set chosen level list
                GetComponentInParent<Canvas>().GetComponent<levelDetailScript>().StartLevel(this);
            }
            else
            {
                GetComponentInParent<Canvas>().GetComponent<levelDetailScript>().ShowPopup(this);
            }
        }
	}

    /// <summary>
    /// Replays a won list with freePlayMode set, which makes the panel skip the progress stages
    /// when the player returns.
    /// </summary>
    public void StartFreePlayGame()
    {
        globals.levelDetail_currentList = m_iIndex;
        globals.currentLevelDetail = m_LevelData;
        globals.freePlayMode = true;

        GetComponentInParent<Canvas>().GetComponent<levelDetailScript>().StartLevel(this);
    }

    public int GetRow()
    {
        return m_iRow;
    }

    public void SetGridPos(int x, int y)
    {
        m_vGridPos = new Vector2(x, y);
    }

    public Vector2 GetGridPos()
    {
        return m_vGridPos;
    }


    public void Deselect()
    {
        // Returns early if the text is not shown, so repeated calls do no work.
        if (m_bTextShown == false)
        {
            return;
        }

        m_Text.text = string.Empty;
        m_Icon.Hide(false);
        m_bTextShown = false;
        transform.Find("PlayButton").gameObject.SetActive(false);
    }

    public void SetOwner(int iOwner)
    {
        if (m_iTileState == TILE_STATE_UNLOCKED)
        {
            
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public JsonLevelData GetLevelData()
    {
        return m_LevelData;
    }

    public void SetFlashing()
    {
        m_bActive = true;
    }




    // resetting back to locked screen
    //
    public void Reset()
    {
        m_iTileState = TILE_STATE_LOCKED;
        GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Inactive");
    }


    public void AnimEventTriggerStarBurst()
    {
        GameObject go = Instantiate(starBurst, transform, false) as GameObject;
    }

    /// <summary>
    /// One-shot: the callback is cleared after running, so a later animation end does not run the
    /// panel's unlock callback again.
    /// </summary>
    public void AnimEventEnd()
    {
        if(m_animEndCallback != null)
        {
            m_animEndCallback(0);
            m_animEndCallback = null;
        }
    }

    public void SetAnimEndCallback(System.Action<int> animEndCallback)
    {
        m_animEndCallback = animEndCallback;
    }

    public void PlayEnterAnim()
    {
        GetComponent<Animator>().Play("LevelDetail_Tile_Anim_Appear");
    }

    /// <summary>
    /// Only lost tiles are checked. When the unlock time reaches 0 or less, the saved state becomes
    /// unlocked. With animate false, only the save data changes and this tile keeps its current
    /// state until SetState is called.
    /// </summary>
    public void CheckForTileUnlock(bool animate)
    {
        // only check for lost tiles
        if (saveDataManager.gameData.m_LevelData[globals.levelMap_SelectedLevel].GetLevelState(m_iIndex) != TILE_STATE_LOST)
            return;

        if (saveDataManager.gameData.GetTileUnlockTime(globals.levelMap_SelectedLevel, m_iIndex) <= 0)
        {
            saveDataManager.gameData.m_LevelData[globals.levelMap_SelectedLevel].SetLevelState(m_iIndex, TILE_STATE_UNLOCKED);
            if (animate)
            {
                SetState(TILE_STATE_UNLOCKED, true);
            }
        }
    }
}
