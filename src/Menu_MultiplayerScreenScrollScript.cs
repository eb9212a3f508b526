using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Menu_MultiplayerScreenScrollScript : MonoBehaviour {

    //Prefabs
    public GameObject mpButtonPrefab;

    //Scroll bar
    private VerticalScrollSnap m_ScrollBar;
    private multiplayerGameButtonScript[] m_Buttons;
    private int m_iActiveButtons;
    // Use this for initialization
    void Start () {

        
    }

    //Initialize the scroll view with game buttons
    public void Init()
    {
        //Scroll View Data
        m_ScrollBar = transform.GetComponent<VerticalScrollSnap>();

        // Fixed capacity of 256; more games would throw IndexOutOfRange.
        m_Buttons = new multiplayerGameButtonScript[256];
        int numGames = saveDataManager.Instance.multiplayerData.GetNumGames();
        for (int i = 0; i < numGames; i++)
        {
            GameObject button = Instantiate(mpButtonPrefab);
            m_ScrollBar.AddChild(button);
            m_Buttons[m_iActiveButtons] = button.GetComponent<multiplayerGameButtonScript>();
            m_Buttons[m_iActiveButtons].SetGame(saveDataManager.Instance.multiplayerData.GetGame(i));
            m_iActiveButtons++;
        }

        // Starts on the last page; with no games this is -1.
        m_ScrollBar.SetPage(numGames-1);
        m_ScrollBar.UpdateLayout();
    }

    // Update is called once per frame
    void Update () {
		
	}
}
