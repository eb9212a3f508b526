using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Local notifications. This build runs where no notification centre exists, so a notification
    /// set is only logged.
    /// </summary>
    public sealed class LocalNotificationService : Service
    {
        private const string k_retentionTextKey = "RetentionNotification";
        private static readonly int[] k_retentionDays = { 1, 3, 7 };

        /// <summary>
        /// Sets the reminders to come back, counted from now; they replace those set before.
        /// </summary>
        public void ScheduleAppRetention()
        {
            string text = GlobalDirector.Service<LocalisationService>().GetFrameworkText(k_retentionTextKey);
            foreach (int days in k_retentionDays)
            {
                Debug.Log(string.Format("Notification in {0} days: {1}", days, text));
            }
        }
    }
}
