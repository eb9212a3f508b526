using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an achievement's name and description. Its exit button runs the finished callback.
/// </summary>
public class popupAchievementScript : MonoBehaviour {

    // Delegate for when the achievement popup is closed
    System.Action m_finishedCallback;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /* Set up the achievement popup for a certain achievement index
     */
    public void Setup(int achIndex, System.Action finishedCallback)
    {
        m_finishedCallback = finishedCallback;
        // This depends on the prefab path TILE/TEXTBOX/LARGE_TEXT, SMALLER_TEXT and EXIT; renaming
        // any of these objects breaks Setup.
        transform.Find("TILE").transform.Find("TEXTBOX").transform.Find("LARGE_TEXT").GetComponent<Text>().text = achievementManager.Instance.GetAchievementName(achIndex);
        transform.Find("TILE").transform.Find("TEXTBOX").transform.Find("SMALLER_TEXT").GetComponent<Text>().text = achievementManager.Instance.GetAchievementDesc(achIndex);
        transform.Find("TILE").transform.Find("EXIT").GetComponent<MainMenu_ButtonScript>().SetClickCallback(ExitClicked);
    }

    // When exit is clicked delete the popup and run the callback
    public void ExitClicked()
    {
        Destroy(this.gameObject);
        // The callback is called without a null check, so Setup must pass a non-null action.
        m_finishedCallback();
    }
}
