/*
 * Checks an account form when Save is clicked. The username, password, password confirmation and
 * e-mail are tested in that order, and the message for the first failing rule is shown. A form
 * that passes every check only displays "Saving...".
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_UsernamePasswordScript : MonoBehaviour
{ 
    // References
    Text        messageText;
    InputField  userNameInput;
    InputField  emailInput;
    InputField  pwInput;
    InputField  pw2Input;

    bool        mbSaving;

    // Use this for initialization
    void Start ()
    {
        messageText = GameObject.Find("ResultMessage").GetComponent<Text>();
        messageText.text = string.Empty;

        userNameInput = GameObject.Find("UsernameInput").GetComponent<InputField>();
        emailInput = GameObject.Find("EmailInput").GetComponent<InputField>();
        pwInput = GameObject.Find("PasswordInput").GetComponent<InputField>();
        pw2Input = GameObject.Find("PasswordInput2").GetComponent<InputField>();

        Button btn = GameObject.Find("SaveButton").GetComponent<Button>();
        btn.onClick.AddListener(() => ClickedSave());
    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    void ClickedSave()
    {
        // mbSaving ignores repeated clicks. Each failed check resets it so the user can try again,
        // but a passing form leaves it set, so later clicks do nothing.
        if ( mbSaving )
        {
            return;
        }

        mbSaving = true;

        messageText.text = string.Empty;

        // Lengths count characters: "ab" fails and "abc" passes.
        if ( userNameInput.text.Length < 3 )
        {
            messageText.text = "Username must be at least 3 characters long.";
            mbSaving = false;
            return;
        }

        if (pwInput.text.Length < 6)
        {
            messageText.text = "Password must be at least 6 characters long.";
            mbSaving = false;
            return;
        }

        // Runs only after the password length passes, so a short password reports length, not a
        // mismatch.
        if (pwInput.text != pw2Input.text )
        {
            messageText.text = "Passwords don't match!";
            mbSaving = false;
            return;
        }

        // The e-mail rule checks only for a length of at least 7 characters; the content is not
        // inspected.
        if (emailInput.text.Length < 7)
        {
            messageText.text = "You must enter a valid e-mail address.";
            mbSaving = false;
            return;
        }

        messageText.text = "Saving...";
    }
}
