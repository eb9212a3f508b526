/*
 * Spawns ceremony and popup prefabs as children of this object and hands each one a callback. In
 * the game-over ceremonies, the callback goes to animationAutoDestroy, which invokes it when the
 * spawned object is destroyed after its current animation length plus a delay. The achievement and
 * tutorial popups pass their callbacks to their own Setup methods.
 */
using UnityEngine;

public class ceremonyManager_Script : MonoBehaviour {

	public GameObject Ceremony_GameOver;
	public GameObject Ceremony_Achievement;
	public GameObject Popup_Tutorial;
		
		
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		

	public void RunCeremony_GameOver_NoLives( System.Action finishedCallback )
	{
		AudioManager.Instance.PlayMusic( false ); // kill background music

		GameObject gO = (GameObject) Instantiate(Ceremony_GameOver, this.transform, false );
		gO.GetComponent<Animator>().Play("MP_GameOverCeremonies");
        gO.GetComponent<animationAutoDestroy>().SetFinishedCallback(finishedCallback);
	}
		

	public void RunCeremony_GameOver_NoTime( System.Action finishedCallback )
	{
		// Same as the no-lives ceremony, but it plays the time-up animation state.
		AudioManager.Instance.PlayMusic( false ); // kill background music

		GameObject gO = (GameObject) Instantiate(Ceremony_GameOver, this.transform, false );
		gO.GetComponent<Animator>().Play("MP_GameOverCeremoniesTimesUp");
        gO.GetComponent<animationAutoDestroy>().SetFinishedCallback( finishedCallback );
	}

	public void RunCeremony_UnlockAchievement(int achIndex, System.Action finishedCallback)
	{
		GameObject gO = (GameObject) Instantiate(Ceremony_Achievement, this.transform, false );

        // The prefab needs a child named "ROOT" carrying popupAchievementScript; otherwise Find
        // returns null and the next line throws.
        Transform rootOfAchievement = gO.transform.Find("ROOT");
        rootOfAchievement.GetComponent<popupAchievementScript>().Setup( achIndex, finishedCallback );

        AudioManager.Instance.PlayClip( AudioManager.AUDIO_CLIP_LEVEL_WON, false);
	}

    public void RunPopup_Tutorial(int iTutorialStage, System.Action<int> finishedCallback)
    {
        GameObject tutorial = (GameObject)Instantiate(Popup_Tutorial, this.transform, false);
        tutorial.transform.GetComponent<popup_TutorialScript>().Setup(iTutorialStage, finishedCallback);
    }
}
