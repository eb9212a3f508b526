using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friend challenge popup. OK runs the caller's action, and Close simply removes the popup.
/// </summary>
public class popupChallengeFriend : MonoBehaviour 
{

    public Text nameText;
    public Image profilePic;

    // Function to call when ok is clicked
    System.Action okClickedCallback;

	/* Unity Update Functions
    */    
	void Start () 
	{		
	}
	
	void Update () 
	{	
	}

    /* Set up the friend challenge with the friend's picture, name and the OK callback
     */
    public void Setup(Sprite friendSprite, string name, System.Action OKCallback)
    {
        nameText.text = name;
        profilePic.sprite = friendSprite;
        okClickedCallback = OKCallback;
    }

    public void OKClicked()
    {
        // The popup is not destroyed here; the OK callback decides what happens next.
        okClickedCallback();
    }

    public void CloseClicked()
    {
        Destroy(this.gameObject);
    }
}
