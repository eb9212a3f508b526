using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Button handlers that each open one settings sub-screen by scene name.
/// </summary>
public class Menu_SettingsScript : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    public void SelectDisplayName()
    {
        SceneManager.LoadScene("Menu_DisplayName");
    }

    public void SetLoginSettings()
    {
        SceneManager.LoadScene("Menu_LoginSettings");
    }
}
