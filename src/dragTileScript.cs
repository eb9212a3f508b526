/*
 * Vertical-only draggable tile that reports to its owner through three callbacks: the drag
 * callback with true on press and false on the first move, the update callback on each move, and
 * the end callback on release. It holds question, answer and optional extra text, toggles which
 * one is shown, and shrinks the font to fit two lines. Correctness compares the tile's order with
 * its slot's index. Init must run before any text is set, and Start caches the highlight child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class dragTileScript : animatedTileScript {

	Text m_Text;
	int m_iOrder;
	dragSlotScript m_pSlot;

	string m_Question;
	string m_Answer;
	string m_Extra;
	bool m_bShowingQuestion;

	bool m_bHeld;
	bool m_bDragging;

	public delegate void OnDrag (bool beginDrag);
	OnDrag m_dragCallback;

	public delegate void OnEndDrag (dragTileScript pTile);
	OnEndDrag m_dragEndCallback;

	public delegate void OnUpdateDrag (dragTileScript pTile);
	OnUpdateDrag m_updateDrag;

    string m_pickAnimName;
    string m_dropAnimName;

	Color m_HighlightColour;
	GameObject m_highlightObject;

	// Use this for initialization
	void Start () {

		base.Start ();

		EventTrigger trigger = GetComponent<EventTrigger>();

		//Drag
		var dragTrigger = new EventTrigger.Entry();
		dragTrigger.eventID = EventTriggerType.Drag;
        dragTrigger.callback.AddListener((data) => { OnDragDelegate((PointerEventData)data); });

		trigger.triggers.Add (dragTrigger);

		//Add OnTouch trigger
		var beginDragTrigger = new EventTrigger.Entry();
		beginDragTrigger.eventID = EventTriggerType.PointerDown;
        beginDragTrigger.callback.AddListener((data) => { OnBeginDragDelegate((PointerEventData)data); });
		
		trigger.triggers.Add (beginDragTrigger);

		//Add EndDrag
		var endDragTrigger = new EventTrigger.Entry();
		endDragTrigger.eventID = EventTriggerType.PointerUp;
        endDragTrigger.callback.AddListener((data) => { OnEndDragDelegate((PointerEventData)data); });

		trigger.triggers.Add (endDragTrigger);

		//Find highlight object
		m_highlightObject = transform.GetChild (0).GetChild (0).gameObject;
		m_HighlightColour = m_highlightObject.GetComponent<Image>().color;
		m_highlightObject.SetActive (false);

	}

	public override void Setup()
	{
		base.Setup ();

		m_bHeld = false;
		m_bDragging = false;

		m_appearAnimName = "Appear";
		m_disappearAnimName = "Disappear";

		m_pickAnimName = "Pick";
		m_dropAnimName = "Drop";

		m_bShowingQuestion = true;
	}

	public void Init(string name, string answer, int order, OnEndDrag dragEndCallback, OnDrag dragCallback, OnUpdateDrag updateDragCallback)
	{
		m_iOrder = order;
		Transform panelTrans = transform.GetChild (0).Find ("Text");
		m_Text = panelTrans.GetComponent<Text> ();

		SetText (name);

		m_Question = name;
		m_Answer = answer;

		m_dragCallback = dragCallback;
		m_dragEndCallback = dragEndCallback;
		m_updateDrag = updateDragCallback;
	}

	public void SetExtraData(string data)
	{
		m_Extra = data;
	}

	public void SetSortType()
	{
		m_pickAnimName = "Pick_Sort";
		m_dropAnimName = "Drop_Sort";
	}

	public void SetText(string text)
	{
		m_Text.fontSize = 50;
		m_Text.text = text;

		helper.VerifyTextFits (m_Text);

		// Forces a layout pass and lowers the font one point at a time while the text wraps to
		// more than two lines. For example, three lines at size 50 tries 49, then 48, and so on.
		do 
		{
			Canvas.ForceUpdateCanvases();
			if (m_Text.cachedTextGenerator.lineCount > 2) {
				m_Text.fontSize--;
			}
		} while( m_Text.cachedTextGenerator.lineCount > 2);
	}

	// Update is called once per frame
	void Update () {
	
		if (IsCorrect ()) {
		}

	}

	public void OnBeginDragDelegate(PointerEventData data)
	{
		if (m_bDisabled) {
			return;
		}

        if (m_bHeld)
            return;

		Debug.Log ("Begin Touch");
		m_bHeld = true;

		// m_pAnimator is filled only by the base class's GetAnimator, so Appear, SetReadyToAppear,
		// Disappear or Flash must have run before the first press.
		m_dragCallback (true);
        m_pAnimator.Play(m_pickAnimName);

		transform.SetSiblingIndex (20);

        AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_GAME_SORT_DRAG_LOOP, true);
	}

	public void OnDragDelegate(PointerEventData data)
	{
		if (m_bDisabled) {
			return;
		}

        if (m_bHeld == false)
            return;

		// The drag callback fires with false only on the first move of each hold; release clears
		// m_bDragging for the next hold.
		if (m_bDragging == false) {
			m_dragCallback (false);
			m_bDragging = true;
		}

		Debug.Log ("OnDragDelegate");
		transform.position = new Vector3(transform.position.x, Input.mousePosition.y);

		m_updateDrag (this);

	}

	public void OnEndDragDelegate(PointerEventData data)
	{
		if (m_bDisabled) {
			return;
		}

        if (m_bHeld == false)
            return;

		m_bHeld = false;
		m_bDragging = false;

		Debug.Log ("OnEndDragDelegate");
		m_pAnimator.Play (m_dropAnimName);

		m_dragEndCallback (this);

        AudioManager.Instance.Stop(AudioManager.AUDIO_CLIP_GAME_SORT_DRAG_LOOP);
        AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_GAME_DROP, false);

	}

	public float GetCentreY()
	{
		return transform.position.y;
	}

	public void SetSlot(dragSlotScript slot)
	{
		m_pSlot = slot;
	}

	public dragSlotScript GetSlot()
	{
		return m_pSlot;
	}

	public bool IsCorrect()
	{
		// Dereferences m_pSlot. Update calls this every frame, so a slot must be assigned before
		// the tile's first frame.
		if (m_iOrder == m_pSlot.GetIndex ()) {
			return true;
		}

		return false;
	}

	public void SetHighlight(bool bHighlight, float fDist)
	{
		if (bHighlight) {
			m_highlightObject.SetActive (true);

			// Brightness falls linearly with distance: 0.75 at distance 0 and 0 at 110. For
			// example, fDist 55 gives 0.375, which scales each channel by 1.375. Distances past
			// 110 make it negative and darken the colour.
			float percentage = (110.0f - fDist) / 110.0f * 0.75f;
			// Color is a struct, so editing newColor leaves m_HighlightColour unchanged as the
			// base for the next call.
			Color newColor = m_HighlightColour;
			newColor.r += newColor.r*percentage;
			newColor.g += newColor.g*percentage;
			newColor.b += newColor.b*percentage;
			m_highlightObject.GetComponent<Image> ().color = newColor;
		} else {
			m_highlightObject.SetActive (false);
		}
	}

	public void ShowAnswer()
	{
		if (IsCorrect ()) {
			m_pAnimator.Play ("Show_Answer_Correct");
		} else {
			m_pAnimator.Play ("Show_Answer_Incorrect");
		}
	}

	public void ShowMatchAnswer()
	{
		if (IsCorrect ()) {
			m_pAnimator.Play ("Show_Answer_Correct");
		} else {
			m_pAnimator.Play ("Show_Answer_Incorrect");
		}
	}

	public void ToggleAnswer()
	{
		// ToggleExtaData flips this same flag, so after either toggle shows its alternate text,
		// the next call to either one returns to the question.
		m_bShowingQuestion = !m_bShowingQuestion;
		if (m_bShowingQuestion) {
			SetText (m_Question);
		} else {
			SetText (m_Answer);
		}
	}

	public void ToggleExtaData()
	{
		m_bShowingQuestion = !m_bShowingQuestion;
		if (m_bShowingQuestion) {
			SetText (m_Question);
		} else {
			SetText (m_Extra);
		}
	}

	public bool HasExtraData()
	{
		// Treats null, or the literal text "NULL" in any letter case, as no extra data.
		if (m_Extra == null || m_Extra.ToUpper() == "NULL") {
			return false;
		}

		return true;
	}

	public void ShowCorrectAnswer()
	{
	}

	public void ResetColours()
	{
        m_pAnimator.Play("Idle");
	}

	public int GetOrder()
	{
		return m_iOrder;
	}
}
