/*
 * Collects local reminders keyed by string id while the app runs. It hands them to Pushwoosh as
 * delayed local notifications when the app pauses or this object is destroyed.
 * ScheduleLocalNotification only records or overwrites an entry; nothing reaches the device until
 * ScheduleLocalNotifications runs. On start and on resume, pending local notifications and the
 * notification center are cleared, so each pause schedules again from the current dictionary.
 * Types switched off in client settings are skipped at scheduling time, not when they are
 * recorded.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobileNotificationsManager : Singleton<MobileNotificationsManager>
{
    public class LocalNotification
    {
        public string Message;
        public long Timestamp;
        public LocalNotificationType Type;
    }

    /// <summary>
    /// Durations in seconds, e.g. 3 * 24 * 3600 = 259200 for the 72-hour value.
    /// </summary>
    public const long MISSION_REWARD_REMINDER_1H = 1 * 3600;
    public const long FREE_ARENA_REMINDER_8H  = 8 * 3600;
    public const long FREE_ARENA_REMINDER_16H = 16 * 3600;
    public const long DAILY_BONUS_REMINDER_24H  = 1 * 24 * 3600;
    public const long DAILY_BONUS_REMINDER_72H  = 3 * 24 * 3600;
    public const long DAILY_BONUS_REMINDER_168H = 7 * 24 * 3600;

    /// <summary>
    /// One entry per id. Entries stay after being handed to Pushwoosh, so they are scheduled again
    /// on every pause until removed.
    /// </summary>
    private Dictionary<string, LocalNotification> _notificationsToSchedule = new Dictionary<string, LocalNotification>();

    /// <summary>
    /// Reusing an id updates the existing entry in place, so the latest text, timestamp and type
    /// win and no second entry appears.
    /// </summary>
    public void ScheduleLocalNotification(string id, string text, long timestamp, LocalNotificationType type)
    {
        if (!_notificationsToSchedule.ContainsKey(id))
        {
            _notificationsToSchedule.Add(id, new LocalNotification());
        }
        LocalNotification notification = _notificationsToSchedule[id];
        notification.Message = text;
        notification.Timestamp = timestamp;
        notification.Type = type;
    }

    public void RemoveLocalNotification(string id)
    {
        _notificationsToSchedule.Remove(id);
    }

    public LocalNotification GetLocalNotification(string id)
    {
        return _notificationsToSchedule.ContainsKey(id) ? _notificationsToSchedule[id] : null;
    }

    public long? GetLocalNotificationTimestamp(string id)
    {
        return _notificationsToSchedule.ContainsKey(id) ? _notificationsToSchedule[id].Timestamp : (long?)null;
    }

    public void ClearLocalNotifications()
    {
        Pushwoosh.Instance.ClearNotificationCenter();
        Pushwoosh.Instance.ClearLocalNotifications();
    }

    private void Start()
    {
        Pushwoosh.ApplicationCode = "YOUR_PUSHWOOSH_APP_CODE";
        Pushwoosh.GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";
        Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
        Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
        Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
        Pushwoosh.Instance.RegisterForPushNotifications();
        // Drops local notifications scheduled by an earlier pause now that the app is running in
        // front.
        ClearLocalNotifications();
    }

    public override void OnDestroy()
    {
        // Scheduling happens before the handlers are detached, so shutting down still leaves the
        // pending reminders on the device.
        ScheduleLocalNotifications();
        if (Pushwoosh.Instance != null)
        {
            Pushwoosh.Instance.OnRegisteredForPushNotifications -= OnRegisteredForPushNotifications;
            Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications -= OnFailedToRegisteredForPushNotifications;
            Pushwoosh.Instance.OnPushNotificationsReceived -= OnPushNotificationsReceived;
        }
        base.OnDestroy();
    }

    private void ScheduleLocalNotifications()
    {
        // Timestamps are absolute and in the same unit as TimeUtils.GetTimestampNow, and delay =
        // Timestamp - now. For example, 1000 - 400 schedules 600 ahead, while times at or before
        // now (delay <= 0) are dropped.
        long now = TimeUtils.GetTimestampNow();
        foreach (var notification in _notificationsToSchedule)
        {
            if (IsNotificationTurnedOff(notification.Value.Type))
            {
                continue;
            }

            long delay = notification.Value.Timestamp - now;
            if (delay > 0)
            {
                Pushwoosh.Instance.ScheduleLocalNotification(notification.Value.Message, (int)delay);
            }
        }
    }

    private void OnRegisteredForPushNotifications(string token)
    {
    }

    private void OnFailedToRegisteredForPushNotifications(string error)
    {
        WindowsManager.Instance.ShowWindow(WindowViewFactory.Instance.CreateMessageDialogWindow(
            "OnFailedToRegisteredForPushNotifications", DialogType.DLG_INFO, false, "CONTEXT_DASHBOARD"));
    }

    private void OnPushNotificationsReceived(string payload)
    {
    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns, so
    /// reminders sit on the device only while the app is not in front.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ScheduleLocalNotifications();
        }
        else
        {
            ClearLocalNotifications();
        }
    }

    /// <summary>
    /// Unlisted types count as on. Each listed type is off when its client setting is false.
    /// </summary>
    private bool IsNotificationTurnedOff(LocalNotificationType type)
    {
        switch (type) {
            case LocalNotificationType.BONUS: return !ClientSettingsService.Instance.LocalNotificationBonus.Value;
            case LocalNotificationType.JACKPOT_ARENA: return !ClientSettingsService.Instance.LocalNotificationJackpotArena.Value;
            case LocalNotificationType.MISSION: return !ClientSettingsService.Instance.LocalNotificationMission.Value;
            case LocalNotificationType.TOURNAMENT: return !ClientSettingsService.Instance.LocalNotificationTournament.Value;
            default: return false;
        }
    }
}
