// Stand-in for the Pushwoosh plug-in: keeps the scheduled local notifications in a list and writes
// each to the log (no device here shows them); registration answers with a local token.
using System;
using System.Collections.Generic;

public class Pushwoosh
{
    private static Pushwoosh _instance;

    public static string ApplicationCode { get; set; }

    public static string GcmProjectNumber { get; set; }

    public static Pushwoosh Instance => _instance ??= new Pushwoosh();

    public event Action<string> OnRegisteredForPushNotifications;

    public event Action<string> OnFailedToRegisteredForPushNotifications;

    public event Action<string> OnPushNotificationsReceived;

    /// <summary>The local notifications waiting: message and seconds from when they were scheduled.</summary>
    public List<KeyValuePair<string, int>> ScheduledLocalNotifications { get; } = new List<KeyValuePair<string, int>>();

    public void RegisterForPushNotifications()
    {
        if (string.IsNullOrEmpty(ApplicationCode)) OnFailedToRegisteredForPushNotifications?.Invoke("No application code");
        else OnRegisteredForPushNotifications?.Invoke("local-" + ApplicationCode);
    }

    public void ScheduleLocalNotification(string text, int seconds)
    {
        ScheduledLocalNotifications.Add(new KeyValuePair<string, int>(text, seconds));
        UnityEngine.Debug.Log("Pushwoosh: local notification in " + seconds + " s: " + text);
    }

    public void ClearLocalNotifications() => ScheduledLocalNotifications.Clear();

    public void ClearNotificationCenter() { }
}
