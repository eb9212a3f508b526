/*
 * A MonoBehaviour with empty Start and Update methods, so attaching it has no effect.
 */
using UnityEngine;
using CoreFramework;

public class debug_settings : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	void Update () 
	{

	}
}
