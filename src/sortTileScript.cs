/*
 * Lets a UI object be dragged up and down only. In Start it adds a Drag entry to the object's
 * EventTrigger, which must exist on the same GameObject, and each drag event moves the object to
 * the pointer's screen y.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class sortTileScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.Drag;
        entry.callback.AddListener((data) => { OnDragDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    //Main Drag Function
    public void OnDragDelegate(PointerEventData data)
    {
        // Keeps the current x and sets y from the mouse position; z becomes zero.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, Input.mousePosition.y);
    }
}
