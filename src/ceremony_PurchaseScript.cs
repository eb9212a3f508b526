using UnityEngine;

public class ceremony_PurchaseScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Removes the whole purchase popup object.
	/// </summary>
	public void ExitClicked()
	{
		Destroy(this.gameObject);
	}
}
