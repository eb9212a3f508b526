/*
 * Plays named Animator states on its GameObject, with the intro, outro and click state names held
 * in public fields. The Animator is looked up once, in Awake.
 */
using UnityEngine;

public class FrontendAnimatable : MonoBehaviour
{
	public string AnimatableID;

	public string IntroAnimation;
	public string OutroAnimation;
	public string ClickAnimation;

	protected Animator anim;

	public virtual void Awake ()
	{
		anim = GetComponent<Animator>();
	}

	public virtual void Start () 
	{
		
	}
	
	public virtual void Update () 
	{
	}

	/// <summary>
	/// Every play method does nothing when the GameObject has no Animator.
	/// </summary>
	public virtual void PlayAnim(string animID)
	{
		if (anim != null)
		{
			anim.Play(animID);
		}
	}

	public virtual void PlayIntro()
	{
		if (anim != null)
		{
			anim.Play(IntroAnimation);
		}
	}

	public virtual void PlayOutro()
	{
		if (anim != null)
		{
			anim.Play(OutroAnimation);
		}
	}

}
