using UnityEngine;
using UnityEngine.UI;

public class MainMenu_SharedComponentsScript : MonoBehaviour 
{
	UnityEngine.UI.Text toolText;
	
	// Use this for initialization
	void Start () 
	{		
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Must run before SetToolTip; needs an active object named HELP with a Text child.
	/// </summary>
	public void Init()
	{
		toolText = GameObject.Find ("HELP").transform.Find ("Text").GetComponent<Text> ();
	}

	public void SetToolTip(string text)
	{
		toolText.text = text;
	}
	
}
