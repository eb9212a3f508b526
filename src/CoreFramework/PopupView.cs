/*
 * A popup component whose texts and buttons come from serialized references or, when those are
 * missing, from child objects built in Awake. Both buttons end in Dismiss, which only raises
 * OnPopupDismissed. Its listener, such as the popup queue, decides what happens next.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoreFramework
{
    /// <summary>
    /// A popup with a header, a body, a confirm button and a back button; either button dismisses
    /// it. Parts its prefab does not give are made as children named Header, Body, ConfirmButton
    /// and BackButton (a button's label is its child Text).
    /// </summary>
    public class PopupView : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI m_headerText;
        [SerializeField] protected TextMeshProUGUI m_bodyText;
        [SerializeField] protected Button m_confirmButton;
        /// <summary>
        /// Assigned in Awake only when the confirm button is built there; otherwise it keeps its
        /// serialized value.
        /// </summary>
        [SerializeField] protected TextMeshProUGUI m_confirmText;
        [SerializeField] protected Button m_backButton;

        public event Action<PopupView> OnPopupDismissed;

        public void SetHeaderText(string text)
        {
            m_headerText.text = text;
        }

        public void SetBodyText(string text)
        {
            m_bodyText.text = text;
        }

        public void SetConfirmButtonText(string text)
        {
            m_confirmText.text = text;
        }

        public void SetLocalisedHeaderText(string key)
        {
            SetHeaderText(GlobalDirector.Service<LocalisationService>().GetFrameworkText(key));
        }

        public void SetLocalisedBodyText(string formatKey, params object[] args)
        {
            // The localised text is the format, so a table entry "You won {0} coins" with the
            // argument 50 gives "You won 50 coins". A missing key is used as the format itself.
            SetBodyText(string.Format(GlobalDirector.Service<LocalisationService>().GetFrameworkText(formatKey), args));
        }

        /// <summary>
        /// For a popup that must be answered.
        /// </summary>
        public void DisableBackButton()
        {
            m_backButton.gameObject.SetActive(false);
        }

        public void Dismiss()
        {
            // Raises the event only; hiding or destroying the popup is left to subscribers.
            OnPopupDismissed.SafeInvoke(this);
        }

        protected virtual void Awake()
        {
            if (m_headerText == null)
            {
                // Body is built only together with Header, when Header has no serialized
                // reference.
                m_headerText = AddPart<TextMeshProUGUI>("Header");
                m_bodyText = AddPart<TextMeshProUGUI>("Body");
            }

            if (m_confirmButton == null)
            {
                m_confirmButton = AddButton("ConfirmButton", out m_confirmText);
            }

            if (m_backButton == null)
            {
                m_backButton = AddButton("BackButton", out _);
            }

            // Listeners are added in Awake, so they also cover buttons that were serialized rather
            // than built.
            m_confirmButton.onClick.AddListener(OnConfirmPressed);
            m_backButton.onClick.AddListener(Dismiss);
        }

        protected virtual void OnConfirmPressed()
        {
            // A subclass can override this to act on confirm; calling the base keeps the
            // dismissal.
            Dismiss();
        }

        protected Button AddButton(string name, out TextMeshProUGUI label)
        {
            Button button = AddPart<Button>(name);
            GameObject labelObject = new GameObject("Text");
            labelObject.transform.SetParent(button.transform, false);
            // The label is returned through out so the caller can keep it; the back button
            // discards it.
            label = labelObject.AddComponent<TextMeshProUGUI>();

            return button;
        }

        private T AddPart<T>(string name) where T : Component
        {
            GameObject part = new GameObject(name);
            part.transform.SetParent(transform, false);

            return part.AddComponent<T>();
        }
    }
}
