using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a chosen colour on this object's Image.
/// </summary>
public class playerColourIconScript : MonoBehaviour 
{
	public playerColourIconScript(){}



	// Use this for initialization
	void Start () {

    
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void SetColour(Color newColour)
    {
        Image icon = (Image)transform.GetComponent<Image>();
        icon.color = newColour;
    }
}
