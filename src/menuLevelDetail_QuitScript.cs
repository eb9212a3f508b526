/*
 * Leaves the level detail screen when pressed. Start adds a pointer-down handler to this object's
 * EventTrigger. The handler plays a deselect sound, clears globals.returned_from_game, and loads
 * the map screen in single player or the multiplayer menu otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class menuLevelDetail_QuitScript : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        // Needs an EventTrigger on the same object. The handler reacts on pointer down, so the
        // scene changes as soon as the press begins.
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void OnPointerDownDelegate(PointerEventData data)
    {
        AudioManager.Instance.PlayClip("GameDeselectButton");

        globals.returned_from_game = false;

        if (globals.is_single_player)
        {
            SceneManager.LoadScene("Menu_MapScreen");
        }
        else
        {
            SceneManager.LoadScene("Menu_Multiplayer");
        }
    }
}
