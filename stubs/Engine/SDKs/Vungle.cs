// Stands in for the Vungle Unity plugin 2.x: once initialised an ad is always available, and a played ad runs to its
// end at once (onAdStartedEvent, then onAdEndedEvent). Calls are recorded.
using System;
using System.Collections.Generic;

public static class Vungle {
	// what the game asked of the SDK, in order, for tests to read
	public static readonly List<string> calls = new List<string>();

	public static event Action onAdStartedEvent;
	public static event Action onAdEndedEvent;

	static bool initialized;

	public static void init(string androidAppId, string iosAppId) {
		calls.Add("init(" + androidAppId + ", " + iosAppId + ")");
		initialized = true;
	}

	public static bool isAdvertAvailable() {
		calls.Add("isAdvertAvailable()");
		return initialized;
	}

	public static void playAd(bool incentivized, string user, int orientation) {
		calls.Add("playAd(" + incentivized + ", " + user + ", " + orientation + ")");
		if (!initialized) return;
		if (onAdStartedEvent != null) onAdStartedEvent();
		if (onAdEndedEvent != null) onAdEndedEvent();
	}
}
