// Stand-in for the Pushwoosh plug-in: writes each scheduled local notification to the log (no device
// here shows them); registration answers with a local token.
using System;

public class Pushwoosh
{
    private static Pushwoosh _instance;

    public static string ApplicationCode { get; set; }

    public static string GcmProjectNumber { get; set; }

    public static Pushwoosh Instance => _instance ??= new Pushwoosh();

    public event Action<string> OnRegisteredForPushNotifications;

    public event Action<string> OnFailedToRegisteredForPushNotifications;

    public event Action<string> OnPushNotificationsReceived;

    public void RegisterForPushNotifications()
    {
        if (string.IsNullOrEmpty(ApplicationCode)) OnFailedToRegisteredForPushNotifications?.Invoke("No application code");
        else OnRegisteredForPushNotifications?.Invoke("local-" + ApplicationCode);
    }

    public void ScheduleLocalNotification(string text, int seconds)
    {
        UnityEngine.Debug.Log("Pushwoosh: local notification in " + seconds + " s: " + text);
    }

    public void ClearLocalNotifications() { }

    public void ClearNotificationCenter() { }
}
