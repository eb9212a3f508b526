/*
 * Turns a menu button into a clickable entry set up from ButtonSettings. Setup fills its icon,
 * label, target scene and UnityEvent, and Start adds a pointer-up listener to the EventTrigger. A
 * click is ignored while the button or its parent menu is disabled. Otherwise the parent menu's
 * input is locked and the Clicked animation plays; after 0.35 seconds the button returns to Idle,
 * unlocks the parent and runs PerformClickAction. Without an Animator the action runs at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using CoreFramework;
using System;
using UnityEngine.SceneManagement;

public class MainMenu_ButtonScript : MonoBehaviour
{
    /// <summary>
    /// Optional UnityEvent taken from the settings; it is invoked first when the button's action
    /// runs.
    /// </summary>
    private UnityEvent m_ClickEvent;
    private System.Action m_ClickCallback;
    
    /// <summary>
    /// Child "Icon" object, looked up only when the settings carry an icon sprite.
    /// </summary>
    private GameObject Icon;

    /// <summary>
    /// Cleared by Enable(false); while false, clicks are ignored.
    /// </summary>
    private bool isEnabled = true;

    private string m_LoadScene;

    private MenuBaseScript m_ParentMenu;

    // Use this for initialization
    public virtual void Start()
	{
		// An EventTrigger must already be on this object; the new pointer-up entry is appended to
		// its existing triggers.
		EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        
		entry.callback.AddListener( (data) => { OnPointerDownDelegate(
			   (PointerEventData)data); } );
		trigger.triggers.Add(entry);
	}
		
	// Update is called once per frame
	void Update ()
	{
	}

    public void Setup(ButtonSettings settings, MenuBaseScript parentMenu)
    {
        m_ParentMenu = parentMenu;

        // The parent menu is stored before this check, so with null settings clicks still lock and
        // test the parent.
        if(settings == null)
        {
            return;
        }

        if(settings.Icon != null)
        {
            Icon = transform.Find("Icon").gameObject;
            Icon.GetComponent<Image>().sprite = settings.Icon;
            
            Icon.SetActive(true);
        }

        SetText(settings.name);

        m_LoadScene = settings.LoadScene;

        m_ClickEvent = settings.OnClick;
    }

    public void PulseIcon()
    {
        transform.GetComponent<Animator>().Play("Menu_SP_Icon");
    }
	
	public void SetClickCallback(System.Action cb)
	{
		m_ClickCallback = cb;
	}

	private void OnPointerDownDelegate(PointerEventData data)
	{
        if(isEnabled == false)
        {
            return;
        }

        // Set disbaled the whole parent menu
        if(m_ParentMenu && m_ParentMenu.InputDisabled())
        {
            return;
        }

        // Locking the parent makes other buttons that check the same menu ignore clicks until the
        // animation finishes.
        if(m_ParentMenu)
        {
            m_ParentMenu.DisableInput(true);
        }

        if(this.transform.GetComponent<Animator>())
        {
            this.transform.GetComponent<Animator>().Play("Clicked", 0, 0f);
            
            // The action waits 0.35 seconds so the Clicked animation can play before the result.
            StartCoroutine(clickAnimCallback(.35f));

            AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_MENU_BUTTON_CLICK, false);
        }
        else
        {
            PerformClickAction();
        }
	 }

    private IEnumerator clickAnimCallback(float time)
    {
        yield return new WaitForSeconds(time);
          
        this.transform.GetComponent<Animator>().Play("Idle");

        m_ParentMenu.DisableInput(false);

        PerformClickAction();
    }

    public void PerformClickAction()
    {
       // Order is event, then callback, then scene load, so both handlers run before the scene
       // changes.
       if(m_ClickEvent != null)
       {
            m_ClickEvent.Invoke();
       }

       if(m_ClickCallback != null)
       {
            m_ClickCallback.Invoke();
       }
        
       // A null or empty scene name means the button loads nothing.
       if(m_LoadScene != null && m_LoadScene != string.Empty)
       {
            SceneManager.LoadScene(m_LoadScene);
       }
    }

    public void SetText(string text)
    {
        transform.Find("Text").GetComponent<Text>().text = text;
    }
    
    public void Enable(bool enable)
    {
        Color imageColor = transform.Find("IMAGE").GetComponent<Image>().color;
        Color textColor = transform.Find("Text").GetComponent<Text>().color;
        Color iconColor = transform.Find("Icon").GetComponent<Image>().color;

        // Enabled buttons are fully opaque; disabled ones drop the image, text and icon alpha to
        // 0.4.
        if(enable == true)
        {
            imageColor.a = imageColor.a = imageColor.a = 1.0f;
            textColor.a = iconColor.a = textColor.a = 1.0f;
            iconColor.a = textColor.a = iconColor.a = 1.0f;
        }
        else
        {
            imageColor.a = imageColor.a = imageColor.a = 0.4f;
            textColor.a = iconColor.a = textColor.a = 0.4f;
            iconColor.a = textColor.a = iconColor.a = 0.4f;
        }
        
        isEnabled = enable;
        
        transform.Find("IMAGE").GetComponent<Image>().color = imageColor;
        transform.Find("Text").GetComponent<Text>().color = textColor;
        transform.Find("Icon").GetComponent<Image>().color = iconColor;
    }
}
