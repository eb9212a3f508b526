/*
 * Builds the achievements screen on start: finds the scroll view in the scene, fills it through
 * Init, and wires the exit button to load the mode-select scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using CoreFramework;

public class Menu_Achievements : MonoBehaviour
{
    private Menu_AchievmentsScrollScript m_ScrollView;

    void Start()
    {
        m_ScrollView = GameObject.Find("Vertical Scroll Snap").GetComponent<Menu_AchievmentsScrollScript>();
        m_ScrollView.Init();

        GameObject.Find("ExitButton").GetComponent<MainMenu_ButtonScript>().SetClickCallback(ExitClick);
    }

    private void Update()
    {

    }

    private void ExitClick()
    {
        SceneManager.LoadScene("Menu_SP_MP_Select");
    }
}
