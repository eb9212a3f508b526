using UnityEngine;

public class LevelDetail_IconScript : MonoBehaviour {
	
	Animator m_Animation;

	public const int ICON_SINGER = 0;
	public const int ICON_MUSIC = 1;
	public const int ICON_THEATRE = 2;
	public const int ICON_BOOK = 3;
	public const int ICON_MOVIE = 4;
	public const int ICON_FIGHT = 5;



	/// <summary>
	/// Channels are given as 0 to 255 values and scaled to Unity's 0 to 1 range.
	/// </summary>
	public static Color colourGrey = new Color((float)83/(float)255,(float)83/(float)255,(float)83/(float)255);
	public static Color colourRed = new Color((float)121/(float)255,(float)26/(float)255,(float)26/(float)255);
	public static Color colourBlue = new Color((float)0/(float)255,(float)81/(float)255,(float)123/(float)255);
	/// <summary>
	/// Alpha 0 makes this colour fully transparent.
	/// </summary>
	public static Color colourHidden = new Color((float)0/(float)255,(float)0/(float)255,(float)0/(float)255, 0);

	Color m_Color;

	#region LIFECYCLE

	// Use this for initialization
	void Start () {
	}
	
	#endregion

	#region PUBLIC

	public void Init(string iIcon){
		//iIcon passed in is a subject, converted below to a number to get correct sprite

		JsonLevelData.SubjectType subjectType = JsonLevelData.GetSubjectFromString (iIcon);

		// The enum value is used as the sprite index, so subjectIconScript's icons must follow
		// SubjectType order.
		SetIconFromIndex ((int)subjectType);
	}


	public void SetIconFromIndex(int iIconIndex){
		GetComponent<UnityEngine.UI.Image>().sprite = GetComponent<subjectIconScript> ().GetIconFromIndex (iIconIndex);
		GetComponent<UnityEngine.UI.Image>().rectTransform.sizeDelta = GetComponent<subjectIconScript> ().GetIconSize (iIconIndex);
	}






	public void SetColour(Color colour){
		//not currently working, subject icons currently being hidden in LevelDetail_IconSetup
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Inactive objects also stop receiving raycasts and taps.
	/// </summary>
	public void Hide(bool hidden){
		
		//sets object to no rendering, which means ignored by raycasting/mouseover/tap too
		if (hidden == true)
			this.gameObject.SetActive(false);
		else
			this.gameObject.SetActive(true);
	}
	
	#endregion
}
