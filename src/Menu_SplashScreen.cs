/*
 * Waits for the splash animation to finish, then loads Startup if the globals are not initialised
 * or the mode select menu if they are.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu_SplashScreen : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () {

        // normalizedTime reaches 1.0 at the end of one pass through the layer 0 state; the check
        // repeats every frame until then.
        if ( GetComponent<Animator>().GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f )
        {
            if (!globals.initialized)
            {
                SceneManager.LoadScene("Startup");
            }
            else
            {
                SceneManager.LoadScene("Menu_SP_MP_Select");
            }
        }
    }
}
