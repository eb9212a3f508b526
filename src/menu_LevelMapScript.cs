using UnityEngine;
using UnityEngine.SceneManagement;
//Menu Level Map Scene Handler
public class menu_LevelMapScript : MonoBehaviour {

    // Prefabs
    public GameObject levelMapButtonPrefab;

	// Use this for initialization
	void Start () {

        Init();
	}

    // Update is called once per frame
	void Update () {
		
	}

    //Initialize the level map with buttons
    public void Init()
    {
        int xinc = 120;
        int yinc = 380;
        int i = 0;
        // The loop counts 3 rows of 15 tiles but creates none; xinc and yinc are unused.
        for (int y = 0; y < 3; y++)
        {
            for (int x = 0; x < 15; x++)
            {
                i++;
            }
        }
    }



    /// <summary>
    /// The button is created but its script reference and the unlocked flag are never used.
    /// </summary>
    private void CreateLevelButton(float x, float y, int index, bool unlocked)
    {
        GameObject newlevelButton = Instantiate(levelMapButtonPrefab, this.transform, false);
        levelMapButtonScript tDP = newlevelButton.GetComponent<levelMapButtonScript>();

        //Make Unlocked if data applies
        if (globals.UNLOCK_ALL_LEVELS)
        {
            unlocked = true;
        }
    }
}
