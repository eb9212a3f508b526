/*
 * Drives a countdown bar from wall-clock milliseconds. Init must run first, since it finds the bar
 * objects and records the full bar size. SetTime sets the duration and resets, and StartTimer
 * records the start time. After that, Update recomputes the time left each frame, shrinks the bar
 * and starts a flashing animation in the last quarter. Finished reports expiry and stops the
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;


public class timerBarScript : MonoBehaviour
{
	private GameObject m_TimerAnim;
	private GameObject m_TimerBar;
	private GameObject m_TimerBG;
    private RectTransform m_TimerRect;
    private Vector2 m_TimerBGSize;
    private float m_TimeLeft;
	private float m_TimerLength;
	private double m_startTime;
	private bool m_bStarted;
    private bool m_bFlashing;

    
	void Start ()
	{

    }
	
	public void Init(GameObject timerBar)
	{
		m_bStarted = false;
        m_bFlashing = false;

        m_TimerBar = GameObject.Find("FillBar");
		m_TimerAnim = GameObject.Find("TimeLeftBar");
		m_TimerBG = GameObject.Find("TimeBarEmpty");
        
		m_TimerRect = m_TimerBar.GetComponent<RectTransform>();
		m_TimerBGSize = m_TimerRect.sizeDelta;

		// Default duration of 100 seconds until SetTime is called.
		m_TimerLength = m_TimeLeft = 100;
	}

	public void SetTime(float fTime)
	{
		m_TimeLeft = m_TimerLength = fTime;

        // The SHORT_TIMER flag replaces any requested duration with 3 seconds.
        if (globals.SHORT_TIMER == true)
        {
            m_TimerLength = m_TimeLeft = 3;
        }

        Reset();
	}

    /// <summary>
    /// Remaining time in hundredths of a second, so 12.345 seconds gives 1234.
    /// </summary>
    public int GetTimeLeftScore()
	{
		return (int)(m_TimeLeft * 100);
	}

    /// <summary>
    /// Whole seconds used, truncated, so 7.9 seconds gives 7.
    /// </summary>
    public int GetTimeTaken()
    {
        return (int)(m_TimerLength - m_TimeLeft);
    }

	public void Show(bool bShow)
	{
        if (m_TimerBG)
        {
            m_TimerBG.SetActive(false);
        }
        if (m_TimerAnim)
        {
            m_TimerAnim.SetActive(false);
        }
        
        m_TimerBar.SetActive(true);
		
	}
	
	public void StartTimer()
	{
		m_bStarted = true;
		// Elapsed time is measured from this timestamp, not by adding up frame times.
		m_startTime = helper.GetCurrentTimestampInMS();
	}

	public void StopTimer()
	{
		m_bStarted = false;

        // The animator goes back to Idle only when the flash animation was started, so a timer
        // stopped early keeps its current state.
        if (m_bFlashing == true)
        {
            m_bFlashing = false;
            GetComponent<Animator>().Play("Idle");

        }
	}

    public void PauseTimer(bool bPause)
    {
    }

    public void Reset()
	{
		m_bStarted = false;
		// Restores the full duration and full bar width and leaves the timer stopped until
		// StartTimer.
		m_TimeLeft = m_TimerLength;
        m_TimerRect.sizeDelta = m_TimerBGSize;
    }

	public bool Finished()
	{	
		if (m_TimeLeft <= 0)
		{
			StopTimer();
			return true;
		}

		return false;
	}

	void Update()
	{
        if (!m_bStarted)
        {
            return;
        }

		// For example, with a length of 60 and 45 seconds elapsed, m_TimeLeft is 15, the ratio is
		// 0.25, flashing starts and the bar is a quarter of its full width.
		double currentTime = helper.GetCurrentTimestampInMS();

		float timeDiff = (float)(currentTime - m_startTime);
		timeDiff /= 1000;

		m_TimeLeft = m_TimerLength - timeDiff;
		
		if (m_TimeLeft < 0)
		{
			m_TimeLeft = 0;
		}
        else { 
            // Play time is credited with the frame delta only while time remains.
            achievementManager.Instance.UpdatePlayTime(Time.deltaTime);
        }

        float fNewSizeX = m_TimerBGSize.x * (m_TimeLeft / m_TimerLength);



        if (m_bFlashing == false && (m_TimeLeft / m_TimerLength) <= 0.25f)
        {
            m_bFlashing = true;
            GetComponent<Animator>().Play("FlashAnimation");
        }

        m_TimerRect.sizeDelta = new Vector2(fNewSizeX, m_TimerBGSize.y);

	}

}
