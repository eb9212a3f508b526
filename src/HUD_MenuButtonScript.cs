/*
 * On pointer down, calls ExitClicked on the hudScript of the parent transform and then plays the
 * deselect sound. The parent must carry a hudScript for a press to work.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HUD_MenuButtonScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		EventTrigger trigger = GetComponent<EventTrigger>();
		
		var pointerUpTrigger = new EventTrigger.Entry();
		pointerUpTrigger.eventID = EventTriggerType.PointerDown;
        pointerUpTrigger.callback.AddListener((data)=> { OnPointerDownDelegate((PointerEventData)data); });
		trigger.triggers.Add (pointerUpTrigger);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnPointerDownDelegate(PointerEventData data)
	{
        transform.parent.GetComponent<hudScript>().ExitClicked();

        AudioManager.Instance.PlayClip("GameDeselectButton", false);
	}
}
