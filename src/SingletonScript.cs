/*
 * Once the global director is ready, sets up globals, level data, save data and audio. It also
 * looks up profile-picture sprites in an atlas by index.
 */
using System;
using CoreFramework;
using CoreFramework.GameFlow;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

public class SingletonScript : MonoBehaviour
{
    static Action adi;
    public SpriteAtlas profileIconSpriteAtlas;
    public string[] m_ProfilePicNames;

    void Awake()
    {
       // The body runs only after GlobalDirector is ready. The initialized flag stops globals and
       // level data from being set up a second time, but the save and audio managers are
       // initialised on every Awake.
       GlobalDirector.CallWhenReady(()=>
        {
            if( !globals.initialized )
            {
                globals.initalise();
                levelData.LoadLevelData();
            }
                    
            saveDataManager.Instance.Init();
            AudioManager.Instance.Init();
        });
    }

    void Start()
    {
        
    }

    void Update()
    {

    }

    public Sprite GetProfilePic(int picIndex)
    {
        Sprite[] pSprites = new Sprite[1];
        // The one-slot array receives the atlas sprite named at picIndex, so picIndex must be a
        // valid index into m_ProfilePicNames; if no sprite has that name, the slot stays null and
        // null is returned.
        profileIconSpriteAtlas.GetSprites(pSprites, m_ProfilePicNames[picIndex]);
        return pSprites[0];
    }
}
