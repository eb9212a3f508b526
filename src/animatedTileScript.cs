/*
 * Base class for tiles that drive an Animator by state name. Appear, Disappear and Flash play
 * states at speed 1, while SetReadyToAppear parks the appear state at speed 0. Setup caches the
 * AudioSources, and subclasses extend Setup and Flash.
 */
using UnityEngine;

public class animatedTileScript : MonoBehaviour {

	protected Animator m_pAnimator;
	public string m_appearAnimName;
	public string m_disappearAnimName;

	protected bool m_bDisabled;
	protected AudioSource[] audioSources;

	public void Start()
	{
	}

	// Update is called once per frame
	void Update () {
	
	}

	public virtual void Setup()
	{
		audioSources = GetComponents<AudioSource> ();
	}

	Animator GetAnimator()
	{
		// Checks this object first and then its children; the result is cached once found.
		if (m_pAnimator == null) {
			m_pAnimator = gameObject.GetComponent<Animator> ();
		}

		if (m_pAnimator == null) {
			m_pAnimator = GetComponentInChildren<Animator> ();
		}

		return m_pAnimator;
	}

	public void SetReadyToAppear()
	{
		GetAnimator().Play(m_appearAnimName);
        // Speed 0 holds the whole animator still on the appear state until Appear sets the speed
        // back to 1.
        GetAnimator().speed = 0.0f;
	}

	public void Appear()
	{
		GetAnimator().Play(m_appearAnimName);
        GetAnimator().speed = 1.0f;
	}

	public void Disappear()
	{
		GetAnimator().Play(m_disappearAnimName);
        GetAnimator().speed = 1.0f;
	}

	public virtual void Flash()
	{
		GetAnimator().Play("Flash", 0, 0.0f);
        GetAnimator().speed = 1.0f;

        AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_GAME_PROCESS_LINE, false);
	}

	public virtual void Disable(bool bDisable)
	{
		m_bDisabled = bDisable;
	}
}
