/*
 * Plays an intro clip that depends on the level's game type, puts the level theme in the help
 * text, then polls the animator each frame and loads the matching game scene once the clip has run
 * through or the skip flag is set. Game types other than "sort", "match" and "identify" get no
 * intro and no scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Menu_GameTypeCeremonyScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

        if (globals.currentLevelDetail.gametype == "sort") {
            transform.GetComponent<Animator>().Play("SORT_INTRO");
        } else if ( globals.currentLevelDetail.gametype == "match") {
            transform.GetComponent<Animator>().Play("MATCH_INTRO");
        } else if (globals.currentLevelDetail.gametype == "identify") {
            transform.GetComponent<Animator>().Play("SELECT_INTRO");
        }
       
        
        transform.Find("HELP").transform.Find("Text").GetComponent<Text>().text = globals.GetLevelTheme(globals.levelMap_SelectedLevel);

	}

	// Update is called once per frame
	void Update () {
	
		//Callbacks
	   float currentTime = transform.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
		// normalizedTime on layer 0 reaches 1.0 after one full pass of the current clip, so the
		// scene changes as soon as the intro has played once.
		if ( currentTime >= 1.0f || globals.SKIP_GAME_CEREMONY) {
            if (globals.currentLevelDetail.gametype == "sort") {
                SceneManager.LoadScene("Sort_Game");
            } else if(globals.currentLevelDetail.gametype == "match")
            {
                SceneManager.LoadScene("Match_Game");
            }
            else if (globals.currentLevelDetail.gametype == "identify")
            {
                SceneManager.LoadScene("Select_Game");
                
            }
        }
	}

	/// <summary>
	/// Called from animation events with a clip name, so sounds can be timed from inside the intro
	/// animation.
	/// </summary>
	public void AnimationEvent_PlaySound(string soundClipName) {
        AudioManager.Instance.PlayClip(soundClipName);
    }
}
