using UnityEngine;

public class MusicPlayer : MonoBehaviour {

	public GameObject musicPlayer;
	private static MusicPlayer instance = null;
	private bool audioPlaying;
	
	public static MusicPlayer Instance
	{
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Keeps the first MusicPlayer across scenes and destroys any later copy.
	/// </summary>
	void Awake()
	{

		//if there is no instance yet - set this instance to be an instance
		if (instance != null && instance != this)
	    {
			//this is a second instance so destroy it
			Destroy(this.gameObject);
			return;
	    }

		instance = this;

		//set it to be dontdestroyonload
		DontDestroyOnLoad(this.gameObject);
		musicPlayer = GameObject.Find("FrontendMusic");
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only starts or stops on a change of state, so repeated calls do not restart the music.
	/// </summary>
	public void PlayFrontendMusic(bool play)
	{
		if(play && !audioPlaying)
		{
			musicPlayer.GetComponent<AudioSource>().Play();
		}
		else if(!play && audioPlaying)
		{
			musicPlayer.GetComponent<AudioSource>().Stop();
		}
		
		audioPlaying = play;
	}
}
