using UnityEngine;

/// <summary>
/// Script with no behaviour of its own.
/// </summary>
public class menuSavingOnlineGame : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
