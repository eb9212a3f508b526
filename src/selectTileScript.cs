/*
 * Selectable answer tile for the identify round. Start adds a pointer-down listener. Each press,
 * unless the tile is disabled or the round is over, notifies main_SelectScript and then toggles
 * the selection, playing the Select or Deselect animation and sound. Init stores the question, an
 * answer string formatted with the level's unit, and whether the tile is correct. After the round,
 * animator states show right and wrong tiles, and ToggleAnswer swaps the displayed text between
 * question and answer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class selectTileScript : animatedTileScript {

	/// <summary>
	/// Shared colours; ShowCorrectAnswer paints the background with colourFullGreen.
	/// </summary>
	public static Color colourBorderVisible = new Color(0.0f, 0.0f, 0.0f, 1.0f);
	public static Color colourBorderInvisible = new Color(0.0f, 0.0f, 0.0f, 0.0f);

    public static Color colourBGUnselected = new Color(101f / 255f, 108f / 255f, 106f / 255f);
	public static Color colourBGSelected = new Color(151f / 255f, 158f / 255f, 156f / 255f);

    public static Color colourHalfRed = new Color(128f / 255f, 0.0f, 0.0f);
    public static Color colourFullRed = new Color(255f / 255f, 0.0f, 0.0f);

    public static Color colourHalfGreen = new Color(0.0f, 128f / 255f, 0.0f);
    public static Color colourFullGreen = new Color(0.0f, 255f / 255f, 0.0f);

    private Text m_Text;
	/// <summary>
	/// Toggled by presses and read by IsCorrect, ShowAnswer, ResetColours and Flash.
	/// </summary>
	private bool m_bSelected;
	private bool m_bIsCorrect;
	private string m_Question;
	private string m_Answer;
	/// <summary>
	/// Tracks which text ToggleAnswer currently shows; each call flips it.
	/// </summary>
	private bool m_bShowingQuestion;

	private AndroidAudioClip audioSelect;
	private AndroidAudioClip audioDeselect;

	// Use this for initialization
	void Start () {

		base.Start();

		//Add event trigger manually rather than Editor. It would be faster for project builder.
		EventTrigger trigger = GetComponent<EventTrigger>();
		// The listener is added in code, so the object must carry an EventTrigger component.
		EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
		pointerDownEntry.eventID = EventTriggerType.PointerDown;
		pointerDownEntry.callback.AddListener( (data) => { OnPointerDownDelegate((PointerEventData)data); } );
		trigger.triggers.Add( pointerDownEntry );
		
		m_bShowingQuestion = true;
	}

    // Update is called once per frame
    void Update () {
		
	}

    public override void Setup()
    {
        base.Setup();

        m_appearAnimName = "Appear";
        m_disappearAnimName = "Disappear";

		// The clips are loaded here, so Setup must run before the first press tries to play them.
		audioDeselect = AudioManager.Instance.GetAndroidClip(AudioManager.AUDIO_CLIP_GAME_DESELECT_BUTTON);
		audioSelect = AudioManager.Instance.GetAndroidClip(AudioManager.AUDIO_CLIP_MENU_BUTTON_CLICK);
    }

    /// <summary>
    /// A unit of "NULL", in any letter case, returns the answer unchanged. Otherwise each "%n" in
    /// the unit is replaced by the answer; for example, the unit "%n kg" with the answer "5" gives
    /// "5 kg".
    /// </summary>
    string GetAnswerString(string answer)
    {
        //get the unit from the current level
        string unit = globals.currentLevelDetail.unit;
        //if there is no unit, the level uses textual numbers so return no unit.

        if (unit.ToUpper() == "NULL")
        {
            return answer;
        }
		
		string unitAddition = unit.Replace("%n",answer);
        return unitAddition;
    }

	public void Init( int index, string text, string answer, bool correct )
	{
		m_bSelected = false;
		m_bIsCorrect = correct;
        m_Question = text;
        m_Answer = GetAnswerString(answer);

		// The Text component sits under the first child, and it must be found before SetText uses
		// it.
		Transform goChild = transform.GetChild (0).Find ("Text");
		m_Text = goChild.GetComponent<Text>();

		SetText (text);
	}
	
	public bool IsCorrect()
	{
        // A correct tile that is not selected returns false, so the panel's count includes only
        // correct picks.
        if (m_bIsCorrect && m_bSelected)
        {
            return true;
        }
		
        return false;
    }

    public bool IsSelected()
    {
        return m_bSelected;
    }

    public void SetText(string text)
    {
        // Each call starts again at 64, so a long string that forced a smaller size does not leave
        // a short one small.
        m_Text.fontSize = 64;
        m_Text.text = text;
        helper.VerifyTextFits(m_Text);

        //force the canvas to update so we can check the number of lines being used in the text object
        do
        {
            // lineCount reflects the current font size only after the canvases are rebuilt, so
            // each pass forces a rebuild and then drops one point until the text fits on two
            // lines.
            Canvas.ForceUpdateCanvases();
            if (m_Text.cachedTextGenerator.lineCount > 2)
            {
                m_Text.fontSize = m_Text.fontSize - 1;
            }
        }
        while (m_Text.cachedTextGenerator.lineCount > 2);
    }

    public void OnPointerDownDelegate(PointerEventData data)
	{
		if (m_bDisabled) {
			return;
		}

		// The round script is looked up on the object named "Canvas"; once the round has ended,
		// the press is ignored.
		main_SelectScript pSelectScript = (main_SelectScript)GameObject.Find ("Canvas").GetComponent<main_SelectScript> ();
		if (pSelectScript.GameOver ()) {
			return;
		}

		// Called before the toggle, so the first press after a submit resets the HUD.
		pSelectScript.SelectInteraction ();

		// Toggle our selection
		m_bSelected = !m_bSelected;

		if (m_bSelected)
		{
		
			m_pAnimator.Play("Select");
            audioSelect.Play(false);
        }
		else
		{
			m_pAnimator.Play("Deselect");
			audioDeselect.Play(false);
		}
	}

	public void ShowCorrect()
	{
		// Chooses the animation by correctness alone, whether or not the tile is selected, unlike
		// ShowAnswer, which animates only selected tiles.
		if (m_bIsCorrect) {
			m_pAnimator.Play ("Show_Answer_Correct_Selected");
		} else {
			m_pAnimator.Play ("Show_Answer_Incorrect_Selected");
		}
	}

    public void ToggleAnswer()
    {
		m_bShowingQuestion = !m_bShowingQuestion;
		if (m_bShowingQuestion)
		{
			SetText(m_Question);
		}
		else
		{
			SetText(m_Answer);
		}
    }

	public void ShowCorrectAnswer()
	{
		if (m_bIsCorrect && m_bSelected)
		{
            // Only selected, correct tiles turn green; other tiles keep their colour.
            transform.Find("Background").GetComponent<Image>().color = colourFullGreen;
		}
	}

	public void ResetColours()
	{
		if (m_bSelected)
		{
			m_pAnimator.Play ("Select");
		}
		else
		{
			m_pAnimator.Play ("Deselect");
		}
	}

	public void ShowAnswer()
	{
		if (m_bSelected)
		{
			if (IsCorrect ())
			{
				m_pAnimator.Play ("Show_Answer_Correct_Selected");
			}
			else
			{
				m_pAnimator.Play ("Show_Answer_Incorrect_Selected");
			}
		}
	}

    public override void Flash()
    {
        AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_GAME_PROCESS_LINE, false);

		// The animation restarts from time 0 on layer 0, with the variant chosen by selection, and
		// the animator speed is reset to 1.
		if (m_bSelected)
		{
			m_pAnimator.Play ("Flash_Selected", 0, 0.0f);
			m_pAnimator.speed = 1.0f;
		}
		else
		{
			m_pAnimator.Play ("Flash", 0, 0.0f);
			m_pAnimator.speed = 1.0f;
		}
    }
}
