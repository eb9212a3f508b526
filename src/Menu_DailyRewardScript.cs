using UnityEngine;
using CoreFramework;
using GameAnalyticsSDK;

public class Menu_DailyRewardScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // The daily reward is granted as soon as this scene starts, using the current timestamp.
        saveDataManager.Instance.AwardDailyReward(helper.GetCurrentTimestamp());
	}

    // Update is called once per frame
    void Update()
    {
    }

    public void ExitClicked()
    {
        // The game is marked active before leaving for mode select.
        saveDataManager.Instance.SetGameActive(true);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_SP_MP_Select");
    }
}
