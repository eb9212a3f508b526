/*
 * A main-menu button tied to a game ID that starts locked; Unlock hides the lock icon and overlay
 * and clears the flag.
 */
using UnityEngine;
using UnityEngine.U2D;

public class TrivGameButton : MainMenu_ButtonScript {
    [SerializeField]
    public string m_gameID;

    [SerializeField]
    public GameObject m_lockIcon;

    [SerializeField]
    public GameObject m_lockedOverlay;

    public bool m_isLocked = true;

    public void Unlock()
    {
        m_lockIcon.SetActive(false);
        m_lockedOverlay.SetActive(false);
        m_isLocked = false;
    }
}
