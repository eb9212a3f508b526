/*
 * Adds a pointer-down entry to the object's EventTrigger in Start and forwards each press to the
 * parameterless callback stored by SetCallback, so the button acts on touch rather than on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HUD_ButtonScript : MonoBehaviour {

	public delegate void ButtonClickDelegate ();

	ButtonClickDelegate m_ClickCallback;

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

	public void SetCallback (ButtonClickDelegate clickCB)
	{
		m_ClickCallback = clickCB;
	}

	public void OnPointerDownDelegate(PointerEventData data)
	{
		// SetCallback must run before the first press, because invoking an unset delegate throws.
		m_ClickCallback ();
	}
}
