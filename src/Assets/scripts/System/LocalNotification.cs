/*
 * Static wrappers around an Android notification plugin class, reached through AndroidJavaClass.
 * One method schedules a notification by id. The other cancels ids 1 to 5, the same ids Notifier
 * uses for its five notification types.
 */
using UnityEngine;
using System.Security.Cryptography;

internal class LocalNotification : MonoBehaviour {
    static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
    static string unityClass = "com.melranor.support.BridgeActivity";

    /// <summary>
    /// Send Local Notification to device.
    /// </summary>
    /// <param name="delay">
    /// Delay in seconds before the notification is shown.
    /// </param>
    public static void sendNotification(int id, long delay, string title, string message) {
        // delay is multiplied by 1000 before the call, so 180 is passed as 180000; message fills
        // two of the arguments.
        AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
        if (notificationManager != null)
            notificationManager.CallStatic("SetNotification", id, unityClass, delay * 1000, title, message, 
                message, 1, 1, 0, "app_icon", "notify_icon_small", 0);
    }

    public static void cancelAllNotification() {
        AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
        if (notificationManager != null) {
            for (int i = 1; i < 6; i++)
                notificationManager.CallStatic("CancelNotification", i);
        }
    }
}
