/*
 * Posts each event as UTF-8 JSON to a fixed analytics path on the configured host. It waits for
 * the response inside the coroutine, and on failure it only logs a warning.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GarvotiaTracker : IAnalyticsTracker
{
    private const string ANALYTICS_PATH = "/xml/analytics.php";

    private readonly string _url;

    public GarvotiaTracker(string xmlHost)
    {
        // Trailing slashes are trimmed so a host ending in "/" does not produce a double slash.
        _url = xmlHost.TrimEnd('/') + ANALYTICS_PATH;
    }

    public IEnumerator Send(AnalyticsEvent analyticsEvent)
    {
        var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
        var request = new WWW(_url, Encoding.UTF8.GetBytes(analyticsEvent.ToJson()), headers);
        yield return request;
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogWarning("GarvotiaTracker: " + analyticsEvent.Action + " not sent: " + request.error);
        }
    }
}
