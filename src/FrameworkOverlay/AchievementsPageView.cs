using System.Collections.Generic;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// A line for each achievement's progress and each event's count.
    /// </summary>
    public sealed class AchievementsPageView : PageView
    {
        private Transform m_rowsHolder;

        public void RefreshProgress(List<string> rows)
        {
            ShowRows(m_rowsHolder, rows);
        }

        private void Awake()
        {
            m_rowsHolder = AddObject(transform, "Progress").transform;
        }
    }
}
