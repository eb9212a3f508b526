// Stands in for the Unity engine's UI packages: UnityEngine.UI, TextMesh Pro, sprite atlases and the UI Extensions scroll snap.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // No layout here: every text fits on one line.
    public sealed class TextGenerator
    {
        public int lineCount { get { return 1; } }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        readonly TextGenerator m_generator = new TextGenerator();
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextGenerator cachedTextGenerator { get { return m_generator; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// Any pointer button clicks here; Unity's Button reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn != value) { m_IsOn = value; onValueChanged.Invoke(value); } }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] Vector2 m_NormalizedPosition;
        public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.U2D
{
    // No art here: every sprite asked for is a blank one of that name.
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) { return new Sprite { name = name }; }

        public int GetSprites(Sprite[] sprites, string name)
        {
            for (int i = 0; i < sprites.Length; i++) sprites[i] = GetSprite(name);
            return sprites.Length;
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerClickHandler
    {
        internal int m_page;

        /// <summary>
        /// Dragging does nothing here, so pages change only through SetPage, where the scroll snap
        /// follows the drag.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    // Pages are the snap's children, one per page; with no layout here the scroll position is the page number.
    public class VerticalScrollSnap : ScrollSnapBase, IEndDragHandler
    {
        // Adds a page: the object becomes the last child.
        public void AddChild(GameObject GO)
        {
            GO.transform.SetParent(transform, false);
        }

        public void SetPage(int page)
        {
            m_page = Math.Max(0, Math.Min(page, transform.childCount - 1));
        }

        public float GetScrollPos() { return m_page; }

        public void UpdateLayout() { SetPage(m_page); }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
