using System;
using System.Collections.Generic;
using CoreFramework;
using CoreFramework.Json;

namespace FrameworkOverlay
{
    /// <summary>
    /// The player's achievement progress: a value per achievement index, and a count per event
    /// (an event logged with a value counts as its own event, "ReachStars:25"). It is kept in the
    /// player's user data, loaded once connected, and saved at most once a frame.
    /// </summary>
    public sealed class AchievementService : ConnectedService
    {
        private const string k_keyAchievements = "Achievements";
        private const string k_keyProgress = "Progress";
        private const string k_keyEvents = "Events";

        private ServerDataService m_serverDataService;
        private bool m_requestSave;

        public SortedDictionary<int, int> m_progress { get; } = new SortedDictionary<int, int>();
        public SortedDictionary<string, int> m_events { get; } = new SortedDictionary<string, int>();

        public override void OnCompleteInitialisation()
        {
            m_serverDataService = GlobalDirector.Service<ServerDataService>();

            GlobalDirector.Service<ConnectionService>().CallWhenConnected(() =>
                m_serverDataService.RetrievePlayerUserData(k_keyAchievements, Load, OnConnected));
        }

        public override void ServiceUpdate()
        {
            if (m_requestSave)
            {
                m_requestSave = false;
                m_serverDataService.UpdateUserData(k_keyAchievements, new JsonDictionary()
                {
                    { k_keyProgress, m_progress },
                    { k_keyEvents, m_events }
                });
            }
        }

        public void LogEvent(string eventID, int count)
        {
            int total;
            m_events.TryGetValue(eventID, out total);
            m_events[eventID] = total + count;
            m_requestSave = true;
        }

        public void LogEventWithValue(string eventID, int value, int count)
        {
            LogEvent(eventID + ":" + value, count);
        }

        public void SetAchievementIntValue(int achievementIndex, int value)
        {
            SetProgress(achievementIndex, value);
        }

        public void SetAchievementRepetition(int achievementIndex, int count)
        {
            SetProgress(achievementIndex, count);
        }

        private void SetProgress(int achievementIndex, int value)
        {
            int current;
            if (!m_progress.TryGetValue(achievementIndex, out current) || current != value)
            {
                m_progress[achievementIndex] = value;
                m_requestSave = true;
            }
        }

        /// <summary>
        /// Progress set before the load keeps the higher value; events logged before it add to
        /// the saved counts.
        /// </summary>
        private void Load(Dictionary<string, object> data)
        {
            foreach (KeyValuePair<string, object> entry in JsonWrapper.AsDictionary(JsonWrapper.GetValue(data, k_keyProgress)))
            {
                int index = int.Parse(entry.Key);
                int current;
                m_progress.TryGetValue(index, out current);
                m_progress[index] = Math.Max(current, JsonWrapper.AsInt(entry.Value));
            }

            foreach (KeyValuePair<string, object> entry in JsonWrapper.AsDictionary(JsonWrapper.GetValue(data, k_keyEvents)))
            {
                LogEvent(entry.Key, JsonWrapper.AsInt(entry.Value));
            }

            OnConnected();
        }
    }
}
