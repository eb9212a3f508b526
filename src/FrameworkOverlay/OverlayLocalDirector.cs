/*
 * Runs the social overlay as one scene object at a time, held in a static field so buttons
 * anywhere can open it. ShowOverlay makes or reuses that object and records the wanted page. Pages
 * open only once the director reaches its initialised state, where the bar and a hidden templates
 * holder are built and any page asked for earlier is opened. Open makes a page's controller and
 * view on first use, shows only that view and lets the controller load its data; page changes push
 * the previous page and its data onto a history that GoBack pops.
 */
using System.Collections.Generic;
using System.Reflection;
using CoreFramework;
using CoreFramework.GameFlow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FrameworkOverlay
{
    /// <summary>
    /// The social overlay, shown over the current scene and gone with it. It has a bar (Back,
    /// Close and a tab for each page the settings show) and makes each page, view and controller,
    /// the first time it opens. Opening the overlay at a page starts its history afresh; a page
    /// change adds to it, and Back goes back through it, then closes the overlay.
    /// </summary>
    public sealed class OverlayLocalDirector : LocalDirector
    {
        private const string k_overlayName = "Overlay";

        /// <summary>
        /// Cleared by Close, so the next ShowOverlay makes a new overlay object.
        /// </summary>
        private static OverlayLocalDirector s_instance;

        private readonly Dictionary<PageType, PageController> m_pages = new Dictionary<PageType, PageController>();
        private readonly Dictionary<PageType, PageView> m_views = new Dictionary<PageType, PageView>();
        /// <summary>
        /// Pages left by RequestPageChange, oldest first, each with the data it was opened with, so
        /// GoBack reopens a page as it was asked for.
        /// </summary>
        private readonly List<KeyValuePair<PageType, object>> m_history = new List<KeyValuePair<PageType, object>>();
        private KeyValuePair<PageType, object>? m_currentPage;
        private Transform m_templates;

        /// <summary>
        /// Opens the overlay at the page, making it if it is not showing.
        /// </summary>
        public static void ShowOverlay(PageType page)
        {
            if (s_instance == null)
            {
                s_instance = new GameObject(k_overlayName).AddComponent<OverlayLocalDirector>();
            }

            s_instance.m_history.Clear();
            // Cleared so the page shown before is not pushed into the fresh history.
            s_instance.m_currentPage = null;
            s_instance.RequestPageChange(page, null);
        }

        public void RequestPageChange(PageType page, object data)
        {
            if (m_currentPage.HasValue)
            {
                m_history.Add(m_currentPage.Value);
            }

            m_currentPage = new KeyValuePair<PageType, object>(page, data);
            // Before initialisation the page is only recorded; StartInitialisedState opens it.
            if (m_state == DirectorState.Initialised)
            {
                Open(page, data);
            }
        }

        public void Close()
        {
            s_instance = null;
            // Unity destroys the object at the end of the frame, together with the bar and the
            // views made as its children.
            Destroy(gameObject);
        }

        internal void GoBack()
        {
            if (m_history.Count == 0)
            {
                Close();
                return;
            }

            // The last entry is the page left most recently; it becomes current without going back
            // into the history.
            m_currentPage = m_history[m_history.Count - 1];
            m_history.RemoveAt(m_history.Count - 1);
            Open(m_currentPage.Value.Key, m_currentPage.Value.Value);
        }

        protected override void StartInitialisedState()
        {
            m_templates = PageView.AddObject(transform, "Templates").transform;
            // Inactive, so the templates built under it are never shown.
            m_templates.gameObject.SetActive(false);

            // Back goes to the current page's controller, which can override it before or instead
            // of calling GoBack.
            PageView.AddButton(transform, "BackButton", "Back", () => m_pages[m_currentPage.Value.Key].Back());
            PageView.AddButton(transform, "CloseButton", "Close", Close);
            foreach (KeyValuePair<PageType, bool> page in GameSettings.Instance().GetPagesVisibility())
            {
                if (page.Value)
                {
                    PageType pageType = page.Key;
                    // Tabs go through ShowOverlay, so choosing one starts the history afresh
                    // rather than adding to it.
                    PageView.AddButton(transform, pageType + "Tab", pageType.ToString(), () => ShowOverlay(pageType));
                }
            }

            if (m_currentPage.HasValue)
            {
                Open(m_currentPage.Value.Key, m_currentPage.Value.Value);
            }
        }

        private void Open(PageType page, object data)
        {
            if (!m_pages.ContainsKey(page))
            {
                m_pages[page] = CreatePage(page);
            }

            // Every view made so far is hidden except the page's own, including a view just made,
            // since AddView registered it.
            foreach (KeyValuePair<PageType, PageView> view in m_views)
            {
                view.Value.gameObject.SetActive(view.Key == page);
            }

            // The controller sets the data and, the first time only, initialises before
            // refreshing; no completion callback is wanted here.
            m_pages[page].Open(data, null);
        }

        private PageController CreatePage(PageType page)
        {
            switch (page)
            {
                case PageType.Profile:
                    return new ProfilePageController(this, AddView<ProfilePageView>(page));
                case PageType.Games:
                    return new GamesPageController(this, BuildGamesView());
                case PageType.GameDetail:
                    return new GameDetailPageController(this, BuildGameDetailView());
                case PageType.Friends:
                    return new FriendsPageController(this, AddView<FriendsPageView>(page));
                case PageType.FriendProfile:
                    return new FriendProfilePageController(this, AddView<FriendProfilePageView>(page));
                case PageType.Achievements:
                    return new AchievementsPageController(this, AddView<AchievementsPageView>(page));
                // Leaderboard and any other value end here.
                default:
                    return new LeaderboardPageController(this, AddView<LeaderboardPageView>(page));
            }
        }

        private T AddView<T>(PageType page) where T : PageView
        {
            // Views are children of the overlay, named like ProfilePage, and registered so Open
            // can show and hide them.
            T view = PageView.AddPart<T>(transform, page + "Page");
            m_views[page] = view;

            return view;
        }

        // The Games and GameDetail views and the game item are put together here, their
        // serialized fields set as their prefabs would.

        private GamesPageView BuildGamesView()
        {
            GamesPageView view = AddView<GamesPageView>(PageType.Games);
            SetField(view, "m_gamesHolder", view.transform);
            // The game item is built under the hidden templates holder and given to the view as
            // its prefab.
            SetField(view, "m_gameItemPrefab", BuildGameItem(m_templates, "GameItem").gameObject);

            return view;
        }

        private GameDetailPageView BuildGameDetailView()
        {
            GameDetailPageView view = AddView<GameDetailPageView>(PageType.GameDetail);
            view.m_gameItem = BuildGameItem(view.transform, "Game");
            view.m_gameDescription = PageView.AddPart<TextMeshProUGUI>(view.transform, "Description");
            view.m_gameDescriptionScrollRect = view.m_gameDescription.gameObject.AddComponent<ScrollRect>();

            GameObject friends = PageView.AddObject(view.transform, "Friends");
            SetField(view, "m_friendsObject", friends);
            SetField(view, "m_friendsHolder", friends.transform);
            SetField(view, "m_friendCardPrefab", PageView.AddPart<ProfileItem>(m_templates, "FriendCard").gameObject);
            // The store button calls the press handler of the detail page's own game item.
            SetField(view, "m_storeButtonHolder", PageView.AddButton(view.transform, "StoreButton", "Get it", view.m_gameItem.OnPressed).gameObject);

            return view;
        }

        private static GameItem BuildGameItem(Transform parent, string name)
        {
            GameItem item = PageView.AddPart<GameItem>(parent, name);
            SetField(item, "m_name", PageView.AddPart<TextMeshProUGUI>(item.transform, "Name"));
            SetField(item, "m_score", PageView.AddPart<TextMeshProUGUI>(item.transform, "Score"));
            SetField(item, "m_picture", PageView.AddPart<ImageDownloadComponent>(item.transform, "Picture"));

            return item;
        }

        private static void SetField(Component component, string field, Object value)
        {
            // Reflection on the component's own type finds its non-public instance fields by name.
            // A name that matches no field makes GetField return null, and SetValue then throws.
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }
    }
}
