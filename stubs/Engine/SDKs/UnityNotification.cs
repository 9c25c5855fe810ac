// Stands in for the Java side of the unity-android-notifications plugin (net.agasper.unitynotification), reached
// through AndroidJavaClass by the game's LocalNotification: it shows nothing, but prints each notification that is set
// and each one set that is cancelled (its id, the time it is for, its text); what is set and cancelled is recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

[JavaClass("net.agasper.unitynotification.UnityNotificationManager")]
public static class UnityNotificationManager {
	// what the game asked, in order, for tests to read
	public static readonly List<string> calls = new List<string>();

	// the notifications set and not cancelled: id -> (delay in ms, the time it is for, title, message)
	public static readonly Dictionary<int, (long delayMs, DateTime time, string title, string message)> pending = new Dictionary<int, (long, DateTime, string, string)>();

	public static void SetNotification(int id, string activity, long delayMs, string title, string message, string ticker,
		int sound, int vibrate, int lights, string bigIcon, string smallIcon, int bgColor) {
		calls.Add("SetNotification(" + id + ", " + delayMs + ", " + title + ")");
		pending[id] = (delayMs, DateTime.Now.AddMilliseconds(delayMs), title, message);
		Console.WriteLine("notification " + id + " set for " + pending[id].time.ToString("yyyy-MM-dd HH:mm:ss") + " (in " + delayMs / 1000 + " s): " + title + ": " + message);
	}

	public static void CancelNotification(int id) {
		calls.Add("CancelNotification(" + id + ")");
		if (pending.ContainsKey(id))
			Console.WriteLine("notification " + id + " for " + pending[id].time.ToString("yyyy-MM-dd HH:mm:ss") + " cancelled: " + pending[id].title + ": " + pending[id].message);
		pending.Remove(id);
	}
}
