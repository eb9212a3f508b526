/*
 * Fades the attached AudioSource to silence over a chosen number of seconds and then stops it,
 * driven each frame once FadeOut has been called.
 */
using UnityEngine;

public class AudioFadeout : MonoBehaviour {

    bool FadingOut=false;

    float FadeTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(FadingOut)
        {
            // Lowers the volume linearly; with a FadeTime of 2, a full volume of 1 reaches 0 after
            // 2 seconds.
            this.GetComponent<AudioSource>().volume -= Time.deltaTime/FadeTime;

            if (this.GetComponent<AudioSource>().volume <= 0f)
            {
                this.GetComponent<AudioSource>().volume = 0f;
                this.GetComponent<AudioSource>().Stop();
                FadingOut = false;
            }
        }
	
	}

    public void FadeOut(float time)
    {
        FadeTime = time;
        FadingOut = true;
    }

}
