using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using UnityEngine.EventSystems;
//Various Option Exit Button Handling
public class Menu_MultiplayerSetupExitScript : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		EventTrigger eventTrigger = GetComponent<EventTrigger>();

		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.PointerDown;
		// Added at runtime, so the object needs an EventTrigger component or Start throws.
		entry.callback.AddListener((data) => {
			OnPointerDownDelegate((PointerEventData) data);
		});

		eventTrigger.triggers.Add(entry);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnPointerDownDelegate(PointerEventData data)
	{
		// Leaves on pointer down rather than on release.
		SceneManager.LoadScene("Menu_Multiplayer");
	}
}
