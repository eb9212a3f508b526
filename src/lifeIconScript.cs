/*
 * Animates one life icon. Appear and Disappear each start a delay that Update counts down, and
 * when it expires the icon's clip starts playing, so a row of icons can stagger its entrance and
 * exit.
 */
using UnityEngine;

public class lifeIconScript : MonoBehaviour
{
	private const int STATE_INACTIVE = 0;
	private const int STATE_APPEAR = 1;
	private const int STATE_IDLE = 2;
	private const int STATE_DISAPPEAR = 3;
	private const int STATE_POPPING = 4;

	private Animator m_Animation;
	private float m_fAnimTimer;

	private int m_iState;
	private bool m_bUsed;

	/// <summary>
	/// Holds the first Appear frame at speed 0, freezing the icon until an Appear delay runs out.
	/// </summary>
	private void Start()
	{
		m_Animation = GetComponent<Animator>();
		m_Animation.Play("Appear");
		m_Animation.speed = 0.0f;
		m_fAnimTimer = -1.0f;
		m_iState = STATE_INACTIVE;
		m_bUsed = false;
	}

	private void Update()
	{
		switch (m_iState)
		{
		case STATE_APPEAR:
		case STATE_DISAPPEAR:
			// A timer of -1 means no countdown is running. An offset of 0 still fires on the next
			// frame, because the check is >= 0.
			if (m_fAnimTimer >= 0.0f)
			{
				m_fAnimTimer -= Time.deltaTime;
				if (m_fAnimTimer <= 0.0f)
				{
					m_fAnimTimer = -1.0f;
					// Appear resumes the frozen clip and plays the life sound. Disappear picks the
					// grey clip for used icons and, for the rest, the red clip restarted from
					// frame 0.
					if (m_iState == STATE_APPEAR)
					{
						m_Animation.speed = 1.0f;
						AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_GAME_LIFE_ADD_SUBTRACT);
					}
					else if (m_bUsed)
					{
						m_Animation.Play("Disappear_Grey");
						m_Animation.speed = 1.0f;
					}
					else
					{
						m_Animation.Play("Disappear_Red", 0, 0);
						m_Animation.speed = 1.0f;
					}
				}
			}
			break;
		}
	}

	public void Hide()
	{

	}

	public void Show()
	{
		m_Animation.Play("Appear");
		m_bUsed = false;
	}

	public void AnimationEnd()
	{
		
	}

	public void Animate()
	{
		
	}

	public void Appear(float fTimeOffset)
	{
		m_Animation.Play("Appear");
		m_fAnimTimer = fTimeOffset;
		m_iState = STATE_APPEAR;
	}

	public void Disappear(float fTimeOffset)
	{
		m_fAnimTimer = fTimeOffset;
		m_iState = STATE_DISAPPEAR; 
	}

	/// <summary>
	/// Marks the icon used so that a later Disappear plays the grey clip; Show clears the mark.
	/// </summary>
	public void UseLife()
	{
		m_Animation.Play("Used");
		m_bUsed = true;
	}
}
