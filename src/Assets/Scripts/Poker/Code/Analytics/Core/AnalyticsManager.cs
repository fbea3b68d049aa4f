/*
 * Fans each analytics event out to every registered tracker, running each tracker's Send as a
 * coroutine on this singleton object so network work does not block the caller.
 */
using System.Collections.Generic;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    private readonly List<IAnalyticsTracker> _trackers = new List<IAnalyticsTracker>();

    public void RegisterTracker(IAnalyticsTracker tracker)
    {
        if (!_trackers.Contains(tracker))
        {
            _trackers.Add(tracker);
        }
    }

    public void Send(AnalyticsEvent analyticsEvent)
    {
        if (analyticsEvent == null)
        {
            return;
        }
        foreach (IAnalyticsTracker tracker in _trackers)
        {
            StartCoroutine(tracker.Send(analyticsEvent));
        }
    }
}
