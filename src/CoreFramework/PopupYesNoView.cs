using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoreFramework
{
    /// <summary>
    /// A question: confirm answers yes, cancel (a child CancelButton when the prefab gives none)
    /// answers no, and either then dismisses it. The back button dismisses it with no answer.
    /// </summary>
    public class PopupYesNoView : PopupView
    {
        [SerializeField] protected Button m_cancelButton;
        [SerializeField] protected TextMeshProUGUI m_cancelText;

        public event Action<bool> OnPopupDecided;

        public void SetCancelButtonText(string text)
        {
            m_cancelText.text = text;
        }

        protected override void Awake()
        {
            base.Awake();

            if (m_cancelButton == null)
            {
                m_cancelButton = AddButton("CancelButton", out m_cancelText);
            }

            m_cancelButton.onClick.AddListener(() => Decide(false));
        }

        protected override void OnConfirmPressed()
        {
            Decide(true);
        }

        private void Decide(bool confirmed)
        {
            OnPopupDecided.SafeInvoke(confirmed);
            Dismiss();
        }
    }
}
