/*
 * Lets a player choose one of five colour buttons, highlighting the chosen one and tinting the
 * player-name label with its colour. Setup finds the buttons by name, gives each its index and
 * starts with colour 0 selected. ColourIconInteraction passes an icon index to SetSelectedColour.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_MultiplayerSetupScript : MonoBehaviour {

    private PlayerColourButtonScript[]  m_pColours;
    private int                         m_iCurrentPlayer;
    private Text                        m_PlayerText;
    private int                         m_iCurrentSelectedColour;

    // Use this for initialization
    void Start()
    {
        Setup();
        Button btn = GameObject.Find("Button").GetComponent<Button>();
        btn.onClick.AddListener(() => ClickedOK(null));
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Setup()
    {
        m_iCurrentPlayer = 0;

        Transform playerText = transform.Find("PlayerNameText");
        m_PlayerText = playerText.GetComponent<Text>();
        // The player number is shown 1-based, so index 0 displays "Player 1".
        m_PlayerText.text = "Player " + (m_iCurrentPlayer + 1);

        m_pColours = new PlayerColourButtonScript[5];

        for (int i = 0; i < 5; ++i)
        {
            m_pColours[i] = GameObject.Find("PlayerColourButton_0" + i).GetComponent<PlayerColourButtonScript>();
            m_pColours[i].Init(i);
        }

        SetSelectedColour(0);
        m_pColours[0].SetSelected();
    }

    /// <summary>
    /// Clears all five buttons first and then selects one, so exactly one stays highlighted; the
    /// index must be 0 to 4 or the array access throws.
    /// </summary>
    public void SetSelectedColour(int iColourIndex)
    {
        m_iCurrentSelectedColour = iColourIndex;

        for (int i = 0; i < 5; ++i)
        {
            m_pColours[i].SetUnselected();
        }

        m_pColours[iColourIndex].SetSelected();
        // The label colour follows the selected button's colour.
        m_PlayerText.color = m_pColours[iColourIndex].GetColour();
    }

    public void ClickedOK(string param)
    {
    }

    public void ColourIconInteraction(int iIconIndex)
    {
        SetSelectedColour(iIconIndex);
    }
}
