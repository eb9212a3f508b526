/*
 * Handles the win screen for a multiplayer match. OK deletes the current game and plays the outro.
 * Once the timer passes the animator state's length, it destroys the popup and returns to the mode
 * select menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class popup_WinGame : MonoBehaviour {

    public Text nameText;
    public Image profilePic;

    bool exit;
    float exitTimer;

    Sprite cachedSprite;
    bool animatorActive;


    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (exit)
        {
            exitTimer += Time.deltaTime;
            // Checked each frame against the current state's length, so a 1.5 second outro ends on
            // the first frame past 1.5 seconds.
            if (exitTimer > GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length)
            {
                AnimFinished();
            }
        }
	}

    public void Setup(Sprite friendSprite, string name)
    {
        nameText.text = name;
        if (friendSprite != null)
        {
            profilePic.sprite = friendSprite;
        }
    }


    public void OKClicked()
    {
        // Stops a second tap from deleting the game again and restarting the outro.
        if (exit) return;

        multiplayerGameData currGame = saveDataManager.Instance.multiplayerData.GetCurrentGame();
        currGame.DeleteGame();

        GetComponent<Animator>().Play("MP_New_Winner_Outro");
        
        exit = true;
        exitTimer = 0;
    }

    public void AnimFinished()
    {
        Destroy(this.gameObject);
        SceneManager.LoadScene("Menu_SP_MP_Select");
    }

}
