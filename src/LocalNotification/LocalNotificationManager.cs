/*
 * Offers static calls for scheduling and cancelling local notifications. The first call lazily
 * creates one AndroidNotificationManager, and every later call forwards to that same instance.
 * Callers never choose or hold an implementation themselves; they only use the two static methods.
 */
namespace LocalNotification
{
    using Randroid;

    public class LocalNotificationManager
    {
        private static ILocalNotificationManager _manager;
        private static ILocalNotificationManager manager
        {
            get
            {
                // Created on first use and then reused for the rest of the process.
                if (_manager == null)
                {
                    _manager = new AndroidNotificationManager();
                }
                return _manager;
            }
        }


        /// <summary>
        /// 指定したDelayで通知を予約する
        /// </summary>
        /// <param name="message">通知されるメッセージ</param>
        /// <param name="delay">通知までの秒数</param>
        /// <param name="title">Title</param>
        public static void SetNotification(string message, int delay, string title = "SET TITLE!")
        {
            manager.SetNotification(message, delay, title);
        }

        /// <summary>
        /// 通知を全て取り消す。
        /// </summary>
        public static void CancelAllNotification()
        {
            manager.CancelAllNotification();
        }
    }
}
