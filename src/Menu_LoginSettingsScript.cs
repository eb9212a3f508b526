using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Only the username button is wired up; the Facebook and continue handlers are empty.
/// </summary>
public class Menu_LoginSettingsScript : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Button usernameBtn = GameObject.Find("UsernameButton").GetComponent<Button>();
		usernameBtn.onClick.AddListener(() => {
			UsernameClicked();
		});
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void UsernameClicked(){
		SceneManager.LoadScene("Menu_UsernamePassword");
	}
	void FacebookClicked(){
	}
	void ContinueClicked(){
	}
	
}
