/*
 * A fixed answer label beside a match slot; it uses the grey appear and disappear clips and shows
 * its answer in a child named Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class matchAnswerScript : animatedTileScript
{
	Text m_Text;

	private void Start()
	{
		base.Start();
	}

	private void Update()
	{
		
	}

	public override void Setup()
	{
		base.Setup();
		m_appearAnimName = "Appear_Grey";
		m_disappearAnimName = "Disappear_Grey";
	}

	public void Init(string answer)
	{
		Transform tTextTransform = transform.Find("Text");
		m_Text = tTextTransform.GetComponent<Text>();
		m_Text.text = answer;
	}
}
