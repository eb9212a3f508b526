/*
 * Terms of service menu that only runs the base menu startup.
 */
using UnityEngine;
using CoreFramework;
using FrameworkOverlay;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Menu_TOSScript : MenuBaseScript {
    protected override void Start()
    {
		base.Start();
		
	}
}
