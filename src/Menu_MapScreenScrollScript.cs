using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
//Menu Level Map Scene Handler
public class Menu_MapScreenScrollScript : MonoBehaviour {

    /* Prefabs */
    public GameObject levelButtonPrefab;

    /* Scroll bar */
    public VerticalScrollSnap m_ScrollBar;
    private MapScreen_LevelButtonScript[] m_Buttons;
    

    private int m_iButtonInFocus; //Button index in focus (literal index)
    

    void Start () {

        
    }

    //Initialize the level map with buttons
    public void Init()
    {
        //Scroll View Data
        if (!globals.initialized)
        {
            globals.initalise();
            levelData.LoadLevelData();
        }
        m_ScrollBar = transform.GetComponent<VerticalScrollSnap>();

        int numLevels = levelData.GetNumLevels();

        m_Buttons = new MapScreen_LevelButtonScript[numLevels];
        // Tiles are added in reverse, so page p shows level numLevels - p - 1; e.g. with 50 levels
        // page 0 is level 49.
        for (int i = numLevels - 1; i >= 0; i--)
        {
            GameObject button = Instantiate(levelButtonPrefab);
            m_ScrollBar.AddChild(button);
            m_Buttons[i] = button.GetComponent<MapScreen_LevelButtonScript>();
            m_Buttons[i].Setup(i);
        }

        // Runs with onEnter true so the visible tiles play their enter clips.
        PageChanged(numLevels - m_iButtonInFocus - 1, true);
        m_ScrollBar.SetPage(numLevels - m_iButtonInFocus - 1);
        m_ScrollBar.UpdateLayout();
    }

    public void SetFocusLevel(int iLevel)
    {
        m_iButtonInFocus = iLevel;
    }
	// Update is called once per frame
	void Update () {
		
	}

	public void TriggerEnterTiles()
	{
	}
	public void TriggerExitTiles()
	{
	    for (int i = 0; i < levelData.GetNumLevels(); i++)
	    {
	        m_Buttons[i].Exit();
	    }
	}

    public void ScrollMoving()
    {
        // Unfocuses the old tile as soon as dragging starts.
        m_Buttons[m_iButtonInFocus].SetFocus(false, true);
    }

    public void PageChanged(int page, bool onEnter = false)
    {
        //Setup Visible Role indicices
        SetVisibleRows(page, onEnter);
    }

    /// <summary>
    /// Only the page tile and its two neighbours stay active, which limits animators running.
    /// </summary>
    public void SetVisibleRows(int page, bool onEnter)
    {
        //Reset Level button Active States
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            m_Buttons[i].GetComponent<MapScreen_LevelButtonScript>().SetActive(false, false);
        }

        // Turns the page number back into a level index.
        page = levelData.GetNumLevels() - page - 1;

        //Play Layout on enter animation for current focus button
        if (onEnter)
        {
            m_Buttons[m_iButtonInFocus].SetFocus(true);
        }

        
        
        //If null or too few levels, set all of them to active
        if (m_Buttons.Length < 3)
        {
            //Set all layouts active (ignores multi visible)
            for (int i = 0; i < m_Buttons.Length; i++)
            {
                m_Buttons[i].GetComponent<MapScreen_LevelButtonScript>().SetActive(true, onEnter);
            }
        }
        else    //Else if more than three levels, do ZOOM multi visible code
        {
            //Make sure that visible row button is not at the start (there needs to be row above to get active in zoom mode)
            if(page - 1 >= 0)
            {
                m_Buttons[page - 1].GetComponent<MapScreen_LevelButtonScript>().SetActive(true, onEnter);
            }

            //Mark current row as active
            m_Buttons[page].GetComponent<MapScreen_LevelButtonScript>().SetActive(true, onEnter);
            
            //Make sure that visible row button is not at the end (there needs to be a row below to get active in zoom mode)
            if (page + 1 < levelData.GetNumLevels())
            {
                m_Buttons[page + 1].GetComponent<MapScreen_LevelButtonScript>().SetActive(true, onEnter);
            }
        }
    }

    public void PageSettled(int page, bool shouldClick)
    {
        //Page is the swapped page!
        m_iButtonInFocus = levelData.GetNumLevels() - page - 1;
        m_Buttons[m_iButtonInFocus].SetFocus(true, true);

        if (shouldClick)
        { 
            // Focus is set first, so Clicked passes its focus check.
            m_Buttons[m_iButtonInFocus].Clicked();
        }
    }

    public float GetScrollPos()
    {
        return m_ScrollBar.GetScrollPos();
    }
}
