/*
 * Holds state for a wide level tile. SetFlashing marks the tile active, runs its animator at
 * normal speed and starts colour alternation with a half-second timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelDetailTile_Wide_Script : MonoBehaviour 
{
	private LevelDetail_IconScript m_Icon;
	private CanvasGroup m_pCanvasGroup;
	private int m_iIndex;
	private JsonLevelData m_LevelData;
	private bool m_bActive;
	private int m_iColourScheme;
	private int m_iOwner;
	private Animator m_Animation;

	private bool m_bTextShown;
	private Text m_Text;

	private bool m_bAlternatingColours;
	private bool m_bAlternateColourState;
	private float m_fAlternateTimer;

	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void Init()
	{
	}

	public void Hide()
	{
	}

	public void Show(int iPlayer,int iIndex, JsonLevelData levelData)
	{
	}

	public void SetActive()
	{
	}

	public void SetFlashing()
	{
		m_bActive = true;
		
		m_Animation.speed = 1.0f;
		m_bAlternatingColours = true;
		m_fAlternateTimer = 0.5f;
	}

	public void PointerDown()
	{
	}
}
