using System.Collections.Generic;
using TMPro;

namespace FrameworkOverlay
{
    /// <summary>
    /// Each leaderboard: its name, then a line per player.
    /// </summary>
    public sealed class LeaderboardPageView : PageView
    {
        public void AddLeaderboard(string leaderboardID, List<string> rows)
        {
            TextMeshProUGUI board = AddPart<TextMeshProUGUI>(transform, leaderboardID);
            board.text = leaderboardID;
            ShowRows(board.transform, rows);
        }

        public void ClearLeaderboards()
        {
            Clear(transform);
        }
    }
}
