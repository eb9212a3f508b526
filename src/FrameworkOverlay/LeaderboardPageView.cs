using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// Each leaderboard: its name, then a line per player.
    /// </summary>
    public sealed class LeaderboardPageView : PageView
    {
        public void AddLeaderboard(string leaderboardID, List<string> rows)
        {
            Transform board = AddPart<TextMeshProUGUI>(transform, leaderboardID).transform;
            board.GetComponent<TextMeshProUGUI>().text = leaderboardID;
            ShowRows(board, rows);
        }

        public void ClearLeaderboards()
        {
            Clear(transform);
        }
    }
}
