/*
 * Forwards presses, whether from the pointer-down entry added in Start or from Clicked, to the
 * Action stored by SetClickCallback. UpdateHints writes the hint count from globals into a child
 * Text. Disable and Enable play the "Disabled" and "Enabled" animator states, and m_bDisabled
 * makes a repeated call a no-op so the animation is not restarted.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HUD_HintIconScript : MonoBehaviour {

	Action m_ClickCallback;

	Text m_NumHintsText;

	private bool m_bDisabled;

	// Use this for initialization
	void Start () {

		m_bDisabled = false;

		EventTrigger trigger = GetComponent<EventTrigger>();
		
		var pointerUpTrigger = new EventTrigger.Entry();
		pointerUpTrigger.eventID = EventTriggerType.PointerDown;
        pointerUpTrigger.callback.AddListener((data)=> { OnPointerDownDelegate((PointerEventData)data); });
		trigger.triggers.Add (pointerUpTrigger);
	}

	public void UpdateHints()
	{
		// The child is looked up on every call, so this works even before Start has run.
		m_NumHintsText = transform.Find ("NumHintsText").GetComponent<Text>();
		m_NumHintsText.text = (globals.GetHints()).ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetClickCallback(Action clickCallback)
	{
		m_ClickCallback = clickCallback;
	}

	public void OnPointerDownDelegate(PointerEventData data)
	{
		m_ClickCallback ();
	}

    public void Clicked()
    {
        m_ClickCallback();
    }

	public void Disable()
	{
		if (m_bDisabled) {
			return;
		}

		m_bDisabled = true;

		// Layer 0 at normalized time 0 restarts the state from its first frame.
		GetComponent<Animator> ().Play ("Disabled", 0, 0.0f);
	}

	public void Enable()
	{
		if (m_bDisabled == false) {
			return;
		}

		m_bDisabled = false;

		GetComponent<Animator> ().Play ("Enabled", 0, 0.0f);
	}

	public void DisableAnim(bool bDisable)
	{

	}
}
