/*
 * Sets up the display-name screen. Start finds the message text, input field and save button by
 * object name, fills the field with the current display name, and wires the button to ClickedSave.
 * ClickedSave checks the entry against a minimum length and the current name.
 */
using UnityEngine;
using UnityEngine.UI;
public class Menu_DisplayNameScript : MonoBehaviour {
	Text messageText;
	InputField displayNameInput;
	/// <summary>
	/// Guards against repeated saves. Each failed check clears it again, but when both checks pass
	/// it stays set, so later clicks return at once.
	/// </summary>
	bool mbSaving;
	// Use this for initialization
	void Start () 
	{
		messageText = GameObject.Find("ResultMessage").GetComponent<Text>();
		messageText.text = string.Empty;

		displayNameInput = GameObject.Find("DisplayNameInput").GetComponent<InputField>();
		string dn = playfabManager.Instance.DisplayName;
		// Both empty and null are treated as no name, leaving the field as it is.
		if( dn != string.Empty && dn != null )
			displayNameInput.text = dn;

		Button saveBtn = GameObject.Find("SaveButton").GetComponent<Button>();
		saveBtn.onClick.AddListener(() => {
			ClickedSave();
		});

		mbSaving = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void ClickedSave()
	{
		if( mbSaving )
		{
			return;
		}
		mbSaving = true;
		messageText.text = string.Empty;
		// Length counts UTF-16 characters, so "ab" is rejected and "abc" passes.
		if( displayNameInput.text.Length < 3 )
		{
			messageText.text = "Display Name must be at least 3 characters long.";
			mbSaving = false;
			return;
		}
		if( displayNameInput.text == playfabManager.Instance.DisplayName )
		{
			messageText.text = "This is already your display name.";
			mbSaving = false;
			return;
		}

		messageText.text = "Saving...";
	}
}
