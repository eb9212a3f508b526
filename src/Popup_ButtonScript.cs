using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Lets a popup attach its own click action to a button. The button object needs an EventTrigger
/// component and a child named "Text".
/// </summary>
public class Popup_ButtonScript : MonoBehaviour {

    // Delegate to act on a button's click event where the button is owned by a popup
    System.Action m_ClickCallback;

    // Use this for initialization
    void Start () {

        // Get the event trigger for this button and add listeners;
        // These triggers correspond to 'clicked' and 'released'
        EventTrigger y = GetComponent<EventTrigger>();

        // Fires on pointer down rather than on release, so the action runs as soon as the button
        // is touched.
        EventTrigger.Entry p = new EventTrigger.Entry();
        p.eventID = EventTriggerType.PointerDown;
        p.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });

        // This throws if the object has no EventTrigger component.
        y.triggers.Add (p);
    }
	
	// Update is called once per frame
	void Update () {

	}

    // Setup a button to use a click back for when a player clicks it
    public void Setup(System.Action clickCallback, string text)
    {
        SetText (text);
        m_ClickCallback = clickCallback;
    }

    // Call this function for when the button is clicked
    void OnPointerDownDelegate(PointerEventData data) {
        // Touches before Setup has been called do nothing.
        if (m_ClickCallback != null)
        {
            m_ClickCallback.Invoke();
        }
	}

    // Set the text of the button
    public void SetText(string text)
    {
        // This needs a direct child named "Text" that has a UI Text component.
        transform.Find ("Text").GetComponent<Text> ().text = text;
    }
}
