/*
 * Contract for sending one analytics event through an enumerator that can be run as a coroutine.
 */
using System.Collections;

public interface IAnalyticsTracker
{
    IEnumerator Send(AnalyticsEvent analyticsEvent);
}
