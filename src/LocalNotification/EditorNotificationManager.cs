/*
 * Implements the local notification interface for the editor, where each call only logs a warning
 * and schedules or cancels nothing.
 */
namespace LocalNotification
{
    using UnityEngine;

    internal class EditorNotificationManager : ILocalNotificationManager
    {
        public void SetNotification(string body, int delay, string title)
        {
            Debug.LogWarning("Cannot register localnotification in editor!");
        }

        public void CancelAllNotification()
        {
            Debug.LogWarning("Cannot cancel localnotification in editor!");
        }
    }
}
