/*
 * On each refresh it turns the AchievementService's progress and event counts into text rows for
 * the view; initialising needs nothing and finishes at once.
 */
using System;
using System.Collections.Generic;
using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// Shows the AchievementService's progress, brought up to date with the game's as the page opens.
    /// </summary>
    public sealed class AchievementsPageController : PageController
    {
        private AchievementsPageView m_achievementsPageView;

        public AchievementsPageController(LocalDirector localDirector, PageView pageView)
            : base(localDirector, pageView)
        {
            m_achievementsPageView = pageView as AchievementsPageView;
        }

        protected override void InitialiseInternal(Action callback)
        {
            callback.SafeInvoke();
        }

        protected override void RefreshInternal(Action callback)
        {
            // Runs before the service is read, so the rows reflect anything it sets there.
            achievementManager.Instance.RefreshProgress();
            AchievementService achievementService = GlobalDirector.Service<AchievementService>();
            List<string> rows = new List<string>();
            // Progress rows come first in index order, then event rows in key order, as both
            // dictionaries are sorted; index 3 at 7 reads Achievement 3: 7.
            foreach (KeyValuePair<int, int> progress in achievementService.m_progress)
            {
                rows.Add("Achievement " + progress.Key + ": " + progress.Value);
            }
            foreach (KeyValuePair<string, int> gameEvent in achievementService.m_events)
            {
                rows.Add(gameEvent.Key + ": " + gameEvent.Value);
            }

            m_achievementsPageView.RefreshProgress(rows);
            callback.SafeInvoke();
        }
    }
}
