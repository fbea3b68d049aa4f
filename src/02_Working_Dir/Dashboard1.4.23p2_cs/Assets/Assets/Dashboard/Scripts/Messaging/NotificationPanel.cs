/*
 * Mirrors the manager's notification list into swipeable slots under a container. On start and on
 * every list change it destroys slots whose notification is gone and adds a slot for each new one,
 * keyed by notification instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationPanel : MonoBehaviour {
    [SerializeField]
    private RectTransform _notifications; 

    [SerializeField] 
    private SwipeDecisionSlot _slotPrefab;

    private Dictionary<BaseNotification, SwipeDecisionSlot> _notificationsSlots = new Dictionary<BaseNotification,SwipeDecisionSlot>();

	void Start () 
    {
        NotificationsManager.Instance.OnNotificationListChanged += UpdateNotificationsList;
        UpdateNotificationsList();
	}

    void OnDestroy()
    {
        if (NotificationsManager.Instance)
        {
            // Unity's implicit bool check skips this when the manager object has already been
            // destroyed.
            NotificationsManager.Instance.OnNotificationListChanged -= UpdateNotificationsList;
        }
    }

    private void UpdateNotificationsList()
    {
        // The manager returns only the newest notification per name, so an older one sharing a
        // name loses its slot here.
        List<BaseNotification> notifications = NotificationsManager.Instance.GetAllNotifications(true);
        RemoveNotifications(notifications);
        AddNotificationsView(notifications);
    }

    private void AddNotificationsView(List<BaseNotification> notifications)
    {
        foreach (BaseNotification notification in notifications)
        {
            if (!_notificationsSlots.ContainsKey(notification))
            {
                CreateNotificationSlot(notification);
            }
        }
    }

    private void CreateNotificationSlot(BaseNotification notification)
    {
        var obj = Instantiate(_slotPrefab) as SwipeDecisionSlot;
        // The notification's own transform is moved into the slot. Swiping either way has the same
        // effect and calls its CloseNotification.
        obj.AddContent(notification.transform);
        obj.SnapRightAction = () => {
            notification.CloseNotification(); 
        };
        obj.SnapLeftAction = () => {
            notification.CloseNotification();
        };
        obj.transform.SetParent(_notifications);
        // SetParent keeps world scale by default and so rescales the local scale; this line
        // restores it to 1 inside the container.
        obj.transform.localScale = Vector3.one;
        obj.Show(() => {});
        _notificationsSlots.Add(notification, obj);
    }

    private void RemoveNotifications(List<BaseNotification> notifications)
    {
        List<BaseNotification> slotsToDelete = new List<BaseNotification>();
        // Keys to delete are gathered first, because removing from the dictionary while
        // enumerating its Keys throws.
        foreach(BaseNotification notification in _notificationsSlots.Keys)
        {
            if (!notifications.Contains(notification))
            {
                slotsToDelete.Add(notification);
            }
        }
        foreach(BaseNotification notification in slotsToDelete)
        {
            _notificationsSlots[notification].Destroy();
            _notificationsSlots.Remove(notification);
        }
    }
}
