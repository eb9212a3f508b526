using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Shows popups one at a time, in the order queued. A popup is an object named by its ID under
    /// a kept root, holding the view named ID + "View" (PopupYesNo: PopupYesNoView), or the one
    /// the table below gives, or else a PopupView. Queued popups wait hidden until those before
    /// them are dismissed.
    /// </summary>
    public sealed class PopupService : Service
    {
        private static readonly Dictionary<string, Type> k_views = new Dictionary<string, Type>
        {
            { PopupIdentifiers.k_popupMoreGames, typeof(PopupYesNoView) },
        };

        private readonly List<PopupView> m_popups = new List<PopupView>();
        private GameObject m_root;

        /// <summary>
        /// With waitForPrevious false the popup shows at once, above any that is showing.
        /// </summary>
        public PopupView QueuePopup(string popupID, bool waitForPrevious)
        {
            if (m_root == null)
            {
                m_root = new GameObject(nameof(PopupService));
                UnityEngine.Object.DontDestroyOnLoad(m_root);
            }

            GameObject popupObject = new GameObject(popupID);
            popupObject.transform.SetParent(m_root.transform, false);

            PopupView popup = (PopupView)popupObject.AddComponent(GetViewType(popupID));
            popup.OnPopupDismissed += OnPopupDismissed;

            m_popups.RemoveAll(shown => shown == null);
            m_popups.Insert(waitForPrevious ? m_popups.Count : 0, popup);
            for (int i = 0; i < m_popups.Count; ++i)
            {
                m_popups[i].gameObject.SetActive(i == 0);
            }

            return popup;
        }

        private static Type GetViewType(string popupID)
        {
            Type viewType;
            if (!k_views.TryGetValue(popupID, out viewType))
            {
                viewType = typeof(PopupView).Assembly.GetTypes().FirstOrDefault(type => type.Name == popupID + "View" && typeof(PopupView).IsAssignableFrom(type)) ?? typeof(PopupView);
            }

            return viewType;
        }

        private void OnPopupDismissed(PopupView popup)
        {
            m_popups.Remove(popup);
            UnityEngine.Object.Destroy(popup.gameObject);

            m_popups.RemoveAll(shown => shown == null);
            if (m_popups.Count > 0)
            {
                m_popups[0].gameObject.SetActive(true);
            }
        }
    }
}
