/*
 * Runs a menu screen built from button descriptions set in the Inspector. On Start it initialises
 * the globals and level data if they are not yet set up, binds each ButtonSettings entry to a
 * scene button found by name, and wires the EXIT button to ExitClick. It then prepares the shared
 * GUI with the menu's tooltip text. On exit, the panel and buttons play their exit animations and
 * a coroutine loads exitScene after a fixed delay. InputDisabled and DisableInput expose a single
 * input flag that ExitClick clears when there is no exit scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Per-button data passed unchanged to MainMenu_ButtonScript.Setup, one entry for each menu button.
/// </summary>
[System.Serializable]
public class ButtonSettings
{
    public string          name;
    public Sprite          Icon;
    public int             leftYOffset;
    public int             rightYOffset;
    public UnityEngine.Events.UnityEvent  OnClick;
    public string          LoadScene;
}

public class MenuBaseScript : MonoBehaviour {

    public string menuText;
    public ButtonSettings[] buttonSettings;
    public string exitScene;

    protected MainMenu_SharedComponentsScript m_MenuGUI;
    protected MainMenu_ButtonScript[] m_Buttons;

    //inputs to this menu?
    bool bInputDisbled;

    // Use this for initialization
    protected virtual void Start ()
    {
        bInputDisbled = false;

        // Guarded by globals.initialized, so entering the menu again skips the setup and the level
        // data load.
        if (!globals.initialized)
        {
            globals.initalise();

            //start by loading level info
            levelData.LoadLevelData();
        }

        m_Buttons = new MainMenu_ButtonScript[buttonSettings.Length];

        for (int i = 0; i < buttonSettings.Length; ++i)
        {
            // Buttons are found by name with the index appended after "MenuButton_0", so entry 0
            // maps to MenuButton_00 and entry 3 to MenuButton_03; the entry count must match the
            // buttons in the scene.
            m_Buttons[i] = GameObject.Find("MenuButton_0" + i).GetComponent<MainMenu_ButtonScript>();
            m_Buttons[i].Setup(buttonSettings[i], this);
        }

        // EXIT is set up with no settings, and ExitClick is attached as its click callback after
        // Setup has run.
        GameObject.Find("EXIT").GetComponent<MainMenu_ButtonScript>().Setup(null, this);
        GameObject.Find("EXIT").GetComponent<MainMenu_ButtonScript>().SetClickCallback(ExitClick);

        m_MenuGUI = GameObject.Find("MainMenu_SharedComponents").GetComponent<MainMenu_SharedComponentsScript>();
        // Init runs before SetToolTip, and SetToolTip below also depends on m_MenuGUI, so it is
        // usable only after Start.
        m_MenuGUI.Init();
        m_MenuGUI.SetToolTip(menuText);
    }

    protected virtual void Update()
    {

    }

    protected void SetToolTip(string text)
    {
        m_MenuGUI.SetToolTip(text);
    }

    private void ExitClick()
    {
        // With an exit scene set, this plays the exit animations and schedules the scene load;
        // with none, it only clears the input-disabled flag.
        if (exitScene != string.Empty)
        {
            // transform.Find searches this object's children, while Start used a scene-wide
            // GameObject.Find, so the shared components must be a child of this menu.
            Animator menuAnimator = transform.Find("MainMenu_SharedComponents").GetComponent<Animator>();
            menuAnimator.Play( "Menu_Animation_Exit" );

            for (int i = 0; i < m_Buttons.Length; ++i)
            {
                m_Buttons[i].GetComponent<Animator>().Play( "Exit" );
            }

            // The 1.2 second wait lets the exit animations play before the scene changes.
            StartCoroutine(GoToNextScene(1.2f));

            AudioManager.Instance.PlayClip("GameDeselectButton");
        }
        else
        {
            DisableInput(false);
        }
    }

    IEnumerator GoToNextScene(float time)
    {
        yield return new WaitForSeconds(time);

        SceneManager.LoadScene(exitScene);
    }

    //InputManagement

    public bool InputDisabled()
    {
        return bInputDisbled;
    }

    public void DisableInput(bool disableInput)
    {
        bInputDisbled = disableInput;
    }
}
