/*
 * Keeps the ordered list of live notifications with the time each was added, drops repeats by name
 * within a short window, and raises OnNotificationListChanged whenever the list grows or shrinks.
 * Views read it through GetAllNotifications, which gives only the newest entry per name.
 * CloseNotification removes an entry and reports the close to analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NotificationData
{
    public BaseNotification Notification;
    public float AddTime;
}


public class NotificationsManager : Singleton<NotificationsManager> {
    public Action OnNotificationListChanged;

    /// <summary>
    /// Seconds of Time.time. A notification whose name matches the latest entry of that name is
    /// rejected if it arrives within this many seconds of it.
    /// </summary>
    private const float ANTISPAM_TIME_SECONDS = 5f;
    private List<NotificationData> _notifications = new List<NotificationData>();

    public void AddNotification(BaseNotification notification)
    {
        NotificationData notificationData = new NotificationData();
        notificationData.Notification = notification;
        notificationData.AddTime = Time.time;
        // A rejected notification is destroyed here, so callers must not keep using that instance.
        if (MarkedAsSpam(notificationData))
        {
            notification.Destroy();
            return;
        }
        _notifications.Add(notificationData);
        if (OnNotificationListChanged != null)
        {
            OnNotificationListChanged();
        }
        SendAnalytics(notification, "show");
    }

    public List<BaseNotification> GetAllNotifications(bool removeNewNotifications)
    {
        List<BaseNotification> notifications = new List<BaseNotification>();
        List<NotificationData> tempNotifications = GetAllNotificationsData();
        foreach (NotificationData notificationData in tempNotifications)
        {
            notifications.Add(notificationData.Notification);
        }
        return notifications;
    }

    public void RemoveNotification(NotificationData notificationData)
    {
        if (_notifications.Contains(notificationData))
        {
            _notifications.Remove(notificationData);
            if (OnNotificationListChanged != null)
            {
                OnNotificationListChanged();
            }
        }
    }

    public void CloseNotification(BaseNotification notification)
    {
        // Matched by reference. An unknown notification is ignored and sends no analytics.
        NotificationData notificationData = _notifications.Find(x => x.Notification == notification);
        if (notificationData != null)
        {
            RemoveNotification(notificationData);
            SendAnalytics(notificationData.Notification, "close");
        }
    }

    private List<NotificationData> GetAllNotificationsData()
    {
        List<NotificationData> notifications = new List<NotificationData>();
        // Walks newest to oldest keeping the first of each name, then reverses to restore add
        // order. For example, A1, B, A2 collects A2, B and is returned as B, A2.
        for (int i = _notifications.Count - 1; i >= 0 ; i--)
        {
            NotificationData notificationData = _notifications[i];
            if (notifications.FindIndex(x => x.Notification.NotificationName == notificationData.Notification.NotificationName) == -1)
            {
                notifications.Add(notificationData);
            }
        }
        notifications.Reverse();
        return notifications;
    }

    private bool MarkedAsSpam(NotificationData notificationData)
    {
        NotificationData existDuplicateNotification = _notifications.FindLast(x => x.Notification.NotificationName == notificationData.Notification.NotificationName);
        if (existDuplicateNotification != null)
        {
            // The window is inclusive. With an entry at 7.0, a new one at 12.0 gives 5.0 <= 5 and
            // is spam; at 12.1 it is kept.
            return notificationData.AddTime - existDuplicateNotification.AddTime <= ANTISPAM_TIME_SECONDS;
        }
        return false;
    }


    private void SendAnalytics(BaseNotification notification, string action)
    {
        string source = WindowsManager.Instance.GetCurrentContextID() == "CONTEXT_DASHBOARD" ? "dashboard" : "table";
        AnalyticsManager.Instance.Send(EFView.Instance.CreateNotificationEvent(notification.NotificationName, action, source));
    }
}
