/*
 * Shows the current level's game type as a caption, then loads that type's scene after two
 * seconds; "identify" goes to the Select_Game scene. An unknown type leaves the text unchanged and
 * loads no scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ceremonyGameTypeScript : MonoBehaviour {

	Text m_Text;
	float m_Timer;

	// Use this for initialization
	void Start () {
		m_Text = transform.GetComponent<Text> ();
		if (globals.currentLevelDetail.gametype == "sort") {
			m_Text.text = "SORT";
		} else if (globals.currentLevelDetail.gametype == "match") {
			m_Text.text = "MATCH";
		} else if (globals.currentLevelDetail.gametype == "identify") {
			m_Text.text = "IDENTIFY";
		}
		m_Timer = 2.0f;
	}
	
	// Update is called once per frame
	void Update () {
		m_Timer -= Time.deltaTime;
		if (m_Timer < 0.0f) {
			if (globals.currentLevelDetail.gametype == "sort") {
				SceneManager.LoadScene ("Sort_Game");
			} else if (globals.currentLevelDetail.gametype == "match") {
				SceneManager.LoadScene ("Match_Game");
			} else if (globals.currentLevelDetail.gametype == "identify") {
				SceneManager.LoadScene ("Select_Game");
			}
		}
	}
}
