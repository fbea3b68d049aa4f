/// <summary>
/// Builds view events for CRM messages, notifications and shown windows; the first two append the
/// action to a prefix, so action "open" yields crm_open or notification_open.
/// </summary>
public class EFView : AnalyticsEventFactory<EFView>
{
    protected override string Category => EventCategories.VIEW;

    public AnalyticsEvent CreateCrmEvent(string action, string focusItem, string source)
    {
        return CreateEvent("crm_" + action, ("focus_item", focusItem), ("source", source));
    }

    public AnalyticsEvent CreateNotificationEvent(string notificationName, string action, string source)
    {
        return CreateEvent("notification_" + action, ("notification", notificationName), ("source", source));
    }

    public AnalyticsEvent CreateWindowShownEvent(string windowName)
    {
        return CreateEvent("window_shown", ("window", windowName));
    }
}
