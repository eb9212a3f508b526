/*
 * Drives a level-detail header that flips between an orange base state (0) and a green state (1),
 * with Animator clips chosen by that state. Update is empty, so the timer only advances when
 * UpdateHeader is called. Init must run first, because it looks up both Text children that
 * RefreshText writes to. Animation stays off until RefreshText sees at least one list left before
 * the next level unlocks.
 */
using UnityEngine;

public class levelDetail_HeaderScript : MonoBehaviour {
	

	UnityEngine.UI.Text m_HeaderText;
	UnityEngine.UI.Text m_HeaderTextB;

	
	//iState, 0 == show header
	float m_fChangeTimer;
	

	int m_iState;
	bool m_bShouldAnimate;

	bool m_bShowStarScore;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
}

	public void UpdateHeader()
	{
		if(!m_bShouldAnimate)
			return;
		
		
		
		// Init's value sets the first delay. After that, each flip resets the delay to 5 seconds,
		// so the header alternates green and orange every 5 seconds.
		m_fChangeTimer -= Time.deltaTime;
		if (m_fChangeTimer < 0.0f)
		{

			m_fChangeTimer = 5.0f;

			
			//if we're showing the header, switch to new text, play flip animation
			if(m_iState == 0)
			{
				//enter switch state
				m_iState = 1; 
				//update text
				RefreshText();
				//playanimation
				transform.GetComponent<Animator>().Play("FlipToGreen");
				
				// The text is refreshed before the flag flips, so successive green flips alternate
				// messages. Starting from false, the first flip shows the lists left, and the next
				// green flip shows the star points.
				m_bShowStarScore = !m_bShowStarScore; 
				
			}
			else //otherwise go back to orange
			{
				//enter base state
				m_iState = 0;
				//playanimation
				transform.GetComponent<Animator>().Play("FlipToOrange");
				
			}

			
		}
		

	}

	
	public void Init(float fChangeTimer)
	{
		m_fChangeTimer = fChangeTimer;
		m_bShouldAnimate = false;
		
		m_HeaderText = transform.Find("HeaderText").GetComponent<UnityEngine.UI.Text>();
		m_HeaderTextB = transform.Find("HeaderTextB").GetComponent<UnityEngine.UI.Text>();

		RefreshText();

	}
	
	public void RefreshText()
	{
		if (m_bShowStarScore)
		{

			m_HeaderTextB.text = ("You have " + saveDataManager.gameData.GetTotalStarScore().ToString() + " Star points.");
		}
		else
		{

			int n_listsToNextLevel = saveDataManager.gameData.sp_level_data.GetUnlocksToNextLevel(); 
			if(n_listsToNextLevel > 0)
			{
				// This is the only place animation is switched on. With zero or fewer lists left,
				// the header never flips, and HeaderTextB keeps its earlier text.
				m_bShouldAnimate = true;
				
				if(n_listsToNextLevel == 1)
				{
					m_HeaderTextB.text = n_listsToNextLevel + " list to complete before next level is unlocked";
				}
				else
				{
					m_HeaderTextB.text = n_listsToNextLevel + " lists to complete before next level is unlocked";
				}
			}
		}
	}
	
	public void ShowListsLeft()
	{
	
		int n_listsToNextLevel = saveDataManager.gameData.sp_level_data.GetUnlocksToNextLevel();
		// With no lists remaining, it returns early and leaves the current text and state
		// untouched.
		if (n_listsToNextLevel <= 0)
			return;

		m_bShowStarScore = false;
		RefreshText();
		
		m_fChangeTimer = 5.0f;
		// Forcing state 1 with a full 5-second timer means the next timer expiry in UpdateHeader
		// plays FlipToOrange.
		m_iState = 1; 
		//playanimation
		transform.GetComponent<Animator>().Play("FlipToGreen");
		
	}
	
	public void ShowStarScore()
	{

		m_bShowStarScore = true;
		RefreshText();
		
		m_fChangeTimer = 5.0f;
		m_iState = 1; 
		//playanimation
		transform.GetComponent<Animator>().Play("FlipToGreen");
		
	}


	/// <summary>
	/// The exit clip must match the colour currently shown, so it is chosen from m_iState.
	/// </summary>
	public void Exit()
	{
		//Make the title slide off the screen
		
		if(m_iState == 0)
		{
			transform.GetComponent<Animator>().Play("ExitOrange");
		}
		else
		{
			transform.GetComponent<Animator>().Play("ExitGreen");
		}
		
	}


	public void SetHeaderText(string text){
		
		m_HeaderText.text = text;
		
	}
	
	public void SetAnimBeforeEntry()
	{	
		transform.GetComponent<Animator>().Play("Enter");
	}


	
	public void Enter()
	{
		
	}
	
	

	
	}
