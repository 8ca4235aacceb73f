/*
 * Schedules a titled local notification after a delay, and cancels all pending ones.
 */
namespace LocalNotification
{
    /// <summary>
    /// 端末のローカル通知の予約と取り消し
    /// </summary>
    public interface ILocalNotificationManager
    {
        void SetNotification(string body, int delay, string title);

        void CancelAllNotification();
    }
}
