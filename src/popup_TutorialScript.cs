/*
 * Shows one tutorial message per stage and closes with an animation. The OK button or the hint
 * icon starts the exit animation, and Update polls until it has finished. The finished callback
 * then receives the stage before the popup destroys itself. Stage 2 points at the hint icon and
 * uses its own enter and exit animations.
 */
using UnityEngine;
using UnityEngine.UI;


public class popup_TutorialScript : MonoBehaviour 
{
    // Delegate for when the tutorial is dismissed
    System.Action<int> m_finishedCallback;
    int m_iTutorialStage;

    // Variables for exiting the popup
    bool m_bExiting;
    string m_sAnimName;


    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Polled every frame, but only acts after ExitClicked sets m_bExiting; the callback is
        // optional.
        if (m_bExiting && HasAnimFinished())
        {
            if ( m_finishedCallback != null )
                m_finishedCallback( m_iTutorialStage );
            Destroy ( gameObject );
        }
	}

    // Set up the tutorial popup for each tutorial stage
	public void Setup(int iTutorialStage, System.Action<int> finishedCallback)
    {
        m_finishedCallback = finishedCallback;
        m_iTutorialStage = iTutorialStage;
        Text textBox = transform.Find("TextBox").transform.Find("Text").GetComponent<Text>();

        // Set callbacks
        if (m_iTutorialStage == 0 || m_iTutorialStage == 1 || m_iTutorialStage == 3 || m_iTutorialStage == 4)
        {
            transform.Find("TextBox").transform.Find("OKButtonOutline").transform.Find("OKButton").GetComponent<MainMenu_ButtonScript>().SetClickCallback(ExitClicked);
        }
        else
        {
            transform.Find("HintIcon").GetComponent<MainMenu_ButtonScript>().SetClickCallback(ExitClicked);
        }


        // Set tutorial text message
        if (m_iTutorialStage == 0)
        {
            textBox.text = "Each level has 15 list challenges. You need to complete enough of these challenges to unlock the next level.";
        }
        else if (m_iTutorialStage == 1)
        {
            textBox.text = "Tap on any orange icon to play a TriviAlist!";
        }
        else if (m_iTutorialStage == 2)
        {
            textBox.text = "Tap here to get a hint. It’ll show you what you have right & wrong.";
            GetComponent<Animator> ().Play("Hint_Enter");
        }
        else if (m_iTutorialStage == 3)
        {
            textBox.text = "You’ll get topped up to 3 hints every day, and you can buy more at any time.";
        }
        else if (m_iTutorialStage == 4)
        {
            textBox.text = "That was difficult! You can try that again soon - tap the red items to see when you'll be able to play them again.";
        }
    }

    // Play back exit animation and then close
    public void ExitClicked()
    {
        // The clip name is stored because HasAnimFinished must check the same state that was
        // played.
        m_sAnimName = "Exit";
        if (m_iTutorialStage == 2)
        {
            m_sAnimName = "Hint_Exit";
        }

        GetComponent<Animator> ().Play(m_sAnimName);

        m_bExiting = true;
    }

    public bool HasAnimFinished()
    {
        // Check if matches
        if (!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(m_sAnimName))
            return false;

        // Check if it's in a transition
        if (GetComponent<Animator>().IsInTransition(0))
            return false;

        // Check if it has finished
        float n = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
        // normalizedTime counts passes through the clip, so 0.98 is still playing and 1.0 or more
        // means one full pass is done.
        if (n >= 1) {
            return true;
        }

        return false;
    }
}
