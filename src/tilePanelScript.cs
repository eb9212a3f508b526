/*
 * Base class for answer panels. It has empty virtual hooks for setup, intro and outro tile
 * animation, flashing, answer display and disabling; subclasses such as sortPanelScript override
 * the ones they need.
 */
using UnityEngine;

public class tilePanelScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    virtual public void Init()
    {
    }


    virtual public void HideTilesForIntro()
    {
    }

    virtual public void ShowTilesForIntro(int iTileIndex)
    {
    }

    virtual public void HideTileForOutro(int iTileIndex)
    {
    }

    virtual public void FlashTile(int iTileIndex)
    {
    }

    virtual public void ShowAnswer(int iTileIndex)
    {
    }

    virtual public void ShowAnswers(bool gameWon = true)
    {
    }

    virtual public void DisableTiles(bool bDisable = true)
    {
   }
}
