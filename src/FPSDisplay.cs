using UnityEngine;

[AddComponentMenu("Utilities/HUDFPS")]
public class FPSDisplay : MonoBehaviour
{
	/// <summary>
	/// Position and size of the window when it first appears.
	/// </summary>
	public Rect startRect = new Rect(10,10,75,50); // The rect the window is initially displayed at.
	public bool updateColor = true; // Do you want the color to change if the FPS gets low
	public bool allowDrag = true; // Do you want to allow the dragging of the FPS window
	/// <summary>
	/// Interval in seconds between FPS readings.
	/// </summary>
	public float frequency = 0.5F; // The update frequency of the fps
	public int nbDecimal = 1; // How many decimal do you want to display
	
	/// <summary>
	/// Fields for a running frame counter, but Update is empty, so nothing is counted or drawn.
	/// </summary>
	private float accum	= 0.0f;
	private int frames = 0;
	private Color color = Color.white;
	private string sFPS = string.Empty;
	private GUIStyle style;
	
	void Start()
	{
		
	}
	
	void Update()
	{

	}
}
