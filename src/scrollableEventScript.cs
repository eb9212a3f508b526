/*
 * Turns a pointer release on this element into the stored click callback, unless the parent
 * canvas's menu script reports its scroll still moving, so ending a scroll drag fires no click.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class scrollableEventScript : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    System.Action clickCallback;

    Menu_MultiplayerScript m_Main;

    // Use this for initialization
    void Start()
    {
        m_Main = GetComponentInParent<Canvas>().GetComponent<Menu_MultiplayerScript>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetClickCallback(System.Action cb)
    {
        clickCallback = cb;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // No click fires if Start found no menu script on the canvas.
        if (m_Main && ! m_Main.IsScrollMoving())
        {
            clickCallback();
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("OnPointerDown");
    }
}
