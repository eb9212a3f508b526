/*
 * Plays short sound effects through the AndroidNativeAudio plugin and controls the scene's
 * background music. AudioManager keeps a fixed table of clip names and, after Init, a parallel
 * array of AndroidAudioClip objects at the same indexes, so finding a name's position finds its
 * loaded clip. Each clip loads its name plus ".ogg" and keeps the stream id of its latest play so
 * that Stop can halt it. The saved audio setting sets both the global AudioListener state and the
 * audioEnabled flag that each clip checks before playing.
 */
using UnityEngine;

/*
 * This class is a container for all audio related information
 */
public class AndroidAudioClip
{
    public string fileName;
    /// <summary>
    /// Handle returned by the native load; it stays 0 until Load runs.
    /// </summary>
    public int fileID;
    /// <summary>
    /// Only the latest play's stream is remembered, so Stop halts that one while earlier
    /// overlapping plays keep going; it is set to -1 after Stop.
    /// </summary>
    public int streamID;

    public AndroidAudioClip()
    {
    }

    public void Load(string name)
    {    
        fileName = name;   
        fileID = AndroidNativeAudio.load(name+".ogg",false, null);  
    }

    public void Play(bool loop = false)
    {
        // When audio is muted, Play returns here and streamID keeps the value from the previous
        // play.
        if(!AudioManager.Instance.audioEnabled)
            return;
        
        if(loop)
        {  
            // The two calls differ only in the fifth argument, which is -1 when loop is true and 0
            // otherwise.
            streamID = AndroidNativeAudio.play(fileID,1.0f,-1.0f,1,-1,1.0f);
        } else {
            streamID = AndroidNativeAudio.play(fileID,1.0f,-1.0f,1,0,1.0f);
        }
    }

    public void Stop()
    {
        AndroidNativeAudio.stop(streamID);
        streamID = -1;
    }
}



public class AudioManager : MonoBehaviour {

	public static string AUDIO_CLIP_LIST_GAME_QUESTION_APPEAR = "GameShowQuestion";
	public static string AUDIO_CLIP_MENU_BUTTON_CLICK = "GameSelectButton";
	public static string AUDIO_CLIP_CHECKING_ANSWER = "GameCheckingAnswer";
	public static string AUDIO_CLIP_RESULT_CORRECT = "GameResultCorrect";
	public static string AUDIO_CLIP_RESULT_WRONG = "GameResultWrong";
	
	public static string AUDIO_CLIP_SELECT_POP = "SelectPop";
	public static string AUDIO_CLIP_SORT_POP = "SortPop";
	public static string AUDIO_CLIP_MATCH_POP = "MatchPop";
	
	public static string AUDIO_CLIP_LIST_TYPE_SELECTION = "ListTypeSelection";
	
	public static string AUDIO_CLIP_GAME_DESELECT_BUTTON = "GameDeselectButton";
	public static string AUDIO_CLIP_GAME_PROCESS_LINE = "GameProcessLine";
	public static string AUDIO_CLIP_GAME_SORT_DRAG_LOOP = "GameSortDragLoop";
	public static string AUDIO_CLIP_GAME_DROP = "GameDrop";
	public static string AUDIO_CLIP_LEVEL_WON = "LevelWon";
	public static string AUDIO_CLIP_GAME_LIFE_ADD_SUBTRACT = "GameLifeAddSubtract";
	
	public static string AUDIO_CLIP_SUBMIT_BUTTON = "GameSubmitButton";
	
	public static string AUDIO_CLIP_LEVEL_BUTTON_1_CLICK = "LevelButton01Description";
	public static string AUDIO_CLIP_LEVEL_BUTTON_2_CLICK = "LevelButton02Select";
	public static string AUDIO_CLIP_NEW_LEVEL_UNLOCKED = "NewLevelsUnlocked";

	/// <summary>
	/// The order here fixes each entry's index in androidAudio; a name missing from this array can
	/// never be played, stopped or fetched.
	/// </summary>
	public static string[] AudioClips = { AUDIO_CLIP_LIST_GAME_QUESTION_APPEAR,
											AUDIO_CLIP_MENU_BUTTON_CLICK,
											AUDIO_CLIP_CHECKING_ANSWER,
											AUDIO_CLIP_RESULT_CORRECT,
											AUDIO_CLIP_RESULT_WRONG,
											AUDIO_CLIP_SELECT_POP,
											AUDIO_CLIP_SORT_POP,
											AUDIO_CLIP_MATCH_POP,

											AUDIO_CLIP_LIST_TYPE_SELECTION,
											AUDIO_CLIP_GAME_DESELECT_BUTTON,
											AUDIO_CLIP_LEVEL_WON,
											AUDIO_CLIP_GAME_PROCESS_LINE,
											AUDIO_CLIP_GAME_SORT_DRAG_LOOP,
											AUDIO_CLIP_GAME_DROP,
											AUDIO_CLIP_GAME_LIFE_ADD_SUBTRACT,
											AUDIO_CLIP_SUBMIT_BUTTON,
											AUDIO_CLIP_LEVEL_BUTTON_1_CLICK,
											AUDIO_CLIP_LEVEL_BUTTON_2_CLICK,
											AUDIO_CLIP_NEW_LEVEL_UNLOCKED,
										};

										
	private AndroidAudioClip[] androidAudio;
										
	/// Singleton pattern implementation
	private static AudioManager instance = null;
	private bool initialised;
	
	public bool audioEnabled;
	public bool frontendMusicPlaying;
	
	public AudioManager()
	{
	}
	
	public static AudioManager Instance
	{
		get 
		{
			// Creates a fresh GameObject carrying the manager when none exists; Init must still be
			// called before any clip can play.
			if (instance == null)
	        {
				GameObject audioManagerObject = new GameObject();
				instance = audioManagerObject.AddComponent<AudioManager>();
	        }
	
	        return instance;
		}
	}

	public void Awake()
	{
		// Keeps the manager and its loaded clips alive across scene loads.
		DontDestroyOnLoad(this);
	}

	public void Init()
	{
		if(initialised) //already init
		    return;
        initialised = true;

        // Creates the native pool, with 16 as its argument, before any clip is loaded into it.
        AndroidNativeAudio.makePool(16);

        androidAudio = new AndroidAudioClip[ AudioClips.Length ];

        for( int i = 0; i < AudioClips.Length; ++i )
        {
            androidAudio[i] = new AndroidAudioClip();
            androidAudio[i].Load( AudioClips[i] );
        }

        // Applies the saved setting after loading, so audioEnabled is correct before the first
        // PlayClip.
        SetAudioMute();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PlayClip(string clipId, bool loop = false)
    {
        // Linear search by name: every matching entry is played, and an unknown name does nothing.
        // Init must run first, because androidAudio is null until then.
        for( int i = 0; i < AudioClips.Length; ++i )
        {
            if( AudioClips[i] == clipId )
            {
                androidAudio[i].Play( loop );
            }
        }
    }

    public void Stop( string clipId )
    {
        for( int i = 0; i < AudioClips.Length; ++i )
        {
            if( AudioClips[i] == clipId )
            {
                androidAudio[i].Stop( );
            }
        }
    }

    public AndroidAudioClip GetAndroidClip( string clipId )
    {
        for( int i = 0; i < AudioClips.Length; ++i )
        {
            if( AudioClips[i] == clipId )
            {
                return androidAudio[i];
            }
        }
        // Returns null for an unknown name, so callers must check the result.
        return null;
    }
	
	/// <summary>
	/// Stopping fades the "BGM" object over 2 seconds, not at once; that object must carry both an
	/// AudioSource and an AudioFadeout. Playing stops a fade under way and plays at full volume.
	/// </summary>
	public void PlayMusic(bool bPlay)
	{
		GameObject.Find("BGM").GetComponent<AudioFadeout>().enabled = !bPlay;
		if(bPlay)
		{
		GameObject.Find("BGM").GetComponent<AudioSource>().volume = 1.0f;
		GameObject.Find("BGM").GetComponent<AudioSource>().Play();
		}
		else
		GameObject.Find("BGM").GetComponent<AudioFadeout>().FadeOut(2.0f);
	}
	
    public void SetAudioMute()
    {
        // A saved value of 1 means enabled; any other value mutes.
        if (saveDataManager.Instance.SettingsData.audio_enabled == 1)
        {
            AudioListener.pause = false;
            AudioListener.volume = 1.0f;
            audioEnabled = true;
        }
        else
        {
            // Pausing and zeroing AudioListener silences Unity AudioSources such as the music,
            // while audioEnabled=false makes AndroidAudioClip.Play return without starting native
            // sounds.
            AudioListener.pause = true;
            AudioListener.volume = 0.0f;
            audioEnabled = false;

        }

    }
}
