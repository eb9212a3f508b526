/*
 * Turns a pointer press on the object's EventTrigger into a submit sound plus an optional callback
 * set through SetClickCallback. Disable and Enable only flip a flag that the press handler checks,
 * so a disabled button stays visible but does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class submitButtonScript : MonoBehaviour
{
    private bool m_bDisabled;

    private Action m_clickCallback;

    // Use this for initialization
    void Start()
    {
        // Start resets the flag, so a Disable call made before Start runs does not last.
        m_bDisabled = false;

        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);
    }

    public void SetClickCallback(Action clickCallback)
    {
        m_clickCallback = clickCallback;
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        if (m_bDisabled)
        {
            return;
        }

        AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_SUBMIT_BUTTON, false);

        // Nothing is invoked if no callback was ever set.
        m_clickCallback?.Invoke();
    }

    public void Disable()
    {
        if (m_bDisabled)
        {
            return;
        }

        m_bDisabled = true;
    }

    public void Enable()
    {
        if (!m_bDisabled)
        {
            return;
        }

        m_bDisabled = false;
    }
}
