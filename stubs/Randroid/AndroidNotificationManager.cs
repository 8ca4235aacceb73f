// Stand-in for the Android local notification plugin (Randroid): there is no device here, so it logs what it would schedule.
using LocalNotification;
using UnityEngine;

namespace Randroid
{
	public class AndroidNotificationManager : ILocalNotificationManager
	{
		public void SetNotification(string body, int delay, string title)
		{
			Debug.Log(string.Format("[notification] in {0} s: {1} / {2}", delay, title, body));
		}

		public void CancelAllNotification()
		{
			Debug.Log("[notification] all cancelled");
		}
	}
}
