using UnityEngine;
using CoreFramework;
using FrameworkOverlay;
using GameAnalyticsSDK;


/// <summary>
/// Holds no state, and both Unity callbacks are empty.
/// </summary>
public class levelDetailTile_Stars : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
}
