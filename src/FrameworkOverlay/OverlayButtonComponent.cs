using UnityEngine;
using UnityEngine.EventSystems;

namespace FrameworkOverlay
{
    /// <summary>
    /// A button that opens the overlay at its page.
    /// </summary>
    public class OverlayButtonComponent : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private PageType m_page = PageType.Games;

        public void OnPointerClick(PointerEventData eventData)
        {
            OverlayLocalDirector.ShowOverlay(m_page);
        }
    }
}
