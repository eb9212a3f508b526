/*
 * Drives the busy, loading and wait popups. It shows the app version at once and fills in the
 * PlayFab ID once the login service reports a connection.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class popupBusyScript : MonoBehaviour 
{
    [SerializeField] private TextMeshProUGUI m_versionNumber;
    [SerializeField] private TextMeshProUGUI m_playfabID;
    private FrameworkOverlay.LoginService m_loginService;

	// Use this for initialization
	void Start () 
	{
        m_loginService = CoreFramework.GlobalDirector.Service<FrameworkOverlay.LoginService>();
        m_loginService.CallWhenConnected(delegate()
        {
            // The popup may be gone by then.
            if (m_playfabID != null)
            {
                m_playfabID.text = m_loginService.m_playFabID;
            }
        });
        
        m_versionNumber.text = Application.version;
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

    public void SetText(string text)
    {
        // Empty text keeps the prefab's own message, so callers passing the default argument leave
        // it unchanged.
        if (text != string.Empty)
        {
            transform.Find("MessageText").GetComponent<Text>().text = text;
        }
    }
}
