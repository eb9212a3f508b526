using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup shown before a versus list round. It displays the current subject and its icon.
/// </summary>
public class popupListStart : MonoBehaviour 
{

    public Text nameText;
    public Image profilePic;

    // Function to call when ok is clicked
    System.Action okClickedCallback;

    /*
     * Initialization
     */
	void Start () 
	{		
	}
	
	void Update () 
	{	
	}


    public void Setup()
    {
        // Get the subject type for the mp list
        var currGame = saveDataManager.Instance.multiplayerData.GetCurrentGame();
        string subject = currGame.GetCurrentSubject();

        nameText.text = subject;

        // Get the icon for the subject
        var subjectEnum = JsonLevelData.GetSubjectFromString(subject);
        profilePic.sprite = GetComponent<subjectIconScript>().GetIconFromIndex((int)subjectEnum);
        profilePic.rectTransform.sizeDelta = GetComponent<subjectIconScript>().GetIconSize((int)subjectEnum);
    }

    public void OKClicked()
    {
        // Set online game
        globals.SetOnlineGame();

        // Start list game
        var currGame = saveDataManager.Instance.multiplayerData.GetCurrentGame();
        currGame.StartListGame();
    }

    public void CloseClicked()
    {
        Destroy(this.gameObject);
    }
}
