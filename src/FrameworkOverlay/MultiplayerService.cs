using System;
using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// Hands challenges made in the overlay to the game, which starts the match.
    /// </summary>
    public sealed class MultiplayerService : Service
    {
        public event Action<string> OnFriendChallenged;

        public void ChallengeFriend(string friendID)
        {
            OnFriendChallenged.SafeInvoke(friendID);
        }
    }
}
