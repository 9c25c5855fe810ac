// Stands in for the Java side of the unity-android-notifications plugin (net.agasper.unitynotification), reached
// through AndroidJavaClass by the game's LocalNotification: it shows nothing; what is set and cancelled is recorded.
using System.Collections.Generic;
using UnityEngine;

[JavaClass("net.agasper.unitynotification.UnityNotificationManager")]
public static class UnityNotificationManager {
	// what the game asked, in order, for tests to read
	public static readonly List<string> calls = new List<string>();

	// the notifications set and not cancelled: id -> (delay in ms, title, message)
	public static readonly Dictionary<int, (long delayMs, string title, string message)> pending = new Dictionary<int, (long, string, string)>();

	public static void SetNotification(int id, string activity, long delayMs, string title, string message, string ticker,
		int sound, int vibrate, int lights, string bigIcon, string smallIcon, int bgColor) {
		calls.Add("SetNotification(" + id + ", " + delayMs + ", " + title + ")");
		pending[id] = (delayMs, title, message);
	}

	public static void CancelNotification(int id) {
		calls.Add("CancelNotification(" + id + ")");
		pending.Remove(id);
	}
}
