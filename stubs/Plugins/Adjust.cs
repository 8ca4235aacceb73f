// Stand-in for the Adjust analytics SDK: tracked events are written to the log, nothing is sent.
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public string eventToken { get; private set; }
		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
	}

	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			if (adjustEvent == null) return;
			Debug.Log("[Adjust] event " + adjustEvent.eventToken);
		}
	}
}
