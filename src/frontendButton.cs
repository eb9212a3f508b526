/*
 * Button on FrontendAnimatable that adds its own EventTrigger in Start. A press plays the click
 * clip, and buttonEvent is invoked once the pointer is released and the clip has passed its end,
 * with a 0.15 s delay when it had to wait. isClicked and isActive gate presses. With
 * resetStateAfterEvent off, the button stays inactive after firing until Enable is called.
 */
using UnityEngine;
using System.Collections;

public class frontendButton : FrontendAnimatable {

	public UnityEngine.Events.UnityEvent buttonEvent;
	public bool resetStateAfterEvent;
	public string onClickAudio;

	bool isClicked = false;
	bool checkForAnimEnd = false;
	bool isActive = true;

	// Use this for initialization
	public override void Start () 
	{
		base.Start ();
		UnityEngine.EventSystems.EventTrigger trigger = gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();

		//Pointer down
		var pointerDown = new UnityEngine.EventSystems.EventTrigger.Entry();
		pointerDown.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
		pointerDown.callback.AddListener((eventData) => { PointerDown(); });
		trigger.triggers.Add(pointerDown);

		//PointerUp
		var pointerUp = new UnityEngine.EventSystems.EventTrigger.Entry();
		pointerUp.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
		pointerUp.callback.AddListener((eventData) => { PointerUp(); });
		trigger.triggers.Add(pointerUp);
	}

	public override void Update () 
	{
		base.Update ();
		if(checkForAnimEnd) {

			float animLength = anim.GetCurrentAnimatorStateInfo(0).length;
			// Fires once normalizedTime passes 1, the end of the clip, whatever its length.
			if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
			{
				
				checkForAnimEnd = false;
				StartCoroutine(ExecuteButtonEvent(0.15f));

			}
		}
	}

	IEnumerator ExecuteButtonEvent(float time)
	{
		yield return new WaitForSeconds (time);
		buttonEvent.Invoke ();
		if (resetStateAfterEvent) {
			isActive = true;
			isClicked = false;
		}
	}

	public void PointerDown()
	{
		// Without an animator the event fires here at once, and isClicked is cleared, so the
		// following PointerUp does nothing.
		if (isClicked == false && isActive == true)
		{
			isClicked = true;
			if (anim != null) {
				// Layer -1 with time 0 restarts the click clip from its start.
				anim.Play (ClickAnimation, -1, 0f);
			} else {
				buttonEvent.Invoke ();
				isActive = false;
				isClicked = false;
				if (resetStateAfterEvent) {
					isActive = true;
				}
			}
		}
	}

	public void PointerUp()
	{
		if (isClicked == true && isActive == true)
		{
			isActive = false;
			// If the clip is already past its end when the pointer lifts, the event fires now;
			// otherwise Update polls for the end and fires through the coroutine.
			if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
			{
				buttonEvent.Invoke ();
				if (resetStateAfterEvent) {
					isActive = true;
					isClicked = false;
				}
			}
			else
				checkForAnimEnd = true;
		}

	}

	public void Enable()
	{
		// Clears every flag, including a pending end-of-clip check, and returns to the idle state.
		anim.Play ("FrontendButton_Idle");
		isActive = true;
		isClicked = false;
		checkForAnimEnd = false;
	}

	public void Disable(bool animate = false)
	{
		isActive = false;
		if (animate) {
			anim.Play ("FrontendButton_Disable");
		}
	}

	public void ShowPowerupEarned()
	{
		anim.Play ("FrontendButton_Earn_SlowMo");
	}
}
