using System;
using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// The logic of one overlay page. Each time the page opens the director gives it its data,
    /// then it is initialised (the first time only) and refreshed; each step calls back when done.
    /// </summary>
    public abstract class PageController
    {
        protected OverlayLocalDirector m_overlayDirector;
        protected PageView m_pageView;

        private bool m_initialised;

        protected PageController(LocalDirector localDirector, PageView pageView)
        {
            m_overlayDirector = localDirector as OverlayLocalDirector;
            m_pageView = pageView;
        }

        public virtual void SetPageData(object data)
        {
        }

        internal void Open(object data, Action callback)
        {
            SetPageData(data);

            if (m_initialised)
            {
                RefreshInternal(callback);
            }
            else
            {
                m_initialised = true;
                InitialiseInternal(() => RefreshInternal(callback));
            }
        }

        internal void Back()
        {
            OnBackButtonPressed();
        }

        protected abstract void InitialiseInternal(Action callback);

        protected abstract void RefreshInternal(Action callback);

        /// <summary>
        /// Goes back to the page before this one, or closes the overlay.
        /// </summary>
        protected virtual void OnBackButtonPressed()
        {
            m_overlayDirector.GoBack();
        }
    }
}
