/*
 * Runs the random-match search. Start pauses multiplayer polling and asks the room service to
 * join. JoinCallback holds each result until the searching box has stayed up 5 more seconds, then
 * resumes polling. It then shows the no-opponent box or replaces the popup with match-found or
 * error popups.
 */
using UnityEngine;

public class popupSearchingGame : MonoBehaviour {
    public GameObject searchingOpponentBox;
    public GameObject noOpponentBox;

    /// <summary>
    /// Counts down only after a join result has been stored, so the searching box stays up for 5
    /// seconds after the result arrives.
    /// </summary>
    private float delayTimer = 5.0f;
    private int joinResult = -1;

	// Use this for initialization
	void Start () {
        searchingOpponentBox.SetActive(true);
        noOpponentBox.SetActive(false);

        saveDataManager.Instance.multiplayerData.StopUpdates(true);

        photonManager.Instance.JoinRandom(JoinCallback);
    }

    // Update is called once per frame
    void Update()
    {
        if (joinResult != -1)
        {
            delayTimer -= Time.deltaTime;
            if (delayTimer < 0.0f && joinResult != -1)
            {
                JoinCallback(joinResult);
            }
        }
    }

    public void JoinCallback(int result)
    {
        // Result 3 closes the popup at once without waiting for the delay.
        if (result == 3) //no internet
        {
            GameObject.Destroy(gameObject);
            popupManager.Instance.PopupNotification("YOU DO NOT APPEAR TO HAVE A WORKING INTERNET CONNECTION, THIS IS REQUIRED TO START A RANDOM MATCH", null);
            return;
        }

        // A result that arrives early is kept, and Update feeds it back here once the delay has
        // elapsed.
        if (delayTimer > 0.0f)
        {
            joinResult = result;
            return;
        }
        joinResult = -1;

        saveDataManager.Instance.multiplayerData.StopUpdates(false);

        if (result == 0)
        {
            searchingOpponentBox.SetActive(false);
            noOpponentBox.SetActive(true);
        }
        else if(result == 1)
        {
            //found a room to join
            GameObject.Destroy(gameObject);
            popupManager.Instance.PopupMatchFound();
        }
        else if (result == 2)
        {
            GameObject.Destroy(gameObject);
            popupManager.Instance.PopupNotification("Error joining room", null);
        }
    }

    public void PlayButton()
    {
        // With no opponent found, a new game is created and made current, and its upload is
        // requested on the next poll.
        saveDataManager.Instance.multiplayerData.SetCurrentMPGame(saveDataManager.Instance.multiplayerData.CreateNewGame());
        saveDataManager.Instance.multiplayerData.Upload();

        popupManager.Instance.PopupListStart();
    }

    public void QuitBUtton()
    {
        GameObject.Destroy(gameObject);
    }
}
