using System;
using UnityEngine.UI;

namespace CoreFramework
{
    /// <summary>
    /// A question: confirm answers yes, cancel (a child CancelButton when the prefab gives none)
    /// answers no, and either then dismisses it. The back button dismisses it with no answer.
    /// </summary>
    public class PopupYesNoView : PopupView
    {
        [UnityEngine.SerializeField] protected Button m_cancelButton;

        public event Action<bool> OnPopupDecided;

        public void SetCancelButtonText(string text)
        {
            SetButtonText(m_cancelButton, text);
        }

        protected override void Awake()
        {
            base.Awake();

            m_cancelButton = m_cancelButton != null ? m_cancelButton : AddButton("CancelButton");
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
