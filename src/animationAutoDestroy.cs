using UnityEngine;

/// <summary>
/// Destroys its object once the current animation ends plus delay, then runs the finished callback
/// from OnDestroy.
/// </summary>
public class animationAutoDestroy : MonoBehaviour {

	public float delay;
    private System.Action m_finishedCB;
	private bool setToDestroy;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Scheduled in the first Update, not Start, so the length comes from the animation
		// actually playing.
		if( !setToDestroy)
		{
			// start a destruction timer as sson as current animation finishes, plus the extra bit of fade time
			Destroy( gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length+delay );
			setToDestroy = true;
		}
	}

	private void OnDestroy()
	{
        if (m_finishedCB != null) {
            m_finishedCB.Invoke();
        }
	}

    public void SetFinishedCallback(System.Action cb) {
        m_finishedCB = cb;
    }
}
