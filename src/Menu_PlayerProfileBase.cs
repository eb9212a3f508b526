using UnityEngine;

/// <summary>
/// playerIndex selects this profile's slot in the current game's player arrays.
/// </summary>
public class Menu_PlayerProfileBase : MonoBehaviour {

    public int playerIndex;

    // Use this for initialization
    protected virtual void Start () {

	}
	
	// Update is called once per frame
    protected virtual void Update () {

	}
}
