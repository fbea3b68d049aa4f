/*
 * Base behaviour for a notification. A Button on the same object, if there is one, routes clicks
 * to the overridable Action. SetLifeTime sets a deadline and subscribes UpdateTimer to the timer
 * service, and UpdateTimer closes the notification through the manager once server time reaches
 * it. OnDestroy drops that subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseNotification : MonoBehaviour
{
    public string NotificationName;

    protected long _lifeTimestamp;

    private bool _timerSubscribed;

    protected virtual void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
            button.onClick.AddListener(Action);
    }

    public void SetLifeTime(uint seconds)
    {
        // Zero means no life time, so no deadline is set and no timer is subscribed.
        if (seconds == 0)
            return;
        _lifeTimestamp = TimeUtils.GetCurrentServerTime() + seconds;
        // The flag stops repeated calls from subscribing twice. A later call only moves the
        // deadline.
        if (!_timerSubscribed)
        {
            _timerSubscribed = true;
            TimerService.Instance.Subscribe(UpdateTimer, true);
        }
    }

    public virtual void Action()
    {
    }

    public virtual void CloseNotification()
    {
        NotificationsManager.Instance.CloseNotification(this);
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    protected virtual void UpdateTimer(long serverTime)
    {
        if (serverTime >= _lifeTimestamp)
            CloseNotification();
    }

    protected virtual void OnDestroy()
    {
        if (_timerSubscribed && TimerService.Instance != null)
            TimerService.Instance.Unsubscribe(UpdateTimer);
    }
}
