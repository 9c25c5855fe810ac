// Stands in for the GameAnalytics Unity SDK 2.x (GameAnalyticsSDK.GameAnalytics, GA_Progression): events are
// recorded, not sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK {
	public class GA_Progression {
		public enum GAProgressionStatus {
			GAProgressionStatusStart,
			GAProgressionStatusComplete
		}
	}

	public static class GameAnalytics {
		// the events the game sent, in order, for tests to read
		public static readonly List<string> calls = new List<string>();

		public static void NewDesignEvent(string eventName) {
			calls.Add("NewDesignEvent(" + eventName + ")");
		}

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02) {
			calls.Add("NewProgressionEvent(" + progressionStatus + ", " + progression01 + ", " + progression02 + ")");
		}
	}
}
