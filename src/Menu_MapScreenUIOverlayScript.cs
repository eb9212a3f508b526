using UnityEngine;
using UnityEngine.SceneManagement;
//Menu Level Map Scene Handler
public class Menu_MapScreenUIOverlayScript : MonoBehaviour {

    //Scroll view game object to access Trigger enter functions
    public GameObject scrollView;
	

	void Start () {
	
	}
	

    
	// Update is called once per frame
	void Update () {
		
	}

    public void TriggerEnterTiles()
    {
        // scrollView is optional; when it is not set, these calls do nothing.
        if (scrollView != null)
        {
            scrollView.GetComponent<Menu_MapScreenScrollScript>().TriggerEnterTiles();
        }
    }
    public void TriggerExitTiles()
    {
        if (scrollView != null)
        {
            scrollView.GetComponent<Menu_MapScreenScrollScript>().TriggerExitTiles();
        }
    }

    public void Exit()
    {
        GetComponent<Animator>().Play("Outro");
    }
}
