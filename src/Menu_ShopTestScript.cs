using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Test screen for shop features; only Exit does anything.
/// </summary>
public class Menu_ShopTestScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {

    }

    public void VideoTest()
    {

    }

    public void OfferwallTest()
    {

    }

    public void PurchaseSucces()
    {

    }

    public void Exit()
    {
        SceneManager.LoadScene("Menu_SP_MP_Select");
    }
}
