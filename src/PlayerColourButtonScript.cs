/*
 * Drives one colour swatch: Start hooks a pointer-down handler that reports the swatch's index to
 * the Menu_MultiplayerSetupScript on the GameObject named Canvas, and that script decides what the
 * press means. Init must set the index first, because every colour method reads
 * colourScheme.mp_team_colours at that index. A selected swatch shows the full team colour and an
 * unselected one the same colour at low alpha. Disable hides the swatch and turns the later press
 * and selection calls into no-ops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;



public class PlayerColourButtonScript : MonoBehaviour {


	public PlayerColourButtonScript()
	{
	}


	/// <summary>
	/// Start clears the disabled flag, so a Disable made before Start runs is undone. It expects an
	/// EventTrigger component on the same GameObject.
	/// </summary>
	void Start () {
		
    
        m_bDisabled = false;


        EventTrigger trigger = this.GetComponent <EventTrigger>();
        EventTrigger.Entry entryPointerDown = new EventTrigger.Entry();
        entryPointerDown.eventID = EventTriggerType.PointerDown;
        // The listener receives BaseEventData and casts it to PointerEventData, which pointer
        // events supply.
        entryPointerDown.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entryPointerDown);

	}


    public void Init(int iIndex)
    {
        m_iIndex = iIndex;
    }



	// Update is called once per frame
	void Update () {

	}

    







    /// <summary>
    /// The Canvas lookup by name runs on every press, not once at start-up.
    /// </summary>
    public void OnPointerDownDelegate(PointerEventData data)
    {

        if (m_bDisabled)
            return;



        GameObject canvas = GameObject.Find("Canvas");
        Menu_MultiplayerSetupScript mpSetupScript = canvas.GetComponent<Menu_MultiplayerSetupScript>();
        mpSetupScript.ColourIconInteraction(m_iIndex);
    }

    public void SetUnselected()
    {
        if (m_bDisabled)
            return;
        Image icon = (Image)transform.GetComponent<Image>();
        // This is the same team colour at alpha 0.1, so an unselected swatch stays faintly
        // visible.
        icon.color = new Color(colourScheme.mp_team_colours[m_iIndex].r, colourScheme.mp_team_colours[m_iIndex].g, colourScheme.mp_team_colours[m_iIndex].b, 0.1f);
    }



    public void SetSelected()
    {
        if (m_bDisabled)
            return;

        Image icon = (Image)transform.GetComponent<Image>();
        icon.color = colourScheme.mp_team_colours[m_iIndex];
    }

    public Color GetColour()
    {
        return colourScheme.mp_team_colours[m_iIndex];
    }

    public void Disable()
    {
        // Only Start clears this flag, so once disabled the swatch ignores presses, SetSelected
        // and SetUnselected.
        m_bDisabled = true;
        Image icon = (Image)transform.GetComponent<Image>();
        // At alpha 0 the swatch is fully transparent.
        icon.color = new Color(colourScheme.mp_team_colours[m_iIndex].r, colourScheme.mp_team_colours[m_iIndex].g, colourScheme.mp_team_colours[m_iIndex].b, 0.0f);


        
    }

    int m_iIndex;


    bool m_bDisabled;
}
